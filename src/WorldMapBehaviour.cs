/*
 * Drives the world map menu. Start hides every green marker and city name, then reads the saved
 * last unlocked zone and level to remove continent shadows and show green markers up to that
 * progress. While the shared menu state is worldMap, Update turns each new tap into a world point
 * for doAction. At world view, doAction zooms the camera onto a tapped, unshadowed continent or
 * reopens the home menu. Inside a continent it handles the back button and loads the level named
 * after a tapped city. currentZone and animInCorso hold the shared state, and the idle
 * animazioneMappa coroutine is always started and stopped by its string name, which stopping by
 * name requires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldMapBehaviour : MonoBehaviour {
    /// <summary>
    /// world is the zoomed-out view; every other value selects which continent's cities receive
    /// taps.
    /// </summary>
    enum zoneEnum {
        world, oceania, africa, asia, america,
        europa
    };
    /// <summary>
    /// Assigned outside this code. Order matters, because a partly unlocked continent enables only
    /// its first lastUnlockedLevel + 1 entries by index.
    /// </summary>
    public GameObject[] oceaniaCities, africaCities, asiaCities, americaCities, europaCities;
    GameObject oceaniaShadow, africaShadow, asiaShadow, americaShadow, europaShadow;
    BoxCollider2D americaColl, europaColl, asiaColl, oceaniaColl, africaColl;
    /// <summary>
    /// Keyed by the exact continent strings used in doAction; a name missing here throws
    /// KeyNotFoundException.
    /// </summary>
    Dictionary<string, Vector3> cameraAreaPos, backBtnAreaPos;
    Vector3 cameraInitPos, backBtnInitPos;
    GameObject backBtn, menuBtn, loadingText;
    BoxCollider2D backBtnColl, menuBtnColl;
    /// <summary>
    /// Defaults to world, the first enum member, so the map starts zoomed out.
    /// </summary>
    zoneEnum currentZone;

    /// <summary>
    /// True only while zoomSuContinente moves the camera; doAction drops every tap during that
    /// time.
    /// </summary>
    bool animInCorso = false;




    void Start() {
        // The zoomed-out camera spot used by checkBackBtn. The continent positions have z between
        // -4.25 and -2.3, so zooming moves the camera from z -10 toward the map plane.
        cameraInitPos = new Vector3(0f, 0f, -10f);
        cameraAreaPos = new Dictionary<string, Vector3>();
        backBtnAreaPos = new Dictionary<string, Vector3>();
        cameraAreaPos["America"] = new Vector3(-4f, -1.2f, -4.25f);
        cameraAreaPos["Europa"] = new Vector3(0.3f, 0.75f, -3.2f);
        cameraAreaPos["Africa"] = new Vector3(0.08f, -0.6f, -2.3f);
        cameraAreaPos["Asia"] = new Vector3(4.1f, -0.5f, -3.42f);
        cameraAreaPos["Oceania"] = new Vector3(6.6f, -3.5f, -3f);
        backBtnAreaPos["America"] = new Vector3(-7.2283f, -3.1546f, 0f);
        backBtnAreaPos["Europa"] = new Vector3(-2.017f, -0.7239f, 0f);
        backBtnAreaPos["Africa"] = new Vector3(-1.4916f, -1.588f, 0f);
        backBtnAreaPos["Asia"] = new Vector3(1.53533f, -2.0833f, 0f);
        backBtnAreaPos["Oceania"] = new Vector3(4.3862f, -4.6961f, 0f);
        americaColl = GameObject.Find("/WorldMap/America/clickZone").GetComponent<BoxCollider2D>();
        europaColl = GameObject.Find("/WorldMap/Europa/clickZone").GetComponent<BoxCollider2D>();
        asiaColl = GameObject.Find("/WorldMap/Asia/clickZone").GetComponent<BoxCollider2D>();
        africaColl = GameObject.Find("/WorldMap/Africa/clickZone").GetComponent<BoxCollider2D>();
        oceaniaColl = GameObject.Find("/WorldMap/Oceania/clickZone").GetComponent<BoxCollider2D>();

        oceaniaShadow = GameObject.Find("/WorldMap/Oceania/shadow");
        africaShadow = GameObject.Find("/WorldMap/Africa/shadow");
        asiaShadow = GameObject.Find("/WorldMap/Asia/shadow");
        americaShadow = GameObject.Find("/WorldMap/America/shadow");
        europaShadow = GameObject.Find("/WorldMap/Europa/shadow");

        loadingText = GameObject.Find("/Camera/loading");
        loadingText.SetActive(false);

        menuBtn = GameObject.Find("/WorldMap/MenuBtn");
        menuBtnColl = menuBtn.GetComponent<BoxCollider2D>();

        backBtn = GameObject.Find("/WorldMap/BackBtn");
        backBtnInitPos = backBtn.transform.position;
        backBtnColl = backBtn.GetComponent<BoxCollider2D>();

        // All green markers start hidden. Because citySbloccataCollider treats an enabled green
        // sprite as the unlock flag, this also makes every city untappable until sbloccaLeCityIn
        // re-enables it.
        GameObject[] greenCircleList = GameObject.FindGameObjectsWithTag("greenCircle");
        foreach (GameObject g in greenCircleList) {
            g.GetComponent<SpriteRenderer>().enabled = false;
        }

        disabilitaNomiCity();

        // Unlocks cascade: each earlier continent is fully unlocked, and only the current zone is
        // partly unlocked by level. Example: zone 2 and level 1 unlock all Oceania cities, remove
        // Africa's shadow and unlock all of Africa, remove Asia's shadow, then unlock Asia's first
        // two cities. Oceania's shadow is never touched here. Zone 5 or more unlocks all five
        // continents fully.
        int zone = GameLogicStatic.playerData.lastUnlockedZone;
        int level = GameLogicStatic.playerData.lastUnlockedLevel;

        if (zone == 0) {
            sbloccaLeCityIn(oceaniaCities);

        }
        if (zone > 0) {
            sbloccaLeCityIn(oceaniaCities, true);
            africaShadow.SetActive(false); // sblocco il continente africa poichè stiamo passando il primo equinozio
            if (zone == 1) {
                sbloccaLeCityIn(africaCities);
            }
        }
        if (zone > 1) {
            sbloccaLeCityIn(africaCities, true);
            asiaShadow.SetActive(false);
            if (zone == 2) {
                sbloccaLeCityIn(asiaCities);
            }
        }
        if (zone > 2) {
            sbloccaLeCityIn(asiaCities, true);
            americaShadow.SetActive(false);
            if (zone == 3) {
                sbloccaLeCityIn(americaCities);
            }
        }
        if (zone > 3) {
            sbloccaLeCityIn(americaCities, true);
            europaShadow.SetActive(false);
            if (zone == 4) {
                sbloccaLeCityIn(europaCities);
            }
        }


        // Once setup is done, releases unused assets and forces a garbage collection.
        Resources.UnloadUnusedAssets();
        GC.Collect();

    }


    /// <summary>
    /// Hides every object tagged cityName on every continent; it runs at start and when zooming
    /// back out.
    /// </summary>
    void disabilitaNomiCity() {
        GameObject[] cityNameList = GameObject.FindGameObjectsWithTag("cityName");
        foreach (GameObject g in cityNameList) {
            g.GetComponent<MeshRenderer>().enabled = false;
        }

    }

    //tutte a true significa sblocca tutte le città nell'array specificato
    void sbloccaLeCityIn(GameObject[] cityArray, bool tutte = false) {
        int citiesLoop;
        if (tutte) { citiesLoop = cityArray.Length; }
        else       { citiesLoop = GameLogicStatic.playerData.lastUnlockedLevel + 1;}        
                
        for (int i = 0; i < citiesLoop; i++) {
            foreach (Transform child in cityArray[i].transform) {
                if (child.name.StartsWith("red")) {
                    child.gameObject.GetComponent<SpriteRenderer>().enabled = false;
                } else if (child.name.StartsWith("green")) {
                    child.gameObject.GetComponent<SpriteRenderer>().enabled = true;
                }
            }
        }
    }


    void Update() {
        // Input is ignored whenever another menu owns the shared state, so taps meant for it never
        // reach the map.
        if (GameLogicStatic.menuLogic != GameLogicStatic.menuLogicType.worldMap) {
            return;
        }
        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0)) {
            Touch touch;
            Vector2 touchPos;
            Vector3 vec3Pos = 100f * Vector3.one;
            // A mouse click takes priority. Otherwise each touch that began this frame is handled
            // on its own, so two fingers at once can trigger two actions.
            if (Input.GetMouseButtonDown(0)) {
                touchPos = Input.mousePosition;
                // Passing -camera z as the depth projects the tap to world z 0 for a camera facing
                // +z. Example: a camera at z -10 gives depth 10.
                vec3Pos = Camera.main.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y,
                                                        -Camera.main.transform.position.z));
                doAction(vec3Pos);
            } else {
                for (int i = 0; i < Input.touchCount; i++) {
                    touch = Input.GetTouch(i);
                    if (touch.phase == TouchPhase.Began) {
                        touchPos = touch.position;
                        vec3Pos = Camera.main.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y,
                                                                        -Camera.main.transform.position.z));
                        doAction(vec3Pos);
                    }
                }
            }

        }
    }

    IEnumerator zoomSuContinente(string nomeContinente, float vel) {
        animInCorso = true;
        yield return StartCoroutine(
                GameLogicStatic.move(Camera.main.gameObject,
                                    cameraAreaPos[nomeContinente],
                                    vel)
            );
        animInCorso = false;
    }

    void doAction(Vector3 touchPos) {
        float velMove = 0.3f;
        if (animInCorso) {
            return;
        }
        
        // Continents are tested in the order America, Europa, Asia, Oceania, Africa, and the first
        // match wins. Oceania has no shadow check, so it is always reachable. Each zoom-in shows
        // that continent's names, moves the back button beside it, hides the menu button and stops
        // the idle animation.
        if(currentZone == zoneEnum.world) {
            if(americaShadow.activeSelf == false &&
              americaColl.OverlapPoint(touchPos)) {
                StartCoroutine(zoomSuContinente("America", velMove));
                mostraNomiIn(americaCities);
                backBtn.transform.position = backBtnAreaPos["America"];
                menuBtn.SetActive(false);
                currentZone = zoneEnum.america;
                StopCoroutine("animazioneMappa");
            } else if(europaShadow.activeSelf == false &&
                     europaColl.OverlapPoint(touchPos)) {
                StartCoroutine(zoomSuContinente("Europa", velMove));
                mostraNomiIn(europaCities);
                backBtn.transform.position = backBtnAreaPos["Europa"];
                menuBtn.SetActive(false);
                currentZone = zoneEnum.europa;                
                StopCoroutine("animazioneMappa");
            } else if (asiaShadow.activeSelf == false &&
                   asiaColl.OverlapPoint(touchPos)) {
                StartCoroutine(zoomSuContinente("Asia", velMove));
                mostraNomiIn(asiaCities);
                backBtn.transform.position = backBtnAreaPos["Asia"];
                menuBtn.SetActive(false);
                currentZone = zoneEnum.asia;
                StopCoroutine("animazioneMappa");
            } else if (oceaniaColl.OverlapPoint(touchPos)) {
                StartCoroutine(zoomSuContinente("Oceania", velMove));
                mostraNomiIn(oceaniaCities);
                backBtn.transform.position = backBtnAreaPos["Oceania"];
                menuBtn.SetActive(false);
                currentZone = zoneEnum.oceania;
                StopCoroutine("animazioneMappa");
            } else if (africaShadow.activeSelf == false &&
                    africaColl.OverlapPoint(touchPos)) {
                StartCoroutine(zoomSuContinente("Africa", velMove));
                mostraNomiIn(africaCities);
                backBtn.transform.position = backBtnAreaPos["Africa"];
                menuBtn.SetActive(false);
                currentZone = zoneEnum.africa;
                StopCoroutine("animazioneMappa");
            } else if(menuBtnColl.OverlapPoint(touchPos)) {
                Debug.Log("MENU!!");
                GameObject.Find("/menuLogic").GetComponent<MenuLogic>().ReactivateHome();
            }
        } else {
            // The back button is tested first. If it was hit, currentZone becomes world, and none
            // of the city checks below match.
            checkBackBtn(touchPos);
            if(currentZone == zoneEnum.oceania) {
                checkTouchButtonIn(oceaniaCities, touchPos);
            } else
            if (currentZone == zoneEnum.africa) {
                checkTouchButtonIn(africaCities, touchPos);
            } else
            if (currentZone == zoneEnum.asia) {
                checkTouchButtonIn(asiaCities, touchPos);
            } else
            if (currentZone == zoneEnum.america) {
                checkTouchButtonIn(americaCities, touchPos);
            } else
            if (currentZone == zoneEnum.europa) {
                checkTouchButtonIn(europaCities, touchPos);
            }
        }
    }

    /// <summary>
    /// Only the first child whose name starts with green is considered. Its collider is returned
    /// when its sprite is enabled, otherwise null, as it is for a city with no such child.
    /// </summary>
    BoxCollider2D citySbloccataCollider(GameObject city) {
        foreach (Transform child in city.transform) {
            if (child.name.StartsWith("green")) {
                if (child.GetComponent<SpriteRenderer>().enabled) {
                    return child.GetComponent<BoxCollider2D>();
                } else {
                    return null;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Every unlocked city whose collider contains the point starts a load of the level named after
    /// the city GameObject, so overlapping colliders would start more than one load.
    /// </summary>
    void checkTouchButtonIn(GameObject[] cities, Vector3 touchPos) {
        BoxCollider2D cityColl;
        foreach(GameObject city in cities) {
            cityColl = citySbloccataCollider(city);
            if (cityColl != null && cityColl.OverlapPoint(touchPos)) {
                String levelName = city.name;
                StartCoroutine(GameLogicStatic.LoadLevelWithBridge(levelName));
            }
        }
    }

    //funzione attivata quando torno dalla FoodyScene
    public void ReactivateMap() {
        // Setting the state back to worldMap re-enables Update and keeps the animazioneMappa loop
        // running.
        GameLogicStatic.menuLogic = GameLogicStatic.menuLogicType.worldMap;
        StartCoroutine("animazioneMappa");
        // non serve la coroutine animazionePleaseWait perchè non ho niente di asincrono
    }

    /// <summary>
    /// The map is reset to the origin, then repeatedly moved +0.1 z over 1 s, -0.2 z over 2 s and
    /// +0.1 z over 1 s, ending each 4 s cycle where it began. The menu state is only checked
    /// between full cycles.
    /// </summary>
    IEnumerator animazioneMappa() {
        GameObject worldMap = GameObject.Find("/WorldMap");
        worldMap.transform.position = Vector3.zero;
        while (GameLogicStatic.menuLogic == GameLogicStatic.menuLogicType.worldMap) {

            yield return StartCoroutine(GameLogicStatic.move(worldMap,
                                                worldMap.transform.position + 0.1f * Vector3.forward, 1f));
            yield return StartCoroutine(GameLogicStatic.move(worldMap,
                                                worldMap.transform.position + 0.2f * Vector3.back, 2f));
            yield return StartCoroutine(GameLogicStatic.move(worldMap,
                                                worldMap.transform.position + 0.1f * Vector3.forward, 1f));

        }
    }

    /// <summary>
    /// Moves the loading text up one unit over 1 s and back down over 1 s, forever, until the
    /// coroutine is stopped.
    /// </summary>
    IEnumerator animazionePleaseWait() {
        GameObject loading = GameObject.Find("/Camera/loading");
        while (true) {
            yield return StartCoroutine(GameLogicStatic.move(loading,
                                                loading.transform.position + Vector3.up * 1f, 1f));
            yield return StartCoroutine(GameLogicStatic.move(loading,
                                                loading.transform.position - Vector3.up * 1f, 1f));
        }
    }

    /// <summary>
    /// Undoes a zoom-in: camera to its initial spot, back button to its saved position, every name
    /// hidden, menu button shown, zone reset to world, and the idle animation restarted.
    /// animInCorso is not set, so taps are accepted during the zoom-out.
    /// </summary>
    void checkBackBtn(Vector3 touchPos) {
        if (backBtnColl.OverlapPoint(touchPos)) {            
            StartCoroutine(
                GameLogicStatic.move(Camera.main.gameObject,
                                    cameraInitPos, 0.3f)
                            );

            backBtn.transform.position = backBtnInitPos;
            
            disabilitaNomiCity(); 

            menuBtn.SetActive(true);

            currentZone = zoneEnum.world;
            StartCoroutine("animazioneMappa");

        }
    }

    /// <summary>
    /// Names are shown by child-name prefix cityN but hidden by the cityName tag, so a name object
    /// needs both to toggle correctly.
    /// </summary>
    void mostraNomiIn(GameObject[] cities) {
        foreach(GameObject city in cities) {
            foreach (Transform child in city.transform) {
                if (child.name.StartsWith("cityN")) {
                    child.GetComponent<MeshRenderer>().enabled = true;                    
                }
            }
        }
    }


}
