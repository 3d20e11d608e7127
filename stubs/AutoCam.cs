// Stand-in for the Standard Assets camera rig: it follows its target.
using UnityEngine;

public class AutoCam : MonoBehaviour
{
	Transform target;
	public void SetTarget (Transform target) { this.target = target; }
	void LateUpdate () { if (target != null) transform.position = target.position; }
}
