using UnityEngine;

/// <summary>
/// Puts the particle renderer on the Foreground layer at order 16, above sprites at 15 and below
/// those at 17.
/// </summary>
public class ParticleRenderLayer : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

        GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "Foreground";
        GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 16;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
