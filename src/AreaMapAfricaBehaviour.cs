/*
 * Unlocks and drives the Africa area of the world map once saved progress reaches zone 1. Each
 * frame it reads the camera animator's base-layer state, eases the character marker between its
 * world spot and its Africa spot, and switches the camera to Africa when this object's collider is
 * under a press. While Africa is shown it re-shows city labels and, once a delay started by the
 * press has elapsed, re-enables the city colliders and scripts. Entering World clears the delay
 * flag, so each later visit waits again.
 */
using UnityEngine;
using System.Collections;

public class AreaMapAfricaBehaviour : MonoBehaviour
{
    public Animator CameraMenu;
    AnimatorStateInfo currentBaseState;
    AnimatorStateInfo koalaBaseState;
    /// <summary>
    /// Captured in Start from the marker's scene position; the marker eases back here in the World
    /// and transition states.
    /// </summary>
    Vector3 pgPosWorld;
    public Vector3 pgAfricaPosition;

    public GameObject pg;
    public Animator koala;

    bool timeactive;

    /// <summary>
    /// One SmoothDamp velocity shared by both targets and carried across frames by ref.
    /// </summary>
    Vector3 velocity = Vector3.zero;

    private int wait = 1;

    bool zoneLocked = true;

    static int WorldSelectState = Animator.StringToHash("Base Layer.World");
    static int AfricaSelectState = Animator.StringToHash("Base Layer.Africa");
    static int TransitionState = Animator.StringToHash("Base Layer.AfricaTrans");
    // Use this for initialization
    void Start()
    {
        pgPosWorld = pg.transform.position;
        timeactive = false;
        // A saved zone index of 1 or more counts as unlocked; below that the grey overlay and lock
        // stay and Update returns at once.
        if (GameLogicStatic.playerData.lastUnlockedZone >= 1)
        {
            GameObject.Find("KOALA_MAP_0002s_0001_Africa_Grigio").SetActive(false);
            GameObject.Find("/BaseMap/Africa/lock_square").SetActive(false);
            zoneLocked = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (zoneLocked) return;

        currentBaseState = CameraMenu.GetCurrentAnimatorStateInfo(0);
        koalaBaseState = koala.GetCurrentAnimatorStateInfo(0);

        // While the koala's Jump flag is true, the World branch does not move the marker, and
        // neither does the Africa branch below.
        if ((currentBaseState.nameHash == TransitionState) || ((currentBaseState.nameHash == WorldSelectState) && !koala.GetBool("Jump")))
        {
            pg.transform.position = Vector3.SmoothDamp(pg.transform.position, pgPosWorld, ref velocity, 0.2f);
        }

        if (currentBaseState.nameHash == AfricaSelectState && !koala.GetBool("Jump"))
        {
            pg.transform.position = Vector3.SmoothDamp(pg.transform.position, pgAfricaPosition, ref velocity, 0.2f);
        }

        // Fallback point for frames with no press. A held mouse button counts, and a single touch
        // overrides it when both are present.
        Vector3 ppos = 100f * Vector3.one;
        if (Input.GetMouseButton(0))
        {
            ppos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
        if (Input.touchCount == 1)
        {

            ppos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
        }
        Vector2 tapPoint = new Vector2(ppos.x, ppos.y);
        if (gameObject.GetComponent<Collider2D>() == Physics2D.OverlapPoint(tapPoint))
        {
            CameraMenu.SetBool("Africa", true);
            // Runs on every frame the press stays over the collider, so several delay coroutines
            // can start; each one only sets the flag to true.
            StartCoroutine(TimeToActive());
        }

        //parte per far uscire tutto e ripristinare le interazioni con gli elementi
        if (currentBaseState.nameHash == AfricaSelectState)
        {
            // Iterates direct children only, turning their label renderers back on.
            foreach (Transform child in gameObject.transform)
            {
                if (child.tag == "cityName")
                {
                    if (!child.GetComponent<MeshRenderer>().enabled) {
                        child.gameObject.GetComponent<MeshRenderer>().enabled = true;
                    }
                }
                
            }

            if (timeactive)
            {
                 GameObject[] cityBox = GameObject.FindGameObjectsWithTag("InsideAreaCollider");
                foreach (GameObject city in cityBox)
                {
                    // GetComponent<MonoBehaviour> picks the first script on each object; both it
                    // and the box collider are switched on together.
                    if (!city.GetComponent<MonoBehaviour>().enabled || !city.GetComponent<BoxCollider2D>().enabled)
                    {
                        city.GetComponent<BoxCollider2D>().enabled = true;
                        city.GetComponent<MonoBehaviour>().enabled = true;
                    }
                    
                }
            }
             
        }
        if (currentBaseState.nameHash == WorldSelectState)
        {
            timeactive = false;
        }
    }

    private IEnumerator TimeToActive()
    {
        yield return new WaitForSeconds(wait);

        timeactive = true;

    }

}
