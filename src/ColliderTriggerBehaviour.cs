/*
 * Mirrors the character's Animator onto a legacy Animation component in its children. Each physics
 * step it reads the Animator's base-layer state. If that is one of the listed attack states, it
 * starts the clip of the matching name on animCollider at animSpeed; for the lanciaAscia state it
 * also spins the AsciaLancio object. Idle, walk, climb and crouch states stop all clips and hold
 * ResetColliders instead.
 */
using UnityEngine;

public class ColliderTriggerBehaviour : MonoBehaviour {
	Animator anim;                          // a reference to the animator on the character
	/// <summary>
	/// Legacy Animation found in the children at Start; its clips are driven from the Animator
	/// state rather than played on their own.
	/// </summary>
	Animation animCollider;
	Animation AsciaAnim;
	/// <summary>
	/// Found by name at Start; an object named AsciaLancio must exist then, or the following line
	/// dereferences null.
	/// </summary>
	GameObject Ascia;
	AnimatorStateInfo currentBaseState;  
	/// <summary>
	/// Starts true and is refreshed each step from PlayerControl.rivoltoAdestra only while
	/// mainPlayerContainer is set; otherwise it keeps its last value.
	/// </summary>
	bool directionRight = true;
	// a reference to the current state of the animator, used for base layer
	float animSpeed =1.0f;

	// these integers are references to our animator's states
	// and are used to check the current state of the animator
	static int idleState = Animator.StringToHash("Base Layer.idle");
	static int pugnobassoState = Animator.StringToHash("Base Layer.punchDown");
	static int manataState = Animator.StringToHash("Base Layer.manata");
	static int pugnofrontgroundState = Animator.StringToHash("Base Layer.pugnoFrontale");
	static int pugnoLatAppesoState = Animator.StringToHash("Base Layer.pugnoLatAppeso");
	static int pugnoCntrAppesoCntrState=Animator.StringToHash ("Base Layer.punchCntr");
	static int walkState = Animator.StringToHash("Base Layer.WalkForward");
	static int idle2  = Animator.StringToHash ("Base Layer.idleAggrLat");
	static int idle3 = Animator.StringToHash ("Base Layer.idleAggrInt");
	static int pedataState = Animator.StringToHash ("Base Layer.pedata");
	static int walkToIdleState = Animator.StringToHash ("Base.WalkForward");
	static int pugnoSopraAggrIntState = Animator.StringToHash ("Base Layer.pugnoSopraAggrInt");
	static int pugnoSXlatAppesoState = Animator.StringToHash ("Base Layer.pugnoSXlatAppeso");
	static int climbHorzIntState = Animator.StringToHash ("Base Layer.climbHorzInt");
	static int climbVertIntState = Animator.StringToHash ("Base Layer.climbVertInt");
	static int pugnoAltoState = Animator.StringToHash ("Base Layer.pugnoAlto");
	static int manataSpalleState = Animator.StringToHash ("Base Layer.pugnoSpalleLatAppeso");
	static int martellataState = Animator.StringToHash ("Base Layer.martellata");
	static int crouchIdleState = Animator.StringToHash ("Base Layer.crouchIdle");
	static int pugnoAltoAppesoLaterale = Animator.StringToHash ("Base Layer.pugnoAltoAppesoLato");
	static int lancioAsciaState = Animator.StringToHash ("Base Layer.lanciaAscia");
	static int selfieState = Animator.StringToHash ("Base Layer.Selfie");

	// Use this for initialization
	void Start () {
		anim = GetComponentInChildren<Animator>();
		animCollider=GetComponentInChildren<Animation>();
		Ascia = GameObject.Find("AsciaLancio");
		AsciaAnim = Ascia.GetComponentInChildren<Animation>();
	}

	/// <summary>
	/// The new speed only reaches a clip when that clip is next started, so a clip already running
	/// keeps its old speed.
	/// </summary>
	public void SetAnimSpeedTo(float vel){
		animSpeed = vel;
	}
		
	void FixedUpdate () {
		// Read fresh every physics step from layer 0, the only layer checked here.
		currentBaseState = anim.GetCurrentAnimatorStateInfo(0);

		if (GameLogicStatic.mainPlayerContainer != null) {
		directionRight = GameLogicStatic.mainPlayerContainer.GetComponent<PlayerControl> ().rivoltoAdestra;
		}

		// An empty string means no clip is started this step.
		string animToPlay=string.Empty;

		// Only the first matching state in this chain is handled. The IsPlaying check stops a clip
		// from restarting on every step while its state lasts. If the clip ends while the Animator
		// is still in that state, it is started again on the next step.
		if (currentBaseState.nameHash == pugnoSopraAggrIntState && !animCollider.GetComponent<Animation>().IsPlaying("PugnoAlto_Cntr"))                       
		{
			animToPlay="PugnoAlto_Cntr";
		}

		else if (currentBaseState.nameHash == pugnoSXlatAppesoState && !animCollider.GetComponent<Animation>().IsPlaying("PugnoLato_Cntr"))                       
		{
			animToPlay="PugnoLato_Cntr";
		}
		else if (currentBaseState.nameHash == pugnobassoState  && !animCollider.GetComponent<Animation>().IsPlaying("PugnoBasso") )
		{
			animToPlay="PugnoBasso";
		}
		else if ((currentBaseState.nameHash == manataState)  && !animCollider.GetComponent<Animation>().IsPlaying("Manata"))                        
		{
			animToPlay="Manata";
		}
		else if ( (currentBaseState.nameHash == pugnoAltoAppesoLaterale) && !animCollider.GetComponent<Animation>().IsPlaying("PugnoAltoAppesoLaterale"))
		{
			animToPlay="PugnoAltoAppesoLaterale";
		}
		else if (currentBaseState.nameHash == pugnofrontgroundState  && !animCollider.GetComponent<Animation>().IsPlaying("PugnoFrontGround"))
		{
			animToPlay="PugnoFrontGround";
		}
		else if ((currentBaseState.nameHash == lancioAsciaState) && !animCollider.GetComponent<Animation>().IsPlaying("PowerUpAscia") )                       
		{
			animToPlay="PowerUpAscia";
			// The axe rotation clip is chosen by facing and started together with PowerUpAscia, so
			// it also runs only when PowerUpAscia is not already playing.
			if (directionRight)
			{
			AsciaAnim.GetComponent<Animation> ().Play ("RotazioneAsciaDX");
				AsciaAnim.GetComponent<Animation> ()["RotazioneAsciaDX"].speed = animSpeed;
			}
			else
			{
				AsciaAnim.GetComponent<Animation> ().Play ("RotazioneAsciaSX");
				AsciaAnim.GetComponent<Animation> ()["RotazioneAsciaSX"].speed = animSpeed;
			}
		}
		else if (currentBaseState.nameHash == martellataState && !animCollider.GetComponent<Animation>().IsPlaying("PowerUpMartello") )
		{
			animToPlay="PowerUpMartello";
		}
		else if (currentBaseState.nameHash == pugnoLatAppesoState  && !animCollider.GetComponent<Animation>().IsPlaying("PugnoLatAppeso") )
		{
			animToPlay="PugnoLatAppeso";
		}
		else if (currentBaseState.nameHash == pugnoCntrAppesoCntrState && !animCollider.GetComponent<Animation>().IsPlaying("PugnoCntr") )                       
		{
			animToPlay= "PugnoCntr";
		}
		else if ((currentBaseState.nameHash == pedataState) && !animCollider.GetComponent<Animation>().IsPlaying("Pedata"))
		{
			animToPlay="Pedata";
		}
		else if (currentBaseState.nameHash == manataSpalleState && !animCollider.GetComponent<Animation>().IsPlaying("ManataSpalle"))
		{
			animToPlay="ManataSpalle";
		}
		else if (currentBaseState.nameHash == pugnoAltoState && !animCollider.GetComponent<Animation>().IsPlaying("PugnoAltoGround") )
		{
			animToPlay="PugnoAltoGround";
		}
		else if (currentBaseState.nameHash == selfieState && !animCollider.GetComponent<Animation>().IsPlaying("Selfie") )
		{
			animToPlay="Selfie";
		}

		// Play(string) uses the default stop-same-layer mode, so starting a new attack clip cuts
		// off any other clip still running on animCollider.
		if (animToPlay != string.Empty) {
			animCollider.GetComponent<Animation> ().Play (animToPlay);
			animCollider.GetComponent<Animation> () [animToPlay].speed = animSpeed;

		}

		// None of these states appear in the chain above. While the Animator stays in one of them,
		// Stop rewinds every clip and ResetColliders is started from its beginning on each step,
		// so it stays held near its first frame.
		if (currentBaseState.nameHash == idleState  || currentBaseState.nameHash == idle2 || currentBaseState.nameHash == idle3 || currentBaseState.nameHash == walkToIdleState || currentBaseState.nameHash == climbHorzIntState 
			|| currentBaseState.nameHash == climbVertIntState || currentBaseState.nameHash == walkState || currentBaseState.nameHash == crouchIdleState)
		{
			animCollider.GetComponent<Animation>().Stop(  );
			animCollider.GetComponent<Animation>().Play("ResetColliders");	
		}
	}
}
