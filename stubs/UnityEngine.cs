// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI): not the engine, only the members that the
// game's scripts and the example call, with a player loop (Loop) that the host drives one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		// Unity's null: a destroyed object equals null and is false.
		public static bool operator == (Object a, Object b) {
			return ReferenceEquals (a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return o != null; }

		/// <summary>
		/// Only GameObjects are queued; a component passed here is kept, while Unity removes it.
		/// </summary>
		public static void Destroy (Object o) {
			if (o is GameObject g) Loop.doomed.Add (g);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject clone = Copy ((GameObject)original, null);
			clone.name = original.name + "(Clone)";
			clone.transform.localPosition = position;
			clone.transform.rotation = rotation;
			Loop.Enable (clone);
			return clone;
		}

		static GameObject Copy (GameObject g, Transform parent) {
			GameObject c = new GameObject (g.name) { tag = g.tag, activeSelf = g.activeSelf };
			c.transform.parent = parent;
			c.transform.localPosition = g.transform.localPosition;
			c.transform.localScale = g.transform.localScale;
			c.transform.rotation = g.transform.rotation;
			foreach (Component k in g.components) {
				// This is a shallow clone: fields pointing into the original still point there,
				// while Unity's Instantiate redirects them to the copy's matching objects.
				Component n = (Component)k.MemberwiseClone ();
				n.gameObject = c;
				if (n is MonoBehaviour b) b.awoken = b.started = false;
				c.components.Add (n);
			}
			foreach (Transform t in g.transform) Copy (t.gameObject, c.transform);
			return c;
		}

		public static Object FindObjectOfType (Type type) {
			return Loop.all.Where (g => g.activeInHierarchy).SelectMany (g => g.components).FirstOrDefault (type.IsInstanceOfType);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf { get; internal set; } = true;
		public Transform transform;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Loop.all.Add (this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Unity calls OnDisable on deactivation; this stub calls nothing then.
		/// </summary>
		public void SetActive (bool value) {
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was) Loop.Enable (this);
		}

		/// <summary>
		/// Unity runs Awake and OnEnable at once on an active object; here they wait for
		/// Loop.Enable or the next Loop.Frame.
		/// </summary>
		public T AddComponent<T> () where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add (c);
			return c;
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		// By name, or by a path such as "Parent/Child", among active objects.
		public static GameObject Find (string path) {
			return Loop.all.FirstOrDefault (g => g.activeInHierarchy && Ends (g, path.Split ('/'), 0));
		}

		static bool Ends (GameObject g, string[] names, int fromEnd) {
			if (g.name != names[names.Length - 1 - fromEnd]) return false;
			return fromEnd == names.Length - 1 || g.transform.parent != null && Ends (g.transform.parent.gameObject, names, fromEnd + 1);
		}

		/// <summary>
		/// A method that no component has is skipped silently; Unity's default logs an error.
		/// </summary>
		public void SendMessage (string methodName, object value) {
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ().ToList ()) b.Call (methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }
	}

	public class Transform : Component, IEnumerable {
		Transform parentTransform;
		List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale;
		public Quaternion rotation = Quaternion.identity;

		public Transform parent {
			get { return parentTransform; }
			set {
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
			}
		}

		public Vector3 position {
			// Parents' rotation and scale are ignored, unlike in Unity.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public IEnumerator GetEnumerator () { return children.ToList ().GetEnumerator (); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		internal void Call (string method, params object[] args) {
			MethodInfo m = GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) m.Invoke (this, m.GetParameters ().Length == 0 ? null : args);
		}

		public void Invoke (string methodName, float time) {
			Loop.invokes.Add (Tuple.Create (this, methodName, Time.time + time));
		}

		public void StartCoroutine (IEnumerator routine) {
			// Each later frame advances the routine one step, whatever it yielded; Unity honours
			// waits such as WaitForSeconds.
			if (routine.MoveNext ()) Loop.routines.Add (routine);
		}
	}

	// The host's side of the engine: the scene's objects and one frame of the player loop.
	public static class Loop {
		public static List<GameObject> all = new List<GameObject> ();
		internal static List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>> ();
		internal static List<IEnumerator> routines = new List<IEnumerator> ();
		internal static List<GameObject> doomed = new List<GameObject> ();

		// Awake once and OnEnable each time an object becomes active in the hierarchy.
		internal static void Enable (GameObject g) {
			if (!g.activeInHierarchy) return;
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour> ().ToList ()) Wake (b);
			foreach (Transform t in g.transform) Enable (t.gameObject);
		}

		static void Wake (MonoBehaviour b) {
			if (!b.awoken) {
				b.awoken = true;
				b.Call ("Awake");
			}
			if (b.enabled) b.Call ("OnEnable");
		}

		static List<MonoBehaviour> Behaviours () {
			return all.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<MonoBehaviour> ()).ToList ();
		}

		static bool Runs (MonoBehaviour b) {
			return b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;
		}

		public static void Frame () {
			foreach (MonoBehaviour b in Behaviours ()) if (!b.awoken) Wake (b);
			foreach (MonoBehaviour b in Behaviours ()) {
				if (!b.started && Runs (b)) {
					b.started = true;
					b.Call ("Start");
				}
			}
			foreach (MonoBehaviour b in Behaviours ()) if (b.started && Runs (b)) b.Call ("Update");
			foreach (var i in invokes.ToList ()) {
				if (i.Item3 <= Time.time) {
					invokes.Remove (i);
					i.Item1.Call (i.Item2);
				}
			}
			foreach (IEnumerator r in routines.ToList ()) if (!r.MoveNext ()) routines.Remove (r);
			foreach (GameObject g in doomed.ToList ()) Kill (g);
			doomed.Clear ();
			Input.keys.Clear ();
			Input.mouse = false;
			Time.time += Time.deltaTime;
		}

		/// <summary>
		/// No OnDestroy is called, unlike in Unity.
		/// </summary>
		static void Kill (GameObject g) {
			foreach (Transform t in g.transform) Kill (t.gameObject);
			g.destroyed = true;
			g.components.ForEach (c => c.destroyed = true);
			g.transform.parent = null;
			all.Remove (g);
		}

		// A new run: the old scene is destroyed and the engine's state cleared.
		public static void Reset () {
			all.ToList ().ForEach (Kill);
			invokes.Clear ();
			routines.Clear ();
			doomed.Clear ();
			PlayerPrefs.ints.Clear ();
			Input.axes.Clear ();
			Time.time = 0;
			Application.quitting = false;
		}
	}

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static Vector2 up { get { return new Vector2 (0, 1); } }
		public static Vector2 right { get { return new Vector2 (1, 0); } }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3 (); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public override string ToString () { return string.Format (CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public static Quaternion identity { get { return new Quaternion { w = 1 }; } }

		public static Quaternion AngleAxis (float angle, Vector3 axis) {
			double half = angle * Mathf.Deg2Rad / 2, s = Math.Sin (half);
			return new Quaternion { x = (float)(axis.x * s), y = (float)(axis.y * s), z = (float)(axis.z * s), w = (float)Math.Cos (half) };
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf {
		public const float Deg2Rad = (float)(Math.PI / 180), Rad2Deg = (float)(180 / Math.PI);
		public static float Clamp (float value, float min, float max) { return Math.Min (Math.Max (value, min), max); }
		public static float Atan2 (float y, float x) { return (float)Math.Atan2 (y, x); }
		public static float Pow (float f, float p) { return (float)Math.Pow (f, p); }
	}

	public enum KeyCode { Escape }

	// What the host sets for the next frame: keys and the mouse button are down for one frame, axes are held.
	public static class Input {
		public static HashSet<KeyCode> keys = new HashSet<KeyCode> ();
		public static bool mouse;
		public static Dictionary<string, float> axes = new Dictionary<string, float> ();
		public static bool GetKeyDown (KeyCode key) { return keys.Contains (key); }
		/// <summary>
		/// The button number is ignored; Unity reports only the given button.
		/// </summary>
		public static bool GetMouseButtonDown (int button) { return mouse; }
		public static float GetAxis (string axisName) { return axes.TryGetValue (axisName, out float v) ? v : 0; }
	}

	public static class Time {
		public static float time;
		/// <summary>
		/// Fixed at 0.05 s per frame; Unity measures it each frame.
		/// </summary>
		public static float deltaTime = 0.05f;
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3 (0, -9.81f);
	}

	public enum ForceMode { Impulse }

	// Mass 1: an impulse sets the velocity. There is no collision detection; the host delivers collisions.
	public class Rigidbody : Component {
		/// <summary>
		/// The velocity is never applied, and Physics.gravity goes unused; Unity moves the body
		/// each physics step.
		/// </summary>
		public Vector3 velocity;
		public void AddForce (Vector3 force, ForceMode mode) {
			velocity = velocity + force;
			Console.WriteLine (gameObject.name + ": force " + force);
		}
	}

	public class Collision {
		public GameObject gameObject;
	}

	public class BoxCollider : Behaviour { }

	public class SpriteRenderer : Component {
		public Color color = new Color (1, 1, 1, 1);
	}

	public class Sprite : Object { }
	public class Texture2D : Object { }
	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop, mute;
		public void Play () { if (!mute) Console.WriteLine ("music: " + clip.name); }
		public void PlayOneShot (AudioClip sound) { if (!mute) Console.WriteLine ("sound: " + sound.name); }
	}

	public static class Application {
		public static bool quitting;
		/// <summary>
		/// Always 0; Unity gives the index of the loaded scene.
		/// </summary>
		public static int loadedLevel { get { return 0; } }
		public static void OpenURL (string url) { Console.WriteLine ("open URL: " + url); }
		public static void Quit () {
			Console.WriteLine ("quit");
			quitting = true;
		}
	}

	public enum AndroidActivityIndicatorStyle { Large }

	public static class Handheld {
		public static void SetActivityIndicatorStyle (AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator () { Console.WriteLine ("activity indicator: on"); }
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Kept in memory and cleared by Loop.Reset; Unity saves them across runs.
		/// </summary>
		internal static Dictionary<string, int> ints = new Dictionary<string, int> ();
		public static int GetInt (string key) { return ints.TryGetValue (key, out int v) ? v : 0; }
		public static void SetInt (string key, int value) { ints[key] = value; }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
	}

	public class SerializeField : Attribute { }

	public class WaitForEndOfFrame { }
}

namespace UnityEngine.UI {

	public class Image : Behaviour {
		public Color color = new Color (1, 1, 1, 1);
		public Sprite sprite;
	}

	public class Text : Behaviour {
		public string text = "";
	}
}
