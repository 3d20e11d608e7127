using System;
using System.Collections;
using UnityEngine;

public class Routines : MonoBehaviour
{
	public void Coroutine (IEnumerator routine)
	{
		StartCoroutine (routine);
	}

	public void RunAfter (float seconds, Action action)
	{
		StartCoroutine (After (seconds, action));
	}

	IEnumerator After (float seconds, Action action)
	{
		yield return new WaitForSeconds (seconds);
		// Runs once after the wait; a null action throws at that point.
		action ();
	}
}
