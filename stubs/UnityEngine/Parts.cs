// Stand-in for Unity's engine (UnityEngine): cameras, renderers, text, audio, animation, particles and the
// Android bridge. Plain parts that keep their state: no pixels, no sound, no Java VM.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.cameras)
				{
					if (!c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		// half width and height of the view at a distance
		Vector2 HalfExtents(float depth)
		{
			float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
			return new Vector2(h * aspect, h);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfExtents(l.z);
			return new Vector3((l.x / half.x + 1f) * 0.5f * Screen.width, (l.y / half.y + 1f) * 0.5f * Screen.height, l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfExtents(position.z);
			Vector3 l = new Vector3((position.x / Screen.width * 2f - 1f) * half.x, (position.y / Screen.height * 2f - 1f) * half.y, position.z);
			return transform.position + transform.rotation * l;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);
			// The ray starts at the camera's position, not on the near clip plane as in Unity.
			return new Ray(transform.position, ScreenToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position);
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Texture mainTexture;
		public Vector2 mainTextureOffset;

		public Material(string name) { this.name = name; }

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		/// <summary>
		/// Reading this gives the field itself, where Unity's material getter hands the renderer
		/// its own copy.
		/// </summary>
		public Material material;

		Bounds? setBounds;

		// the box of the transform, or of the drawn text for a TextMesh, unless bounds were set
		public Bounds bounds
		{
			set { setBounds = value; }
			get
			{
				if (setBounds.HasValue) return setBounds.Value;
				Vector3 s = transform.lossyScale;
				Vector3 size = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
				TextMesh text = GetComponent<TextMesh>();
				if (text != null)
				{
					string[] lines = TextMesh.Plain(text.text).Split('\n');
					int longest = 0;
					foreach (string line in lines) longest = Math.Max(longest, line.TrimEnd().Length); // spaces at a line's end draw nothing
					size = new Vector3(longest * text.characterSize * size.x, lines.Length * text.characterSize * size.y, 0f);
				}
				return new Bounds(transform.position, size);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
		public float characterSize = 1f;

		internal static string Plain(string s) { return Regex.Replace(s ?? "", "<.*?>", string.Empty); }
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public class GUITexture : Behaviour
	{
		// screen rect: the transform's viewport position plus the pixel inset
		public Rect pixelInset;

		public bool HitTest(Vector3 screenPosition)
		{
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height).Contains(screenPosition);
		}
	}

	public static class RenderSettings
	{
		public static bool fog;
	}

	public class AudioClip : Object { }

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public float volume = 1f;
		public bool playOnAwake = true;
		public AudioRolloffMode rolloffMode;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Plays no sound, and isPlaying stays true until Stop, while in Unity it turns false when
		/// a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AnimationClip : Object { }

	public class AnimationState : IDeepCopy
	{
		public string name;
		public float speed = 1f;
		object IDeepCopy.Copy() { return new AnimationState { name = name, speed = speed }; }
	}

	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

		public void AddClip(AnimationClip clip, string newName) { states.Add(new AnimationState { name = newName }); }
		/// <summary>
		/// A found state counts as played, but nothing moves or advances.
		/// </summary>
		public bool Play(string animation)
		{
			if (this[animation] == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			return true;
		}
		public void Stop() { }
	}

	public struct Particle
	{
		public Vector3 position;
		public float size;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public float time { get; private set; }

		public void Simulate(float t) { time += t; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; time = 0f; }
	}

	public class ParticleEmitter : Component
	{
		List<Particle> list = new List<Particle>();
		public bool enabled = true;
		public float minEmission;
		public float maxEmission;
		public Vector3 worldVelocity;

		public Particle[] particles { get { return list.ToArray(); } set { list = new List<Particle>(value); } }
		public void Emit(int count)
		{
			// The particles never move, grow or expire, and nothing is emitted from minEmission or
			// maxEmission, unlike Unity's legacy emitter, which emits and moves them each frame.
			for (int i = 0; i < count; i++) list.Add(new Particle { position = transform.position, size = 1f });
		}
	}

	public class ParticleRenderer : Renderer
	{
		public Rect[] uvTiles = new Rect[0];
	}

	public class ParticleAnimator : Component
	{
		public float sizeGrow;
	}

	// ---- the Android bridge: no Java VM here, so calls change nothing ----

	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }

		/// <summary>
		/// Every call does nothing and succeeds, whereas Unity throws for a Java class or method
		/// that does not exist.
		/// </summary>
		public void Call(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) { return Nothing<T>(); }
		public T GetStatic<T>(string fieldName) { return Nothing<T>(); }

		// a call that returns a Java object gives a new empty one, so callers go on
		static T Nothing<T>()
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("java.lang.Object");
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public class AndroidJavaProxy
	{
		public AndroidJavaProxy(string javaInterface) { }
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
	}
}
