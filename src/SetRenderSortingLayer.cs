/*
 * At Start, also in edit mode, it puts sortingLayerName on this Renderer and uses the int
 * sortingLayer as sortingOrder.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetRenderSortingLayer : MonoBehaviour {

	public int sortingLayer;
	public string sortingLayerName = "Foreground";
	
	void Start(){
		GetComponent<Renderer>().sortingLayerName = sortingLayerName; 
		GetComponent<Renderer>().sortingOrder = sortingLayer;
	}
}
