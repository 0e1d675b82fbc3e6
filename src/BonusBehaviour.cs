using UnityEngine;
using System.Collections;

/// <summary>
/// Collectible that floats while placed on the map, goes back to the pool when far from the player,
/// and flies to the player when touched.
/// </summary>
public class BonusBehaviour : MonoBehaviour {
	
	public GameObject afterGetEffect;
    public Vector3 afterGetEffectOffset = new Vector3();
	Transform mainPlayerTransform;
	Vector3 originalScale;
	Vector3 originalRotation;

	bool animazioneTakenInCorso;
	
	void Awake(){
		mainPlayerTransform = GameLogicStatic.mainPlayerContainer.transform;

		originalScale = transform.localScale;
		originalRotation = transform.eulerAngles;
	}

	//setta parametri di default per big e bulbi (ad eccezione del palo) nel caso in cui non siano child della pool 
	void OnEnable () {
		// Pooled objects keep their last scale and rotation, so both are restored on every enable.
		transform.localScale = originalScale;
		transform.eulerAngles = originalRotation;
		
		// Animations and the distance check start only under a non-pool parent; an unparented
		// bonus gets neither.
		if(transform.parent != null && transform.parent.GetComponent<ObjectPool>()== null){
			//animazioni floating
			if(name.StartsWith("Caramella")){
				StartCoroutine(gelAnim(5f,1f));
			}
			else if(name.StartsWith("Pacchetto")){
				StartCoroutine(zoomAnim(1f,0.5f));
			}
			StartCoroutine(checkDistanceEvery3sec());
		}
		//abilito collisioni che mi erano state spente in getAnim
		GetComponent<Rigidbody>().detectCollisions = true;
		// Cleared so a reused object can be picked up again.
		animazioneTakenInCorso = false;
	}
	
	IEnumerator checkDistanceEvery3sec(){
		while(true){
			yield return new WaitForSeconds(3f);
			
			// Only x distance counts. Beyond 40 units the window is freed and the object is
			// pooled, and deactivation also ends this loop.
			if( Mathf.Abs(mainPlayerTransform.position.x - transform.position.x)> 40f){
				Block window = transform.parent.GetComponent<Block>();
				if(window){
					window.ApriFinestra(false);
					window.itemOnWindow = null;
				}
				
				transform.parent= ObjectPool.shared.transform;
				gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// X scale swings between its start and start plus amountScale while y moves the opposite way.
	/// Each step adds 2*vel*deltaTime but runs every second frame, so vel 5 gives about 5 units per
	/// second.
	/// </summary>
	IEnumerator gelAnim(float vel = 1f, float amountScale=1f){
		
		Vector3 scaleVec = transform.localScale;
		float xScaleTarget = scaleVec.x + amountScale;
		
		
		while(true){
			Vector3 tempVec = transform.localScale;
			
			float velFactor;
			
			if (tempVec.x < xScaleTarget) {
				velFactor = Time.deltaTime * vel;
				xScaleTarget = scaleVec.x + amountScale;
			} else {
				velFactor = -Time.deltaTime * vel;
				xScaleTarget = scaleVec.x;
			}
			
			velFactor *= 2;

			//mantengo volume uguale
			tempVec.x += velFactor;
			tempVec.y -= velFactor;

			
			transform.localScale = tempVec;
			
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
		}
		
	}
	
	
	/// <summary>
	/// Same cycle as gelAnim, but x and y grow and shrink together.
	/// </summary>
	IEnumerator zoomAnim(float vel = 1f, float amountScale=1f){
		
		Vector3 scaleVec = transform.localScale;
		float xScaleTarget = scaleVec.x + amountScale;
		
		
		while(true){
			Vector3 tempVec = transform.localScale;
			
			float velFactor;
			if (tempVec.x < xScaleTarget) {
				velFactor = Time.deltaTime * vel;
				xScaleTarget = scaleVec.x + amountScale;
			} else {
				velFactor = -Time.deltaTime * vel;
				xScaleTarget = scaleVec.x;
			}
			
			velFactor *= 2;
			tempVec.x += velFactor;
			tempVec.y += velFactor;
			
			transform.localScale = tempVec;

			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
		}
		
	}
	
	
	//chiamata da OnTriggerEnter
	IEnumerator getAnim(float vel = 10f, int points = 100){
		// Set first so another trigger contact cannot start a second pick-up.
		animazioneTakenInCorso = true;

		//per evitare che giri ancora su se stesso
		GetComponent<Rigidbody>().detectCollisions = false;
		
		//vola indietro
		while(transform.position.z > -10f){
			transform.position += Vector3.back*vel*Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		//poi avanti verso il player
		while(transform.position.z < -5.5f){
			transform.position += Vector3.forward*vel*Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		//poi rimpicciolisci
		while(transform.localScale.z > 0f){
			// The last step can leave the scale slightly negative; OnEnable restores
			// originalScale.
			transform.localScale -= Vector3.one* vel/2* Time.deltaTime ;
			yield return new WaitForEndOfFrame();
		}
		
		// Points are awarded only after the whole animation ends.
		GameLogicStatic.points += points;
        GameLogicStatic.currentGameLogic.UpdatePlayerPointsUI();
		
		Block window = transform.parent != null ? transform.parent.GetComponent<Block>() : null;
		if(window){
			window.ApriFinestra(false);
            window.itemOnWindow = null;
		}
		
		transform.parent= ObjectPool.shared.transform;
		gameObject.SetActive(false);
		
		yield return new WaitForEndOfFrame();
	}
	
	public void SpostaSuStrada(bool daMezzoAereo = false)
	{
		// It is started by name so OnTriggerEnter can stop it by name.
		StartCoroutine("parabolicMove", daMezzoAereo);
	}
	
	IEnumerator parabolicMove(bool daMezzoAereo){
		if(daMezzoAereo){
            // From the air, the bonus first rises 4 units and jumps to the player's z in 0.3 s.
            yield return StartCoroutine(GameLogicStatic.move(gameObject, new Vector3(transform.position.x, transform.position.y + 4, GameLogicStatic.mainPlayerContainer.transform.position.z), 0.3f));
		}

		//parabolica se non stavo anadando a dentro un magico
		float speed = 6f;
		float zStart = transform.position.z;
		float zEnd = -2;
		
		float yPlayer = mainPlayerTransform.position.y;
		Vector3 tempVec = transform.position;
		
		while(transform.position.z < mainPlayerTransform.position.z){
			// The steps use fixedDeltaTime to match WaitForFixedUpdate. Height is a downward
			// parabola with roots at zStart and zEnd: with zStart -10 and z -6 the offset is
			// 1.2*4*4 = 19.2.
			tempVec.z += Time.fixedDeltaTime * speed;
			//parallell: y = ax^2 + bx + c
			//è piu facile fissarsi 2 punti che sono zEnd e  zStart
			//(x - x1)(x - x2)
			//x^2 - xx1 - xx2 + x1x2
			//x1x2 è il punto max che è a zStart + (zEnd - zStart)/2
			//a * (x - x1)(x - x2)
			//a * x^2 - ax12 - ax22 + ax1x2
			//mollo c
			tempVec.y = 6.2f + GetComponent<Collider>().bounds.extents.y - 1 *1.2f* (transform.position.z - zStart) * (transform.position.z - zEnd);

			// The arc ends once past z -3 and low enough to land.
			if( transform.position.z > zEnd-1 && tempVec.y < 6.5f)
				break;

			transform.position = tempVec;
			yield return new WaitForFixedUpdate();
		}

		//lo butta fuori, e lo piazza a terra a meta della strada
		if(transform.position.z != -2f)
            yield return StartCoroutine(GameLogicStatic.move(gameObject, new Vector3(transform.position.x, transform.position.y, -2f), 0.1f));
		
		//lo alzo dal suolo
		float targetY = 6.2f + GetComponent<Collider>().bounds.extents.y;

        if (transform.position.y > 8f)// 8 = 6.2 + 1.6 (dim del bulbo)
            yield return StartCoroutine(GameLogicStatic.move(gameObject, new Vector3(transform.position.x, targetY, transform.position.z), 1f));
		else if(transform.position.y != targetY)
            yield return StartCoroutine(GameLogicStatic.move(gameObject, new Vector3(transform.position.x, targetY, transform.position.z), 0.1f));
	}

	
	void OnTriggerEnter(Collider cobj){
		if( cobj.tag== "Player" && ! animazioneTakenInCorso){
			// Halts any arc in progress so it does not fight getAnim over position.
			StopCoroutine("parabolicMove");
			StartCoroutine(getAnim(80,100));
			//play sound
			GetComponent<AudioSource>().Play();
			if(afterGetEffect!= null)
			{
				GameObject go = Instantiate(afterGetEffect);
				go.transform.localPosition = Vector3.zero;
				go.transform.position = transform.position + afterGetEffectOffset;
			}
		}	
	}
}
