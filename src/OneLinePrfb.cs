/*
 * Draws one white straight line between two points by adding a LineRenderer to its own GameObject;
 * UpdateLineEnd later moves the line's end point.
 */
using UnityEngine;

public class OneLinePrfb : MonoBehaviour {

	public Material lineMaterial;

	// Use this for initialization
	void Start () {}

	// Update is called once per frame
	void Update () {}

	public void CreateLine(Vector3 _start, Vector3 _end)
	{
		LineRenderer line = this.gameObject.AddComponent<LineRenderer>();
		line.material = lineMaterial;
		line.SetColors(Color.white, Color.white);
		line.SetWidth(0.3f, 0.3f);
		line.SetVertexCount(2);
		line.SetPosition(0,_start);
		line.SetPosition(1,_end);
	}

	/// <summary>
	/// Relies on CreateLine having already added the LineRenderer.
	/// </summary>
	public void UpdateLineEnd(Vector3 _endPos) 
	{
		transform.GetComponent<LineRenderer>().SetPosition(1, _endPos);
	}

}
