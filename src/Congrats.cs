/*
 * Runs the congratulation screen. Start finds the popup texts and home button by absolute scene
 * paths and hides the texts. It fills them with translated strings picked by the collected star
 * count, fades the covering map sprites out over one second and reveals the texts after three.
 * Update turns each new click or touch into a 2D overlap test, and tapping home tints the button
 * and loads the map menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Congrats : MonoBehaviour {

    GameObject homeBtn;
    MeshRenderer victoryMesh, msgMesh;
    BoxCollider2D homeBtnCollider;
    GameObject popup;
    TextMesh victoryTxt, msgTxt;
    GameObject mapToFade;

    /// <summary>
    /// Grey tint applied to the home button when it is tapped.
    /// </summary>
    private Color tappedColor = new Color(0.64f, 0.64f, 0.64f);
    private Color untappedColor = new Color(1, 1, 1);

    void Start () {
        popup = GameObject.Find("/CongratulationMap/Scritta_Rotta/popUp");

        victoryTxt = GameObject.Find("/CongratulationMap/Scritta_Rotta/popUp/victoryTxt").GetComponent<TextMesh>();
        msgTxt = GameObject.Find("/CongratulationMap/Scritta_Rotta/popUp/msgTxt").GetComponent<TextMesh>();

        victoryMesh = GameObject.Find("/CongratulationMap/Scritta_Rotta/popUp/victoryTxt").GetComponent<MeshRenderer>();
        msgMesh = GameObject.Find("/CongratulationMap/Scritta_Rotta/popUp/msgTxt").GetComponent<MeshRenderer>();

        homeBtn = GameObject.Find("/CongratulationMap/Home");
        homeBtnCollider = GameObject.Find("/CongratulationMap/Home").GetComponent<BoxCollider2D>();

        mapToFade = GameObject.Find("/FadeInMappa");

        // Hides the texts immediately; the call at the end of Start shows them again after 3
        // seconds, once the fade has finished.
        StartCoroutine(abilitaTesti(false));

        victoryTxt.text = GameLogicStatic.getTranslation("UI", "haiVinto");

        int stelline = GameLogicStatic.getCollectedStars();
        // Star tiers: under 35 gives 1, 35 to 49 gives 2, 50 to 59 gives 3, and 60 or more gives
        // 4. For example, 52 stars selects the key "congratulazioni3".
        int messageNumber;
        if (stelline < 35)
            messageNumber = 1;
        else if (stelline < 50)
            messageNumber = 2;
        else if (stelline < 60)
            messageNumber = 3;
        else
            messageNumber = 4;
        msgTxt.text = GameLogicStatic.wrapString(GameLogicStatic.getTranslation("UI", "congratulazioni" + messageNumber), 22);

        StartCoroutine(fadeMap(1));
        StartCoroutine(abilitaTesti(true, 3));
    }

    IEnumerator abilitaTesti(bool enabled, float afterSec = 0)
    {
        yield return new WaitForSeconds(afterSec);
        victoryMesh.enabled = msgMesh.enabled = enabled;
    }

    // Update is called once per frame
    void Update()
    {

        Vector2 vectorTouch = new Vector2(-999999, -999999);

        // A mouse click takes precedence; otherwise every touch that began this frame is handled,
        // so several simultaneous taps each trigger doAction.
        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
        {
            Touch t;
            vectorTouch = Vector2.zero;
            if (Input.GetMouseButtonDown(0))
            {
                vectorTouch = Input.mousePosition;
                doAction(vectorTouch);
            }
            else
                for (int i = 0; i < Input.touchCount; i++)
                {
                    t = Input.GetTouch(i);

                    if (t.phase == TouchPhase.Began)
                    {
                        vectorTouch = t.position;
                        doAction(vectorTouch);
                    }
                }
        }

    }

    /// <summary>
    /// Converts the screen point to world space and compares the box collider found there with the
    /// home button's; a collider of any other type casts to null and matches nothing.
    /// </summary>
    private void doAction(Vector2 touchPos)
    {
        touchPos = Camera.main.ScreenToWorldPoint(touchPos);

        BoxCollider2D collidedObj = Physics2D.OverlapPoint(touchPos) as BoxCollider2D;

        if (collidedObj == homeBtnCollider)
        {
            homeBtn.GetComponent<SpriteRenderer>().color = tappedColor;

            GameLogicStatic.menuLogic = GameLogicStatic.menuLogicType.home;

            StartCoroutine(GameLogicStatic.LoadLevelWithBridge("MenuMappa", 0f));
        }
    }


    /// <summary>
    /// Each frame removes a / stimaFrames of the remaining alpha. As time runs out stimaFrames
    /// nears 1, so the last frame removes nearly all of it. At 60 fps over 1 s the first frame
    /// takes alpha from 1 to about 0.983. The final line forces alpha to 0 for the sprite and its
    /// first child.
    /// </summary>
    IEnumerator fadeMap(float sec)
    {
        SpriteRenderer playerRenderer = mapToFade.GetComponent<SpriteRenderer>();
        SpriteRenderer childRenderer = mapToFade.transform.GetChild(0).GetComponent<SpriteRenderer>();

        float a = 1;
        float stimaFrames;
        float actualFrameRate;

        while (sec > 0f)
        {
            actualFrameRate = 1f / Time.deltaTime;
            stimaFrames = actualFrameRate * sec;

            a -= a / stimaFrames;

            if (a >= 0)
                playerRenderer.color = childRenderer.color = new Color(1, 1, 1, a);
            else
            {
                playerRenderer.color = childRenderer.color = new Color(1, 1, 1, 0);
                break;
            }

            yield return new WaitForEndOfFrame();

            sec -= Time.deltaTime;
        }

        playerRenderer.color = childRenderer.color = new Color(1, 1, 1, 0);
    }

}
