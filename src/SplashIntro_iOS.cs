/*
 * Runs the iOS intro with the MediaPlayerCtrl assigned in the inspector. Awake anchors the Movies
 * group to the right screen edge, hides the skip text and home background, and applies the
 * first-launch rule from PlayerPrefs. Start subscribes to the video's end event, which loads
 * MenuMappa. After 4 s a skippable intro shows the skip text and accepts touch or Fire1.
 */
using UnityEngine;
using System.Collections;

public class SplashIntro_iOS : MonoBehaviour {

	private GameObject loadingHome;
    
    //Oggetti della scena usati
    private GameObject splash;
    private GameObject intro;
    private GameObject homeBg;
	private GameObject skipText;
    private GameObject fixToRight;
	
	private bool introInPlay;
	
	public MediaPlayerCtrl mediaPlayer;
	private bool skippableIntro = true;
	void Awake(){
		
		skipText = GameObject.Find("/Movies/fixToRight/skipText");
		
		GameObject movies = GameObject.Find("/Movies/fixToRight");
		Vector3 posOne = Camera.main.ScreenToWorldPoint(new Vector3(0f,0f,Camera.main.nearClipPlane));
		Vector3 posTwo = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,0f,Camera.main.nearClipPlane));
		Vector3 p = movies.transform.position;
		p.x = posTwo.x -  3.6f * GameLogicStatic.getBoundsFromChildren(movies).size.x;
		movies.transform.position = p;
		skipText.SetActive(false);
		splash = GameObject.Find("/Movies/splash");
        VideoTexture videTexture = splash.GetComponent<VideoTexture>();
		homeBg = GameObject.Find("/homeBg");
		homeBg.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0);
		//controllo se è il primo avvio, pertanto permetto di skippare il video oppure no
		if(PlayerPrefs.GetInt("introFirstTime",1) == 1){
			PlayerPrefs.SetInt("introFirstTime",0);
			skippableIntro = false;
		}
	}

	void Start(){
		// mediaPlayer must already be assigned in the inspector, or this subscription fails.
		mediaPlayer.OnEnd += VideoPlaybackEnded;
		StartCoroutine( introInPlayAfter(4f) );
	}
	
	IEnumerator introInPlayAfter(float sec){
		yield return new WaitForSeconds(sec);
		introInPlay = true;
		if(skippableIntro){
			skipText.SetActive(true);
		}
	}

	IEnumerator playIntro(){
		yield break;
	}
	
	void Update () {
		if(skippableIntro && introInPlay){
			// Input repeats every frame while held, so introInPlay is cleared to request the menu
			// load only once.
			if (Input.touchCount > 0 || Input.GetButton("Fire1")) {	     	
				introInPlay = false;
				GameLogicStatic.menuLogic = GameLogicStatic.menuLogicType.home;
				StartCoroutine(GameLogicStatic.LoadLevelWithBridge("MenuMappa",0f));
			}
		}
	}
	
	private void VideoPlaybackEnded(){
		GameLogicStatic.menuLogic = GameLogicStatic.menuLogicType.home;
		StartCoroutine(GameLogicStatic.LoadLevelWithBridge("MenuMappa",0f));
	}
	
	/// <summary>
	/// Fades the home background in by removing a per-frame share of the remaining alpha, then sets
	/// it fully opaque even if the loop broke early.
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
