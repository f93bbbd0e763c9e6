// Stand-in for Unity's engine (UnityEngine): the player loop that Unity runs for the game.
// Scenes and prefabs are registered by the host and built in code; one Step() is one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Each frame advances game time by this fixed 0.02 s times timeScale, however much real
		/// time passes, while Unity's frame time follows the real clock.
		/// </summary>
		public const float frameTime = 0.02f;

		internal static bool building;
		internal static bool buildingAsset;
		internal static bool inFixedStep;

		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		internal static readonly List<Camera> cameras = new List<Camera>();

		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<KeyValuePair<int, AsyncOperation>> pendingLoads = new List<KeyValuePair<int, AsyncOperation>>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static float fixedAccumulator;

		// ---- what the host registers and drives ----

		public static void RegisterScene(int index, Action build) { scenes[index] = build; }
		public static void RegisterPrefab(string name, Func<GameObject> build) { prefabBuilders[name] = build; }

		/// <summary>
		/// The built objects are added beside the current scene's and none is destroyed, unlike
		/// Unity's single-scene load, which first destroys every object not marked
		/// DontDestroyOnLoad.
		/// </summary>
		public static void LoadScene(int index)
		{
			int first = sceneObjects.Count;
			building = true;
			try { scenes[index](); }
			finally { building = false; }
			GameObject[] created = sceneObjects.Skip(first).ToArray();
			foreach (GameObject go in created)
			{
				if (!go.destroyed && go.activeInHierarchy) AwakeComponents(go);
			}
		}

		public static void Step()
		{
			Time.frameCount++;
			Time.frameDelta = frameTime * Time.timeScale;
			Time.time += Time.frameDelta;
			StartPending();
			fixedAccumulator += Time.frameDelta;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				inFixedStep = true;
				RunPhase("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				inFixedStep = false;
			}
			RunPhase("Update");
			RunCoroutines();
			RunPhase("LateUpdate");
			foreach (Camera cam in cameras.ToArray())
			{
				if (cam.destroyed || !cam.enabled || !cam.gameObject.activeInHierarchy) continue;
				// Nothing is drawn between these two messages, unlike Unity, which renders the
				// camera's view there.
				Message(cam.gameObject, "OnPreRender", null);
				Message(cam.gameObject, "OnPostRender", null);
			}
			ProcessDestroys();
			ProcessLoads();
			Input.EndFrame();
			behaviours.RemoveAll(b => b.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			bodies.RemoveAll(b => b.destroyed);
			cameras.RemoveAll(c => c.destroyed);
			sceneObjects.RemoveAll(g => g.destroyed);
		}

		// ---- objects ----

		internal static void Register(GameObject go)
		{
			if (!go.isAsset) sceneObjects.Add(go);
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.owner.isAsset) return;
			Track(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !building && c.owner.activeInHierarchy) Awake(mb);
		}

		static void Track(Component c)
		{
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			if (c is Collider) colliders.Add((Collider)c);
			if (c is Rigidbody) bodies.Add((Rigidbody)c);
			if (c is Camera) cameras.Add((Camera)c);
		}

		internal static void AwakeTree(GameObject go)
		{
			if (go.isAsset || building) return;
			AwakeComponents(go);
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.active) AwakeTree(child.gameObject);
			}
		}

		static void AwakeComponents(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.awoken && !mb.destroyed) Awake(mb);
			}
		}

		static void Awake(MonoBehaviour mb)
		{
			mb.awoken = true;
			// No OnEnable follows Awake here, while Unity sends OnEnable right after Awake to an
			// enabled behaviour.
			Call(mb, "Awake", null);
		}

		// Unity's serializer gives a scene or prefab component empty strings, arrays and lists for nulls
		internal static void SerializerDefaults(Component c)
		{
			for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(c, "");
					else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
				}
			}
		}

		internal static Object Instantiate(Object original)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = original as GameObject;
			Component comp = original as Component;
			if (root == null && comp == null)
			{
				Object copy = (Object)original.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject rootCopy = Clone(root ?? comp.gameObject, map);
			return root != null ? rootCopy : (Object)map[comp];
		}

		static GameObject Clone(GameObject root, Dictionary<object, object> map)
		{
			List<GameObject> olds = new List<GameObject>();
			Collect(root, olds);
			List<GameObject> news = new List<GameObject>();
			foreach (GameObject old in olds)
			{
				GameObject copy = new GameObject(old.name);
				copy.tag = old.tag;
				copy.layer = old.layer;
				copy.active = old.active;
				copy.transform.CopyPose(old.transform);
				map[old] = copy;
				map[old.transform] = copy.transform;
				news.Add(copy);
			}
			for (int i = 1; i < olds.Count; i++)
			{
				news[i].transform.SetParentRaw((Transform)map[olds[i].transform.parent]);
			}
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			for (int i = 0; i < olds.Count; i++)
			{
				foreach (Component c in olds[i].components)
				{
					if (c is Transform || c.destroyed) continue;
					Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
					news[i].AttachComponent(copy);
					map[c] = copy;
					pairs.Add(new KeyValuePair<Component, Component>(c, copy));
				}
			}
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			news[0].name = root.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				if (!p.Value.owner.isAsset) Track(p.Value);
			}
			if (!news[0].isAsset && !building)
			{
				foreach (GameObject go in news)
				{
					if (go.activeInHierarchy) AwakeComponents(go);
				}
			}
			return news[0];
		}

		static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, into);
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour)) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Every field is copied, private and NonSerialized ones too, unlike Unity,
					// whose Instantiate copies only serialized fields.
					f.SetValue(to, MapValue(f.GetValue(from), map));
				}
			}
		}

		static object MapValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			if (v is IDeepCopy) return ((IDeepCopy)v).Copy();
			Array a = v as Array;
			if (a != null)
			{
				Array copy = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType)
				{
					for (int i = 0; i < a.Length; i++) copy.SetValue(MapValue(a.GetValue(i), map), i);
				}
				return copy;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) list.Add(MapValue(e, map));
				return list;
			}
			// Any other class instance is shared by original and copy, while Unity's serializer
			// gives a serializable class field its own copy.
			return v;
		}

		internal static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.destroyed) return;
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			// Destroying a Transform changes nothing here and reports nothing, where Unity logs an
			// error.
			if (go != null)
			{
				go.transform.parent?.children.Remove(go.transform);
				DestroyTree(go);
			}
			else if (c != null && !(c is Transform))
			{
				c.destroyed = true;
				c.owner.components.Remove(c);
			}
			else if (c == null)
			{
				obj.destroyed = true;
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			// No OnDestroy message is sent to the destroyed behaviours, unlike Unity.
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
		}

		static void ProcessDestroys()
		{
			KeyValuePair<Object, float>[] due = pendingDestroys.Where(p => p.Value <= Time.time + 1e-5f).ToArray();
			pendingDestroys.RemoveAll(p => p.Value <= Time.time + 1e-5f);
			foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
		}

		// ---- scenes and assets ----

		internal static void QueueLoad(int index, AsyncOperation op)
		{
			pendingLoads.Add(new KeyValuePair<int, AsyncOperation>(index, op));
		}

		static void ProcessLoads()
		{
			KeyValuePair<int, AsyncOperation>[] loads = pendingLoads.ToArray();
			pendingLoads.Clear();
			foreach (KeyValuePair<int, AsyncOperation> load in loads)
			{
				LoadScene(load.Key);
				if (load.Value != null) load.Value.isDone = true;
			}
		}

		internal static Object LoadAsset(string name)
		{
			GameObject prefab;
			if (prefabs.TryGetValue(name, out prefab)) return prefab;
			Func<GameObject> build;
			if (!prefabBuilders.TryGetValue(name, out build)) return null;
			bool was = buildingAsset;
			buildingAsset = true;
			try { prefab = build(); }
			finally { buildingAsset = was; }
			prefabs[name] = prefab;
			return prefab;
		}

		// ---- messages and the frame ----

		static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo found;
			if (byName.TryGetValue(name, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			}
			byName[name] = found;
			return found;
		}

		static bool Call(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) return false;
			Invoke(mb, m, arg);
			return true;
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object arg)
		{
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) return;
			try { m.Invoke(mb, ps.Length == 0 ? null : new object[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		internal static bool Message(GameObject go, string name, object arg)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				received |= Call(mb, name, arg);
			}
			return received;
		}

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		static void EnsureStarted(MonoBehaviour mb)
		{
			if (!mb.awoken) Awake(mb);
			if (mb.started || !Live(mb)) return;
			mb.started = true;
			// A Start that returns IEnumerator is called, but the returned routine is dropped and
			// its body never runs, unlike Unity, which runs it as a coroutine.
			Call(mb, "Start", null);
		}

		static void StartPending()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					if (!mb.started && Live(mb))
					{
						EnsureStarted(mb);
						any = true;
					}
				}
			}
		}

		// a behaviour that comes alive during a phase waits for the next frame's
		static void RunPhase(string name)
		{
			foreach (MonoBehaviour mb in behaviours.Where(Live).ToArray())
			{
				if (!Live(mb)) continue;
				MethodInfo m = FindMethod(mb.GetType(), name);
				if (m == null) continue;
				EnsureStarted(mb);
				if (Live(mb)) Invoke(mb, m, null);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			if (Advance(c)) coroutines.Add(c);
			return c;
		}

		static bool Advance(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) return false;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return false;
			}
			// Only an AsyncOperation is waited for; any other yielded value resumes on the next
			// frame, so a timed wait does not wait as it does in Unity.
			c.waitFor = c.routine.Current as AsyncOperation;
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				// Only a destroyed owner ends a coroutine; deactivating its GameObject does not,
				// unlike Unity, which stops the object's coroutines then.
				if (c.owner == null) { coroutines.Remove(c); continue; }
				if (c.waitFor != null && !c.waitFor.isDone) continue;
				if (!Advance(c)) coroutines.Remove(c);
			}
		}

		internal static IEnumerable<T> Live<T>() where T : Component
		{
			foreach (GameObject go in sceneObjects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (c is T && !c.destroyed) yield return (T)c;
				}
			}
		}
	}

	// engine parts whose state a prefab copy must not share
	internal interface IDeepCopy
	{
		object Copy();
	}
}
