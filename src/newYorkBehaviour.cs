/*
 * Handles the New York marker, with zona 3 and livello 3. Start locks the marker unless
 * GameLogicStatic.playerData has reached that zone and level, hiding the red circle if it is open
 * and the green one if not. Unlocked, and with the camera Animator in the America state, Update
 * passes taps on its collider to MenuLogic.tapOnZoneCity. When MenuLogic's static request fields
 * name this city, it starts the jump: pg glides toward buttonpos, and after Wait seconds FXSalto
 * is shown and the camera gets its jump and blur triggers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class newYorkBehaviour : MonoBehaviour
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
    /// Updated by ref inside SmoothDamp, so it has to outlive a single Update call.
    /// </summary>
    Vector3 velocity = Vector3.zero;
    static int AmericaSelectState = Animator.StringToHash("Base Layer.America");
    static int WorldSelectState = Animator.StringToHash("Base Layer.World");
    static int BlurNewYorkState = Animator.StringToHash("Base Layer.BlurNewYork");
    void Start()
    {
        check = false;


        zona = 3;
        livello = 3;


        bool shouldILockLevel = true;
        bool levelOpened = true;

        // Worked case: lastUnlockedZone 4 makes 3 < 4, so New York opens at any level.
        // lastUnlockedZone 3 needs lastUnlockedLevel 3 or more, since 3 > 2 would lock it.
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
            GameObject.Find("/BaseMap/America/11_NewYork/CityState/red_circle").SetActive(false);

        }
        else
        {
            GameObject.Find("/BaseMap/America/11_NewYork/CityState/green_circle").SetActive(false);
            // Makes Update return immediately, so neither taps nor jump motion are handled here.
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

            // The touch branch comes first, and the mouse counts only on the frame the button goes
            // down.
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

            // Clearing the shared request before jumping keeps this and every other city script
            // from handling it again.
            if (MenuLogic.zoneTapped == zona && MenuLogic.levelTapped == livello && MenuLogic.jumpOnCity)
            {
                MenuLogic.jumpOnCity = false;
                MenuLogic.zoneTapped = MenuLogic.levelTapped = -1;
                koalaJumpOnMap();
            }
        }
        if (Koala.GetBool("Jump") && check)
        {
            // Continues after the camera leaves the America state, for as long as the Jump bool
            // and check are both true.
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
        // Waits Wait seconds before showing FXSalto and setting the camera triggers.
        yield return new WaitForSeconds(Wait);
        FXSalto.SetActive(true);
        CameraMenu.SetTrigger("KoalaJumpIntoMap");
        CameraMenu.SetTrigger("BlurEffectNewYork");

    }
}
