using System;
using UnityEngine;

public class CarLogic : MonoBehaviour
{
	public MegaShapeLoft loft;
	public MeshCollider meshCollider;
	public Action Finished;
	public float alpha;
	public float startPos;
	public float endPos;
	public float length;
	public float speed;
	public int gear;
	/// <summary>
	/// Indexed by gear; gear 0 has top speed 0, so the car stays still until GearUp.
	/// </summary>
	float[] topSpeeds = { 0, 25 };
	float dist;
	bool passedEnd;

	public void Start ()
	{
		length = loft.Layers [0].layerPath.CalcLength ();
		dist = startPos * length;
		transform.position = GetPosDist (dist, alpha);
	}

	public bool CanChangeGear ()
	{
		return gear < topSpeeds.Length - 1;
	}

	public void GearUp ()
	{
		gear++;
	}

	void Update ()
	{
		// Speed changes by at most 10 per second, so 0 to 25 takes 2.5 s.
		speed = Mathf.MoveTowards (speed, topSpeeds [gear], 10 * Time.deltaTime);
		dist += speed * Time.deltaTime;
		if (dist >= length) {
			dist = length;
			speed = 0;
		}
		transform.position = GetPosDist (dist, alpha);
		// passedEnd makes Finished fire only once; endPos is a fraction of length, as startPos is.
		if (!passedEnd && dist >= endPos * length) {
			passedEnd = true;
			Finished ();
		}
	}

	public Vector3 GetPosDist (float dist, float alpha)
	{
		var layer = loft.Layers [0];
		var pos = layer.transform.TransformPoint (layer.SampleSplines (loft, alpha, dist / length));
		RaycastHit hit;
		// Casts down from 10 above the loft point to put the car on the mesh; without a hit the
		// loft point is used.
		if (meshCollider.Raycast (new Ray (pos + Vector3.up * 10, Vector3.down), out hit, 100)) {
			return hit.point;
		}
		return pos;
	}
}
