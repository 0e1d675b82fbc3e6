/*
 * Start runs in the editor as well and sets the Foreground layer with sorting order 16.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RenderLayer16 : MonoBehaviour
{

    // Use this for initialization
    void Start ()
    {
        GetComponent<Renderer>().sortingLayerName = "Foreground";
        GetComponent<Renderer>().sortingOrder = 16;
    }
}
