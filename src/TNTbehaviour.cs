/*
 * Drives a thrown TNT. On enable it is pushed toward -x and plays its throw and fuse sounds. After
 * secPerEsplosione it takes a pooled explosion, places it here, and grows its box collider for 0.2
 * s while inFaseDiScoppio is true, then deactivates. OnDisable restores the collider, rotation and
 * flag for pool reuse.
 */
using UnityEngine;
using System.Collections;

public class TNTbehaviour : MonoBehaviour {

		public GameObject explosionRes;
		public float secPerEsplosione = 3f;
		private BoxCollider boxCollider;
		private Vector3 originalScale;
		private bool inFaseDiScoppio;
		private AudioSource lancioTNTfx;
		private AudioSource micciaFx;
	
	public bool checkEsploso(){
		return inFaseDiScoppio;
	}
	
	public void impostaStatoEsplosione(bool stato){
		inFaseDiScoppio = stato;
	}
	void Awake () {
		// Sources are told apart by the first letter of the clip name: 'l' is the throw; any other
		// clip is the fuse, and the last such source wins.
		foreach (AudioSource a in GetComponents<AudioSource>()) {
			if (a.clip.name[0] == 'l')
				lancioTNTfx = a;
			else
				micciaFx = a;
		}
		boxCollider = GetComponent<BoxCollider>();
		originalScale = boxCollider.size;
		if(explosionRes != null){//risorsa resa size null quando si torna al menu principale...
			// Registers the explosion prefab with the shared pool so GetPooledObject can supply
			// it.
			ObjectPool.shared.AddResource(explosionRes,2,false);
		}
	}

	void OnEnable(){
		GetComponent<Rigidbody>().AddForce(new Vector3(-600,0,0), ForceMode.Acceleration);
		lancioTNTfx.Play();
		micciaFx.Play();
		StartCoroutine(scoppiaDopoSec(secPerEsplosione));
	}
	
	void OnDisable(){
		boxCollider.size = originalScale;
		transform.eulerAngles = Vector3.zero;
		inFaseDiScoppio = false;
	}
	
	IEnumerator scoppiaDopoSec(float sec = 3f ){
		while(true){
			// Distance is checked only before each wait; if the pool returns no explosion, the
			// loop waits another sec and retries.
			if(Mathf.Abs(transform.position.x - GameLogicStatic.mainPlayerContainer.position.x) > 40f){
				gameObject.SetActive(false);
				break;
			}
			yield return new WaitForSeconds(sec);
			GameObject explosion = ObjectPool.shared.GetPooledObject(explosionRes);
			
			if(explosion != null){
				explosion.transform.position = transform.position;
				explosion.SetActive(true);
				StartCoroutine(ingrandisciColliderPerSec(.2f,10f));
				break;	
			}
		}

	}
	
	IEnumerator ingrandisciColliderPerSec(float sec, float destSize){
		// The rate is (destSize − original x)/sec per second; with original x 1 it is 45, so x and
		// z grow 45·deltaTime per frame and y half that.
		float diQuantoDevoIngrandire = destSize - originalScale.x;
		float factor = destSize;
		float ingrandimentoAlSecondo;
		if(sec > 0){
			ingrandimentoAlSecondo = diQuantoDevoIngrandire / sec;
		}
		else{
			ingrandimentoAlSecondo = diQuantoDevoIngrandire;
		}
		factor = ingrandimentoAlSecondo*Time.deltaTime;
		inFaseDiScoppio = true;
		while(sec > 0f){
			boxCollider.size +=  new Vector3(factor, factor/2f, factor);
			yield return new WaitForEndOfFrame();
			sec -= Time.deltaTime;
			factor = ingrandimentoAlSecondo*Time.deltaTime;
		}
		yield return new WaitForSeconds(.1f);
		inFaseDiScoppio = false;
		gameObject.SetActive(false);
	}
}
