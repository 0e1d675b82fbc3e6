/*
 * Runs the Asia region of the world map menu. It is unlocked only when the player's last unlocked
 * zone is at least 2; otherwise Update does nothing. When unlocked, Update reads the camera menu
 * state and eases pg toward its start or toward pgAsiaPosition. A click or touch on this object's
 * collider sets the Asia bool and starts a timer. In the Asia state the city labels are shown, and
 * once the timer has run out the city colliders are switched on too.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AreaMapAsiaBehaviour : MonoBehaviour
{
    public Animator CameraMenu;
    AnimatorStateInfo currentBaseState;
    AnimatorStateInfo koalaBaseState;
    Vector3 pgPosWorld;
    public Vector3 pgAsiaPosition;
    public GameObject pg;
    public Animator koala;
    bool timeactive;
    /// <summary>
    /// The two SmoothDamp calls share this velocity, so motion toward the old target carries into
    /// the new one.
    /// </summary>
    Vector3 velocity = Vector3.zero;
    float wait = 1f;
    bool zoneLocked = true;

    static int WorldSelectState = Animator.StringToHash("Base Layer.World");
    static int AsiaSelectState = Animator.StringToHash("Base Layer.Asia");
    static int TransitionState = Animator.StringToHash("Base Layer.AsiaTrans");

    void Start()
    {
        pgPosWorld = pg.transform.position;
        timeactive = false;

        // For example, a value of 1 leaves the grey overlay and lock square in place, and
        // zoneLocked stays true.
        if (GameLogicStatic.playerData.lastUnlockedZone >= 2)
        {
            GameObject.Find("KOALA_MAP_0003s_0001_Asia_Grigio").SetActive(false);
            GameObject.Find("/BaseMap/Asia/lock_square").SetActive(false);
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

        // With smoothTime 0.2, pg reaches the target in roughly a fifth of a second. While Jump is
        // set it is held in place, except in the transition state.
        if (currentBaseState.nameHash == TransitionState || (currentBaseState.nameHash == WorldSelectState && !koala.GetBool("Jump")))
            pg.transform.position = Vector3.SmoothDamp(pg.transform.position, pgPosWorld, ref velocity, 0.2f);

        if (currentBaseState.nameHash == AsiaSelectState && !koala.GetBool("Jump"))
            pg.transform.position = Vector3.SmoothDamp(pg.transform.position, pgAsiaPosition, ref velocity, 0.2f);

        // Unless mouse or touch input replaces it, the probe point is (100,100).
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

        // This is true only if OverlapPoint reports this object's own collider at the probe point.
        // Holding the press starts a new timer every frame.
        if (gameObject.GetComponent<Collider2D>() == Physics2D.OverlapPoint(v2))
        {
            CameraMenu.SetBool("Asia", true);
            StartCoroutine(TimeToActive());
        }

        if (currentBaseState.nameHash == AsiaSelectState)
        {
            foreach (Transform child in gameObject.transform)
            {
                if (child.tag == "cityName" && !child.GetComponent<MeshRenderer>().enabled)
                {
                    child.gameObject.GetComponent<MeshRenderer>().enabled = true;
                }
            }
        }

        // timeactive becomes true only after the camera has spent the wait time since the tap and
        // has not returned to World, which would clear it.
        if (currentBaseState.nameHash == AsiaSelectState && timeactive )
        {
            GameObject[] cityBox;
            // The tag search covers the whole scene, not just this region.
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
