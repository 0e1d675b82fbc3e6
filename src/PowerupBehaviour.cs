/*
 * Drives a collectible pickup. On enable it restores its rest scale and rotation. When it sits
 * under a non-pool parent, it also starts an idle spin, a pulse and a distance check that sends it
 * back to the shared pool once the player is more than 40 units away on x. SpostaSuStrada throws
 * it on an arc to the road at z -2. On the player's trigger, getAnim flies it toward the camera
 * and shrinks it. It then applies every configured effect in a fixed order, most after a tutorial
 * prompt, frees its Block window and returns it to the pool.
 */
using UnityEngine;
using System.Collections;

public class PowerupBehaviour : MonoBehaviour {
			
	/// I valori che non vengono definiti parlano da soli :D
	/// Ogni singolo effetto scatenato dai powerup viene spiegato nel commento alla variabile, quando possibile
	
	// Valore perenne effettivo se positivo o valore che sottrae se negativo
	public float aumentoEnergia;
	/// <summary>
	/// Added to GameLogicStatic.points at the end of getAnim, then the points UI is refreshed; zero
	/// skips this.
	/// </summary>
	public int aumentoPunti;
	/// <summary>
	/// Passed to gameLogic.addToTimer after the alarm tutorial; zero skips it.
	/// </summary>
	public int aumentoSecondi;
	public bool attivaScudo;
	
	
	/// <summary>
	/// Either flag enables its button; the first axe or hammer taken also zeroes contatori[6].
	/// </summary>
	public bool powerupAscia;
	public bool powerupMartello;
	
	
	/// <summary>
	/// When both flags are set only speed is applied, since lentezza is checked in an else branch;
	/// both use durataVelocitàLentezza.
	/// </summary>
	public bool powerupVelocità;
	public bool powerdownLentezza;
	public float durataVelocitàLentezza = 10f;
	
	
	/// <summary>
	/// The flags and duration are passed unchanged to reverseControls.
	/// </summary>
	public bool powerdownInvertiControlli;
	public bool invertiDestraSinistra = true;
	public bool invertiSuGiù = true;
	public float durataInversioneControlli = 10f;
	
	// Animazioni (Velocità cambio animazione, non a quanto ruota per second)
	public float velRotazioneAsseX;
	public float velRotazioneAsseY;
	public float velRotazioneAsseZ;
	/// <summary>
	/// Zero disables the pulse; amountScaleZoomAnim is how far x scale grows above the scale at
	/// pulse start.
	/// </summary>
	public float velZoomAnim;
	public float amountScaleZoomAnim;
	
	
	// Effetti quando il powerup è preso =)
	public GameObject afterGetEffect;
	/// <summary>
	/// Offset from the pickup's position where afterGetEffect is spawned.
	/// </summary>
	public Vector3 afterGetEffectOffset;
	
	
	private PlayerControl playerScript;
	private Transform mainPlayerTransform;
	private Vector3 originalScale;
	private Vector3 originalRotation;
	private GameLogic gameLogic;
	/// <summary>
	/// Set when getAnim starts and cleared on enable; it stops a second trigger from starting
	/// another take animation.
	/// </summary>
	private bool animazioneTakenInCorso = false;
	
	// PARTE INERENTE ALLO SPAWNING E ANIMAZIONI
	void Awake(){
		mainPlayerTransform = GameLogicStatic.mainPlayerContainer.transform;
		playerScript = GameLogicStatic.mainPlayerContainer.GetComponent<PlayerControl>();
		originalScale = transform.localScale;
		originalRotation = transform.eulerAngles;
		gameLogic = GameLogicStatic.currentGameLogic;
	}
	
	void OnEnable(){	
		transform.localScale = originalScale;
		transform.eulerAngles = originalRotation;
		// Animations and the distance check start only when the parent exists and has no
		// ObjectPool, so an instance enabled inside the pool stays idle.
		if(transform.parent != null){
			if(transform.parent.GetComponent<ObjectPool>() == null){
				if(velRotazioneAsseX != 0 || velRotazioneAsseY != 0 || velRotazioneAsseZ != 0){
					StartCoroutine(rotationAnim());
				}
				if(velZoomAnim != 0){
					StartCoroutine(zoomAnim());
				}
				StartCoroutine(checkDistanceEvery3sec());
			}
		}
		// getAnim turns collisions off, so a reused instance must turn them back on.
		GetComponent<Rigidbody>().detectCollisions = true;
		animazioneTakenInCorso = false;
		
	}
	
	/// <summary>
	/// Every 3 s it checks the x gap to the player. Past 40 units it frees its Block and returns to
	/// the pool; deactivation also ends this loop. It assumes a parent, which OnEnable ensures.
	/// </summary>
	IEnumerator checkDistanceEvery3sec(){
		while(true){
			yield return new WaitForSeconds(3f);
			if(Mathf.Abs(mainPlayerTransform.position.x - transform.position.x) > 40f){
				Block window = transform.parent.GetComponent< Block >();
				if(window){
					window.ApriFinestra(false);
					window.itemOnWindow = null;	
				}			
				transform.parent = ObjectPool.shared.transform;
				gameObject.SetActive(false);
			}
		}
	}
	
	IEnumerator rotationAnim(){
		while(true){
			transform.Rotate(new Vector3( velRotazioneAsseX, velRotazioneAsseY, velRotazioneAsseZ) * Time.deltaTime);
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Ping-pongs x and y scale between the starting x and that plus amountScaleZoomAnim. For
	/// example, with start 1, amount 0.2 and speed 1 at 60 fps, each step adds about 0.033 until x
	/// reaches 1.2. The target then drops to 1 and the steps subtract until x goes below 1.
	/// </summary>
	IEnumerator zoomAnim(){
		Vector3 scaleVec = transform.localScale;
		float xScaleTarget = scaleVec.x + amountScaleZoomAnim;
		while(true){
			Vector3 vs = transform.localScale;
			float velFactor;
			if(vs.x < xScaleTarget){
				velFactor = Time.deltaTime * velZoomAnim;
				xScaleTarget = scaleVec.x + amountScaleZoomAnim;
			}
			else{
				velFactor = -Time.deltaTime * velZoomAnim;
				xScaleTarget = scaleVec.x;
			}
			// Doubled because the loop body runs only every second frame.
			velFactor *= 2;
			vs.x += velFactor;
			vs.y += velFactor;
			transform.localScale = vs;
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
		}	
	}

	
	/// <summary>
	/// It is called with vel 80. It moves the pickup back to z -10, forward to -5.5, then shrinks
	/// it until z scale reaches 0. Only then are effects applied, each waiting for its tutorial
	/// coroutine to finish.
	/// </summary>
	IEnumerator getAnim(float vel = 10f){
		animazioneTakenInCorso = true;
		GetComponent<Rigidbody>().detectCollisions = false;
		while(transform.position.z > -10){
			transform.position += Vector3.back*vel*Time.deltaTime;
			yield return new WaitForEndOfFrame(); 
		}	
		while(transform.position.z < -5.5f){
			transform.position += Vector3.forward*vel*Time.deltaTime;
			yield return new WaitForEndOfFrame(); 
		}
		// All axes shrink equally, so testing z alone ends the shrink.
		while(transform.localScale.z > 0f){
			transform.localScale -= Vector3.one*vel/2f * Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		if(aumentoPunti != 0){
			GameLogicStatic.points += aumentoPunti;
			GameLogicStatic.currentGameLogic.UpdatePlayerPointsUI();
		}
		if(aumentoEnergia != 0){
			if(aumentoEnergia > 0f){
				yield return StartCoroutine(GameLogicStatic.ShowTutorial(PlayerData.tutorialType.frutta, 2f));
				playerScript.increasePlayerEnergy(aumentoEnergia);	
				GameLogicStatic.playerData.addToAchievement(PlayerData.achievementType.laFruttaFaBene,true);
			}
			else{
				yield return StartCoroutine(GameLogicStatic.ShowTutorial(PlayerData.tutorialType.fungo, 2f));
				GameLogicStatic.playerData.addToAchievement(PlayerData.achievementType.koalaMicologo,true);
				// For example, -15 becomes 15 here.
				playerScript.decreasePlayerEnergy(-aumentoEnergia, "oi");		
			}	
		}
		if(aumentoSecondi != 0){
			yield return StartCoroutine(GameLogicStatic.ShowTutorial(PlayerData.tutorialType.sveglia, 2f));
			GameLogicStatic.playerData.addToAchievement(PlayerData.achievementType.sveglia,true);
			gameLogic.addToTimer(aumentoSecondi);
		}
		if(attivaScudo){
			yield return StartCoroutine(GameLogicStatic.ShowTutorial(PlayerData.tutorialType.scudo, 2f));
			playerScript.attivaScudo(true);
			GameLogicStatic.playerData.addToAchievement(PlayerData.achievementType.inBolla,true);
		}
		if(powerupMartello){
			yield return StartCoroutine(GameLogicStatic.ShowTutorial(PlayerData.tutorialType.martello, 2f));
			gameLogic.ActivateHammerButton(true);	
			// Only the first axe or hammer taken sets this flag and zeroes the counter; later
			// pickups skip it.
			if(!gameLogic.raccoltoAsciaMartelloAlmenoUnaVolta){
				gameLogic.raccoltoAsciaMartelloAlmenoUnaVolta = true;
				gameLogic.contatori[6] = 0;	
			}
		}
		if(powerupAscia){
			yield return StartCoroutine(GameLogicStatic.ShowTutorial(PlayerData.tutorialType.ascia, 2f));
			gameLogic.ActivateAxeButton(true);
			if(!gameLogic.raccoltoAsciaMartelloAlmenoUnaVolta){
				gameLogic.raccoltoAsciaMartelloAlmenoUnaVolta = true;
				gameLogic.contatori[6] = 0;	
			}
		}
		if(powerupVelocità){
			yield return StartCoroutine(GameLogicStatic.ShowTutorial(PlayerData.tutorialType.velocita, 2f));
			playerScript.PowerupVelocitàPerSec(durataVelocitàLentezza);
			GameLogicStatic.playerData.addToAchievement(PlayerData.achievementType.bennyHill,false);
		}
		else if(powerdownLentezza){
			yield return StartCoroutine(GameLogicStatic.ShowTutorial(PlayerData.tutorialType.lentezza, 2f));
			playerScript.PowerdownLentezzaPerSec(durataVelocitàLentezza);
			GameLogicStatic.playerData.addToAchievement(PlayerData.achievementType.pigliateNaPastiglia,false);
		}
		if(powerdownInvertiControlli){
			yield return StartCoroutine(GameLogicStatic.ShowTutorial(PlayerData.tutorialType.vino, 2f));
			playerScript.reverseControls(durataInversioneControlli, invertiDestraSinistra, invertiSuGiù);	
			GameLogicStatic.playerData.addToAchievement(PlayerData.achievementType.koalaBeone,false);
		}

		// The parent may be null here, so it is checked before looking for a Block.
		Block window = transform.parent != null ? transform.parent.GetComponent< Block >() : null;
		if(window){
			window.ApriFinestra(false);
			window.itemOnWindow = null;	
		}
		transform.parent = ObjectPool.shared.transform;
		gameObject.SetActive(false);
		yield return new WaitForEndOfFrame();
	}
	
	/// <summary>
	/// The coroutine is started by name so OnTriggerEnter can stop it with
	/// StopCoroutine("parabolicMove").
	/// </summary>
	public void SpostaSuStrada(bool daMezzoAereo = false){
		StartCoroutine("parabolicMove", daMezzoAereo);
	}
	
	/// <summary>
	/// It may first lift the pickup 4 units and snap it to the player's z. Then each fixed step
	/// advances z by 6·fixedDeltaTime and puts y on a downward parabola through zStart and -2,
	/// based on 6.2 plus the collider half height. With zStart -8, at z -5 the product is 3·(-3) =
	/// -9, so y is 6.2+e+10.8.
	/// </summary>
	IEnumerator parabolicMove(bool daMezzoAereo){
		if(daMezzoAereo){
			yield return StartCoroutine(GameLogicStatic.move(gameObject, new Vector3(transform.position.x,transform.position.y + 4f, GameLogicStatic.mainPlayerContainer.transform.position.z), 0.3f));
		}
		float speed = 6;
		float zStart = transform.position.z;
		float zEnd = -2f;
		float yPlayer = mainPlayerTransform.position.y;
		Vector3 tempVec = transform.position;
		while(transform.position.z < mainPlayerTransform.position.z){
			tempVec.z += Time.fixedDeltaTime * speed;
			tempVec.y = 6.2f + GetComponent<Collider>().bounds.extents.y - 1.2f*(transform.position.z-zStart)*(transform.position.z-zEnd);
			// Near the end it stops early once the arc drops below 6.5; the loop also ends when z
			// passes the player's z.
			if(transform.position.z > zEnd - 1f && tempVec.y < 6.5f)
				break;
			transform.position = tempVec;
			yield return new WaitForFixedUpdate();
		}			
		// It snaps z to -2, then settles y on the road height: slowly over 1 s from above 8,
		// otherwise in 0.1 s.
		if(transform.position.z != -2f)
			yield return StartCoroutine(GameLogicStatic.move(gameObject, new Vector3(transform.position.x, transform.position.y, -2f), 0.1f));
		float targetY = 6.2f + GetComponent<Collider>().bounds.extents.y;
		if(transform.position.y > 8f)
			yield return StartCoroutine(GameLogicStatic.move(gameObject, new Vector3(transform.position.x,targetY,transform.position.z), 1f));
		else if(transform.position.y != targetY)
			yield return StartCoroutine(GameLogicStatic.move(gameObject, new Vector3(transform.position.x,targetY,transform.position.z), 0.1f));
	}
	
	void OnTriggerEnter (Collider cobj) {
		// The flag means only the first player contact counts; the arc is stopped so it cannot
		// fight the take animation's moves.
		if(cobj.tag == "Player" && !animazioneTakenInCorso){
			StopCoroutine("parabolicMove");
			StartCoroutine(getAnim(80f));
			GetComponent<AudioSource>().Play();
			if(afterGetEffect != null){
				GameObject t = Instantiate(afterGetEffect);
				t.transform.localPosition = Vector3.zero;
				t.transform.position = transform.position + afterGetEffectOffset;
			}
		}
	}
				
}
