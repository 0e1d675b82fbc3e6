/*
 * Clears the device cache through GameLogicStatic on start, then loads the MenuMappa scene in a
 * coroutine.
 */
using UnityEngine;

#pragma warning disable 0618

public class cleanShaderCache : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        GameLogicStatic.clearDeviceCache ();
        StartCoroutine(GameLogicStatic.LoadLevel ("MenuMappa", 0));
    }
}
