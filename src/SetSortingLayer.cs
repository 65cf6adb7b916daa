/*
 * Applies the sorting layer name and order set in the inspector to this object's Renderer once, at
 * Start.
 */
using UnityEngine;

public class SetSortingLayer : MonoBehaviour {

    public string SortingLayerName;
    public int SortingLayerValue;

	// Use this for initialization
	void Start()
    {
        GetComponent<Renderer>().sortingLayerName = SortingLayerName;
        GetComponent<Renderer>().sortingOrder = SortingLayerValue;
    }

}
