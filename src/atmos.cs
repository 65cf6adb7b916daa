/*
 * Turns this object toward the main camera every frame, keeping world up; the camera is looked up
 * once in Start.
 */
using UnityEngine;

public class atmos : MonoBehaviour {

	GameObject MainCamera;

	// Use this for initialization
	void Start () {
		MainCamera = Camera.main.gameObject;
	}
	
	// Update is called once per frame
	void Update () {
		transform.LookAt(MainCamera.transform.position, Vector3.up);
	}
}
