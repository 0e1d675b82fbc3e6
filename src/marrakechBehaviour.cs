/*
 * Controls the Marrakech marker, with zona 1 and livello 0. Start reads GameLogicStatic.playerData
 * to lock or open the marker and hides one of its two status circles accordingly. Unlocked, and
 * only in the Africa camera state, Update forwards taps to MenuLogic.tapOnZoneCity and picks up a
 * jump request from MenuLogic's static fields. Once a request is consumed, pg is smoothed toward
 * buttonpos each frame, and after Wait seconds the effect object appears and the camera gets its
 * jump and blur triggers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class marrakechBehaviour : MonoBehaviour
{
    public Animator CameraMenu;
    public Animator Koala;
    public GameObject pg;
    public Vector3 buttonpos;
    bool check;
    public float Wait;
    AnimatorStateInfo currentBaseState;
    public GameObject FXSalto;

    bool levelLocked;
    int zona;
    int livello;

    /// <summary>
    /// Field rather than local because SmoothDamp updates it by ref across frames.
    /// </summary>
    Vector3 velocity = Vector3.zero;
    static int AfricaSelectState = Animator.StringToHash("Base Layer.Africa");
    static int WorldSelectState = Animator.StringToHash("Base Layer.World");
    static int BlurCairoState = Animator.StringToHash("Base Layer.BlurCairo");
    static int BlurMarrakechState = Animator.StringToHash("Base Layer.BlurMarrakech");
    void Start()
    {
        check = false;


        zona = 1;
        livello = 0;


        bool shouldILockLevel = true;
        bool levelOpened = true;

        // Worked case: lastUnlockedZone 1 with lastUnlockedLevel 0 gives 0 > 0 false, so Marrakech
        // opens while Cairo, with livello 1, stays locked. Any lastUnlockedZone of 0 locks it.
        if (zona < GameLogicStatic.playerData.lastUnlockedZone)
        {
            shouldILockLevel = false;
        }
        else if (zona > GameLogicStatic.playerData.lastUnlockedZone)
        {
            levelOpened = false;
        }
        else if (livello > GameLogicStatic.playerData.lastUnlockedLevel)
        {
            levelOpened = false;
        }
        else
        {
            shouldILockLevel = false;
        }

        //Block not accessible level from main menu 
        if (!shouldILockLevel)
        {
            // Both circles are found by absolute path and must be active at Start. An unlocked
            // marker keeps the green one.
            GameObject.Find("/BaseMap/Africa/03_Marrakech/CityState/red_circle").SetActive(false);

        }
        else
        {
            GameObject.Find("/BaseMap/Africa/03_Marrakech/CityState/green_circle").SetActive(false);
            levelLocked = true;
        }
        //Fine blocco


    }
    void Update()
    {
        if (levelLocked)
        {
            return;
        }
        currentBaseState = CameraMenu.GetCurrentAnimatorStateInfo(0);
        if (currentBaseState.nameHash == AfricaSelectState)
        {
            // Placed at (100, 100, 100) so that with no input the hit test probes that point
            // instead.
            Vector3 mousePosInWorld = 100 * Vector3.one;

            if (Input.touchCount == 1)
            {
                mousePosInWorld = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
            }
            else if (Input.GetMouseButtonDown(0))
            {
                mousePosInWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }

            Vector2 mousePosInWorld2D = new Vector2(mousePosInWorld.x, mousePosInWorld.y);
            if (GetComponent<Collider2D>() == Physics2D.OverlapPoint(mousePosInWorld2D))
            {
                GameObject.Find("/menuLogic").GetComponent<MenuLogic>().tapOnZoneCity(zona, livello);
            }

            // Runs each frame in this state. The shared values are reset before the jump starts,
            // so the next frame does not match again.
            if (MenuLogic.zoneTapped == zona && MenuLogic.levelTapped == livello && MenuLogic.jumpOnCity)
            {
                MenuLogic.jumpOnCity = false;
                MenuLogic.zoneTapped = MenuLogic.levelTapped = -1;
                koalaJumpOnMap();
            }
        }
        // Keeps running outside the Africa branch. check stays true after a jump, so this moves pg
        // whenever the Koala's Jump bool is true.
        if (Koala.GetBool("Jump") && check)
        {
            pg.transform.position = Vector3.SmoothDamp(pg.transform.position, buttonpos, ref velocity, 0.5f);
            FXSalto.transform.position = buttonpos;
        }
    }

    private void koalaJumpOnMap()
    {
        check = true;
        Koala.SetBool("Jump", true);
        StartCoroutine(Jump());
    }
    private IEnumerator Jump()
    {
        // Wait is set per object in the Inspector. FXSalto is activated and both triggers are set
        // after it elapses.
        yield return new WaitForSeconds(Wait);
        FXSalto.SetActive(true);
        CameraMenu.SetTrigger("KoalaJumpIntoMap");
        CameraMenu.SetTrigger("BlurEffectMarrakech");

    }
}
