/*
 * Builds the menu scene: camera, two sounds, and the home buttons with 2D colliders. It then
 * builds the world map from the zone data, the region map on the camera, the tutorial pages and
 * the gallery. `/menuLogic` is added last, after every object it looks up exists. `Button` makes a
 * sprite at a world position with a box collider of the given size; `Local` places an object in
 * its parent's units.
 */
using System;
using UnityEngine;
using static Player.SceneRegistry;

namespace Player
{
    /// <summary>
    /// MenuMappa: the home screen (/Home, in view at z -1), the world map (/WorldMap), the region map with the city
    /// markers (AreaMapScene), the tutorial pages (/TutorialNew) and gallery (/FingerSlide) out of view, /menuLogic.
    /// Orthographic camera of size 9: world (x, y) is at screen (640 + 40x, 360 + 40y).
    /// </summary>
    public static class MenuMappaScene
    {
        /// <summary>
        /// The index z ties each name to `zc.zones[z]`, to `centri[z]` and to the world map's city
        /// arrays, filled in this order below.
        /// </summary>
        internal static readonly string[] continenti = { "Oceania", "Africa", "Asia", "America", "Europa" };
        static readonly Vector3[] centri = { new Vector3(6.6f, -3.5f), new Vector3(0.08f, -0.6f), new Vector3(4.1f, -0.5f),
            new Vector3(-4f, -1.2f), new Vector3(0.3f, 0.75f) };

        [Scene("MenuMappa")]
        public static void Build(string sceneName)
        {
            Camera cam = MainCamera("/Camera");
            cam.orthographicSize = 9f;
            Make("/Camera/loading");
            GameObject sound = Make("/sound");
            foreach (string clip in new[] { "buttonPressed1", "pugno" })
                sound.AddComponent<AudioSource>().clip = new AudioClip { name = clip };

            Make("/Home").transform.position = new Vector3(0f, 0f, -1f);
            // Play sits centred below the koala, with tutorial 6 to its left and gallery 6 to its
            // right, each with a 3x1.5 collider.
            Button("/Home/giocaBtn", new Vector3(0f, -6f, -1f), new Vector2(3f, 1.5f));
            Button("/Home/tutorialBtn", new Vector3(-6f, -6f, -1f), new Vector2(3f, 1.5f));
            Button("/Home/galleriaBtn", new Vector3(6f, -6f, -1f), new Vector2(3f, 1.5f));
            GameObject eroe = Make("/Home/koala");
            eroe.transform.position = new Vector3(0f, -1f, -1f);
            eroe.AddComponent<Animator>();
            eroe.AddComponent<BridgeEventsToMenuLogic>();

            BuildWorldMap();
            AreaMapScene.BuildRegionMap(cam.gameObject);
            BuildTutorial();
            BuildGallery();
            Make("/menuLogic").AddComponent<MenuLogic>();
        }

        public static GameObject Button(string path, Vector3 pos, Vector2 size)
        {
            GameObject b = Sprite(path);
            b.transform.position = pos;
            b.AddComponent<BoxCollider2D>().size = size;
            return b;
        }

        // continents at the camera's zoom targets, each city named after its level's scene
        static void BuildWorldMap()
        {
            WorldMapBehaviour wm = Make("/WorldMap").AddComponent<WorldMapBehaviour>();
            Button("/WorldMap/MenuBtn", new Vector3(-14f, -7.5f), new Vector2(2f, 1.5f));
            Button("/WorldMap/BackBtn", new Vector3(14f, -7.5f), new Vector2(2f, 1.5f));
            MacroZoneCollection zc = GameLogicStatic.getZoneCollection();
            GameObject[][] citta = new GameObject[continenti.Length][];
            for (int z = 0; z < continenti.Length; z++)
            {
                string c = "/WorldMap/" + continenti[z];
                Button(c + "/clickZone", centri[z], new Vector2(2f, 1.2f));
                Sprite(c + "/shadow");
                Level[] livelli = zc.zones[z].levels;
                citta[z] = new GameObject[livelli.Length];
                for (int l = 0; l < livelli.Length; l++)
                {
                    string p = c + "/" + livelli[l].scene;
                    citta[z][l] = Make(p);
                    // Cities are spread 0.8 apart, centred on the continent and 1.5 below it. For
                    // example, 3 levels give x offsets of -0.8, 0 and 0.8.
                    citta[z][l].transform.position = centri[z] + new Vector3((l - (livelli.Length - 1) / 2f) * 0.8f, -1.5f);
                    Sprite(p + "/red");
                    // The green marker is the clickable button, at the city's position.
                    GameObject green = Button(p + "/green", citta[z][l].transform.position, new Vector2(0.6f, 0.6f));
                    green.tag = "greenCircle";
                    TextMesh nome = Text(p + "/cityName", livelli[l].name);
                    nome.gameObject.tag = "cityName";
                }
            }
            // Indices 0 to 4 follow `continenti`: Oceania, Africa, Asia, America, Europa.
            wm.oceaniaCities = citta[0];
            wm.africaCities = citta[1];
            wm.asiaCities = citta[2];
            wm.americaCities = citta[3];
            wm.europaCities = citta[4];
        }

        // TutorialNew is scaled so that one local unit (a moveBy step) is a screen: its pages sit one unit apart
        static void BuildTutorial()
        {
            GameObject t = Make("/TutorialNew");
            t.AddComponent<TutorialHome>();
            const string main = "/TutorialNew/AllSlide/MainSlide/", tut = "/TutorialNew/AllSlide/TutSlide/";
            Vector2 size = new Vector2(0.12f, 0.08f);
            for (int i = 1; i <= 5; i++)
            {
                // The five slide buttons sit at local x -0.44 to 0.44 in 0.22 steps; their pages
                // sit one screen to the right (x 1).
                Local(Button(main + "slide" + i + "Button", Vector3.zero, size), (i - 3) * 0.22f, 0.11f);
                Local(Make(tut + "Slide" + i), 1f, 0f);
                Text(tut + "Slide" + i + "/Scritte/testoSlide" + i);
            }
            Local(Button(main + "creditsButton", Vector3.zero, size), -0.22f, -0.17f);
            Local(Button(main + "trainingButton", Vector3.zero, size), 0.22f, -0.17f);
            Local(Button(main + "backToMenu", Vector3.zero, size), -0.72f, 0.33f);
            // The back button of the tutorial page mirrors `backToMenu`, shifted one page right.
            Local(Button(tut + "Back", Vector3.zero, size), 1f - 0.72f, 0.33f);
            // The credits page sits one screen below the main page.
            Local(Make(tut + "SlideCredits"), 0f, -1f);
            Local(Button(tut + "SlideCredits/BackFromCredits", Vector3.zero, size), -0.72f, 0.33f);
            Make("/TutorialNew/AllSlide").transform.localPosition = new Vector3(0f, 0f, -2f);
            // At scale 18, one local unit is 18 world units, the full screen height of an
            // orthographic camera of size 9 (2 × 9).
            t.transform.localScale = new Vector3(18f, 18f, 1f);
            t.transform.position = new Vector3(-0.2211905f, 18.17059f, 0f);
        }

        static void Local(GameObject go, float x, float y) => go.transform.localPosition = new Vector3(x, y, 0f);

        // the gallery's three pages are 23 units apart; viewed tutorials' sprites come from Resources
        static void BuildGallery()
        {
            GameObject f = Make("/FingerSlide");
            f.AddComponent<FingerSlide>();
            string[] pagine = { "left", "middle", "right" };
            for (int i = 0; i < 3; i++)
            {
                string p = "/FingerSlide/toSlide/" + pagine[i];
                // Pages at x -23, 0 and 23, with the middle one at the gallery's origin.
                Local(Make(p), (i - 1) * 23f, 0f);
                Sprite(p + "/bg");
                Sprite(p + "/popup/icon");
                Text(p + "/popup/text");
            }
            Local(Button("/FingerSlide/backToMenu", Vector3.zero, new Vector2(2f, 1.5f)), -13f, 6f);
            f.transform.position = new Vector3(0f, -22f, -2.3f);
            string[] tutorial = Enum.GetNames(typeof(PlayerData.tutorialType));
            // Registers each tutorial sprite under both the home/ and the base tutorial prefix.
            SpriteResources("Background/Tutorial/home/", tutorial);
            SpriteResources("Background/Tutorial/", tutorial);
        }
    }
}
