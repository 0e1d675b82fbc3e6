/*
 * Turns this object into a wreck when a collider tagged "Punch" enters its trigger: it spawns an
 * effect, places the wreck at the same position and facing, destroys itself and pushes the wreck
 * upward.
 */
using UnityEngine;

public class VeicolsDestructorBehaviour : MonoBehaviour
{

    public GameObject Wreck;
    private string hitObject;
    public GameObject Fx;
    private int i;
    private Vector3 carPosition;
    // Use this for initialization
    void Start()
    {
        i = 0;
    }

    // Update is called once per frame
    void Update()
    {
    }
    void OnTriggerEnter(Collider hit)
    {
        hitObject = hit.gameObject.tag;
        carPosition = gameObject.transform.position;
        if (hitObject == "Punch" && i == 0)
        {
            Debug.Log("SHIT");
            // The effect goes 3 units above and 2.5 units toward world -z from the object, rotated
            // 90 degrees about x.
            Instantiate(Fx, new Vector3(carPosition.x, carPosition.y + 3, carPosition.z - 2.5f), Quaternion.Euler(90, 0, 0));
            GameObject wreckInstance = (GameObject)Instantiate(Wreck, carPosition, Quaternion.LookRotation(gameObject.transform.forward));
            Destroy(gameObject);
            // Destroy is deferred until the end of the frame, so this counter stops later trigger
            // events from spawning a second wreck.
            i += 1;
            if (wreckInstance != null && wreckInstance.GetComponent<Rigidbody>() != null)
            {
                // Pushes 200 up and 10 toward world -z, only if the wreck has a Rigidbody.
                wreckInstance.GetComponent<Rigidbody>().AddForce(0, 200, -10);
            }
        }
    }
}
