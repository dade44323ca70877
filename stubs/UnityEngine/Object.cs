// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour and ScriptableObject. Objects live in the running scene (see Engine),
// get their messages (Awake, OnEnable, Start, ...) by reflection as Unity sends them, and a
// destroyed object compares equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName ?? string.Empty; }
			set { objectName = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool anull = (object)a == null || a.destroyed;
			bool bnull = (object)b == null || b.destroyed;
			if (anull || bnull) {
				return anull && bnull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object other ? this == other : (o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj)
		{
			if (obj != null) {
				Engine.QueueDestroy(obj);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj != null) {
				Engine.DestroyNow(obj);
			}
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			var go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) {
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}

		/// <summary>Components of the type on active objects of the scene, in creation order.</summary>
		public static T[] FindObjectsOfType<T>() where T : class
		{
			var list = new List<T>();
			foreach (var go in Engine.objects.ToArray()) {
				if (go.activeInHierarchy) {
					list.AddRange(go.GetComponents<T>());
				}
			}
			return list.ToArray();
		}

		public static T FindObjectOfType<T>() where T : class
		{
			var all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// Only GameObjects can be cloned here; Unity's Instantiate also takes a component or any
		/// other object, and a component is cloned together with its GameObject.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			var go = original as GameObject;
			if (go == null) {
				throw new ArgumentException("Instantiate takes a GameObject here");
			}
			return Engine.Clone(go, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var go = original as GameObject;
			if (go == null) {
				throw new ArgumentException("Instantiate takes a GameObject here");
			}
			return Engine.Clone(go, position, rotation);
		}
	}

	public class ScriptableObject : Object
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keepOnLoad;
		internal bool isAsset;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			isAsset = Engine.buildingAssets;
			var t = new Transform();
			t.owner = this;
			components.Add(t);
			if (!isAsset) {
				Engine.objects.Add(this);
			}
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get {
				if (destroyed || isAsset) {
					return false;
				}
				for (var t = transform; t != null; t = t.parentTransform) {
					if (!t.owner.activeSelfValue) {
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) {
				return;
			}
			var before = Engine.LiveBehaviours(this);
			activeSelfValue = value;
			Engine.ActiveChanged(this, before);
		}

		public T GetComponent<T>() where T : class
		{
			foreach (var c in components) {
				if (c is T found && !c.destroyed) {
					return found;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			var list = new List<T>();
			foreach (var c in components) {
				if (c is T found && !c.destroyed) {
					list.Add(found);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() where T : class
		{
			var all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		// As in Unity, only components on active objects are found unless includeInactive.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
		{
			var list = new List<T>();
			Collect(transform, list, includeInactive);
			return list.ToArray();
		}

		private static void Collect<T>(Transform t, List<T> list, bool includeInactive) where T : class
		{
			if (!includeInactive && !t.owner.activeInHierarchy && !t.owner.isAsset) {
				return;
			}
			list.AddRange(t.owner.GetComponents<T>());
			foreach (var child in t.children) {
				Collect(child, list, includeInactive);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			if (activeInHierarchy && !Engine.loadingScene) {
				Engine.Wake(c);
			}
			return c;
		}

		public void SendMessage(string methodName, object value)
		{
			foreach (var c in components.ToArray()) {
				Engine.Send(c, methodName, value);
			}
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, as does a tag that no active object
		/// carries; Unity throws for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (var go in Engine.objects) {
				if (go.tag == tag && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}

		/// <summary>
		/// Matches the object's own name only; Unity's Find also takes a slash-separated path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Engine.objects.Find(go => go.name == name && go.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken;
		internal bool started;

		public GameObject gameObject { get { return owner; } }

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}
		public Transform transform { get { return owner.transform; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
		public T GetComponentInParent<T>() where T : class
		{
			for (var t = transform; t != null; t = t.parentTransform) {
				var found = t.owner.GetComponent<T>();
				if (found != null) {
					return found;
				}
			}
			return null;
		}
		public T[] GetComponents<T>() where T : class { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : class { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class { return owner.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value); }
		}

		/// <summary>
		/// Keeps the local position, rotation and scale, so the world position moves with the new
		/// parent. Unity's SetParent(p) and its parent setter keep the world position instead.
		/// </summary>
		public void SetParent(Transform p)
		{
			if (parentTransform != null) {
				parentTransform.children.Remove(this);
			}
			parentTransform = p;
			if (p != null) {
				p.children.Add(this);
				if (p.owner.isAsset && !owner.isAsset) {
					owner.isAsset = true;
					Engine.objects.Remove(owner);
				}
			}
		}

		public Transform root
		{
			get { var t = this; while (t.parentTransform != null) { t = t.parentTransform; } return t; }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var q = rotation;
			var d = new Quaternion(-q.x, -q.y, -q.z, q.w) * (p - position);
			var s = lossyScale;
			return new Vector3(s.x != 0f ? d.x / s.x : 0f, s.y != 0f ? d.y / s.y : 0f, s.z != 0f ? d.z / s.z : 0f);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField]
		private bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set {
				if (enabledValue == value) {
					return;
				}
				enabledValue = value;
				Engine.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this);
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal float resumeAt = -1f;
		internal Coroutine waitFor;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
