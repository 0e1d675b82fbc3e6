/*
 * Drives a pooled flying enemy through spawn, flight, shooting and crash. It is either a
 * helicopter, with separate "Body" and "Elica" children, or a plain flyer whose root is its own
 * body. Awake caches components and the prefab's spawn flags once. OnEnable calls resetParams each
 * time the object is activated, which copies tuning values back from the pool template and places
 * the vehicle relative to the player. FixedUpdate moves it, flips it with turnOnSpot when its
 * heading changes, and fires pooled shots on a timer. Punch collisions use up energiaResidua, and
 * at zero a crash sequence plays explosions, may drop a bonus or powerup, and deactivates the
 * object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class OggettoVolanteBehaviour : MonoBehaviour
{
    /// <summary>
    /// Target nose attitude for muoviMuso, which tilts the body around z at 5 degrees per second
    /// until the attitude is reached.
    /// </summary>
    private enum orientMuso
    {
        inAvanti = 0,
        indietro = 1,
        paralleloTerreno = 2
    }
    
    /// <summary>
    /// Hits left before the crash; each Punch collision subtracts one. Example: 3 gives two hits
    /// worth 10 points each and a crash on the third.
    /// </summary>
    public int energiaResidua = 1;
    /// <summary>
    /// Units per second for horizontal travel. Helicopters climb at half of it, and a
    /// non-helicopter that is being destroyed also sinks at this rate.
    /// </summary>
    public float vel = 1.0f;
    /// <summary>
    /// Horizontal gap beyond which a chasing helicopter closes in on the player; inside it, the
    /// helicopter holds its x and only climbs.
    /// </summary>
    public float elicDistFromPlayer = 15.0f;
    /// <summary>
    /// Added to the player's reference height (player y plus 6.2) to give the spawn y.
    /// </summary>
    public float offsetAltezza = 5.0f;
    public bool elicottero = false;
    /// <summary>
    /// When set, a helicopter ignores the player, flies straight along vaAsinistra and sidesteps in
    /// z when its raycast finds a colliderAggr collider ahead.
    /// </summary>
    public bool disinteressato = false;
    
    /// <summary>
    /// Current facing. It is flipped together with a 180-degree turn whenever the movement sign
    /// disagrees with it, and it mirrors offsetShot.x in spawnShot.
    /// </summary>
    public bool rivoltoSx = true;
    /// <summary>
    /// True when the vehicle was to the right of the player at reset, so it travels toward negative
    /// x.
    /// </summary>
    private bool vaAsinistra = true;
    public float shotVel = 1.5f;
    public Vector3 offsetShot = new Vector3(0, 3.7f, 0);
    public bool canShoot = false;
    /// <summary>
    /// Seconds between shots. resetParams recomputes it only when sublevelParams exists, and
    /// otherwise it keeps its previous value.
    /// </summary>
    private float shotFreq = 10f;
    
    public bool spawnBonus = true;
    public bool spawnPowerup = true;
    
    /// <summary>
    /// The field initializer reads ObjectPool.shared when the component is constructed.
    /// </summary>
    private ObjectPool pool = ObjectPool.shared;
    public GameObject[] shotPrefabs;
    public GameObject explosionFX;

    private GameObject mainPlayerContainer;
    private Transform body;
    private GameObject elica;

    private bool inFaseDiDistruzione = false;
    private bool movimentoMusoInCorso = false;

    private AudioSource[] suoniVeicolo;
    /// <summary>
    /// Shot used when shotPrefabs is empty; resetParams assigns it only when sublevelParams exists
    /// and canShoot is true.
    /// </summary>
    private GameObject defaultShotRes;
    /// <summary>
    /// Time.time of the last shot; it is not reset in resetParams, so a reused vehicle can fire on
    /// its first FixedUpdate once shotFreq has passed.
    /// </summary>
    private float shotLastRespawnTime;
    /// <summary>
    /// The prefab's spawn flags are captured once here, because SpawnSomething clears one of
    /// spawnBonus and spawnPowerup when both are set; resetParams restores them from these copies.
    /// </summary>
    private bool spawnBonusPrefabOriginalValue;
    private bool spawnPowerupPrefabOriginalValue;
    /// <summary>
    /// Level for the zone and level indices current when Awake runs, so a pooled instance keeps
    /// that level for all its reuses.
    /// </summary>
    private Level currentLevel;

    void Awake()
    {
        // questa istruzione serve per rimuovere lo strano suffisso "(clone)" che viene 
        // aggiunto al nome del GameObject nei prefab istanziati da codice
        int index = name.LastIndexOf("(");
        // Stripping the suffix lets name match the resourcesPool key that resetParams looks up;
        // Awake runs before the first OnEnable, so the name is already trimmed. Example:
        // "Heli(Clone)" becomes "Heli".
        if (index > -1)
        {
            name = name.Substring(0, name.LastIndexOf("("));
        }
        
        // Helicopters need children named "Body" and "Elica"; for the other vehicles, body
        // rotations act on the root.
        if (elicottero)
        {
            body = transform.FindChild("Body").transform;
            elica = transform.FindChild("Elica").gameObject;
        }
        else
        {
            body = transform;
        }
        
        suoniVeicolo = GetComponents<AudioSource>();
        currentLevel = GameLogicStatic.currentGameLogic.zc.zones[GameLogicStatic.currentZone].levels[GameLogicStatic.currentLevel];

        spawnBonusPrefabOriginalValue = spawnBonus;
        spawnPowerupPrefabOriginalValue = spawnPowerup;
    }
    
    /// <summary>
    /// Restores the per-spawn state of a pooled instance from the template component on the pool
    /// entry keyed by name; only energiaResidua, shotVel, rivoltoSx, offsetShot and offsetAltezza
    /// are copied from it.
    /// </summary>
    private void resetParams()
    {
        // Copia i parametri dal prefab descritti a mano
        PooledObject resFromPool = ObjectPool.shared.resourcesPool[name];
		// With no pool entry, the method returns before any flag, physics, position or sound is
		// reset.
		if (resFromPool == null)
        {
            Debug.LogError("OggettoVolanteBehaviour: resFromPool == null");
            return;
        }
		OggettoVolanteBehaviour template = resFromPool.gameObject.GetComponent<OggettoVolanteBehaviour>();
        energiaResidua = template.energiaResidua;
        shotVel = template.shotVel;
        rivoltoSx = template.rivoltoSx;
        offsetShot = template.offsetShot;
        offsetAltezza = template.offsetAltezza;
        
        // inizializzazioni varie
        inFaseDiDistruzione = false;
        vaAsinistra = true;
        movimentoMusoInCorso = false;
         
        // Re-enables collisions that distruggiVelivoloDopoSec turns off for non-helicopters;
        // velocity is written only on non-kinematic bodies.
        GetComponent<Rigidbody>().detectCollisions = true;
        if (!GetComponent<Rigidbody>().isKinematic)
        {
            GetComponent<Rigidbody>().velocity = Vector3.zero;      
        } 
        
        // adatta le variabili all'eventuale variazione della difficoltà
        if (GameLogicStatic.sublevelParams != null)
        {
            // shotVel was just reloaded from the template, so the difficulty increment does not
            // pile up across reuses.
            shotVel += GameLogicStatic.sublevelParams.enemyShotsVel;
            
            // 60 sec / (quanti colpi sec) 
            shotFreq = 60 / ((elicottero ? 1 : 3) * GameLogicStatic.sublevelParams.enemyShotsFreq);
            
            if (canShoot && shotPrefabs.Length == 0)
            {
                defaultShotRes = ObjectPool.shared.resourcesPool["Shot"].gameObject;
            }
		}
        
        // calcola la posizione iniziale dove "nascere" a seconda della posizione relativa col player
        // le Y e Z sono fisse, la X dipenderà da fattori: direzione sx o dx, accellerazione o meno
        if (mainPlayerContainer == null)
        {
            mainPlayerContainer = GameLogicStatic.mainPlayerContainer.gameObject;
        }
        // y and z come from the player, while x keeps the position the spawner gave.
        Vector3 playerPos = mainPlayerContainer.transform.position + new Vector3(0, 6.2f, 0);
        Vector3 pos = transform.position;
        pos.y = playerPos.y + offsetAltezza;
        pos.z = playerPos.z;
        
        // Compares x values before pos is applied; x is not changed by pos anyway.
        vaAsinistra = mainPlayerContainer.transform.position.x - transform.position.x < 0 ? true : false;
       
        // A new rotor coroutine starts on each enable; deactivating the GameObject stops its
        // coroutines, so they do not stack across reuses.
        if (elicottero)
        {
            StartCoroutine(ruotaElica());
        }
        else
        {
            // Non-helicopters are placed at z -2, overriding the player's z set above.
            pos.z = -2f;
        }
        
        transform.position = pos;
        // Clears root rotation left over from the flips, the spin or the rocking of a previous
        // life.
        transform.localEulerAngles = Vector3.zero;

        if (suoniVeicolo != null && suoniVeicolo.Length > 0)
        {
            suoniVeicolo[0].volume = 1f;
            suoniVeicolo[0].loop = true;        
            suoniVeicolo[0].Play();
        }

        spawnBonus = spawnBonusPrefabOriginalValue;
        spawnPowerup = spawnPowerupPrefabOriginalValue;
    }

    void OnEnable()
    {
        resetParams();
    }

    /// <summary>
    /// Spins the rotor at 2000 degrees per second until the object is deactivated.
    /// </summary>
    IEnumerator ruotaElica()
    {
        while (true)
        {
            elica.transform.Rotate(0f, 2000f * Time.deltaTime, 0f);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// The flag is set for the whole run, so FixedUpdate starts a new tilt only after this one
    /// ends.
    /// </summary>
    IEnumerator muoviMuso(orientMuso orientamento)
    {
        movimentoMusoInCorso = true;
        switch (orientamento)
        {
            case orientMuso.inAvanti: 
                // Euler angles read back in the 0 to 360 range, so indietro's test z < -7 is never
                // true and its loop never runs; paralleloTerreno reads the tilt as -180 to 180.
                while (body.transform.eulerAngles.z < 7f)
                {
                    body.transform.Rotate(0f, 0f, 5f * Time.deltaTime);
                    yield return new WaitForEndOfFrame();
                }
                break;
            case orientMuso.indietro: 
                while (body.transform.eulerAngles.z < -7f)
                {
                    body.transform.Rotate(0f, 0f, -5f * Time.deltaTime);
                    yield return new WaitForEndOfFrame();
                }
                break;
            case orientMuso.paralleloTerreno: 
                // DeltaAngle maps the tilt into -180 to 180. The first loop lowers a positive tilt
                // and the second raises a negative one, each stopping within 0.5 degrees of level.
                while (Mathf.DeltaAngle(0f, body.transform.eulerAngles.z) > 0.5f)
                {
                    body.transform.Rotate(0f, 0f, -5f * Time.deltaTime);
                    yield return new WaitForEndOfFrame();
                }
                while (Mathf.DeltaAngle(0f, body.transform.eulerAngles.z) < -0.5f)
                {
                    body.transform.Rotate(0f, 0f, 5f * Time.deltaTime);
                    yield return new WaitForEndOfFrame();
                }
                break;
        }
        movimentoMusoInCorso = false;
    }

    /// <summary>
    /// Movement and firing run on the physics step, using fixedDeltaTime.
    /// </summary>
    void FixedUpdate()
    {
        // disattiva da solo il veicolo quando è troppo fuori dalla portata del player
        // cioè quando fa parte del dietro le quinte, lo spegnimento non verrebbe notato
        if (Vector3.Distance(mainPlayerContainer.transform.position, transform.position) > 40)
        {
            gameObject.SetActive(false);
            return;
        }

        // During destruction a non-helicopter sinks and still moves and turns horizontally below,
        // while a helicopter stops moving and firing here.
        if (inFaseDiDistruzione)
        {
            // se è un aircraft continua ad avanzare come se niente fosse
            if (!elicottero)
            {
                transform.position += Vector3.down * Time.fixedDeltaTime * vel;
            }
            else
            {
                return;
            }
        }
        
        Vector3 pos = transform.position;
        
        //movimento
        if (!elicottero)
        {
            // Example: vel 4 and vaAsinistra true move x by -4 units per second.
            float segno = vaAsinistra ? -1 : 1;
            pos.x += vel * Time.fixedDeltaTime * segno;
            transform.position = pos;
                       
            // ruota180(0f) makes turnOnSpot rotate the full 180 degrees in one frame and then snap
            // to the rounded angle.
            if (segno > 0f)
            {
                if (rivoltoSx == true)
                {
                    rivoltoSx = false;
                    ruota180(0f);
                }
            }
            else
            {
                if (rivoltoSx == false)
                {
                    rivoltoSx = true;
                    ruota180(0f);
                }
            }
        }
        
        // solo per gli elicotteri
        // un minimo inseguimento in base alla posizione
        if (elicottero)
        {
            // The chase follows the player in z with a 0.5 unit dead zone. It then either closes
            // the x gap with the nose tilted forward or, when near enough, levels the nose.
            if (!disinteressato)
            {
                float targetDzPosition = mainPlayerContainer.transform.position.z - pos.z;
                if (Mathf.Abs(targetDzPosition) > 0.5f)
                {
                    float sgn = Mathf.Sign(targetDzPosition);
                    transform.Translate(Vector3.forward * sgn * vel * Time.fixedDeltaTime, Space.World);
                    pos = transform.position;
                }
                
                // se è troppo vicino torna indietro altrimenti avvicinati
                if (Mathf.Abs(mainPlayerContainer.transform.position.x - transform.position.x) > elicDistFromPlayer)
                {
                    float segnoX = mainPlayerContainer.transform.position.x - transform.position.x < 0 ? -1 : 1;
                    pos.x += vel * Time.fixedDeltaTime * segnoX;
                    transform.position = pos;
                    if (!movimentoMusoInCorso)
                    {
                        StartCoroutine(muoviMuso(orientMuso.inAvanti));
                    }

                    if (segnoX > 0f)
                    {
                        if (rivoltoSx == true)
                        {
                            rivoltoSx = false;
                            ruota180(1f);
                        }
                    }
                    else
                    {
                        if (rivoltoSx == false)
                        {
                            rivoltoSx = true;
                            ruota180(1f);
                        }
                    }
                }   
                else
                {
                    // The climb happens only when the player is more than 2 units higher, so
                    // segnoY is 1 there and this branch never descends.
                    float dy = mainPlayerContainer.transform.position.y - transform.position.y;
                    if (dy > 2f)
                    {
                        float segnoY = dy > 0 ? 1 : -1;
                        pos.y += vel/2.0f * Time.fixedDeltaTime * segnoY;
                        transform.position = pos;
                    }
                    if (!movimentoMusoInCorso)
                    {
                        StartCoroutine(muoviMuso(orientMuso.paralleloTerreno));
                    }
                }
            }
            else
            {
                // The disinteressato flight keeps the direction chosen at reset.
                float segno = vaAsinistra ? -1 : 1;
                pos.x += vel * Time.fixedDeltaTime * segno;
                transform.position = pos;                

                // Casts 10 units ahead. Moving left it looks for a name starting "colliderAggrDX",
                // and moving right for "colliderAggrSX".
                if (hitCollider("colliderAggr" + (vaAsinistra ? "DX" : "SX"), transform.position, 
                                vaAsinistra ? Vector3.left : Vector3.right, 10f))
                {
                    if (!movimentoMusoInCorso)
                    {
                        StartCoroutine(muoviMuso(orientMuso.paralleloTerreno));
                    }
                    // While the obstacle is hit, the vehicle gains 2 units per second more in x
                    // and drifts 6 units per second toward positive z.
                    transform.position += new Vector3(segno * 2.0f * Time.fixedDeltaTime, 0, 6f * Time.fixedDeltaTime);
                }
                else if (!movimentoMusoInCorso)
                {
                    StartCoroutine(muoviMuso(orientMuso.inAvanti));
                }
                
                if (segno > 0f)
                {
                    if (rivoltoSx == true)
                    {
                        rivoltoSx = false;
                        ruota180(1f);
                    }
                }
                else
                {
                    if (rivoltoSx == false)
                    {
                        rivoltoSx = true;
                        ruota180(1f);
                    }
                }
            }
        }

        // spari
        if (canShoot && !inFaseDiDistruzione)
        {
            // Example: with shotFreq 10, a shot leaves whenever more than 10 seconds of Time.time
            // have passed since the last one.
            float tempo = Time.time;
            if (tempo - shotLastRespawnTime > shotFreq)
            {
                shotLastRespawnTime = tempo;
                spawnShot();
            }
        }
    }

    /// <summary>
    /// Takes a shot from the pool: the default shot when the list is empty, the only entry, or a
    /// random entry. It places the shot at the vehicle plus offsetShot, gives it shotVel and
    /// activates it.
    /// </summary>
    void spawnShot()
    {
        //instanzio il prefab
        GameObject shot;
        int prefabNum = shotPrefabs.Length;
		if (prefabNum == 0)
		{
            shot = pool.GetPooledObject(defaultShotRes);
        }
		else if (prefabNum == 1)
		{
			shot = pool.GetPooledObject(shotPrefabs[0]);
		}
		else
        {
            // numero a caso
            int rand = GameLogicStatic.rnd.Next(0, shotPrefabs.Length);
            shot = pool.GetPooledObject(shotPrefabs[rand]);
        }
		
        // The pool can return null, and then no shot is fired this time; the timer has already
        // been reset.
        if (shot == null)
        {
            return;
        }
        
        Vector3 pos = transform.position;
        Vector3 offSet = offsetShot;
        // Offsets are authored for a left-facing vehicle. Example: offsetShot (1, 3.7, 0) becomes
        // (-1, 3.7, 0) when facing right.
        if (!rivoltoSx)
        {
            offSet.x *= -1;
        }
        pos += offSet;
        
        shot.transform.localPosition = Vector3.zero;
        shot.transform.position = pos;
        
        // The shot must carry ShotBehaviour; it is set up while inactive and then activated.
        ShotBehaviour sbh = shot.GetComponent<ShotBehaviour>();
        sbh.vel = shotVel;
        sbh.isParabolic = false;
        shot.SetActive(true);
    }
    
    /// <summary>
    /// Only the nearest collider within rayLength is checked, so any other collider in front hides
    /// a matching one behind it.
    /// </summary>
    private bool hitCollider(string colliderNameBeginWith, Vector3 rayStartPos, Vector3 direction, float rayLength)
    {
        RaycastHit hit;
        Ray rayHit = new Ray(rayStartPos, direction);
        
        if (Physics.Raycast(rayHit, out hit, rayLength))
        {
            if (hit.collider.name.StartsWith(colliderNameBeginWith))
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// sec is the duration of the turn; the callers pass 0 for an instant flip and 1 for a
    /// one-second turn.
    /// </summary>
    private void ruota180(float sec = 1f)
    {
        StartCoroutine(turnOnSpot(180f, sec, 0f));
    }
    
    /// <summary>
    /// Spins the root at 1000 degrees per second for sec seconds, then zeroes its rotation.
    /// </summary>
    IEnumerator rotazione360perSec(float sec)
    {
        float tEnd = Time.time + sec;
        while (Time.time < tEnd )
        {
            transform.Rotate(0, 1000 * Time.deltaTime, 0);
            yield return new WaitForEndOfFrame();
        }
        transform.eulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Rotates the root by eulerAngle over about sec seconds and then snaps it to a target taken
    /// from body's y rotation. With step90 the target is rounded to a multiple of 90 degrees.
    /// </summary>
    IEnumerator turnOnSpot(float eulerAngle, float sec = 0, float initialDelay = 0, bool step90 = true)
    {
        // si calcola l'angolo di destinaz. normalizzato tra -360 gradi e 360 gradi
        float destAngle = (body.eulerAngles.y + eulerAngle) % 360; 
        
        // approssima l'angolo di destinaz. a quello più vicino tra 90, 180 e 270 e 360
        if (step90)
        {
            // Example: body y 350 plus 180 gives 530 % 360 = 170, whose nearest fixed angle is
            // 180. A negative sum keeps its sign through Mathf.Sign.
            float[] fixedAngles = 
            {
                0f, 90f, 180f, 270f, 360f
            };
            float[] angleDiffs = new float [5];
            float absDestAngle = Mathf.Abs(destAngle);
            
			angleDiffs[0] = absDestAngle;
            angleDiffs[1] = Mathf.Abs(absDestAngle - 90f);
            angleDiffs[2] = Mathf.Abs(absDestAngle - 180f);
            angleDiffs[3] = Mathf.Abs(absDestAngle - 270f);
            angleDiffs[4] = Mathf.Abs(absDestAngle - 360f);
			
			float min = angleDiffs[0];
			int minIndex = 0;
			for (int i = 1; i < 5; i++)
			{
				float temp = angleDiffs[i];
                if (temp < min)
				{
					min = temp;
					minIndex = i;
				}
			}
			
			destAngle = Mathf.Sign(destAngle) * fixedAngles[minIndex];
        }
        
        // The frame count is estimated from the current frame's deltaTime, so the real duration
        // varies with frame rate.
        float actualFrameRate = 1f / Time.deltaTime;
        float stimaFrames = actualFrameRate * sec;
        
        // v = a * t
        // a = eulerAngle / t
        // si calcola l'angolo di rotazione perframe
        float step;
        // With sec 0, stimaFrames is 0, the loop below runs once, and the whole angle is applied
        // in that one step.
        if (sec == 0f)
        {
            step = eulerAngle;
        }
        else
        {
            step = eulerAngle / stimaFrames;
        }
        
        if (initialDelay > 0f)
        {
            yield return new WaitForSeconds(initialDelay);
        }

        // The bound is inclusive. Example: at 60 fps with sec 1, step is 180/60 = 3, the loop runs
        // 61 times for 183 degrees, and the final assignment corrects the result to destAngle.
        for(int i = 0; i <= stimaFrames; i++)
        {
            transform.Rotate(0, step, 0);
            yield return new WaitForEndOfFrame();
        }
        // al termine assesta l'angolo di rotazione a quello calcolato
        transform.localEulerAngles = new Vector3(0, destAngle, 0);
    }

    /// <summary>
    /// Only colliders tagged Punch or Punch2 count as hits; each hit also spawns a puff effect at
    /// the hitting collider, offset by -1 in z.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        Collider other = col.collider;
        
        if (other.tag == "Punch" || other.tag == "Punch2") // punch, calcio, SZUNY
        {
            // Points are given only for hits that do not destroy the vehicle.
            energiaResidua--;
            if (energiaResidua > 0)
            {
                // aggiorno il punteggio
                GameLogicStatic.points += 10;
                GameLogicStatic.currentGameLogic.UpdatePlayerPointsUI();
            }
            else
            {
                // lo schianto è UN EVENTO, abilito 1 sola volta il suono
                if (suoniVeicolo != null && suoniVeicolo.Length > 1)
                {
                    suoniVeicolo[1].volume = 1f;
                    suoniVeicolo[1].Play();       
                }
                
                // Later hits while already destroying replay the crash sound and the puff, but do
                // not restart the crash, the drop or the achievement.
                if (!inFaseDiDistruzione)
                {
				    StartCoroutine(distruggiVelivoloDopoSec(1.0f, elicottero ? true : false));
                    
                    // istanzia il Bonus o il Powerup se necessario
                    // (affinche possa cadere a terra dalla posizione del veicolo in schianto)
                    if (currentLevel.sublevels[GameLogicStatic.currentSublevel].vehiclesSpawnObjects)
                    {
                        SpawnSomething();
                    }
                    
                    // Aggiornamento achievement personali
                    GameLogicStatic.playerData.addToAchievement(PlayerData.achievementType.trafficoLimitato, false);
                }
                inFaseDiDistruzione = true;
            }
           
            // generazione nuvoletta
            GameObject nuvoletta = Instantiate(Resources.Load<GameObject>("Effect/Nuvoletta"), new Vector3(other.transform.position.x, other.transform.position.y, other.transform.position.z - 1.0f), new Quaternion(0, 0, 0, 0)) as GameObject;
            nuvoletta.transform.eulerAngles = Vector3.zero;
            nuvoletta.GetComponent<Renderer>().sortingLayerName = "Foreground";
        }
    }
  
    /// <summary>
    /// Helicopters spin and explode once after sec seconds. Others lose collisions, rock and sink,
    /// spawning an explosion every 0.2 seconds while above y 9. Then a final explosion plays and
    /// the object is deactivated 0.2 seconds later.
    /// </summary>
    IEnumerator distruggiVelivoloDopoSec(float sec, bool ruota360 = false)
    {
        GameObject explosion;
        
        if (ruota360)
        {
            StartCoroutine(rotazione360perSec(sec + 1));
            yield return new WaitForSeconds(sec);

            explosion = Instantiate(explosionFX, new Vector3(body.transform.position.x, body.transform.position.y, body.transform.position.z), Quaternion.Euler(90, 0, 0)) as GameObject;
            explosion.transform.eulerAngles = Vector3.zero;
            explosion.GetComponent<Renderer>().sortingLayerName = "Foreground";
        }
        else
        {
            // Turning collisions off stops further Punch hits during the fall. Example: starting
            // at y 15 with vel 3, the fall to 9 takes 2 seconds, about 10 explosions.
            GetComponent<Rigidbody>().detectCollisions = false;
            StartCoroutine(oscillaSuAsseX());
            // scoppio tra 2 pertica
            while (transform.position.y > 9.0f)
            {
                explosion = Instantiate(explosionFX, new Vector3(body.transform.position.x, body.transform.position.y, body.transform.position.z), Quaternion.Euler(90, 0, 0)) as GameObject;
                explosion.transform.eulerAngles = Vector3.zero;
                explosion.GetComponent<Renderer>().sortingLayerName = "Foreground";
                yield return new WaitForSeconds(0.2f);
            }
        }
        
        // scoppio finale sempre sullo stesso asse
        explosion = Instantiate(Resources.Load<GameObject>("Effect/Used/CarExplosion"), new Vector3(body.transform.position.x, body.transform.position.y, body.transform.position.z), Quaternion.Euler(90, 0, 0)) as GameObject;
        explosion.transform.eulerAngles = Vector3.zero;
        explosion.GetComponent<Renderer>().sortingLayerName = "Foreground";

        yield return new WaitForSeconds(0.2f);
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Rocks the root's x rotation between about -30 and 30 degrees at 200 degrees per second until
    /// the object is deactivated. It tracks the angle in tempVec rather than reading eulerAngles
    /// back, since those read back as 0 to 360.
    /// </summary>
    IEnumerator oscillaSuAsseX()
    {
        Vector3 tempVec = transform.eulerAngles;
        float segno = 1;
    
        while(true)
        {
            while (tempVec.x > -30f && tempVec.x < 30f)
            {
                tempVec.x+=segno * 200 * Time.deltaTime;
                transform.eulerAngles = tempVec;
                yield return new WaitForEndOfFrame();
            }
            // Pulling the angle back inside the range is required: otherwise the inner loop would
            // exit at once and the outer loop would spin without ever yielding.
            tempVec.x = tempVec.x <= -30 ? -29f : 29f;
            transform.eulerAngles = tempVec;
            segno *= -1;
        }
    }
    
    //probabilità di far uscire un bonus o un power up (1/2)
    public void SpawnSomething()
    {
        // Picks a bonus or a powerup for the current sublevel and activates it from the pool at
        // the vehicle's position. The flag cleared by the coin toss is restored in resetParams.
        System.Random rnd = GameLogicStatic.rnd;
        
        Bonus[] bonuses = currentLevel.sublevels[GameLogicStatic.currentSublevel].bonuses;
        PowerUp[] powerups = currentLevel.sublevels[GameLogicStatic.currentSublevel].powerUps;
        
        // Caso di entrambi gli oggetti da spawnare abilitati,
        // ne sceglie 1 a caso come se ne fosse stato attivato 1 solo dei booleani
        if (spawnBonus && spawnPowerup)
        {
            // A fair coin clears one flag, so exactly one kind is tried. With only one flag set,
            // that kind is used directly.
            int r = rnd.Next(0, 2);
            switch (r)
            {
                case 0:
                    // istanzia un Bonus
                    spawnPowerup = false;
                    break;
                case 1:
                    // istanzia un Powerup
                    spawnBonus = false;
                    break;
            }
        }
        
        // scopiazzamento a seconda dell'oggetto da spawnare con priorità ad 1
        if (spawnBonus)
        {
            // An empty or missing list for the chosen kind means nothing drops; there is no
            // fallback to the other kind.
            if (bonuses == null || bonuses.Length <= 0)
            {
                return;
            }
        }
        else if (spawnPowerup)
        {
            if (powerups == null || powerups.Length <= 0)
            {
                return;
            }
        }
        else
        {
            return;
        }
        
        // The pool key is the last path segment. Example: "Items/Bonus/Coin" gives "Coin".
        string bpPath = spawnBonus ? bonuses[rnd.Next(0, bonuses.Length)].path : powerups[rnd.Next(0, powerups.Length)].path;
        int index = bpPath.LastIndexOf("/");
        string resName = bpPath.Substring(index + 1);

        if (ObjectPool.shared.resourcesPool.ContainsKey(resName))
        {
            GameObject bp = ObjectPool.shared.GetPooledObject(resName);
            if (bp == null)
            {
                return;
            }
            // The drop is parented under the root object named BACKGROUND and then moved to the
            // vehicle's world position.
            bp.transform.parent = GameObject.Find("/BACKGROUND").transform;
            bp.transform.localPosition = Vector3.zero;
            bp.transform.position = transform.position;
            bp.SetActive(true);

            // Posiziona correttamente il BonusPowerup istanziato sulla strada
            if (spawnBonus)
            {
                BonusBehaviour bh = bp.GetComponent<BonusBehaviour>();
                bh.SpostaSuStrada(true);
            }
            else
            {
                PowerupBehaviour ph = bp.GetComponent<PowerupBehaviour>();
                ph.SpostaSuStrada(true);
            }
        }
        else
        {
            Debug.LogError("createBonus/Powerup error: la risorsa '"+ resName + "' non è"+
                            "presente nel dizionario resourcesPool.");
            return;
        }
    }
}
