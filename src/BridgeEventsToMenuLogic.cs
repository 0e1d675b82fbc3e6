/*
 * Forwards OnPugnoEvent to the MenuLogic on the root object named menuLogic, looked up once in
 * Start.
 */
using UnityEngine;

public class BridgeEventsToMenuLogic : MonoBehaviour {
	MenuLogic menuLogic;
	// Use this for initialization
	void Start () {
		menuLogic = GameObject.Find("/menuLogic").GetComponent<MenuLogic>();
	}

	public void OnPugnoEvent(){
		menuLogic.OnPugnoEvent();
	}
}
