/*
 * Rotates the camera's parent toward an orientation built from the last one-finger swipe delta,
 * easing there with Slerp each frame. OnGUI draws the camera's rotation and the swipe size.
 */
using UnityEngine;

public class swipeCamera : MonoBehaviour
{
	public float swipeSpeed;
	public GameObject planet;
	
	private float inputX;
	private float inputY;
	private Vector2 touchDeltaPosition;
	
    void Start()
    {
    }

	void OnGUI(){
		GUI.Label(new Rect(10, 10, 300, 30), "cam_localrotX = " + transform.localRotation.eulerAngles.x);
		GUI.Label(new Rect(10, 40, 300, 30), "cam_localrotY = " + transform.localRotation.eulerAngles.y);
		GUI.Label(new Rect(10, 70, 300, 30), "cam_localrotZ = " + transform.localRotation.eulerAngles.z);
		GUI.Label(new Rect(10, 100, 300, 30), "deltapos_sqrM = " + touchDeltaPosition.sqrMagnitude);
		GUI.Label(new Rect(10, 130, 300, 30), "cam_lEA_X = " + transform.localEulerAngles.x);
		GUI.Label(new Rect(10, 160, 300, 30), "cam_lEA_Y = " + transform.localEulerAngles.y);
		GUI.Label(new Rect(10, 190, 300, 30), "cam_lEA_Z = " + transform.localEulerAngles.z);


	}

    void Update()
    {
		if(Input.touchCount > 0){ //jeżeli coś się faktycznie na ekranie dzieje, to
			if(Input.GetTouch(0).phase == TouchPhase.Moved ){
				touchDeltaPosition = Input.GetTouch(0).deltaPosition;
 			}
			// A new touch clears the delta, so the target returns to the identity rotation.
			if(Input.GetTouch(0).phase == TouchPhase.Began){
				touchDeltaPosition = Vector2.zero;
			}
			if(Input.GetTouch(0).phase == TouchPhase.Ended ){
				// A release after a move shorter than 6 px (36 squared) zeroes the delta, so the
				// parent eases back toward the identity rotation.
				if(touchDeltaPosition.sqrMagnitude < 36)
					touchDeltaPosition = Vector2.zero;
 			}
		}

		// The target is absolute, not added to the current rotation: delta y becomes pitch and x
		// becomes yaw, in degrees. With t = deltaTime, each frame closes roughly that fraction of
		// the gap, and the target stays until the next touch changes it.
		transform.parent.transform.rotation = Quaternion.Slerp(transform.parent.transform.rotation, Quaternion.Euler(touchDeltaPosition.y, touchDeltaPosition.x, 0f), Time.deltaTime);
	}
	
	void RotateAroundTarget_Hor(float rotValue){
	}
	
	void RotateAroundTarget_Ver(float rotValue){
	}
}
