/*
 * Builds the region map under /BaseMap inside a scene that MenuMappaScene builds. Build only sets
 * GameLogicStatic.menuLogic to MenuLogic.Mappa before delegating. BuildRegionMap, given the camera
 * object, adds one region object per entry of regioni and one marker per entry of citta. Each
 * one's public fields are set by reflection to the camera's Animator, the pg object, the koala
 * Animator and the shared inactive FXSalto object. The back button is made last because it is
 * given every region object.
 */
using System;
using UnityEngine;
using static Player.SceneRegistry;

namespace Player
{
    /// <summary>
    /// The region map (/BaseMap): the five regions on the camera's animator, the back button, the hero with its
    /// sound and the 20 city markers. It is part of MenuMappa; "AreaMap" is that scene opened on the map.
    /// </summary>
    public static class AreaMapScene
    {
        /// <summary>
        /// Index i pairs regioni[i] with aree[i] and grigi[i], and the loop runs over
        /// regioni.Length, so all three arrays must keep the same length and order.
        /// </summary>
        static readonly string[] regioni = MenuMappaScene.continenti;
        static readonly Type[] aree = { typeof(AreaMapOceaniaBehaviour), typeof(AreaMapAfricaBehaviour), typeof(AreaMapAsiaBehaviour),
            typeof(AreaMapAmericaBehaviour), typeof(AreaMapEuropaBehaviour) };
        /// <summary>
        /// A null entry means that region gets neither the lock_square sprite nor a grigi sprite.
        /// </summary>
        static readonly string[] grigi = { null, "KOALA_MAP_0002s_0001_Africa_Grigio", "KOALA_MAP_0003s_0001_Asia_Grigio",
            "KOALA_MAP_0000s_0002_america-Grigio", "KOALA_MAP_0004s_0001_europa_Grigio" };
        // region index and object name of each marker, in the markers' own numbering
        static readonly (Type type, int zona, string nome)[] citta = {
            (typeof(melbourneBehaviour), 0, "01_Melbourne"), (typeof(sidneyBehaviour), 0, "02_Sydney"),
            (typeof(marrakechBehaviour), 1, "03_Marrakech"), (typeof(cairoBehaviour), 1, "04_Cairo"),
            (typeof(beijingBehaviour), 2, "05_Beijing"), (typeof(dubaiBehaviour), 2, "06_Dubai"), (typeof(tokyoBehaviour), 2, "07_Tokyo"),
            (typeof(rioBehaviour), 3, "08_Rio"), (typeof(lasVegasBehaviour), 3, "09_LasVegas"), (typeof(miamiBehaviour), 3, "10_Miami"),
            (typeof(newYorkBehaviour), 3, "11_NewYork"), (typeof(barcellonaBehaviour), 4, "12_Barcellona"), (typeof(londraBehaviour), 4, "13_Londra"),
            (typeof(parigiBehaviour), 4, "14_Parigi"), (typeof(veneziaBehaviour), 4, "15_Venezia"), (typeof(romaBehaviour), 4, "16_Roma"),
            (typeof(ateneBehaviour), 4, "17_Atene"), (typeof(amsterdamBehaviour), 4, "18_Amsterdam"), (typeof(berlinoBehaviour), 4, "19_Berlino"),
            (typeof(moscaBehaviour), 4, "20_Mosca") };

        /// <summary>
        /// The AreaMap scene differs from MenuMappa only in this value being set before
        /// MenuMappaScene.Build runs.
        /// </summary>
        [Scene("AreaMap")]
        public static void Build(string sceneName)
        {
            GameLogicStatic.menuLogic = MenuLogic.Mappa;
            MenuMappaScene.Build(sceneName);
        }

        /// <summary>Regions in a band at y = 7, markers in a band at y = 4.5 (world units; camera at the origin).</summary>
        public static void BuildRegionMap(GameObject camera)
        {
            // This one Animator is handed to every region, marker and the back button as
            // CameraMenu.
            Animator cameraMenu = camera.AddComponent<Animator>();
            GameObject pg = Make("/BaseMap/pg");
            GameObject koalaObj = Make("/BaseMap/pg/koala_animations_DEF");
            pg.transform.position = new Vector3(0f, 1.5f, -0.7f);
            Animator koala = koalaObj.AddComponent<Animator>();
            AudioSource ruggito = koalaObj.AddComponent<AudioSource>();
            ruggito.clip = new AudioClip { name = "ruggito" };
            audioControlBehaviour audio = koalaObj.AddComponent<audioControlBehaviour>();
            audio.Koala = koala;
            audio.sound = ruggito;
            TriggerEvent trigger = camera.AddComponent<TriggerEvent>();
            trigger.Koala = koala;
            trigger.Wait = 0.5f;
            GameObject fx = Make("/BaseMap/FXSalto");
            // FXSalto starts inactive; Find can still reach it because Make registered /BaseMap as
            // a root.
            fx.SetActive(false);

            GameObject[] zone = new GameObject[regioni.Length];
            for (int i = 0; i < regioni.Length; i++)
            {
                zone[i] = Make("/BaseMap/" + regioni[i]);
                // Regions sit at x = -12, -6, 0, 6, 12 on y = 7, and their 5-wide colliders leave
                // a gap of 1 between neighbours.
                zone[i].transform.position = new Vector3(-12f + 6f * i, 7f, -0.5f);
                zone[i].AddComponent<BoxCollider2D>().size = new Vector2(5f, 2f);
                MonoBehaviour area = (MonoBehaviour)zone[i].AddComponent(aree[i]);
                Set(area, "CameraMenu", cameraMenu);
                Set(area, "pg", pg);
                Set(area, "koala", koala);
                // The field name is built from the region name ("pg" + name + "Position") and
                // holds a point 1.5 below the region.
                Set(area, "pg" + regioni[i] + "Position", zone[i].transform.position + Vector3.down * 1.5f);
                if (grigi[i] != null)
                {
                    Sprite("/BaseMap/" + regioni[i] + "/lock_square");
                    Sprite("/BaseMap/" + regioni[i] + "/" + grigi[i]);
                }
            }

            for (int i = 0; i < citta.Length; i++)
            {
                string path = "/BaseMap/" + regioni[citta[i].zona] + "/" + citta[i].nome;
                GameObject marker = Make(path);
                // The 20 markers run from x = -14.25 to 14.25 in steps of 1.5 on y = 4.5, and
                // their 1.2-wide colliders leave 0.3 gaps.
                marker.transform.position = new Vector3(-14.25f + 1.5f * i, 4.5f, -0.6f);
                marker.tag = "InsideAreaCollider";
                marker.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.2f);
                MonoBehaviour m = (MonoBehaviour)marker.AddComponent(citta[i].type);
                Set(m, "CameraMenu", cameraMenu);
                Set(m, "Koala", koala);
                Set(m, "pg", pg);
                Set(m, "buttonpos", marker.transform.position);
                Set(m, "Wait", 0.5f);
                Set(m, "FXSalto", fx);
                Sprite(path + "/CityState/red_circle");
                Sprite(path + "/CityState/green_circle");
                // Substring(3) drops the "NN_" prefix, so "01_Melbourne" gets a sibling label
                // "MelbourneName" showing "Melbourne", placed one unit above the marker.
                TextMesh nome = Text("/BaseMap/" + regioni[citta[i].zona] + "/" + citta[i].nome.Substring(3) + "Name", citta[i].nome.Substring(3));
                nome.gameObject.tag = "cityName";
                nome.transform.position = marker.transform.position + Vector3.up;
            }

            GameObject back = MenuMappaScene.Button("/BaseMap/BackButton", new Vector3(-14f, 1.5f, -0.6f), new Vector2(1.5f, 1.5f));
            BackButton bb = back.AddComponent<BackButton>();
            bb.CameraMenu = cameraMenu;
            bb.OceaniaZone = zone[0];
            bb.AfricaZone = zone[1];
            bb.AsiaZone = zone[2];
            bb.AmericaZone = zone[3];
            bb.EuropaZone = zone[4];
        }

        // the markers and regions are separate classes with the same inspector fields
        static void Set(object c, string field, object value) => c.GetType().GetField(field).SetValue(c, value);
    }
}
