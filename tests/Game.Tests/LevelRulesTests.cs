/*
 * Checks level rules through scripts on Oceania_1, and once on Tutorial_DEF: pickups and the TNT
 * blast on energy, enemy shots and the electric shock against the shield, cars' lanes and turns
 * and a helicopter's approach, pause and menu moves, sharing from the stats panel, achievement
 * counters, and player data read back on the next start. Short constants hold recurring script
 * steps and paths, and helpers build button presses, power-up pickups from one window and repeated
 * steps. Results come from the text log and from GameLogicStatic after the save is reloaded.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using A = PlayerData.achievementType;

public class LevelRulesTests : GameTest
{
	/// <summary>
	/// Already holds the dump command, so appending a HUD child path dumps that object.
	/// </summary>
	const string hud = "dump /DISPLAY/MainCameraParent/MainCamera/HUD/";
	const string start = "press PlayAgain\nframes 2\nrelease PlayAgain\nframes 50\n";
	/// <summary>
	/// K begins with a space so it can follow a command or path directly; it is the koala's
	/// animated child.
	/// </summary>
	const string K = " /mainPlayerContainer/koala_animations_DEF";
	/// <summary>
	/// Window block on the second building where Take creates its power-ups.
	/// </summary>
	const string W = "/BUILDINGS/area0/palazzo1/edificio/BASE/Fin_A_0(Clone)";
	const string E = "dump /mainPlayerContainer PlayerControl.playerCurrentEnergy\n";
	const string noSpawn = "set /gameLogic GameLogic.secTraSpawnFinestre 1000\n";
	const string shield = "call /mainPlayerContainer PlayerControl.attivaScudo true\n";
	/// <summary>
	/// Collides the koala with the bollard's pole; unshielded it costs 4 energy, as
	/// ShieldLastsTenSeconds shows (10 to 6).
	/// </summary>
	const string shock = "collide" + K + " /BACKGROUND/dissuasore/cilindroPalo\n";
	/// <summary>
	/// Ends the level as won, then waits 4 s before the next step.
	/// </summary>
	const string win = "call /gameLogic GameLogic.LevelCompletedOrGameOver true\nseconds 4\n";
	// area 1 distrutta: media delle aree al 50%, sublevel 1
	static readonly string sub1 = Times("call /gameLogic GameLogic.increaseDamage 1\n", 8);

	static string Run(string script, string scene = "Oceania_1") => Player.Runner.Run(scene, script);
	static string Times(string s, int n) => string.Concat(Enumerable.Repeat(s, n));
	static string Press(string b) => "press " + b + "\nframes 2\nrelease " + b + "\nframes 1\n";
	/// <summary>
	/// Creates power-up p on window W, triggers its child W/p against the koala and waits 2.5 s.
	/// </summary>
	static string Take(string p) => "call " + W + " Block.createPowerup " + p + "\nframes 1\ntrigger " + W + "/" + p + K + "\nseconds 2.5\n";
	/// <summary>
	/// Counts occurrences of s: n matches split the text into n+1 pieces, so 'x-x' split on 'x'
	/// gives 3 pieces and a count of 2.
	/// </summary>
	static int Count(string o, string s) => o.Split(s).Length - 1;

	[Fact]
	public void PickupEffectsAndTntBlast()
	{
		// From 10 energy, losing 5 and then taking Frutta leaves 7, so the fruit gives 2; standing
		// in the TNT after sub1 drops it to 2.
		string o = Run(noSpawn + start + "call /mainPlayerContainer PlayerControl.decreasePlayerEnergy 5\n" + Take("Frutta") + E + sub1
			+ "call " + W + " Block.createPowerup TNT\nseconds 3.05\ncollide" + K + " " + W + "/TNT Stay\n" + E
			+ "collide /BACKGROUND/cestino /mainPlayerContainer/colliders/pugno\ndump /BACKGROUND/cestino Rigidbody.velocity\n");
		Assert.Contains("Tutorial: frutta", o);
		Assert.Contains("laFruttaFaBene - contatore = 1 / 10", o);
		Assert.Contains("playerCurrentEnergy = 7", o);
		Assert.Contains("playerCurrentEnergy = 2", o);
		Assert.Matches(@"velocity = \(0, 1428\.57\d*, ", o); // il pugno lancia il cestino in alto (50000 su y)
	}

	[Fact]
	public void VehicleShootsWithSublevelParamsShieldStopsDamage()
	{
		// After sub1 the shot moves at 3.5 and a hit costs 1 energy; with the shield on, the shock
		// leaves it at 9, so that value is printed twice.
		string o = Run(start + sub1 + "seconds 6\ndump /ObjectPool/Car\ndump /ObjectPool/Elicottero\ndump /ObjectPool/Shot ShotBehaviour.vel\n"
			+ "collide" + K + " /ObjectPool/Shot\n" + E + shield + "trigger /BACKGROUND/dissuasore" + K + "\nframes 10\n" + shock + E);
		Assert.Contains("27.22, ", o); // nato a 30 dal koala, gli va incontro
		Assert.Contains("ShotBehaviour.vel = 3.5", o);
		Assert.Equal(2, Count(o, "playerCurrentEnergy = 9"));
		// un'auto distrutta torna sulla sua corsia; la seconda copia, nata contro la prima (che si rinomina per
		// distinguerle) e' incastrata: distrutta quella davanti, la sorpassa dalla corsia accanto e rientra
		string car = "/ObjectPool/Car", davanti = "/ObjectPool/Davanti", pugno = " /mainPlayerContainer/colliders/pugno\n";
		// Renaming the first car to Davanti frees the path /ObjectPool/Car for the next copy, so
		// the two can be addressed apart.
		o = Run(noSpawn + start + "seconds 3.5\n" + Times("collide " + car + pugno, 2) + "seconds 4\ndump " + car + "\nset " + car + " Transform.name Davanti\n"
			+ "set /gameLogic GameLogic.secTraVeicoli 1000\nseconds 4\ncollide " + car + " " + davanti + "\n" + Times("collide " + davanti + pugno, 2)
			+ "seconds 3\ndump " + car + " CarBehaviour.ingorgo\nseconds 3\ndump " + car + " CarBehaviour.ingorgo\n");
		// The destroyed car is back at x 29.72 in its lane at z -2.
		Assert.Matches(@"Car: active=True pos=\(29\.72, 6\.\d, -2\) MeshRenderer", o);
		Assert.Matches(@"pos=\([\d.]+, [\d.]+, -6\)\s+CarBehaviour.ingorgo = True", o); // nella corsia accanto
		Assert.Matches(@"pos=\(\d\.\d+, [\d.]+, -2\)\s+CarBehaviour.ingorgo = False", o); // di nuovo nella sua, ben oltre x 25
		// un'auto che insegue a sinistra del koala si gira a destra: col muso fuori di 30 gradi torna a 180, non a 0;
		// poi solo elicotteri (il primo veicolo del sublevel lo diventa fino a fine prova): rivolto a destra si avvicina
		// in z al koala (z -2), non se ne allontana
		string eli = "/ObjectPool/Elicottero", primo = "set - GameLogicStatic.sublevelParams.vehicles.Get(0).path Vehicles/";
		// A chasing car left of the koala is turned to 150 degrees and checked a second later;
		// primo then sets the sublevel's first vehicle path to Elicottero, and back to Car at the
		// end.
		o = Run(noSpawn + start + "seconds 3.5\nset " + car + " CarBehaviour.seguePlayer true\nset " + car + " Transform.position \"-10 6.2 -2\"\nseconds 2\n"
			+ "set " + car + " Transform.eulerAngles \"0 150 0\"\nseconds 1\ndump " + car + " Transform.eulerAngles CarBehaviour.rivoltoSx\n" + sub1 + primo + "Elicottero\nseconds 5\n"
			+ "set " + eli + " Transform.position \"-10 17.7 1\"\nset " + eli + " Transform.eulerAngles \"0 180 0\"\nset " + eli + " OggettoVolanteBehaviour.rivoltoSx false\n"
			+ "seconds 1\ndump " + eli + " Transform.eulerAngles\n" + primo + "Car\n");
		Assert.Contains("eulerAngles = (0, 180, 0)\n  CarBehaviour.rivoltoSx = False", o.Replace("\r", ""));
		// Facing right at z 1, the helicopter reaches z 0 within one second, toward the koala's z
		// -2.
		Assert.Matches(@"Elicottero: active=True pos=\(-10, 17\.7, 0\)\s+Transform.eulerAngles = \(0, 180, 0\)", o);
		// un'auto senza suono regge il pugno finale (relitto 2 mostrato); incastrata dietro una che resta, dopo 4 s
		// d'attesa raddrizza il muso una volta sola e non gira su se stessa
		o = Run(noSpawn + start + "seconds 3.5\nset " + car + " CarBehaviour.suonoVeicolo null\n" + Times("collide " + car + pugno, 2) + "dump " + car + "/Car_2\nseconds 4\n"
			+ "set " + car + " Transform.name Davanti\nset /gameLogic GameLogic.secTraVeicoli 1000\nseconds 4\ncollide " + car + " " + davanti + "\n"
			+ "seconds 6\ndump " + car + " Transform.eulerAngles\nseconds 1\ndump " + car + " Transform.eulerAngles\n");
		// With suonoVeicolo cleared, two punches still show the Car_2 wreck.
		Assert.Matches(@"Car_2: active=True pos=\([^)]+\) MeshRenderer\(enabled=True\)", o);
		// Both dumps, 1 s apart, read (0, 0, 0): once straightened, the stuck car does not turn
		// again.
		Assert.Equal(2, Count(o, "eulerAngles = (0, 0, 0)"));
	}

	[Fact]
	public void PauseContinuePlayAgainAndBackToMenu()
	{
		string pause = "seconds 2\n" + Press("Pause") + hud + "pausePanel\n";
		string o = Run("set - GameLogicStatic.menuLogic home\n" + start + pause + Press("PlayAgain") + "frames 20\n" + hud + "pausePanel\n" + pause + Press("ShareOnFB")
			+ "seconds 3\n" + start + pause + Press("NextLevel") + "seconds 3\ndump - GameLogicStatic.menuLogic\n");
		// Three pauses open the panel; PlayAgain inside it is logged as CONTINUE and closes it.
		Assert.Equal(3, Count(o, "pausePanel: active=True"));
		Assert.Contains("CONTINUE pressed", o);
		Assert.Contains("pausePanel: active=False", o);
		// Two level starts are logged: the scene's own and the one after ShareOnFB is pressed in
		// the pause panel.
		Assert.Equal(2, Count(o, "GameLogic: MELBOURNE"));
		Assert.Contains("scene MenuMappa", o);
		// Started from home, NextLevel in the pause panel loads the map scene and sets menuLogic
		// to worldMap.
		Assert.Contains("menuLogic = worldMap", o);
	}

	[Fact]
	public void StatsPanelSharesAndGoesToNextLevel()
	{
		string o = Run(start + win + hud + "statsPanel/titolo\n" + Press("ShareOnFB") + Press("NextLevel") + "seconds 3\n");
		Assert.Contains("HAI VINTO!", o);
		// The share link quotes the city and the 0 points earned.
		Assert.Contains("OpenURL: https://www.facebook.com/sharer/sharer.php?quote=MELBOURNE%3A%200%20punti", o);
		Assert.Contains("scene Oceania_2", o);
	}

	[Fact]
	public void CounterOnTargetUnlocksReportsAndIsConfirmed()
	{
		// Five Sveglia pickups from the same window; the log shows the counter at 4 / 5 and the
		// unlock line.
		string o = Run(noSpawn + start + Times(Take("Sveglia"), 5));
		Assert.Contains("sveglia - contatore = 4 / 5", o);
		Assert.Contains("ACHIEVEMENT sveglia SBLOCCATO", o);
		GameLogicStatic.LoadPlayerData();
		// After reloading, the save holds 2 for sveglia.
		Assert.Equal(2, GameLogicStatic.playerData.achievement[(int)A.sveglia]);
	}

	[Fact]
	public void NextStartReadsBackPlayerData()
	{
		// con lo scudo 3 scosse danno elettricista (controllato a fine livello) senza game over
		string play = start + shield + Times(shock, 3) + win;
		// First run with music off: the comandiBase tutorial, the unlock and the achievement all
		// appear, and the shield keeps the three shocks from ending the game.
		string o = Run("set - GameLogicStatic.playerData.music false\n" + play);
		Assert.Contains("Tutorial: comandiBase", o);
		Assert.Contains("sbloccato zona 0 livello 2", o);
		Assert.Contains("ACHIEVEMENT elettricista SBLOCCATO", o);
		GameLogicStatic.LoadPlayerData();
		// After the save is reloaded, the same play shows none of those lines and music is still
		// false, so all of it was written and read back.
		o = Run(play);
		Assert.DoesNotContain("Tutorial: comandiBase", o);
		Assert.DoesNotContain("sbloccato", o);
		Assert.DoesNotContain("SBLOCCATO", o);
		Assert.False(GameLogicStatic.playerData.music);
	}

	[Fact]
	public void AchievementCheckExactOrAtLeast()
	{
		Run("");
		PlayerData pd = GameLogicStatic.playerData;
		// Sets the level's counter for t to n, runs checkAchievement and returns the stored state,
		// so each call reuses the same player data.
		int Check(A t, int n, bool atLeast = false)
		{
			GameLogicStatic.currentGameLogic.contatori[(int)t] = n;
			pd.checkAchievement(t, atLeast);
			return pd.achievement[(int)t];
		}
		// koalaMicologo at 6 fails the exact check but passes at-least, so its target is under 6;
		// inBolla's target is exactly 5, and gondoleta's is above 4.
		Assert.Equal(0, Check(A.koalaMicologo, 6));
		Assert.Equal(2, Check(A.koalaMicologo, 6, true));
		Assert.Equal(2, Check(A.inBolla, 5));
		Assert.Equal(0, Check(A.gondoleta, 4, true));
	}

	[Fact]
	public void PauseRefusedWhileTutorialPopupShows()
	{
		string o = Run(start + hud + "noFix/tutorial\n" + Press("Pause") + hud + "pausePanel\n");
		// The tutorial popup is up right after the start, so Pause leaves the panel closed.
		Assert.Contains("tutorial: active=True pos=(0, 2, 0) SpriteRenderer(enabled=True", o);
		Assert.Contains("pausePanel: active=False", o);
	}

	[Fact]
	public void BackToMenuWorldMapFromCityHomeFromTutorial()
	{
		string back = Press("NextLevel") + "seconds 3\ndump - GameLogicStatic.menuLogic\n";
		// From a city after game over, NextLevel leads to the world map; from Tutorial_DEF it
		// leads to home, although menuLogic was set to worldMap.
		Assert.Contains("menuLogic = worldMap", Run("set - GameLogicStatic.menuLogic home\n" + start + "call /gameLogic GameLogic.LevelCompletedOrGameOver false\nseconds 4\n" + back));
		Assert.Contains("menuLogic = home", Run("set - GameLogicStatic.menuLogic worldMap\nseconds 3\n" + Press("Pause") + back, "Tutorial_DEF"));
	}

	[Fact]
	public void ShieldLastsTenSeconds()
	{
		// Shocked at 9.9 s, the shield still keeps energy at 10; at 10.1 s it is gone and the
		// shock costs 4, leaving 6.
		string o = Run(start + shield + "seconds 9.9\n" + shock + E + "seconds 0.2\n" + shock + E);
		Assert.Contains("playerCurrentEnergy = 10", o);
		Assert.Contains("playerCurrentEnergy = 6", o);
	}
}
