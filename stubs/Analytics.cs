// Stand-in for the game framework object and its analytics service: each event is printed.
using UnityEngine;

namespace com.beltelor.LORVARELGame
{
	public class Analytics { public void Event (string category, string action, string label) { Debug.Log ("analytics " + category + " " + action + " " + label); } }
	public class LORVARELGame { public static LORVARELGame instance = new LORVARELGame (); public Analytics analytics = new Analytics (); }
}
