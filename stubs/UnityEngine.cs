// Stand-in for the Unity engine, which is not rebuilt: only what the game calls; stubs/Player.cs runs its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		/// <summary>
		/// Copies are rebuilt from the prefab file, so changes to the source are not carried over,
		/// unlike Unity.
		/// </summary>
		public static Object Instantiate (Object o) { var g = GameObject.Load ((o is GameObject ? (GameObject)o : ((Component)o).gameObject).path); return o is Component ? g.GetComponent (o.GetType ()) : (Object)g; }
		public static Object Instantiate (Object o, Vector3 position, Quaternion rotation) { var g = (GameObject)Instantiate (o); g.transform.position = position; g.transform.rotation = rotation; return g; }
		/// <summary>
		/// Acts at once and only on GameObjects; Unity waits for the frame's end and also removes
		/// components.
		/// </summary>
		public static void Destroy (Object o) { var g = o as GameObject; if (g != null) { g.transform.parent = null; Transform.roots.Remove (g.transform); } }
		public static void DontDestroyOnLoad (Object o) { ((GameObject)o).kept = true; }
		public static T FindObjectOfType<T> () where T : Component { return Scene ().Select (g => g.GetComponent<T> ()).FirstOrDefault (c => c != null); }
		internal static IEnumerable<GameObject> Scene () { return Transform.roots.ToList ().SelectMany (t => t.All ()).Select (t => t.gameObject); }
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T> (); }
		public T GetComponentInChildren<T> () where T : Component { return gameObject.GetComponentInChildren<T> (); }
	}

	public class Behaviour : Component { public bool enabled = true; }

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		List<IEnumerator> routines = new List<IEnumerator> ();
		public void StartCoroutine (IEnumerator routine) { var r = Run (routine); if (r.MoveNext ()) routines.Add (r); }
		// A yield of null resumes in the next frame, a WaitForSeconds once its time has passed.
		IEnumerator Run (IEnumerator e) { while (e.MoveNext ()) { var w = e.Current as WaitForSeconds; int until = Time.frameCount + (w == null ? 1 : (int)Math.Round (w.seconds / Time.deltaTime)); do yield return null; while (Time.frameCount < until); } }
		internal void Step () { foreach (var r in routines.ToList ()) if (!r.MoveNext ()) routines.Remove (r); }
		internal void Send (string message, params object[] args) { var m = GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic); if (m != null) m.Invoke (this, args); }
	}

	public class GameObject : Object
	{
		internal string path;
		internal bool kept;
		internal List<Component> components = new List<Component> ();
		public string tag;
		public Transform transform;
		public GameObject gameObject { get { return this; } }
		public GameObject (string name) { this.name = name; transform = AddComponent<Transform> (); Transform.roots.Add (transform); }
		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }
		public Component AddComponent (Type type) { var c = (Component)Activator.CreateInstance (type); c.gameObject = this; components.Add (c); if (c is MonoBehaviour) ((MonoBehaviour)c).Send ("Awake"); return c; }
		public Component GetComponent (Type type) { return components.FirstOrDefault (c => type.IsInstanceOfType (c)); }
		public T GetComponent<T> () where T : Component { return (T)GetComponent (typeof (T)); }
		public T GetComponentInChildren<T> () where T : Component { return transform.All ().Select (t => t.GetComponent<T> ()).FirstOrDefault (c => c != null); }
		public static GameObject FindGameObjectWithTag (string tag) { return Scene ().FirstOrDefault (g => g.tag == tag); }

		// A prefab file: one object a line, indented by tabs under its parent, "Name: Component, #Tag".
		internal static GameObject Load (string path)
		{
			var made = new GameObject[32];
			foreach (var line in File.ReadAllLines (Path.Combine (AppContext.BaseDirectory, "Resources", path))) {
				int depth = line.Length - line.TrimStart ('\t').Length;
				var parts = line.Trim ().Split (':');
				var g = made [depth] = new GameObject (parts [0]);
				if (depth > 0) g.transform.parent = made [depth - 1].transform;
				foreach (var n in parts [1].Split (',').Select (s => s.Trim ())) {
					if (n [0] == '#') g.tag = n.Substring (1);
					else g.AddComponent (typeof (Object).Assembly.GetTypes ().First (t => t.Name == n));
				}
			}
			made [0].path = path;
			return made [0];
		}
	}

	public class Transform : Component
	{
		internal static List<Transform> roots = new List<Transform> ();
		Transform up;
		public List<Transform> children = new List<Transform> ();
		public Vector3 localPosition, localScale = Vector3.one;
		public Quaternion rotation;
		public Transform parent { get { return up; } set { (up == null ? roots : up.children).Remove (this); up = value; (up == null ? roots : up.children).Add (this); } }
		public Vector3 position { get { return up == null ? localPosition : up.position + localPosition; } set { localPosition = up == null ? value : value - up.position; } }
		public void SetParent (Transform p, bool worldPositionStays) { var w = position; parent = p; if (worldPositionStays) position = w; }
		/// <summary>
		/// Ignores rotation and scale, which Unity applies.
		/// </summary>
		public Vector3 TransformPoint (Vector3 p) { return position + p; }
		internal IEnumerable<Transform> All () { return new[] { this }.Concat (children.ToList ().SelectMany (c => c.All ())); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3 (0, 0, 0), one = new Vector3 (1, 1, 1), up = new Vector3 (0, 1, 0), down = new Vector3 (0, -1, 0);
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }
		public Vector3 normalized { get { return this * (1 / magnitude); } }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float f) { return new Vector3 (a.x * f, a.y * f, a.z * f); }
		public static Vector3 Cross (Vector3 a, Vector3 b) { return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
	}

	public struct Quaternion
	{
		public static Quaternion identity;
		/// <summary>
		/// Always identity here; Unity builds the rotation.
		/// </summary>
		public static Quaternion Euler (float x, float y, float z) { return identity; }
		public static Quaternion LookRotation (Vector3 forward, Vector3 up) { return identity; }
		public static Quaternion operator * (Quaternion a, Quaternion b) { return a; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public static readonly Color white = new Color (1, 1, 1);
		public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32 (byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		/// <summary>
		/// Truncates without clamping; Unity clamps to 0..1 and rounds.
		/// </summary>
		public static implicit operator Color32 (Color c) { return new Color32 ((byte)(c.r * 255), (byte)(c.g * 255), (byte)(c.b * 255), (byte)(c.a * 255)); }
	}

	public static class Mathf
	{
		public static int FloorToInt (float f) { return (int)Math.Floor (f); }
		public static int RoundToInt (float f) { return (int)Math.Round (f); }
		public static float Max (float a, float b) { return Math.Max (a, b); }
		public static float Clamp (float f, float min, float max) { return Math.Min (Math.Max (f, min), max); }
		public static float MoveTowards (float from, float to, float step) { return Math.Abs (to - from) <= step ? to : from + Math.Sign (to - from) * step; }
	}

	public static class Time
	{
		public static int frameCount;
		/// <summary>
		/// Fixed 0.02 s per frame; Unity measures each frame.
		/// </summary>
		public const float deltaTime = 0.02f;
		public static float time { get { return frameCount * deltaTime; } }
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		public static bool compensateSensors;
		public static Vector3 acceleration, mousePosition;
		internal static KeyCode key;
		public static bool GetKeyDown (KeyCode k) { return k == key; }
		public static bool GetMouseButtonDown (int button) { return false; }
	}

	public static class Screen { public static int width = 480; }

	public static class PlayerPrefs
	{
		internal static Dictionary<string, int> ints = new Dictionary<string, int> ();
		/// <summary>
		/// Kept in memory only; Unity stores prefs on disk.
		/// </summary>
		public static int GetInt (string key, int value) { int v; return ints.TryGetValue (key, out v) ? v : value; }
		public static void SetInt (string key, int value) { ints [key] = value; }
	}

	public static class RenderSettings { public static bool fog; public static Color fogColor, ambientLight; }
	public static class Debug { public static void Log (object message) { Console.WriteLine (message); } }

	public static class Application
	{
		internal static bool quit;
		public static void Quit () { Debug.Log ("quit"); quit = true; }
		public static void LoadLevel (string name) { foreach (var t in Transform.roots.ToList ()) if (!t.gameObject.kept) Object.Destroy (t.gameObject); Player.PlaceScene (name); }
	}

	public static class Resources
	{
		public static T Load<T> (string path) where T : Object
		{
			// Non-GameObject assets are empty and named by their whole path; Unity loads the
			// asset, named without the folder.
			if (typeof (T) != typeof (GameObject)) { var asset = (T)Activator.CreateInstance (typeof (T)); asset.name = path; return asset; }
			var g = GameObject.Load (path);
			Transform.roots.Remove (g.transform);
			return (T)(Object)g;
		}
	}

	public class AudioClip : Object { }
	public class AudioSource { public static void PlayClipAtPoint (AudioClip clip, Vector3 position) { Debug.Log ("sound " + clip.name); } }
	public static class Handheld { public static void Vibrate () { Debug.Log ("vibrate"); } }
	public class WaitForSeconds { public float seconds; public WaitForSeconds (float seconds) { this.seconds = seconds; } }
	public class Camera : Behaviour { }
	public class Renderer : Behaviour { }
	public class Collider : Component { }
	public class SphereCollider : Collider { public float radius = 0.3f; }
	/// <summary>
	/// Never hits here; Unity tests the ray against the mesh.
	/// </summary>
	public class MeshCollider : Collider { public bool Raycast (Ray ray, out RaycastHit hit, float distance) { hit = new RaycastHit (); return false; } }
	public struct Ray { public Ray (Vector3 origin, Vector3 direction) { } }
	public struct RaycastHit { public Vector3 point; }
}
