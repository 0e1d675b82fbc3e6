/*
 * Relays onFinePreSalto from this child object to the PlayerControl on its parent, which is found
 * once in Start.
 */
using UnityEngine;

public class koalaBridgeToParent : MonoBehaviour 
{
	private PlayerControl player1Bridge;

	// Use this for initialization
	void Start () 
	{
		player1Bridge = this.transform.parent.gameObject.GetComponent<PlayerControl>();
				
		
	}
	
	
	// Funzioni
	
	private void onFinePreSalto()	{	player1Bridge.onFinePreSalto();			}
		
}
