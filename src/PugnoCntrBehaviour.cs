/*
 * Each time the object is enabled, it spawns an explosion and rocks 2 units toward -z from its own
 * position, with the rocks turned -90° about x.
 */
using UnityEngine;

public class PugnoCntrBehaviour : MonoBehaviour
{
    public GameObject Explosion;
    public GameObject Rocks;

    void OnEnable()
    {

        Instantiate(Explosion, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z-2), new Quaternion(0,0,0,0));
        Instantiate(Rocks, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z-2), Quaternion.Euler(-90, 0, 0));
    }

    void FixedUpdate()
    {

    }
}
