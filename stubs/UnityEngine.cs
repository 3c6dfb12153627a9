// Stand-in for the Unity engine (UnityEngine), which is not on this machine: only the members that the
// game's scripts and the example host call, doing what the scripts rely on. Engine is the host's side:
// scenes registered by name, one frame step, and a reset to no objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }
	public class ExecuteInEditMode : Attribute { }
	public class RequireComponent : Attribute
	{
		public RequireComponent (Type type) { }
	}

	public class Object
	{
		internal static List<GameObject> all = new List<GameObject> ();
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static implicit operator bool (Object o)
		{
			return !ReferenceEquals (o, null) && !o.destroyed;
		}

		// A destroyed object equals null, as in Unity.
		public static bool operator == (Object a, Object b)
		{
			return (bool)a == (bool)b && (!a || ReferenceEquals (a, b));
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals (object o)
		{
			return base.Equals (o);
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

		public static Object FindObjectOfType (Type type)
		{
			return FindObjectsOfType<Component> ().FirstOrDefault (type.IsInstanceOfType);
		}

		public static T[] FindObjectsOfType<T> () where T : Component
		{
			return all.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<T> ()).ToArray ();
		}

		public static void DontDestroyOnLoad (GameObject target)
		{
			target.kept = true;
		}

		public static void Destroy (GameObject target)
		{
			foreach (GameObject child in all.Where (g => g.transform.parent == target.transform).ToList ())
				Destroy (child);
			if (target.activeInHierarchy)
				target.Notify (false);
			target.destroyed = true;
			target.components.ForEach (c => c.destroyed = true);
			all.Remove (target);
		}

		/// <summary>
		/// Copies a GameObject with a copy of each component's fields; each Renderer gets its own Material.
		/// </summary>
		public static T Instantiate<T> (T original) where T : Object
		{
			GameObject source = original as GameObject;
			GameObject copy = new GameObject (source.name + "(Clone)");
			copy.transform.localPosition = source.transform.position;
			foreach (Component c in source.components.Skip (1)) {
				Component n = (Component)Activator.CreateInstance (c.GetType (), true);
				for (Type t = c.GetType (); t != typeof (Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue (n, f.GetValue (c));
				if (n is Renderer r)
					r.material = new Material { color = r.material.color };
				copy.Attach (n);
			}
			copy.Notify (true);
			return copy as T;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		internal bool kept;
		public Transform transform;

		public bool activeSelf { get; private set; } = true;

		public bool activeInHierarchy {
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public GameObject (string name, params Type[] types)
		{
			this.name = name;
			Attach (transform = types.Contains (typeof (RectTransform)) ? new RectTransform () : new Transform ());
			all.Add (this);
		}

		internal void Attach (Component c)
		{
			c.gameObject = this;
			components.Add (c);
		}

		/// <summary>
		/// Awake (once) and OnEnable when the object comes into play, OnDisable when it leaves it; leaving also
		/// stops its coroutines.
		/// </summary>
		internal void Notify (bool active)
		{
			if (Engine.building)
				return;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ().ToList ()) {
				if (active) {
					if (!b.awoken) {
						b.awoken = true;
						b.Call ("Awake");
					}
					b.Call ("OnEnable");
				} else if (b.awoken) {
					b.Call ("OnDisable");
					b.StopAllCoroutines ();
				}
			}
		}

		public void SetActive (bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy)
				Notify (value);
		}

		public T AddComponent<T> () where T : Component
		{
			T c = (T)Activator.CreateInstance (typeof (T), true);
			Attach (c);
			return c;
		}

		public T GetComponent<T> () where T : Component
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T GetComponentInChildren<T> () where T : Component
		{
			return GetComponent<T> () ?? all.Where (g => g.transform.parent == transform && g.activeInHierarchy).Select (g => g.GetComponentInChildren<T> ()).FirstOrDefault (c => c != null);
		}

		/// <summary>
		/// Calls the method of that name on each script of the object, as an animation's clip events do.
		/// </summary>
		public void SendMessage (string methodName)
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ().ToList ())
				b.Call (methodName);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T> () where T : Component
		{
			return gameObject.GetComponent<T> ();
		}

		public T GetComponentInChildren<T> () where T : Component
		{
			return gameObject.GetComponentInChildren<T> ();
		}
	}

	public class MonoBehaviour : Component
	{
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();
		internal bool awoken, started;

		/// <summary>
		/// Calls a message method (Awake, Start, Update, a clip event...) found by name, private too.
		/// </summary>
		internal void Call (string method)
		{
			(Type, string) key = (GetType (), method);
			if (!methods.TryGetValue (key, out MethodInfo m))
				methods [key] = m = GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			m?.Invoke (this, null);
		}

		/// <summary>
		/// Runs the routine to its first yield now; each yield resumes it in the next frame after Update.
		/// </summary>
		public void StartCoroutine (IEnumerator routine)
		{
			if (routine.MoveNext ())
				Engine.routines.Add ((this, routine));
		}

		public void StopAllCoroutines ()
		{
			Engine.routines.RemoveAll (r => r.owner == this);
		}
	}

	public class Transform : Component
	{
		public Transform parent;
		public Vector3 localPosition;

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
	}

	public class RectTransform : Transform { }

	public class Camera : Component
	{
		public float orthographicSize = 5;
	}

	public class Material
	{
		public Color color;
	}

	public class Renderer : Component
	{
		public Material material = new Material ();
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class Sprite : Object
	{
		public Sprite (string name)
		{
			this.name = name;
		}
	}

	public class AudioClip : Object
	{
		public AudioClip (string name)
		{
			this.name = name;
		}
	}

	/// <summary>
	/// Each sound that is not muted is printed as a line.
	/// </summary>
	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool mute;

		public void Play ()
		{
			if (!mute)
				Console.WriteLine ("music: " + clip.name);
		}

		public void PlayOneShot (AudioClip clip)
		{
			if (!mute)
				Console.WriteLine ("sound: " + clip.name);
		}
	}

	public class AnimationState
	{
		public float speed = 1, time, length = 0.5f;
	}

	/// <summary>
	/// One clip on the frame clock. Played to its end forwards it sends its events (method names) to its
	/// object, stops and rewinds; played backwards it stops at 0.
	/// </summary>
	public class Animation : Component, IEnumerable
	{
		AnimationState state = new AnimationState ();
		public string[] events = new string[0];

		public bool isPlaying { get; private set; }

		public void Play ()
		{
			isPlaying = true;
		}

		public IEnumerator GetEnumerator ()
		{
			yield return state;
		}

		internal void Advance (float deltaTime)
		{
			state.time += state.speed * deltaTime;
			if (state.speed >= 0 && state.time >= state.length) {
				isPlaying = false;
				state.time = 0;
				foreach (string e in events)
					gameObject.SendMessage (e);
			} else if (state.speed < 0 && state.time <= 0) {
				isPlaying = false;
				state.time = 0;
			}
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 down { get { return new Vector3 (0, -1, 0); } }

		public static Vector3 operator + (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b)
		{
			return a + b * -1;
		}

		public static Vector3 operator * (Vector3 a, float d)
		{
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator * (float d, Vector3 a)
		{
			return a * d;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red { get { return new Color (1, 0, 0, 1); } }
	}

	public enum TextAnchor { MiddleLeft, MiddleCenter }

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Random
	{
		static System.Random random = new System.Random ();

		public static int Range (int min, int max)
		{
			return random.Next (min, max);
		}

		public static float Range (float min, float max)
		{
			return min + random.Next (1000001) / 1000000f * (max - min);
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 2160;

		public static void SetResolution (int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	/// <summary>
	/// Kept in memory for the run.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs = new Dictionary<string, object> ();

		public static int GetInt (string key)
		{
			return prefs.TryGetValue (key, out object value) && value is int i ? i : 0;
		}

		public static void SetInt (string key, int value)
		{
			prefs [key] = value;
		}

		public static void SetFloat (string key, float value)
		{
			prefs [key] = value;
		}

		public static void DeleteAll ()
		{
			prefs.Clear ();
		}
	}

	public static class Application
	{
		public static event Action quitting;

		public static string loadedLevelName { get; private set; }

		/// <summary>
		/// Destroys every object that is not kept, then builds the scene registered under that name.
		/// </summary>
		public static void LoadLevel (string name)
		{
			foreach (GameObject g in Object.all.Where (g => !g.kept && g.transform.parent == null).ToList ())
				Object.Destroy (g);
			loadedLevelName = name;
			int first = Object.all.Count;
			Engine.building = true;
			Engine.scenes [name] ();
			Engine.building = false;
			foreach (GameObject g in Object.all.Skip (first).ToList ())
				if (g.activeInHierarchy)
					g.Notify (true);
		}

		public static void Quit ()
		{
			quitting?.Invoke ();
		}
	}

	/// <summary>
	/// What the engine's player loop does for the host: scene builders by name, one frame, a reset.
	/// </summary>
	public static class Engine
	{
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		internal static List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)> ();
		internal static bool building;

		/// <summary>
		/// Start for what is new, Update, then the coroutines waiting from before this frame, then animations.
		/// </summary>
		public static void Step (float deltaTime)
		{
			Time.deltaTime = deltaTime;
			List<(MonoBehaviour owner, IEnumerator routine)> waiting = routines.ToList ();
			List<Component> live = Object.all.Where (g => g.activeInHierarchy).SelectMany (g => g.components).ToList ();
			foreach (MonoBehaviour b in live.OfType<MonoBehaviour> ()) {
				if (b.gameObject.activeInHierarchy && !b.started) {
					b.started = true;
					b.Call ("Start");
				}
			}
			foreach (MonoBehaviour b in live.OfType<MonoBehaviour> ())
				if (b.gameObject.activeInHierarchy)
					b.Call ("Update");
			foreach ((MonoBehaviour owner, IEnumerator routine) r in waiting)
				if (routines.Contains (r) && !r.routine.MoveNext ())
					routines.Remove (r);
			foreach (Animation a in live.OfType<Animation> ())
				if (a.isPlaying && a.gameObject.activeInHierarchy)
					a.Advance (deltaTime);
		}

		public static void Reset ()
		{
			foreach (GameObject g in Object.all.Where (g => g.transform.parent == null).ToList ())
				Object.Destroy (g);
		}
	}
}
