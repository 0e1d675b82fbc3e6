/*
 * Makes the Cairo marker on the map menu respond to taps once saved progress reaches its zona and
 * livello, and starts a Koala jump when MenuLogic's shared static values name this city. Start
 * compares zona 1 and livello 1 with GameLogicStatic.playerData, hides one of the two status
 * circles and may lock the script. While unlocked and in the Africa camera state, Update sends
 * taps to MenuLogic.tapOnZoneCity and watches zoneTapped, levelTapped and jumpOnCity. A match
 * moves pg toward buttonpos and, after Wait seconds, fires the camera's jump and blur triggers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cairoBehaviour : MonoBehaviour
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
    /// SmoothDamp reads and updates this every frame, so it must live outside Update for the motion
    /// to stay smooth.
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
        livello = 1;


        bool shouldILockLevel = true;
        bool levelOpened = true;

        // Worked case: lastUnlockedZone 1 with lastUnlockedLevel 0 gives 1 > 0, so Cairo locks.
        // lastUnlockedLevel 1, or any lastUnlockedZone above 1, unlocks it.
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
            // GameObject.Find returns only active objects, so both circles must be active when
            // Start runs. The circle not matching the state is switched off.
            GameObject.Find("/BaseMap/Africa/04_Cairo/CityState/red_circle").SetActive(false);

        } else
        {
            GameObject.Find("/BaseMap/Africa/04_Cairo/CityState/green_circle").SetActive(false);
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

            // Checked every frame, whether or not a tap happened here. Resetting the shared values
            // to false and -1 makes the jump start once.
            if (MenuLogic.zoneTapped == zona && MenuLogic.levelTapped == livello && MenuLogic.jumpOnCity)
            {
                MenuLogic.jumpOnCity = false;
                MenuLogic.zoneTapped = MenuLogic.levelTapped = -1;
                koalaJumpOnMap();
            }
        }
        // Sits outside the Africa check, so pg keeps moving after the camera leaves that state.
        // check limits the movement to this instance once it has started a jump.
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
        // FXSalto appears and the two camera triggers fire only after Wait seconds, while pg is
        // already moving.
        yield return new WaitForSeconds(Wait);
        FXSalto.SetActive(true);
        CameraMenu.SetTrigger("KoalaJumpIntoMap");
        CameraMenu.SetTrigger("BlurEffectCairo");

    }
}
