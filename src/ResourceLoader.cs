using UnityEngine;

public class ResourceLoader
{
	public static GameObject Instantiate (string path, GameObject parent = null, bool worldPositionStays = true)
	{
		var go = (GameObject)Object.Instantiate (Resources.Load<GameObject> (path));
		if (parent != null) {
			// With worldPositionStays false the prefab keeps its local position under the parent.
			go.transform.SetParent (parent.transform, worldPositionStays);
		}
		return go;
	}

	public static GameObject Instantiate (string path, Vector3 position, Quaternion rotation)
	{
		return (GameObject)Object.Instantiate (Resources.Load<GameObject> (path), position, rotation);
	}
}
