/*
 * Runs the tutorial menu. At start it finds the slides and button colliders by scene path, fills
 * each slide's text from translations, and hides every slide. Update turns a click or the first
 * touch into a tap and hands it to the doAction coroutine, and inSliding blocks further taps until
 * 0.25 s after the chosen action has run. Opening a slide activates it and shifts the shared
 * AllSlide container one unit left, or one unit up for credits; the back buttons shift it back and
 * hide every slide again. The other buttons move the whole tutorial aside and give control back to
 * the home menu, or load the training level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialHome : MonoBehaviour {
	private GameObject allSlide, mainSlide, slideCredits;
	/// <summary>
	/// The five tutorial slides, indexed 0 to 4, paired in order with goSlide1Btn to goSlide5Btn in
	/// doAction.
	/// </summary>
	private GameObject[] slide = new GameObject[5];
	private BoxCollider2D goSlide1Btn, goSlide2Btn, goSlide3Btn, goSlide4Btn, goSlide5Btn, goCreditsBtn, goTrainingBtn, backMenuBtn, backBtn, backFromCreditsBtn;
    private MenuLogic menuLogic;

    /// <summary>
    /// True from the moment a tap is accepted until resetInSlidingAfterSec clears it; while true,
    /// Update ignores all input, so two actions never run at once.
    /// </summary>
    private bool inSliding = false;

    /// <summary>
    /// GameObject.Find only returns active objects, so the slides and BackFromCredits must be
    /// looked up here before the loop below deactivates them; later SetActive(true) calls rely on
    /// these cached references. A missing path returns null and the chained GetComponent call then
    /// throws.
    /// </summary>
    void Start () {
		allSlide = GameObject.Find("/TutorialNew/AllSlide");
		mainSlide = GameObject.Find("/TutorialNew/AllSlide/MainSlide");
		
		// registro i singoli slide
		slide[0] = GameObject.Find("/TutorialNew/AllSlide/TutSlide/Slide1");
		slide[1] = GameObject.Find("/TutorialNew/AllSlide/TutSlide/Slide2");
		slide[2] = GameObject.Find("/TutorialNew/AllSlide/TutSlide/Slide3");
		slide[3] = GameObject.Find("/TutorialNew/AllSlide/TutSlide/Slide4");
		slide[4] = GameObject.Find("/TutorialNew/AllSlide/TutSlide/Slide5");
		slideCredits = GameObject.Find("/TutorialNew/AllSlide/TutSlide/SlideCredits");

		// assegno i bottoni alle variabili
		goSlide1Btn = GameObject.Find("/TutorialNew/AllSlide/MainSlide/slide1Button").GetComponent<BoxCollider2D>();
		goSlide2Btn = GameObject.Find("/TutorialNew/AllSlide/MainSlide/slide2Button").GetComponent<BoxCollider2D>();
		goSlide3Btn = GameObject.Find("/TutorialNew/AllSlide/MainSlide/slide3Button").GetComponent<BoxCollider2D>();
		goSlide4Btn = GameObject.Find("/TutorialNew/AllSlide/MainSlide/slide4Button").GetComponent<BoxCollider2D>();
		goSlide5Btn = GameObject.Find("/TutorialNew/AllSlide/MainSlide/slide5Button").GetComponent<BoxCollider2D>();
		goCreditsBtn = GameObject.Find("/TutorialNew/AllSlide/MainSlide/creditsButton").GetComponent<BoxCollider2D>();
		goTrainingBtn = GameObject.Find("/TutorialNew/AllSlide/MainSlide/trainingButton").GetComponent<BoxCollider2D>();
		backMenuBtn = GameObject.Find("/TutorialNew/AllSlide/MainSlide/backToMenu").GetComponent<BoxCollider2D>();
		backBtn = GameObject.Find("/TutorialNew/AllSlide/TutSlide/Back").GetComponent<BoxCollider2D>();
		backFromCreditsBtn = GameObject.Find("/TutorialNew/AllSlide/TutSlide/SlideCredits/BackFromCredits").GetComponent<BoxCollider2D>();
		
		menuLogic = GameObject.Find("/menuLogic").GetComponent<MenuLogic>();
		
		// assegnazione delle traduzioni + disattivo slide dal gioco
		for(int i = 0, l = slide.Length; i < l; i++) {
			foreach(Transform ch in slide[i].transform) {
				if(ch.name == "Scritte") {
					foreach(Transform nephew in ch) {
						nephew.GetComponent<TextMesh>().text = GameLogicStatic.wrapString(GameLogicStatic.getTranslation("tutorial", nephew.name), 30);
					}
				}
			}
			slide[i].SetActive(false);
		}
		slideCredits.SetActive(false);
	}
	
	void Update () {
        if(Input.touchCount > 0 || Input.GetMouseButtonDown(0)) {
            Touch touch;
            Vector2 touchPos = Vector2.zero;
            // A mouse click is handled first. Reaching the else branch means no click happened, so
            // the outer test guarantees at least one touch and GetTouch(0) is valid; the loop only
            // ever reads that first touch.
            if(!inSliding && Input.GetMouseButtonDown(0)) {
                touchPos = Input.mousePosition;
                inSliding = true;
                StartCoroutine(doAction(touchPos));
                return;
            } else if(!inSliding) {
                for(int i = 0; i < 1; i++) {
                    touch = Input.GetTouch(i);
                    if(touch.phase == TouchPhase.Began) {
                        touchPos = touch.position;
                        inSliding = true;
                        StartCoroutine(doAction(touchPos));
                    }
                }
            }
        }
	}
	
	// fa l'azione in base a dove premo
	IEnumerator doAction(Vector2 touchPos) {
		// The world point is stored back in a Vector2, so OverlapPoint only sees x and y. Each
		// branch compares the collider under the point with one cached button; the first match
		// wins, and a tap on empty space matches no branch.
		touchPos = Camera.main.ScreenToWorldPoint(touchPos);
		if(Physics2D.OverlapPoint(touchPos) == backMenuBtn) {
			Dictionary<string, AudioSource> soundDictionary = menuLogic.GetSoundDictionary();
			// The button feedback finishes before anything moves. The tutorial root is then moved
			// to a fixed position without waiting, and home controls are re-enabled immediately.
			yield return StartCoroutine(GameLogicStatic.feedbackBtn(backMenuBtn.gameObject, 0.2f, soundDictionary, "buttonPressed1"));
			StartCoroutine(GameLogicStatic.move(GameObject.Find("/TutorialNew"), new Vector3(-0.2211905f, 18.17059f, 0), 0.3f));
			menuLogic.EnableHomeControls(true);
		} else if(Physics2D.OverlapPoint(touchPos) == backBtn) {
			Dictionary<string, AudioSource> soundDictionary = menuLogic.GetSoundDictionary();
			yield return StartCoroutine(GameLogicStatic.feedbackBtn(backBtn.gameObject, 0.2f, soundDictionary, "buttonPressed1"));
			// porto indietro di 1 l'area delle slide
			yield return StartCoroutine(moveBy(allSlide, new Vector3(1f, 0f, 0f), 0.3f));
			// disattivo tutte le slide
			for(int i = 0, l = slide.Length; i < l; i++) {
				slide[i].SetActive(false);
			}
			slideCredits.SetActive(false);
		} else if(Physics2D.OverlapPoint(touchPos) == backFromCreditsBtn) {
			Dictionary<string, AudioSource> soundDictionary = menuLogic.GetSoundDictionary();
			yield return StartCoroutine(GameLogicStatic.feedbackBtn(backFromCreditsBtn.gameObject, 0.2f, soundDictionary, "buttonPressed1"));
			// porto indietro di 1 l'area delle slide
			yield return StartCoroutine(moveBy(allSlide, new Vector3(0f, -1f, 0f), 0.3f));
			// disattivo tutte le slide
			for(int i = 0, l = slide.Length; i < l; i++) {
				slide[i].SetActive(false);
			}
			slideCredits.SetActive(false);
		} else if(Physics2D.OverlapPoint(touchPos) == goSlide1Btn) {
			Dictionary<string, AudioSource> soundDictionary = menuLogic.GetSoundDictionary();
			yield return StartCoroutine(GameLogicStatic.feedbackBtn(goSlide1Btn.gameObject, 0.2f, soundDictionary, "buttonPressed1"));
			// The slide is activated before the shift so it is already visible while AllSlide
			// moves in; the move is not awaited.
			slide[0].SetActive(true);
			StartCoroutine(moveBy(allSlide, new Vector3(-1f, 0f, 0f), 0.3f));
		} else if(Physics2D.OverlapPoint(touchPos) == goSlide2Btn) {
			Dictionary<string, AudioSource> soundDictionary = menuLogic.GetSoundDictionary();
			yield return StartCoroutine(GameLogicStatic.feedbackBtn(goSlide2Btn.gameObject, 0.2f, soundDictionary, "buttonPressed1"));
			slide[1].SetActive(true);
			StartCoroutine(moveBy(allSlide, new Vector3(-1f, 0f, 0f), 0.3f));
		} else if(Physics2D.OverlapPoint(touchPos) == goSlide3Btn) {
			Dictionary<string, AudioSource> soundDictionary = menuLogic.GetSoundDictionary();
			yield return StartCoroutine(GameLogicStatic.feedbackBtn(goSlide3Btn.gameObject, 0.2f, soundDictionary, "buttonPressed1"));
			slide[2].SetActive(true);
			StartCoroutine(moveBy(allSlide, new Vector3(-1f, 0f, 0f), 0.3f));
		} else if(Physics2D.OverlapPoint(touchPos) == goSlide4Btn) {
			Dictionary<string, AudioSource> soundDictionary = menuLogic.GetSoundDictionary();
			yield return StartCoroutine(GameLogicStatic.feedbackBtn(goSlide4Btn.gameObject, 0.2f, soundDictionary, "buttonPressed1"));
			slide[3].SetActive(true);
			StartCoroutine(moveBy(allSlide, new Vector3(-1f, 0f, 0f), 0.3f));
		} else if(Physics2D.OverlapPoint(touchPos) == goSlide5Btn) {
			Dictionary<string, AudioSource> soundDictionary = menuLogic.GetSoundDictionary();
			yield return StartCoroutine(GameLogicStatic.feedbackBtn(goSlide5Btn.gameObject, 0.2f, soundDictionary, "buttonPressed1"));
			slide[4].SetActive(true);
			StartCoroutine(moveBy(allSlide, new Vector3(-1f, 0f, 0f), 0.3f));
		} else if(Physics2D.OverlapPoint(touchPos) == goCreditsBtn) {
			Dictionary<string, AudioSource> soundDictionary = menuLogic.GetSoundDictionary();
			yield return StartCoroutine(GameLogicStatic.feedbackBtn(goCreditsBtn.gameObject, 0.2f, soundDictionary, "buttonPressed1"));
			slideCredits.SetActive(true);
			StartCoroutine(moveBy(allSlide, new Vector3(0f, 1f, 0f), 0.3f));
		} else if(Physics2D.OverlapPoint(touchPos) == goTrainingBtn) {
			Dictionary<string, AudioSource> soundDictionary = menuLogic.GetSoundDictionary();
			yield return StartCoroutine(GameLogicStatic.feedbackBtn(goTrainingBtn.gameObject, 0.2f, soundDictionary, "buttonPressed1"));
			// Loads the level named Tutorial_DEF through GameLogicStatic.
			StartCoroutine(GameLogicStatic.LoadLevelWithBridge("Tutorial_DEF"));
		}
        // Runs after every branch, including a tap that hit nothing. In the two back branches the
        // 0.25 s wait starts only after the awaited move has ended.
        StartCoroutine(resetInSlidingAfterSec(0.25f));
    }

    private IEnumerator resetInSlidingAfterSec(float sec) {
        yield return new WaitForSeconds(sec);
        inSliding = false;
    }
	
	/// <summary>
	/// The target starts from allSlide's local position (every call here passes allSlide as gObj),
	/// adds the offset, and is converted to world space with this component's transform before
	/// GameLogicStatic.move. Example: allSlide at local (0,0,0) with offset (-1,0,0) gives local
	/// target (-1,0,0), which TransformPoint then maps to world coordinates.
	/// </summary>
	IEnumerator moveBy(GameObject gObj, Vector3 offsetVec, float sec = 0.3f) {
		Vector3 targetPos = allSlide.transform.localPosition;
		targetPos += offsetVec;
		targetPos = transform.TransformPoint(targetPos);
		// la trasformazione di coordinate è necessaria per poter sfruttare delle array di Vector3 nel calcolo dell'animazione
		yield return StartCoroutine(GameLogicStatic.move(gObj, targetPos, sec));
	}
}
