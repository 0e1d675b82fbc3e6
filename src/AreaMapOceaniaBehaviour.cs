/*
 * Runs the Oceania region of the world map menu, which has no lock check, so Update works from the
 * first frame. Each frame it reads the camera menu's base-layer state and eases pg back to its
 * start in 0.25 seconds or toward pgOceaniaPosition in 0.35 seconds. A click or single touch on
 * this object's 2D collider sets the Oceania bool and starts a one-second timer. In the Oceania
 * state the city labels are shown, and after the timer the tagged city colliders and their scripts
 * are enabled. Returning to World clears the timer flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AreaMapOceaniaBehaviour : MonoBehaviour
{
    public Animator CameraMenu;
    AnimatorStateInfo currentBaseState;
    AnimatorStateInfo koalaBaseState;
    Vector3 pgPosWorld;
    public Vector3 pgOceaniaPosition;
    public GameObject pg;
    public Animator koala;
    bool timeactive;
    GameObject[] parentTransform;
    /// <summary>
    /// Both SmoothDamp calls share this velocity, so switching targets keeps the current speed.
    /// </summary>
    Vector3 velocity = Vector3.zero;
    int wait = 1;

    static int WorldSelectState = Animator.StringToHash("Base Layer.World");
    static int OceaniaSelectState = Animator.StringToHash("Base Layer.Oceania");
    static int TransitionState = Animator.StringToHash("Base Layer.OceaniaTrans");

    void Start()
    {
        pgPosWorld = pg.transform.position;
        timeactive = false;
    }

    // Update is called once per frame
    void Update()
    {

        currentBaseState = CameraMenu.GetCurrentAnimatorStateInfo(0);
        koalaBaseState = koala.GetCurrentAnimatorStateInfo(0);

        // TriggerEvent sets the koala's Jump on a click in the Oceania state, after which these
        // World and Oceania moves stop. In the transition state pg still returns to its start.
        if (currentBaseState.nameHash == TransitionState || (currentBaseState.nameHash == WorldSelectState && !koala.GetBool("Jump")))
            pg.transform.position = Vector3.SmoothDamp(pg.transform.position, pgPosWorld, ref velocity, 0.25f);

        if (currentBaseState.nameHash == OceaniaSelectState && !koala.GetBool("Jump"))
            pg.transform.position = Vector3.SmoothDamp(pg.transform.position, pgOceaniaPosition, ref velocity, 0.35f);

        // The probe point defaults to (100,100,100); a single touch overrides the mouse.
        Vector3 v3 = 100*new Vector3(1, 1, 1);

        if (Input.GetMouseButton(0))
        {
            v3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }

        if (Input.touchCount == 1)
        {
            Camera cam = Camera.main;
            Touch touch = Input.GetTouch(0);
            v3 = cam.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y));
        }

        Vector2 v2 = new Vector2(v3.x, v3.y);

        // Matches only when OverlapPoint reports this object's own collider. Holding the press
        // starts a new timer every frame.
        if (gameObject.GetComponent<Collider2D>() == Physics2D.OverlapPoint(v2))
        {
            CameraMenu.SetBool("Oceania", true);
            StartCoroutine(TimeToActive());
        }

        if (currentBaseState.nameHash == OceaniaSelectState)
        {
            foreach (Transform child in gameObject.transform)
            {
                if (child.tag == "cityName" && !child.GetComponent<MeshRenderer>().enabled)
                {
                    child.gameObject.GetComponent<MeshRenderer>().enabled = true;
                }
            }
        }

        if (currentBaseState.nameHash == OceaniaSelectState && timeactive )
        {
            GameObject[] cityBox;
            // The tag search runs over the whole scene.
            cityBox = GameObject.FindGameObjectsWithTag("InsideAreaCollider");
            foreach (GameObject city in cityBox)
            {
                if (!city.GetComponent<MonoBehaviour>().enabled || !city.GetComponent<BoxCollider2D>().enabled)
                {
                    city.GetComponent<BoxCollider2D>().enabled = true;
                    city.GetComponent<MonoBehaviour>().enabled = true;
                }
            }
        }

        // Returning to World clears the flag, so the next visit must wait for a new timer.
        if (currentBaseState.nameHash == WorldSelectState)
        {
            timeactive = false;
        }
            

    }

    IEnumerator TimeToActive()
    {
        yield return new WaitForSeconds(wait);
        timeactive = true;
    }
}
