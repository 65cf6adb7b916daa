/*
 * Stores a pin's place id and shows or hides its GameObject, including as an iTween completion
 * callback.
 */
using UnityEngine;

public class SimplePinScript : MonoBehaviour {

	public string idString = "dupsko";

	public void DisactivatePin_local()
	{
		gameObject.SetActive(false);
	}

	public void ActivatePin_local()
	{
		gameObject.SetActive(true);
	}
}
