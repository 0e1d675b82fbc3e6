/*
 * Runs the America region of the world map menu. Start unlocks the region only when the player's
 * last unlocked zone is at least 3; while it stays locked, Update returns at once. Each frame
 * Update reads the camera menu's base-layer state and eases pg either back to its starting
 * position or to pgAmericaPosition. A click or single touch on this object's 2D collider sets the
 * America bool and starts a one-second timer. In the America state the city labels are shown, and
 * once the timer has run out the city colliders are switched on as well.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AreaMapAmericaBehaviour : MonoBehaviour
{
    public Animator CameraMenu;
    AnimatorStateInfo currentBaseState;
    AnimatorStateInfo koalaBaseState;
    Vector3 pgPosWorld;
    public Vector3 pgAmericaPosition;
    public GameObject pg;
    public Animator koala;
    bool timeactive;
    /// <summary>
    /// Both SmoothDamp calls share this velocity, so the speed built up toward one target carries
    /// over when the target changes.
    /// </summary>
    Vector3 velocity = Vector3.zero;
    float wait = 1f;
    bool zoneLocked = true;

    static int WorldSelectState = Animator.StringToHash("Base Layer.World");
    static int AmericaSelectState = Animator.StringToHash("Base Layer.America");
    static int TransitionState = Animator.StringToHash("Base Layer.AmericaTrans");

    void Start()
    {
        // The position pg has at startup becomes the target for returning to the world view.
        pgPosWorld = pg.transform.position;
        timeactive = false;

        if (GameLogicStatic.playerData.lastUnlockedZone >= 3 )
        {
            GameObject.Find("KOALA_MAP_0000s_0002_america-Grigio").SetActive(false);
            GameObject.Find("/BaseMap/America/lock_square").SetActive(false);
            zoneLocked = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (zoneLocked)
            return;

        currentBaseState = CameraMenu.GetCurrentAnimatorStateInfo(0);
        koalaBaseState = koala.GetCurrentAnimatorStateInfo(0);

        // While the koala's Jump bool is set, pg stays put in the World and America states. In the
        // transition state it heads back to its start whatever Jump is.
        if (currentBaseState.nameHash == TransitionState || (currentBaseState.nameHash == WorldSelectState && !koala.GetBool("Jump")))
            pg.transform.position = Vector3.SmoothDamp(pg.transform.position, pgPosWorld, ref velocity, 0.2f);

        if (currentBaseState.nameHash == AmericaSelectState && !koala.GetBool("Jump"))
            pg.transform.position = Vector3.SmoothDamp(pg.transform.position, pgAmericaPosition, ref velocity, 0.2f);

        // The probe point is (100,100,100) when there is no mouse press and no single touch. A
        // single touch overrides the mouse.
        Vector3 v3 = 100 * new Vector3(1, 1, 1);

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

        // Selects only when the collider that OverlapPoint reports at the probe point is this
        // object's own. Every frame the press is held starts another timer.
        if (gameObject.GetComponent<Collider2D>() == Physics2D.OverlapPoint(v2))
        {
            CameraMenu.SetBool("America", true);
            StartCoroutine(TimeToActive());
        }

        if (currentBaseState.nameHash == AmericaSelectState)
        {
            foreach (Transform child in gameObject.transform)
            {
                if (child.tag == "cityName" && !child.GetComponent<MeshRenderer>().enabled)
                {
                    child.gameObject.GetComponent<MeshRenderer>().enabled = true;
                }
            }
        }

        if (currentBaseState.nameHash == AmericaSelectState && timeactive )
        {
            GameObject[] cityBox;
            // This searches the whole scene, so every object tagged InsideAreaCollider is switched
            // on, not only this object's children.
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

        // Clearing the flag here means the next visit waits for a fresh timer before the city
        // colliders are turned on.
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
