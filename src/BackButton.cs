/*
 * Drives a back button on a map menu whose camera Animator has a World state and one state per
 * continent. Each frame Update reads the current state of layer 0. In a continent state, a press
 * or touch on this sprite's collider starts backFrom, which plays a sound, tints the sprite grey
 * for 0.2 seconds and then clears that continent's Animator bool. In the World state it disables
 * the scripts and colliders of objects tagged InsideAreaCollider, hides city names and re-enables
 * the five continent area behaviours. Last, each continent bool still set disables the other four
 * area behaviours, overriding the World step in the same frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class BackButton : MonoBehaviour
{
	/// <summary>
	/// Camera Animator: the current state of its layer 0 picks the branch in Update, and Update
	/// reads its bools Oceania, Africa, Asia, America and Europa, which backFrom clears.
	/// </summary>
	public Animator CameraMenu;
    public GameObject OceaniaZone;
    public GameObject AsiaZone;
    public GameObject AfricaZone;
    public GameObject EuropaZone;
    public GameObject AmericaZone;
    
    SpriteRenderer spriteRenderer;
    /// <summary>
    /// True for the 0.2 s that backFrom runs, and Update starts no new backFrom while it is set.
    /// Once it clears, a press still held while the same continent state is current starts another.
    /// </summary>
    bool bottoneAttualmentePremuto = false;
    /// <summary>
    /// SpriteRenderer.color multiplies the sprite, so 0.64 on each channel darkens it while
    /// pressed, and white leaves it as drawn.
    /// </summary>
    Color tappedColor = new Color(0.64f, 0.64f, 0.64f);
    Color untappedColor = new Color(1f, 1f, 1f);
    AnimatorStateInfo currentBaseState;

    /// <summary>
    /// Hashes of full state paths on the Base Layer, compared with nameHash of the current state. A
    /// state renamed in the Animator no longer matches any branch.
    /// </summary>
    static int WorldSelectState = Animator.StringToHash("Base Layer.World");
    static int OceaniaSelectState = Animator.StringToHash("Base Layer.Oceania");
	static int AfricaSelectState = Animator.StringToHash("Base Layer.Africa");
	static int AsiaSelectState = Animator.StringToHash("Base Layer.Asia");
	static int AmericaSelectState = Animator.StringToHash("Base Layer.America");
	static int EuropaSelectState = Animator.StringToHash("Base Layer.Europa");

    void Start()
    {
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// The continent string must equal an Animator bool name. The bool is cleared last, only after
    /// the tint has been restored and the flag dropped.
    /// </summary>
    IEnumerator backFrom(string continent)
    {
        // Plays the entry keyed buttonPressed1 from MenuLogic's sound dictionary. If no /menuLogic
        // object exists, Find returns null and this line throws before the flag is set.
        GameObject.Find("/menuLogic").GetComponent<MenuLogic>().GetSoundDictionary()["buttonPressed1"].Play();
        bottoneAttualmentePremuto = true;
        spriteRenderer.color = tappedColor;
        yield return new WaitForSeconds(0.2f);
        spriteRenderer.color = untappedColor;
        bottoneAttualmentePremuto = false;
        CameraMenu.SetBool(continent, false);

    }

    void Update()
    {
        currentBaseState = CameraMenu.GetCurrentAnimatorStateInfo(0);
        // Starts at (100, 100, 100), so with no press or touch this frame the overlap test probes
        // that fixed point instead of the cursor.
        Vector3 mousePosInWorld = 100 * Vector3.one;
        Vector2 mousePosInWorld2D;
        // The five continent branches differ only in the state hash they test and the bool name
        // they pass to backFrom.
        if (currentBaseState.nameHash == OceaniaSelectState)
        {
          
            // GetMouseButton is true on every frame the button is held, not just the first. A
            // single touch is read next and so replaces the mouse position.
            if (Input.GetMouseButton(0))
            {
                mousePosInWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            if (Input.touchCount == 1)
            {
                mousePosInWorld = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
            }
            // z is dropped because the hit test runs in the 2D physics world.
            mousePosInWorld2D = new Vector2(mousePosInWorld.x, mousePosInWorld.y);
            // Fires only when the collider OverlapPoint returns at that point is this object's
            // own, so another collider over the button there can block the press.
            if (GetComponent<Collider2D>() == Physics2D.OverlapPoint(mousePosInWorld2D) && bottoneAttualmentePremuto == false)
            {
                StartCoroutine(backFrom("Oceania"));
            }
        }
        if (currentBaseState.nameHash == AmericaSelectState)
        {

            if (Input.GetMouseButton(0))
            {
                mousePosInWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            if (Input.touchCount == 1)
            {
                mousePosInWorld = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
            }
            mousePosInWorld2D = new Vector2(mousePosInWorld.x, mousePosInWorld.y);
            if (GetComponent<Collider2D>() == Physics2D.OverlapPoint(mousePosInWorld2D) && bottoneAttualmentePremuto == false)
            {
                StartCoroutine(backFrom("America"));
            }
        }
        if (currentBaseState.nameHash == AfricaSelectState)
        {
            
            if (Input.GetMouseButton(0))
            {
                mousePosInWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            if (Input.touchCount == 1)
            {
                mousePosInWorld = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
            }
            mousePosInWorld2D = new Vector2(mousePosInWorld.x, mousePosInWorld.y);
            if (GetComponent<Collider2D>() == Physics2D.OverlapPoint(mousePosInWorld2D) && bottoneAttualmentePremuto == false)
            {
                StartCoroutine(backFrom("Africa"));
            }
        }
        if (currentBaseState.nameHash == AsiaSelectState)
        {
           
            if (Input.GetMouseButton(0))
            {
                mousePosInWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            if (Input.touchCount == 1)
            {
                mousePosInWorld = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
            }
            mousePosInWorld2D = new Vector2(mousePosInWorld.x, mousePosInWorld.y);
            if (GetComponent<Collider2D>() == Physics2D.OverlapPoint(mousePosInWorld2D) && bottoneAttualmentePremuto == false)
            {
                StartCoroutine(backFrom("Asia"));
            }
        }
        if (currentBaseState.nameHash == EuropaSelectState)
        {
          
            if (Input.GetMouseButton(0))
            {
                mousePosInWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            if (Input.touchCount == 1)
            {
                mousePosInWorld = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
            }
            mousePosInWorld2D = new Vector2(mousePosInWorld.x, mousePosInWorld.y);
            if (GetComponent<Collider2D>() == Physics2D.OverlapPoint(mousePosInWorld2D) && bottoneAttualmentePremuto == false)
            {
                StartCoroutine(backFrom("Europa"));
            }
        }
        // Runs on every frame the World state is current and repeats both tag searches each time.
        if (currentBaseState.nameHash == WorldSelectState)
        {
            //disabilito le collider all'interno delle zone, nascondo il nome delle città, abilito le collider all'esterno delle zone 
            GameObject[] cities = GameObject.FindGameObjectsWithTag("cityName");
            GameObject[] insideCollider = GameObject.FindGameObjectsWithTag("InsideAreaCollider");
            foreach (GameObject emptyObj in insideCollider)
            {
                // GetComponent<MonoBehaviour> returns the first script on the object. If either
                // that script or the BoxCollider2D is still on, both are switched off.
                if (emptyObj.GetComponent<MonoBehaviour>().enabled || emptyObj.GetComponent<BoxCollider2D>().enabled)
                {
                    emptyObj.GetComponent<MonoBehaviour>().enabled = false;
                    emptyObj.GetComponent<BoxCollider2D>().enabled = false;
                }
            }
            foreach (var emptyRenderer in cities)
            {
                // Hides the name of every object tagged cityName by turning off its MeshRenderer.
                if (emptyRenderer.GetComponent<MeshRenderer>().enabled)
                {
                    emptyRenderer.gameObject.GetComponent<MeshRenderer>().enabled = false;
                }
            }


            //enable collider continenti 
            OceaniaZone.GetComponent<AreaMapOceaniaBehaviour>().enabled = true;
            AfricaZone.GetComponent<AreaMapAfricaBehaviour>().enabled = true;
            AsiaZone.GetComponent<AreaMapAsiaBehaviour>().enabled = true;
            AmericaZone.GetComponent<AreaMapAmericaBehaviour>().enabled = true;
            EuropaZone.GetComponent<AreaMapEuropaBehaviour>().enabled = true;
        }

        // These checks run after the World block. With Oceania still true while World is current,
        // all five behaviours are first enabled and then four disabled, leaving only Oceania's on.
        // If two bools were true at once, the two blocks together would disable all five.
        if (CameraMenu.GetBool("Oceania"))//disabilita le zone sbagliate
        {
            AfricaZone.GetComponent<AreaMapAfricaBehaviour>().enabled = false;
            AsiaZone.GetComponent<AreaMapAsiaBehaviour>().enabled = false;
            AmericaZone.GetComponent<AreaMapAmericaBehaviour>().enabled = false;
            EuropaZone.GetComponent<AreaMapEuropaBehaviour>().enabled = false;
        }

        if (CameraMenu.GetBool("Africa"))//disabilita le zone sbagliate
        {
            OceaniaZone.GetComponent<AreaMapOceaniaBehaviour>().enabled = false;
            AsiaZone.GetComponent<AreaMapAsiaBehaviour>().enabled = false;
            AmericaZone.GetComponent<AreaMapAmericaBehaviour>().enabled = false;
            EuropaZone.GetComponent<AreaMapEuropaBehaviour>().enabled = false;
        }

        if (CameraMenu.GetBool("Asia"))//disabilita le zone sbagliate
        {
            OceaniaZone.GetComponent<AreaMapOceaniaBehaviour>().enabled = false;
            AfricaZone.GetComponent<AreaMapAfricaBehaviour>().enabled = false;
            AmericaZone.GetComponent<AreaMapAmericaBehaviour>().enabled = false;
            EuropaZone.GetComponent<AreaMapEuropaBehaviour>().enabled = false;
        }

        if (CameraMenu.GetBool("America"))//disabilita le zone sbagliate
        {
            OceaniaZone.GetComponent<AreaMapOceaniaBehaviour>().enabled = false;
            AfricaZone.GetComponent<AreaMapAfricaBehaviour>().enabled = false;
            AsiaZone.GetComponent<AreaMapAsiaBehaviour>().enabled = false;
            EuropaZone.GetComponent<AreaMapEuropaBehaviour>().enabled = false;
        }

        if (CameraMenu.GetBool("Europa"))//disabilita le zone sbagliate
        {
            OceaniaZone.GetComponent<AreaMapOceaniaBehaviour>().enabled = false;
            AfricaZone.GetComponent<AreaMapAfricaBehaviour>().enabled = false;
            AsiaZone.GetComponent<AreaMapAsiaBehaviour>().enabled = false;
            AmericaZone.GetComponent<AreaMapAmericaBehaviour>().enabled = false;
        }
    }
}
