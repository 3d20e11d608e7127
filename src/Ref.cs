/*
 * Keeps the last instance to run Awake in a static field.
 */
using UnityEngine;

public class Ref : MonoBehaviour{

	public Transform skidObject;
	public Transform obstacle;
	
	public static Ref inst;

	void Awake () {
		inst = this;
	}	
}
