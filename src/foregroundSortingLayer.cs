/*
 * Puts this object's renderer on sorting layer ID 3 when it starts.
 */
using UnityEngine;



#pragma warning disable 0618


public class foregroundSortingLayer : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        gameObject.GetComponent<Renderer>().sortingLayerID = 3;
    }
}
