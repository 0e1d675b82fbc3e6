/*
 * When enabled, it spawns an explosion and rocks at this object's position plus the offsets set in
 * the inspector.
 */
using UnityEngine;

public class PugnoLatBehaviour : MonoBehaviour
{
    public GameObject Explosion;
    public GameObject Rocks;
    CapsuleCollider PunchCollider;
    public float offsetx;
    public float offsety;
    public float offsetz;

    // Use this for initialization
    void Start()
    {

    }
    void OnEnable()
    {
        PunchCollider = gameObject.GetComponent<CapsuleCollider>();
        // The collider's transform is this object's own, so it only serves as a presence check:
        // without a CapsuleCollider nothing spawns.
        if (PunchCollider != null)
        {
            Instantiate(Explosion, new Vector3(PunchCollider.transform.position.x + offsetx, PunchCollider.transform.position.y + offsety, PunchCollider.transform.position.z + offsetz), new Quaternion(0, 0, 0, 0));
            Instantiate(Rocks, new Vector3(PunchCollider.transform.position.x + offsetx, PunchCollider.transform.position.y + offsety, PunchCollider.transform.position.z + offsetz), Quaternion.Euler(-90, 0, 0));
        }
    }
}
