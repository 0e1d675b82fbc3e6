/*
 * Runs one level scene. Awake registers this object in GameLogicStatic, resolves the zone and
 * level from the loaded scene name, finds the HUD objects by path and fills the ObjectPool with
 * effects and with sublevel 0's vehicles and window items. Start then indexes the buildings per
 * area and launches the window and vehicle spawn coroutines. Block damage reported through
 * increaseDamage raises per-area counters, and their average percentage advances sublevels
 * (refilling the pool and switching music) and at 100% schedules a win. Update counts the timer
 * down until LevelCompletedOrGameOver ends the level, saves progress after 3 seconds, shows the
 * stats panel and freezes time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The level's own logic, on the scene's "gameLogic" object: zone data and sublevels, HUD, sounds,
/// the pool and the buildings' windows, area damage, the timer and the end of the level.
/// </summary>
public class GameLogic : MonoBehaviour
{
	public struct UIstruct
	{
		public GameObject leftButton, rightButton, upButton, downButton, fire1Button, fire2Button, pauseButton, axeButton, hammerButton;
	}
	public struct PauseUIstruct
	{
		public GameObject panel, cityName, playAgainBtn, continueBtn, backToMenuBtn;
	}
	/// <summary>
	/// stelle holds three star objects, and mostraStatistiche enables the sprite renderers of the
	/// first N, so its length must cover the highest star count.
	/// </summary>
	public struct StatsUIstruct
	{
		public GameObject panel, titolo, punti, tempo, playAgainBtn, nextLevelBtn, fbShareBtn, backToMenuBtn;
		public GameObject[] stelle;
	}
	public struct MsgBoxUIstruct
	{
		public GameObject panel, text, cityName, xBtn;
	}

	/// <summary>
	/// Every trova lookup is this prefix plus a relative path, so moving the HUD in the scene
	/// hierarchy breaks all lookups at once.
	/// </summary>
	const string hudPath = "/DISPLAY/MainCameraParent/MainCamera/HUD/";
	const int danniPerBlocco = 2;
	// Effetti presi dal pool per nome: percorso in Resources, copie iniziali, se il pool puo' crescere
	static readonly string[] effetti = { "Effect/Nuvoletta", "Effect/Palace", "Effect/PalacePeaces", "Effect/Glow", "Effect/Smoke01",
		"Effect/Smoke02", "Effect/CadutaPalazzo_Def", "Effect/CrepaPalazzo", "Effect/OffsetTree", "Effect/TreeEffect" };
	/// <summary>
	/// These three arrays are read by the same index in Awake and must keep equal length and order:
	/// the second path, for instance, is pooled with 10 copies and may not grow.
	/// </summary>
	static readonly string[] effettiInPool = { "Effect/Used/Scossa", "Effect/Shot", "Effect/Scudo_Caramella_Girandola" };
	static readonly int[] copieEffettiInPool = { 2, 10, 1 };
	static readonly bool[] effettiCrescono = { true, false, false };

	public MacroZoneCollection zc;
	/// <summary>
	/// contatori gets one slot per achievement type in initContatori, and contatoriTarget lists the
	/// targets position by position in that same order.
	/// </summary>
	public int[] contatori, contatoriTarget;
	public bool raccoltoAsciaMartelloAlmenoUnaVolta, sparataFreccettaSonniferaAlmenoUnaVolta;
	public UIstruct UI;
	public PauseUIstruct PauseUI;
	public StatsUIstruct StatsUI;
	public MsgBoxUIstruct MsgBoxUI;
	/// <summary>
	/// Seconds between window spawn attempts, seconds between vehicle spawns, and the x distance
	/// from the player container at which vehicles appear.
	/// </summary>
	public float secTraSpawnFinestre = 3f, secTraVeicoli = 4f, distanzaSpawnVeicoli = 30f;

	Level livello;
	/// <summary>
	/// livelloFinito stops the timer in Update, ends both spawn loops and makes
	/// LevelCompletedOrGameOver run once; cittaDistrutta keeps the win coroutine from starting
	/// twice.
	/// </summary>
	bool tutorial, livelloFinito, cittaDistrutta;
	/// <summary>
	/// Starts at the level's secFor3stars and counts down with no floor, so after the three-star
	/// time it goes negative; secFor3stars minus it is the elapsed time.
	/// </summary>
	float tempoRimasto;
	PlayerControl player;
	Dictionary<string, AudioSource> suoni;
	AudioSource musicaCorrente;
	TextMesh puntiText, tempoText;
	Transform barraEnergia;
	/// <summary>
	/// On-screen local position of the stats panel, saved before trovaUI pushes the panel out of
	/// view and restored by mostraStatistiche.
	/// </summary>
	Vector3 statsInVista;
	/// <summary>
	/// Indexed by the child index of /BUILDINGS; danniArea and danniMaxArea are parallel arrays
	/// holding the current and maximum damage units per area.
	/// </summary>
	List<Building>[] edificiPerArea;
	int[] danniArea, danniMaxArea;
	/// <summary>
	/// Materials with a blink running, which MaterialBlink checks to reject a second concurrent
	/// blink.
	/// </summary>
	List<Material> materialiLampeggianti = new List<Material>();
	// cosa puo' uscire dalle finestre nel sublevel: 'B' bonus, 'P' powerup, 'T' oggetto lanciato, e il nome nel pool
	List<KeyValuePair<char, string>> scelteFinestre = new List<KeyValuePair<char, string>>();

	#region avvio

	void Awake()
	{
		// Registered first so that anything reading GameLogicStatic.currentGameLogic from here on
		// finds this instance; points restart at zero on every level load.
		GameLogicStatic.currentGameLogic = this;
		GameLogicStatic.points = 0;
		zc = GameLogicStatic.getZoneCollection();
		string scena = Application.loadedLevelName;
		tutorial = scena == "Tutorial_DEF";
		// The level indices come from the scene name; if no level lists this scene, the zone and
		// level left by earlier scenes are used to pick livello.
		GameLogicStatic.setCurrentLevelFromScene(scena);
		livello = zc.zones[GameLogicStatic.currentZone].levels[GameLogicStatic.currentLevel];
		// The level always starts in sublevel 0, whose parameters drive the first pool fill and
		// the spawn loops.
		GameLogicStatic.currentSublevel = 0;
		GameLogicStatic.sublevelParams = livello.sublevels[0];
		tempoRimasto = livello.secFor3stars;
		if (GameLogicStatic.lastBlockOverlayMaterial == null) {
			GameLogicStatic.lastBlockOverlayMaterial = Resources.Load<Material>("Materials/lastBlockOverlay");
		}
		initContatori();

		suoni = GameLogicStatic.getSoundsByClip(GameObject.Find("sound"));

		// il contenitore del koala: i pickup e i veicoli lo leggono appena si svegliano nel pool
		Transform t = GameObject.FindWithTag("Player").transform;
		// Walks up from the tagged object to the first ancestor that carries PlayerControl; that
		// transform becomes the container shared through GameLogicStatic.
		while (t.GetComponent<PlayerControl>() == null) {
			t = t.parent;
		}
		player = t.GetComponent<PlayerControl>();
		GameLogicStatic.mainPlayerContainer = t;

		trovaUI();
		// il pool si riempie qui: gli oggetti della scena (i dissuasori) lo leggono nel loro Awake
		for (int i = 0; i < effetti.Length; i++) {
			// Effects are requested with zero copies but flagged as able to grow, so no copy is
			// added here.
			aggiungiAlPool(effetti[i], 0, true);
		}
		for (int i = 0; i < effettiInPool.Length; i++) {
			aggiungiAlPool(effettiInPool[i], copieEffettiInPool[i], effettiCrescono[i]);
		}
		// Adds sublevel 0's vehicles and window items to the pool and fills scelteFinestre before
		// Start launches the spawn loops.
		riempiPoolSublevel(GameLogicStatic.sublevelParams);
		Debug.Log("GameLogic: " + GetCurrentCityName() + " (" + scena + ", zona " + GameLogicStatic.currentZone + ", livello " + GameLogicStatic.currentLevel + "), 3 stelle entro " + livello.secFor3stars + " s");
	}

	void initContatori()
	{
		// Sizes contatori to the number of names in the achievement enum, so adding an enum value
		// adds a counter; contatoriTarget below is a fixed list of 19 values in enum order.
		int n = Enum.GetNames(typeof(PlayerData.achievementType)).Length;
		contatori = new int[n];
		// laFruttaFaBene, sveglia, koalaMicologo, gondoleta, IloveLondon, inBolla, aManiNude, koalaBeone,
		// laPunturaNo, trafficoLimitato, bennyHill, pigliateNaPastiglia, elettricista, poi i continenti
		contatoriTarget = new int[] { 10, 5, 5, 5, 5, 5, 3, 3, 3, 10, 3, 3, 3, 1, 1, 1, 1, 1, 1 };
	}

	GameObject trova(string path)
	{
		// A missing object is logged with its full path, and null is returned.
		GameObject g = GameObject.Find(hudPath + path);
		if (g == null) {
			Debug.LogError("GameLogic: manca " + hudPath + path);
		}
		return g;
	}

	void trovaUI()
	{
		UI.leftButton = trova("cursori/left");
		UI.rightButton = trova("cursori/right");
		UI.upButton = trova("cursori/up");
		UI.downButton = trova("cursori/down");
		UI.fire1Button = trova("fire1");
		UI.fire2Button = trova("fire2");
		UI.pauseButton = trova("pausa");
		UI.axeButton = trova("powerupAscia");
		UI.hammerButton = trova("powerupMartello");
		PauseUI.panel = trova("pausePanel");
		PauseUI.cityName = trova("pausePanel/cityName");
		PauseUI.playAgainBtn = trova("pausePanel/playAgainBtn");
		PauseUI.continueBtn = trova("pausePanel/continueBtn");
		PauseUI.backToMenuBtn = trova("pausePanel/backToMenuBtn");
		MsgBoxUI.panel = trova("msgBox");
		MsgBoxUI.text = trova("msgBox/text");
		MsgBoxUI.cityName = trova("msgBox/cityName");
		MsgBoxUI.xBtn = trova("msgBox/xBtn");
		StatsUI.panel = trova("statsPanel");
		StatsUI.titolo = trova("statsPanel/titolo");
		StatsUI.punti = trova("statsPanel/punti");
		StatsUI.tempo = trova("statsPanel/tempo");
		StatsUI.stelle = new GameObject[] { trova("statsPanel/stella1"), trova("statsPanel/stella2"), trova("statsPanel/stella3") };
		StatsUI.playAgainBtn = trova("statsPanel/playAgainBtn");
		StatsUI.nextLevelBtn = trova("statsPanel/nextLevelBtn");
		StatsUI.fbShareBtn = trova("statsPanel/fbShareBtn");
		StatsUI.backToMenuBtn = trova("statsPanel/backToMenuBtn");
		puntiText = trova("punti").GetComponent<TextMesh>();
		tempoText = trova("tempo").GetComponent<TextMesh>();
		barraEnergia = trova("energia/barra").transform;

		// PlayerControl cerca per nome i bottoni delle statistiche: il pannello resta attivo ma fuori
		// dallo schermo; pausa e messaggio si spengono qui perche' non gli rubino i nomi
		statsInVista = StatsUI.panel.transform.localPosition;
		// Moving the panel 100 units up in local space takes it out of view without deactivating
		// it; mostraStatistiche puts it back at statsInVista.
		StatsUI.panel.transform.localPosition = statsInVista + 100f * Vector3.up;
		PauseUI.panel.SetActive(false);
		MsgBoxUI.panel.SetActive(false);
		// The powerup buttons start hidden; these calls need the UI fields filled above.
		ActivateAxeButton(false);
		ActivateHammerButton(false);
	}

	void Start()
	{
		// preparaEdifici runs before the coroutines because finestraLibera iterates edificiPerArea
		// from the first spawn attempt.
		preparaEdifici();
		UpdatePlayerPointsUI();
		aggiornaTimerUI();
		suonaMusicaSublevel();
		StartCoroutine(spawnSuFinestre());
		StartCoroutine(spawnVeicoli());
	}

	void aggiungiAlPool(string path, int quanti, bool puoCrescere = false)
	{
		GameObject prefab = Resources.Load<GameObject>(path);
		if (prefab == null) {
			Debug.LogError("GameLogic: manca la risorsa " + path);
			return;
		}
		PooledObject res;
		// Tops the pool up to quanti copies keyed by prefab name: with 3 copies present and quanti
		// 10, 7 are added; with 12 present, 0 are added.
		int presenti = ObjectPool.shared.resourcesPool.TryGetValue(prefab.name, out res) ? res.copie.Count : 0;
		ObjectPool.shared.AddResource(prefab, Mathf.Max(0, quanti - presenti), puoCrescere);
	}

	void riempiPoolSublevel(Sublevel sl)
	{
		// Clearing means only the current sublevel's items can appear at windows, while copies
		// pooled for earlier sublevels stay in the pool; null arrays in the sublevel count as
		// empty.
		scelteFinestre.Clear();
		foreach (Vehicle v in sl.vehicles ?? new Vehicle[0]) aggiungiAlPool(v.path, v.maxInScene);
		foreach (Bonus b in sl.bonuses ?? new Bonus[0]) perFinestre('B', b.path, b.maxInScene);
		foreach (PowerUp p in sl.powerUps ?? new PowerUp[0]) {
			foreach (string path in pathsDi(p)) perFinestre('P', path, p.maxInScene);
		}
		// Power-downs are pooled with one copy each and share the 'P' tag with power-ups, so
		// spawnSuFinestre creates them through createPowerup.
		foreach (PowerDown p in sl.powerDowns ?? new PowerDown[0]) perFinestre('P', p.path, 1);
		foreach (ThrowableItem it in sl.items ?? new ThrowableItem[0]) perFinestre('T', it.path, it.maxInScene);
	}

	void perFinestre(char tipo, string path, int quanti)
	{
		aggiungiAlPool(path, quanti);
		// The stored name is the last path segment, which matches the pool key because a loaded
		// Resources asset is named after its file.
		scelteFinestre.Add(new KeyValuePair<char, string>(tipo, nomeDaPath(path)));
	}

	static List<string> pathsDi(PowerUp p)
	{
		// Combines both fields: paths {"a","b"} plus path "c" gives a, b, c; an empty path adds
		// nothing.
		List<string> paths = new List<string>(p.paths ?? new string[0]);
		if (!string.IsNullOrEmpty(p.path)) paths.Add(p.path);
		return paths;
	}

	static string nomeDaPath(string path)
	{
		// With no slash LastIndexOf gives -1, so the whole string is returned; "Effect/Shot" gives
		// "Shot".
		return path.Substring(path.LastIndexOf('/') + 1);
	}

	// Le aree sono i figli di /BUILDINGS, ogni area contiene i palazzi: primo figlio il Building,
	// accanto il contenitore dei collider d'aggancio
	void preparaEdifici()
	{
		Transform aree = GameObject.Find("/BUILDINGS").transform;
		int nAree = aree.childCount;
		edificiPerArea = new List<Building>[nAree];
		danniArea = new int[nAree];
		danniMaxArea = new int[nAree];
		for (int a = 0; a < nAree; a++) {
			edificiPerArea[a] = new List<Building>();
			foreach (Transform palazzo in aree.GetChild(a)) {
				// Only the first child of each palazzo is checked for a Building; palazzi without
				// one are skipped and add nothing to the area's maximum damage.
				Building b = palazzo.GetChild(0).GetComponent<Building>();
				if (b == null) continue;
				b.nArea = a;
				Block[] blocchi = b.GetComponentsInChildren<Block>();
				// Both block counters start at the total number of Block components under the
				// building.
				b.notDamagedBlocksNum = b.notFullDamagedBlocksNum = blocchi.Length;
				// An area of 10 blocks gets a maximum of 20 units, so 20 increaseDamage calls for
				// that area bring its ratio to 1.
				danniMaxArea[a] += blocchi.Length * danniPerBlocco;
				// A zero dimPalazzo is filled in from the combined renderer bounds of the
				// building's children.
				if (b.dimPalazzo == Vector3.zero) {
					b.dimPalazzo = GameLogicStatic.getBoundsFromChildren(b.gameObject).size;
				}
				// The colliders object becomes a sibling of the Building under the palazzo, placed
				// at the building's position, and is handed to createBuildingColliders to
				// populate.
				GameObject colliders = new GameObject("colliders");
				colliders.transform.parent = palazzo;
				colliders.transform.position = b.transform.position;
				b.createBuildingColliders(colliders);
				foreach (Block blocco in blocchi) {
					// Only blocks whose FinestraApribile returns true become spawn windows for
					// finestraLibera.
					if (blocco.FinestraApribile()) b.addSpawnableWindow(blocco);
				}
				edificiPerArea[a].Add(b);
			}
		}
	}

	#endregion

	#region suoni

	public Dictionary<string, AudioSource> GetSoundsDictionary()
	{
		return suoni;
	}

	public AudioSource PlaySound(string name, float delay = 0f, bool loop = false)
	{
		AudioSource s;
		// Unknown names log a warning and return null, so callers must handle a null result.
		if (!suoni.TryGetValue(name, out s)) {
			Debug.LogWarning("GameLogic: suono '" + name + "' assente");
			return null;
		}
		s.loop = loop;
		// loop is set before either branch; with a delay the source plays after that many scaled
		// seconds even if it is already playing, while without a delay a source that is already
		// playing is left as it is.
		if (delay > 0) {
			StartCoroutine(suonaDopo(s, delay));
		} else if (!s.isPlaying) {
			s.Play();
		}
		return s;
	}

	IEnumerator suonaDopo(AudioSource s, float delay)
	{
		yield return new WaitForSeconds(delay);
		s.Play();
	}

	public void StopSound(string name)
	{
		AudioSource s;
		if (suoni.TryGetValue(name, out s)) s.Stop();
	}

	public AudioSource GetCurrentMusicPlaying()
	{
		return musicaCorrente;
	}

	public void StopCurrentMusic()
	{
		if (musicaCorrente != null) musicaCorrente.Stop();
	}

	// la musica "musicaSublevelN" del sublevel, o l'ultima che c'e' prima di N
	void suonaMusicaSublevel()
	{
		StopCurrentMusic();
		// Searches downward from the current sublevel: in sublevel 3 with only musicaSublevel0 and
		// musicaSublevel2 present it picks 2; a failed TryGetValue sets musicaCorrente to null, so
		// if none is found no music plays.
		for (int i = GameLogicStatic.currentSublevel; i >= 0 && !suoni.TryGetValue("musicaSublevel" + i, out musicaCorrente); i--) { }
		// Keys in suoni are clip names, so playing by the clip's name looks up this same source
		// and starts it looping.
		if (musicaCorrente != null) PlaySound(musicaCorrente.clip.name, 0f, true);
	}

	#endregion

	#region HUD

	public string GetCurrentCityName()
	{
		return tutorial ? "TUTORIAL" : livello.name;
	}

	public MySmoothFollow GetCameraScript()
	{
		return GameObject.Find("/DISPLAY/MainCameraParent").GetComponent<MySmoothFollow>();
	}

	public void UpdatePlayerPointsUI()
	{
		puntiText.text = GameLogicStatic.points.ToString();
	}

	public void UpdatePlayerEnergyBar()
	{
		// The energy fraction drives the bar's x scale: 30 of 120 gives 0.25; negative energy is
		// clamped to 0 and ends the level as a loss.
		float quota = Mathf.Max(0f, player.playerCurrentEnergy / player.playerMaxEnergy);
		barraEnergia.localScale = new Vector3(quota, 1f, 1f);
		if (player.playerCurrentEnergy <= 0) {
			LevelCompletedOrGameOver(false);
		}
	}

	static string formattaTempo(float sec)
	{
		// Rounds up and floors at zero: 61.2 s shows as "1 : 02", and negative time as "0 : 00".
		int s = Mathf.CeilToInt(Mathf.Max(0f, sec));
		return (s / 60) + " : " + (s % 60).ToString("D2");
	}

	void aggiornaTimerUI()
	{
		tempoText.text = formattaTempo(tempoRimasto);
	}

	// il timer conta il tempo che resta per le 3 stelle; la sveglia ne aggiunge
	public void addToTimer(float sec)
	{
		// Positive seconds lower the elapsed time that calcolaStelle uses, so added time can raise
		// the star count.
		tempoRimasto += sec;
		aggiornaTimerUI();
	}

	void Update()
	{
		if (livelloFinito) return;
		// Uses scaled delta time, so the countdown stops while Time.timeScale is 0.
		tempoRimasto -= Time.deltaTime;
		aggiornaTimerUI();
	}

	public void ActivateAxeButton(bool attiva)
	{
		UI.axeButton.SetActive(attiva);
	}

	public void ActivateHammerButton(bool attiva)
	{
		UI.hammerButton.SetActive(attiva);
	}

	public bool IsAxeButtonActive()
	{
		return UI.axeButton.activeSelf;
	}

	public bool IsHammerButtonActive()
	{
		return UI.hammerButton.activeSelf;
	}

	// il bottone del martello in uso pulsa per sec secondi
	public IEnumerator animazioneBottoneMartelloAttivo(float sec)
	{
		Transform bottone = UI.hammerButton.transform;
		Vector3 scala = bottone.localScale;
		// Toggles every 0.25 scaled seconds, enlarged at 0, 0.5, 1 and normal at 0.25, 0.75; the
		// original scale is restored at the end.
		for (float t = 0; t < sec; t += 0.25f) {
			bottone.localScale = ((int)(t * 4) % 2 == 0) ? scala * 1.2f : scala;
			yield return new WaitForSeconds(0.25f);
		}
		bottone.localScale = scala;
	}

	// un materiale condiviso lampeggia una volta sola anche se lo chiedono piu' blocchi
	public void MaterialBlink(Material mat, float sec)
	{
		// Null materials and materials already blinking are ignored, so a shared material blinks
		// once.
		if (mat == null || materialiLampeggianti.Contains(mat)) return;
		StartCoroutine(lampeggiaMateriale(mat, sec));
	}

	IEnumerator lampeggiaMateriale(Material mat, float sec)
	{
		// StartCoroutine runs this body up to its first yield immediately, so the material is in
		// the list before MaterialBlink returns; alpha goes to 0 on even tenths of a second.
		materialiLampeggianti.Add(mat);
		Color colore = mat.color, spento = colore;
		spento.a = 0f;
		for (float t = 0; t < sec; t += 0.1f) {
			mat.color = ((int)(t * 10) % 2 == 0) ? spento : colore;
			yield return new WaitForSeconds(0.1f);
		}
		mat.color = colore;
		materialiLampeggianti.Remove(mat);
	}

	#endregion

	#region finestre, veicoli e aree

	IEnumerator spawnSuFinestre()
	{
		// Each attempt waits first, then skips silently when there is no free window or no window
		// choice; the loop ends once livelloFinito is set.
		while (!livelloFinito) {
			yield return new WaitForSeconds(secTraSpawnFinestre);
			Block finestra = finestraLibera();
			if (finestra == null || scelteFinestre.Count == 0) continue;
			// Picks uniformly among entries, so with choices 'B', 'P', 'P' a bonus comes out one
			// time in three.
			KeyValuePair<char, string> scelta = scelteFinestre[GameLogicStatic.rnd.Next(scelteFinestre.Count)];
			if (scelta.Key == 'B') {
				finestra.createBonus(scelta.Value);
			} else if (scelta.Key == 'P') {
				finestra.createPowerup(scelta.Value);
			} else {
				finestra.throwObject(scelta.Value);
			}
		}
	}

	// una finestra intatta e vuota di un palazzo ancora buono per lo spawn, vicino al koala
	Block finestraLibera()
	{
		List<Block> libere = new List<Block>();
		float xPlayer = GameLogicStatic.mainPlayerContainer.position.x;
		foreach (List<Building> area in edificiPerArea) {
			foreach (Building b in area) {
				// Buildings more than 40 units along x from the player container are ignored.
				if (Mathf.Abs(b.transform.position.x - xPlayer) > 40f) continue;
				foreach (Block f in b.getSpawnableWindows()) {
					// A window qualifies only when it is undamaged, holds no item and is active in
					// the hierarchy.
					if (f.damage == 0 && f.itemOnWindow == null && f.gameObject.activeInHierarchy) libere.Add(f);
				}
			}
		}
		return libere.Count == 0 ? null : libere[GameLogicStatic.rnd.Next(libere.Count)];
	}

	IEnumerator spawnVeicoli()
	{
		while (!livelloFinito) {
			yield return new WaitForSeconds(secTraVeicoli);
			// Reads the current sublevel's vehicles on every pass, so a sublevel change switches
			// the vehicle mix from the next spawn.
			Vehicle[] veicoli = GameLogicStatic.sublevelParams.vehicles;
			if (veicoli == null || veicoli.Length == 0) continue;
			string nome = nomeDaPath(veicoli[GameLogicStatic.rnd.Next(veicoli.Length)].path);
			GameObject v = ObjectPool.shared.GetPooledObject(nome);
			// A null from the pool skips this spawn.
			if (v == null) continue;
			// le auto vanno verso sinistra: nascono a destra; gli oggetti volanti da un lato a caso
			float lato = (v.GetComponent<OggettoVolanteBehaviour>() != null && GameLogicStatic.rnd.Next(2) == 0) ? -1f : 1f;
			// torna sulla sua corsia (y e z del prefab): un'auto distrutta e' rimasta parcheggiata a -1000
			Vector3 pos = ObjectPool.shared.resourcesPool[nome].gameObject.transform.position;
			// Cars appear distanzaSpawnVeicoli to the right; flying objects appear on the left
			// half the time.
			pos.x = GameLogicStatic.mainPlayerContainer.position.x + lato * distanzaSpawnVeicoli;
			v.transform.position = pos;
			v.SetActive(true);
		}
	}

	public void removeBuldingForSpawning(Building building, int nArea)
	{
		// Removes the building from window spawning only; its area's damage accounting is
		// untouched.
		edificiPerArea[nArea].Remove(building);
	}

	// media delle percentuali di distruzione delle aree
	float percentualeDistruzione()
	{
		float somma = 0;
		for (int a = 0; a < danniArea.Length; a++) {
			// Each area counts as its damage ratio, and an area with a zero maximum counts as
			// fully destroyed: areas at 10/20 and 20/20 give (0.5 + 1) / 2 = 75%.
			somma += danniMaxArea[a] == 0 ? 1f : (float)danniArea[a] / danniMaxArea[a];
		}
		return danniArea.Length == 0 ? 0 : 100f * somma / danniArea.Length;
	}

	public void increaseDamage(int nArea)
	{
		danniArea[nArea]++;
		float perc = percentualeDistruzione();
		Sublevel[] sl = livello.sublevels;
		// May advance several sublevels in one call: with thresholds 30 and 60, reaching 65% from
		// sublevel 0 moves to sublevel 2 if it exists; the last sublevel is never passed, and each
		// step refills the pool and restarts the music.
		while (GameLogicStatic.currentSublevel < sl.Length - 1 && perc >= sl[GameLogicStatic.currentSublevel].untilDamage) {
			GameLogicStatic.currentSublevel++;
			GameLogicStatic.sublevelParams = sl[GameLogicStatic.currentSublevel];
			riempiPoolSublevel(GameLogicStatic.sublevelParams);
			suonaMusicaSublevel();
			Debug.Log("GameLogic: sublevel " + GameLogicStatic.currentSublevel + " (citta' distrutta al " + (int)perc + "%)");
		}
		// Only the first call at or above 100% schedules the win.
		if (perc >= 100f && !cittaDistrutta) {
			cittaDistrutta = true;
			StartCoroutine(vittoriaDopoCrollo());
		}
	}

	// si lascia cadere l'ultimo palazzo prima di chiudere il livello
	IEnumerator vittoriaDopoCrollo()
	{
		// Waits 3 scaled seconds before closing the level.
		yield return new WaitForSeconds(3f);
		LevelCompletedOrGameOver(true);
	}

	#endregion

	#region fine livello

	public void LevelCompletedOrGameOver(bool vinto)
	{
		// Any later call, win or loss, is ignored once the level has ended.
		if (livelloFinito) return;
		livelloFinito = true;
		StopCurrentMusic();
		// A win locks the controls and plays the victory, a loss starts the game-over animation,
		// and both then show the stats.
		if (vinto) {
			player.AttivaControlli(false);
			player.Vittoria();
			PlaySound("vittoria");
		} else {
			StartCoroutine(player.AnimazioneGameOver());
		}
		StartCoroutine(mostraStatistiche(vinto));
	}

	int calcolaStelle()
	{
		// Elapsed time is the budget minus the remaining time: with secFor3stars 120, 100 s
		// elapsed gives 3 stars, 200 s gives 2 and 250 s gives 1.
		float tempo = livello.secFor3stars - tempoRimasto;
		return tempo <= livello.secFor3stars ? 3 : (tempo <= 2 * livello.secFor3stars ? 2 : 1);
	}

	bool livelloSuccessivo(out int z, out int l)
	{
		z = GameLogicStatic.currentZone;
		l = GameLogicStatic.currentLevel + 1;
		// Past the zone's last level it moves to level 0 of the next zone; false means the
		// finished level was the last of the last zone.
		if (l >= zc.zones[z].levels.Length) {
			z++;
			l = 0;
		}
		return z < zc.zones.Length;
	}

	bool sbloccato(int z, int l)
	{
		PlayerData pd = GameLogicStatic.playerData;
		// Compares the zone first, then the level within the last unlocked zone: with zone 2,
		// level 3 unlocked, zone 1 level 9 and zone 2 level 3 count as unlocked, but zone 2 level
		// 4 does not.
		return z < pd.lastUnlockedZone || (z == pd.lastUnlockedZone && l <= pd.lastUnlockedLevel);
	}

	void sbloccaProgressi(int stelle)
	{
		PlayerData pd = GameLogicStatic.playerData;
		int zona = GameLogicStatic.currentZone;
		// Stars are stored first, so getCollectedStars below already includes this level's result.
		GameLogicStatic.setLevelStars(zona, GameLogicStatic.currentLevel, stelle);
		int z, l;
		if (livelloSuccessivo(out z, out l)) {
			// The next level of the same zone unlocks freely; the first level of a new zone needs
			// the collected stars to reach that zone's starsToUnlock.
			if (!sbloccato(z, l) && (z == zona || GameLogicStatic.getCollectedStars() >= zc.zones[z].starsToUnlock)) {
				pd.lastUnlockedZone = z;
				pd.lastUnlockedLevel = l;
				Debug.Log("GameLogic: sbloccato zona " + z + " livello " + l);
			}
		}
		if (GameLogicStatic.currentLevel == zc.zones[zona].levels.Length - 1) {
			// The zone achievement is oceaniaFull offset by the zone index, so the enum must list
			// the zone achievements consecutively in zone order.
			pd.addToAchievement((PlayerData.achievementType)((int)PlayerData.achievementType.oceaniaFull + zona), true);
			if (zona == zc.zones.Length - 1) {
				pd.addToAchievement(PlayerData.achievementType.tuttiContinentiFull, true);
			}
		}
	}

	IEnumerator mostraStatistiche(bool vinto)
	{
		// Stars are counted when the level ends; a loss or the tutorial gives 0.
		int stelle = vinto && !tutorial ? calcolaStelle() : 0;
		// This wait runs on scaled time, before Time.timeScale is set to 0 at the end of this
		// method.
		yield return new WaitForSeconds(3f);
		PlayerData pd = GameLogicStatic.playerData;
		if (vinto && !tutorial) {
			sbloccaProgressi(stelle);
		}
		// The best score is raised before saving, and is then submitted and followed by the
		// end-of-level achievement checks.
		if (GameLogicStatic.points > pd.personalHighScore) {
			pd.personalHighScore = GameLogicStatic.points;
		}
		GameLogicStatic.SavePlayerData();
		pd.invioHighScore(GameLogicStatic.points);
		pd.checkAchievementsAtEndLevel();

		// The elapsed time shown uses the same rounding as the HUD timer.
		string tempo = formattaTempo(livello.secFor3stars - tempoRimasto);
		StatsUI.titolo.GetComponent<TextMesh>().text = vinto ? GameLogicStatic.getTranslation("UI", "haiVinto", "HAI VINTO!") : GameLogicStatic.getTranslation("UI", "gameOver", "GAME OVER");
		StatsUI.punti.GetComponent<TextMesh>().text = GameLogicStatic.points.ToString();
		StatsUI.tempo.GetComponent<TextMesh>().text = tempo;
		for (int i = 0; i < StatsUI.stelle.Length; i++) {
			StatsUI.stelle[i].GetComponent<SpriteRenderer>().enabled = i < stelle;
		}
		int z, l;
		bool esisteSuccessivo = livelloSuccessivo(out z, out l);
		// The next-level button appears after a non-tutorial win either when there is no next
		// level, where NextLevel leads to "Congratulations", or when the next level is unlocked.
		StatsUI.nextLevelBtn.SetActive(vinto && !tutorial && (!esisteSuccessivo || sbloccato(z, l)));
		StatsUI.panel.transform.localPosition = statsInVista;
		player.StatsPanelControls = true;
		// Freezes scaled time; GameLogicStatic.feedbackBtn waits on real time so button feedback
		// still works on this panel.
		Time.timeScale = 0;
		Debug.Log("GameLogic: " + (vinto ? "livello completato" : "game over") + ", punti " + GameLogicStatic.points + ", tempo " + tempo + ", stelle " + stelle);
	}

	public void RestartCurrentLevel()
	{
		// Reloads the current scene through the loading screen.
		StartCoroutine(GameLogicStatic.LoadLevelWithBridge(Application.loadedLevelName));
	}

	public void NextLevel()
	{
		int z, l;
		// After the last level of the last zone, the "Congratulations" scene is loaded instead.
		string scena = livelloSuccessivo(out z, out l) ? zc.zones[z].levels[l].scene : "Congratulations";
		StartCoroutine(GameLogicStatic.LoadLevelWithBridge(scena));
	}

	public void BackToMenu()
	{
		// The tutorial returns to the menu's home view, and any other level returns to the world
		// map.
		GameLogicStatic.menuLogic = tutorial ? GameLogicStatic.menuLogicType.home : GameLogicStatic.menuLogicType.worldMap;
		StartCoroutine(GameLogicStatic.LoadLevelWithBridge("MenuMappa"));
	}

	public void ShareOnFacebook()
	{
		// Shares the city name and the score as quote text, escaped for the URL query.
		string testo = GetCurrentCityName() + ": " + GameLogicStatic.points + " punti";
		Application.OpenURL("https://www.facebook.com/sharer/sharer.php?quote=" + Uri.EscapeDataString(testo));
	}

	#endregion
}
