/*
 * On hitting an object tagged "container", spawns both prefabs at the first contact point, facing
 * along its normal, pushes this body there, and removes the second copy after lifetime seconds.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {
    public Transform explosionPrefab;
    private Animator animator;
    public Transform explosion;
 
	void Start () {
        Debug.Log("cats");
        animator = GetComponent<Animator>();
    }
        void OnCollisionEnter(Collision collision){        
            if (collision.gameObject.tag == "container") {
                  ContactPoint contact = collision.contacts[0];
                  Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, contact.normal);
                  Vector3 position = contact.point;
            
                  Instantiate(explosionPrefab, position, rotation);
            
                  // The push is a fixed world-space (20000, 20000, 20000), whatever the normal;
                  // applied off-centre, it can also spin the body.
                  GetComponent<Rigidbody>().AddForceAtPosition(Vector3.one *  20000, position);
            
                  Transform explosionInstance = (Transform)Instantiate(explosion, position, rotation);
                  // Only this copy is timed out; the explosionPrefab copy stays.
                  Destroy(explosionInstance.gameObject, lifetime);
            }
        }
    public float lifetime = 3.0f;
}
