using System;
using UnityEngine;

public class BreakingBlock : MonoBehaviour
{
	public Action onBreak;

	void OnTriggerEnter (Collider other)
	{
		if (other.GetComponent<CarLogic> () != null) {
			// onBreak must be set before a car enters, or this throws.
			onBreak ();
			Destroy (gameObject);
		}
	}
}
