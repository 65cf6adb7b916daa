/*
 * Animates a UI panel's CanvasGroup alpha and its local z position through coroutines started by
 * name, so each new request first stops the running one of the same kind. Both loops ease the
 * value toward the target and snap to it once they are within 0.05.
 */
using UnityEngine;
using System.Collections;

public class PanelFadeTo : MonoBehaviour {

	private CanvasGroup cg;
	private RectTransform rt;

	private float alphaFadeSeconds = 0.8f;
	private float positionMoveSeconds = 0.4f;

	void Awake()
	{
		cg = GetComponent<CanvasGroup>();
		rt = GetComponent<RectTransform>();
	}

	IEnumerator alphaFade(float alpha)
	{
		float start = Time.time;

		// Each step lerps from the current alpha, so the approach speeds up. After 0.8 s
		// normalisedTime reaches 1 and Lerp returns the target exactly, which ends the loop.
		while(Mathf.Abs(cg.alpha-alpha)> 0.05f )
		{
			float elapsed = Time.time - start;
			float normalisedTime = Mathf.Clamp(elapsed / alphaFadeSeconds, 0, 1);

			cg.alpha = Mathf.Lerp(cg.alpha ,  alpha , normalisedTime);

			yield return 0;
		}
		cg.alpha = alpha;
		yield return true;
	}
		
	IEnumerator positionLerp(float _zpos)
	{
		float start = Time.time;
		rt = GetComponent<RectTransform> ();

		float endZpos;
		float startZpos;

		// A negative value slides from 0 out to that z; any other value starts at that z and
		// returns to 0. So -50 moves 0 to -50, and 50 moves 50 to 0.
		if (_zpos < 0) {
			endZpos = _zpos;
			startZpos = 0;
		} else {
			endZpos = 0;
			startZpos = _zpos;
		}

		Vector3 startPoint = new Vector3 (rt.localPosition.x, rt.localPosition.y, startZpos);
		Vector3 endPoint = new Vector3 (rt.localPosition.x, rt.localPosition.y, endZpos);

		rt.localPosition = startPoint;


		while(Mathf.Abs(rt.localPosition.z - endZpos) > 0.05f) 
		{
			float elapsed = Time.time - start;
			float normalisedTime = Mathf.Clamp(elapsed / positionMoveSeconds, 0, 1);
			rt.localPosition = Vector3.Lerp(rt.localPosition, endPoint, normalisedTime);


			yield return 0;
		}

		rt.localPosition = endPoint;

		yield return true;
	}
		

	public void setVisibility(float alpha)
	{
		StopCoroutine("alphaFade");
		StartCoroutine("alphaFade", alpha);
	}


	public void LerpPosition(float zPosAdd)
	{
		StopCoroutine ("positionLerp");
		StartCoroutine ("positionLerp", zPosAdd);
	}
}
