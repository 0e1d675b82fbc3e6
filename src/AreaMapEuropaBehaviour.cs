/*
 * Runs the Europa region of the world map menu. It unlocks only once the player's last unlocked
 * zone reaches 4; until then Update exits at once. Otherwise Update eases pg between its startup
 * position and pgEuropaPosition, depending on the camera menu's base-layer state and the koala's
 * Jump bool. A click or touch on this object's collider sets the Europa bool and starts a
 * one-second timer. In the Europa state, the tagged city labels are shown first, and after the
 * timer the tagged city colliders and their scripts are enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AreaMapEuropaBehaviour : MonoBehaviour
{
    public Animator CameraMenu;
    AnimatorStateInfo currentBaseState;
    AnimatorStateInfo koalaBaseState;
    Vector3 pgPosWorld;
    public Vector3 pgEuropaPosition;
    public GameObject pg;
    public Animator koala;
    bool timeactive;
    /// <summary>
    /// A single velocity serves both SmoothDamp targets, so momentum carries over when the state
    /// changes.
    /// </summary>
    Vector3 velocity = Vector3.zero;
    float wait = 1f;
    bool zoneLocked = true;

    static int WorldSelectState = Animator.StringToHash("Base Layer.World");
    static int EuropaSelectState = Animator.StringToHash("Base Layer.Europa");
    static int TransitionState = Animator.StringToHash("Base Layer.EuropaTrans");

    void Start()
    {
        pgPosWorld = pg.transform.position;
        timeactive = false;

        // If lastUnlockedZone is 3, for example, the zone stays locked and the grey map piece and
        // lock square stay visible.
        if (GameLogicStatic.playerData.lastUnlockedZone >= 4)
        {
            GameObject.Find("KOALA_MAP_0004s_0001_europa_Grigio").SetActive(false);
            GameObject.Find("/BaseMap/Europa/lock_square").SetActive(false);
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

        // Once the koala's Jump is set, the World and Europa branches stop moving pg; the
        // transition branch ignores Jump.
        if (currentBaseState.nameHash == TransitionState || (currentBaseState.nameHash == WorldSelectState && !koala.GetBool("Jump")))
            pg.transform.position = Vector3.SmoothDamp(pg.transform.position, pgPosWorld, ref velocity, 0.2f);

        if (currentBaseState.nameHash == EuropaSelectState && !koala.GetBool("Jump"))
            pg.transform.position = Vector3.SmoothDamp(pg.transform.position, pgEuropaPosition, ref velocity, 0.2f);

        // With no press and no single touch, the probe stays at (100,100), so Europa is chosen
        // only if its collider covers that point.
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

        // Only this object's own collider, as reported by OverlapPoint, counts as a hit. Each
        // frame a press is held starts another coroutine.
        if (gameObject.GetComponent<Collider2D>() == Physics2D.OverlapPoint(v2))
        {
            CameraMenu.SetBool("Europa", true);
            StartCoroutine(TimeToActive());
        }

        if (currentBaseState.nameHash == EuropaSelectState)
        {
            // The labels are direct children tagged cityName. Only renderers that are still hidden
            // get switched on.
            foreach (Transform child in gameObject.transform)
            {
                if (child.tag == "cityName" && !child.GetComponent<MeshRenderer>().enabled)
                {
                    child.gameObject.GetComponent<MeshRenderer>().enabled = true;
                }
            }
        }

        if (currentBaseState.nameHash == EuropaSelectState && timeactive)
        {
            GameObject[] cityBox;
            // This scene-wide lookup enables every InsideAreaCollider object.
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
