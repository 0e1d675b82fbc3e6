/*
 * Drives one city marker (zone 4, level 6) on the map menu. Start compares that pair with the
 * player's saved progress, hides either the red or the green circle, and freezes the marker if it
 * is locked. While the camera animator is in the Europa state, Update sends a tap on the marker's
 * 2D collider to MenuLogic. When MenuLogic's shared static fields name this zone and level with
 * jumpOnCity raised, Update resets them and starts the koala jump. The character then glides
 * toward buttonpos, and after Wait seconds the effect appears and two camera triggers fire.
 */
using UnityEngine;
using System.Collections;

public class amsterdamBehaviour : MonoBehaviour {
	public Animator CameraMenu;
	public Animator Koala;
	public GameObject pg;
	public Vector3 buttonpos;
	private bool check;
	public float Wait;
	AnimatorStateInfo currentBaseState;
	public GameObject FXSalto;
	/// <summary>
	/// The hashes are computed once per class, so the per-frame state check is a plain integer
	/// comparison.
	/// </summary>
	private static int EuropaSelectState = Animator.StringToHash("Base Layer.Europa");
	private static int WorldSelectState = Animator.StringToHash("Base Layer.World");
	private static int BlurAmsterdamState = Animator.StringToHash("Base Layer.BlurAmsterdam");
	private bool levelLocked;
	private int zona;
	private int livello;
	private Vector3 velocity = Vector3.zero;

	// Use this for initialization
	void Start () {
		check = false;
		zona = 4;
		livello = 6;
		var locked = true;
		var levelOpened = true;
		// The city is open if its zone is below the last unlocked zone, or equal to it with a
		// level no higher than the last unlocked level. For example, saved zone 4 and level 5
		// leave level 6 locked, while saved level 6 opens it.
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
			GameObject.Find ("/BaseMap/Europa/18_Amsterdam/CityState/red_circle").SetActive (false);
		} else {
			GameObject.Find ("/BaseMap/Europa/18_Amsterdam/CityState/green_circle").SetActive (false);
			levelLocked = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// levelLocked is set only in Start and is never cleared, so a locked marker ignores all
		// input for this component's lifetime.
		if (levelLocked) {
			return;
		}
		currentBaseState = CameraMenu.GetCurrentAnimatorStateInfo (0);
		if (currentBaseState.nameHash == EuropaSelectState) 
		{
			// This is the fallback point when there is no input this frame. A held single touch is
			// read every frame, but the mouse is read only on the frame it is pressed.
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
			// Clearing jumpOnCity and resetting both indices to -1 consumes the request, so the
			// jump starts once and not on every following frame.
			if (MenuLogic.zoneTapped == zona && MenuLogic.levelTapped == livello && MenuLogic.jumpOnCity) {
				MenuLogic.jumpOnCity = false;
				MenuLogic.zoneTapped = MenuLogic.levelTapped = -1;
				koalaJumpOnMap ();
			}
		}
		// The Koala animator is shared, so check ensures that only the instance that began the
		// jump moves pg. velocity must persist between frames for SmoothDamp's 0.5 s easing.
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
		// The effect and the camera triggers wait Wait seconds after the Jump bool is set.
		yield return new WaitForSeconds (Wait);
		FXSalto.SetActive (true);
		CameraMenu.SetTrigger ("KoalaJumpIntoMap");
		CameraMenu.SetTrigger ("BlurEffectAmsterdam");
	}
}
