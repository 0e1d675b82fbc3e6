/*
 * Drives one city marker (zone 4, level 0) on the map menu. Start reads saved progress to choose
 * the red or green circle, and it freezes the marker if the city is locked. While the camera
 * animator is in the Europa state, Update passes a tap on this collider to MenuLogic. It then
 * watches MenuLogic's static zoneTapped, levelTapped and jumpOnCity. When they match this city,
 * Update resets them and begins the koala jump, which moves pg toward buttonpos and, after Wait
 * seconds, shows the effect and fires two camera triggers.
 */
using UnityEngine;
using System.Collections;

public class barcellonaBehaviour : MonoBehaviour {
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
	private static int EuropaSelectState = Animator.StringToHash("Base Layer.Europa");
	private static int WorldSelectState = Animator.StringToHash("Base Layer.World");
	private static int BlurBarcellonaState = Animator.StringToHash("Base Layer.BlurBarcellona");
	private bool levelLocked;
	private int zona;
	private int livello;
	private Vector3 velocity = Vector3.zero;

	// Use this for initialization
	void Start () {
		check = false;
		zona = 4;
		livello = 0;
		var locked = true;
		var levelOpened = true;
		// Level 0 is the first level of zone 4, so it opens as soon as the saved zone reaches 4,
		// whatever the saved level. Saved zone 3 keeps it locked.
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
			GameObject.Find ("/BaseMap/Europa/12_Barcellona/CityState/red_circle").SetActive (false);
		} else {
			GameObject.Find ("/BaseMap/Europa/12_Barcellona/CityState/green_circle").SetActive (false);
			// This flag is never cleared, so Update returns at once for this component's lifetime.
			levelLocked = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (levelLocked) {
			return;
		}
		currentBaseState = CameraMenu.GetCurrentAnimatorStateInfo (0);
		if (currentBaseState.nameHash == EuropaSelectState) 
		{
			// Fallback point when there is no input. A held single touch is read every frame, a
			// mouse click only on the press frame.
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
			// The request is consumed by resetting the indices to -1 and the flag to false, so the
			// jump starts once.
			if (MenuLogic.zoneTapped == zona && MenuLogic.levelTapped == livello && MenuLogic.jumpOnCity) {
				MenuLogic.jumpOnCity = false;
				MenuLogic.zoneTapped = MenuLogic.levelTapped = -1;
				koalaJumpOnMap ();
			}
		}
		// check keeps other cities from moving pg when the shared Koala's Jump bool is set.
		// velocity must persist between frames for the 0.5 s SmoothDamp.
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
		// The effect and triggers wait Wait seconds after the jump begins.
		yield return new WaitForSeconds (Wait);
		FXSalto.SetActive (true);
		CameraMenu.SetTrigger ("KoalaJumpIntoMap");
		CameraMenu.SetTrigger ("BlurEffectBarcellona");
	}
}
