// The start (host): small helpers that build scene and prefab objects in code, as Unity's editor would have.
using UnityEngine;

namespace Seaplane
{
	/// <summary>
	/// Static helpers that the prefab and scene builders import with `using static`. Each one
	/// returns what it made, so calls can be nested inside one another or inside field assignments.
	/// </summary>
	static class Build
	{
		public static GameObject Obj(string name, Transform parent, Vector3 localPosition)
		{
			GameObject go = new GameObject(name);
			// With a null parent the object stays at the root of the scene, so the local position
			// given here is also its world position.
			if (parent != null) go.transform.parent = parent;
			go.transform.localPosition = localPosition;
			return go;
		}

		public static GameObject Obj(string name, Transform parent, Vector3 localPosition, Vector3 localScale)
		{
			// The scale is set after the parent is attached, so it is a local scale multiplied by
			// the parent's own scale.
			GameObject go = Obj(name, parent, localPosition);
			go.transform.localScale = localScale;
			return go;
		}

		public static GameObject Inactive(GameObject go)
		{
			go.SetActive(false);
			return go;
		}

		public static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

		public static Material Mat(string name) { return new Material(name); }

		// a shape: a box with a renderer, solid or a trigger
		public static Collider Box(GameObject go, bool trigger)
		{
			// The material is a new one named after the object, so renderers can be told apart by
			// material name.
			go.AddComponent<MeshRenderer>().material = Mat(go.name);
			// The collider is added as a plain Collider. Its size comes from the object's scale.
			Collider c = go.AddComponent<Collider>();
			c.isTrigger = trigger;
			return c;
		}

		public static GameObject Shape(string name, Transform parent, Vector3 pos, Vector3 size, bool trigger, int layer = 0, string tag = "Untagged")
		{
			// Layer defaults to 0 and tag to "Untagged" unless the caller passes others.
			GameObject go = Obj(name, parent, pos, size);
			go.layer = layer;
			go.tag = tag;
			Box(go, trigger);
			return go;
		}

		public static GameObject Blank(string name, Transform parent, Vector3 pos)
		{
			GameObject go = Obj(name, parent, pos);
			go.AddComponent<MeshRenderer>().material = Mat(name);
			return go;
		}

		public static TextMesh Text(string name, Transform parent, Vector3 pos, string text)
		{
			GameObject go = Obj(name, parent, pos);
			go.AddComponent<MeshRenderer>();
			TextMesh t = go.AddComponent<TextMesh>();
			t.text = text;
			return t;
		}

		public static MooSubText SubText(string name, Transform parent, Vector3 pos)
		{
			GameObject go = Obj(name, parent, pos);
			go.AddComponent<MeshRenderer>();
			return go.AddComponent<MooSubText>();
		}

		// a clickable: a box collider in front of the UI camera with a MooClick
		public static MooClick Clicker(string name, Transform parent, Vector3 pos, Vector3 size)
		{
			GameObject go = Obj(name, parent, pos, size);
			Box(go, false);
			return go.AddComponent<MooClick>();
		}

		public static T Button<T>(string name, string myString, Transform parent, Vector3 pos) where T : MooButton
		{
			// Every button gets the same local size of 4 by 1.5 by 1, which also sizes its
			// collider box.
			GameObject go = Obj(name, parent, pos, V(4f, 1.5f, 1f));
			Box(go, false);
			T b = go.AddComponent<T>();
			// myString is set from the caller, and it can differ from the object name.
			b.myString = myString;
			return b;
		}

		/// <summary>
		/// The plain overload uses the object name as myString too. A button named "play" therefore
		/// carries "play".
		/// </summary>
		public static MooButton Button(string name, Transform parent, Vector3 pos) { return Button<MooButton>(name, name, parent, pos); }

		public static Animation Animated(GameObject go, params string[] clips)
		{
			Animation a = go.AddComponent<Animation>();
			// Each clip name gets its own empty AnimationClip, so the Animation holds an entry
			// under every name it is given.
			foreach (string clip in clips) a.AddClip(new AnimationClip(), clip);
			return a;
		}

		public static AudioClip Clip(string name) { return new AudioClip { name = name }; }
	}
}
