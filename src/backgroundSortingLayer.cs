/*
 * Puts this object's renderer in the Background_ sorting layer at start.
 */
using UnityEngine;


public class backgroundSortingLayer : MonoBehaviour {
 
    void Start () {
        GetComponent<Renderer>().sortingLayerName="Background_";
	}

}
