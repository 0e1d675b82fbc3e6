/*
 * Drives one city marker (zone 4, level 5) on the map menu. Start checks saved progress and hides
 * either the red or the green circle. While the camera animator is in the Europa state, Update
 * forwards a tap on the marker's collider to MenuLogic. When MenuLogic's static fields match this
 * zone and level with jumpOnCity set, Update clears them and starts the koala jump. The character
 * eases toward buttonpos, and the effect and camera triggers follow after Wait seconds.
 */
using UnityEngine;
using System.Collections;

public class ateneBehaviour : MonoBehaviour {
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
	private static int EuropaSelectState = Animator.StringToHash("Base Layer.Europa");
	private static int WorldSelectState = Animator.StringToHash("Base Layer.World");
	private static int BlurAteneState = Animator.StringToHash("Base Layer.BlurAtene");
	private bool levelLocked;
	private int zona;
	private int livello;
	private Vector3 velocity = Vector3.zero;

	// Use this for initialization
	void Start () {
		check = false;
		zona = 4;
		livello = 5;
		var locked = true;
		var levelOpened = true;
		// For example, saved zone 4 and level 4 keep level 5 locked. Saved level 5 or higher, or
		// any saved zone above 4, opens it.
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
			// Only one circle remains visible: red is hidden when the city is open, and green is
			// hidden when it is locked.
			GameObject.Find ("/BaseMap/Europa/17_Atene/CityState/red_circle").SetActive (false);
		} else {
			GameObject.Find ("/BaseMap/Europa/17_Atene/CityState/green_circle").SetActive (false);
			levelLocked = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Nothing clears levelLocked, so a locked marker stays inert.
		if (levelLocked) {
			return;
		}
		currentBaseState = CameraMenu.GetCurrentAnimatorStateInfo (0);
		if (currentBaseState.nameHash == EuropaSelectState) 
		{
			// Used when there is no input. Touch is sampled every frame a single finger is down,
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
			// Resetting the shared fields to -1 and false consumes the request, so the jump starts
			// once.
			if (MenuLogic.zoneTapped == zona && MenuLogic.levelTapped == livello && MenuLogic.jumpOnCity) {
				MenuLogic.jumpOnCity = false;
				MenuLogic.zoneTapped = MenuLogic.levelTapped = -1;
				koalaJumpOnMap ();
			}
		}
		// check limits the movement to the instance that started the jump, because the Jump bool
		// sits on the shared Koala animator. velocity carries SmoothDamp's state from one frame to
		// the next.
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
		// Delaying by Wait lets the jump play before the camera animator gets its triggers.
		yield return new WaitForSeconds (Wait);
		FXSalto.SetActive (true);
		CameraMenu.SetTrigger ("KoalaJumpIntoMap");
		CameraMenu.SetTrigger ("BlurEffectAtene");
	}
}
