using System;
using UnityEngine;

/// <summary>
/// These attributes make Unity add a Rigidbody, Animator and CapsuleCollider, so the GetComponent
/// calls in Start find them.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(CapsuleCollider))]

public class BotControlScript : MonoBehaviour
{
    [System.NonSerialized] public float lookWeight;					// the amount to transition when using head look
	[System.NonSerialized] public Transform Crepa;	
	public float animSpeed = 1.5f;				// a public setting for overall animator animation speed
	public float lookSmoother = 3f;				// a smoothing setting for camera motion
	public bool useCurves;						// a setting for teaching purposes to show use of curves
	public bool isGrounded;
	private GameObject closest;	// the game object to the closest cat
	public float radius = 5;
	public float power = 10;
	// private floats used in calculations
	private Animator anim;							// a reference to the animator on the character
	private AnimatorStateInfo currentBaseState;			// a reference to the current state of the animator, used for base layer
	private AnimatorStateInfo layer2CurrentState;	// a reference to the current state of the animator, used for layer 2
	private CapsuleCollider col;					// a reference to the capsule collider of the character
	private float lifeTimeff = 2f;
	private float lifeTimefa = 0.5f;
	private float lifeTimef = 1.0f;
	private float lifeTime = 1.1f;
	private bool jumpPressed;						// Jump pressed since the last physics step

	// At initialisation
    void Start () 
	{
		// get the animator reference
		anim = GetComponent<Animator>();	
		
		// get the capsule reference
		col = GetComponent<CapsuleCollider>();
		// as we have one extra layer, set it's weight, other wise errors and weirdness ensues	
		
		if (anim.layerCount ==2)
			anim.SetLayerWeight(1,0f);

	}
	
	
	// a press is seen once per frame here, then used by the next physics step
	void Update ()
	{
		if (Input.GetButtonDown ("Jump"))
			jumpPressed = true;
	}

	// this is where all the magic happens
	// 1) read the input
	// 2) determine which state the character is in by interogating the animator
	// 3) apply logic as per those states
	// in this case we're setting the animator parameters
	// the animator controller graph deterimines what 'state' the character is in and
	// this drives the character animation components (bones) to perform the right
	// motion for the current state of the character


    void FixedUpdate ()
	{

		
		float h = Input.GetAxis ("Horizontal");				// setup h variable as our horizontal input axis
		float v = Input.GetAxis ("Vertical");				// setup v variables as our vertical input axis
		
		anim.SetFloat ("Speed", h);	// set our animator's float parameter 'Speed' equal to the horizontal input axis		
		anim.SetFloat ("Direction", v); 						// set our animator's float parameter 'Direction' equal to the vertical input axis				
		anim.speed = animSpeed;								// set the speed of our animator to the public variable 'animSpeed'
		anim.SetLookAtWeight(lookWeight);					// set the Look At Weight - amount to use look at IK vs using the head's animation
		currentBaseState = anim.GetCurrentAnimatorStateInfo(0);	// set our currentState variable to the current state of the Base Layer (0) of animation
		// Layer 1 is read only when the controller has exactly two layers. With a single layer,
		// index 1 would not exist.
		if (anim.layerCount==2)		// do the same for layer 2 if layer2 is being used
			layer2CurrentState = anim.GetCurrentAnimatorStateInfo(1);	// set the current animation for the upper body, the second animation layer
				
		
		if(jumpPressed && this.isGrounded){
			
			// upwards jump policy
			if (currentBaseState.nameHash == locoState && !anim.IsInTransition(0)) 
			{				anim.SetBool ("Jump", true);	
				}
			// This is checked independently of the Walk test, so from Walk both Jump and JumpDown
			// get set in the same step.
			if(jumpPressed && currentBaseState.nameHash!= jumpState && currentBaseState.nameHash!= doubleJumpState && !anim.IsInTransition(0))
			{	
				anim.SetBool ("JumpDown", true);	
				{
					
					// Every object tagged FeetCollider gets at most one HingeJoint. The null check
					// keeps repeated jumps from stacking joints.
					GameObject[]feet = GameObject.FindGameObjectsWithTag ("FeetCollider");
					foreach (GameObject foot in feet){
						if (foot.GetComponent<HingeJoint>() == null) {
							foot.AddComponent<HingeJoint>();
							}
						}
					}
				}
				
			// Fire3 is read only on a step where Jump was pressed while grounded.
			if(Input.GetButton ("Fire3"))
			{
				anim.SetBool ("append", true);
				col.GetComponent<CapsuleCollider>().enabled=false;
			}
			else
			if (!anim.IsInTransition (0)) 
			{
				anim.SetBool ("append", false);
				col.GetComponent<CapsuleCollider>().enabled=true;
			}
		}
		jumpPressed = false;
		
		// This runs every step regardless of input. It clears JumpDown as soon as jumpDownHigh is
		// fully entered, so the bool acts like a one-shot trigger.
		if(currentBaseState.nameHash == jumpStillState && !anim.IsInTransition(0))
		{
			anim.SetBool ("JumpDown", false);
		}
		
	}
	
	
	/// <summary>
	/// ANIMATIONS
	/// the following are a block of generated hash codes that link into the animator
	/// they allow us to interogate the animator and find out what state the animator
	/// graph is currently occupying i.e. wavingState etc 
	/// </summary>
	static int idleState = Animator.StringToHash ("Base Layer.IdleA");
	/// <summary>
	/// These hashes must match the controller's layer and state names exactly. A renamed state
	/// never matches, and its checks quietly stay false.
	/// </summary>
	static int locoState = Animator.StringToHash ("Base Layer.Walk");
	static int jumpState = Animator.StringToHash ("Base Layer.Jump");
	static int jumpDownState = Animator.StringToHash ("Base Layer.JumpDown");
	static int fallState = Animator.StringToHash ("Base Layer.Fall");
	static int rollState = Animator.StringToHash ("Base Layer.Roll");

	static int appesaState = Animator.StringToHash ("Base Layer.Appesa");
	static int fullappesaState = Animator.StringToHash ("Base Layer.FullAppesa");
	static int punchState = Animator.StringToHash ("Base Layer.punch");
	static int pushpositionState = Animator.StringToHash ("Base Layer.PushPosition");
	static int jumpStillState = Animator.StringToHash ("Base Layer.jumpDownHigh");
	static int pushingState = Animator.StringToHash ("Base Layer.Push");
	static int legPushing = Animator.StringToHash ("Layer2.LegPushing");
	static int legsMask = Animator.StringToHash("Layer2.LegsMask");
	static int doubleJumpState =  Animator.StringToHash ("Base Layer.DoubleJump");
	static int backJumpState =  Animator.StringToHash ("Base Layer.JumpBack");
	static int walkBackState =  Animator.StringToHash ("Base Layer.WalkBack");
	static int presaState =  Animator.StringToHash ("Base Layer.Presa");
	static int lancioState =  Animator.StringToHash ("Base Layer.Lancio");
	static int presaPositionState= Animator.StringToHash ("Base Layer.PresaPosition");
	
	
		void OnTriggerStay (Collider other) {
		    // This fires every physics step while overlapping, but grabbing happens only while the
		    // base layer is in PresaPosition.
		    if (other.gameObject.tag == "Trow" && currentBaseState.nameHash == presaPositionState)
	    	{
		    	GameObject[] cats = GameObject.FindGameObjectsWithTag ("Trow");
			
			
	    		float shortDist = Mathf.Infinity;
	    		Vector3 position = transform.position; 
		    	foreach (GameObject cat in cats) {
			    	Vector3 diff = cat.transform.position - position;
			    	// The distance is squared, so the 2f threshold below means about 1.41 units.
			    	float distt = diff.sqrMagnitude;
			    	if (distt < shortDist) {
			    		closest = cat;
				    	shortDist = distt;
				    	if (shortDist <= 2f &&other.gameObject.tag == "Trow") {
					    	// Made kinematic so physics stops moving it while it follows the hand
					    	// transform.
					    	closest.GetComponent<Rigidbody> ().isKinematic = true;
					    	// An object tagged "hand" must exist. Otherwise this returns null and
					    	// the next line throws.
					    	GameObject hand = GameObject.FindGameObjectWithTag ("hand");
					    	closest.transform.parent = hand.GetComponent<Transform>();
			    		}
		    		}
	    		}
    		}
    	}
}
