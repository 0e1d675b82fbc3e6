/*
 * Shows the unlocked tutorials as a swipeable strip of three panels (left, middle, right) around
 * the current one. Start collects the indices of viewed tutorials from player data and fills the
 * panels. Each frame, Update calls getControl to turn mouse or touch drags into swipe distances,
 * and a horizontal swipe past swipeThreshold moves currentSlide by one and starts slideToThe. That
 * coroutine animates the strip and then refills and recentres it, while the sliding flag blocks
 * new swipes. getControl also hit-tests the back button, whose feedback tints it, plays a sound,
 * then moves this object away and re-enables home controls in MenuLogic.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FingerSlide : MonoBehaviour
{
    enum direction {up, down, left, right};
    /// <summary>
    /// Drag state kept across frames: swipeX and swipeY are the displacement from
    /// touchPosStartDrag, and both are zeroed when the pointer stays still or is released.
    /// </summary>
    private TouchControlStruct touchControl;
    struct TouchControlStruct
    {
        public Vector2 touchPosStartDrag, lastTouchPos;
        public float swipeX, swipeY;

    }

    /// <summary>
    /// Measured in screen pixels, since swipe values are differences of mouse or touch positions;
    /// dragging from x=100 to x=115 gives swipeX 15, which passes 10 and goes back one slide.
    /// </summary>
    public float swipeThreshold = 10.0f;
    public float slidingDuration = 0.5f;

    private GameObject toSlide;
    private GameObject left, middle, right;
    private SpriteRenderer leftBg, middleBg, rightBg;
    private SpriteRenderer leftIcon, middleIcon, rightIcon;
    private TextMesh leftTxt, middleTxt, rightTxt;

    /// <summary>
    /// Holds boxed int indices of the true entries in isTutorialViewed, in ascending order;
    /// currentSlide indexes this list, not the tutorial enum.
    /// </summary>
    private ArrayList indiciTutorialSbloccati;
    private int currentSlide;

    private GameObject backBtn;
    BoxCollider2D backBtnCollider;

    MenuLogic menuLogic;

    private Color
        tappedColor = new Color(0.64f, 0.64f, 0.64f),
        untappedColor = new Color(1.0f, 1.0f, 1.0f);

    /// <summary>
    /// sliding stops swipes from starting overlapping animations; bottoneAttualmentePremuto stops
    /// getControl from restarting the button feedback while the tint is shown.
    /// </summary>
    bool
        sliding = false,
        bottoneAttualmentePremuto = false;

    // Use this for initialization
    void Start()
    {
        toSlide = GameObject.Find("/FingerSlide/toSlide");
        left = GameObject.Find("/FingerSlide/toSlide/left");
        middle = GameObject.Find("/FingerSlide/toSlide/middle");
        right = GameObject.Find("/FingerSlide/toSlide/right");

        leftBg = GameObject.Find("/FingerSlide/toSlide/left/bg").GetComponent<SpriteRenderer>();
        middleBg = GameObject.Find("/FingerSlide/toSlide/middle/bg").GetComponent<SpriteRenderer>();
        rightBg = GameObject.Find("/FingerSlide/toSlide/right/bg").GetComponent<SpriteRenderer>();

        leftIcon = GameObject.Find("/FingerSlide/toSlide/left/popup/icon").GetComponent<SpriteRenderer>();
        middleIcon = GameObject.Find("/FingerSlide/toSlide/middle/popup/icon").GetComponent<SpriteRenderer>();
        rightIcon = GameObject.Find("/FingerSlide/toSlide/right/popup/icon").GetComponent<SpriteRenderer>();

        leftTxt = GameObject.Find("/FingerSlide/toSlide/left/popup/text").GetComponent<TextMesh>();
        middleTxt = GameObject.Find("/FingerSlide/toSlide/middle/popup/text").GetComponent<TextMesh>();
        rightTxt = GameObject.Find("/FingerSlide/toSlide/right/popup/text").GetComponent<TextMesh>();

        backBtn = GameObject.Find("/FingerSlide/backToMenu");
        backBtnCollider = GameObject.Find("/FingerSlide/backToMenu").GetComponent<BoxCollider2D>();

        menuLogic = GameObject.Find("/menuLogic").GetComponent<MenuLogic>();

        indiciTutorialSbloccati = new ArrayList();

        for (int i = 0, length = GameLogicStatic.playerData.isTutorialViewed.Length; i < length; ++i)
        {
            if (GameLogicStatic.playerData.isTutorialViewed[i])
            {
                indiciTutorialSbloccati.Add(i);
            }
        }

        // With no viewed tutorials the panels are left unfilled, because prepareNextSlides would
        // read element currentSlide of an empty list; Update's bounds checks then never allow a
        // slide.
        if (indiciTutorialSbloccati.Count > 0)
        {
            prepareNextSlides();
        }
    }

    // Update is called once per frame
    void Update()
    {
        getControl();

        if (!sliding)
        {
            // A rightward drag shows the previous tutorial by shifting the strip +23 on x; a
            // leftward drag shows the next one.
            if (touchControl.swipeX > swipeThreshold)
            {

                if (currentSlide > 0)
                {
                    --currentSlide;
                    StartCoroutine(slideToThe(direction.left));
                }

            }
            else if (touchControl.swipeX < -swipeThreshold)
            {
                if (currentSlide < indiciTutorialSbloccati.Count - 1)
                {
                    ++currentSlide;
                    StartCoroutine(slideToThe(direction.right));
                }
            }
        }
    }

    IEnumerator slideToThe(direction dir)
    {
        sliding = true;
        // The refill waits for the move to finish, so the panels change only after the strip has
        // stopped.
        yield return StartCoroutine(GameLogicStatic.move(toSlide, toSlide.transform.position + Vector3.right * (dir == direction.left ? 23.0f : -23.0f), slidingDuration));
        prepareNextSlides();
        sliding = false;
    }

    /// <summary>
    /// For each panel, the tutorial index gives its enum name, which builds the background path,
    /// the icon path and the translation key (text wrapped at 24). At the first or last slide the
    /// left or right panel is not refreshed and keeps its earlier content. The strip is then reset
    /// to local zero so the current tutorial sits in the middle again.
    /// </summary>
    void prepareNextSlides()
    {
        int iTutorial;
        string tutorialName;

        if (currentSlide > 0)
        {
            // The cast unboxes the int stored in the ArrayList.
            iTutorial = (int)indiciTutorialSbloccati[currentSlide - 1];
            tutorialName = System.Enum.GetName(typeof(PlayerData.tutorialType), iTutorial);
            leftBg.sprite = Resources.Load<Sprite>("Background/Tutorial/home/" + tutorialName);
            leftIcon.sprite = Resources.Load<Sprite>("Background/Tutorial/" + tutorialName);
            leftTxt.text = GameLogicStatic.wrapString(GameLogicStatic.getTranslation("tutorial", tutorialName), 24);
        }

        iTutorial = (int)indiciTutorialSbloccati[currentSlide];
        tutorialName = System.Enum.GetName(typeof(PlayerData.tutorialType), iTutorial);
        middleBg.sprite = Resources.Load<Sprite>("Background/Tutorial/home/" + tutorialName);
        middleIcon.sprite = Resources.Load<Sprite>("Background/Tutorial/" + tutorialName);
        middleTxt.text = GameLogicStatic.wrapString(GameLogicStatic.getTranslation("tutorial", tutorialName), 24);

        if (currentSlide < indiciTutorialSbloccati.Count - 1)
        {
            iTutorial = (int)indiciTutorialSbloccati[currentSlide + 1];
            tutorialName = System.Enum.GetName(typeof(PlayerData.tutorialType), iTutorial);
            rightBg.sprite = Resources.Load<Sprite>("Background/Tutorial/home/" + tutorialName);
            rightIcon.sprite = Resources.Load<Sprite>("Background/Tutorial/" + tutorialName);
            rightTxt.text = GameLogicStatic.wrapString(GameLogicStatic.getTranslation("tutorial", tutorialName), 24);
        }

        toSlide.transform.localPosition = Vector3.zero;
    }

    void getControl()
    {
        // Starts at a point far outside normal screen coordinates, so frames without a usable
        // position do not hit the back button; this includes the frame the mouse is first pressed.
        Vector2
            touchPos = new Vector2(-9999999, -9999999);

        if (Input.GetMouseButton(0))
        {
            if (Input.GetMouseButtonDown(0))
            {
                touchControl.touchPosStartDrag = touchControl.lastTouchPos = Input.mousePosition;
            }
            else
            {
                touchPos = Input.mousePosition;

                // An unchanged position counts as a pause, so the drag start is moved here and
                // swipe distance is measured afresh from this point.
                if (touchPos == touchControl.lastTouchPos)
                {
                    touchControl.touchPosStartDrag = touchPos;
                    touchControl.swipeX = touchControl.swipeY = 0;
                }
                else
                {
                    touchControl.lastTouchPos = touchPos;
                    touchControl.swipeY = touchPos.y - touchControl.touchPosStartDrag.y;
                    touchControl.swipeX = touchPos.x - touchControl.touchPosStartDrag.x;
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            touchControl.touchPosStartDrag = Vector2.zero;
            touchControl.swipeX = touchControl.swipeY = 0;
        }
        else if (Input.touchCount > 0)
        {
            // All touches write to the same touchControl, so with several fingers the
            // highest-index touch decides the state and the hit-test point.
            for (int i = 0; i < Input.touchCount; ++i)
            {
                Touch touch = Input.GetTouch(i);
                touchPos = touch.position;

                if (touch.phase == TouchPhase.Began)
                {
                    touchControl.touchPosStartDrag = touchControl.lastTouchPos = touchPos;
                }
                else if (touch.phase == TouchPhase.Stationary)
                {
                    touchControl.touchPosStartDrag = touchPos;
                    touchControl.swipeX = touchControl.swipeY = 0;
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    touchControl.lastTouchPos = touchPos;
                    touchControl.swipeY = touchPos.y - touchControl.touchPosStartDrag.y;
                    touchControl.swipeX = touchPos.x - touchControl.touchPosStartDrag.x;
                }
                else    // TouchPhase.Canceled || TouchPhase.Ended
                {
                    touchControl.touchPosStartDrag = Vector2.zero;
                    touchControl.swipeX = touchControl.swipeY = 0;
                }
            }
        }

        // Converts the last pointer position to world space; the button reacts only when the
        // collider found at that point is the back button's.
        Vector3 wPos = Camera.main.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y));

        if (backBtnCollider == Physics2D.OverlapPoint(wPos))
        {
            if(!bottoneAttualmentePremuto)
            {
                StartCoroutine(feedbackBackBtn());
            }
        }
    }

    /// <summary>
    /// Waits for the tint feedback, then starts moving this whole object to (0, -22, -2.3) without
    /// waiting for it, so home controls are enabled while the move is still running.
    /// </summary>
    IEnumerator feedbackBackBtn()
    {
        yield return StartCoroutine(feedbackBtn(backBtn));

        StartCoroutine(GameLogicStatic.move(gameObject, new Vector3(0,-22.0f,-2.3f)));
        menuLogic.EnableHomeControls(true);
    }

    /// <summary>
    /// Plays the "buttonPressed1" sound from MenuLogic, tints the button for forSec seconds (0.2 by
    /// default) and keeps bottoneAttualmentePremuto true for that time.
    /// </summary>
    IEnumerator feedbackBtn(GameObject btn, float forSec = 0.2f)
    {
        menuLogic.GetSoundDictionary()["buttonPressed1"].Play();
        bottoneAttualmentePremuto = true;
        btn.GetComponent<SpriteRenderer>().color = tappedColor;
        yield return new WaitForSeconds(forSec);
        btn.GetComponent<SpriteRenderer>().color = untappedColor;
        bottoneAttualmentePremuto = false;
    }
}
