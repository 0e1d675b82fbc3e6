using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Home screen of MenuMappa, on the root object menuLogic: its buttons open the world map, the tutorial
/// pages (/TutorialNew) and the tutorial gallery (/FingerSlide), which hand the controls back through
/// EnableHomeControls and ReactivateHome. A tap on a city marker loads its level after the hero's jump.
/// </summary>
public class MenuLogic : MonoBehaviour {
	public const GameLogicStatic.menuLogicType Mappa = GameLogicStatic.menuLogicType.worldMap;
	// la citta' scelta, letta e azzerata dal marker della citta' che fa saltare il koala
	public static int zoneTapped = -1, levelTapped = -1;
	public static bool jumpOnCity = false;

	const float durataSalto = 1.5f;
	static readonly Vector3 homeInVista = new Vector3(0f, 0f, -1f), homeNascosta = new Vector3(0f, 22f, -1f);
	static readonly Vector3 tutorialInVista = new Vector3(-0.2211905f, 0f, 0f), fingerSlideInVista = new Vector3(0f, 0f, -2.3f);

	Dictionary<string, AudioSource> suoni;
	GameObject home, tutorialNew, fingerSlide;
	BoxCollider2D giocaBtn, tutorialBtn, galleriaBtn;
	WorldMapBehaviour worldMap;
	bool controlliHomeAttivi = false, livelloScelto = false;

	void Awake () {
		// le clip del menu, per nome, come i suoni del livello
		suoni = GameLogicStatic.getSoundsByClip(GameObject.Find("/sound"));
	}

	void Start () {
		zoneTapped = levelTapped = -1;
		jumpOnCity = false;
		home = GameObject.Find("/Home");
		giocaBtn = GameObject.Find("/Home/giocaBtn").GetComponent<BoxCollider2D>();
		tutorialBtn = GameObject.Find("/Home/tutorialBtn").GetComponent<BoxCollider2D>();
		galleriaBtn = GameObject.Find("/Home/galleriaBtn").GetComponent<BoxCollider2D>();
		tutorialNew = GameObject.Find("/TutorialNew");
		fingerSlide = GameObject.Find("/FingerSlide");
		worldMap = GameObject.Find("/WorldMap").GetComponent<WorldMapBehaviour>();

		// tornando da un livello si riparte dalla mappa, altrimenti dalla home
		if (GameLogicStatic.menuLogic == Mappa) {
			home.transform.position = homeNascosta;
			worldMap.ReactivateMap();
		} else {
			EnableHomeControls(true);
		}
	}

	void Update () {
		if (!controlliHomeAttivi || GameLogicStatic.menuLogic != GameLogicStatic.menuLogicType.home) {
			return;
		}
		Vector3 screenPos;
		if (Input.GetMouseButtonDown(0)) {
			screenPos = Input.mousePosition;
		} else if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) {
			screenPos = Input.GetTouch(0).position;
		} else {
			return;
		}
		Vector2 tapPos = Camera.main.ScreenToWorldPoint(screenPos);
		foreach (BoxCollider2D btn in new BoxCollider2D[] {giocaBtn, tutorialBtn, galleriaBtn}) {
			if (btn.OverlapPoint(tapPos)) {
				StartCoroutine(premiBottone(btn));
				return;
			}
		}
	}

	// i controlli restano spenti finche' la mappa, il tutorial o la galleria non li restituiscono
	IEnumerator premiBottone (BoxCollider2D btn) {
		EnableHomeControls(false);
		yield return StartCoroutine(GameLogicStatic.feedbackBtn(btn.gameObject, 0.2f, suoni, "buttonPressed1"));
		if (btn == giocaBtn) {
			yield return StartCoroutine(GameLogicStatic.move(home, homeNascosta, 0.3f));
			worldMap.ReactivateMap();
		} else if (btn == tutorialBtn) {
			StartCoroutine(GameLogicStatic.move(tutorialNew, tutorialInVista, 0.3f));
		} else {
			StartCoroutine(GameLogicStatic.move(fingerSlide, fingerSlideInVista, 0.3f));
		}
	}

	public Dictionary<string, AudioSource> GetSoundDictionary () {
		return suoni;
	}

	public void EnableHomeControls (bool abilita) {
		controlliHomeAttivi = abilita;
	}

	// il bottone MENU della mappa
	public void ReactivateHome () {
		GameLogicStatic.menuLogic = GameLogicStatic.menuLogicType.home;
		StartCoroutine(tornaAllaHome());
	}

	IEnumerator tornaAllaHome () {
		yield return StartCoroutine(GameLogicStatic.move(home, homeInVista, 0.3f));
		EnableHomeControls(true);
	}

	// evento dell'animazione del pugno del koala della home
	public void OnPugnoEvent () {
		suoni["pugno"].Play();
	}

	// una sola citta' per volta: il marker la chiama a ogni frame in cui il dito resta sopra
	public void tapOnZoneCity (int zona, int livello) {
		if (livelloScelto) {
			return;
		}
		livelloScelto = true;
		zoneTapped = zona;
		levelTapped = livello;
		jumpOnCity = true;
		// LoadLevelWithBridge fissa anche currentZone e currentLevel dalla scena
		StartCoroutine(GameLogicStatic.LoadLevelWithBridge(GameLogicStatic.getZoneCollection().zones[zona].levels[livello].scene, durataSalto));
	}
}
