using UnityEngine;

public class UserCarControl : MonoBehaviour
{
	CarLogic car;

	void Start ()
	{
		car = GetComponent<CarLogic> ();
	}

	// A full tilt crosses one lane in half a second; the car keeps within the outer lanes.
	void Update ()
	{
		car.alpha = Mathf.Clamp (car.alpha + Input.acceleration.x * 0.1f * Time.deltaTime, 0.55f, 0.65f);
	}
}
