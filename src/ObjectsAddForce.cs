/*
 * Handles a prop that is knocked away by punches or sinks in water. Each collision with an object
 * whose tag starts with Punch throws the prop, spawns an explosion, adds 10 points and refreshes
 * the score UI. The first such hit also starts a loop that hides the prop once it leaves a box.
 * Touching a Water trigger spawns a splash and hides the prop at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectsAddForce : MonoBehaviour
{
    private string hitObject;
    public GameObject Explosion;
    public GameObject Splash;
    BoxCollider oldColl;
    int i;
    Vector3 expPos;
    bool controlloAvviato;

    // Use this for initialization
    void Start()
    {
        gameObject.GetComponent<Rigidbody>().mass = 0.7f;
    }

    void OnCollisionEnter(Collision hit)
    {
        hitObject = hit.gameObject.tag;

        if (hitObject.StartsWith("Punch"))
        {
            expPos = gameObject.transform.position;
            
            if (hitObject.EndsWith("2"))
            {
                // Mathf.Lerp clamps t, so from 0.1 seconds of game time onward the vertical force
                // is fixed at -50000. At 0.05 seconds, t is 0.5 and the force is -24500.
                GetComponent<Rigidbody>().AddForce(0, (Mathf.Lerp(1000, -50000, Time.time * 10)), 2000);
            }
            else
            {
                // From 0.1 seconds onward the upward push is 50000, and the sideways z force is a
                // random integer.
                GetComponent<Rigidbody>().AddForce(0, (Mathf.Lerp(-1000, 50000, Time.time * 10)), Random.Range(1000, -1000));
            }
            
            Instantiate(Explosion, expPos, Quaternion.identity);
            GameLogicStatic.points += 10;
            GameLogicStatic.currentGameLogic.UpdatePlayerPointsUI();
            // One bounds check per prop: later hits find it already running.
            if (!controlloAvviato)
            {
                controlloAvviato = true;
                StartCoroutine(destroyRitardata());
            }
        }
    }

    /// <summary>
    /// Every 3 seconds this checks the prop's position and hides it once z is beyond ±7 or y drops
    /// below -5.
    /// </summary>
    IEnumerator destroyRitardata()
    {
        while (true)
        {
            yield return new WaitForSeconds(3);
            if (transform.position.z > 7 || transform.position.z < -7 || transform.position.y < -5)
            { gameObject.SetActive(false); }
        }
    }

    void OnTriggerEnter(Collider hit)
    {
        hitObject = hit.gameObject.tag;

        if (hitObject == "Water")
        {
            expPos = gameObject.transform.position;
            Instantiate(Splash, expPos, Quaternion.identity);
            gameObject.SetActive(false);
        }
    }
}
