/*
 * Drives the player character each frame: it reads keyboard or touch input into a control struct,
 * then acts on a status (ground, air, or hanging on a building's left, front or right face) to
 * move a container transform and set Animator parameters. Animator state hashes, playerStatus,
 * newTranslation and the inRotazione flag are shared by all handlers. Turn and orbit coroutines
 * take inRotazione as a lock, and any of them started while another holds it waits until it is
 * released. Collision and trigger callbacks change status, energy, speed and the near-grab flags
 * that the frame handlers read. Stats, pause and message-box panels take over Update through flags
 * while Time.timeScale is frozen, and Start must run first because it resolves every scene object
 * the other methods use.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlayerControl : MonoBehaviour
{
  /// <summary>
  /// Hashes of full "Base Layer.&lt;state&gt;" paths, compared with AnimatorStateInfo.nameHash of
  /// layer 0 to tell which animation state is playing. They are static, so each hash is computed
  /// once for the class and not once per instance.
  /// </summary>
  static int idleState = Animator.StringToHash ("Base Layer.idle");
  static int idle2State = Animator.StringToHash ("Base Layer.idle2");
  static int idleGrattaTestaState = Animator.StringToHash ("Base Layer.idleGrattaTesta");
  static int idleRuggitoState = Animator.StringToHash ("Base Layer.idleRuggito");
  static int sleepState = Animator.StringToHash ("Base Layer.sleep");
  static int walkState = Animator.StringToHash ("Base Layer.WalkForward");
  static int idleAggrLatState = Animator.StringToHash ("Base Layer.idleAggrLat");
  static int idleAggrIntState = Animator.StringToHash ("Base Layer.idleAggrInt");
  static int climbVertDaLatState = Animator.StringToHash ("Base Layer.climbVertDaLat");
  static int daLateraleAinternoState = Animator.StringToHash ("Base Layer.daLateraleAinterno");
  static int turnOnSpotState = Animator.StringToHash ("Base Layer.TurnOnSpot");
  static int jumpState = Animator.StringToHash ("Base Layer.jump");
  static int punchDownState = Animator.StringToHash ("Base Layer.punchDown");
  static int pugnoFrontaleState = Animator.StringToHash ("Base Layer.pugnoFrontale");
  static int aggrLatState = Animator.StringToHash ("Base Layer.aggrLat");
  static int aggrIntState = Animator.StringToHash ("Base Layer.aggrInt");
  static int pugnoLatAppesoState = Animator.StringToHash ("Base Layer.pugnoLatAppeso");
  static int pugnoSopraAggrIntState = Animator.StringToHash ("Base Layer.pugnoSopraAggrInt");
  static int pugnoSXlatAppesoState = Animator.StringToHash ("Base Layer.pugnoSXlatAppeso");
  static int punchCntrState = Animator.StringToHash ("Base Layer.punchCntr");
  static int manataState = Animator.StringToHash ("Base Layer.manata");
  static int climbHorzIntState = Animator.StringToHash ("Base Layer.climbHorzInt");
  static int climbVertIntState = Animator.StringToHash ("Base Layer.climbVertInt");
  static int crouchState = Animator.StringToHash ("Base Layer.crouch");
  static int crouchIdleState = Animator.StringToHash ("Base Layer.crouchIdle");
  static int slideFromPalaceLatState = Animator.StringToHash ("Base Layer.slideFromPalaceLat");
  static int slideFromPalaceLatLOOPstate = Animator.StringToHash ("Base Layer.slideFromPalaceLatLOOP");
  static int slideFromPalaceIntState = Animator.StringToHash ("Base Layer.slideFromPalaceInt");
  static int slideFromPalaceIntLOOPstate = Animator.StringToHash ("Base Layer.slideFromPalaceIntLOOP");
  static int jumpB2Bstate = Animator.StringToHash ("Base Layer.jumpB2B");
  static int fallFromBuildingLOOPstate = Animator.StringToHash ("Base Layer.fallFromBuildingLOOP");
  /// <summary>
  /// This is a state hash like the others despite the missing suffix; onAggrLat and onAggrInt
  /// compare the current state against it and clear the matching Animator bool.
  /// </summary>
  static int cadiDaPalazzoDistrutto = Animator.StringToHash ("Base Layer.cadiDaPalazzoDistrutto");

  /// <summary>
  /// Set to playerMaxEnergy in Start. increasePlayerEnergy and decreasePlayerEnergy keep it within
  /// 0 to playerMaxEnergy and refresh the energy bar after each change.
  /// </summary>
  public float playerCurrentEnergy;
  public int playerMaxEnergy = 10;
  /// <summary>
  /// Speed in units per second. The status handlers write it into newTranslation and Update
  /// multiplies by Time.deltaTime. It is halved while touching a StreetObject and rescaled by speed
  /// effects through fattoreMoltiplicativoVelocità.
  /// </summary>
  public float playerVel = 10.0f; // velocità del pg
  /// <summary>
  /// Multipliers handed to fattoreMoltiplicativoVelocità by the speed-up and slow-down coroutines.
  /// Start replaces a speed-up factor of 0 with 1.
  /// </summary>
  public float fattoreAumentoVelocità = 1.8f;
  public float fattoreDiminuzVelocità = 0.6f;
  /// <summary>
  /// originalPlayerVel is the base speed captured in Start, and every scaling starts from it, so
  /// effects never compound. savedPlayerVel is the currently scaled speed that OnCollisionExit
  /// restores after a StreetObject has halved playerVel.
  /// </summary>
  float originalPlayerVel;
  float savedPlayerVel;
  /// <summary>
  /// Length of the downward ground ray in isOnGround and of the Limit rays in hitLimitTo.
  /// </summary>
  public float raycastDist = 4.0f;
  /// <summary>
  /// Facing flag. It picks the model yaw (90 right, 270 left) and the container's z scale (1 or -1)
  /// in the ground and side-hanging handlers, and the sign of several turns.
  /// </summary>
  public bool rivoltoAdestra = true;
  /// <summary>
  /// Per-frame displacement. The gameplay branch of Update zeroes it, the status handler fills it
  /// with a velocity, then it is scaled by deltaTime and applied. The Limit collision callbacks
  /// also add to it and apply it directly.
  /// </summary>
  Vector3 newTranslation = new Vector3 (0, 0, 0);
  GameObject mainCamera, koala_animations_DEF;
  /// <summary>
  /// Both are captured once in Start. originalPlayerPos.z is the street depth the container is
  /// eased back to whenever the player leaves a building or drifts off it on the ground.
  /// </summary>
  Vector3 originalCameraPos, originalPlayerPos;
  Transform mainPlayerContainer, rootTransform, transformToFollowForShield;
  GameObject mainPlayer;
  private GameLogic gameLogic;
  GameLogic glogic;
  gameControlStruct gameControl;
  UIspriteStruct spriteRendererUI;
  /// <summary>
  /// Divisor for turn and move durations, so motions finish sooner when sped up; with a factor of
  /// 1.8 a 0.2 s turn takes about 0.11 s. It is 1 until fattoreMoltiplicativoVelocità runs.
  /// </summary>
  float currentFattoreAumentoVelocità = 1; 
  /// <summary>
  /// controlliAttivi gates reading movement input. salto and finePreSalto follow a jump from its
  /// trigger to its landing. inRotazione is the lock held by turn and orbit coroutines. The
  /// vicinoAggancio flags are set by grab trigger volumes, tPressed latches the test key and
  /// pauseTouch arms a touch pause.
  /// </summary>
  bool controlliAttivi = true, gameOver = false, salto = false, finePreSalto = false, inRotazione = false, vicinoAggancioSX = false, vicinoAggancioDX = false, vicinoAggancioInt = false, tPressed = false, pauseTouch = false;
  /// <summary>
  /// Panel modes checked by Update in this order: stats, then pause, then message box. They are
  /// public so other objects can set them when a panel opens.
  /// </summary>
  public bool StatsPanelControls = false, PausePanelControls = false, MsgBoxControls = false;
  /// <summary>
  /// scudoAttivo makes decreasePlayerEnergy do nothing. martelloAttivo swaps side and neutral
  /// ground punches for the hammer trigger.
  /// </summary>
  bool scudoAttivo = false, martelloAttivo = false;
  enum axis { x, y, z };
  enum direction { up, down, left, right };
  /// <summary>
  /// Building the player can grab: the first child of the grandparent of the last colliderAggr
  /// trigger entered. Its Building component's height limits climbing.
  /// </summary>
  Transform palazzoAgganciabile;
  Animator anim;
  Animation cameraAnimation, animCollider, playerColliderJumpAnimation;
  bool isMobile;
  CapsuleCollider capsuleCollider;
  GameObject frecceUI, fire1UI, fire2UI, asciaUI, martelloUI, pausaUI, nextLevelUI, playAgainUI, fbUI, backToMenuUI;
  /// <summary>
  /// White at 25% alpha, used to dim the arrow sprites not being pressed.
  /// </summary>
  Color semiTrasparente = new Color(1, 1, 1, 0.25F);
  /// <summary>
  /// The declaration order matters: OnCollisionEnter treats any status between aggr_sx and aggr_dx
  /// as hanging, which relies on the three hanging values being consecutive.
  /// </summary>
  enum status { on_ground, on_air, aggr_sx, aggr_int, aggr_dx };
  /// <summary>
  /// Starts in the air because playerFallingFromAbove drops the player in from above; the landing
  /// collision switches it to on_ground.
  /// </summary>
  status playerStatus = status.on_air;
  Material koalaNormalMat, koalaElectrifiedMat;
  /// <summary>
  /// Renderers whose material alternates during an electric shock. Start fills the list from the
  /// children of "CH_RIG:Geometry", leaving out the eye meshes and the effect object.
  /// </summary>
  List<Transform> daCambiarePerScossa;
  GameObject scossaEffect;
  /// <summary>
  /// Set by reverseControls and cleared when its timer ends; getControl negates the matching axis
  /// while they are true.
  /// </summary>
  bool reversedHorzControls, reversedVertControls;
  private Dictionary<string, AudioSource> suoni;
  ColliderTriggerBehaviour colliderBehaviour;
  /// <summary>
  /// HUD button sprites keyed by sprite name. updateHUDcontrols looks up names such as "jump" and
  /// "jumpHover", so every base name it uses needs a "Hover" twin or the lookup throws
  /// KeyNotFoundException.
  /// </summary>
  Dictionary<string, Sprite> dizBottoni;
  /// <summary>
  /// While this tutorial popup renderer is enabled, Update refuses to open the pause panel.
  /// </summary>
  SpriteRenderer tutPopupSpriteRenderer;
  #region ciclo di vita del player

  /// <summary>
  /// Unity calls this when the application is paused or resumed; both cases clear the device cache
  /// held by GameLogicStatic.
  /// </summary>
  void OnApplicationPause(bool pauseStatus)
  {
    UnityEngine.Debug.Log("OnApplicationPause da player");
    GameLogicStatic.clearDeviceCache();
  }

  /// <summary>
  /// Builds a clip-name-to-source map from the "sound" object. Add throws if two sources share a
  /// clip name, and a source without a clip throws on sound.clip.name. Start takes its map from
  /// GameLogic instead.
  /// </summary>
  private void initSounds (out Dictionary<string, AudioSource> suoni) {
    suoni = new Dictionary <string, AudioSource> ();
    AudioSource[] soundList = GameObject.Find ("sound").GetComponents <AudioSource> ();
    foreach (AudioSource sound in soundList) {
      suoni.Add (sound.clip.name, sound);
    }
  }

  /// <summary>
  /// Returns a multi-line text of the movement flags, energy and points, followed by every
  /// achievement entry separated by spaces.
  /// </summary>
  public string getDebugData () {
    string debugData = "playerStatus: " + playerStatus +
      "\nrivolto a destra: " +  rivoltoAdestra +
      "\nsalto: " + salto +
      "\nfinePreSalto: " + finePreSalto +
      "\nvicinoAggancioSX: " + vicinoAggancioSX +
      "\nvicinoAggancioInt: " + vicinoAggancioInt +
      "\nvicinoAggancioDX: " + vicinoAggancioDX +
      "\nplayerCurrentEnergy: " + playerCurrentEnergy +
      "\npunti: " + GameLogicStatic.points + "\n";
    debugData += "achievements: ";
    for (int i = 0; i < GameLogicStatic.playerData.achievement.Length; i++) {
      debugData += GameLogicStatic.playerData.achievement[i] + " ";
    }
    return debugData;
  }

  /// <summary>
  /// Inverts one or both input axes for sec seconds. Each call starts its own timer, and the first
  /// timer to expire clears both flags and stops the sound.
  /// </summary>
  public void reverseControls (float sec, bool horz = true, bool vert = true)
  {
    reversedHorzControls = horz;
    reversedVertControls = vert;
    StartCoroutine (resetControlsAfter (sec));
  }

  /// <summary>
  /// Loops the camera sway clip and the "ubriaco" sound for the whole duration. It then sets
  /// wrapMode back to Once, stops the sound and restores normal controls.
  /// </summary>
  private IEnumerator resetControlsAfter (float sec)
  {
    cameraAnimation.wrapMode = WrapMode.Loop;
    cameraAnimation.Play ("cameraUbriaca");
    suoni ["ubriaco"].Play ();
    yield return new WaitForSeconds (sec);
    cameraAnimation.wrapMode = WrapMode.Once;
    suoni ["ubriaco"].Stop ();
    reversedHorzControls = false;
    reversedVertControls = false;
  }

  /// <summary>
  /// Turning on while already on is ignored, so the running timer is not restarted. Passing false
  /// clears the flag at once, but a running display coroutine still finishes and clears it again
  /// later.
  /// </summary>
  public void attivaScudo (bool daAttivare)
  {
    if (scudoAttivo && daAttivare) {
      return;
    }
    scudoAttivo = daAttivare;
    if (daAttivare) {
      // The shield lasts 10 s, of which 7 s are steady and 3 s are blinking, following the timing
      // of mostraScudoSuPlayerPerTotSecondi.
      StartCoroutine (mostraScudoSuPlayerPerTotSecondi (10f));
    }
  }

  /// <summary>
  /// Total shield time is sec: steady for sec - 3 seconds, then blinking for the last 3. Nothing is
  /// shown if the pool returns no object, but the shield still lasts sec.
  /// </summary>
  private IEnumerator mostraScudoSuPlayerPerTotSecondi (float sec)
  {
    GameObject scudoObj = ObjectPool.shared.GetPooledObject ("Scudo_Caramella_Girandola");
    if (scudoObj != null) {
      AudioSource scudoSound = glogic.PlaySound ("effettoScudoOn", 0f, true);
      // The position is zeroed locally first and then set to the player's world position;
      // MySmoothFollow then keeps the object trailing the transform tagged FollowForShield.
      scudoObj.transform.localPosition = Vector3.zero;
      scudoObj.transform.position = transform.position;
      scudoObj.GetComponent <MySmoothFollow> ().target = transformToFollowForShield;
      scudoObj.SetActive (true);
      yield return new WaitForSeconds (sec - 3f);
      // Blinking runs as a separate coroutine while this one waits the same 3 s, so the object is
      // hidden at the end whatever scale the blink left it with.
      StartCoroutine (lampeggiaObj (scudoObj, 10, 3f));
      yield return new WaitForSeconds (3f);
      if (scudoSound) {
        scudoSound.Stop ();
      }
      scudoObj.SetActive (false);
    } else {
      yield return new WaitForSeconds (sec);
    }
    scudoAttivo = false;
  }

  public void increasePlayerEnergy (float amount)
  {
    // Adds and then clamps; with a maximum of 10, 9.5 + 1 gives 10.
    playerCurrentEnergy += amount;
    if (playerCurrentEnergy > playerMaxEnergy) {
      playerCurrentEnergy = playerMaxEnergy;
    }
    GameLogicStatic.currentGameLogic.UpdatePlayerEnergyBar ();
  }

  public void decreasePlayerEnergy (float amount, string sfxName = "oi")
  {
    // While shielded, nothing happens at all: no damage, no bar refresh and no hurt sound.
    if (!scudoAttivo) {
      playerCurrentEnergy -= amount;
      // Clamped at zero; 2 - 4 gives 0. The energy bar and the sfxName sound follow each hit.
      if (playerCurrentEnergy < 0) {
        playerCurrentEnergy = 0;
      }
      GameLogicStatic.currentGameLogic.UpdatePlayerEnergyBar ();
      GameLogicStatic.currentGameLogic.PlaySound (sfxName, 0f, false);
    }
  }

  /// <summary>
  /// Alternates the object's scale between its original value and zero every 1/nVolteAlSecondo
  /// seconds. At 10 per second for 3 s that is 30 toggles of 0.1 s, and the first toggle hides the
  /// object.
  /// </summary>
  private IEnumerator lampeggiaObj (GameObject obj, int nVolteAlSecondo, float sec)
  {
    float durataSingoloLampeggio = 1.0f / nVolteAlSecondo;
    bool attivo = true;
    Vector3 originalScale = obj.transform.localScale;
    while (sec > 0.0f && obj != null) {
      attivo = !attivo;
      obj.transform.localScale = attivo ? originalScale : Vector3.zero;
      yield return new WaitForSeconds (durataSingoloLampeggio);
      sec -= durataSingoloLampeggio;
    }
    // Restores the original scale after the loop so the object ends visible whatever the last
    // toggle was.
    obj.transform.localScale = originalScale;
  }

  /// <summary>
  /// Resolves scene objects, HUD renderers, sprites, materials and sounds that every other method
  /// uses, then starts the state-polling and entry coroutines. Unity runs it before the first
  /// Update.
  /// </summary>
  void Start ()
  {
    mainCamera = GameObject.Find ("MainCamera");
    mainPlayerContainer = transform;
    gameLogic = GameLogicStatic.currentGameLogic;
    koala_animations_DEF = GameObject.FindGameObjectWithTag ("Player");
    string cityName = gameLogic.GetCurrentCityName ();
    if (cityName != "TUTORIAL") { // so, we're in a normal city, not in the tutorial
      gameLogic.MsgBoxUI.cityName.GetComponent <TextMesh> ().text = cityName;
      // The target time for three stars is formatted as m : ss; for 125 s that is 2 : 05. It
      // replaces "#" in the translated text, the result is wrapped at 30, and attivaMsgBox freezes
      // the game before play starts.
      int secFor3stars = gameLogic.zc.zones [GameLogicStatic.currentZone].levels [GameLogicStatic.currentLevel].secFor3stars;
      int minForSec = secFor3stars / 60;
      string min = minForSec.ToString ();
      int sec = secFor3stars % 60;
      string secString = sec.ToString ("D2");
      attivaMsgBox(GameLogicStatic.wrapString(GameLogicStatic.getTranslation ("UI", "perOttenere3stelle", string.Empty).Replace("#", min + " : " + secString),30));
    }
    GameLogicStatic.mainPlayerContainer = transform;
    colliderBehaviour = GetComponent <ColliderTriggerBehaviour> ();
    // The shield object follows this tagged transform rather than the player root.
    transformToFollowForShield = GameObject.FindWithTag ("FollowForShield").transform;
    tutPopupSpriteRenderer = GameObject.Find ("/DISPLAY/MainCameraParent/MainCamera/HUD/noFix/tutorial").GetComponent<SpriteRenderer> ();

    playerCurrentEnergy = playerMaxEnergy;
    frecceUI = GameObject.Find ("cursori");
    fire1UI = GameObject.Find ("fire1");
    fire2UI = GameObject.Find ("fire2");
    pausaUI = GameObject.Find ("pausa");
    asciaUI = GameObject.Find ("powerupAscia");
    martelloUI = GameObject.Find ("powerupMartello");
    playAgainUI = GameObject.Find ("playAgainBtn");
    nextLevelUI = GameObject.Find ("nextLevelBtn");
    backToMenuUI = GameObject.Find ("backToMenuBtn");
    fbUI = GameObject.Find ("fbShareBtn");
    glogic = GameObject.Find ("gameLogic").GetComponent<GameLogic> ();
    if (glogic == null) {
      Debug.LogError ("PlayerControl: glogic è NULL !!"); 
    }
    // Fallbacks when the scene has no object with these names: the buttons are taken from
    // GameLogic's UI struct instead.
    if (asciaUI == null) {
      asciaUI = glogic.UI.axeButton;
    }
    if (martelloUI == null) {
      martelloUI = glogic.UI.hammerButton;
    }
    // All sprites in this Resources sheet are keyed by name; Add throws if two sprites share a
    // name.
    Sprite[] elementiBottone = Resources.LoadAll<Sprite> ("UIElements/bottoniHUD");
    dizBottoni = new Dictionary<string, Sprite> ();
    foreach (var elemento in elementiBottone) {
      dizBottoni.Add (elemento.name, elemento);
    }
    // assegnazione sprites frecce direzionali e spostamenti
    GameLogic.UIstruct UItmp = GameLogicStatic.currentGameLogic.UI; // risparmio una chiamata a getter qui 
    spriteRendererUI.left = UItmp.leftButton.GetComponent <SpriteRenderer> ();
    spriteRendererUI.right = UItmp.rightButton.GetComponent <SpriteRenderer> ();
    spriteRendererUI.up = UItmp.upButton.GetComponent <SpriteRenderer> ();
    spriteRendererUI.down = UItmp.downButton.GetComponent <SpriteRenderer> ();
    spriteRendererUI.fire1 = UItmp.fire1Button.GetComponent <SpriteRenderer> ();
    spriteRendererUI.fire2 = UItmp.fire2Button.GetComponent <SpriteRenderer> ();
    spriteRendererUI.pause = UItmp.pauseButton.GetComponent <SpriteRenderer> ();
    // fine assegnazione 
    if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
      isMobile = true;
    }
    // memorizzo il player da animare
    Transform[] childrenList = GetComponentsInChildren <Transform> ();
    foreach (Transform child in childrenList) {
      if (child.tag == "Player") {
        mainPlayer = child.gameObject;
        break;
      }
    }
    originalCameraPos = mainCamera.transform.position;
    originalPlayerPos = mainPlayerContainer.position;
    // Analog dead zone used by every direction test: a horizontal value of -0.3 is not treated as
    // left, while -0.6 is.
    gameControl.threshold = 0.5f;
    originalPlayerVel = savedPlayerVel = playerVel;
    anim = mainPlayer.GetComponent <Animator> ();
    cameraAnimation = mainCamera.transform.parent.GetComponent <Animation> ();
    animCollider = GetComponentInChildren <Animation> ();
    capsuleCollider = mainPlayer.GetComponent <CapsuleCollider> ();

    // de electrification
    koalaNormalMat = Resources.Load <Material> ("Character/Materials/koala_");
    koalaElectrifiedMat = Resources.Load <Material> ("Character/Materials/koala_Electrified");
    daCambiarePerScossa = new List <Transform> ();
    // Only direct children named "CH_RIG:Geometry" are searched. Under it, a child whose name
    // starts with "Sco" becomes the shock effect, eye meshes are skipped, and every other child
    // gets its material swapped during a shock.
    foreach (Transform child in mainPlayer.transform) {
      if (child.name == "CH_RIG:Geometry") {
        foreach (Transform subchild in child) {
          if (subchild.name.StartsWith ("Sco")) {
            scossaEffect = subchild.gameObject;
          } else if (!subchild.name.StartsWith ("CH_RIG:CH_COMPLETO_EYE")) {
            daCambiarePerScossa.Add (subchild);
          }
        }
      }
    }
    // Hidden until scossaElettrica shows it; this line throws if no "Sco" child was found.
    scossaEffect.SetActive (false);
    // fine de electrification 
    suoni = GameLogicStatic.currentGameLogic.GetSoundsDictionary ();
    if (fattoreAumentoVelocità == 0) {
      fattoreAumentoVelocità = 1.0f;
    }
    // checkStateForEvents polls for the whole life of the object. playerFallingFromAbove plays the
    // entry sequence with the controls off.
    StartCoroutine (checkStateForEvents ());
    StartCoroutine (playerFallingFromAbove ());
  }

  /// <summary>
  /// Entry sequence: camera following and controls are turned off, the container is lifted 25 units
  /// and moved down to y 6.5, then the landing animation, camera shake and impact sound play before
  /// control is returned and the basic-controls tutorial is queued.
  /// </summary>
  IEnumerator playerFallingFromAbove () {
    MySmoothFollow cameraScript = mainCamera.transform.parent.GetComponent <MySmoothFollow> ();
    cameraScript.enabled = false;
    controlliAttivi = false;
    mainPlayerContainer.transform.Translate(0, 25, 0);
    Vector3 targetPos = mainPlayerContainer.position;
    targetPos.y = 6.5f;
    // Yielding on the nested coroutine holds the rest of the sequence until the move has finished.
    yield return StartCoroutine (GameLogicStatic.move (mainPlayerContainer.gameObject, targetPos, 0.25f, 0.5f));
    anim.SetTrigger ("aTerraDopoEntrataTrigger");
    cameraAnimation.Play ("cameraTerremotoAnimation");
    GameLogicStatic.currentGameLogic.PlaySound ("explosionBigPunch", 0f, false);
    controlliAttivi = true;
    cameraScript.enabled = true;
    StartCoroutine (GameLogicStatic.ShowTutorial (PlayerData.tutorialType.comandiBase, 2f));
  }

  // GAME_OVER GAME_OVER 
  IEnumerator rotazioniCompleteKoalaPerSec (float sec, int numRotazComplete) {
    float step = sec / numRotazComplete;
    while (numRotazComplete-- > 0) { 
      yield return StartCoroutine (turnOnSpot (360f, step, 0));
    }
  }

  /// <summary>
  /// Game-over sequence: controls off, speed 1.5, detach from any building and wait until the
  /// container is at ground height. It then snaps to y 6.3, stops the body, plays the sound,
  /// releases the camera, zooms, spins four times in 2 s and walks 40 units to the right.
  /// </summary>
  public IEnumerator AnimazioneGameOver ()
  {
    AttivaControlli (false);
    fattoreMoltiplicativoVelocità (1.5f);
    if (playerStatus != status.on_air && playerStatus != status.on_ground) {
      sganciaDaPalazzo ();
      // Detaching while hanging leaves gravity on, and making the body non-kinematic lets it fall
      // until the loop below sees y at or below 6.3.
      GetComponent <Rigidbody>().isKinematic = false;
    }
    while (mainPlayerContainer.transform.position.y > 6.3f) {
      yield return new WaitForEndOfFrame ();
    }
    mainPlayerContainer.transform.position = new Vector3 (mainPlayerContainer.transform.position.x, 6.3f, mainPlayerContainer.transform.position.z); // per evitare oscillazioni
    GetComponent <Rigidbody>().isKinematic = true;
    gameOver = true;
    suoni ["gameover"].Play ();
    GameLogicStatic.currentGameLogic.GetCameraScript ().target = null;
    StartCoroutine (GameLogicStatic.zoom (mainPlayerContainer.gameObject, 0.4f, 2f));
    yield return StartCoroutine (rotazioniCompleteKoalaPerSec (2f, 4));
    anim.SetBool ("walkForward", true);
    anim.CrossFade (walkState, 0);
    mainPlayer.transform.eulerAngles = new Vector3 (0, 90, 0);
    StartCoroutine (GameLogicStatic.move (mainPlayerContainer.gameObject, mainPlayerContainer.transform.position + 40 * Vector3.right, 2f));
  }

  /// <summary>
  /// Scales the animator speed, the collider animation speed and the movement speed together. The
  /// speed is always derived from originalPlayerVel, so a base of 10 with a factor of 1.8 gives 18,
  /// and a factor of 1 restores 10.
  /// </summary>
  private void fattoreMoltiplicativoVelocità (float fattore)
  {
    anim.speed = fattore;
    colliderBehaviour.SetAnimSpeedTo (fattore);
    playerVel = savedPlayerVel = originalPlayerVel * fattore;
    // Also sets the divisor that shortens turn and move durations.
    currentFattoreAumentoVelocità = fattore;
  }

  /// <summary>
  /// Stops both effect tunes and both effect coroutines before starting a new one, so a slow-down
  /// and a speed-up never overlap. StopCoroutine by name only stops coroutines started by name,
  /// which is why the string form of StartCoroutine is used.
  /// </summary>
  public void PowerupVelocitàPerSec (float sec)
  {
    suoni ["musichettaVeloc"].Stop ();
    suoni ["musichettaLentezza"].Stop ();
    StopCoroutine ("powerupVelocitàPerSec");
    StopCoroutine ("powerdownLentezzaPerSec");
    StartCoroutine ("powerupVelocitàPerSec", sec);
  }

  public void PowerdownLentezzaPerSec (float sec)
  {
    suoni ["musichettaVeloc"].Stop ();
    suoni ["musichettaLentezza"].Stop ();
    StopCoroutine ("powerupVelocitàPerSec");
    StopCoroutine ("powerdownLentezzaPerSec");
    StartCoroutine ("powerdownLentezzaPerSec", sec);
  }

  /// <summary>
  /// Stops the level music, plays the effect tune at volume 0.3 and applies the speed-up. After sec
  /// seconds it restores factor 1 and crossfades back to the level music over 2 s. Stopping this
  /// coroutine early skips both the restore and the crossfade.
  /// </summary>
  private IEnumerator powerupVelocitàPerSec (float sec)
  {
    AudioSource sublevelMusic = GameLogicStatic.currentGameLogic.GetCurrentMusicPlaying ();
    if (sublevelMusic != null) {
      sublevelMusic.Stop ();
    }
    AudioSource musichettaVeloc = suoni ["musichettaVeloc"];
    musichettaVeloc.volume = 0.3f;
    musichettaVeloc.Play ();
    fattoreMoltiplicativoVelocità (fattoreAumentoVelocità);
    yield return new WaitForSeconds (sec);
    fattoreMoltiplicativoVelocità (1);
    StartCoroutine(GameLogicStatic.Crossfade(musichettaVeloc, sublevelMusic, 2f));
  }

  /// <summary>
  /// Same flow as the speed-up but with the slow-down factor and its own tune.
  /// </summary>
  private IEnumerator powerdownLentezzaPerSec (float sec)
  {
    AudioSource sublevelMusic = GameLogicStatic.currentGameLogic.GetCurrentMusicPlaying ();
    if (sublevelMusic != null) {
      sublevelMusic.Stop ();
    }
    AudioSource musichettaLentezza = suoni ["musichettaLentezza"];
    musichettaLentezza.volume = 0.3f;
    musichettaLentezza.Play ();
    fattoreMoltiplicativoVelocità (fattoreDiminuzVelocità);
    yield return new WaitForSeconds (sec);
    fattoreMoltiplicativoVelocità (1);
    StartCoroutine (GameLogicStatic.Crossfade (musichettaLentezza, sublevelMusic, 2f));
  }

  /// <summary>
  /// The hammer lasts as long as GameLogic's button animation coroutine runs, because this
  /// coroutine yields on it. The button is then disabled and the aManiNude achievement entry is set
  /// to false.
  /// </summary>
  private IEnumerator usaMartello (float sec)
  {
    martelloAttivo = true;
    yield return StartCoroutine (GameLogicStatic.currentGameLogic.animazioneBottoneMartelloAttivo (sec));
    martelloAttivo = false;
    GameLogicStatic.currentGameLogic.ActivateHammerButton (false);
    GameLogicStatic.playerData.addToAchievement(PlayerData.achievementType.aManiNude, false);
    // QUI SODDISFA UNA DELLE CONDIZIONI DELL'uA CHIAVE, IN QUANTO HA USATO UN POWERUP 
  }

  /// <summary>
  /// One use of the axe: the button is disabled at once, the throw trigger is set and the shout
  /// sound volume is set on the returned source.
  /// </summary>
  private void usaAscia () {
    GameLogicStatic.currentGameLogic.ActivateAxeButton (false);
    anim.SetTrigger ("asciaTrigger");
    GameLogicStatic.currentGameLogic.PlaySound ("gridoLancioAscia").volume = 0.4f;
    GameLogicStatic.playerData.addToAchievement(PlayerData.achievementType.aManiNude, false); // QUI SODDISFA UNA DELLE CONDIZIONI DELL'uA CHIAVE, IN QUANTO HA USATO UN POWERUP
  }

  /// <summary>
  /// Controls and physics are switched together: disabled controls make the body kinematic. Because
  /// disattivaCollisioni defaults to true, a call without it also turns collision detection off
  /// when controls are re-enabled, so callers must pass false to keep collisions.
  /// </summary>
  public void AttivaControlli (bool attivati, bool disattivaCollisioni = true)
  {
    controlliAttivi = attivati;
    GetComponent <Rigidbody>().detectCollisions = !disattivaCollisioni;
    GetComponent <Rigidbody>().isKinematic = !attivati;
    if (!attivati) {
      // Clears latched inputs, because getControl stops refreshing them while controlliAttivi is
      // false and their last values would otherwise keep acting.
      gameControl.pause = gameControl.fire1 = gameControl.fire2 = gameControl.special1 = gameControl.special2 = false;
      gameControl.horz = gameControl.vert = 0;
    }
  }


  public void Vittoria ()
  {
    anim.SetTrigger ("vittoriaTrigger");
  }

  /// <summary>
  /// Freezes time and audio, shows the message panel and disables controls; Update closes it when
  /// continueToPlay is read.
  /// </summary>
  void attivaMsgBox (string msg) {
    Time.timeScale = 0; //stoppo tutto e non solo il player, perchè i shot potrebbero colpirlo mentre è in pausa
    AudioListener.pause = true;
    MsgBoxControls = true;
    gameLogic.MsgBoxUI.panel.SetActive (true);
    gameLogic.MsgBoxUI.text.GetComponent <TextMesh> ().text = msg;
    controlliAttivi = false;
  }

  // AGGIORNAMENTI 
  void Update ()
  {
    GameLogic gameLogic = GameLogicStatic.currentGameLogic;
    // Pins the animated model to its parent's origin every frame, cancelling any offset the
    // animation applies to the model.
    koala_animations_DEF.transform.localPosition = Vector3.zero;
    if (StatsPanelControls) { // stanno bloccate tutte le anim del player questo è ok
      if (gameControl.playAgain) {
        Debug.Log ("PLAY AGAIN pressed!!");
        // Time and audio are resumed before restarting, since the panel left both frozen.
        Time.timeScale = 1; 
        gameLogic.StopCurrentMusic ();
        AudioListener.pause = false;
        StartCoroutine (GameLogicStatic.feedbackBtn (gameLogic.StatsUI.playAgainBtn, 0.2f, suoni, "buttonPressed1"));
        GameLogicStatic.currentGameLogic.RestartCurrentLevel ();
        StatsPanelControls = false;
      } else if (gameControl.nextLevel) {
        Debug.Log ("NEXT LEVEL pressed!!");
        Time.timeScale = 1; 
        gameLogic.StopCurrentMusic ();
        AudioListener.pause = false;
        StartCoroutine (GameLogicStatic.feedbackBtn (gameLogic.StatsUI.nextLevelBtn, 0.2f, suoni, "buttonPressed1"));
        GameLogicStatic.currentGameLogic.NextLevel ();
        StatsPanelControls = false;
      } else if (gameControl.fb) {
        Debug.Log ("SHARE ON FACEBOOK pressed!!");
        gameLogic.StopCurrentMusic ();
        AudioListener.pause = false;
        StartCoroutine (GameLogicStatic.feedbackBtn (gameLogic.StatsUI.fbShareBtn, 0.2f, suoni, "buttonPressed1"));
        GameLogicStatic.currentGameLogic.ShareOnFacebook ();
        getControl ();
      } else if (gameControl.backToMenu) {
        Debug.Log ("BACK TO MENU pressed!!");
        Time.timeScale = 1f; 
        gameLogic.StopCurrentMusic ();
        AudioListener.pause = false;
        StartCoroutine (GameLogicStatic.feedbackBtn (gameLogic.StatsUI.backToMenuBtn, 0.2f, suoni, "buttonPressed1"));
        GameLogicStatic.currentGameLogic.BackToMenu ();
        // Controls are disabled so nothing moves while the menu loads.
        controlliAttivi = false;
        StatsPanelControls = false;
      } else {
        getControl ();
      }
    } else if (PausePanelControls) { 
      if (gameControl.playAgain) {
        Debug.Log ("PLAY AGAIN pressed!!");
        Time.timeScale = 1; 
        gameLogic.StopCurrentMusic ();
        AudioListener.pause = false;
        StartCoroutine (GameLogicStatic.feedbackBtn (gameLogic.PauseUI.playAgainBtn, 0.2f, suoni, "buttonPressed1"));
        GameLogicStatic.currentGameLogic.RestartCurrentLevel ();
        PausePanelControls = false;
      } else if (gameControl.continueToPlay) {
        Debug.Log ("CONTINUE pressed!!");
        // feedbackBtnSuPanel plays the button feedback, then resumes time, audio and controls and
        // hides the pause panel.
        StartCoroutine (feedbackBtnSuPanel (gameLogic.PauseUI.continueBtn, gameLogic.PauseUI.panel, true));
        PausePanelControls = false;
        controlliAttivi = true;
      } else if (gameControl.backToMenu) {
        Debug.Log ("BACK TO MENU pressed!!");
        Time.timeScale = 1; 
        gameLogic.StopCurrentMusic ();
        AudioListener.pause = false;
        StartCoroutine (GameLogicStatic.feedbackBtn (gameLogic.PauseUI.backToMenuBtn, 0.2f, suoni, "buttonPressed1"));
        GameLogicStatic.currentGameLogic.BackToMenu ();
        controlliAttivi = false;
        PausePanelControls = false;
      } else {
        getControl ();
      }
    } else if (MsgBoxControls && gameControl.continueToPlay) {
      StartCoroutine (feedbackBtnSuPanel (gameLogic.MsgBoxUI.xBtn, gameLogic.MsgBoxUI.panel, true));
      MsgBoxControls = false;
      // Cleared here because the touch path only clears it when a touch ends, and the same press
      // would otherwise be seen again.
      gameControl.continueToPlay = false;
      controlliAttivi = true;
    } else if (!gameOver) {
      newTranslation.Set (0, 0, 0); 
      getControl ();
      // tPressed latches, so the test key ends the level through LevelCompletedOrGameOver(false)
      // only once for this instance.
      if (!tPressed && gameControl.test) {
        tPressed = true;
        gameLogic.LevelCompletedOrGameOver (false);
      }
      if (gameControl.pause && !StatsPanelControls && !tutPopupSpriteRenderer.enabled) { // mentre c'è il tuorial visualizzato non posso mettere in pausa
        Time.timeScale = 0; //stoppo tutto e non solo il player, perchè i shot potrebbero colpirlo mentre è in pausa
        AudioListener.pause = true;
        PausePanelControls = true;
        gameLogic.PauseUI.panel.SetActive (true);
        gameLogic.PauseUI.cityName.GetComponent <TextMesh> ().text = gameLogic.GetCurrentCityName ();
        controlliAttivi = false;
      } else {
        // The hammer can start in any status; the axe below only works on the ground.
        if (gameControl.special2 && !martelloAttivo && gameLogic.IsHammerButtonActive()) {
          // usare poteri al momento in cui vengono raccolti
          StartCoroutine (usaMartello (10f));
        }
        switch (playerStatus) {
        case status.on_ground:
          // usare poteri al momento in cui vengono raccolti
          if (gameControl.special1 && gameLogic.IsAxeButtonActive()) {
            usaAscia ();
          }
          onGroundControl ();
          // onAirTime counts continuous seconds in on_air and every other status resets it;
          // onAirControl treats more than 2 s of falling as being on the ground.
          onAirTime = 0;
          break;
        case status.on_air:
          onAirTime += Time.deltaTime;
          onAirControl ();
          break;
        case status.aggr_sx:
          onAggrLat (direction.left);
          onAirTime = 0;
          break;
        case status.aggr_int:
          onAggrInt ();
          onAirTime = 0;
          break;
        case status.aggr_dx:
          onAggrLat (direction.right);
          onAirTime = 0;
          break;
        }
        // The handlers store velocities; multiplying by deltaTime turns them into this frame's
        // step. At playerVel 10 and 60 fps the step is about 0.167 units.
        newTranslation *= Time.deltaTime;
        mainPlayerContainer.Translate (newTranslation);
        // The HUD is refreshed after the input and status for this frame have been applied.
        updateHUDcontrols ();
      }
    }
  }

  /// <summary>
  /// Audio is unpaused just long enough for the click sound, then paused again. Only when
  /// rimettiInMovimento is true do time, audio and controls resume. panel is dereferenced at the
  /// end, and both callers pass one.
  /// </summary>
  IEnumerator feedbackBtnSuPanel (GameObject btn, GameObject panel = null, bool rimettiInMovimento = false) {
    AudioListener.pause = false;
    yield return StartCoroutine (GameLogicStatic.feedbackBtn (btn, 0.2f, suoni, "buttonPressed1"));
    AudioListener.pause = true;
    if (rimettiInMovimento) {
      Time.timeScale = 1; 
      AudioListener.pause = false;
      controlliAttivi = true;
    }
    panel.SetActive (false);
  }

  void coloreCursori (Color leftColor, Color rightColor, Color upColor, Color downColor) {
    spriteRendererUI.left.color = leftColor;
    spriteRendererUI.right.color = rightColor;
    spriteRendererUI.up.color = upColor;
    spriteRendererUI.down.color = downColor;
  }

  /// <summary>
  /// Chooses the arrow and action button sprites from the current input and status. psxstate names
  /// the fire1 sprite and psxStateSlide the fire2 sprite, and a held button appends "Hover". The
  /// vertical test runs after the horizontal one, so up plus right shows "punchUp" with only the up
  /// arrow bright.
  /// </summary>
  void updateHUDcontrols ()
  {
    if (controlliAttivi) {
      float threshold = gameControl.threshold;
      string psxstate = "manata";
      string psxStateSlide = "jump";
      // cambio coloro delle frecce direzionali e dei tasti
      coloreCursori (Color.white, Color.white, Color.white, Color.white);
      // While hanging on any face, the second button shows slide-down instead of jump.
      if (playerStatus == status.aggr_sx || playerStatus == status.aggr_dx || playerStatus == status.aggr_int) {
        spriteRendererUI.fire2.sprite = dizBottoni ["slideDown"];
        psxStateSlide = "slideDown";
      } else {
        spriteRendererUI.fire2.sprite = dizBottoni ["jump"];
        psxStateSlide = "jump";
      }
      if (gameControl.horz < -threshold) {
        coloreCursori (Color.white, semiTrasparente, semiTrasparente, semiTrasparente);
        // Hanging on the left face and pushing left only changes the second button to the
        // building-to-building jump when buildingForJumpB2B finds a target; otherwise the first
        // button stays on "manata".
        if (playerStatus == status.aggr_sx) {
          if (buildingForJumpB2B (direction.left) != null) {
            spriteRendererUI.fire2.sprite = dizBottoni ["jumpB2B"];
            psxStateSlide = "jumpB2B";
          }
        } else {
          spriteRendererUI.left.sprite = dizBottoni["leftHover"];
          spriteRendererUI.fire1.sprite = dizBottoni ["punchLeft"];
          psxstate = "punchLeft";
        }
      } else if (gameControl.horz > threshold) {
        coloreCursori (semiTrasparente, Color.white, semiTrasparente, semiTrasparente);
        if (playerStatus == status.aggr_dx) {
          if (buildingForJumpB2B (direction.right) != null) {
            spriteRendererUI.fire2.sprite = dizBottoni ["jumpB2B"];
            psxStateSlide = "jumpB2B";
          }
        } else {
          spriteRendererUI.right.sprite = dizBottoni ["rightHover"];
          spriteRendererUI.fire1.sprite = dizBottoni ["punchRight"];
          psxstate = "punchRight";
        }
      } else {
        spriteRendererUI.left.sprite = dizBottoni["left"];
        spriteRendererUI.right.sprite = dizBottoni["right"];
        spriteRendererUI.fire1.sprite = dizBottoni ["manata"];
        psxstate = "manata";
      }
      if (gameControl.vert < -threshold) {
        coloreCursori (semiTrasparente, semiTrasparente, semiTrasparente, Color.white);
        spriteRendererUI.down.sprite = dizBottoni["downHover"];
        spriteRendererUI.fire1.sprite = dizBottoni ["punchDown"];
        psxstate = "punchDown";
      } else if (gameControl.vert > threshold) {
        coloreCursori (semiTrasparente, semiTrasparente, Color.white, semiTrasparente);
        spriteRendererUI.up.sprite = dizBottoni["upHover"];
        spriteRendererUI.fire1.sprite = dizBottoni ["punchUp"];
        psxstate = "punchUp";
        // On the ground, up next to a front grab point with a building known shows the grab icon.
        if (playerStatus == status.on_ground) {
          if (vicinoAggancioInt && palazzoAgganciabile != null) {
            spriteRendererUI.fire2.sprite = dizBottoni ["grabUp"];
            psxStateSlide = "grabUp";
          }
        }
      } else {
        spriteRendererUI.up.sprite = dizBottoni["up"];
        spriteRendererUI.down.sprite = dizBottoni["down"];
        if (gameControl.horz == 0) {
          spriteRendererUI.fire1.sprite = dizBottoni ["manata"];
          psxstate = "manata";
        }
      }
      // The dictionary must hold psxstate + "Hover", for example "punchUpHover", or the lookup
      // throws.
      if (gameControl.fire1) {
        spriteRendererUI.fire1.sprite = dizBottoni [psxstate + "Hover"];
      } else {
        spriteRendererUI.fire1.sprite = dizBottoni [psxstate];       
      }
      if (gameControl.fire2) {
        spriteRendererUI.fire2.sprite = dizBottoni [psxStateSlide + "Hover"];       
      } else {
        spriteRendererUI.fire2.sprite = dizBottoni [psxStateSlide];       
      }
    }
  }

  /// <summary>
  /// Fills gameControl from one of two sources. On desktop it uses Input manager axes and buttons,
  /// with panel actions mapped to the same named buttons. On mobile the left half of the screen is
  /// a virtual pad centred on the "cursori" object and the right half holds tap buttons matched by
  /// distance.
  /// </summary>
  void getControl()
  {
    if (!isMobile) {
      if (controlliAttivi) {
        // While reversed, the axis value is negated, so pushing right reads as left.
        if (reversedHorzControls) {
          gameControl.horz = -Input.GetAxis ("Horizontal"); 
        } else {
          gameControl.horz = Input.GetAxis ("Horizontal"); 
        }
        if (reversedVertControls) {
          gameControl.vert = -Input.GetAxis ("Vertical"); 
        } else {
          gameControl.vert = Input.GetAxis ("Vertical"); 
        }
        gameControl.fire1 = Input.GetButton ("Fire1");
        gameControl.fire2 = Input.GetButton ("Fire2");
        gameControl.special1 = Input.GetButton ("Special1");
        gameControl.special2 = Input.GetButton ("Special2");
        // GetButtonUp is true only on the release frame, so the test action fires once per press.
        gameControl.test = Input.GetButtonUp ("Test");
      }
      // Pause is sampled even with controls disabled; Update only acts on it in normal play.
      gameControl.pause = Input.GetButtonUp ("Pause"); 
      // Reset every frame; only the pause and message-box branches set it again.
      gameControl.continueToPlay = false;
      // On the stats panel, nextLevel and backToMenu are only read while their button objects are
      // active, and both read the "NextLevel" button.
      if (StatsPanelControls) {
        gameControl.fb = Input.GetButtonDown ("ShareOnFB"); 
        gameControl.playAgain = Input.GetButton ("PlayAgain"); 
        gameControl.nextLevel = nextLevelUI.activeSelf ? Input.GetButton ("NextLevel") : false;
        gameControl.backToMenu = backToMenuUI.activeSelf ? Input.GetButton ("NextLevel") : false;
      } else if (PausePanelControls) {
        gameControl.playAgain = Input.GetButton ("ShareOnFB"); 
        gameControl.continueToPlay = Input.GetButton ("PlayAgain"); 
        gameControl.backToMenu = Input.GetButton ("NextLevel");
      } else if (MsgBoxControls) {
        // Pause is suppressed while the message box is open.
        gameControl.pause = false;
        gameControl.continueToPlay = Input.GetButton ("PlayAgain"); 
      }
    } else {
      // On touch, pause and continueToPlay are rebuilt every frame. The other flags latch until a
      // touch in the Ended phase clears them, so with no touches they keep their last values.
      gameControl.pause = false;
      gameControl.continueToPlay = false;
      if (Input.touchCount > 0) {
        Vector3 leftButtonPos = Camera.main.WorldToScreenPoint (frecceUI.transform.position);
        Vector3 fire1ButtonPos = Camera.main.WorldToScreenPoint (fire1UI.transform.position);
        Vector3 fire2ButtonPos = Camera.main.WorldToScreenPoint (fire2UI.transform.position);
        Vector3 pausaButtonPos = Camera.main.WorldToScreenPoint (pausaUI.transform.position);
        Vector3 martelloButtonPos = Camera.main.WorldToScreenPoint (martelloUI.transform.position);
        Vector3 asciaButtonPos = Camera.main.WorldToScreenPoint (asciaUI.transform.position);
        // Sizes follow screen width and UI scale. At 1080 px wide and scale 1, the horizontal dead
        // zone is 108 px, the vertical dead zone 248.4 px, the swipe band 691.2 px and the tap
        // radius 270 px.
        Vector3 scaleFactor = frecceUI.transform.localScale;
        float uiScale = scaleFactor.x;
        scaleFactor = fire1UI.transform.localScale;
        float uiScaleFire1 = scaleFactor.x;
        float threshX = Screen.width * 0.10f * uiScale;
        float threshY = Screen.width * 0.23f * uiScale; 
        float swipeLength = Screen.width * 0.64f * uiScale; 
        float clickLength = Screen.width * 0.25f * uiScaleFire1; 
        for (int i = 0; i < Input.touchCount; i++) {
          Touch touch = Input.GetTouch (i);
          Vector2 touchPosition = touch.position;
          if (controlliAttivi) {
            // Touches at or left of the screen middle drive the pad; Screen.width / 2 uses integer
            // division.
            if (touchPosition.x <= Screen.width / 2) {
              if (touch.phase == TouchPhase.Began) {
                gameControl.touchPosStartDrag = touchPosition;
              } else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
                // Up means inside a band starting threshY above the pad centre and swipeLength
                // tall. With the centre at y 300 that is 548.4 to 1239.6 px; down is the mirror
                // band below.
                if (touchPosition.y > leftButtonPos.y + threshY && touchPosition.y < leftButtonPos.y + threshY + swipeLength) {
                  gameControl.swipeY = 1;
                  gameControl.vert = 1;
                } else if (touchPosition.y < leftButtonPos.y - threshY && touchPosition.y > leftButtonPos.y - threshY - swipeLength) {
                  gameControl.swipeY = -1;
                  gameControl.vert = -1;
                } else {
                  gameControl.swipeY = 0;
                  gameControl.vert = 0;
                }
                // Horizontal input is cleared and then set again from the touch. It is only
                // considered below the top of the up band, and then uses bands threshX to threshX
                // plus swipeLength either side of the centre.
                gameControl.swipeX = gameControl.horz = 0;
                if (touchPosition.y < leftButtonPos.y + threshY + swipeLength) {
                  if (touchPosition.x > leftButtonPos.x + threshX && touchPosition.x < leftButtonPos.x + threshX + swipeLength) {
                    gameControl.swipeX = gameControl.horz = 1;
                  } else if (touchPosition.x < leftButtonPos.x - threshX && touchPosition.x > leftButtonPos.x - threshX - swipeLength) {
                    gameControl.swipeX = gameControl.horz = -1;
                  }
                }
                if (reversedHorzControls) {
                  gameControl.horz = gameControl.horz * -1;
                }
                if (reversedVertControls) {
                  gameControl.vert = gameControl.vert * -1;
                }
                // A left-half touch near the pause button only arms pauseTouch; the pause fires
                // when that touch ends, in the branch below.
                if (Vector3.Distance (touch.position, pausaButtonPos) < clickLength) {
                  pauseTouch = true;
                }
              } else {
                gameControl.touchPosStartDrag = new Vector2 (0, 0);
                gameControl.swipeX = 0;
                gameControl.swipeY = 0;
                gameControl.vert = 0;
                gameControl.horz = 0;
                if (pauseTouch) {
                  pauseTouch = false;
                  gameControl.pause = true;
                }
              }
            } else {
              // Any right-half touch ending clears every action flag, even while another finger
              // still holds a button. Otherwise the first button within clickLength, in the order
              // fire1, fire2, axe, hammer, pause, is set.
              if (touch.phase == TouchPhase.Ended) {
                gameControl.fire1 = false;
                gameControl.fire2 = false;
                gameControl.special1 = false;
                gameControl.special2 = false;
                gameControl.pause = false;
              } else if (Vector3.Distance (touch.position, fire1ButtonPos) < clickLength) {
                gameControl.fire1 = true;
              } else if (Vector3.Distance (touch.position, fire2ButtonPos) < clickLength) {
                gameControl.fire2 = true;
              } else if (Vector3.Distance (touch.position, asciaButtonPos) < clickLength) {
                gameControl.special1 = true;
              } else if (Vector3.Distance (touch.position, martelloButtonPos) < clickLength) {
                gameControl.special2 = true;
              } else if (Vector3.Distance (touch.position, pausaButtonPos) < clickLength) {
                gameControl.pause = true;
              }
            }
          }
          // Panel buttons are tested even with controls off. The share flag is set only on a Began
          // touch, so it acts once per tap; the other flags latch until a touch ends.
          if (StatsPanelControls) {
            gameControl.fb = false;
            Vector3 playAgainBtnPos = Camera.main.WorldToScreenPoint (playAgainUI.transform.position);
            Vector3 backToMenuBtnPos = Camera.main.WorldToScreenPoint (backToMenuUI.transform.position);
            Vector3 nextLevelBtnPos = Camera.main.WorldToScreenPoint (nextLevelUI.transform.position);
            Vector3 fbBtnPos = Camera.main.WorldToScreenPoint (fbUI.transform.position);
            if (touch.phase == TouchPhase.Began) {
              if (fbUI.activeSelf && Vector3.Distance (touch.position, fbBtnPos) < clickLength) {
                gameControl.fb = true; 
              }
            } else if (touch.phase == TouchPhase.Ended) {
              gameControl.playAgain = false;
              gameControl.nextLevel = false;
              gameControl.backToMenu = false;
            } else if (Vector3.Distance (touch.position, playAgainBtnPos) < clickLength) {
              gameControl.playAgain = true;
            } else if (nextLevelUI.activeSelf && Vector3.Distance (touch.position, nextLevelBtnPos) < clickLength) {
              gameControl.nextLevel = true;
            } else if (backToMenuUI.activeSelf && Vector3.Distance (touch.position, backToMenuBtnPos) < clickLength) {
              gameControl.backToMenu = true;
            }
          } else if (PausePanelControls) {
            GameLogic gameLogic = GameLogicStatic.currentGameLogic;
            Vector3 playAgainBtnPos = Camera.main.WorldToScreenPoint (gameLogic.PauseUI.playAgainBtn.transform.position);
            Vector3 continueBtn = Camera.main.WorldToScreenPoint (gameLogic.PauseUI.continueBtn.transform.position);
            Vector3 backToMenuBtnPos = Camera.main.WorldToScreenPoint (gameLogic.PauseUI.backToMenuBtn.transform.position);
            if (touch.phase == TouchPhase.Ended) {
              gameControl.playAgain = false;
              gameControl.continueToPlay = false;
              gameControl.backToMenu = false;
            } else if (Vector3.Distance (touch.position, playAgainBtnPos) < clickLength) {
              gameControl.playAgain = true;
            } else if (Vector3.Distance (touch.position, continueBtn) < clickLength) {
              gameControl.continueToPlay = true;
            } else if (Vector3.Distance (touch.position, backToMenuBtnPos) < clickLength) {
              gameControl.backToMenu = true;
            }
          } else if (MsgBoxControls) {
            GameLogic gameLogic = GameLogicStatic.currentGameLogic;
            Vector3 xBtn = Camera.main.WorldToScreenPoint (gameLogic.MsgBoxUI.xBtn.transform.position);
            if (touch.phase == TouchPhase.Ended) {
              gameControl.continueToPlay = false;
            } else if (Vector3.Distance (touch.position, xBtn) < clickLength) {
              gameControl.continueToPlay = true;
            }
          }
        }
      }
    }
  }

  #endregion

  #region on-ground-free-control 

  /// <summary>
  /// Casts down from 1 unit above the model (plus offset) for raycastDist units, so with the
  /// default 4 any collider within 3 units below the model's origin counts as ground.
  /// </summary>
  private bool isOnGround(Vector3 offset = new Vector3()) {
    Ray ray = new Ray(mainPlayer.transform.position + 1.0f * Vector3.up + offset, Vector3.down);
    if (Physics.Raycast(ray, raycastDist)) {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Ground handling, in order: stop the slide sound and enable gravity, correct facing and lane
  /// depth, handle jump or grab on the second button, walk or turn, punch, crouch, and finally set
  /// idle when no input is held.
  /// </summary>
  private void onGroundControl ()
  {
    int stateNameHash = anim.GetCurrentAnimatorStateInfo (0).nameHash;
    gameLogic.StopSound ("slide"); // ogni volta é dovuto 
    GetComponent <Rigidbody>().useGravity = true;
    if (!inRotazione) {
      // If the animator is still in the front-hanging idle while the status is on_ground, the
      // player is detached from the building properly.
      if (stateNameHash == idleAggrIntState) {
        sganciaDaPalazzo ();
      }
      if (stateNameHash == idleState || stateNameHash == walkState) {
        Vector3 destAngle = transform.eulerAngles;
        // Facing right uses z scale 1 and yaw 90; facing left mirrors the container with z scale
        // -1 and uses yaw 270.
        if (rivoltoAdestra) {
          mainPlayerContainer.localScale = new Vector3 (1, 1, 1);
          destAngle.y = 90;
        } else { // rivolto a sinistra
          mainPlayerContainer.localScale = new Vector3 (1, 1, -1);
          destAngle.y = 270;
        }
        mainPlayer.transform.eulerAngles = destAngle;
        // Any drift away from the street depth is eased back over 0.2 s.
        if (mainPlayerContainer.position.z != originalPlayerPos.z) {
          StartCoroutine (adjustPos (new Vector3 (mainPlayerContainer.position.x, mainPlayerContainer.position.y, originalPlayerPos.z), 0.2f));
        }
      }
    }
    // Standing at a front grab point asks GameLogicStatic to show the jump-onto-building tutorial.
    if (palazzoAgganciabile && vicinoAggancioInt) {
      StartCoroutine (GameLogicStatic.ShowTutorial (PlayerData.tutorialType.saltoSuPalazzo, 2));
    }
    if (gameControl.fire2) { // TASTO A
      Debug.Log ("FIRE2");
      // Second button with up: grab the front face when near one, otherwise jump straight up. Each
      // case returns, so nothing else is processed this frame.
      if (gameControl.vert > gameControl.threshold) { // FRECCIA SU 
        if (!salto) {
          if (stateNameHash == idleState || stateNameHash == idle2State || stateNameHash == walkState) {
            if (vicinoAggancioInt && palazzoAgganciabile != null) { // ATTACCATO ALL'INTERNO
              playerStatus = status.aggr_int;
              Vector3 palPos = palazzoAgganciabile.transform.position;
              anim.SetBool ("walkForward", false);
              anim.SetTrigger ("aggrIntTrigger");
              anim.SetBool ("idle", false);
              // The grab turns the model toward the building and moves it to 6.9 units in front of
              // it.
              StartCoroutine (animAggrappaPalazzoCentrale (palPos));
              return;
            } else { // SALTO VERTICALE 
              salto = true;
              finePreSalto = false;
              anim.SetTrigger ("jumpTrigger");
              anim.SetBool ("walkForward", false);
              gameLogic.PlaySound ("jump", 0.1f);
              return;
            }
          }
        }
      } else {
        // Second button without up always cancels the crouch and returns, so the player cannot
        // walk while it is held. The jump itself only starts from idle or walk.
        anim.SetBool ("walkForward", false);
        abbassati (false);
        if (!salto) {
          if (stateNameHash == idleState || stateNameHash == walkState) {
            salto = true;
            finePreSalto = false;
            anim.SetTrigger ("jumpTrigger");
            gameLogic.PlaySound ("jump", 0.1f);
          }
        }
        return;
      }
    }   
    // Movement is accepted only in idle, walk and turn states, so attacks and jumps are not
    // interrupted.
    if (stateNameHash == idleState || stateNameHash == idle2State || stateNameHash == walkState || stateNameHash == turnOnSpotState) {
      if (gameControl.vert > gameControl.threshold) { // FRECCIA SU
        anim.SetBool ("walkForward", false);
        anim.SetBool ("crouch", false);
      } else if (gameControl.horz < -gameControl.threshold) { // freccia sx 
        // Walking stops when a Limit collider is within raycastDist in that direction.
        if (hitLimitTo (Vector3.left)) {
          return;
        }
        // Pushing the opposite direction spends the first frame starting a 0.2 s half turn and
        // flipping the flag; walking starts on later frames.
        if (rivoltoAdestra) {
          if (stateNameHash != turnOnSpotState) {
            mainPlayerContainer.localScale = new Vector3 (1, 1, -1);
            StartCoroutine (turnOnSpot (180, 0.2f));
          }
          rivoltoAdestra = false;
        } else {
          if (!inCollisionWithLimit) {
            newTranslation.x = -playerVel;
          }
          if (stateNameHash != turnOnSpotState) {
            anim.SetBool ("walkForward", true);
            mainPlayerContainer.localScale = new Vector3 (1, 1, -1);
          } else {
            // While the turn animation plays the player moves at half speed: 10 becomes 5.
            newTranslation.x /= 2;
          }
        }
      } else if (gameControl.horz > gameControl.threshold) { // freccia dx
        if (hitLimitTo (Vector3.right)) {
          return;
        }
        if (!rivoltoAdestra) {
          if (stateNameHash != turnOnSpotState) {
            mainPlayerContainer.localScale = new Vector3 (1, 1, 1);
            StartCoroutine (turnOnSpot (180, 0.2f));
          }
          rivoltoAdestra = true;
        } else {
          if (!inCollisionWithLimit) {
            newTranslation.x = playerVel;
          }
          if (stateNameHash != turnOnSpotState) {
            anim.SetBool ("walkForward", true);
            mainPlayerContainer.localScale = new Vector3 (1, 1, 1);
          } else {
            newTranslation.x /= 2;
          }
        }
      } else {
        anim.SetBool ("walkForward", false);
        anim.SetBool ("crouch", false);
      }
    }
    // Punches work from idle, walk and crouch. Side punches need vert exactly 0. With the hammer
    // active, side and neutral punches use the hammer trigger, while up and down punches do not.
    if (stateNameHash == idleState || stateNameHash == idle2State || stateNameHash == walkState || stateNameHash == crouchIdleState || stateNameHash == crouchState) {
      if (gameControl.fire1) { 
        if (gameControl.horz > gameControl.threshold && gameControl.vert == 0) {
          if (martelloAttivo) {
            anim.SetTrigger ("martellataTrigger");
          } else {
            anim.SetTrigger ("pugnoFrontaleTrigger");
            gameLogic.PlaySound ("manata", 0.2f);
          }
        } else if (gameControl.horz < -gameControl.threshold && gameControl.vert == 0) {
          if (martelloAttivo) {
            anim.SetTrigger ("martellataTrigger");
          } else {
            anim.SetTrigger ("pugnoFrontaleTrigger");
            gameLogic.PlaySound ("manata", 0.2f);
          }
        } else if (gameControl.vert > gameControl.threshold) {
          anim.SetTrigger ("pugnoAltoTrigger");
          gameLogic.PlaySound ("manata", 0.2f);
        } else if (gameControl.vert < -gameControl.threshold) {
          if (stateNameHash != punchDownState) { // per evitare di play(ri)are il suono punch down
            gameLogic.PlaySound ("explosionBigPunch", 0.15f);
            anim.SetTrigger ("punchDownTrigger");
            cameraAnimation.Play ("cameraTerremotoAnimation");
          }
        } else {
          if (martelloAttivo) {
            anim.SetTrigger ("martellataTrigger");
          } else {
            anim.SetTrigger ("manataTrigger");
            gameLogic.PlaySound ("manata", 0.2f);
          }
        }
        // A punch cancels this frame's movement.
        newTranslation = Vector3.zero;
      }
    }
    if (gameControl.vert < -gameControl.threshold) { // freccia giù
      abbassati (true);
    } else {
      abbassati (false);
    }
    // Only with no axis and no button at all are the direction bools cleared and idle set.
    if (gameControl.horz == 0.0f && gameControl.vert == 0 && !gameControl.fire1 && !gameControl.fire2) {
      anim.SetBool ("walkForward", false);
      anim.SetBool ("right", false);
      anim.SetBool ("left", false);
      anim.SetBool ("up", false);
      anim.SetBool ("down", false);
      anim.SetBool ("fire1", false);
      anim.SetBool ("idle", true);
      anim.SetBool ("crouch", false);
    } else {
      anim.SetBool ("idle", false);
    }
  }

  /// <summary>
  /// Waits for the rotation lock, turns 90 degrees toward the building (-90 when facing right),
  /// then moves 0.5 up and to 6.9 in front of the building's z. Both durations are divided by the
  /// speed factor.
  /// </summary>
  IEnumerator animAggrappaPalazzoCentrale (Vector3 palPos) {
    while (inRotazione) {
      yield return new WaitForEndOfFrame();
    }
    yield return StartCoroutine (turnOnSpot ((rivoltoAdestra ? -90 : 90), 0.2f / currentFattoreAumentoVelocità));
    yield return StartCoroutine (adjustPos (new Vector3 (mainPlayerContainer.position.x, mainPlayerContainer.position.y + 0.5f, palPos.z - 6.9f), 0.2f / currentFattoreAumentoVelocità));
  }

  /// <summary>
  /// Crouching halves the capsule from 8.48 to 4.24 with its centre at y 2; standing restores 8.48
  /// with the centre at y 4.42.
  /// </summary>
  private void abbassati (bool miDevoAbbassare)
  {
    if (miDevoAbbassare) {
      anim.SetBool ("walkForward", false);
      anim.SetBool ("crouch", true);
      capsuleCollider.height = 8.48f / 2;
      Vector3 capsuleColliderCenter = capsuleCollider.center;
      capsuleColliderCenter.y = 2;
      capsuleCollider.center = capsuleColliderCenter;
    } else {
      anim.SetBool ("crouch", false);
      capsuleCollider.height = 8.48f;
      capsuleCollider.center = new Vector3 (0, 4.42f, 0);
    }
  }

  /// <summary>
  /// Marks the end of the jump preparation. onAirControl only accepts a landing after this has been
  /// called, and the status switches to on_air only from on_ground.
  /// </summary>
  public void onFinePreSalto ()
  {
    finePreSalto = true;
    if (playerStatus == status.on_ground) {
      playerStatus = status.on_air;
    }
  }

  #endregion

  #region on-air-free-control

  /// <summary>
  /// Seconds spent in on_air; Update advances it and resets it in every other status.
  /// </summary>
  float onAirTime = 0;
  /// <summary>
  /// True during a building-to-building jump; onAggrLat ignores all input until fineJumpB2B clears
  /// it.
  /// </summary>
  bool jumpB2B = false;

  /// <summary>
  /// During a jump, landing requires the animator back in idle, the preparation finished and the
  /// ground ray hitting. Falling without a jump ends after 2 s in the air or once the model is
  /// below y 7. Steering is allowed in idle and jump states.
  /// </summary>
  private void onAirControl () {
    int stateNameHash = anim.GetCurrentAnimatorStateInfo (0).nameHash;
    if (salto) {
      if (stateNameHash == idleState || stateNameHash == idle2State) {
        salto = false;
        if (finePreSalto) {
          if (isOnGround()) {
            anim.SetBool ("cadiDaPalazzo", false);
            anim.SetBool ("cadiDaPalazzoDistrutto", false);
            playerStatus = status.on_ground;
            return;
          }
        }
      }
    } else if (onAirTime > 2 || mainPlayer.transform.position.y < 7.0f) {
      playerStatus = status.on_ground;
      anim.SetBool ("cadiDaPalazzo", false);
      anim.SetBool ("cadiDaPalazzoDistrutto", false);
      return;
    }
    if (stateNameHash == idleState || stateNameHash == jumpState) {
      if (gameControl.horz < -gameControl.threshold) {
        if (!inCollisionWithLimit) {
          // Air steering moves at twice playerVel, 20 units per second at the default speed,
          // unless a Limit is being touched.
          newTranslation.x = -playerVel * 2;
        }
      } else if (gameControl.horz > gameControl.threshold) {
        if (!inCollisionWithLimit) {
          newTranslation.x = playerVel * 2;
        }
      } 
    }
  }

  #endregion

  #region aggr-lat
  /// <summary>
  /// Handling while hanging on a side face; aggrappatoAlato is the face. Gravity and velocity are
  /// zeroed every frame so the body stays on the wall. sideSign is +1 for the left face and -1 for
  /// the right face and shifts the climb ray toward the building.
  /// </summary>
  private void onAggrLat (direction aggrappatoAlato) {
    GetComponent <Rigidbody>().useGravity = false;
    GetComponent <Rigidbody>().velocity = Vector3.zero;
    int stateNameHash = anim.GetCurrentAnimatorStateInfo (0).nameHash;
    float sideSign = (aggrappatoAlato == direction.left ? 1.0f : -1.0f);
    GameLogic gameLogic = GameLogicStatic.currentGameLogic; 
    // No input is handled during a building-to-building jump.
    if (jumpB2B) {
      return;
    }
    // The falling loop means the player has already left the wall, so the status becomes on_air
    // and gravity returns.
    if (stateNameHash == fallFromBuildingLOOPstate) {
      playerStatus = status.on_air;
      GetComponent <Rigidbody>().useGravity = true;
    } else if (stateNameHash == cadiDaPalazzoDistrutto) {
      anim.SetBool ("cadiDaPalazzoDistrutto", false);
    }
    // Back in plain idle with no turn running counts as standing on the ground.
    if (!inRotazione && stateNameHash == idleState) {
      playerStatus = status.on_ground;
    }
    if (inRotazione) {
      return;
    }
    if (stateNameHash == idleAggrLatState || stateNameHash == climbVertDaLatState) {
      Vector3 destAngle = transform.eulerAngles;
      if (rivoltoAdestra) {
        mainPlayerContainer.localScale = new Vector3 (1, 1, 1);
        destAngle.y = 90;
      } else { // rivolto a sinistra
        mainPlayerContainer.localScale = new Vector3 (1, 1, -1);
        destAngle.y = 270;
      }
      mainPlayer.transform.eulerAngles = destAngle;
    }
    // The building-to-building tutorial check runs only until that tutorial has been seen.
    if (!GameLogicStatic.playerData.isTutorialViewed [2 /*saltoB2B*/]) {
      if (aggrappatoAlato == direction.left) {
        checkB2B (direction.left);
      } else if (aggrappatoAlato == direction.right) {
        checkB2B (direction.right);
      }
    }
    // Second button while on a side face: pushing away from the building jumps to the neighbour if
    // possible. Otherwise the player slides down at twice playerVel, or returns to the ground once
    // below y 6.22.
    if (gameControl.fire2) { // TASTO A
      if (stateNameHash == idleAggrLatState || stateNameHash == climbVertDaLatState) {
        if (gameControl.horz < -gameControl.threshold && aggrappatoAlato == direction.left) { // freccia sx 
          checkAndJumpB2B (direction.left);
          return;
        } else if (gameControl.horz > gameControl.threshold && aggrappatoAlato == direction.right) { // freccia dx
          checkAndJumpB2B (direction.right);
          return;
        }
      }
      if (stateNameHash == idleAggrLatState || stateNameHash == climbVertDaLatState || stateNameHash == slideFromPalaceLatState || stateNameHash == slideFromPalaceLatLOOPstate) {
        if (transform.position.y < 6.22f) { // quando sta attaccato al muro lat non posso chiamare acc aterra perchè è sempre < 6.22, por farlo bisogna staccarsi dal muro lat
          StartCoroutine (daLateraleRitorniamoAterra ());
          anim.SetBool ("walkForward", false);
          anim.SetBool ("fire1", false);
          anim.SetBool ("idle", true);
          anim.SetBool ("slide", false);
          gameLogic.StopSound ("slide");
          anim.SetBool ("climbVert", false);
          anim.SetTrigger ("backOnGroundTrigger");
          GetComponent <Rigidbody>().useGravity = true;
          playerStatus = status.on_ground;
        } else {
          anim.SetBool ("slide", true);
          gameLogic.PlaySound ("slide");
          newTranslation.y = -playerVel * 2;
        }
        return;
      }
    } else {
      anim.SetBool ("slide", false);
      gameLogic.StopSound ("slide");
    }
    if (gameControl.vert > gameControl.threshold) {  // freccia su
      if (stateNameHash == idleAggrLatState || stateNameHash == climbVertDaLatState) {
        if (!gameControl.fire1) {
          // The Limit ray starts 6 units toward the building and 10 up. Climbing also stops 10
          // units below the roof; with a building 60 high, climbing stops once y passes 50.
          if (hitLimitTo (Vector3.up, new Vector3 (sideSign*6, 10, 0))) {
           return;
          }
          if (transform.position.y + 10 > palazzoAgganciabile.GetComponent <Building>().dimPalazzo.y) { // non permetto ulteriori movimenti se sono arrivato sul tetto
            return;
          }
          newTranslation.y = playerVel;
          anim.SetBool ("climbVert", true);
        }
      }
    } else if (gameControl.vert < -gameControl.threshold) { // freccia giù
      if (stateNameHash == idleAggrLatState || stateNameHash == climbVertDaLatState) {
        if (!gameControl.fire1) {
          // Climbing down continues until the ground ray hits.
          if (!isOnGround()) {
            newTranslation.y = -playerVel;
            anim.SetBool ("climbVert", true);
          } else {
            anim.SetBool ("climbVert", false);
          }
        }
      }
    } else { // freccia ne giù ne su 
      anim.SetBool ("climbVert", false);
    }
    // Pushing toward the front while on a side face (left on the right face, right on the left
    // face) orbits the player around the corner onto the front face.
    if (gameControl.horz < -gameControl.threshold) { // freccia sx 
      if (aggrappatoAlato == direction.right && stateNameHash == idleAggrLatState && !gameControl.fire1) {
        anim.SetBool ("aInterno", true);
        anim.SetBool ("climbVert", false);
        anim.SetTrigger ("intExtOrarioTrigger");
        StartCoroutine (ruotoPgAttornoPalazzo (true));
        playerStatus = status.aggr_int;
      }
    } else if (gameControl.horz > gameControl.threshold) { // freccia dx
      if (aggrappatoAlato == direction.left && stateNameHash == idleAggrLatState && !gameControl.fire1) {
        anim.SetBool ("aInterno", true);
        anim.SetBool ("climbVert", false);
        anim.SetTrigger ("intExtAntiorarioTrigger");
        StartCoroutine (ruotoPgAttornoPalazzo (false));
        playerStatus = status.aggr_int;
      }
    }
    // Punches on a side face each return after triggering, which skips the idle reset at the end
    // of the method.
    if (gameControl.fire1) { // TASTO S
      if (gameControl.vert > gameControl.threshold) { // FRECCIA SU
        if (stateNameHash == idleAggrLatState || stateNameHash == climbVertDaLatState) {
          anim.SetTrigger ("pugnoAltoTrigger");
          gameLogic.PlaySound ("manataConBotto", 0.2f);
          return;
        }
      } else if (gameControl.horz < -gameControl.threshold) { // freccia sx 
        if (stateNameHash == idleAggrLatState) {
          if (aggrappatoAlato == direction.left) {
            anim.SetTrigger ("pugnoSpalleTrigger");
          } else {
            anim.SetTrigger ("fire1Trigger");
          }
          gameLogic.PlaySound ("manataConBotto", 0.2f);
          return;
        }
      } else if (gameControl.horz > gameControl.threshold) { // freccia dx
        if (stateNameHash == idleAggrLatState) {
          if (aggrappatoAlato == direction.right) {
            anim.SetTrigger ("pugnoSpalleTrigger");
          } else {
            anim.SetTrigger ("fire1Trigger");
          }
          gameLogic.PlaySound ("manataConBotto", 0.2f);
          return;
        }
      } else if (gameControl.vert < -gameControl.threshold) { // freccia giù
        if (stateNameHash == idleAggrLatState || stateNameHash == climbVertDaLatState) {
          anim.SetTrigger ("pedataTrigger");
          gameLogic.PlaySound ("manataConBotto", 0.2f);
        }
      } else {
        if (stateNameHash == idleAggrLatState) {
          anim.SetTrigger ("fire1Trigger");
          gameLogic.PlaySound ("manataConBotto", 0.2f);
        }
      }
    }
    // With no directional input the climb animation stops and gravity stays off, so the player
    // hangs still.
    if (gameControl.horz == 0.0f && gameControl.vert == 0) {
      anim.SetBool ("climbVert", false);
      GetComponent <Rigidbody>().useGravity = false;
    }
  }

  /// <summary>
  /// Waits for the rotation lock, holds it, and after a delay eases the container back to the
  /// street depth; both times are divided by the speed factor.
  /// </summary>
  IEnumerator daLateraleRitorniamoAterra ()
  {
    while (inRotazione) {
      yield return new WaitForEndOfFrame ();
    }
    inRotazione = true;
    yield return StartCoroutine (adjustPos (new Vector3 (mainPlayerContainer.position.x, mainPlayerContainer.position.y, originalPlayerPos.z), 0.2f / currentFattoreAumentoVelocità, 0.35f / currentFattoreAumentoVelocità));
    inRotazione = false;
  }

  IEnumerator ruotoPgAttornoPalazzo (bool daDestraAsinistra)
  { // daDestraAsinistra: true senso ORARIO, false ANTIORARIO 
    while (inRotazione) {
      yield return new WaitForEndOfFrame ();
    }
    inRotazione = true;
    Vector3 radiusCenter, posDopoRuotato;
    if (daDestraAsinistra) { // senso ORARIO 
      // The pivot is 4 units to the left for the clockwise move and 4 to the right for the
      // anticlockwise one, and the orbit is a quarter turn over 0.3 s after a 0.3 s delay, both
      // divided by the speed factor.
      radiusCenter = mainPlayerContainer.position + new Vector3 (-4f, 0, 0);
      yield return StartCoroutine (rotatePos (axis.y, Mathf.PI / 2, radiusCenter, 0.3f / currentFattoreAumentoVelocità, 0.3f / currentFattoreAumentoVelocità));
      posDopoRuotato = rotateOnAxis (axis.y, mainPlayerContainer.position - radiusCenter, Mathf.PI / 2) + radiusCenter;
    } else {
      radiusCenter = mainPlayerContainer.position + new Vector3 (4f, 0, 0);
      yield return StartCoroutine (rotatePos (axis.y, -Mathf.PI / 2, radiusCenter, 0.3f / currentFattoreAumentoVelocità, 0.3f / currentFattoreAumentoVelocità));
      posDopoRuotato = rotateOnAxis (axis.y, mainPlayerContainer.position - radiusCenter, -Mathf.PI / 2) + radiusCenter;
    }
    inRotazione = false;
  }

  /// <summary>
  /// Casts 10 units sideways from 0.5 above the container. The first hit must be the neighbour's
  /// facing grab collider, whose grandparent's first child is the building. That building counts
  /// only if the player is at least 9.5 units below its top; for a height of 40 the player's y may
  /// be at most 30.5.
  /// </summary>
  private Transform buildingForJumpB2B (direction saltaVerso) {
    string colliderToCheckString;
    Vector3 raycastDir;
    Collider collider;
    float jumpShift;
    float facingScaleZ;
    if (saltaVerso == direction.left) {
      colliderToCheckString = "colliderAggrDX";
      raycastDir = Vector3.left;
      jumpShift = 10.5f;
      facingScaleZ = -1.0f;
    } else {
      colliderToCheckString = "colliderAggrSX";
      raycastDir = Vector3.right;
      jumpShift = -10.5f;
      facingScaleZ = 1.0f;
    }
    if (hitCollider (colliderToCheckString, mainPlayerContainer.transform.position + new Vector3 (0, 0.5f, 0), raycastDir, 10, out collider)) {
      Transform newPal = collider.gameObject.transform.parent.parent.GetChild (0);
      if (mainPlayerContainer.position.y <= newPal.GetComponent <Building> ().dimPalazzo.y - 9.5f) { //jumpB2B solo dai piani più in basso 
        return newPal;
      }
    }
    return null;
  }

  /// <summary>
  /// Same test as buildingForJumpB2B; on success it locks onAggrLat with jumpB2B, turns 180
  /// degrees, moves to the neighbour's far side and hands control back through fineJumpB2B after
  /// 0.7 s, all times divided by the speed factor.
  /// </summary>
  private void checkAndJumpB2B (direction saltaVerso) {
    string colliderToCheckString;
    Vector3 raycastDir;
    Collider collider;
    float jumpShift;
    float facingScaleZ;
    if (saltaVerso == direction.left) {
      colliderToCheckString = "colliderAggrDX";
      raycastDir = Vector3.left;
      jumpShift = 10.5f;
      facingScaleZ = -1.0f;
    } else {
      colliderToCheckString = "colliderAggrSX";
      raycastDir = Vector3.right;
      jumpShift = -10.5f;
      facingScaleZ = 1.0f;
    }
    if (hitCollider (colliderToCheckString, mainPlayerContainer.transform.position + new Vector3 (0, 0.5f, 0), raycastDir, 10, out collider)) {
      Transform newPal = collider.gameObject.transform.parent.parent.GetChild (0);
      if (mainPlayerContainer.position.y <= newPal.GetComponent <Building> ().dimPalazzo.y - 9.5f) { //jumpB2B solo dai piani più in basso 
        anim.SetBool ("jumpB2B", true);
        AudioSource suonoJumpB2B = GameLogicStatic.currentGameLogic.PlaySound ("saltaPalazPalaz");
        if (suonoJumpB2B != null) {
          suonoJumpB2B.volume = 0.5f;
        }
        jumpB2B = true;
        Vector3 newPalPos = newPal.transform.position;
        // A jump left lands 10.5 units to the right of the neighbour's x, and a jump right 10.5 to
        // the left, always 3 units in front of the building's z.
        Vector3 newPlayerPos = new Vector3 (newPalPos.x + jumpShift, mainPlayerContainer.position.y, newPalPos.z - 3);
        StartCoroutine (turnOnSpot (-180, 0.2f / currentFattoreAumentoVelocità, 0.2f / currentFattoreAumentoVelocità));
        StartCoroutine (adjustPos (newPlayerPos, 0.15f / currentFattoreAumentoVelocità, 0.3f / currentFattoreAumentoVelocità));
        StartCoroutine (fineJumpB2B (0.7f / currentFattoreAumentoVelocità));
        anim.SetBool ("walkForward", false);
        anim.SetBool ("idle", false);
        mainPlayerContainer.localScale = new Vector3 (1, 1, facingScaleZ);
      }
    }
  }

  /// <summary>
  /// Shows the building-to-building tutorial when a neighbour's grab collider is within 10 units in
  /// that direction, and returns whether it was found.
  /// </summary>
  private bool checkB2B (direction checkPalazzoVerso) {
    string colliderToCheckString;
    Vector3 raycastDir;
    Collider collider;
    if (checkPalazzoVerso == direction.left) {
      colliderToCheckString = "colliderAggrDX";
      raycastDir = Vector3.left;
    } else {
      colliderToCheckString = "colliderAggrSX";
      raycastDir = Vector3.right;
    }
    if (hitCollider (colliderToCheckString, mainPlayerContainer.transform.position + new Vector3 (0, 0.5f, 0), raycastDir, 10, out collider)) {
      StartCoroutine (GameLogicStatic.ShowTutorial (PlayerData.tutorialType.saltoB2B, 2));
      return true;
    }
    return false;
  }

  /// <summary>
  /// Eases back to the street depth, clears the climbing and slide bools and enables gravity. Near
  /// the ground the player turns back to face along the street and stands. Otherwise the falling
  /// animation plays and a scripted descent starts after 0.5 s, twice as fast when the building was
  /// destroyed.
  /// </summary>
  public void sganciaDaPalazzo (bool palazzoDistrutto = false) {
    StartCoroutine (adjustPos (new Vector3 (mainPlayerContainer.position.x, mainPlayerContainer.position.y, originalPlayerPos.z), 0.2f));
    anim.SetBool ("walkForward", false);
    anim.SetBool ("climbVert", false);
    anim.SetBool ("climbHorz", false);
    anim.SetBool ("fire1", false);
    anim.SetBool ("slide", false);
    GameLogicStatic.currentGameLogic.StopSound ("slide");
    anim.SetBool ("idle", true);
    GetComponent <Rigidbody>().useGravity = true;
    if (palazzoDistrutto) {
      // A destroyed building clears all near-grab flags, because its triggers may not report an
      // exit.
      vicinoAggancioDX = vicinoAggancioInt = vicinoAggancioSX = false;
    }
    if (transform.position.y < 6.31f || isOnGround()) { // agganciato parte sin ma con player letteralmente poggiato a terra, per questo la verifica 
      StartCoroutine (turnOnSpot ((rivoltoAdestra ? 90 : -90), 0.2f, 0.4f));
      playerStatus = status.on_ground;
      anim.SetBool ("cadiDaPalazzo", false);
      anim.SetBool ("cadiDaPalazzoDistrutto", false);
    } else {
      playerStatus = status.on_air;
      if (palazzoDistrutto) {
        anim.SetBool ("cadiDaPalazzoDistrutto", true);
        StartCoroutine (scendiFluidamente (2f, 0.5f));
      } else {
        anim.SetBool ("cadiDaPalazzo", true);
        StartCoroutine (scendiFluidamente (1, 0.5f));
      }
      AudioSource suonoStaccatoDaPalazzo = GameLogicStatic.currentGameLogic.PlaySound ("cadiDaPalazzo");
      if (suonoStaccatoDaPalazzo != null) {
        suonoStaccatoDaPalazzo.volume = 0.2f;
      }
    }
    anim.SetTrigger ("backOnGroundTrigger");
  }

  /// <summary>
  /// After afterSec it moves the container down velFactor × playerVel units per second until y is
  /// at or below 6.4; at playerVel 10 and velFactor 2 that is 20 units per second.
  /// </summary>
  IEnumerator scendiFluidamente (float velFactor = 1, float afterSec = 0) {
    yield return new WaitForSeconds (afterSec);
    while (mainPlayerContainer.transform.position.y > 6.4f) {
      mainPlayerContainer.transform.Translate(0, -playerVel * Time.deltaTime * velFactor, 0);
      yield return new WaitForEndOfFrame ();
    }
  }

  /// <summary>
  /// Handling while hanging on the front face. It follows the same pattern as onAggrLat: gravity
  /// off, falling and idle checks, the rotation lock, then slide, punch, climb and corner moves.
  /// </summary>
  private void onAggrInt ()
  {
    GetComponent <Rigidbody>().useGravity = false;
    GetComponent <Rigidbody>().velocity = Vector3.zero;
    int stateNameHash = anim.GetCurrentAnimatorStateInfo (0).nameHash;
    GameLogic gameLogic = GameLogicStatic.currentGameLogic; 
    if (stateNameHash == fallFromBuildingLOOPstate) {
      playerStatus = status.on_air;
      GetComponent <Rigidbody>().useGravity = true;
    } else if (stateNameHash == cadiDaPalazzoDistrutto) {
      anim.SetBool ("cadiDaPalazzoDistrutto", false);
    }
    if (!inRotazione && stateNameHash == idleState) {
      playerStatus = status.on_ground;
    }
    Vector3 playerCurrentScale = mainPlayerContainer.localScale;
    // The front face always uses z scale 1, which undoes the mirroring used for facing left.
    playerCurrentScale.z = 1;
    mainPlayerContainer.localScale = playerCurrentScale;
    if (inRotazione) {
      return;
    }
    if (stateNameHash == idleAggrIntState || stateNameHash == climbHorzIntState) {
      Vector3 destAngle = transform.eulerAngles;
      destAngle.y = 0;
      mainPlayer.transform.eulerAngles = destAngle; //questa linea va qui perchè deve agire anche su idleAggrIntState 
    }
    if (gameControl.fire2) { // TASTO A scivolone
      if (stateNameHash == idleAggrIntState || stateNameHash == climbVertIntState || stateNameHash == climbHorzIntState || stateNameHash == slideFromPalaceIntState || stateNameHash == slideFromPalaceIntLOOPstate) {
        if (transform.position.y < 6.22f) { // quando sta attaccato al muro lat non posso chiamare acc aterra perchè è sempre < 6.22, por farlo bisogna staccarsi dal muro lat
          StartCoroutine (animazioneRitornoAterra());
          anim.SetBool ("walkForward", false);
          anim.SetBool ("aInterno", false);
          anim.SetBool ("fire1", false);
          anim.SetBool ("idle", true);
          anim.SetBool ("slide", false);
          gameLogic.StopSound ("slide");
          anim.SetBool ("climbHorz", false);
          anim.SetBool ("climbVert", false);
          anim.SetTrigger ("backOnGroundTrigger");
          GetComponent <Rigidbody>().useGravity = true;
          // Dropping from the front face goes to on_air, so onAirControl decides when the player
          // has landed.
          playerStatus = status.on_air;
        } else {
          // Second button with up held stops the slide instead of sliding.
          if (gameControl.vert <= gameControl.threshold) {
            anim.SetBool ("slide", true);
            gameLogic.PlaySound ("slide");
            newTranslation.y = -playerVel * 2;
          } else {
            anim.SetBool ("slide", false);
            gameLogic.StopSound ("slide");
            anim.SetBool ("climbVert", false);
            anim.SetBool ("climbHorz", false);
          }
        }
        return;
      }
    } else {
      anim.SetBool ("slide", false);
      gameLogic.StopSound ("slide");
    }
    if (gameControl.fire1) { // TASTO S
      if (gameControl.vert > gameControl.threshold) { // FRECCIA SU
        if (stateNameHash == idleAggrIntState || stateNameHash == climbVertIntState) {
          anim.SetTrigger ("pugnoAltoTrigger");
          anim.SetBool ("climbVert", false);
          gameLogic.PlaySound ("manataConBotto", 0.2f);
          return;
        } else if (stateNameHash == pugnoSopraAggrIntState) {
          return; // non ci interessa fare nulla
        }
      } else if (gameControl.horz < -gameControl.threshold) { // freccia sx 
        // Side punches flip this object's x scale: 1 for left and -1 for right, which mirrors the
        // same punch animation.
        transform.localScale = new Vector3 (1, 1, 1);
        if (stateNameHash == idleAggrIntState || stateNameHash == climbHorzIntState) { 
          anim.SetTrigger ("pugnoLatTrigger");
          anim.SetBool ("climbVert", false);
          anim.SetBool ("climbHorz", false);
          gameLogic.PlaySound ("manataConBotto", 0.2f);
        }
        return;
      } else if (gameControl.horz > gameControl.threshold) { // freccia dx
        if (stateNameHash == idleAggrIntState || stateNameHash == climbHorzIntState) {
          transform.localScale = new Vector3 (-1, 1, 1);
          anim.SetTrigger ("pugnoLatTrigger");
          anim.SetBool ("climbVert", false);
          anim.SetBool ("climbHorz", false);
          gameLogic.PlaySound ("manataConBotto", 0.2f);
        }
        return;
      } else {
        if (stateNameHash == idleAggrIntState || stateNameHash == climbVertIntState) {
          transform.localScale = new Vector3 (1, 1, 1);
          anim.SetTrigger ("fire1Trigger"); // colpo frontale 
          gameLogic.PlaySound ("manataConBotto", 0.2f);
        }
      }
    }
    if (gameControl.vert > gameControl.threshold) {  // freccia su
      // The ray starts 10 units up and 5 toward the building; climbing also stops 10 units below
      // the roof.
      if (hitLimitTo (Vector3.up, new Vector3 (0, 10, 5))) {
        return;
      }
      if (transform.position.y + 10 > palazzoAgganciabile.GetComponent <Building>().dimPalazzo.y) { // non permetto ulteriori movimenti se sono arrivato sul tetto
        return;
      }
      if (stateNameHash == idleAggrIntState || stateNameHash == climbVertIntState || stateNameHash == climbHorzIntState) {
        newTranslation.y = playerVel;
        anim.SetBool ("climbVert", true);
        anim.SetBool ("climbHorz", false);
      }
    } else if (gameControl.vert < -gameControl.threshold) { // freccia giù
      if (stateNameHash == idleAggrIntState || stateNameHash == climbVertIntState || stateNameHash == climbHorzIntState) {
        if (!isOnGround()) {
          newTranslation.y = -playerVel;
          anim.SetBool ("climbVert", true);
          anim.SetBool ("climbHorz", false);
        } else {
          anim.SetBool ("climbVert", false);
          anim.SetBool ("climbHorz", false);
        }
      }
    } else if (gameControl.horz < -gameControl.threshold) { // freccia sx 
      if (stateNameHash == idleAggrIntState || stateNameHash == climbVertIntState || stateNameHash == climbHorzIntState) {
        this.transform.localScale = new Vector3 (1, 1, 1);
        // A 2-unit ray from the model finding the side grab collider turns the corner onto that
        // face. Otherwise the player crawls sideways, and the first frame only switches the
        // animation, since movement needs the crawl state to be active.
        if (hitCollider ("colliderAggrSX", mainPlayer.transform.position + Vector3.up, Vector3.left, 2.0f)) {
          anim.SetBool ("climbVert", false);
          anim.SetBool ("climbHorz", false);
          anim.SetBool ("aInterno", false);
          anim.SetTrigger ("intExtOrarioTrigger");
          // On the left face the model faces right, so the flag is set before the orbit.
          rivoltoAdestra = true;
          StartCoroutine (animazioneAggrappataLaterale (false));
          playerStatus = status.aggr_sx;
        } else {
          anim.SetBool ("climbVert", false);
          anim.SetBool ("climbHorz", true);
          if (stateNameHash == climbHorzIntState) {
            newTranslation.x -= playerVel;
          }
        }
      }
    } else if (gameControl.horz > gameControl.threshold) { // freccia dx
      if (stateNameHash == idleAggrIntState || stateNameHash == climbVertIntState || stateNameHash == climbHorzIntState) {
        this.transform.localScale = new Vector3 (1, 1, 1);
        if (hitCollider ("colliderAggrDX", mainPlayer.transform.position + Vector3.up, Vector3.right, 2.0f)) {
          anim.SetBool ("climbVert", false);
          anim.SetBool ("climbHorz", false);
          anim.SetBool ("aInterno", false);
          anim.SetTrigger ("intExtAntiorarioTrigger");
          rivoltoAdestra = false;
          StartCoroutine (animazioneAggrappataLaterale (true));
          playerStatus = status.aggr_dx;
        } else {
          anim.SetBool ("climbVert", false);
          anim.SetBool ("climbHorz", true);
          if (stateNameHash == climbHorzIntState) {
            newTranslation.x += playerVel;
          }
        }
      }
    } 
    if (gameControl.horz == 0.0f && gameControl.vert == 0) {
      anim.SetBool ("climbVert", false);
      anim.SetBool ("climbHorz", false);
    }
  }

  /// <summary>
  /// Waits for the rotation lock and orbits a quarter turn around a pivot 4 units behind the
  /// container in z: negative for the right face, positive for the left face.
  /// </summary>
  IEnumerator animazioneAggrappataLaterale (bool versoDestra) {
    while (inRotazione) {
      yield return new WaitForEndOfFrame ();
    }
    inRotazione = true;
    Vector3 radiusCenter; 
    if (versoDestra) {
      radiusCenter = mainPlayerContainer.position + new Vector3 (0, 0, 4f); //  l'agganciato tira sempre a destra
      yield return StartCoroutine (rotatePos (axis.y, -Mathf.PI / 2, radiusCenter, 0.3f / currentFattoreAumentoVelocità, 0.3f / currentFattoreAumentoVelocità, new Vector3 (1, 1, -1), 0.3f));
    } else {
      radiusCenter = mainPlayerContainer.position + new Vector3 (0, 0, 4f); //  l'agganciato tira sempre a destra
      yield return StartCoroutine (rotatePos (axis.y, Mathf.PI / 2, radiusCenter, 0.3f / currentFattoreAumentoVelocità, 0.3f / currentFattoreAumentoVelocità));
    }
    inRotazione = false;
  }

  /// <summary>
  /// Sets the target to ground height 6.3 at the street depth, turns the model back along the
  /// street and moves it there after a 0.2 s delay. The turn waits 0.4 s instead of 0.2 s when the
  /// player was sliding.
  /// </summary>
  IEnumerator animazioneRitornoAterra ()
  {
    Vector3 newPos = new Vector3 (mainPlayerContainer.position.x, 6.3f, originalPlayerPos.z);
    float stateFactor = 0.2f;
    int currentAnimState = anim.GetCurrentAnimatorStateInfo (0).nameHash;
    if (currentAnimState == slideFromPalaceIntLOOPstate || currentAnimState == slideFromPalaceIntState) {
      stateFactor = 0.4f;
    }
    StartCoroutine (turnOnSpot (rivoltoAdestra ? 90 : -90, 0.2f / currentFattoreAumentoVelocità, stateFactor / currentFattoreAumentoVelocità));
    yield return StartCoroutine (adjustPos (newPos, 0.2f / currentFattoreAumentoVelocità, 0.2f));
  }
  #endregion

  /// <summary>
  /// Limits push the container 0.25 units away from them. A falling player lands on a contact whose
  /// normal is within about 23 degrees of up (dot above 0.92), and if the model still faces the
  /// building (yaw near 0) it is turned back along the street. The collider tag then selects the
  /// effect.
  /// </summary>
  void OnCollisionEnter (Collision collisionObject)
  {
    Collider cobj = collisionObject.collider;
    Debug.Log ("COLLISION con " + cobj.name);
    if (cobj.tag == "Limit") {
      inCollisionWithLimit = true;
      if (cobj.transform.position.x < mainPlayerContainer.position.x) {
        newTranslation.x += 0.25f;
      } else {
        newTranslation.x += -0.25f;
      }
      mainPlayerContainer.position += newTranslation;
    }
    if (playerStatus == status.on_air) {
      foreach (ContactPoint contact in collisionObject.contacts) {
        if (Vector3.Dot (contact.normal, Vector3.up) > 0.92) {
          anim.SetBool ("cadiDaPalazzo", false);
          anim.SetBool ("cadiDaPalazzoDistrutto", false);
          playerStatus = status.on_ground;
          salto = false;
          float destAngle = mainPlayer.transform.eulerAngles.y;
          if ((destAngle >= 357 && destAngle <= 360) || (destAngle >= -3 && destAngle <= 3)) {
            if (!inRotazione) {
              StartCoroutine (turnOnSpot ((rivoltoAdestra ? 90 : -90), 0.2f));
            }
          }
          break;
        }
      }
    }
    // Street objects halve speed until OnCollisionExit restores it, and add 10 points.
    if (cobj.tag == "StreetObject") {
      playerVel = savedPlayerVel/2;
      GameLogicStatic.points += 10;
      GameLogicStatic.currentGameLogic.UpdatePlayerPointsUI();
    } else if (cobj.tag == "EnemyShot") {
      decreasePlayerEnergy (1f, "oi");
    } else if (cobj.tag == "SleepingShot") {
      StartCoroutine (GameLogicStatic.ShowTutorial (PlayerData.tutorialType.freccia, 2f));
      StartCoroutine (sleepForSec (3f));
      GameLogicStatic.playerData.addToAchievement (PlayerData.achievementType.laPunturaNo, false);
    } else if (cobj.tag == "Vehicle") {
      // A vehicle knocks the player off a building unless shielded; the energy loss is also
      // blocked by the shield.
      if (playerStatus >= status.aggr_sx && playerStatus <= status.aggr_dx && !scudoAttivo) {
        sganciaDaPalazzo ();
      }
      decreasePlayerEnergy (1f, "oi");
    } else if (cobj.tag == "Throwable" || (cobj.transform.parent != null && cobj.transform.parent.tag == "Throwable")) {
      foreach (ContactPoint contact in collisionObject.contacts) {
        // Only a hit from above counts: the normal must be within about 44 degrees of down (dot
        // above 0.72). playerHit makes each thrown object hurt once, and objects moving slower
        // than 0.4 are ignored but still marked.
        if (Vector3.Dot(contact.normal, Vector3.down) > 0.72) { // mi assicuro che sto colpendo dall'alto
          ItemThrowBehaviour cobjBehav = cobj.GetComponent <ItemThrowBehaviour>();
          Rigidbody cobjRigidBody = cobj.GetComponent<Rigidbody>();
          if (cobjRigidBody == null) { // allora sto andando a colpire il child (parallelepipedo) oppure il son del tamburello(circle)
            cobjRigidBody = cobj.transform.parent.GetComponent<Rigidbody>();
            cobjBehav = cobj.transform.parent.GetComponent<ItemThrowBehaviour>();
          }
          if (cobjBehav.playerHit) {
            return;
          }
          cobjBehav.playerHit = true;
          if (Vector3.Magnitude(cobjRigidBody.velocity) < 0.4f) { // caso degli oggetti immobilizzati in aria, in questo caso non succede nulla
            return;
          }
          decreasePlayerEnergy (1f, "oi");
          string esplessionName = "Smoke";
          // The smoke variant depends on the parity of the whole seconds since start: even picks
          // "Smoke01", odd "Smoke02".
          if (((int)Time.time)%2 == 0) {
            esplessionName += "01";
          } else {
            esplessionName += "02";
          }
          GameObject explosion = (GameObject) Instantiate (ObjectPool.shared.resourcesPool[esplessionName].gameObject, new Vector3(cobj.transform.position.x, cobj.transform.position.y, cobj.transform.position.z - 2), new Quaternion(0, 0, 0, 0)); // qui è fondamentale specificare qualche parametro x la rotazione iniziale altrimenti la smoke può nascere non in orizzontale
          explosion.transform.eulerAngles = Vector3.zero;
          explosion.GetComponent <HTExplosion> ().addLightEffect = false;
          explosion.GetComponent <Light> ().enabled = false;
          break;
        }
      }
    } else if (cobj.name.StartsWith ("cilindroP")) { // qui capitava che toccasse il collider degli elementi sferici sopracollegati col cilindroP
      anim.SetTrigger ("scossaTrigger");
      // A 0.5 s shock at 24 toggles per second, about 12 material swaps, costs 4 energy and pushes
      // the player 5 units backward from the facing direction.
      StartCoroutine (scossaElettrica (0.5f, 24));
      decreasePlayerEnergy (4, "ouch1");
      float directionSign = rivoltoAdestra ? -1 : 1;
      StartCoroutine (GameLogicStatic.move (mainPlayerContainer.gameObject, mainPlayerContainer.transform.position + new Vector3 (directionSign * 5, 0, 0), 0.2f));
      GameLogicStatic.playerData.addToAchievement (PlayerData.achievementType.elettricista, false);
    }
  }

  /// <summary>
  /// Swaps every listed renderer between the shock and normal materials every 1/nScosseAlSecondo
  /// seconds, then makes sure the normal material is back and hides the effect.
  /// </summary>
  private IEnumerator scossaElettrica (float durataInSec, int nScosseAlSecondo) {
    float durataSingolaScossa = 1.0f / nScosseAlSecondo;
    bool elettrificato = false;
    scossaEffect.SetActive (true);
    while (durataInSec > 0.0f) {
      elettrificato = !elettrificato;
      if (elettrificato) {
        foreach (Transform child in daCambiarePerScossa) {
          child.GetComponent <Renderer> ().material = koalaElectrifiedMat;
        }
      } else {
        foreach (Transform child in daCambiarePerScossa) {
          child.GetComponent <Renderer> ().material = koalaNormalMat;
        }
      }
      yield return new WaitForSeconds (durataSingolaScossa);
      durataInSec -= durataSingolaScossa;
    }
    if (elettrificato) {
      foreach (Transform child in daCambiarePerScossa) {
        child.GetComponent <Renderer> ().material = koalaNormalMat;
      }
    }
    scossaEffect.SetActive (false);
  }

  private IEnumerator sleepForSec (float sec) {
    anim.SetBool ("sleep", true);
    yield return new WaitForSeconds (sec);
    anim.SetBool ("sleep", false);
  }

  /// <summary>
  /// Set while touching a Limit collider; the ground and air handlers skip horizontal movement
  /// while it is true.
  /// </summary>
  private bool inCollisionWithLimit = false;

  /// <summary>
  /// Keeps pushing the container away from a Limit every physics step while touching it. A falling
  /// player is nudged down 0.2 off vehicles. A TNT that reports an explosion costs 5 energy, and
  /// its state is then reset so each explosion damages only once.
  /// </summary>
  void OnCollisionStay(Collision collisionObject)
  {
    Collider cobj = collisionObject.collider;
    if (cobj.tag == "Limit") {
      if (cobj.transform.position.x < mainPlayerContainer.position.x) {
        newTranslation.x += 0.25f;
      } else {
        newTranslation.x += -0.25f;
      }
      mainPlayerContainer.position += newTranslation;
    }
    if (playerStatus == status.on_air && cobj.tag == "Vehicle") {
      transform.position += new Vector3 (0, -0.2f, 0); // qui mi elimina un po' le collisioni coi veicoli da mid-air
    }
    if (cobj.name == "TNT") { // per come è fatta la struttura i jamer avranno un effetto continuo su koala
      if (cobj.GetComponent <TNTbehaviour> ().checkEsploso ()) { 
        decreasePlayerEnergy (5, "ouch1");
        if (playerStatus == status.on_ground) {
          anim.SetTrigger ("tntTrigger");
        }
        cobj.GetComponent <TNTbehaviour> ().impostaStatoEsplosione (false); // lo reimposto a falso così nel prossimo update può essere di nuovo controllat con checkEsploso ()
        if (!GetComponent<Rigidbody> ().isKinematic) {// così quando lo travolge mentre è a terra il player non scivola
          GetComponent<Rigidbody> ().velocity = Vector3.zero;
        }
      }
    }
  }

  /// <summary>
  /// Restores the speed a StreetObject halved; savedPlayerVel already holds the current speed
  /// factor.
  /// </summary>
  void OnCollisionExit (Collision cobj)
  {
    if (cobj.gameObject.tag == "StreetObject") {
      playerVel = savedPlayerVel;
    } else if (cobj.gameObject.tag == "Limit") {
      inCollisionWithLimit = false;
    }
  }

  #region colliders
  /// <summary>
  /// Grab volumes are named "colliderAggr" followed by SX, DX or INT; the length test makes sure a
  /// suffix exists. The grabbable building is the first child of the volume's grandparent.
  /// </summary>
  void OnTriggerEnter (Collider cobj)
  {
    if (cobj.name.Length > 12 && cobj.name.Substring (0, 12) == "colliderAggr") { 
      palazzoAgganciabile = cobj.transform.parent.parent.GetChild (0); 
      string collisionName = cobj.name.Substring (12);
      if (collisionName == "SX") {
        vicinoAggancioSX = true;
      } else if (collisionName == "DX") {
        vicinoAggancioDX = true;
      } else if (collisionName == "INT") {
        vicinoAggancioInt = true;
      }
    }
  }

  void OnTriggerExit (Collider cobj)
  {
    if (cobj.name.Length > 12 && cobj.name.Substring (0, 12) == "colliderAggr") {
      string collisionName = cobj.name.Substring (12);
      // Leaving either side volume clears both side flags. palazzoAgganciabile is kept after
      // leaving.
      if (collisionName == "SX" || collisionName == "DX") {
        vicinoAggancioSX = vicinoAggancioDX = false;
      } else if (collisionName == "INT") {
        vicinoAggancioInt = false;
      }
    }
  }
  #endregion 

  /// <summary>
  /// Only the first collider the ray meets is tested, so another collider in front hides a Limit
  /// behind it.
  /// </summary>
  private bool hitLimitTo (Vector3 dir, Vector3 offsetVector = new Vector3())
  {
    RaycastHit hit;
    Ray ray = new Ray (mainPlayer.transform.position + offsetVector, dir); 
    if (Physics.Raycast (ray, out hit, raycastDist)) {
      if (hit.collider.tag == "Limit") {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Returns true only when the first collider hit within rayLength has exactly this name.
  /// </summary>
  private bool hitCollider (string colliderName, Vector3 rayStartPos, Vector3 direction, float rayLength)
  {
    RaycastHit hit;
    Ray ray = new Ray (rayStartPos, direction); 
    if (Physics.Raycast (ray, out hit, rayLength)) {
      if (hit.collider.name == colliderName) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Same test as the overload above, but also returns the matching collider, or null when there is
  /// no match.
  /// </summary>
  private bool hitCollider (string colliderName, Vector3 rayStartPos, Vector3 direction, float rayLength, out Collider collider)
  {
    RaycastHit hit;
    Ray ray = new Ray (rayStartPos, direction); 
    if (Physics.Raycast (ray, out hit, rayLength)) {
      if (hit.collider.name == colliderName) {
        collider = hit.collider;
        return true;
      }
    }
    collider = null;
    return false;
  }
  /// <summary>
  /// Moves the container to newPos over sec seconds by guessing the remaining frames from the last
  /// deltaTime and spreading the remaining offset evenly. At 60 fps and 0.2 s that is 12 frames,
  /// and the guess is repeated every frame. The final position is always set exactly, so a sec of 0
  /// moves there at once.
  /// </summary>
  private IEnumerator adjustPos (Vector3 newPos, float sec = 0, float initialDelay = 0)
  {
    if (initialDelay > 0) {
      yield return new WaitForSeconds (initialDelay);
    }
    float actualFrameRate = 1 / Time.deltaTime; // secondo uno schema di v = s/t
    float stimaFrames = actualFrameRate * sec;
    if (stimaFrames > 0) {
      Vector3 stepVector = ((newPos - mainPlayerContainer.position) / stimaFrames);
      while (sec > 0) {
        float oldframeTime = Time.time;
        mainPlayerContainer.Translate(stepVector);
        yield return new WaitForEndOfFrame ();
        actualFrameRate = 1 / Time.deltaTime;
        sec -= (Time.time - oldframeTime);
        stimaFrames = actualFrameRate * sec;
        stepVector = (newPos - mainPlayerContainer.position) / stimaFrames;
      }
    }
    mainPlayerContainer.transform.position = newPos;
  }

  /// <summary>
  /// Rotates v by angle radians around the given axis. Around y, (1, 0, 0) turned by π/2 gives (0,
  /// 0, -1).
  /// </summary>
  private Vector3 rotateOnAxis (axis a, Vector3 v, float angle)
  {
    float sinA = Mathf.Sin (angle);
    float cosA = Mathf.Cos (angle);
    switch (a) {
    case axis.x: 
      float y = v.y;
      float z = v.z;
      v.y = cosA * y - sinA * z;
      v.z = cosA * z + sinA * y;
      break;
    case axis.y: 
      float x = v.x;
      z = v.z;
      v.x = cosA * x + sinA * z;
      v.z = cosA * z - sinA * x;
      break;
    case axis.z: 
      x = v.x;
      y = v.y;
      v.x = cosA * x - sinA * y;
      v.y = cosA * y + sinA * x;
      break;
    }
    return v;
  }

  // fn di rotazione con scale: NON VA BENE coi pg asimmetrici 
  private IEnumerator rotatePos (axis a, float angle, Vector3 radiusCenter, float sec = 0, float initialDelay = 0, Vector3 scale = new Vector3(), float scaleAfterSec = 0)
  {
    float currentAngle = 0;
    float scaleAtSec = sec - scaleAfterSec;
    Vector3 radiusVector = mainPlayerContainer.position - radiusCenter;
    float radius = Vector3.Magnitude (radiusVector);
    Vector3 finalPos = rotateOnAxis (a, radiusVector, angle) + radiusCenter;
    if (initialDelay > 0) {
      yield return new WaitForSeconds (initialDelay);
    }
    float actualFrameRate = 1 / Time.deltaTime; // secondo uno schema di v = s/t
    float stimaFrames = actualFrameRate * sec;
    if (stimaFrames > 0) {
      float stepAngle = angle/stimaFrames;
      currentAngle += stepAngle;
      Vector3 newPos = rotateOnAxis (a, radiusVector, currentAngle) + radiusCenter;
      while (sec > 0 && Mathf.Abs(currentAngle) < Mathf.Abs(angle)) { // l'abs serve sugli angoli negativi 
        float oldframeTime = Time.time;
        mainPlayerContainer.transform.position = newPos;
        yield return new WaitForEndOfFrame ();
        actualFrameRate = 1 / Time.deltaTime;
        sec -= (Time.time - oldframeTime);
        stimaFrames = actualFrameRate * sec;
        stepAngle = ((angle - currentAngle)/stimaFrames);
        currentAngle += stepAngle;
        newPos = rotateOnAxis (a, radiusVector, currentAngle) + radiusCenter;
        // The optional scale is applied once the remaining time drops below sec - scaleAfterSec; a
        // zero scale vector means no change.
        if (scale != Vector3.zero && sec < scaleAtSec) {
          mainPlayerContainer.localScale = scale;
        }
      }
    }
    mainPlayerContainer.transform.position = finalPos;
  }

  /// <summary>
  /// Turns the model by eulerAngle degrees over sec seconds, spreading the remaining angle over the
  /// estimated remaining frames. The sign gives the direction. The target is computed from the yaw
  /// at call time, before waiting for the rotation lock, and by default is snapped to the nearest
  /// multiple of 90.
  /// </summary>
  private IEnumerator turnOnSpot (float eulerAngle, float sec = 0, float initialDelay = 0, bool step90 = true) // il segno di eulerAngle stabilisce se si gira in senso orario o antiorario
  {
    float destAngle = (mainPlayer.transform.eulerAngles.y + eulerAngle) % 360f;
    while (inRotazione) {
      yield return new WaitForEndOfFrame();
    }
    inRotazione = true;
    if (step90) {
      float[] fixedAngles = new float[] { 0f, 90f, 180f, 270f, 360f};
      float[] angleDiffs = new float[5];
      // distanza  in valore assoluto rispetto all'angolo fissato 
      float absDestAngle = Math.Abs (destAngle);
      angleDiffs [0] = absDestAngle;
      angleDiffs [1] = Math.Abs (absDestAngle - 90f);
      angleDiffs [2] = Math.Abs (absDestAngle - 180f);
      angleDiffs [3] = Math.Abs (absDestAngle - 270f);
      angleDiffs [4] = Math.Abs (absDestAngle - 360f);
      float min = angleDiffs [0];
      int minIndex = 0;
      for (int i = 1; i < 5; i++) {
        float temp = angleDiffs [i];
        if (temp < min) {
          min = temp;
          minIndex = i;
        }
      }
      // For example, a yaw of 88 plus 180 gives 268, which snaps to 270. A yaw of 90 minus 180
      // gives -90, whose absolute value snaps to 90 and gets its sign back, so the final yaw is
      // -90, which is the same as 270.
      destAngle = Math.Sign (destAngle) * fixedAngles [minIndex];
    }
    // calc block
    float actualFrameRate = 1 / Time.deltaTime; // secondo uno schema di v = s/t
    float stimaFrames = actualFrameRate * sec;
    float step;
    // With sec 0 the loop below never runs and only the final snap applies.
    if (sec == 0) {
      step = eulerAngle;
    } else {
      step = eulerAngle / stimaFrames;
    }
    // delay block
    if (initialDelay > 0) {
      yield return new WaitForSeconds (initialDelay);
    }
    while (sec > 0) {
      mainPlayer.transform.Rotate (new Vector3 (0, step, 0));
      yield return new WaitForEndOfFrame ();
      sec -= Time.deltaTime;
      actualFrameRate = 1 / Time.deltaTime;
      stimaFrames = actualFrameRate * sec;
      eulerAngle -= step;
      step = (eulerAngle / stimaFrames);
    }
    // The exact target is always set at the end, so rounding in the per-frame steps does not add
    // up over turns.
    mainPlayer.transform.eulerAngles = new Vector3 (0, destAngle, 0);
    inRotazione = false;
  }

  /// <summary>
  /// After sec seconds the jump ends. The new face comes from the facing before it is flipped:
  /// facing right lands on aggr_dx, facing left on aggr_sx.
  /// </summary>
  private IEnumerator fineJumpB2B (float sec)
  {
    yield return new WaitForSeconds (sec);
    playerStatus = (rivoltoAdestra) ? status.aggr_dx : status.aggr_sx;
    anim.SetBool ("jumpB2B", false);
    jumpB2B = false;
    rivoltoAdestra = !rivoltoAdestra;
  }

  // per eventi particolari che non possono avvenire in altro modo 
  private IEnumerator checkStateForEvents () {
    GameLogic gameLogic = GameLogicStatic.currentGameLogic;
    while (true) {
      int animState = anim.GetCurrentAnimatorStateInfo (0).nameHash;
      if (animState == idleGrattaTestaState) {
        gameLogic.PlaySound ("grattaTesta");
      } else if (animState == idleRuggitoState) {
        gameLogic.PlaySound ("ruggito", 0.2f);
      } else if (animState == sleepState) {
        gameLogic.PlaySound ("sbadiglio");
      }
      yield return new WaitForSeconds (0.1f);
    }
  }

  /// <summary>
  /// Renderers of the HUD buttons that updateHUDcontrols changes.
  /// </summary>
  private struct UIspriteStruct
  {
    public SpriteRenderer left, right, up, down, fire1, fire2, pause;
  }

  /// <summary>
  /// Input snapshot filled by getControl. gameControl is a struct field, so writes through it
  /// change the field itself; threshold is set once in Start, and swipeX, swipeY and
  /// touchPosStartDrag are only written on the touch path.
  /// </summary>
  private struct gameControlStruct
  {
    public float horz, vert, threshold, swipeX, swipeY;
    public bool fire1, fire2, special1, special2, pause, continueToPlay, test, playAgain, nextLevel, backToMenu, fb;
    public Vector2 touchPosStartDrag;
  }
}
