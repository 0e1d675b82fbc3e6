/*
 * Start runs in the editor and in play, placing the renderer on Foreground with order 17.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RenderLayer17 : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        GetComponent<Renderer>().sortingLayerName = "Foreground";
        GetComponent<Renderer>().sortingOrder = 17;
    }
}
