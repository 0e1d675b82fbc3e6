/*
 * Runs a pop-up bollard: Awake finds its child parts, buries the cylinder and caches the pooled
 * shock effect. A Player entering the trigger shows the tutorial and raises the cylinder to y 3
 * once. A later Punch or Punch2 collision disables its colliders and shock, sinks the cylinder,
 * adds 10 points and costs the player 1 energy.
 */
using UnityEngine;

public class BollardBehaviour : MonoBehaviour {
	private bool colpito;
	private bool released;

	Transform baseObj;
	Transform cilindroObj;
	Transform triggerObj;
	Transform electrObj;
	

    ObjectPool pool = ObjectPool.shared;
    static string fxPath = "Effect/Used/Scossa";
    static string fxPath2 = "Effect/Used/ScossaTerreno";
    static GameObject resFX1;
    static GameObject resFX2;
    
	void Awake()
	{
		baseObj = transform.FindChild("basePalo");
		cilindroObj = transform.FindChild("cilindroPalo");
		triggerObj = transform.FindChild("triggerPalo");
		electrObj = transform.FindChild("ScossaPalettiAttivi");
		
		//sotterrato all'inizio
		Vector3 tempV3 = cilindroObj.position;
		// Starts the cylinder 14 units below its placed height so it stays hidden until
		// bollardRelease lifts it.
		tempV3.y -= 14;
        cilindroObj.position = tempV3;

        //cache fx
        if (resFX1 == null)
        {
            // resFX1 is static, so every bollard shares the effect looked up by the first one to
            // wake.
            resFX1 = ObjectPool.shared.resourcesPool["Scossa"].gameObject;
        }
	}

	public void makeHarmless(){
		GetComponent<BoxCollider>().enabled= false;
		cilindroObj.GetComponent<CapsuleCollider>().enabled= false;
		triggerObj.GetComponent<BoxCollider>().isTrigger= false;
		electrObj.gameObject.SetActive(false);
	}
	
	
	void OnTriggerEnter(Collider colObj)
    {
        // released makes the tutorial and rise happen once, and colpito keeps an already punched
        // bollard from rising.
        if (colObj.tag == "Player" && ! released && ! colpito)
        {
            StartCoroutine(GameLogicStatic.ShowTutorial(PlayerData.tutorialType.dissuasore, 2, 0));
            released = true;
            bollardRelease();
        }
    }

    void bollardRelease()
    {
        Vector3 tempV3=transform.position;
        tempV3.y = 3;
        StartCoroutine(GameLogicStatic.move(cilindroObj.gameObject, tempV3, 0.1f));

        GameLogicStatic.currentGameLogic.PlaySound("esceDissuas");
    }

    void bollardGoBackInside()
    {
        Vector3 tempV3 = transform.position;
        tempV3.y = 0;
        StartCoroutine(GameLogicStatic.move(cilindroObj.gameObject, tempV3, 1f));
    }
	
    void OnCollisionEnter(Collision col)
    {
        // Contact before the rise or after a punch does nothing; any other contact plays the shock
        // effect and sound, but only Punch or Punch2 disable the bollard.
        if (colpito || !released)
            return;

        Collider colObj = col.collider;
        GameObject fx1 = pool.GetPooledObject(resFX1);
        fx1.transform.localPosition = Vector3.zero;
        fx1.transform.position = new Vector3(transform.position.x, transform.position.y + 3.2f, transform.position.z - 1);
        fx1.transform.rotation = new Quaternion(0, -120 , 90 , 45);
        fx1.SetActive(true);
        GetComponent<AudioSource>().Play();
		
        

        if (colObj.tag == "Punch" || colObj.tag == "Punch2")
        {
            colpito = true;

            makeHarmless();
            bollardGoBackInside();

            GameLogicStatic.points += 10;
            GameLogicStatic.currentGameLogic.UpdatePlayerPointsUI();
            GameLogicStatic.mainPlayerContainer.GetComponent<PlayerControl>().decreasePlayerEnergy(1, "oi");
            GameLogicStatic.currentGameLogic.UpdatePlayerEnergyBar();
        }
    }


}
