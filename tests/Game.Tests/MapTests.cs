/*
 * Drives the MenuMappa and AreaMap scenes through Runner.Run with a text script and checks the log
 * it returns. Righe collects the values of repeated dumps in log order, so one Assert.Equal can
 * check a whole sequence of states. Player data set before a Runner.Run call is the state that run
 * starts from, which is how the marker test tries several unlock levels against one city.
 */
using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

// The map's menus and the markers' unlock rule. MenuMappa's camera at rest: world (x, y) is at screen (640 + 40x, 360 + 40y)
public class MapTests : GameTest
{
	// the text between each marker and the next end
	static string[] Righe(string log, string marker, string end) => log.Split(marker).Skip(1).Select(r => r.Substring(0, r.IndexOf(end)).Trim()).ToArray();

	/// <summary>
	/// Menu logic is set to worldMap before any frame runs, so the scene opens straight on the
	/// world map rather than the home screen.
	/// </summary>
	[Fact]
	public void WorldMapZoomsOnOpenContinentAndLoadsOpenCity()
	{
		// locked Africa (643, 336), Oceania (904, 220); zoomed on Oceania: back (551, 312), locked Sydney (672, 300), Melbourne (640, 300)
		string log = Runner.Run("MenuMappa", "set - GameLogicStatic.menuLogic worldMap\nframes 2\nseconds 0.5\ndump /WorldMap\n"
			+ "click 643 336\ndump /Camera\nclick 904 220\nseconds 1\ndump /Camera\ndump /WorldMap/Oceania/Oceania_1/cityName\n"
			+ "click 551 312\nseconds 1\ndump /Camera\ndump /WorldMap/Oceania/Oceania_1/cityName\n"
			+ "click 904 220\nseconds 1\nclick 672 300\nframes 2\nclick 640 300\nseconds 2.1");
		Assert.Contains("/WorldMap: active=True pos=(0, 0, 0.05", log);
		// The camera is dumped three times: after the locked Africa click (unmoved), after the
		// Oceania zoom, and after back. The zoomed x and y are the clicked point in world units:
		// (904 - 640) / 40 = 6.6 and (220 - 360) / 40 = -3.5.
		Assert.Equal(new[] { "0, 0, -10", "6.6, -3.5, -3", "0, 0, -10" }, Righe(log, "/Camera: active=True pos=(", ")"));
		// The equality needs exactly two MeshRenderer entries in the whole log: Oceania_1's city
		// name is shown while zoomed and hidden again after back.
		Assert.Equal(new[] { "True", "False" }, Righe(log, "MeshRenderer(enabled=", ")"));
		Assert.Contains("scene LoadingScreen", log);
		Assert.Contains("scene Oceania_1", log);
		// Oceania_2 must not appear anywhere in the log, so the tap on the locked marker before
		// Melbourne loaded nothing.
		Assert.DoesNotContain("Oceania_2", log);
	}

	[Fact]
	public void RegionMapSelectsOpenRegionEnablesCitiesAfterDelayAndGoesBack()
	{
		// regions at y 640: Oceania x 160, locked Africa x 400; back at (80, 420)
		const string melbourne = "dump /BaseMap/Oceania/01_Melbourne BoxCollider2D.enabled\n", koala = "/BaseMap/pg/koala_animations_DEF";
		// Melbourne's collider is dumped three times: as Oceania is entered, one second later, and
		// after returning to World.
		string log = Runner.Run("AreaMap", "anim-state /Camera 0 \"Base Layer.World\"\nframes 2\ndump /BaseMap/Africa/lock_square\n"
			+ "click 400 640\nclick 160 640\ndump /Camera Animator.GetBool(Africa) Animator.GetBool(Oceania)\n"
			+ "anim-state /Camera 0 \"Base Layer.Oceania\"\nframes 2\n" + melbourne + "dump /BaseMap/Oceania/MelbourneName\nseconds 1\n" + melbourne
			+ "click 80 420\nseconds 0.3\ndump /Camera Animator.GetBool(Oceania)\nanim-state /Camera 0 \"Base Layer.World\"\nframes 1\n" + melbourne
			+ $"anim-state {koala} 0 \"New Layer.Idle4\"\nframes 1\ndump {koala} AudioSource.isPlaying\n"
			+ $"anim-state {koala} 0 \"New Layer.IdleKoala\"\nframes 1\ndump {koala} AudioSource.isPlaying");
		Assert.Contains("/BaseMap/Africa/lock_square: active=True", log);
		// Values are read up to the line end. Africa stays false because its lock square is
		// active, and the back click at (80, 420) clears Oceania.
		Assert.Equal(new[] { "Africa) = False", "Oceania) = True", "Oceania) = False" }, Righe(log, "GetBool(", "\n"));
		Assert.Contains("MelbourneName: active=True pos=(-14.25, 5.5, -0.6) MeshRenderer(enabled=True)", log);
		// The city collider is enabled only after the delay and is disabled again once the camera
		// is back in World.
		Assert.Equal(new[] { "False", "True", "False" }, Righe(log, "BoxCollider2D.enabled = ", "\n"));
		// The koala's AudioSource plays in the Idle4 state and not in IdleKoala.
		Assert.Equal(new[] { "True", "False" }, Righe(log, "isPlaying = ", "\n"));
	}

	[Fact]
	public void TutorialPagesSlidesCreditsAndPracticeLevel()
	{
		// from home (400, 120); slide1 (314, 439), slide5 (948, 439), credits (473, 238), training (790, 238); each back (113, 598)
		const string all = "dump /TutorialNew/AllSlide\n";
		string log = Runner.Run("MenuMappa", "frames 2\nclick 400 120\nseconds 1\ndump /TutorialNew/AllSlide/TutSlide/Slide1/Scritte/testoSlide1\n"
			+ "click 314 439\nseconds 1\n" + all + "click 113 598\nseconds 1\n" + all + "click 948 439\nseconds 1\ndump /TutorialNew/AllSlide/TutSlide/Slide5\n"
			+ "click 113 598\nseconds 1\nclick 473 238\nseconds 1\n" + all + "dump /TutorialNew/AllSlide/TutSlide/SlideCredits\nclick 113 598\nseconds 1\n"
			+ all + "click 790 238\nseconds 2.5");
		Assert.Contains("TextMesh(text=\"Muovi il koala con le frecce,\\nsalta con SU e dai pugni con\\nFIRE1.\")", log);
		Assert.Contains("/Slide5: active=True pos=(-0.221, 0, -2)", log);
		Assert.Contains("/SlideCredits: active=True pos=(-0.221, 0, -2)", log);
		// Four strip dumps in order: after slide1 (x shifted by -18), after back, after credits (y
		// shifted by +18), after back. Slide5 is checked on its own and not through this strip.
		Assert.Equal(new[] { "-18.221, 0, -2", "-0.221, 0, -2", "-0.221, 18, -2", "-0.221, 0, -2" }, Righe(log, "/AllSlide: active=True pos=(", ")"));
		// The training button at (790, 238) loads the practice level within 2.5 seconds.
		Assert.Contains("scene Tutorial_DEF", log);
	}

	[Fact]
	public void GalleryShowsOnlyViewedTutorialsWithinBounds()
	{
		// Only indices 0, 3 and 14 are viewed, so the gallery holds three pages.
		foreach (int i in new[] { 0, 3, 14 }) GameLogicStatic.playerData.isTutorialViewed[i] = true;
		// A right-to-left drag is the next page and a left-to-right drag the previous one.
		const string next = "drag 900 360 500 360\nseconds 1\n", prev = "drag 500 360 900 360\nseconds 1\n", testo = "dump /FingerSlide/toSlide/middle/popup/text\n";
		string log = Runner.Run("MenuMappa", "frames 2\nclick 880 120\nseconds 1\n" + prev + testo + next + testo + next + next + testo + prev + testo);
		// Texts end at the first literal \n. The sequence is: prev on the first page stays put;
		// next gives page two; two nexts stop on the last page; prev goes back to page two.
		Assert.Equal(new[] { "Usa le frecce per", "Attento ai dissuasori:", "Il TNT esplode dopo", "Attento ai dissuasori:" }, Righe(log, "TextMesh(text=\"", "\\n"));
	}

	/// <summary>
	/// Each case is (last unlocked zone, level, expected open). Zone 2 opens Cairo whatever the
	/// level; in zone 1 the level must reach 1; zone 0 stays closed even at level 5.
	/// </summary>
	[Fact]
	public void CityMarkerOpenByZoneThenLevel()
	{
		// Cairo is zone 1, level 1
		foreach ((int zona, int livello, bool aperta) in new[] { (2, 0, true), (1, 1, true), (1, 0, false), (0, 5, false) })
		{
			GameLogicStatic.playerData.lastUnlockedZone = zona;
			GameLogicStatic.playerData.lastUnlockedLevel = livello;
			string log = Runner.Run("AreaMap", "frames 1\ndump /BaseMap/Africa/04_Cairo/CityState/red_circle\ndump /BaseMap/Africa/04_Cairo/CityState/green_circle");
			// Exactly one of the two circles is active: red when closed, green when open.
			Assert.Contains("red_circle: active=" + !aperta, log);
			Assert.Contains("green_circle: active=" + aperta, log);
		}
	}
}
