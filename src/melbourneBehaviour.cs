/*
 * Handles the Melbourne button on the Oceania map as zone 0, level 1, with no progress check. Taps
 * are handled on every frame the camera animator is in Oceania. A tap on this collider goes to
 * MenuLogic. When MenuLogic's static jump request names this pair, the request is consumed, the
 * marker eases toward buttonpos, and the camera triggers fire after Wait seconds.
 */
using UnityEngine;
using System.Collections;

public class melbourneBehaviour : MonoBehaviour
{
    public Animator CameraMenu;
    public Animator Koala;
    public GameObject pg;
    public Vector3 buttonpos;
    bool check;
    public float Wait;
    public float Wait2;
    AnimatorStateInfo currentBaseState;
    public GameObject FXSalto;
    Vector3 velocity = Vector3.zero;
    static int OceaniaSelectState = Animator.StringToHash("Base Layer.Oceania");
    static int WorldSelectState = Animator.StringToHash("Base Layer.World");
    static int BlurSidneyState = Animator.StringToHash("Base Layer.BlurOceaniaSidney");
    static int BlurMelbourneState = Animator.StringToHash("Base Layer.BlurOceaniaMelbourne");
    void Start()
    {
        check = false;
    }

    // Update is called once per frame
    void Update()
    {
        currentBaseState = CameraMenu.GetCurrentAnimatorStateInfo(0);

        if (currentBaseState.nameHash == OceaniaSelectState)
        {
            Vector3 ppos = 100f * Vector3.one;
            // A single touch in any phase wins over the mouse; a click counts only on the frame it
            // goes down.
            if (Input.touchCount == 1)
            {

                ppos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
            }
            else if (Input.GetMouseButtonDown(0))
            {
                ppos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            Vector2 tapPoint = new Vector2(ppos.x, ppos.y);

            // These locals identify this city in the MenuLogic handshake and are rebuilt each
            // frame.
            int zona = 0;
            int livello = 1;

            if (gameObject.GetComponent<Collider2D>() == Physics2D.OverlapPoint(tapPoint))
            {
                GameObject.Find("/menuLogic").GetComponent<MenuLogic>().tapOnZoneCity(zona, livello);
            }

            if ((MenuLogic.zoneTapped == zona) && (MenuLogic.levelTapped == livello) && MenuLogic.jumpOnCity)
            {
                // Clearing the flag and both indices consumes the request so it cannot fire twice.
                MenuLogic.jumpOnCity = false;
                MenuLogic.zoneTapped = MenuLogic.levelTapped = -1;
                koalaJumpOnMap();
            }
        }

        // Easing is skipped while the koala object is inactive, and also until this object's own
        // jump has set check.
        if (Koala.gameObject.activeSelf && Koala.GetBool("Jump") && check)
        {
            pg.transform.position = Vector3.SmoothDamp(pg.transform.position, buttonpos, ref velocity, 0.5f);
            FXSalto.transform.position = buttonpos;
        }

    }

    void koalaJumpOnMap()
    {
        check = true;
        Koala.SetBool("Jump", true);
        StartCoroutine(Jump());
    }

    void OnCollisionEnter()
    {
    }


    IEnumerator Jump()
    {
        yield return new WaitForSeconds(Wait);
        FXSalto.SetActive(true);
        CameraMenu.SetTrigger("KoalaJumpIntoMap");
        CameraMenu.SetTrigger("BlurEffectMelbourne");
    }
}
