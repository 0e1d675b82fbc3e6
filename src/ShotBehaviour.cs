/*
 * Drives a pooled projectile. Each enable resets scale, lifetime and physics, aims at a point
 * above the player and starts a spin or glow blink. Straight shots are moved by hand in
 * FixedUpdate. Parabolic shots get one impulse and gravity, and non-parabolic sleeping shots just
 * fall. Past shotMaxLife it shrinks and deactivates. A collision spawns smoke for the first two
 * hits and deactivates the shot unless the other collider is tagged Vehicle.
 */
using UnityEngine;
using System.Collections;

public class ShotBehaviour : MonoBehaviour {

	public bool sleepingShot;
	public float shotMaxLife;
	public bool isParabolic;
	public GameObject mainPlayerContainer;
	public float vel = 1f;
	public float shotAngleIncrement = 1f;
	
	private Vector3 versoPlayerVec;
	private float startTime;
	private float endTime;
	private GameObject glow;
	private Vector3 originalScale;
	private AudioSource soundFX;
	private int nEsplosioniColpo;
		
	public string getDebugData(){
		return "SHOT:\n"+
			"vel: "+vel+"\n"+
				"sleepingShot: "+sleepingShot+"\n"+
				"isParabolic: "+isParabolic+"\n"+
				"shotAngleIcrement: "+shotAngleIncrement+"\n"
				;
	}
	void Awake(){
		originalScale = transform.localScale;
		if(mainPlayerContainer == null)
			mainPlayerContainer = GameLogicStatic.mainPlayerContainer.gameObject;
		soundFX = GetComponent<AudioSource>();
		
	}
	
	void resetShotParams(){
		transform.localScale = originalScale;
		if(!sleepingShot){
			// Only non-sleeping shots use a glow, taken as the first child, which animShot blinks.
			glow = transform.GetChild (0).gameObject;
		}
		startTime = Time.time;
		endTime = startTime + shotMaxLife;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		// It aims at the player raised by 8·shotAngleIncrement for parabolic shots or by 2
		// otherwise; normalizing makes vel alone set the speed or impulse.
		versoPlayerVec = Vector3.Normalize(mainPlayerContainer.transform.position + (isParabolic ? shotAngleIncrement*8f*Vector3.up : 2f*Vector3.up) - transform.position);
		if(isParabolic){
			GetComponent<Rigidbody>().useGravity = true;
			GetComponent<Rigidbody>().AddForce(versoPlayerVec*vel, ForceMode.Impulse);
		}
		else if(sleepingShot){
			GetComponent<Rigidbody>().useGravity = true;
		}
		else{
			GetComponent<Rigidbody>().useGravity = false;
		}
		nEsplosioniColpo = 0;
		StartCoroutine(animShot());
		if(soundFX != null){
			soundFX.Play();
		}
		if(sleepingShot){
			GameLogic gameScript = GameLogicStatic.currentGameLogic;
			// The first sleeping shot of a game sets the flag and zeroes the laPunturaNo counter.
			if(!gameScript.sparataFreccettaSonniferaAlmenoUnaVolta){
				gameScript.sparataFreccettaSonniferaAlmenoUnaVolta = true;
				gameScript.contatori[(int)PlayerData.achievementType.laPunturaNo] = 0;
			}
		}
	}
	
	public void OnEnable(){
		resetShotParams();
	}
	
	public void Shoot(){
	}
	
	void FixedUpdate(){
		// Once past its lifetime the shrink starts once: endTime is pushed out until the next enable.
		if(Time.time > endTime){
			endTime = Mathf.Infinity;
			StartCoroutine(animDestroyShot());
		}
		if(!isParabolic && !sleepingShot){
			transform.position += versoPlayerVec*vel*Time.fixedDeltaTime;			
		}
	}
	
	/// <summary>
	/// Runs until the object is deactivated: a sleeping shot spins 450°/s each frame, and others
	/// toggle the glow every 0.05 s.
	/// </summary>
	IEnumerator animShot(){
		while(true){
			if(sleepingShot){
				transform.Rotate( Vector3.up   * 450 * Time.deltaTime);
				yield return new WaitForEndOfFrame();
			}
			else{
				glow.SetActive(!glow.activeSelf);			
				yield return new WaitForSeconds(.05f);
			}
		}
	}
	
	/// <summary>
	/// Divides scale by 1.2 every 0.025 s until x is at most 0.1; from 1 this takes 13 steps, about
	/// 0.33 s.
	/// </summary>
	IEnumerator animDestroyShot(){
		while(transform.localScale.x > .1f){
			transform.localScale /= 1.2f;
			yield return new WaitForSeconds(.025f);
		}
		gameObject.SetActive(false);
	}
	
	void OnCollisionEnter(Collision col){
		Collider c = col.collider;
		// The post-increment allows smoke on hits 0 and 1 only; the count resets on enable.
		if(nEsplosioniColpo++<2){//implementazione stramba
			string resourcePath = "Effect/Smoke";
			// Whether whole-second Time.time is even picks one of the two smoke prefabs, which
			// spawns 2 units lower on z.
			if((int)(Time.time) % 2 == 0){
				resourcePath += "02";
			}
			else
				resourcePath += "04";
			GameObject ef = Instantiate(Resources.Load<GameObject>(resourcePath), new Vector3(transform.position.x,transform.position.y, transform.position.z-2),  new Quaternion(0,0,0,0)) as GameObject;
			ef.transform.eulerAngles = Vector3.zero;
		}
		if(gameObject.activeInHierarchy && c.tag != "Vehicle"){
			gameObject.SetActive(false);
		}
	}
	
}
