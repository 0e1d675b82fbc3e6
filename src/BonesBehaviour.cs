/*
 * Each frame, reads the Koala animator's base-layer state. While it is the scossa state, it turns
 * luce on and gives every object tagged MaterialToChange the Bones material, drawn on the
 * Foreground sorting layer at order 10. In any other state it turns luce off and restores Normal
 * on Default at order 0.
 */
using UnityEngine;

public class BonesBehaviour : MonoBehaviour
{
	public Material Bones;
	public Material Normal;
	public Animator Koala;
	AnimatorStateInfo animState;

	static int electrifiedState = Animator.StringToHash("Base Layer.scossa");



	public GameObject luce;

	void Start()
	{

	}

	void Update()
	{
		animState = Koala.GetCurrentAnimatorStateInfo(0);
		// The tag search runs every frame, so objects tagged later are also picked up; each tagged
		// object must carry a Renderer.
		GameObject[] objectsToChange = GameObject .FindGameObjectsWithTag("MaterialToChange");
		if (animState.nameHash == electrifiedState)
		{
			luce.SetActive (true);
			foreach (GameObject target in objectsToChange) {
				target.GetComponent<Renderer> ().material = Bones;
				target.GetComponent<Renderer> ().sortingLayerName = "Foreground";
				target.GetComponent<Renderer> ().sortingOrder = 10;
				
			}
		}
		else if(animState.nameHash != electrifiedState)
		{

			luce.SetActive (false);
			foreach (GameObject target in objectsToChange ) {
				target.GetComponent<Renderer> ().material = Normal;
				target.GetComponent<Renderer> ().sortingLayerName = "Default";
				target.GetComponent<Renderer> ().sortingOrder = 0;
			
				

			}
		}
	}
}
