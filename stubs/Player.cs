// Stand-in for the Unity player: the program's entry, the scenes (placeholders, not written) and a frame after each typed command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Player
{
	const string help = "commands: click NAME, tilt X, back, wait SECONDS, show";
	static HashSet<object> touching = new HashSet<object> ();

	static void Main ()
	{
		Console.WriteLine (help);
		Start ();
		string line;
		while ((line = Console.ReadLine ()) != null && Command (line)) {
		}
	}

	public static void Start ()
	{
		Transform.roots.Clear ();
		PlayerPrefs.ints.Clear ();
		Application.quit = false;
		Input.acceleration = Vector3.zero;
		new GameObject ("Main").AddComponent<Main> ();
		Frame ();
	}

	public static bool Command (string line)
	{
		var words = line.Trim ().Split (new[] { ' ' }, 2);
		var arg = words.Length > 1 ? words [1] : "";
		if (words [0] == "click") {
			var control = Shown (Transform.roots).FirstOrDefault (c => c.name == arg);
			if (control == null) {
				Console.WriteLine ("no " + arg + " is shown");
			} else {
				control.OnMouseDown ();
				control.OnMouseUp ();
				control.OnClick ();
			}
		} else if (words [0] == "tilt") {
			Input.acceleration = new Vector3 (float.Parse (arg, CultureInfo.InvariantCulture), 0, 0);
		} else if (words [0] == "back") {
			Input.key = KeyCode.Escape;
		} else if (words [0] == "wait") {
			// Frames run only on commands: "wait 1" gives 50 frames of 0.02 s, where Unity runs
			// frames in real time.
			for (int i = 1; i < Math.Round (float.Parse (arg, CultureInfo.InvariantCulture) / Time.deltaTime); i++) Frame ();
		} else if (words [0] == "show") {
			foreach (var c in Shown (Transform.roots)) Console.WriteLine (Describe (c));
		} else {
			Console.WriteLine (help);
		}
		Frame ();
		Input.key = KeyCode.None;
		return !Application.quit;
	}

	// A control is shown when it and every control above it are enabled.
	static IEnumerable<dfControl> Shown (IEnumerable<Transform> level)
	{
		foreach (var t in level.ToList ()) {
			var c = t.GetComponent<dfControl> ();
			if (c != null && !c.enabled) continue;
			if (c != null) yield return c;
			foreach (var d in Shown (t.children)) yield return d;
		}
	}

	static string Describe (dfControl c)
	{
		var s = c.name;
		for (var p = c.transform.parent; p != null; p = p.parent) if (p.GetComponent<dfControl> () != null) s = "\t" + s;
		var label = c as dfLabel;
		var panel = c as dfPanel;
		if (label != null) s += " \"" + (label.Text ?? "").Replace ("\n", " / ") + "\"";
		if (panel != null && panel.BackgroundSprite != null) s += " [" + panel.BackgroundSprite + "]";
		return c.Opacity < 1 ? s + " dim" : s;
	}

	// A frame: Start, Update, coroutines, LateUpdate, then OnTriggerEnter for the spheres that begin to overlap.
	static void Frame ()
	{
		var all = UnityEngine.Object.Scene ().SelectMany (g => g.components).OfType<MonoBehaviour> ().ToList ();
		foreach (var b in all.Where (b => b.enabled && !b.started)) {
			b.started = true;
			b.Send ("Start");
		}
		foreach (var b in all.Where (b => b.enabled)) b.Send ("Update");
		foreach (var b in all) b.Step ();
		foreach (var b in all.Where (b => b.enabled)) b.Send ("LateUpdate");
		var spheres = UnityEngine.Object.Scene ().SelectMany (g => g.components).OfType<SphereCollider> ().ToList ();
		var now = new HashSet<object> ();
		for (int i = 0; i < spheres.Count; i++) {
			for (int j = i + 1; j < spheres.Count; j++) {
				var a = spheres [i];
				var b = spheres [j];
				var pair = Tuple.Create (a, b);
				// Only SphereCollider pairs are tested, by centre distance; Unity also needs a
				// trigger and a Rigidbody.
				if ((a.transform.position - b.transform.position).magnitude >= a.radius + b.radius || !now.Add (pair) || touching.Contains (pair)) continue;
				foreach (var m in a.gameObject.components.OfType<MonoBehaviour> ().ToList ()) m.Send ("OnTriggerEnter", b);
				foreach (var m in b.gameObject.components.OfType<MonoBehaviour> ().ToList ()) m.Send ("OnTriggerEnter", a);
			}
		}
		touching = now;
		Time.frameCount++;
	}

	public static void PlaceScene (string name)
	{
		if (!name.StartsWith ("Level_")) return;
		new GameObject ("Track").tag = "Track";
		var loft = new GameObject ("Loft");
		var layer = loft.AddComponent<MegaLoftLayerSimple> ();
		layer.layerPath = loft.AddComponent<MegaShape> ();
		loft.AddComponent<MegaShapeLoft> ().Layers = new[] { layer };
		loft.AddComponent<Renderer> ();
		new GameObject ("Ref").AddComponent<Ref> ().obstacle = Resources.Load<GameObject> ("Prefabs/Obstacle").transform;
	}
}
