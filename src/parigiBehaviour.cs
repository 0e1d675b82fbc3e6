/*
 * Handles the Paris button on the Europe map as zone 4, level 2. Start checks saved progress,
 * hides one of the two state markers, and sets the lock. While unlocked in the Europa camera
 * state, a tap on this collider is passed to MenuLogic. Once MenuLogic's static jump request
 * matches this pair, it is consumed and the jump runs: the marker eases toward buttonpos, then the
 * effect shows and the camera triggers fire after Wait seconds.
 */
using UnityEngine;
using System.Collections;

public class parigiBehaviour : MonoBehaviour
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
    Vector3 velocity = Vector3.zero;
    int zona;
    int livello;
    static int EuropaSelectState = Animator.StringToHash("Base Layer.Europa");
    static int WorldSelectState = Animator.StringToHash("Base Layer.World");
    static int BlurParigiState = Animator.StringToHash("Base Layer.BlurParigi");

    void Start()
    {
        check = false;
        zona = 4;
        livello =2;

        bool locked = true;
        bool levelOpened = true;

        // Within zone 4, saved level 2 or higher opens the button and level 1 keeps it locked; any
        // higher saved zone opens it.
        if (zona < GameLogicStatic.playerData.lastUnlockedZone)
        {
            locked = false;
        }
        else if (zona > GameLogicStatic.playerData.lastUnlockedZone)
        {
            levelOpened = false;
        }
        else
        {
            if (livello > GameLogicStatic.playerData.lastUnlockedLevel)
            {
                levelOpened = false;
            }
            else
            {
                locked = false;
            }
        }

        if (!locked)
        {
            GameObject.Find("/BaseMap/Europa/14_Parigi/CityState/red_circle").SetActive(false);
        }
        else
        {
            GameObject.Find("/BaseMap/Europa/14_Parigi/CityState/green_circle").SetActive(false);
            // Makes Update return at once, so the button ignores taps for the whole session.
            levelLocked = true;
        }
    }

    // Update is called once per frame
    void Update()
    {

        if (levelLocked) return;

        currentBaseState = CameraMenu.GetCurrentAnimatorStateInfo(0);

        if (currentBaseState.nameHash == EuropaSelectState)
        {
            // Fallback point used when no single touch or fresh click came this frame.
            Vector3 ppos = 100f * Vector3.one;
            if (Input.touchCount == 1)
            {

                ppos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
            }
            else if (Input.GetMouseButtonDown(0))
            {
                ppos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            Vector2 tapPoint = new Vector2(ppos.x, ppos.y);

            if (gameObject.GetComponent<Collider2D>() == Physics2D.OverlapPoint(tapPoint))
            {
                GameObject.Find("/menuLogic").GetComponent<MenuLogic>().tapOnZoneCity(zona, livello);
            }

            if ((MenuLogic.zoneTapped == zona) && (MenuLogic.levelTapped == livello) && MenuLogic.jumpOnCity)
            {
                // Consumes MenuLogic's shared request by resetting it, so the jump starts only
                // once.
                MenuLogic.jumpOnCity = false;
                MenuLogic.zoneTapped = MenuLogic.levelTapped = -1;
                koalaJumpOnMap();
            }
        }

        if (Koala.GetBool("Jump") && check)
        {
            pg.transform.position = Vector3.SmoothDamp(pg.transform.position, buttonpos, ref velocity, 0.5f);
            FXSalto.transform.position = buttonpos;
        }

    }

    void koalaJumpOnMap()
    {
        // check lets Update move the marker only after this button has started a jump.
        check = true;
        Koala.SetBool("Jump", true);
        StartCoroutine(Jump());
    }

    IEnumerator Jump()
    {
        yield return new WaitForSeconds(Wait);
        FXSalto.SetActive(true);
        CameraMenu.SetTrigger("KoalaJumpIntoMap");
        CameraMenu.SetTrigger("BlurEffectParigi");
    }
}
