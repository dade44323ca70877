/*
 * Draws a zoom-style blur by having a camera render into a 512x256 RenderTexture. That texture is
 * shown on blurPlane stacked quads, each repeatedly growing from minScale to maxScale while fading
 * from alphaBeginScale to alphaEndScale on staggered phases. Begin builds the mesh once, staggers
 * the phases and starts a fade-in. Update animates the quads around the projected centre each
 * frame. End starts a fade-out that hides the camera object and renderer once it finishes. Release
 * destroys the texture and mesh so that the next Begin rebuilds them.
 */
using UnityEngine;

/// <summary>
/// ボカし表現をするコンポーネント
/// </summary>
public class BlurEffectMesh : MonoBehaviour
{
	/// <summary>
	/// Phase of one quad in seconds within its iterateTime cycle.
	/// </summary>
	public struct BlurState
	{
		public float iterateTime;
	}

// 定数定義
	const float TRANSITION_TIME = 0.5f;

// Public.
	public Camera blurRenderingCamera;
	
	public Transform centerPosition;
	public Vector3 centerPositionOffset;
	
	/// <summary>
	/// Overall fade multiplier; Begin, End and Update overwrite it, so the inspector value only
	/// matters until then.
	/// </summary>
	[Range(0f,1f)]
	public float alphaScale = 1f;
	[Range(0f,1f)]
	public float alphaBeginScale = 0.3f;
	[Range(0f,1f)]
	public float alphaEndScale = 0.01f;

	/// <summary>
	/// Read in Awake to size the vertex, uv, colour and index arrays, so it must not grow after
	/// Awake.
	/// </summary>
	public int blurPlane = 6;
	/// <summary>
	/// Length in seconds of one grow-and-fade cycle of a quad.
	/// </summary>
	public float iterateTime = 0.4f;
	public float minScale = 1.0f;
	public float maxScale = 1.5f;

// Member.
	BlurState[] blurState;
	bool isInitialize;

	/// <summary>
	/// Seconds spent in the current BEGIN or EXIT fade, compared with TRANSITION_TIME.
	/// </summary>
	float transitionProcessTime;
	State state = State.DISABLE;
	
// Mesh.
	RenderTexture rendertarget;

	Vector3[] mesh_vertex;
	Vector2[] mesh_uv;
	Color32 [] mesh_color;
	int[] mesh_indeces;

	Mesh mesh_mesh;

	private enum State
	{
		DISABLE,
		BEGIN,
		LOOP,
		EXIT,
	}

	/// <summary>
	/// Last computed centre, reused when centerPosition is unassigned.
	/// </summary>
	Vector3 centerPosSave;

// 定数定義
	const float BASE_WIDTH		= 800f;
	/// <summary>
	/// Half extents of each quad until Update first rewrites the vertices.
	/// </summary>
	const float BASE_HEIGHT		= 480f;
	
// Awake
	void Awake()
	{
// 本体
		this.state = State.DISABLE;
		
// Mesh.
		this.mesh_mesh = new Mesh();
		// Each quad needs two triangles of three indices and four vertices.
		this.mesh_indeces = new int[this.blurPlane * 2 * 3];
		this.mesh_vertex = new Vector3[4 * this.blurPlane];
		this.mesh_uv = new Vector2[4 * this.blurPlane];
		this.mesh_color = new Color32[4 * this.blurPlane];
	}


	public void Begin()
	{
		// Does nothing after the first call until Release clears isInitialize.
		initialize();

// タイミング初期化.
		for (int index=0; index<this.blurPlane; ++index)
		{
			// Spreads the quads across the cycle; with 6 planes the starting phases are 0, 1/6,
			// 2/6 up to 5/6.
			this.blurState[index].iterateTime = ((float)index / this.blurPlane);
		}
		
		this.blurRenderingCamera.targetTexture = rendertarget;
		this.blurRenderingCamera.enabled = true;
		this.blurRenderingCamera.gameObject.SetActive(true);

		// The quads sample whatever the blur camera renders.
		this.renderer.material.mainTexture = rendertarget;

		transitionProcessTime = 0f;
		
		this.renderer.enabled = true;

		// The fade starts fully transparent, and Update raises it over TRANSITION_TIME.
		alphaScale = 0f;
		
		state = State.BEGIN;
	}

	void initialize()
	{
		if (isInitialize) { return; }

// RenderTexture.
		if (this.rendertarget == null)
		{
			// 16-bit depth buffer; created only when no texture exists yet.
			this.rendertarget = new RenderTexture(512, 256, 16, RenderTextureFormat.Default);
			this.blurRenderingCamera.targetTexture = this.rendertarget;
		}

		// Sized from the current blurPlane, while the mesh arrays were sized in Awake.
		this.blurState = new BlurState[this.blurPlane];
		if (this.mesh_mesh == null) { this.mesh_mesh = new Mesh(); }

// Vertex初期化.
		int vertex_offset = 0;
		for (int index=0; index<this.blurPlane; ++index)
		{
			// Corners 0,2,1 and 1,2,3 form the two triangles of a quad, with the same winding for
			// both.
			this.mesh_indeces[index*6 + 0] = vertex_offset + 0;
			this.mesh_indeces[index*6 + 1] = vertex_offset + 2;
			this.mesh_indeces[index*6 + 2] = vertex_offset + 1;
			this.mesh_indeces[index*6 + 3] = vertex_offset + 1;
			this.mesh_indeces[index*6 + 4] = vertex_offset + 2;
			this.mesh_indeces[index*6 + 5] = vertex_offset + 3;
			
			this.mesh_vertex[vertex_offset + 0] = new Vector3(- BASE_WIDTH,   BASE_HEIGHT, 0f);
			this.mesh_vertex[vertex_offset + 1] = new Vector3(- BASE_WIDTH, - BASE_HEIGHT, 0f);
			this.mesh_vertex[vertex_offset + 2] = new Vector3(  BASE_WIDTH,   BASE_HEIGHT, 0f);
			this.mesh_vertex[vertex_offset + 3] = new Vector3(  BASE_WIDTH, - BASE_HEIGHT, 0f);
			
			// Each quad maps the whole texture, matching the corner order of the vertices.
			this.mesh_uv[vertex_offset + 0] = new Vector2(0f, 1f);
			this.mesh_uv[vertex_offset + 1] = new Vector2(0f, 0f);
			this.mesh_uv[vertex_offset + 2] = new Vector2(1f, 1f);
			this.mesh_uv[vertex_offset + 3] = new Vector2(1f, 0f);
			
			this.mesh_color[vertex_offset + 0] = new Color32(255, 255, 255, 255);
			this.mesh_color[vertex_offset + 1] = new Color32(255, 255, 255, 255);
			this.mesh_color[vertex_offset + 2] = new Color32(255, 255, 255, 255);
			this.mesh_color[vertex_offset + 3] = new Color32(255, 255, 255, 255);
			
			vertex_offset += 4;
		}
		
// Mesh.
		Mesh mesh = this.mesh_mesh;
		// Update rewrites vertices and colours every frame.
		mesh.MarkDynamic();
		mesh.vertices = this.mesh_vertex;
		mesh.uv = this.mesh_uv;
		mesh.colors32 = this.mesh_color;
		mesh.triangles = this.mesh_indeces;

// メッシュフィルタ
		MeshFilter meshfilter = GetComponent<MeshFilter>();
		if (meshfilter == null)
		{
			meshfilter = gameObject.AddComponent<MeshFilter>();
		}

		meshfilter.mesh = mesh;

		isInitialize = true;
	}

	/// <summary>
	/// After this, Update returns immediately because blurState is null, until Begin runs again.
	/// DestroyImmediate frees the texture and mesh at once instead of at frame end.
	/// </summary>
	public void Release()
	{
		this.blurState = null;
		
		this.blurRenderingCamera.targetTexture = null;
		this.blurRenderingCamera.enabled = false;
		
		if (this.rendertarget != null)
		{
			UnityEngine.Object.DestroyImmediate(this.rendertarget);
			this.rendertarget = null;
		}
		if (this.mesh_mesh != null)
		{
			UnityEngine.Object.DestroyImmediate(this.mesh_mesh);
			this.mesh_mesh = null;
		}
		
		isInitialize = false;
	}
	
	public void End()
	{
		transitionProcessTime = 0f;
		// The fade-out always starts from full opacity, whatever point the fade-in had reached.
		alphaScale = 1f;
		
		state = State.EXIT;
	}

// Update.
	void Update()
	{
		// Null before the first Begin and after Release.
		if (this.blurState == null) { return; }

		if (state == State.DISABLE) { return; }
		
		if (state == State.BEGIN)
		{
			transitionProcessTime += Time.deltaTime;
			
			// The state changes on the frame that passes 0.5 s, and the clamp caps alpha at 1.
			if (transitionProcessTime > TRANSITION_TIME)
			{
				state = State.LOOP;
			}
			
			alphaScale = Mathf.Lerp(0f, 1f, Mathf.Clamp01(transitionProcessTime/TRANSITION_TIME));
			
		} else if (state == State.EXIT)
		{
			transitionProcessTime += Time.deltaTime;
			
			// Once the fade-out completes, the camera object and renderer are hidden and the mesh
			// is no longer updated.
			if (transitionProcessTime > TRANSITION_TIME)
			{
				state = State.DISABLE;
				
				this.blurRenderingCamera.gameObject.SetActive(false);

				this.renderer.enabled = false;

				return;
			}
			
			alphaScale = Mathf.Lerp(1f, 0f, Mathf.Clamp01(transitionProcessTime/TRANSITION_TIME));
		}
		
		float scale;
		
		Vector3 centerPosition = this.centerPosSave;
		if (this.centerPosition != null)
		{
			centerPosition = this.centerPosition.position + this.centerPositionOffset;
			this.centerPosSave = centerPosition;
		}
		
		// Viewport coordinates of the centre, 0 to 1 on each axis, as seen by the blur camera.
		Vector3 origin = this.blurRenderingCamera.WorldToViewportPoint(centerPosition);
		
// 画像は800*...スケールなので、画像サイズをbaseサイズに変更に変更する。

		float base_width  = GUICameraResize.WorldWidth;
		float base_height = GUICameraResize.WorldHeight;
		
		for (int index=0; index<this.blurPlane; ++index)
		{
			this.blurState[index].iterateTime += Time.deltaTime;
			// Subtracting rather than zeroing keeps the leftover time, so quads stay evenly
			// spaced.
			if (this.blurState[index].iterateTime >= this.iterateTime)
			{
				this.blurState[index].iterateTime -= this.iterateTime;
			}

			// With the defaults and phase 0.1 of 0.4, t = 0.25 and scale = 1.125.
			scale = Mathf.Lerp(this.minScale, this.maxScale, this.blurState[index].iterateTime / this.iterateTime);
			
			// The corners are placed relative to the centre point, so scaling expands each quad
			// away from the centre.
			float x = Mathf.Lerp(0, base_width, origin.x);
			float y = Mathf.Lerp(0, base_height, origin.y);
			
			this.mesh_vertex[index*4 + 0].x = (0 - x) * scale;
			this.mesh_vertex[index*4 + 0].y = (base_height - y) * scale;
			this.mesh_vertex[index*4 + 1].x = (0 - x) * scale;
			this.mesh_vertex[index*4 + 1].y = (0 - y) * scale;
			this.mesh_vertex[index*4 + 2].x = (base_width - x) * scale;
			this.mesh_vertex[index*4 + 2].y = (base_height - y) * scale;
			this.mesh_vertex[index*4 + 3].x = (base_width - x) * scale;
			this.mesh_vertex[index*4 + 3].y = (0 - y) * scale;
			
			// With the defaults, alphaScale 1 and t 0.25, this is lerp(0.3, 0.01, 0.25) = 0.2275,
			// and 0.2275 × 255 gives a byte of 58.
			byte alpha = (byte)(Mathf.Lerp(alphaBeginScale * alphaScale, alphaEndScale * alphaScale, this.blurState[index].iterateTime / this.iterateTime) * 255);
			
			this.mesh_color[index*4 + 0].a = alpha;
			this.mesh_color[index*4 + 1].a = alpha;
			this.mesh_color[index*4 + 2].a = alpha;
			this.mesh_color[index*4 + 3].a = alpha;
		}

		if (this.mesh_mesh != null)
		{
			this.mesh_mesh.vertices = this.mesh_vertex;
			this.mesh_mesh.colors32 = this.mesh_color;
		}

		// Follows the centre in x and y but keeps its own z.
		Vector3 pos = this.transform.position;
		pos.x = centerPosition.x;
		pos.y = centerPosition.y;
		
		this.transform.position = pos;
	}
}
