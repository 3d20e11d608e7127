/*
 * Scales a target control up by ten percent while the mouse is pressed on this object's control,
 * and restores its saved scale on release.
 */
using UnityEngine;

public class DfHoverResize : MonoBehaviour{
	
	public GameObject resizeThis;
	private dfControl element;
	private Vector3 originalScale;
	private bool isDown = false;

	void Start () {
		if(resizeThis == null){
			resizeThis = gameObject;
		}
		element = resizeThis.GetComponent<dfControl>();

        dfControl button = gameObject.GetComponent<dfControl>();
        button.MouseDown += (control, @event) => {
			// Ignores a repeated press so the saved scale is not replaced by an already enlarged
			// one.
			if(isDown){
				return;	
			}
			isDown = true;
			originalScale = element.transform.localScale;
            element.transform.localScale *= 1.1f;
        };
        button.MouseUp += (control, @event) => {
			if(!isDown){
				return;	
			}
			isDown = false;
			element.transform.localScale = originalScale;
        };
		
		button.Click += (control, @event) => {
        };
	}
}
