/*
 * Keeps state shared across scenes in static fields, such as the current zone, level and sublevel
 * indices, points, player data and the active GameLogic. It also loads zones, translations and the
 * player save as XML and offers text helpers and animation coroutines for scenes to start. The
 * static constructor loads the player data on first access, and that load reads the zone list to
 * size the per-level star arrays. Scene changes made through LoadLevelWithBridge go through
 * "LoadingScreen", with the target kept in nextSceneToLoadAfterLoadingScreen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;

/// <summary>
/// Stato condiviso fra le scene, coroutine di animazione comuni, traduzioni e salvataggio dei dati del giocatore.
/// </summary>
public static class GameLogicStatic
{
	public enum menuLogicType { home, worldMap }

	public static PlayerData playerData;
	public static GameLogic currentGameLogic;
	public static Transform mainPlayerContainer;
	public static int points;
	/// <summary>
	/// A single random generator shared by every scene.
	/// </summary>
	public static System.Random rnd = new System.Random();
	public static int currentZone, currentLevel, currentSublevel;
	public static Sublevel sublevelParams;
	public static menuLogicType menuLogic = menuLogicType.home;
	/// <summary>
	/// Set by LoadLevelWithBridge before "LoadingScreen" is loaded, for that scene to read.
	/// </summary>
	public static string nextSceneToLoadAfterLoadingScreen;
	public static Material lastBlockOverlayMaterial;

	const string playerDataFile = "playerData.xml";
	const string tutorialPopupPath = "/DISPLAY/MainCameraParent/MainCamera/HUD/noFix/tutorial";
	/// <summary>
	/// The button tint while tapped and the neutral tint it returns to.
	/// </summary>
	static readonly Color tappedColor = new Color(0.64f, 0.64f, 0.64f), untappedColor = new Color(1f, 1f, 1f);
	static MacroZoneCollection zones;
	static TranslationCollection translations;

	static GameLogicStatic()
	{
		// Runs on first access to any member of this class, and it also loads the zone list.
		LoadPlayerData();
	}

	#region dati

	static T readXml<T>(string resPath)
	{
		TextAsset txt = Resources.Load<TextAsset>(resPath);
		// A missing asset logs and yields default(T), which is null for class types; malformed XML
		// makes Deserialize throw.
		if (txt == null) { Debug.LogError("GameLogicStatic: manca la risorsa " + resPath); return default(T); }
		return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(txt.text));
	}

	/// <summary>Zone e livelli letti una volta da Resources "Data/zones".</summary>
	public static MacroZoneCollection getZoneCollection()
	{
		// Cached after a successful load; a failed load stays null and is retried on the next
		// call.
		if (zones == null) zones = readXml<MacroZoneCollection>("Data/zones");
		return zones;
	}

	public static string getTranslation(string group, string key, string defaultText = null)
	{
		if (translations == null) translations = readXml<TranslationCollection>("Data/translations");
		// The first group with a matching name and the first topic with the key win; without a
		// match defaultText is returned, or the key itself when no default is given.
		if (translations != null && translations.groups != null)
			foreach (TranslationGroup g in translations.groups)
				if (g.name == group && g.topics != null)
					foreach (Topic t in g.topics)
						if (t.key == key) return t.text;
		return defaultText ?? key;
	}

	static string playerDataPath { get { return Path.Combine(Application.persistentDataPath, playerDataFile); } }

	/// <summary>Legge i dati salvati (o ne crea di nuovi) e collega i report degli achievement di Arena.</summary>
	public static void LoadPlayerData()
	{
		if (playerData != null)
		{
			// Unhooks the previous instance's handlers so that after a reload only the new
			// instance is subscribed.
			BDArenaConnectorManager.ArenaAchievementsReportAchievementSuccessfullyCompletedEvent -= playerData.ReportAchSuccess;
			BDArenaConnectorManager.ArenaAchievementsReportAchievementDidFailEvent -= playerData.ReportAchFailure;
		}
		PlayerData pd = null;
		// An unreadable file is logged and replaced with fresh defaults below.
		if (File.Exists(playerDataPath))
		{
			try
			{
				using (StreamReader r = new StreamReader(playerDataPath))
					pd = (PlayerData)new XmlSerializer(typeof(PlayerData)).Deserialize(r);
			}
			catch (System.Exception e) { Debug.LogError("PlayerData illeggibile: " + e.Message); }
		}
		if (pd == null) pd = new PlayerData();
		// A fresh PlayerData supplies the current array lengths, and saved arrays only grow to
		// them: a save with 15 achievement slots against 19 is padded with default values.
		PlayerData nuovo = new PlayerData();
		pd.isTutorialViewed = resize(pd.isTutorialViewed, nuovo.isTutorialViewed.Length);
		pd.achievement = resize(pd.achievement, nuovo.achievement.Length);
		MacroZoneCollection zc = getZoneCollection();
		int nZone = zc == null ? 0 : zc.zones.Length;
		// The star arrays are resized to the zone count, then each one to that zone's level count.
		pd.highScoreForZoneLevel = resize(pd.highScoreForZoneLevel, nZone);
		for (int z = 0; z < nZone; z++)
			pd.highScoreForZoneLevel[z] = resize(pd.highScoreForZoneLevel[z], zc.zones[z].levels.Length);
		playerData = pd;
		BDArenaConnectorManager.ArenaAchievementsReportAchievementSuccessfullyCompletedEvent += pd.ReportAchSuccess;
		BDArenaConnectorManager.ArenaAchievementsReportAchievementDidFailEvent += pd.ReportAchFailure;
	}

	/// <summary>
	/// Null becomes empty and shorter arrays grow with default values; longer arrays are kept as
	/// they are.
	/// </summary>
	static T[] resize<T>(T[] a, int len)
	{
		if (a == null) a = new T[0];
		if (a.Length < len) System.Array.Resize(ref a, len);
		return a;
	}

	public static void SavePlayerData()
	{
		// Creates the folder if needed and overwrites the whole file.
		Directory.CreateDirectory(Application.persistentDataPath);
		using (StreamWriter w = new StreamWriter(playerDataPath))
			new XmlSerializer(typeof(PlayerData)).Serialize(w, playerData);
	}

	/// <summary>highScoreForZoneLevel[zona][livello] tiene le stelle migliori (0-3) del livello.</summary>
	public static void setLevelStars(int zone, int level, int stars)
	{
		int[] zona = playerData.highScoreForZoneLevel[zone];
		// Keeps the best result, so 2 stored and 1 earned leaves 2; the data is saved on every
		// call.
		if (stars > zona[level]) zona[level] = stars;
		SavePlayerData();
	}

	public static int getCollectedStars()
	{
		int tot = 0;
		foreach (int[] zona in playerData.highScoreForZoneLevel)
			foreach (int stelle in zona) tot += stelle;
		return tot;
	}

	public static void clearDeviceCache()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	#endregion

	#region testi e utilità

	/// <summary>Va a capo fra le parole perché nessuna riga superi width caratteri (una parola più lunga resta intera).</summary>
	public static string wrapString(string text, int width)
	{
		// Null or empty input is returned unchanged; existing newlines are kept, and runs of
		// spaces collapse to one.
		if (string.IsNullOrEmpty(text)) return text;
		StringBuilder sb = new StringBuilder();
		int lineLen = 0;
		foreach (string riga in text.Split('\n'))
		{
			if (sb.Length > 0) sb.Append('\n');
			lineLen = 0;
			foreach (string parola in riga.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
			{
				// With width 6, "aa bbb cc" becomes "aa bbb" then "cc": 2 + 1 + 3 = 6 fits, but 6
				// + 1 + 2 = 9 does not.
				if (lineLen > 0 && lineLen + 1 + parola.Length > width) { sb.Append('\n'); lineLen = 0; }
				else if (lineLen > 0) { sb.Append(' '); lineLen++; }
				sb.Append(parola);
				lineLen += parola.Length;
			}
		}
		return sb.ToString();
	}

	/// <summary>Indice della n-esima (da 1) occorrenza di c in text, -1 se non c'è.</summary>
	public static int getNthIndexOf(char c, string text, int n)
	{
		// For "a,b,c" and n 2 it returns 3; an n of 0 or less never reaches zero and gives -1.
		for (int i = 0; i < text.Length; i++)
			if (text[i] == c && --n == 0) return i;
		return -1;
	}

	/// <summary>Le AudioSource di obj per nome della loro clip.</summary>
	public static Dictionary<string, AudioSource> getSoundsByClip(GameObject obj)
	{
		Dictionary<string, AudioSource> suoni = new Dictionary<string, AudioSource>();
		// Sources that share a clip name collapse to the last one.
		foreach (AudioSource s in obj.GetComponents<AudioSource>()) suoni[s.clip.name] = s;
		return suoni;
	}

	public static Bounds getBoundsFromChildren(GameObject obj)
	{
		Renderer[] renderers = obj.transform.GetComponentsInChildren<Renderer>();
		// With no renderers the bounds are a zero-size box at the object's position.
		if (renderers.Length == 0) return new Bounds(obj.transform.position, Vector3.zero);
		Bounds b = renderers[0].bounds;
		for (int i = 1; i < renderers.Length; i++) b.Encapsulate(renderers[i].bounds);
		return b;
	}

	#endregion

	#region coroutine

	public static IEnumerator move(GameObject obj, Vector3 target, float sec = 0.3f, float delay = 0f)
	{
		if (delay > 0) yield return new WaitForSeconds(delay);
		Vector3 start = obj.transform.position;
		// Progress is t / sec on scaled time; with sec 0 the loop is skipped and the object snaps
		// to the target.
		for (float t = 0; t < sec; t += Time.deltaTime)
		{
			obj.transform.position = Vector3.Lerp(start, target, t / sec);
			yield return null;
			// Stops if the object was destroyed during the frame wait.
			if (obj == null) yield break;
		}
		obj.transform.position = target;
	}

	public static IEnumerator zoom(GameObject obj, float scale, float sec)
	{
		// The target is the starting scale times scale, so 0.5 halves the object.
		Vector3 start = obj.transform.localScale, target = start * scale;
		for (float t = 0; t < sec; t += Time.deltaTime)
		{
			obj.transform.localScale = Vector3.Lerp(start, target, t / sec);
			yield return null;
			if (obj == null) yield break;
		}
		obj.transform.localScale = target;
	}

	/// <summary>Ruota obj attorno all'asse Y del mondo di angle gradi in sec; con rotoYfinale la Y finale è fissata esatta (start + angle).</summary>
	public static IEnumerator turnOnSpot(GameObject obj, float angle, float sec, float delay = 0f, bool rotoYfinale = false)
	{
		if (delay > 0) yield return new WaitForSeconds(delay);
		float targetY = obj.transform.eulerAngles.y + angle, ruotato = 0f;
		while (Mathf.Abs(ruotato) < Mathf.Abs(angle))
		{
			// Each step is the angle scaled by frame time, and a step that would overshoot is cut
			// so the total equals the angle exactly; with sec 0 or less the whole turn is one
			// step.
			float passo = sec > 0 ? angle * Time.deltaTime / sec : angle;
			if (Mathf.Abs(ruotato + passo) > Mathf.Abs(angle)) passo = angle - ruotato;
			obj.transform.Rotate(0f, passo, 0f, Space.World);
			ruotato += passo;
			if (Mathf.Abs(ruotato) < Mathf.Abs(angle)) { yield return null; if (obj == null) yield break; }
		}
		if (rotoYfinale)
		{
			Vector3 e = obj.transform.eulerAngles;
			// targetY is the start plus the angle without wrapping, so a start of 350 and an angle
			// of 20 give 370.
			e.y = targetY;
			obj.transform.eulerAngles = e;
		}
	}

	/// <summary>Abbassa from fino a fermarlo mentre to parte da 0 e arriva al suo volume.</summary>
	public static IEnumerator Crossfade(AudioSource from, AudioSource to, float sec)
	{
		// Volumes are captured first so that both sources end at their starting values.
		float fromVol = from.volume, toVol = to.volume;
		to.volume = 0f;
		if (!to.isPlaying) to.Play();
		for (float t = 0; t < sec; t += Time.deltaTime)
		{
			from.volume = Mathf.Lerp(fromVol, 0f, t / sec);
			to.volume = Mathf.Lerp(0f, toVol, t / sec);
			yield return null;
		}
		from.Stop();
		// from is stopped and gets its volume back, so a later Play on it is at full level.
		from.volume = fromVol;
		to.volume = toVol;
	}

	/// <summary>Tinge il bottone e suona soundName per sec secondi reali: funziona anche con Time.timeScale a 0.</summary>
	public static IEnumerator feedbackBtn(GameObject btn, float sec, Dictionary<string, AudioSource> sounds, string soundName)
	{
		AudioSource suono;
		if (sounds != null && sounds.TryGetValue(soundName, out suono)) suono.Play();
		SpriteRenderer sr = btn.GetComponent<SpriteRenderer>();
		if (sr != null) sr.color = tappedColor;
		// Real time lets the tint end while Time.timeScale is 0, as it is on the stats panel.
		float fine = Time.realtimeSinceStartup + sec;
		while (Time.realtimeSinceStartup < fine) yield return null;
		if (sr != null) sr.color = untappedColor;
	}

	/// <summary>Mostra una volta sola il popup del tutorial (sprite Background/Tutorial/&lt;tipo&gt;) per sec secondi.</summary>
	public static IEnumerator ShowTutorial(PlayerData.tutorialType tutorialType, float sec, float delay = 0f)
	{
		int i = (int)tutorialType;
		if (playerData.isTutorialViewed[i]) yield break;
		// Marked viewed and saved before the delay, so the popup will not show again even if it is
		// missing or the scene changes during the wait.
		playerData.isTutorialViewed[i] = true;
		SavePlayerData();
		if (delay > 0) yield return new WaitForSeconds(delay);
		GameObject popup = GameObject.Find(tutorialPopupPath);
		if (popup == null) yield break;
		SpriteRenderer sr = popup.GetComponent<SpriteRenderer>();
		sr.sprite = Resources.Load<Sprite>("Background/Tutorial/" + tutorialType);
		sr.enabled = true;
		Debug.Log("Tutorial: " + tutorialType);
		yield return new WaitForSeconds(sec);
		sr.enabled = false;
	}

	public static IEnumerator LoadLevel(string name, float delaySec)
	{
		if (delaySec > 0) yield return new WaitForSeconds(delaySec);
		Application.LoadLevel(name);
	}

	/// <summary>Passa dalla scena di caricamento; per la scena di un livello fissa anche zona e livello correnti.</summary>
	public static IEnumerator LoadLevelWithBridge(string name, float delaySec = 0f)
	{
		// This method has no yield, so both assignments run when it is called, not when the
		// returned coroutine starts.
		nextSceneToLoadAfterLoadingScreen = name;
		setCurrentLevelFromScene(name);
		// Always loads "LoadingScreen", which reads the target from
		// nextSceneToLoadAfterLoadingScreen.
		return LoadLevel("LoadingScreen", delaySec);
	}

	/// <summary>Se scene è la scena di un livello, ne fa la zona e il livello correnti (dal sublevel 0).</summary>
	public static void setCurrentLevelFromScene(string scene)
	{
		MacroZoneCollection zc = getZoneCollection();
		// The last matching level wins; with no match or no zone data, the zone, level and
		// sublevel keep their values.
		for (int z = 0; zc != null && z < zc.zones.Length; z++)
			for (int l = 0; l < zc.zones[z].levels.Length; l++)
				if (zc.zones[z].levels[l].scene == scene) { currentZone = z; currentLevel = l; currentSublevel = 0; }
	}

	#endregion
}
