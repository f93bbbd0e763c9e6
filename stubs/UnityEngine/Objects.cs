// Stand-in for Unity's engine (UnityEngine): Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
// A destroyed object compares equal to null and is false as a bool, and a destroyed component's transform
// throws MissingReferenceException, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static Object Instantiate(Object original) { return Engine.Instantiate(original); }
		/// <summary>
		/// An empty body: no scene load here destroys anything, so there is nothing to keep.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }
		public static T[] FindObjectsOfType<T>() where T : Component { return new List<T>(Engine.Live<T>()).ToArray(); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}

	public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		/// <summary>
		/// Only the one-type form exists here; Unity's RequireComponent also takes two or three
		/// types.
		/// </summary>
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		internal bool active = true;
		Transform t;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			isAsset = Engine.buildingAsset;
			t = new Transform();
			AttachComponent(t);
			Engine.Register(this);
		}

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform p = t; p != null; p = p.parent)
				{
					if (!p.gameObject.active) return false;
				}
				return !destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			// Activation sends only Awake, and deactivating sends nothing, while Unity also sends
			// OnEnable and OnDisable.
			if (value && activeInHierarchy) Engine.AwakeTree(this);
		}

		internal void AttachComponent(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			AttachComponent(c);
			if (Engine.building || isAsset) Engine.SerializerDefaults(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			if (!Engine.Message(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			bool received = false;
			for (Transform p = t; p != null; p = p.parent)
			{
				if (p.gameObject.activeInHierarchy) received |= Engine.Message(p.gameObject, methodName, value);
			}
			if (!received) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.sceneObjects)
			{
				if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
	}

	public class Component : Object
	{
		internal GameObject owner;

		/// <summary>
		/// A destroyed component still gives its GameObject here, where Unity throws
		/// MissingReferenceException.
		/// </summary>
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { if (destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it."); return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public T GetComponentInParent<T>() where T : Component
		{
			for (Transform p = transform; p != null; p = p.parent)
			{
				T c = p.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return null;
		}
		/// <summary>
		/// Components on inactive children are included, while Unity's form without an argument
		/// leaves them out.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			Collect(transform, found);
			return found.ToArray();
		}
		static void Collect<T>(Transform t, List<T> into) where T : Component
		{
			foreach (Component c in t.gameObject.components) if (c is T && !c.destroyed) into.Add((T)c);
			foreach (Transform child in t.children) Collect(child, into);
		}
		public void SendMessageUpwards(string methodName, object value) { owner.SendMessageUpwards(methodName, value); }

		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Animation animation { get { return owner.animation; } }
		public ParticleSystem particleSystem { get { return owner.particleSystem; } }
		public ParticleEmitter particleEmitter { get { return owner.particleEmitter; } }
		public GUIText guiText { get { return owner.guiText; } }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: turning it on or off sends no OnEnable or OnDisable here, unlike Unity.
		/// </summary>
		public bool enabled = true;
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal AsyncOperation waitFor;
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>
		/// Starts even on an inactive GameObject, where Unity refuses and logs an error.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		public Vector3 lossyScale { get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		// setting the parent keeps the world position, rotation and (roughly) scale
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (value == parentTransform) return;
				Vector3 pos = position, scl = lossyScale;
				Quaternion rot = rotation;
				bool wasActive = gameObject.activeInHierarchy;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScl = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
				if (!wasActive && gameObject.activeInHierarchy) Engine.AwakeTree(gameObject);
			}
		}

		static float Div(float a, float b) { return Math.Abs(b) < 1e-8f ? a : a / b; }

		internal void SetParentRaw(Transform p)
		{
			parentTransform = p;
			if (p != null) p.children.Add(this);
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z));
		}
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(dir, worldUp);
		}

		internal void CopyPose(Transform from)
		{
			localPos = from.localPos;
			localRot = from.localRot;
			localScl = from.localScl;
		}
	}
}
