// Stand-in for MegaShapes splines: a placeholder course as a polyline, sampled along it and across a track's width.
using System.Collections.Generic;
using UnityEngine;

public class MegaShape : MonoBehaviour
{
	public List<Vector3> knots = new List<Vector3> { new Vector3 (0, 0, 0), new Vector3 (0, 0, 200), new Vector3 (40, 0, 400) };
	public float CalcLength () { float l = 0; for (int i = 1; i < knots.Count; i++) l += (knots [i] - knots [i - 1]).magnitude; return l; }
	public void Reverse (int curve) { knots.Reverse (); }
}

public class MegaLoftLayerSimple : MonoBehaviour
{
	public MegaShape layerPath;
	public float width = 20;

	// alpha runs across the track from 0 to 1, fraction along the course from 0 to 1.
	public Vector3 SampleSplines (MegaShapeLoft loft, float alpha, float fraction)
	{
		var k = layerPath.knots;
		float d = fraction * layerPath.CalcLength ();
		int i = 1;
		for (; i < k.Count - 1 && d > (k [i] - k [i - 1]).magnitude; i++) d -= (k [i] - k [i - 1]).magnitude;
		var dir = (k [i] - k [i - 1]).normalized;
		return k [i - 1] + dir * d + Vector3.Cross (Vector3.up, dir) * ((alpha - 0.5f) * width);
	}
}

public class MegaShapeLoft : MonoBehaviour { public MegaLoftLayerSimple[] Layers; }
public class MegaWalkLoftSmooth : MonoBehaviour { }
