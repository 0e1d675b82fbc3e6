/*
 * Controls the Las Vegas marker on the map menu, with zona 3 and livello 1. Start locks it unless
 * GameLogicStatic.playerData has reached that pair, and hides the red or the green status circle
 * to match. While unlocked and in the America camera state, Update sends taps on this collider to
 * MenuLogic.tapOnZoneCity. When MenuLogic's static zoneTapped, levelTapped and jumpOnCity point
 * here, it starts the jump, which smooths pg toward buttonpos and later triggers the camera's
 * blur.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class lasVegasBehaviour : MonoBehaviour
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
    /// Carries SmoothDamp's current speed from one frame to the next.
    /// </summary>
    Vector3 velocity = Vector3.zero;
    static int AmericaSelectState = Animator.StringToHash("Base Layer.America");
    static int WorldSelectState = Animator.StringToHash("Base Layer.World");
    static int BlurLasVegasState = Animator.StringToHash("Base Layer.BlurLasVegas");
    void Start()
    {
        check = false;


        zona = 3;
        livello = 1;


        bool shouldILockLevel = true;
        bool levelOpened = true;

        // Worked case: lastUnlockedZone 2 gives 3 > 2, so the marker locks. lastUnlockedZone 3
        // with lastUnlockedLevel of 1 or more opens it, and lastUnlockedZone 4 opens it at any
        // level.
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
            GameObject.Find("/BaseMap/America/09_LasVegas/CityState/red_circle").SetActive(false);

        }
        else
        {
            GameObject.Find("/BaseMap/America/09_LasVegas/CityState/green_circle").SetActive(false);
            // A locked script returns at the top of Update, so it neither reacts to taps nor moves
            // pg.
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
        if (currentBaseState.nameHash == AmericaSelectState)
        {
            Vector3 mousePosInWorld = 100 * Vector3.one;

            // A single touch takes precedence. Otherwise only the frame the mouse button goes down
            // counts, so holding it sends no repeated taps.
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

            // zoneTapped, levelTapped and jumpOnCity are shared by every city script. Whichever
            // script matches them clears them, so no other script acts on the same request.
            if (MenuLogic.zoneTapped == zona && MenuLogic.levelTapped == livello && MenuLogic.jumpOnCity)
            {
                MenuLogic.jumpOnCity = false;
                MenuLogic.zoneTapped = MenuLogic.levelTapped = -1;
                koalaJumpOnMap();
            }
        }
        if (Koala.GetBool("Jump") && check)
        {
            // Smooth time 0.5 s. FXSalto is placed at buttonpos each frame so it is already there
            // when Jump activates it.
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
        // The delay lets pg travel before FXSalto shows and the camera triggers fire.
        yield return new WaitForSeconds(Wait);
        FXSalto.SetActive(true);
        CameraMenu.SetTrigger("KoalaJumpIntoMap");
        CameraMenu.SetTrigger("BlurEffectLasVegas");
       
    }
}
