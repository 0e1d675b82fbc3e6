/*
 * Drives Oceania_1 step by step through the scripted player and checks what the koala and the city
 * do: the opening message and drop, moves from keys and the Android touch pad, climbing around and
 * jumping between buildings, punches breaking blocks until a building falls and leaves a tree,
 * window items drawn from the pool and picked up, and block damage counts. Scripts are built from
 * small helpers that punch a block, dump objects and members, and set up the opening, and results
 * are read from the text log. The constructor reseeds GameLogicStatic.rnd so random choices repeat
 * in each test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelPlayTests : GameTest
{
	/// <summary>
	/// anim is the animated child under the koala container, the target of the anim-state and
	/// anim-event steps.
	/// </summary>
	const string hud = "/DISPLAY/MainCameraParent/MainCamera/HUD/", koala = "/mainPlayerContainer", anim = koala + "/koala_animations_DEF";
	/// <summary>
	/// Blocks of the first building sit under BASE or TOP of this path and are looked up by their
	/// (Clone) names.
	/// </summary>
	const string pal = "/BUILDINGS/area0/palazzo0/edificio/";
	// chiude il messaggio, il koala atterra ed e' fermo
	const string inizio = "press PlayAgain\nframes 2\nrelease PlayAgain\nseconds 1.5\nanim-state " + anim + " 0 \"Base Layer.idle\"\n";
	/// <summary>
	/// Switches input to Android and taps once at 960,520; in the first test this closes the
	/// opening message in place of the PlayAgain presses.
	/// </summary>
	const string touchX = "platform Android\nframes 1\ntouch 0 Began 960 520\ntouch 0 Ended 960 520\n";

	public LevelPlayTests()
	{
		// Seed 7 fixes which random items land on windows, so the dumps below are repeatable.
		GameLogicStatic.rnd = new System.Random(7);
	}

	/// <summary>
	/// No opening is prepended here; each script supplies inizio or touchX itself where needed.
	/// </summary>
	static string Run(string script) => Player.Runner.Run("Oceania_1", script);
	/// <summary>
	/// Collides the block's clone with the koala's punch collider, then waits dopo seconds, 0.3 by
	/// default.
	/// </summary>
	static string Pugno(string blocco, float dopo = 0.3f) => "collide \"" + pal + blocco + "(Clone)\" " + koala + "/colliders/pugno\nseconds " + dopo + "\n";
	/// <summary>
	/// Carriage returns are stripped so expected text written with \n matches whatever line endings
	/// the log has.
	/// </summary>
	static void Has(string o, params string[] parti) { foreach (string p in parti) Assert.Contains(p, o.Replace("\r", "")); }
	/// <summary>
	/// membri, when given, lists members whose values are printed on indented lines after the
	/// object line.
	/// </summary>
	static string Dump(string path, string membri = "") => "dump \"" + path + "\" " + membri + "\n";

	[Fact]
	public void StartShowsCityAndTimeThenKoalaDropsAndFirstTutorialOnce()
	{
		// Before the message closes, the koala waits at y 31.5 under the city name and the 3-star
		// time; after PlayAgain and one second it stands at y 6.5 and the comandiBase tutorial
		// sprite is shown.
		string o = Run("frames 1\n" + Dump(hud + "msgBox/cityName") + Dump(hud + "msgBox/text") + Dump(koala) + "press PlayAgain\nframes 2\n"
			+ "release PlayAgain\nseconds 1\n" + Dump(hud + "msgBox") + Dump(koala) + Dump(hud + "noFix/tutorial"));
		Has(o, "TextMesh(text=\"MELBOURNE\")", "\"Distruggi la città in 2 : 05\\nper ottenere 3 stelle!\"",
			koala + ": active=True pos=(0, 31.5, -2)", "msgBox: active=False", koala + ": active=True pos=(0, 6.5, -2)",
			"(enabled=True sprite=comandiBase");
		// Same save folder: the taps close the message and no tutorial line is logged, so the
		// tutorial seen in the first run is not shown again.
		o = Run(touchX + "seconds 3\n" + Dump(hud + "msgBox"));
		Has(o, "msgBox: active=False");
		Assert.DoesNotContain("Tutorial:", o);
	}

	[Fact]
	public void KoalaFollowsKeysAndTouchPad()
	{
		// 25 frames of Horizontal 1 carry the koala from x 0 to 5, and 25 of -1 back to 0.2 facing
		// left; Vertical -1 crouches (capsule height 4.24, punchDown) and Fire2 starts a jump. Set
		// at x -15 inside a building's grab trigger, Vertical 1 offers grabUp and Fire2 grabs the
		// wall (aggr_int).
		string o = Run(inizio + "axis Horizontal 1\nframes 25\n" + Dump(koala) + Dump(hud + "cursori/right") + Dump(hud + "fire1")
			+ "axis Horizontal -1\nframes 25\n" + Dump(koala, "PlayerControl.rivoltoAdestra") + "axis Horizontal 0\naxis Vertical -1\nframes 2\n"
			+ Dump(anim, "CapsuleCollider.height") + Dump(hud + "fire1") + "axis Vertical 0\npress Fire2\nframes 2\nrelease Fire2\n"
			+ Dump(koala, "PlayerControl.salto") + "anim-event " + anim + " onFinePreSalto\nanim-state " + anim + " 0 \"Base Layer.idle\"\nframes 2\n"
			+ "set " + koala + " Transform.position \"-15 6.5 -2\"\ntrigger " + koala + " /BUILDINGS/area0/palazzo0/colliders/colliderAggrINT\n"
			+ "axis Vertical 1\nframes 2\n" + Dump(hud + "fire2") + "press Fire2\nframes 1\nrelease Fire2\nanim-state " + anim + " 0 \"Base Layer.idleAggrInt\"\n"
			+ "seconds 0.5\n" + Dump(koala, "PlayerControl.playerStatus") + Dump(hud + "fire2")
			// sul tetto scende, a destra gira sul lato e salta sul palazzo accanto
			+ "seconds 1\naxis Vertical -1\nframes 2\n" + Dump(koala) + "axis Vertical 0\naxis Horizontal 1\nframes 2\nanim-state " + anim + " 0 \"Base Layer.climbHorzInt\"\n"
			+ "seconds 1.5\nanim-state " + anim + " 0 \"Base Layer.idleAggrLat\"\nframes 2\n" + Dump(koala, "PlayerControl.playerStatus") + Dump(hud + "fire2")
			+ Dump(hud + "noFix/tutorial") + "press Fire2\nframes 2\nrelease Fire2\naxis Horizontal 0\n" + Dump(koala, "PlayerControl.jumpB2B")
			+ "seconds 1\n" + Dump(koala, "PlayerControl.playerStatus")
			// appeso a sinistra, a destra gira attorno all'angolo: fermo finche' la rotazione non e' finita
			+ "axis Horizontal 1\nframes 10\n" + Dump(koala, "PlayerControl.inRotazione") + "seconds 1\n" + Dump(koala, "PlayerControl.inRotazione"));
		// Along the building: down the face to y 9.8, around the right side (aggr_dx) where
		// jumpB2B is offered, across to the next building hanging on its left (aggr_sx), then held
		// at x 4.5 while inRotazione is true and free at x 8.5 once it is false.
		Has(o, koala + ": active=True pos=(5, 6.5, -2)", "sprite=rightHover", "sprite=punchRight",
			"pos=(0.2, 6.5, -2)\n  PlayerControl.rivoltoAdestra = False", "CapsuleCollider.height = 4.24", "sprite=punchDown",
			"PlayerControl.salto = True", "sprite=grabUp", "PlayerControl.playerStatus = aggr_int", "sprite=slideDown",
			koala + ": active=True pos=(-15, 9.8, -1.9)", "pos=(-2.8, 9.8, 2.1)\n  PlayerControl.playerStatus = aggr_dx", "sprite=jumpB2B",
			"(enabled=True sprite=saltoB2B", "PlayerControl.jumpB2B = True", "pos=(4.5, 9.8, 2)\n  PlayerControl.playerStatus = aggr_sx",
			"pos=(4.5, 9.8, 2)\n  PlayerControl.inRotazione = True", "pos=(8.5, 9.8, -2)\n  PlayerControl.inRotazione = False");
		// Android: il pad a sinistra; con i comandi invertiti il koala si gira e torna indietro
		o = Run(touchX + "seconds 1.5\nanim-state " + anim + " 0 \"Base Layer.idle\"\ntouch 1 Began 350 300\nframes 25\n" + Dump(koala)
			+ "touch 1 Ended 350 300\ncall " + koala + " PlayerControl.reverseControls 5\ntouch 1 Began 350 300\nframes 25\n" + Dump(koala));
		// A pad touch at 350,300 moves the koala right to x 5; after reverseControls 5 the same
		// touch brings it back to 0.2.
		Has(o, koala + ": active=True pos=(5, 6.5, -2)", koala + ": active=True pos=(0.2, 6.5, -2)");
	}

	[Fact]
	public void PunchesDamageBlocksAndTheBuildingFallsLeavingATree()
	{
		// pugno centrale da appeso: la clip PugnoCntr accende il suo collider (qui lo fa l'host), che lascia l'impatto e i sassi
		string cntr = "dump " + koala + "/colliders/PugnoCntr Transform.gameObject.SetActive";
		// The punchCntr state starts the PugnoCntr clip; switching its collider on spawns the
		// impact and the rocks at (0, 13.5, -1), the rocks rotated 270 on x.
		string o = Run(inizio + "anim-state " + anim + " 0 \"Base Layer.punchCntr\"\nframes 1\n" + Dump(koala + "/colliders", "Animation.IsPlaying(PugnoCntr)")
			+ cntr + "(True)\n" + Dump("/PunchExplosion(Clone)") + Dump("/Rocks(Clone)", "Transform.eulerAngles") + cntr + "(False)\nanim-state " + anim + " 0 \"Base Layer.idle\"\n"
			+ Pugno("BASE/Fin_A_0") + Dump(hud + "punti") + Dump(pal + "BASE/Fin_A_1(Clone)", "Block.damage") + Dump(pal + "BASE/Fin_A_0(Clone)")
			+ Pugno("BASE/Fin_A_1") + Pugno("BASE/Muro_A_0") + Pugno("BASE/Muro_A_1") + Pugno("TOP/Fin_A_0") + Pugno("TOP/Fin_A_1")
			+ Pugno("TOP/Muro_A_0") + Pugno("TOP/Muro_A_1", 3) + Dump("/BUILDINGS/area0/palazzo0") + Dump("/BUILDINGS/area0/OffsetTree(Clone)") + Dump(hud + "punti")
			+ "seconds 21\nlog 21 s dopo\n" + Dump("/BUILDINGS/area0/OffsetTree(Clone)") + Dump("/BUILDINGS/area0/TreeEffect(Clone)") + Dump("/CrepaPalazzo(Clone)"));
		// One punch on BASE/Fin_A_0 scores 10, hides that clone and leaves Fin_A_1 at damage 1;
		// after all eight listed blocks the building is inactive, a tree stands at (-15, 6.2, 5)
		// and the score has reached 180.
		Has(o, "Animation.IsPlaying(PugnoCntr) = True", "/PunchExplosion(Clone): active=True pos=(0, 13.5, -1)", "/Rocks(Clone): active=True pos=(0, 13.5, -1)\n  Transform.eulerAngles = (270, 0, 0)",
			"TextMesh(text=\"10\")", "Block.damage = 1", "Fin_A_0(Clone): active=False", "palazzo0: active=False",
			"OffsetTree(Clone): active=True pos=(-15, 6.2, 5)", "TextMesh(text=\"180\")");
		// l'albero e le foglie restano; solo la crepa se ne va da sola
		Has(o.Substring(o.IndexOf("21 s dopo")), "OffsetTree(Clone): active=True pos=(-15, 6.2, 5)", "TreeEffect(Clone): active=True pos=(-15, 6.2, 5)",
			"no object /CrepaPalazzo(Clone)");
		// An ERROR line from any step of the run fails the test.
		Assert.DoesNotContain("ERROR", o);
		// il pugno laterale lascia i sassi ruotati come il centrale; l'auto parcheggiata colpita, la nuvola inclinata di 90 gradi;
		// il palazzo che cade: al decimo pugno due effetti di crollo, poi altri pugni e i detriti non ne fanno altri
		string crollo = "/CrolloPalazzo(Clone)", pf = "trigger /BACKGROUND/palazzoCadente " + koala + "/colliders/pugno\nframes 1\n";
		// pf hits the falling building in the background with the punch collider; it is repeated
		// ten times before the collapse effect is looked up.
		o = Run(inizio + "dump " + koala + "/colliders/PugnoLat Transform.gameObject.SetActive(True)\n" + Dump("/Rocks(Clone)", "Transform.eulerAngles")
			+ "trigger /BACKGROUND/autoParcheggiata " + koala + "/colliders/pugno\nframes 1\n" + Dump("/Nuvoletta(Clone)", "Transform.eulerAngles") + string.Concat(Enumerable.Repeat(pf, 10)) + Dump(crollo) + "set \"" + crollo + "\" Transform.name primo\n"
			+ "set \"" + crollo + "\" Transform.name secondo\nlog dopo il crollo\n" + pf + "trigger /BACKGROUND/palazzoCadente " + anim + "\nframes 1\n"
			+ "anim-event /BACKGROUND/palazzoCadente OnFallingPalace\n" + pf + Dump(crollo) + Dump("/Macerie(Clone)"));
		// Renaming the first CrolloPalazzo clone to primo lets the same path find a second one,
		// renamed secondo, which proves two effects were spawned.
		Has(o, "/Rocks(Clone): active=True pos=(4, 13.5, -4)\n  Transform.eulerAngles = (270, 0, 0)",
			"/Nuvoletta(Clone): active=True pos=(12, 9.2, -0.5)\n  Transform.eulerAngles = (90, 0, 0)", crollo + ": active=True pos=(-65, 12.2, -7)");
		// After the renames no new collapse clone is found, despite another punch, the koala
		// touching it and the OnFallingPalace event, while debris appears at (-65, 6, 4).
		Has(o.Substring(o.IndexOf("dopo il crollo")), "no object " + crollo, "/Macerie(Clone): active=True pos=(-65, 6, 4)");
	}

	[Fact]
	public void UndamagedWindowsGetItemsFromThePoolFilledByLevelData()
	{
		// The key list shows what the level data put in the pool, with two copies each of Car and
		// Caramella.
		string s = inizio + "dump /ObjectPool ObjectPool.resourcesPool.Keys ObjectPool.resourcesPool.get_Item(Car).copie.Count "
			+ "ObjectPool.resourcesPool.get_Item(Caramella).copie.Count\n" + Pugno("BASE/Fin_A_0") + "seconds 12\n"
			+ "call \"" + pal + "BASE/Fin_A_1(Clone)\" Block.createBonus Caramella\n" + Dump(pal + "BASE/Fin_A_1(Clone)", "Block.itemOnWindow");
		// Windows on the top floor and on the next building are not punched; the regex below needs
		// at least one of them to carry an item and the Fin_AO_0 mesh.
		foreach (string f in new[] { pal + "TOP", "/BUILDINGS/area0/palazzo1/edificio/BASE", "/BUILDINGS/area0/palazzo1/edificio/TOP" })
			s += Dump(f + "/Fin_A_0(Clone)", "Block.itemOnWindow MeshFilter.sharedMesh.name");
		string o = Run(s);
		// Fin_A_1, which the punch on Fin_A_0 damages (damage 1 in the punch test above), gets no
		// item from createBonus.
		Has(o, "\"Car\", \"Caramella\", \"Pacchetto\", \"Frutta\", \"Sveglia\", \"Martello\", \"Fungo\", \"Vaso\"]",
			"get_Item(Car).copie.Count = 2", "get_Item(Caramella).copie.Count = 2",
			"Fin_A_1(Clone): active=True pos=(-20, 11.2, 5)\n  Block.itemOnWindow = null");
		// No helicopter is pooled for this level.
		Assert.DoesNotContain("Elicottero", o);
		// The item is drawn at random, fixed here by the seed, so the pattern accepts any of the
		// six names.
		Assert.Matches("itemOnWindow = (Caramella|Pacchetto|Frutta|Sveglia|Martello|Fungo) \\(GameObject\\)\r?\n  MeshFilter.sharedMesh.name = \"Fin_AO_0\"", o);
		// una caramella e un fungo senza genitore, presi dal koala: punti, poi tornano nel pool; lo scudo senza copia libera nel pool dura comunque 10 s
		o = Run(inizio + Dump("/ObjectPool/Caramella", "Transform.gameObject.SetActive(True)") + "set /ObjectPool/Caramella Transform.parent null\n"
			+ "set /Caramella Transform.position \"3 8 -2\"\ntrigger /Caramella " + anim + "\nseconds 3\n" + Dump(hud + "punti") + Dump("/Caramella")
			+ Dump("/ObjectPool/Fungo", "Transform.gameObject.SetActive(True)") + "set /ObjectPool/Fungo Transform.parent null\n"
			+ "set /Fungo Transform.position \"3 8 -2\"\ntrigger /Fungo " + anim + "\nseconds 5\n" + Dump("/Fungo")
			+ Dump("/ObjectPool/Scudo_Caramella_Girandola", "Transform.gameObject.SetActive(True)") + "call " + koala + " PlayerControl.attivaScudo true\n"
			+ "seconds 10.1\n" + Dump(koala, "PlayerControl.scudoAttivo"));
		// The Caramella raises the score to 100 and both pickups leave the scene root; with the
		// Scudo copy in the pool activated first, none is free, yet the shield is off again after
		// 10.1 s.
		Has(o, "TextMesh(text=\"100\")", "no object /Caramella", "no object /Fungo", "PlayerControl.scudoAttivo = False");
		Assert.DoesNotContain("ERROR", o);
	}

	[Fact]
	public void BlockDamageByHitsAndBuildingFallsOnlyWhenEveryBlockIsFullyDamaged()
	{
		// The first score dump, after Fin_A_0 and Fin_A_1, is expected at 10 and the next, after
		// two more punches, at 20; Fin_A_2 then reads damage 2. TOP/Fin_A_0 carries the
		// lastBlockOverlay material, whose alpha goes from 0 to 1 within five frames.
		string o = Run(inizio + Pugno("BASE/Fin_A_0", 0.02f) + Pugno("BASE/Fin_A_1") + Dump(hud + "punti") + Pugno("BASE/Fin_A_1") + Pugno("BASE/Fin_A_2")
			+ Dump(hud + "punti") + Dump(pal + "BASE/Fin_A_2(Clone)", "Block.damage") + Pugno("BASE/Muro_A_0") + Pugno("BASE/Muro_A_1", 0.6f)
			+ Dump(pal + "TOP/Fin_A_0(Clone)", "MeshRenderer.materials") + "dump - GameLogicStatic.lastBlockOverlayMaterial.color\nframes 5\n"
			+ "dump - GameLogicStatic.lastBlockOverlayMaterial.color\n" + Pugno("TOP/Fin_A_0") + Pugno("TOP/Muro_A_0") + Pugno("TOP/Muro_A_1", 2)
			+ Dump(pal, "Building.notFullDamagedBlocksNum") + Dump("/BUILDINGS/area0/palazzo0") + Dump(hud + "punti"));
		// With one block still not fully damaged the building stays active, and the score is 70.
		Has(o, "TextMesh(text=\"10\")", "TextMesh(text=\"20\")", "Block.damage = 2",
			"MeshRenderer.materials = [Fin_A_0 (Instance) (Material), lastBlockOverlay (Material)]", "color = (1, 1, 1, 0)",
			"color = (1, 1, 1, 1)", "Building.notFullDamagedBlocksNum = 1", "palazzo0: active=True", "TextMesh(text=\"70\")");
	}
}
