/*
 * Drives one city marker (zone 3, level 0) on the map menu. Start reads saved progress, hides
 * either the red or the green circle, and locks the marker if needed. While the camera animator is
 * in the America state, Update passes a tap on this object's collider to MenuLogic. When
 * MenuLogic's static zoneTapped, levelTapped and jumpOnCity match this city, Update clears them
 * and starts the koala jump. pg glides toward buttonpos, and after Wait seconds the effect appears
 * and two camera triggers fire.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class rioBehaviour : MonoBehaviour {
	public Animator CameraMenu;
	public Animator Koala;
	public GameObject pg;
	public Vector3 buttonpos;
	private bool check;
	public float Wait;
	AnimatorStateInfo currentBaseState;
	public GameObject FXSalto;
	/// <summary>
	/// Each state name is hashed once, so Update compares integers rather than strings.
	/// </summary>
	private static int AmericaSelectState = Animator.StringToHash ("Base Layer.America");
	private static int WorldSelectState = Animator.StringToHash ("Base Layer.World");
	private static int BlurRioState = Animator.StringToHash ("Base Layer.BlurRio");
	private bool levelLocked;
	private int zona;
	private int livello;
	private Vector3 velocity = Vector3.zero;
	
	// Use this for initialization
	void Start () {
		check = false;
		zona = 3;
		livello = 0;
		var locked = true;
		var levelOpened = true;
		// Level 0 opens as soon as the saved zone reaches 3. For example, saved zone 2 keeps it
		// locked, while saved zone 3 at any level opens it.
		if (zona < GameLogicStatic.playerData.lastUnlockedZone) {
			locked = false;
		} else if (zona > GameLogicStatic.playerData.lastUnlockedZone) {
			levelOpened = false;
		} else if (livello > GameLogicStatic.playerData.lastUnlockedLevel) {
			levelOpened = false;
		} else {
			locked = false;
		}
		if (!locked) {
			GameObject.Find ("/BaseMap/America/08_Rio/CityState/red_circle").SetActive (false);
		} else {
			// Only the red circle stays visible, and levelLocked stops Update from handling input.
			GameObject.Find ("/BaseMap/America/08_Rio/CityState/green_circle").SetActive (false);
			levelLocked = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Nothing clears this flag, so a locked marker stays inert.
		if (levelLocked) {
			return;
		}
		currentBaseState = CameraMenu.GetCurrentAnimatorStateInfo (0);
		if (currentBaseState.nameHash == AmericaSelectState) 
		{
			// Fallback point when there is no input. A single held touch is read every frame, the
			// mouse only on the press frame.
			Vector3 touchPosWorld = 100 * Vector3.one;
			if (Input.touchCount == 1) {
				touchPosWorld = Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position);
			} else if (Input.GetMouseButtonDown (0)) {
				touchPosWorld = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			}
			
			Vector2 touchPosWorld2D = new Vector2 (touchPosWorld.x, touchPosWorld.y);
			if (GetComponent<Collider2D> () == Physics2D.OverlapPoint (touchPosWorld2D)) {
				GameObject.Find ("/menuLogic").GetComponent<MenuLogic> ().tapOnZoneCity (zona, livello);
			}

			// Resetting the indices to -1 and jumpOnCity to false consumes the request, so the
			// jump fires once.
			if (MenuLogic.zoneTapped == zona && MenuLogic.levelTapped == livello && MenuLogic.jumpOnCity) {
				MenuLogic.jumpOnCity = false;
				MenuLogic.zoneTapped = MenuLogic.levelTapped = -1;
				koalaJumpOnMap ();
			}
		}
		// check keeps other cities' instances from moving pg when the shared Jump bool is set.
		// velocity carries SmoothDamp's 0.5 s easing between frames.
		if (Koala.GetBool ("Jump") && check) {
			pg.transform.position = Vector3.SmoothDamp (pg.transform.position, buttonpos, ref velocity, 0.5f);
			FXSalto.transform.position = buttonpos;
		}
	}
	
	void koalaJumpOnMap ()
	{
		check = true;
		Koala.SetBool ("Jump", true);
		StartCoroutine (Jump ());
	}
	
	IEnumerator Jump ()
	{
		// The effect and camera triggers wait Wait seconds after the jump starts.
		yield return new WaitForSeconds (Wait);
		FXSalto.SetActive (true);
		CameraMenu.SetTrigger ("KoalaJumpIntoMap");
		CameraMenu.SetTrigger ("BlurEffectRio");
	}
}
