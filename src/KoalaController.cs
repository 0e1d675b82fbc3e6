using UnityEngine;

public class KoalaController : MonoBehaviour {
	// Use this for initialization
	void Start (){
		
	}
	// Update is called once per frame
	void Update () {
		Animator anim = GetComponent<Animator> ();
		AnimatorStateInfo animState = anim.GetCurrentAnimatorStateInfo(0);
		// normalizedTime >= 1 means the "Turn" state has played through at least once.
		if(anim.GetBool("Turn") ==true && animState.IsName("Turn") && animState.normalizedTime >= 1)
		{
		}
	}
}
