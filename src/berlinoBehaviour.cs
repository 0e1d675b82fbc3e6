/*
 * Drives one city marker (zone 4, level 7) on the map menu. Start checks saved progress, hides the
 * red or green circle, and marks the city locked if needed. While the camera animator is in the
 * Europa state, Update relays a tap on this collider to MenuLogic. When MenuLogic's static fields
 * match this city with jumpOnCity set, Update clears them and begins the koala jump. pg eases
 * toward buttonpos, and after Wait seconds the effect shows and the camera triggers fire.
 */
using UnityEngine;
using System.Collections;

public class berlinoBehaviour : MonoBehaviour {
	public Animator CameraMenu;
	public Animator Koala;
	public GameObject pg;
	public Vector3 buttonpos;
	private bool check;
	public float Wait;
	AnimatorStateInfo currentBaseState;
	public GameObject FXSalto;
	/// <summary>
	/// The hashes are computed once per class for integer state checks.
	/// </summary>
	private static int EuropaSelectState = Animator.StringToHash("Base Layer.Europa");
	private static int WorldSelectState = Animator.StringToHash("Base Layer.World");
	private static int BlurBerlinoState = Animator.StringToHash("Base Layer.BlurBerlino");
	private bool levelLocked;
	private int zona;
	private int livello;
	private Vector3 velocity = Vector3.zero;

	// Use this for initialization
	void Start () {
		check = false;
		zona = 4;
		livello = 7;
		var locked = true;
		var levelOpened = true;
		// For example, saved zone 4 with level 6 keeps level 7 locked. Saved level 7, or any saved
		// zone above 4, opens it.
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
			GameObject.Find ("/BaseMap/Europa/19_Berlino/CityState/red_circle").SetActive (false);
		} else {
			GameObject.Find ("/BaseMap/Europa/19_Berlino/CityState/green_circle").SetActive (false);
			// Only red stays visible, and this flag disables Update's input handling.
			levelLocked = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// levelLocked is never cleared, so a locked marker stays inert.
		if (levelLocked) {
			return;
		}
		currentBaseState = CameraMenu.GetCurrentAnimatorStateInfo (0);
		if (currentBaseState.nameHash == EuropaSelectState) 
		{
			// Fallback point when there is no input. A held single touch is read every frame, the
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
			// Setting the indices to -1 and the flag to false consumes the request, so the jump
			// starts once.
			if (MenuLogic.zoneTapped == zona && MenuLogic.levelTapped == livello && MenuLogic.jumpOnCity) {
				MenuLogic.jumpOnCity = false;
				MenuLogic.zoneTapped = MenuLogic.levelTapped = -1;
				koalaJumpOnMap ();
			}
		}
		// check stops other cities' instances from moving pg on the shared Jump bool. velocity
		// carries SmoothDamp's 0.5 s easing from frame to frame.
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
		// The effect and triggers are held back Wait seconds after the jump starts.
		yield return new WaitForSeconds (Wait);
		FXSalto.SetActive (true);
		CameraMenu.SetTrigger ("KoalaJumpIntoMap");
		CameraMenu.SetTrigger ("BlurEffectBerlino");
	}
}
