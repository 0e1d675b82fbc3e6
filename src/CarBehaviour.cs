/*
 * Drives a pooled enemy vehicle. Each physics step it either drifts left at vel or tracks the
 * player container around distDaTenere, while ammortizza bobs it up and down. Punch hits drain
 * energiaResidua and reveal the wreck child meshes collected in Awake. Running out of energy, or
 * being found overturned by ribaltato, starts explosion effects and destroyCar, which shrinks the
 * car, may drop a bonus or power-up and deactivates it. Touching a vehicle on its left sets
 * ingorgo, which stops movement and can start the sorpasso overtaking coroutine; the shared flags
 * inFaseDiManovra and inFaseDiDistruzione gate FixedUpdate, and OnEnable resets everything on
 * reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class CarBehaviour : MonoBehaviour
{
    /// <summary>
    /// Used only when seguePlayer is set: farther than this from the player the car moves toward
    /// it, nearer it backs away.
    /// </summary>
    public float distDaTenere = 14;
    public bool seguePlayer;
    /// <summary>
    /// True when facing negative x; decides the sign of offsetShot.x and which yaw ribaltato treats
    /// as upright.
    /// </summary>
    public bool rivoltoSx = true;
    /// <summary>
    /// Hits left before destruction; FixedUpdate sets it to -1000 as the marker that destruction
    /// has already started.
    /// </summary>
    public int energiaResidua = 2;
    public float vel = 1f;
    public float vertStep = 0.1f;
    public float secBetweenVertSteps = 0.1f;
    public bool canShoot;
    public bool parabolicShot;
    public float shotVel = 1.5f;
    public Vector3 offsetShot = new Vector3(0f, 3.7f, 0f);
    public float shotAngleIncrement = 1.0f;
    public bool spawnBonus = true;
    public bool spawnPowerup = true;

    public GameObject explosionFX;
    public GameObject ribaltatoFX;

    /// <summary>
    /// Minimum seconds between shots, recomputed in resetParams as 60 / enemyShotsFreq, e.g. 20
    /// gives 3 seconds.
    /// </summary>
    float shotFreq = 10;
    /// <summary>
    /// Captured in Awake because SpawnSomething clears one of the spawn flags, and resetParams
    /// restores them from these on each reuse.
    /// </summary>
    bool spawnBonusPrefabOriginalValue, spawnPowerupPrefabOriginalValue;

    /// <summary>
    /// Calling ribaltato() here can start a yaw-correction coroutine as a side effect.
    /// </summary>
    public void getDebugData()
    {
        Debug.Log("Veicolo ribaltato (var)? " + veicoloRibaltato + "\nVeicolo ribaltato (func)? " + ribaltato() + "\nIn fase di distruzione: " + inFaseDiDistruzione + "\nIn fase di manovra: " + inFaseDiManovra + "\ningorgo: " + ingorgo + "\nammortizzamento: " + ammortizzamento + "\nenergia residua: " + energiaResidua);
    }

    ObjectPool pool = ObjectPool.shared;
    bool ammortizzamento, ingorgo;
    GameObject mainPlayerContainer;
    /// <summary>
    /// Wreck child meshes, slot i holding the child whose name ends in _(i+1).
    /// </summary>
    Transform[] destroyedVehicleTransform;
    /// <summary>
    /// Slot of the next wreck mesh to reveal on a hit; clamped to the last slot in
    /// OnCollisionEnter.
    /// </summary>
    int actualWreckIndex;
    bool inFaseDiDistruzione, veicoloRibaltato;
    GameObject shotRes;
    /// <summary>
    /// Lane depth that a player-following car keeps drifting back toward.
    /// </summary>
    float shotLastRespawnTime, originalZ;
    AudioSource suonoVeicolo;
    /// <summary>
    /// Child marker just past the front (left) edge of the renderer bounds, probed by moveTo to
    /// wait for free road.
    /// </summary>
    GameObject puntaVeicolo;
    Level currentLevel;

    void Awake()
    {
        // Strips the pool's "(Clone)" suffix so name matches the resourcesPool key that
        // resetParams looks up.
        int cloneIndex = name.LastIndexOf("(");
        if (cloneIndex > -1)
            name = name.Substring(0, name.LastIndexOf("("));

        if (transform.childCount > 0)
        {
            destroyedVehicleTransform = new Transform[transform.childCount];

            // Every child must be named with a numeric suffix _N, N from 1 to the child count,
            // e.g. "X_2" lands in slot 1; a non-numeric suffix makes Convert.ToInt32 throw and an
            // N above the child count is out of range.
            foreach (Transform t in transform)
            {
                int indexToSubString = t.name.LastIndexOf("_") + 1;
                int wreckNumber = Convert.ToInt32(t.name.Substring(indexToSubString, t.name.Length - indexToSubString));
                if (wreckNumber == 0)
                    Debug.LogError("Vi è un errore nella numerazione dei nomi delle versioni Wreck del veicolo " + transform.name + ". Devono iniziare da 1 in su.");
                else
                    destroyedVehicleTransform[wreckNumber - 1] = t;
            }
        }
        else
            Debug.LogError("Non trovo prefab della macchinina distrutta!");

        // May be null; every use is guarded.
        suonoVeicolo = GetComponent<AudioSource>();
        spawnBonusPrefabOriginalValue = spawnBonus;
        spawnPowerupPrefabOriginalValue = spawnPowerup;
    }

    void Start()
    {
        mainPlayerContainer = GameLogicStatic.mainPlayerContainer.gameObject;

        puntaVeicolo = new GameObject("puntaVeicolo");
        puntaVeicolo.transform.parent = transform;
        puntaVeicolo.transform.localPosition = Vector3.zero;
        // Set in world space after parenting so the marker then rides along with the car: 2 units
        // beyond the left edge of the bounds, at their centre height and depth.
        puntaVeicolo.transform.position = new Vector3(
            GetComponent<Renderer>().bounds.center.x - GetComponent<Renderer>().bounds.extents.x - 2f,
            GetComponent<Renderer>().bounds.center.y,
            GetComponent<Renderer>().bounds.center.z);

        originalZ = transform.position.z;
        // Cached for SpawnSomething and destroyCar, which read the current sublevel from it.
        currentLevel = GameLogicStatic.currentGameLogic.zc.zones[GameLogicStatic.currentZone].levels[GameLogicStatic.currentLevel];
    }

    /// <summary>
    /// Casts a 3.5-unit ray and returns true only when the first thing hit is tagged Vehicle. If
    /// the ray starts inside this car's own collider it hits itself and returns false, so callers
    /// pass an offset that starts it outside.
    /// </summary>
    private bool hitVehicleInDir(Vector3 dir, Vector3 offsetVector = new Vector3())
    {
        float rayLength = 3.5f;
        RaycastHit hit;
        Ray ray = new Ray(transform.position + offsetVector, dir);

        if (Physics.Raycast(ray, out hit, rayLength))
        {
            if (hit.collider.gameObject == gameObject)
            {
                Debug.Log("hitVehicleInDir: il raggio ha colpito lo stesso veicolo che l'ha generato. ***** specificare un offsetVector più grande *****");
                return false;
            }

            if (hit.collider.tag == "Vehicle")
            {
                return true;
            }
        }
        return false;
    }

    bool inFaseDiManovra;
    /// <summary>
    /// Overtakes a blocking vehicle in three legs: angle out and move (-8, 0, -4) in 0.5 s,
    /// straighten and move 8 further left, then poll every 0.5 s until the spot 4 units ahead on
    /// the original lane is free of vehicles and merge back. Holding inFaseDiManovra keeps
    /// FixedUpdate from starting a second overtake.
    /// </summary>
    IEnumerator sorpasso()
    {
        inFaseDiManovra = true;

        Vector3 originalPos = transform.position;

        // The turn is started without waiting, so it plays while moveTo runs.
        StartCoroutine(GameLogicStatic.turnOnSpot(gameObject, -45f, 0.3f));
        Vector3 newPos = transform.position + new Vector3(-8f, 0f, -4f);
        yield return StartCoroutine(moveTo(newPos, 0.5f));

        StartCoroutine(GameLogicStatic.turnOnSpot(gameObject, 45f, 0.3f, rotoYfinale: true));
        newPos = transform.position + new Vector3(-8f, 0f, 0f);
        yield return StartCoroutine(moveTo(newPos, 0.5f));

        newPos = new Vector3(transform.position.x - 4f, transform.position.y, originalPos.z);
        while (checkPosForTag(newPos, "Vehicle"))
        {
            yield return new WaitForSeconds(.5f);
            newPos = new Vector3(transform.position.x - 4f, transform.position.y, originalPos.z);
        }

        StartCoroutine(GameLogicStatic.turnOnSpot(gameObject, 45f, 0.6f));
        // Both turns start together without waiting, and their angles add up to zero, leaving the
        // original heading.
        StartCoroutine(GameLogicStatic.turnOnSpot(gameObject, -45f, 0.4f, 0.6f, true));

        yield return StartCoroutine(moveTo(newPos, 0.5f));

        inFaseDiManovra = false;
        ingorgo = false;
    }

    /// <summary>
    /// Moves toward pos in per-frame steps, recomputing the step each pass from the time left and
    /// the measured frame rate so the car arrives as sec runs out. For example, at 60 fps over 0.5
    /// s it plans 30 steps of one thirtieth of the distance each. Time spent blocked in
    /// waitFreeDest is not charged against sec. It sets inFaseDiManovra, and only clears it when
    /// ultimaManovra is passed.
    /// </summary>
    IEnumerator moveTo(Vector3 pos, float sec, float initialDelay = 0, bool resetIngorgo = false, bool ultimaManovra = false)
    {
        yield return new WaitForSeconds(initialDelay);

        inFaseDiManovra = true;
        float actualFrameRate = 1f / Time.deltaTime;
        float stimaFrames = actualFrameRate * sec;

        // With sec of 0 no frames are estimated, so the loop is skipped and the car snaps straight
        // to pos.
        if (stimaFrames > 0)
        {
            Vector3 stepVector = (pos - transform.position) / stimaFrames;

            Vector3 newPos = transform.position + stepVector;

            while (sec > 0)
            {
                float oldframeTime = Time.time;
                
                // Pauses while any vehicle is within 3 units of the nose marker, for at most 4
                // seconds.
                yield return StartCoroutine(waitFreeDest(puntaVeicolo.transform.position, 4));

                float timeWait = Time.time - oldframeTime;

                transform.position = newPos;

                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();

                actualFrameRate = 1f / Time.deltaTime;

                // Only the time actually spent moving is subtracted, so waiting for free road does
                // not use up the move duration.
                sec -= (Time.time - oldframeTime - timeWait);
                stimaFrames = actualFrameRate * sec;
                stepVector = (pos - transform.position) / stimaFrames;
                newPos = transform.position + stepVector;
            }
        }

        // Snaps to the exact target to absorb rounding left by the per-frame steps.
        transform.position = pos;

        if (resetIngorgo)
            ingorgo = false;

        if (ultimaManovra)
        {
            inFaseDiManovra = false;
            ingorgo = false;
        }
    }

    /// <summary>
    /// Returns at once if pos is free; otherwise re-checks every 0.5 s. After entroSec it gives up
    /// and clears inFaseDiManovra and ingorgo, so the caller carries on moving anyway.
    /// </summary>
    IEnumerator waitFreeDest(Vector3 pos, float entroSec = 4)
    {
        float startTime = Time.time;
        bool aspetta;
        do
        {
            aspetta = false;

            if (Time.time - startTime > entroSec)
            {
                inFaseDiManovra = false;
                ingorgo = false;
                break;
            }

            if (checkPosForTag(pos, "Vehicle"))
                aspetta = true;

            if (aspetta)
                yield return new WaitForSeconds(.5f);

        } while (aspetta);
    }

    /// <summary>
    /// True as soon as any collider within 3 units of pos, other than this car's own, carries
    /// checkTag.
    /// </summary>
    bool checkPosForTag(Vector3 pos, string checkTag)
    {
        Collider[] hits = Physics.OverlapSphere(pos, 3f);
        foreach (Collider col in hits)
        {
            if (col.gameObject == gameObject)
                continue;

            if (col.tag == checkTag)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Takes a shot from the pool, or does nothing when none is free, and places it at the car plus
    /// offsetShot. The x of the offset is mirrored when facing right, e.g. an offset (2, 3.7, 0)
    /// becomes (-2, 3.7, 0). Speed, arc and angle settings are copied onto its ShotBehaviour before
    /// activation.
    /// </summary>
    private void spawnShot()
    {
        GameObject shot = pool.GetPooledObject("Shot");
        if (shot == null)
            return;

        Vector3 shotPos = transform.position;
        Vector3 offset = offsetShot;
        if (!rivoltoSx)
            offset.x *= -1;
        shotPos += offset;

        shot.transform.localPosition = Vector3.zero;
        shot.transform.position = shotPos;

        ShotBehaviour shotBehaviour = shot.GetComponent<ShotBehaviour>();
        shotBehaviour.mainPlayerContainer = mainPlayerContainer;
        shotBehaviour.vel = shotVel;
        shotBehaviour.isParabolic = parabolicShot;
        shotBehaviour.shotAngleIncrement = shotAngleIncrement;

        // Clears velocity left over from the shot's previous use before it is reactivated.
        shot.GetComponent<Rigidbody>().velocity = Vector3.zero;
        shot.SetActive(true);
    }

    /// <summary>
    /// Restores per-life values from the prefab registered under this car's name, then layers the
    /// sublevel difficulty on top: shot speed is raised by enemyShotsVel and shotFreq is rederived.
    /// It also hides all wreck meshes, clears every state flag and restarts the bobbing coroutine.
    /// </summary>
    private void resetParams()
    {
        CarBehaviour prefab = ObjectPool.shared.resourcesPool[name].gameObject.GetComponent<CarBehaviour>();

        energiaResidua = prefab.energiaResidua;
        shotVel = prefab.shotVel;
        rivoltoSx = prefab.rivoltoSx;

        GetComponent<Rigidbody>().velocity = Vector3.zero;

        if (GameLogicStatic.sublevelParams != null)
        {
            shotVel += GameLogicStatic.sublevelParams.enemyShotsVel;
            shotFreq = 60 / GameLogicStatic.sublevelParams.enemyShotsFreq;
            transform.localScale = Vector3.one;
        }

        //reset delle versioni distrutte
        foreach (Transform t in transform)
            if (t.tag == "Wreck")
                t.GetComponent<MeshRenderer>().enabled = false;

        GetComponent<MeshRenderer>().enabled = true;
        actualWreckIndex = 0;
        inFaseDiDistruzione = false;
        inFaseDiManovra = false;
        ingorgo = false;
        veicoloRibaltato = false;
        ammortizzamento = false;
        // Yaw 0 is the left-facing pose that ribaltato expects when rivoltoSx is true.
        transform.localEulerAngles = Vector3.zero;

        transform.localScale = Vector3.one;

        if (suonoVeicolo != null)
            suonoVeicolo.Play();

        spawnBonus = spawnBonusPrefabOriginalValue;
        spawnPowerup = spawnPowerupPrefabOriginalValue;

        // Restarted on every enable, because deactivating the GameObject stops its running
        // coroutines.
        StartCoroutine(ammortizza());
    }

    /// <summary>
    /// Runs on every activation from the pool; Awake has already run, so the original spawn flags
    /// are available.
    /// </summary>
    public void OnEnable()
    {
        resetParams();
    }

    /// <summary>
    /// When both flags are set, a coin flip clears one of them, so only one kind is tried; that
    /// flag stays cleared until the next resetParams. It then returns if the chosen list is empty,
    /// or if neither flag is set. A random entry's path is cut to its last segment to form the pool
    /// key, e.g. "a/b/Star" becomes "Star".
    /// </summary>
    public void SpawnSomething()
    {
        System.Random rnd = GameLogicStatic.rnd;
        Bonus[] bonuses = currentLevel.sublevels[GameLogicStatic.currentSublevel].bonuses;
        PowerUp[] powerUps = currentLevel.sublevels[GameLogicStatic.currentSublevel].powerUps;

        if (spawnBonus && spawnPowerup)
        {
            int i = rnd.Next(0, 2);
            if (i == 0)
                spawnPowerup = false;
            else
                spawnBonus = false;
        }

        if (spawnBonus)
        {
            if (bonuses == null || bonuses.Length <= 0)
                return;
        }
        else if (spawnPowerup)
        {
            if (powerUps == null || powerUps.Length <= 0)
                return;
        }
        else
            return;

        string bonusToResourcesPath = spawnBonus ? bonuses[rnd.Next(0, bonuses.Length)].path : powerUps[rnd.Next(0, powerUps.Length)].path;
        string bonusName = bonusToResourcesPath.Substring(bonusToResourcesPath.LastIndexOf("/") + 1);

        if (ObjectPool.shared.resourcesPool.ContainsKey(bonusName))
        {
            GameObject res = ObjectPool.shared.GetPooledObject(bonusName);
            if (res == null)
                return;

            // Parented under the scene's /BACKGROUND object, then placed at the car's world
            // position.
            res.transform.parent = GameObject.Find("/BACKGROUND").transform;
            res.transform.localPosition = Vector3.zero;
            res.transform.position = transform.position;
            res.SetActive(true);

            if (spawnBonus)
            {
                BonusBehaviour b = res.GetComponent<BonusBehaviour>();
                b.SpostaSuStrada(false);
            }
            else
            {
                PowerupBehaviour b = res.GetComponent<PowerupBehaviour>();
                b.SpostaSuStrada(false);
            }
        }
        else
        {
            Debug.LogError("createBonus/Powerup error: la risorsa '" + bonusName + "' non èpresente nel dizionario resourcesPool.");
            return;
        }
    }

    /// <summary>
    /// Order matters: bail out while a manoeuvre or destruction runs, despawn beyond 35 units from
    /// the player, act on an overturn detected in the previous step, re-test the overturn, then
    /// move, start destruction or shoot.
    /// </summary>
    void FixedUpdate()
    {
        if (inFaseDiDistruzione || inFaseDiManovra)
            return;

        if (Vector3.Distance(mainPlayerContainer.transform.position, transform.position) > 35f)
        {
            gameObject.SetActive(false);
            return;
        }

        // This is the value stored in the previous step, so an overturned car explodes one physics
        // step after it is detected.
        if (veicoloRibaltato)
        {
            playExplosion(true);
            StartCoroutine(destroyCar(.5f));
            return;
        }

        veicoloRibaltato = ribaltato();

        if (energiaResidua > 0)
        {
            if (!veicoloRibaltato && !ingorgo)
            {
                Vector3 posizioneVeicolo = transform.position;

                if (!seguePlayer)
                {
                    posizioneVeicolo.x -= vel * Time.fixedDeltaTime;
                    transform.position = posizioneVeicolo;
                }
                else
                {
                    // +1 when the player is to the right, -1 when to the left; a facing change
                    // triggers a 180-degree turn.
                    float direzione = Mathf.Sign(mainPlayerContainer.transform.position.x - transform.position.x);

                    if (direzione > 0 && rivoltoSx)
                    {
                        rivoltoSx = false;
                        StartCoroutine(ruota180());
                    }
                    else if (direzione < 0 && !rivoltoSx)
                    {
                        rivoltoSx = true;
                        StartCoroutine(ruota180());
                    }

                    // Holds the car near distDaTenere from the player. With a value of 14, a car
                    // 20 units away closes in and one 10 units away backs off.
                    if (Vector3.Distance(transform.position, mainPlayerContainer.transform.position) > distDaTenere)
                        posizioneVeicolo.x += direzione * vel * Time.fixedDeltaTime;
                    else
                        posizioneVeicolo.x -= direzione * vel * Time.fixedDeltaTime;

                    // Pulls the car back toward its lane depth; when exactly on it, the car still
                    // moves toward -z, so it jitters around originalZ by one step.
                    if (transform.position.z < originalZ)
                        posizioneVeicolo.z += vel * Time.fixedDeltaTime;
                    else
                        posizioneVeicolo.z -= vel * Time.fixedDeltaTime;

                    // The ray points backward along -z from a point offset 2 units behind and 1
                    // up, so the car pulls out to overtake only when that side is clear.
                    transform.position = posizioneVeicolo;
                }
            }
            else if (!veicoloRibaltato && !hitVehicleInDir(Vector3.back, new Vector3(0f, 1f, -2f)))
                StartCoroutine(sorpasso());
        }
        else if (energiaResidua != -1000)
        {
            energiaResidua = -1000;
            playExplosion();
            StartCoroutine(destroyCar(1f));

            if (gameObject.name.StartsWith("Gondol"))
                GameLogicStatic.playerData.addToAchievement(PlayerData.achievementType.gondoleta, true);
            else if (gameObject.name.StartsWith("BusLond"))
                GameLogicStatic.playerData.addToAchievement(PlayerData.achievementType.IloveLondon, true);

            GameLogicStatic.playerData.addToAchievement(PlayerData.achievementType.trafficoLimitato, false);
        }

        // shotLastRespawnTime is not reset in resetParams, so the shot timer carries over across
        // pooled reuses.
        if (canShoot)
        {
            float timer = Time.time;
            if (timer - shotLastRespawnTime > shotFreq) 
            {
                shotLastRespawnTime = timer;
                spawnShot();
            }
        }
    }

    /// <summary>
    /// Unity's eulerAngles lie in 0..360, so the negative ranges never match. A car counts as
    /// upright when pitch and roll are within 20 degrees of 0 and yaw is within 20 degrees of its
    /// facing (0 for left, 180 for right). If only the yaw is off, it starts a correction and still
    /// reports upright; any other tilt reports overturned. During a manoeuvre it always reports
    /// upright.
    /// </summary>
    bool ribaltato()
    {
        if (inFaseDiManovra)
            return false;

        Vector3 angoli = transform.eulerAngles;

        bool x = (angoli.x > -20 && angoli.x < 20) || (angoli.x > 340 && angoli.x < 360);
        bool yl = (angoli.y > -20 && angoli.y < 20) || (angoli.y > 340 && angoli.y < 360);
        bool yr = (angoli.y > 160 && angoli.y < 200) || (angoli.y > -200 && angoli.y < -160);
        bool z = (angoli.z > -20 && angoli.z < 20) || (angoli.z > 340 && angoli.z < 360);

        bool y;
        if (rivoltoSx)
            y = yl;
        else
            y = yr;


        if (x && y && z)
            return false;
        else if (x && !y && z)
        {
            float gradiDaRuotare;
            // Offset from the facing, e.g. facing right at y = 170 gives -10, so the car turns
            // +10.
            float scarto = rivoltoSx ? angoli.y : angoli.y - 180;

            // Picks the shorter way back to the facing (0 left, 180 right): e.g. y=350 facing left
            // gives +10 rather than -350.
            if (Mathf.Abs(360 - scarto) < Mathf.Abs(scarto))
                gradiDaRuotare = 360 - scarto;
            else
                gradiDaRuotare = -scarto;

            // The correction is skipped if another manoeuvre already holds inFaseDiManovra.
            StartCoroutine(correggiRotazioneSuY(gradiDaRuotare));
            return false;
        }
        else
            return true;
    }

    IEnumerator ruota180(float sec = 1f)
    {
        inFaseDiManovra = true;
        yield return StartCoroutine(GameLogicStatic.turnOnSpot(gameObject, 180f, sec, 0f, true));
        inFaseDiManovra = false;
    }

    IEnumerator correggiRotazioneSuY(float angolo)
    {
        if (!inFaseDiManovra)
        {
            inFaseDiManovra = true;
            yield return StartCoroutine(GameLogicStatic.turnOnSpot(gameObject, angolo, 0.25f));
            inFaseDiManovra = false;
        }
    }

    /// <summary>
    /// Toggles the car down and up by vertStep on alternate ticks, e.g. with 0.1 it goes -0.1 then
    /// +0.1, so its height returns every two ticks. While ingorgo is set the position is rewritten
    /// unchanged, and the loop ends once energy reaches zero.
    /// </summary>
    IEnumerator ammortizza()
    {
        while (energiaResidua > 0)
        {
            Vector3 tempVec = transform.position;

            if (!ingorgo)
            {
                ammortizzamento = !ammortizzamento;
                float tempY = tempVec.y;
                float tempAmortizzamento = ammortizzamento ? vertStep : -vertStep;
                tempVec.y = tempY - tempAmortizzamento;
            }

            transform.position = tempVec;

            yield return new WaitForSeconds(secBetweenVertSteps);
        }
    }

    private void playExplosion(bool ribaltato = false)
    {
        if (!ribaltato && explosionFX != null)
            StartCoroutine(playExplosionEverySec(2f));
        else if (ribaltato && ribaltatoFX != null)
            StartCoroutine(playExplosionEverySec(2f, ribaltato: true));
    }

    /// <summary>
    /// Spawns a fresh effect instance every sec seconds with no end condition; it stops only when
    /// scaleDownAndDestroyCar deactivates the GameObject, which halts its coroutines.
    /// </summary>
    IEnumerator playExplosionEverySec(float sec, bool ribaltato = false)
    {
        GameObject FXres = ribaltato ? ribaltatoFX : explosionFX;
        Vector3 offsetVec = ribaltato ? new Vector3(0f, 1f, -3.5f) : new Vector3(0f, 1f, -2.5f);
        while (true)
        {
            GameObject newObj = Instantiate(FXres, transform.position + offsetVec, Quaternion.Euler(90, 0, 0)) as GameObject;
            yield return new WaitForSeconds(sec);
        }
    }

    /// <summary>
    /// Sets the flag before waiting, so FixedUpdate stops moving the car during the delay; the
    /// second playExplosion adds a further looping effect.
    /// </summary>
    IEnumerator destroyCar(float sec)
    {
        inFaseDiDistruzione = true;

        yield return new WaitForSeconds(sec);

        playExplosion();
        StartCoroutine(scaleDownAndDestroyCar());

        if (currentLevel.sublevels[GameLogicStatic.currentSublevel].vehiclesSpawnObjects)
            SpawnSomething();
    }

    /// <summary>
    /// Divides the scale by 1.1 every 0.025 s until x is 0.1 or less: from 1 that takes 25 steps,
    /// about 0.63 s. The car is then moved far away and deactivated 0.1 s later, returning it to
    /// the pool.
    /// </summary>
    IEnumerator scaleDownAndDestroyCar()
    {
        while (transform.localScale.x > 0.1f)
        {
            transform.localScale /= 1.1f;
            yield return new WaitForSeconds(0.025f);
        }

        gameObject.transform.position = new Vector3(-1000, -1000, -1000);
        yield return new WaitForSeconds(0.1f);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Each Punch or Punch2 contact costs one energy. Points are awarded only while energy remains,
    /// and the engine sound stops on the fatal hit. Each hit hides the previous wreck mesh and
    /// shows the next one, staying on the last: with 2 wrecks, hits show wreck 1, then wreck 2,
    /// then wreck 2 again.
    /// </summary>
    void OnCollisionEnter(Collision collisionObject)
    {
        Collider col = collisionObject.collider;

        if (col.CompareTag("Punch") || col.CompareTag("Punch2"))
        {
            energiaResidua--;

            if (energiaResidua > 0)
            {
                GameLogicStatic.points += 10;
                GameLogicStatic.currentGameLogic.UpdatePlayerPointsUI();
            }
            else if (suonoVeicolo != null)
                suonoVeicolo.Stop();

            if (destroyedVehicleTransform != null && destroyedVehicleTransform.Length > 0)
            {
                if (actualWreckIndex > 0)
                    destroyedVehicleTransform[actualWreckIndex - 1].GetComponent<MeshRenderer>().enabled = false;
                destroyedVehicleTransform[actualWreckIndex++].GetComponent<MeshRenderer>().enabled = true;

                if (actualWreckIndex >= destroyedVehicleTransform.Length)
                    actualWreckIndex--;

                GetComponent<MeshRenderer>().enabled = false;
            }

            string path = "Effect/Glow";

            GameObject newObj = Instantiate(
                ObjectPool.shared.resourcesPool["Glow"].gameObject, 
                new Vector3(col.transform.position.x, col.transform.position.y, col.transform.position.z - 7), 
                new Quaternion(0, 0, 0, 0)) as GameObject;

            newObj.transform.eulerAngles = Vector3.zero;
        }

        // A vehicle touching this one on its left blocks forward movement until OnCollisionExit
        // clears ingorgo.
        if (col.transform.CompareTag("Vehicle"))
        {
            if (col.transform.position.x < transform.position.x)
                ingorgo = true;
        }
    }

    void OnCollisionExit(Collision collisionObject)
    {
        Collider col = collisionObject.collider;

        if (col != null && col.transform.CompareTag("Vehicle"))
        {
            if (col.transform.position.x < transform.position.x)
                ingorgo = false;
        }

    }
}
