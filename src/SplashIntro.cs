/*
 * Runs the Android intro. Awake finds the video player, starts loading the splash video from the
 * main OBB expansion file, anchors the Movies group to the right screen edge, and hides the skip
 * text and home background. The video is read with WWW, written once to persistent storage and
 * loaded from there. Either a read error or the video's end event sends the game to MenuMappa. The
 * first launch ever is recorded in PlayerPrefs and makes the intro unskippable; on later launches
 * the skip text appears after 3.2 s, and any touch or Fire1 loads the menu.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections;

public class SplashIntro : MonoBehaviour {
	private GameObject splash;
	private GameObject homeBg;
	private GameObject skipText;
	private GameObject fixToRight;
	private MediaPlayerCtrl videoSplash;
	private AudioSource [] suoni;
	private bool introInPlay;

	private bool skippableIntro = true;

	private void getVideoFromObb(){
		string expPath = GooglePlayDownloader.GetExpansionFilePath();
		string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
		string play_video = string.Empty;
        // The jar:file URL with !/assets/ addresses a file inside the OBB archive, which WWW can
        // read directly.
        play_video = "jar:file://" + mainPath + "!/assets/" + videoSplash.m_strFileName;
		StartCoroutine(DownloadStreamingVideoAndLoad(play_video));
	}
	
	IEnumerator DownloadStreamingVideoAndLoad(string strURL)
    {
		strURL = strURL.Trim();
		Debug.Log("DownloadStreamingVideo : " + strURL);
		WWW www = new WWW(strURL);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			string write_path = Application.persistentDataPath + "/download.mp4";
            // The copy is written only when none exists; later launches load the existing file.
            if (!File.Exists(write_path))
            {
				File.WriteAllBytes(write_path, www.bytes);
			}
			videoSplash.Load("file://" + write_path);
		}
		else
		{
			Debug.Log(www.error);
			// With no video loaded the end event never comes, so the intro ends here as at its end.
			OnFinished();
		}
		// It runs after either branch, releasing the download and unloading unused assets.
		www.Dispose();
		www = null;
		Resources.UnloadUnusedAssets();
	}
	
	
	void Awake(){

		videoSplash = GameObject.Find("VideoManager").GetComponent<MediaPlayerCtrl>();

		skipText = GameObject.Find("/Movies/fixToRight/skipText");
		getVideoFromObb();//carico il video da OBB dato che non va sul player android :(
		videoSplash.Play();
		GameObject movies = GameObject.Find("/Movies/fixToRight");
		Vector3 posOne = Camera.main.ScreenToWorldPoint(new Vector3(0f,0f,Camera.main.nearClipPlane));
		Vector3 posTwo = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,0f,Camera.main.nearClipPlane));
		Vector3 p = movies.transform.position;
		// The group's x is the right screen edge at the near plane minus 3.6 times its children's
		// combined width.
		p.x = posTwo.x -  3.6f * GameLogicStatic.getBoundsFromChildren(movies).size.x;
		movies.transform.position = p;
		skipText.SetActive(false);

		
		homeBg = GameObject.Find("/homeBg");
		homeBg.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0);
		videoSplash.OnEnd += new MediaPlayerCtrl.VideoEnd(OnFinished);
		//controllo se è il primo avvio, pertanto permetto di skippare il video oppure no
		if(PlayerPrefs.GetInt("introFirstTime",1) == 1){
			PlayerPrefs.SetInt("introFirstTime",0);
			skippableIntro = false;
		}
		suoni = GetComponents<AudioSource>();
	}
	
	IEnumerator playSplash(float afterSec = 0){
		yield return new WaitForSeconds(afterSec);
		videoSplash.Play();
	}

	void OnFinished ()
    {
		GameLogicStatic.menuLogic = GameLogicStatic.menuLogicType.home;
		StartCoroutine(GameLogicStatic.LoadLevelWithBridge("MenuMappa",0f));
	}
	void Start(){
		StartCoroutine(playSplash( 0f));
		StartCoroutine(introInPlayAfter(3.2f));
	}
	
	IEnumerator introInPlayAfter(float sec){
		yield return new WaitForSeconds(sec);
		introInPlay = true;
		if(skippableIntro){
			skipText.SetActive(true);		
		}
	}
	
	IEnumerator playSound(int i, float afterSec){
		yield return new WaitForSeconds(afterSec);

	}
	
	void Update () {
		if(skippableIntro && introInPlay){
			// Any touch or Fire1 loads the menu; introInPlay is cleared so a held input starts
			// only one load.
			if (Input.touchCount > 0 || Input.GetButton("Fire1")) {	     	
				introInPlay = false;
				GameLogicStatic.menuLogic = GameLogicStatic.menuLogicType.home;
				StartCoroutine(GameLogicStatic.LoadLevelWithBridge("MenuMappa",0f));
			}
		}
	}
	
	/// <summary>
	/// Each frame it removes currentAlpha divided by the frames left at the current rate; at 60 fps
	/// over 1 s the first step removes 1/60. Alpha is forced to fully opaque at the end.
	/// </summary>
	IEnumerator fadeFromBlack(float sec){
		float currentAlpha = 1f;
		SpriteRenderer homeSprite = homeBg.GetComponent<SpriteRenderer>();
		while(sec > 0f){
			float frameRate = 1 / Time.deltaTime;
			float framesRimanenti = frameRate*sec;
			currentAlpha -= currentAlpha/(framesRimanenti);
			if(currentAlpha < 0f)
				break;
			homeSprite.color = new Color(1,1,1,(1f-currentAlpha));
			yield return new WaitForEndOfFrame();
			sec -= Time.deltaTime;
		}
		homeSprite.color = new Color(1,1,1,1);
	}
}
