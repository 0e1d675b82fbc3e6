/*
 * ExecuteInEditMode lets Start run in the editor too, putting the renderer on Foreground with
 * order 15.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RenderLayer15 : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        GetComponent<Renderer>().sortingLayerName = "Foreground";
        GetComponent<Renderer>().sortingOrder = 15;
    }
}
