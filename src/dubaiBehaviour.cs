/*
 * Drives one city marker (zone 2, level 1) on the map menu. Start compares that pair with the
 * player's saved progress, hides the red or green circle, and locks the marker if needed. While
 * the camera animator is in the Asia state, Update forwards a tap on this collider to MenuLogic.
 * When MenuLogic's static fields name this city with jumpOnCity set, Update resets them and starts
 * the koala jump. pg then eases toward buttonpos, and after Wait seconds the effect appears and
 * two camera triggers fire.
 */
using UnityEngine;
using System.Collections;

public class dubaiBehaviour : MonoBehaviour {
	public Animator CameraMenu;
	public Animator Koala;
	public GameObject pg;
	public Vector3 buttonpos;
	private bool check;
	public float Wait;
	AnimatorStateInfo currentBaseState;
	public GameObject FXSalto;
	/// <summary>
	/// The hashes are computed once, so Update compares integers.
	/// </summary>
	private static int AsiaSelectState = Animator.StringToHash("Base Layer.Asia");
	private static int WorldSelectState = Animator.StringToHash("Base Layer.World");
	private static int BlurDubaiState = Animator.StringToHash("Base Layer.BlurDubai");
	private bool levelLocked;
	private int zona;
	private int livello;
	private Vector3 velocity = Vector3.zero;

	// Use this for initialization
	void Start () {
		check = false;
		zona = 2;
		livello = 1;
		var locked = true;
		var levelOpened = true;
		// For example, saved zone 2 with level 0 keeps level 1 locked. Saved level 1, or saved
		// zone 3, opens it.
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
			GameObject.Find ("/BaseMap/Asia/06_Dubai/CityState/red_circle").SetActive (false);
		} else {
			// When locked, only the red circle stays and input handling is switched off.
			GameObject.Find ("/BaseMap/Asia/06_Dubai/CityState/green_circle").SetActive (false);
			levelLocked = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// levelLocked is set only in Start and never cleared.
		if (levelLocked) {
			return;
		}
		currentBaseState = CameraMenu.GetCurrentAnimatorStateInfo (0);
		if (currentBaseState.nameHash == AsiaSelectState) 
		{
			// Default point when there is no input. Touch is read every frame one finger is down,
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
			// Resetting the shared fields consumes the request, so the jump begins once.
			if (MenuLogic.zoneTapped == zona && MenuLogic.levelTapped == livello && MenuLogic.jumpOnCity) {
				MenuLogic.jumpOnCity = false;
				MenuLogic.zoneTapped = MenuLogic.levelTapped = -1;
				koalaJumpOnMap ();
			}
		}
		// The Koala animator is shared, so check limits movement to the instance that started the
		// jump. velocity must persist between frames for SmoothDamp.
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
		// The effect and camera triggers wait Wait seconds after the Jump bool is set.
		yield return new WaitForSeconds (Wait);
		FXSalto.SetActive (true);
		CameraMenu.SetTrigger ("KoalaJumpIntoMap");
		CameraMenu.SetTrigger ("BlurEffectDubai");
	}
}
