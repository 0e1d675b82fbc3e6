/*
 * Builds each level scene from code, by scene path. `Build` registers the prefabs and resources
 * first, because later steps fetch them by path with `Resources.Load`: Nuvoletta, CrepaPalazzo,
 * Palace and the Fin/Muro blocks. It then lays out the road, the three buildings, the koala, the
 * camera rig with its HUD, the demolition set, the sounds, the axe and `/gameLogic`, and finally
 * the street objects. `Make`, `Sprite` and `Text` create objects at a path. `Prefab` creates an
 * object and registers it as a resource under its path. `Cubo` and `Scatola` turn an object into a
 * sized box.
 */
using UnityEngine;
using static Player.SceneRegistry;

namespace Player
{
    /// <summary>
    /// Every level scene (zone data's scenes and Tutorial_DEF): ground at y 6.2, the koala at x 0 on the road
    /// (z -2), three buildings of 2x2 blocks in two areas under /BUILDINGS, the camera rig with the HUD
    /// (orthographic, size 9: HUD local (x, y) is at screen (640 + 40x, 360 + 40y)), /sound, /ObjectPool,
    /// /gameLogic; and the prefabs the level code loads or pools.
    /// </summary>
    public static class LevelScene
    {
        /// <summary>
        /// Path prefix of the HUD under the camera; `Hud` and `Text` append a relative path to it.
        /// </summary>
        const string hud = "/DISPLAY/MainCameraParent/MainCamera/HUD/";
        /// <summary>
        /// Each name becomes one `AudioSource` on `/sound`, in this order, with an empty clip that
        /// carries only the name.
        /// </summary>
        static readonly string[] suoni = { "buttonPressed1", "cadiDaPalazzo", "effettoScudoOn", "explosionBigPunch", "grattaTesta",
            "gridoLancioAscia", "jump", "manata", "manataConBotto", "ruggito", "saltaPalazPalaz", "sbadiglio", "slide", "crollo",
            "esceAlbero", "esceDissuas", "rompiBlocco_danno1_0", "rompiBlocco_danno1_1", "rompiBlocco_danno2_0", "gameover",
            "musichettaLentezza", "musichettaVeloc", "ubriaco", "oi", "ouch1", "vittoria", "musicaSublevel0", "musicaSublevel1" };
        /// <summary>
        /// Each button name gets two sprite resources under UIElements/bottoniHUD/: the name itself
        /// and the name plus "Hover".
        /// </summary>
        static readonly string[] bottoni = { "slideDown", "jump", "jumpB2B", "grabUp", "left", "right", "up", "down",
            "manata", "punchLeft", "punchRight", "punchUp", "punchDown" };

        [Scene("*")]
        public static void Build(string sceneName)
        {
            // Must run before the rest of `Build`, since later steps load these registered
            // resources by path.
            Prefabs();
            Make("/ObjectPool").AddComponent<ObjectPool>();
            // The road is a unit box scaled 400x1x40 with its centre at y 5.7, so its top is at
            // 5.7 + 0.5 = 6.2, the ground height used by every other object, and it spans x -200
            // to 200.
            GameObject strada = Make("/BACKGROUND/strada");
            strada.transform.position = new Vector3(0f, 5.7f, 0f);
            strada.transform.localScale = new Vector3(400f, 1f, 40f);
            strada.AddComponent<BoxCollider>();

            // Buildings at x -15 and 15 go under area0, and the one at 45 under area1 (i < 2 picks
            // the area).
            float[] xPalazzi = { -15f, 15f, 45f };
            for (int i = 0; i < xPalazzi.Length; i++)
                Palazzo("/BUILDINGS/area" + (i < 2 ? 0 : 1) + "/palazzo" + i, xPalazzi[i]);

            // The koala comes before the camera, because the rig follows the koala's transform and
            // is placed relative to it.
            GameObject koala = Koala();
            Telecamera(koala.transform);
            Demolizione();
            GameObject sound = Make("/sound");
            foreach (string s in suoni) sound.AddComponent<AudioSource>().clip = new AudioClip { name = s };
            Make("/AsciaLancio/ascia").AddComponent<Animation>();
            Make("/gameLogic").AddComponent<GameLogic>();
            Oggetti();
            AutoEOssa();
        }

        // a bollard (it reads the pool in its Awake, after gameLogic's), a punchable bin, a gull going back and forth
        static void Oggetti()
        {
            // The bollard stands on the ground line (y 6.2) at x -6, on the road's depth z -2 like
            // the koala.
            GameObject d = Make("/BACKGROUND/dissuasore");
            d.transform.position = new Vector3(-6f, 6.2f, -2f);
            d.AddComponent<BoxCollider>();
            d.AddComponent<AudioSource>();
            Make("/BACKGROUND/dissuasore/basePalo");
            Make("/BACKGROUND/dissuasore/cilindroPalo").AddComponent<CapsuleCollider>();
            Make("/BACKGROUND/dissuasore/triggerPalo").AddComponent<BoxCollider>().isTrigger = true;
            Make("/BACKGROUND/dissuasore/ScossaPalettiAttivi");
            // Moves every direct child of the bollard onto its pivot.
            foreach (Transform t in d.transform) t.localPosition = Vector3.zero;
            d.AddComponent<BollardBehaviour>();
            GameObject c = Make("/BACKGROUND/cestino");
            // The bin's centre is half a unit above the ground, at x 6 on the road.
            c.transform.position = new Vector3(6f, 6.7f, -2f);
            c.tag = "StreetObject";
            c.AddComponent<Rigidbody>();
            c.AddComponent<BoxCollider>();
            // Nuvoletta is already registered by `Prefabs`, so this load finds it.
            c.AddComponent<ObjectsAddForce>().Explosion = Resources.Load<GameObject>("Effect/Nuvoletta");
            GameObject g = Make("/BACKGROUND/gabbiano");
            // The gull starts high above the street (y 30); `LoopForce` with velocity 5 moves it
            // through its `Rigidbody`.
            g.transform.position = new Vector3(0f, 30f, 0f);
            g.AddComponent<Rigidbody>();
            g.AddComponent<LoopForce>().Velocity = 5;
        }

        // The first scripts of the demolition: the punch colliders that the clips of /colliders switch on (impact
        // effect and rocks, which burst on a container), an old building that breaks in two stages and dents, one
        // that falls at the tenth punch (its clip Falling calls OnFallingPalace) and leaves rubble with a crack
        static void Demolizione()
        {
            // One crack resource, registered in `Prefabs`, shared by the collapse effect and the
            // rubble below.
            GameObject crepa = Resources.Load<GameObject>("Effect/CrepaPalazzo");
            GameObject botto = Prefab("Effect/PunchExplosion"), nebbia = Prefab("Effect/Fog");
            // The rocks prefab carries physics and an `Animator`, and its `Explosion` gets two
            // child effects registered next.
            GameObject sassi = Prefab("Effect/Rocks", typeof(Rigidbody), typeof(SphereCollider), typeof(Animator));
            Explosion ex = sassi.AddComponent<Explosion>();
            ex.explosionPrefab = Prefab("Effect/RocksExplosion").transform;
            ex.explosion = Prefab("Effect/RocksFlash").transform;
            // A 4x2x2 box whose centre at y 7.2 is half its height (1) above the ground, at x 30
            // on the road.
            GameObject cassonetto = Cubo(Make("/BACKGROUND/container"), new Vector3(4f, 2f, 2f));
            cassonetto.transform.position = new Vector3(30f, 7.2f, -2f);
            cassonetto.tag = "container";
            cassonetto.AddComponent<BoxCollider>();

            GameObject cntr = Make("/mainPlayerContainer/colliders/PugnoCntr");
            // The centre punch sits 7 up and 3 in front of the koala container; the lateral one
            // sits 4 to the side.
            cntr.transform.localPosition = new Vector3(0f, 7f, 3f);
            cntr.AddComponent<SphereCollider>();
            PugnoCntrBehaviour pc = cntr.AddComponent<PugnoCntrBehaviour>();
            pc.Explosion = botto;
            pc.Rocks = sassi;
            GameObject lat = Make("/mainPlayerContainer/colliders/PugnoLat");
            lat.transform.localPosition = new Vector3(4f, 7f, 0f);
            // Capsule direction 0 lays the capsule along the local x axis, sideways from the
            // koala.
            lat.AddComponent<CapsuleCollider>().direction = 0;
            PugnoLatBehaviour pl = lat.AddComponent<PugnoLatBehaviour>();
            pl.Explosion = botto;
            pl.Rocks = sassi;
            pl.offsetz = -2f;
            // Both punch colliders share the Punch tag and start inactive.
            foreach (GameObject p in new[] { cntr, lat }) { p.tag = "Punch"; p.SetActive(false); }

            // Same ground line and depth (z 5) as the other buildings, left of them at x -40.
            Make("/BACKGROUND/palazzoVecchio").transform.position = new Vector3(-40f, 6.2f, 5f);
            GameObject vecchio = Cubo(Make("/BACKGROUND/palazzoVecchio/edificio"), new Vector3(10f, 20f, 8f));
            // Raised by half its 20-unit height, so its base rests on the pivot.
            vecchio.transform.localPosition = new Vector3(0f, 10f, 0f);
            Mesh mesh = vecchio.GetComponent<MeshFilter>().mesh;
            Vector3[] v = new Vector3[8], n = new Vector3[8];
            // Writes the 8 corners of a unit cube; bit 0 of i gives x, bit 1 gives y and bit 2
            // gives z, each -0.5 or 0.5. For example, i = 5 (binary 101) gives (0.5, -0.5, 0.5).
            for (int i = 0; i < 8; i++)
            {
                v[i] = new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2) - 0.5f);
                // Each normal points from the centre out through its corner.
                n[i] = v[i].normalized;
            }
            mesh.vertices = v;
            mesh.normals = n;
            // Bounds come from the new corners, -0.5 to 0.5 on each axis, before the building's
            // scale applies.
            mesh.RecalculateBounds();
            // The collider uses the same mesh object that `Deformer` works on.
            vecchio.AddComponent<MeshCollider>().sharedMesh = mesh;
            vecchio.AddComponent<Deformer>();
            PalaceDestructorHandler pd = vecchio.AddComponent<PalaceDestructorHandler>();
            pd.Player = Make("/mainPlayerContainer/koala_animations_DEF");
            // Two wreck stages, with the building's 10x8 footprint and heights 14 and then 8.
            pd.Wreck_1 = Cubo(Prefab("Buildings/Wreck_1"), new Vector3(10f, 14f, 8f));
            pd.Wreck_2 = Cubo(Prefab("Buildings/Wreck_2"), new Vector3(10f, 8f, 8f));
            pd.Fx = Resources.Load<GameObject>("Effect/Palace");

            // The collapse effect carries fog and a crack, as the rubble does below.
            EffectBehaviour eb = Prefab("Effect/CrolloPalazzo").AddComponent<EffectBehaviour>();
            eb.fog = nebbia;
            eb.crepa = crepa;
            PostFallingBehaviour macerie = Prefab("Buildings/Macerie").AddComponent<PostFallingBehaviour>();
            macerie.FX = nebbia;
            macerie.crepa = crepa;
            GameObject cadente = Make("/BACKGROUND/palazzoCadente");
            cadente.transform.position = new Vector3(-65f, 6.2f, 5f);
            BoxCollider bc = cadente.AddComponent<BoxCollider>();
            bc.isTrigger = true;
            // The trigger spans 0 to 20 above the pivot (centre 10, height 20), the same 10x20x8
            // volume as the old building.
            bc.center = new Vector3(0f, 10f, 0f);
            bc.size = new Vector3(10f, 20f, 8f);
            PalaceFallingBehaviour pf = cadente.AddComponent<PalaceFallingBehaviour>();
            // One clip named Falling is both the `Animation`'s clip and the behaviour's `Falling`
            // reference.
            pf.Falling = cadente.AddComponent<Animation>().clip = new AnimationClip { name = "Falling" };
            pf.FX = eb.gameObject;
            pf.PostFalling = macerie.gameObject;
        }

        // a parked car a punch wrecks (at the pavement), and the koala's bones shown while it is shocked
        static void AutoEOssa()
        {
            GameObject auto = Cubo(Make("/BACKGROUND/autoParcheggiata"), new Vector3(6f, 3f, 3f));
            // At x 12 and z 2, between the road (z -2) and the buildings (z 5).
            auto.transform.position = new Vector3(12f, 6.2f, 2f);
            auto.AddComponent<BoxCollider>().isTrigger = true;
            VeicolsDestructorBehaviour vd = auto.AddComponent<VeicolsDestructorBehaviour>();
            vd.Fx = Resources.Load<GameObject>("Effect/Nuvoletta");
            // The wreck is created but not registered as a resource; it is 2 high instead of the
            // car's 3 and gets physics.
            vd.Wreck = Cubo(EngineHost.CreatePrefab("autoParcheggiataWreck"), new Vector3(6f, 2f, 3f));
            vd.Wreck.AddComponent<Rigidbody>();
            BonesBehaviour ossa = Make("/mainPlayerContainer/ossa").AddComponent<BonesBehaviour>();
            ossa.Koala = Make("/mainPlayerContainer/koala_animations_DEF").GetComponent<Animator>();
            // Two named materials; the skeleton renderer starts with `Normal`, and `Bones` is the
            // other.
            ossa.Bones = new Material { name = "ossa" };
            ossa.Normal = new Material { name = "scheletro" };
            ossa.luce = Make("/mainPlayerContainer/ossa/luce");
            ossa.luce.AddComponent<Light>();
            GameObject scheletro = Make("/mainPlayerContainer/ossa/scheletro");
            scheletro.tag = "MaterialToChange";
            scheletro.AddComponent<MeshRenderer>().material = ossa.Normal;
            // Resets the children and then the bones object itself onto the container's origin.
            foreach (Transform t in ossa.transform) t.localPosition = Vector3.zero;
            ossa.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Scales the object and gives it an empty mesh and material named after it. It returns the
        /// same object so calls can chain.
        /// </summary>
        static GameObject Cubo(GameObject go, Vector3 scala)
        {
            go.transform.localScale = scala;
            go.AddComponent<MeshFilter>().mesh = new Mesh { name = go.name };
            go.AddComponent<MeshRenderer>().material = new Material { name = go.name };
            return go;
        }

        // a box sized by its mesh and collider at scale 1 (a pooled car's scale is put back to 1; an item parented
        // to a block keeps its own)
        static GameObject Scatola(GameObject go, Vector3 size)
        {
            // Two vertices at opposite corners are enough for `RecalculateBounds` to give a box of
            // exactly the given size. For size (10, 10, 8), the bounds run -5 to 5, -5 to 5 and -4
            // to 4.
            Mesh m = new Mesh { name = go.name, vertices = new[] { -0.5f * size, 0.5f * size } };
            m.RecalculateBounds();
            go.AddComponent<MeshFilter>().mesh = m;
            go.AddComponent<MeshRenderer>().material = new Material { name = go.name };
            // The collider is sized directly in local units, so it matches the mesh at scale 1.
            go.AddComponent<BoxCollider>().size = size;
            return go;
        }

        // the building's object (its pivot at the base centre) with BASE and TOP rows of 10x10x8 blocks,
        // windows ("Fin") on the left column and walls ("Muro", no open variant) on the right
        static void Palazzo(string path, float x)
        {
            // The pivot is on the ground (y 6.2), behind the road at z 5.
            Make(path).transform.position = new Vector3(x, 6.2f, 5f);
            GameObject edificio = Make(path + "/edificio");
            edificio.transform.localPosition = Vector3.zero;
            edificio.AddComponent<Building>();
            string[] righe = { "BASE", "TOP" };
            for (int r = 0; r < 2; r++)
            {
                Transform riga = Make(path + "/edificio/" + righe[r]).transform;
                riga.localPosition = Vector3.zero;
                for (int c = 0; c < 2; c++)
                {
                    // Clones the block prefabs registered in `Prefabs`: column 0 uses a window
                    // block and column 1 a wall block.
                    GameObject b = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Buildings/" + (c == 0 ? "Fin_A_0" : "Muro_A_0")));
                    b.transform.parent = riga;
                    // Block centres at x -5 or 5 and y 5 or 15 tile 10x10 blocks over x -10 to 10
                    // and y 0 to 20 above the pivot.
                    b.transform.localPosition = new Vector3(c == 0 ? -5f : 5f, 5f + 10f * r, 0f);
                    b.AddComponent<Block>().resPathPrefix = "Buildings/";
                }
            }
        }

        static GameObject Koala()
        {
            GameObject c = Make("/mainPlayerContainer");
            // The container starts 0.3 above the ground line, at the road's depth.
            c.transform.position = new Vector3(0f, 6.5f, -2f);
            c.AddComponent<Rigidbody>();
            c.AddComponent<ColliderTriggerBehaviour>();
            c.AddComponent<PlayerControl>();
            GameObject k = Make("/mainPlayerContainer/koala_animations_DEF");
            k.tag = "Player";
            k.AddComponent<Animator>();
            CapsuleCollider cc = k.AddComponent<CapsuleCollider>();
            // Height 8.48 centred at 4.42 spans local y 0.18 to 8.66.
            cc.height = 8.48f;
            cc.center = new Vector3(0f, 4.42f, 0f);
            k.AddComponent<koalaBridgeToParent>();
            Make("/mainPlayerContainer/koala_animations_DEF/CH_RIG:Geometry/Scossa");
            Make("/mainPlayerContainer/koala_animations_DEF/CH_RIG:Geometry/CH_RIG:CH_COMPLETO_EYE").AddComponent<MeshRenderer>();
            Make("/mainPlayerContainer/koala_animations_DEF/CH_RIG:Geometry/corpo").AddComponent<MeshRenderer>();
            // The clips on this object switch the punch colliders under it on and off.
            Make("/mainPlayerContainer/colliders").AddComponent<Animation>();
            GameObject pugno = Make("/mainPlayerContainer/colliders/pugno");
            pugno.tag = "Punch";
            pugno.AddComponent<SphereCollider>();
            // at rest an arm's length before the chest, towards the buildings: clear of the rays cast up to 1 above the feet
            pugno.transform.localPosition = new Vector3(0f, 4.5f, 2f);
            // Resets only direct children of the container; `pugno` is a grandchild, so its
            // position above is kept.
            foreach (Transform t in c.transform) t.localPosition = Vector3.zero;
            // Created after the reset, so its local (0, 4, 0) stays.
            GameObject ombra = Make("/mainPlayerContainer/FollowForShield");
            ombra.tag = "FollowForShield";
            ombra.transform.localPosition = new Vector3(0f, 4f, 0f);
            return c;
        }

        /// <summary>
        /// Creates a HUD sprite at HUD-local (x, y) with a uniform scale. For example, pausa at
        /// (14.5, 8) lands on screen at (640 + 580, 360 + 320) = (1220, 680).
        /// </summary>
        static GameObject Hud(string path, float x, float y, float scala = 1f)
        {
            GameObject g = Sprite(hud + path);
            g.transform.localPosition = new Vector3(x, y, 0f);
            g.transform.localScale = scala * Vector3.one;
            return g;
        }

        static void Telecamera(Transform koala)
        {
            GameObject rig = Make("/DISPLAY/MainCameraParent");
            rig.AddComponent<Animation>();
            MySmoothFollow follow = rig.AddComponent<MySmoothFollow>();
            follow.target = koala;
            follow.offset = new Vector3(0f, 8f, -40f);
            // Placed at its follow spot from the start: koala (0, 6.5, -2) plus offset (0, 8, -40)
            // gives (0, 14.5, -42).
            rig.transform.position = koala.position + follow.offset;
            Camera cam = MainCamera("/DISPLAY/MainCameraParent/MainCamera");
            cam.orthographicSize = 9f;
            cam.transform.localPosition = Vector3.zero;
            // Puts the HUD 10 units along the camera's local z.
            Make(hud).transform.localPosition = new Vector3(0f, 0f, 10f);
            Hud("noFix/tutorial", 0f, 2f).GetComponent<SpriteRenderer>().enabled = false;
            Hud("cursori", -11f, -1.5f, 0.5f);
            // Offsets of ±2 inside a parent scaled 0.5 put each arrow 1 HUD unit from the
            // cluster's centre. For example, left is at (-12, -1.5), which is screen (160, 300).
            Hud("cursori/left", -2f, 0f);
            Hud("cursori/right", 2f, 0f);
            Hud("cursori/up", 0f, 2f);
            Hud("cursori/down", 0f, -2f);
            Hud("fire1", 9f, -5.25f, 0.5f);
            Hud("fire2", 13.5f, -1.5f, 0.5f);
            Hud("powerupAscia", 6.5f, 1.5f, 0.5f);
            Hud("powerupMartello", 11.5f, 5f, 0.5f);
            Hud("pausa", 14.5f, 8f, 0.5f);
            // The score text starts at "0" and the time text starts empty.
            Text(hud + "punti", "0").transform.localPosition = new Vector3(-14f, 8f, 0f);
            Text(hud + "tempo", "").transform.localPosition = new Vector3(0f, 8f, 0f);
            Hud("energia", -8f, 8f);
            Hud("energia/barra", 0f, 0f);
            Hud("pausePanel", 0f, 0f);
            Text(hud + "pausePanel/cityName").transform.localPosition = new Vector3(0f, 4f, 0f);
            Hud("pausePanel/playAgainBtn", -8f, -4f);
            Hud("pausePanel/continueBtn", 0f, -4f);
            Hud("pausePanel/backToMenuBtn", 8f, -4f);
            Hud("msgBox", 0f, 0f);
            Text(hud + "msgBox/text").transform.localPosition = Vector3.zero;
            Text(hud + "msgBox/cityName").transform.localPosition = new Vector3(0f, 4f, 0f);
            Hud("msgBox/xBtn", 8f, 4f);
            Hud("statsPanel", 0f, 0f);
            Text(hud + "statsPanel/titolo").transform.localPosition = new Vector3(0f, 6f, 0f);
            Text(hud + "statsPanel/punti").transform.localPosition = new Vector3(-4f, 2f, 0f);
            Text(hud + "statsPanel/tempo").transform.localPosition = new Vector3(4f, 2f, 0f);
            // Stars 1 to 3 at x -4, 0 and 4.
            for (int i = 1; i <= 3; i++) Hud("statsPanel/stella" + i, 4f * i - 8f, 4f);
            Hud("statsPanel/playAgainBtn", -8f, -5f);
            Hud("statsPanel/nextLevelBtn", 0f, -5f);
            Hud("statsPanel/backToMenuBtn", 8f, -5f);
            Hud("statsPanel/fbShareBtn", 8f, 0f);
        }

        static GameObject Prefab(string path, params System.Type[] componenti)
        {
            // The prefab is named after the last path segment ("Effect/Used/Scossa" gives
            // "Scossa") but registered under the full path.
            GameObject p = EngineHost.CreatePrefab(path.Substring(path.LastIndexOf('/') + 1));
            // Adds each listed component type in order.
            foreach (System.Type t in componenti) p.AddComponent(t);
            EngineHost.RegisterResource(path, p);
            return p;
        }

        /// <summary>
        /// A plain named child of p.
        /// </summary>
        static GameObject Figlio(GameObject p, string name)
        {
            GameObject f = new GameObject(name);
            f.transform.parent = p.transform;
            return f;
        }

        static void Prefabs()
        {
            foreach (string b in bottoni) SpriteResources("UIElements/bottoniHUD/", b, b + "Hover");
            // One tutorial sprite per name in `PlayerData.tutorialType`.
            SpriteResources("Background/Tutorial/", System.Enum.GetNames(typeof(PlayerData.tutorialType)));
            foreach (string m in new[] { "Character/Materials/koala_", "Character/Materials/koala_Electrified", "Materials/lastBlockOverlay" })
                EngineHost.RegisterResource(m, new Material { name = m.Substring(m.LastIndexOf('/') + 1) });

            foreach (string n in new[] { "Fin_A_0", "Fin_AO_0", "Fin_A_1", "Fin_A_2", "Muro_A_0", "Muro_A_1", "Muro_A_2" })
            {
                // Seven 10x10x8 block prefabs with their colliders off; names starting with 'M'
                // (the walls) also get a "bg" cube child of the same scale.
                GameObject b = Scatola(Prefab("Buildings/" + n), new Vector3(10f, 10f, 8f));
                b.GetComponent<BoxCollider>().enabled = false;
                if (n[0] == 'M') Cubo(Figlio(b, "bg"), new Vector3(10f, 10f, 8f));
            }

            foreach (string n in new[] { "Nuvoletta", "Palace", "PalacePeaces", "Glow", "Smoke01", "Smoke02", "Smoke04",
                "CadutaPalazzo_Def", "CrepaPalazzo", "OffsetTree", "TreeEffect", "Used/Scossa", "Used/ScossaTerreno" })
            {
                GameObject fx = Prefab("Effect/" + n);
                // Only the smoke effects get an `HTExplosion` and a light.
                if (n.StartsWith("Smoke")) { fx.AddComponent<HTExplosion>(); fx.AddComponent<Light>(); }
                // only the crack goes by itself (20 s); the tree and the leaves of a fallen building stay
                if (n == "CrepaPalazzo") fx.AddComponent<CrepaSpawnHandler>();
                // the enemies put this effect on the Foreground layer: it has a renderer
                if (n == "Nuvoletta") fx.AddComponent<ParticleSystemRenderer>();
            }
            // Registered here so the helicopter below can load it.
            Prefab("Effect/Used/CarExplosion", typeof(ParticleSystemRenderer));
            Prefab("Effect/Scudo_Caramella_Girandola", typeof(MySmoothFollow));
            GameObject shot = Prefab("Effect/Shot", typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource), typeof(ShotBehaviour));
            shot.tag = "EnemyShot";
            // Enemy shots are tagged EnemyShot and have a `shotMaxLife` of 5; a child named "glow"
            // is added.
            shot.GetComponent<ShotBehaviour>().shotMaxLife = 5f;
            Figlio(shot, "glow");

            // A 6x3x1.8 car placed on the road.
            GameObject car = Scatola(Prefab("Vehicles/Car", typeof(Rigidbody), typeof(AudioSource)), new Vector3(6f, 3f, 1.8f));
            car.transform.position = new Vector3(0f, 6.2f, -2f);
            car.tag = "Vehicle";
            for (int i = 1; i <= 2; i++)
            {
                // Two hidden unit-scale wreck children, Car_1 and Car_2, tagged Wreck.
                GameObject w = Cubo(Figlio(car, "Car_" + i), Vector3.one);
                w.tag = "Wreck";
                w.GetComponent<MeshRenderer>().enabled = false;
            }
            CarBehaviour cb = car.AddComponent<CarBehaviour>();
            cb.canShoot = true;
            cb.explosionFX = Resources.Load<GameObject>("Effect/Nuvoletta");

            GameObject eli = Cubo(Prefab("Vehicles/Elicottero", typeof(Rigidbody), typeof(AudioSource)), new Vector3(6f, 3f, 3f));
            // Kinematic, so physics does not move it, with a trigger collider instead of a solid
            // one.
            eli.GetComponent<Rigidbody>().isKinematic = true;
            eli.AddComponent<BoxCollider>().isTrigger = true;
            eli.tag = "Vehicle";
            Figlio(eli, "Body");
            Figlio(eli, "Elica");
            OggettoVolanteBehaviour ov = eli.AddComponent<OggettoVolanteBehaviour>();
            // The chained assignment sets both `elicottero` and `canShoot` to true; the shot list
            // is empty.
            ov.elicottero = ov.canShoot = true;
            ov.shotPrefabs = new GameObject[0];
            ov.explosionFX = Resources.Load<GameObject>("Effect/Used/CarExplosion");

            foreach (string n in new[] { "Caramella", "Pacchetto" })
                Pickup("Bonus/" + n).AddComponent<BonusBehaviour>();
            PowerupBehaviour p;
            // Frutta adds 2 energy, Fungo removes 2 and Sveglia adds 10 seconds; the others each
            // set one flag.
            p = Powerup("Frutta"); p.aumentoEnergia = 2f;
            p = Powerup("Fungo"); p.aumentoEnergia = -2f;
            p = Powerup("Sveglia"); p.aumentoSecondi = 10;
            Powerup("Martello").powerupMartello = true;
            Powerup("Ascia").powerupAscia = true;
            Powerup("Scudo").attivaScudo = true;
            Powerup("Velocita").powerupVelocità = true;
            Powerup("Lentezza").powerdownLentezza = true;
            Powerup("Vino").powerdownInvertiControlli = true;

            // TNT gets two audio sources, the throw clip and the fuse clip, in that order.
            GameObject tnt = Prefab("Powerup/TNT", typeof(Rigidbody), typeof(BoxCollider));
            foreach (string clip in new[] { "lancioTNT", "miccia" })
                tnt.AddComponent<AudioSource>().clip = new AudioClip { name = clip };
            tnt.AddComponent<TNTbehaviour>().explosionRes = Resources.Load<GameObject>("Effect/Nuvoletta");

            GameObject vaso = Prefab("Items/Vaso", typeof(Rigidbody), typeof(SphereCollider), typeof(ItemThrowBehaviour));
            vaso.tag = "Throwable";
        }

        /// <summary>
        /// A pickup prefab with physics, a sound, a trigger sphere and the Pickup tag.
        /// </summary>
        static GameObject Pickup(string path)
        {
            GameObject p = Prefab(path, typeof(Rigidbody), typeof(AudioSource));
            p.AddComponent<SphereCollider>().isTrigger = true;
            p.tag = "Pickup";
            return p;
        }

        /// <summary>
        /// Returns the added behaviour so the caller sets one field on it.
        /// </summary>
        static PowerupBehaviour Powerup(string n) => Pickup("Powerup/" + n).AddComponent<PowerupBehaviour>();
    }
}
