// Stand-in for the Unity engine's cameras, audio, meshes, textures, materials, renderers,
// legacy Animation and immediate-mode GUI: they hold their data, cameras map points for an
// orthographic view, and audio and animations follow their clip lengths over frame time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		public RenderTexture targetTexture;

		// World units per screen pixel: the view is 2 * orthographicSize high.
		private float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		/// <summary>
		/// Ignores the camera's rotation and projection and uses the whole screen, unlike Unity,
		/// which also handles perspective cameras and the camera's viewport rect.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(
				c.x + (p.x - Screen.width * 0.5f) * UnitsPerPixel,
				c.y + (p.y - Screen.height * 0.5f) * UnitsPerPixel,
				c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(
				(p.x - c.x) / UnitsPerPixel + Screen.width * 0.5f,
				(p.y - c.y) / UnitsPerPixel + Screen.height * 0.5f,
				p.z - c.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var s = WorldToScreenPoint(p);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, float seconds)
		{
			return new AudioClip { name = name, length = seconds };
		}

		/// <summary>Reads a RIFF WAVE file's header: the length is the data size over the byte rate.</summary>
		internal static AudioClip FromWave(string name, byte[] data)
		{
			int byteRate = 0, dataSize = 0;
			for (int i = 12; i + 8 <= data.Length;) {
				var id = System.Text.Encoding.ASCII.GetString(data, i, 4);
				var size = BitConverter.ToInt32(data, i + 4);
				if (id == "fmt " && i + 16 <= data.Length) {
					byteRate = BitConverter.ToInt32(data, i + 16);
				}
				else if (id == "data") {
					dataSize = size;
				}
				i += 8 + size + (size & 1);
			}
			return Create(name, byteRate > 0 ? (float)dataSize / byteRate : 0f);
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;

		private bool playing;
		private double scheduledAt = -1;
		public float time { get; private set; }

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			scheduledAt = -1;
			time = 0f;
			playing = clip != null;
		}

		public void PlayScheduled(double dspTime)
		{
			time = 0f;
			playing = false;
			scheduledAt = dspTime;
		}

		public void Stop()
		{
			playing = false;
			scheduledAt = -1;
			time = 0f;
		}

		internal static void AdvanceAll(float step)
		{
			foreach (var go in Engine.objects.ToArray()) {
				foreach (var source in go.GetComponents<AudioSource>()) {
					source.Advance(step);
				}
			}
		}

		private void Advance(float step)
		{
			if (scheduledAt >= 0 && AudioSettings.dspTime >= scheduledAt) {
				var late = (float)(AudioSettings.dspTime - scheduledAt);
				Play();
				time = late;
				return;
			}
			if (!playing) {
				return;
			}
			time += step;
			if (time >= clip.length) {
				if (loop && clip.length > 0f) {
					time %= clip.length;
				}
				else {
					Stop();
				}
			}
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		private byte[] raw;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			raw = new byte[width * height * 4];
		}

		/// <summary>RGBA32 bytes, row by row.</summary>
		public byte[] GetRawTextureData() { return raw; }

		public void LoadRawTextureData(byte[] data)
		{
			if (data.Length != raw.Length) {
				throw new ArgumentException("texture data size");
			}
			raw = (byte[])data.Clone();
		}

		/// <summary>
		/// Does nothing in this stub; in Unity, Apply uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply()
		{
		}
	}

	public enum RenderTextureFormat
	{
		Default,
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public int renderQueue = 3000;
	}

	public sealed class Mesh : Object
	{
		/// <summary>
		/// These plain fields share the caller's arrays, unlike Unity, whose mesh array properties
		/// return and take copies.
		/// </summary>
		public Vector3[] vertices;
		public Vector2[] uv;
		public Color32[] colors32;
		public int[] triangles;
		public bool isDynamic { get; private set; }

		public void MarkDynamic()
		{
			isDynamic = true;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = new Material[] { new Material() };

		/// <summary>
		/// Returns the shared first material, unlike Unity, where reading renderer.material gives
		/// the renderer its own copy of the material.
		/// </summary>
		public Material material
		{
			get { return materials[0]; }
			set { materials[0] = value; }
		}
	}

	public enum AnimationCullingType
	{
		AlwaysAnimate,
		BasedOnRenderers,
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	/// <summary>The legacy Animation component: a played clip runs for its length.</summary>
	public class Animation : Behaviour
	{
		public bool playAutomatically = true;
		public AnimationCullingType cullingType;
		private readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		private AnimationClip current;
		private float startTime;

		public bool isPlaying { get { return current != null && Time.time - startTime < current.length; } }

		public void AddClip(AnimationClip clip, string newName)
		{
			clips[newName] = clip;
		}

		public bool Play(string animationName)
		{
			if (!clips.TryGetValue(animationName, out current)) {
				return false;
			}
			startTime = Time.time;
			return true;
		}

		public void Stop()
		{
			current = null;
		}
	}

	public enum ScaleMode
	{
		StretchToFill,
		ScaleAndCrop,
		ScaleToFit,
	}

	public static class GUI
	{
		/// <summary>What was drawn since the host last cleared it.</summary>
		public static readonly List<KeyValuePair<Rect, Texture>> Drawn = new List<KeyValuePair<Rect, Texture>>();

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
			Drawn.Add(new KeyValuePair<Rect, Texture>(position, image));
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}

namespace AOT
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type)
		{
		}
	}
}
