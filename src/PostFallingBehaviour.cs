/*
 * Each time the object is enabled, including when it is created, it spawns an effect above and
 * behind it and a crepa object just above it.
 */
using UnityEngine;

public class PostFallingBehaviour : MonoBehaviour
{
    public GameObject crepa;
    public GameObject FX;

    void OnEnable()
    {
        Instantiate(FX, new Vector3(gameObject.transform.position.x , gameObject.transform.position.y+11f, gameObject.transform.position.z- 6.8f), Quaternion.Euler(90, 0, 0));
        Instantiate(crepa, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y +0.2f, gameObject.transform.position.z), Quaternion.Euler(90, 0, 0));

    }

    void FixedUpdate() { }
}
