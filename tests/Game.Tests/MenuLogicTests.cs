using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

// MenuMappa's camera: world (x, y) is at screen (640 + 40x, 360 + 40y)
public class MenuLogicTests : GameTest
{
	static Vector3 Pos(string path) => GameObject.Find(path).transform.position;

	[Fact]
	public void HomeToMapAndBack()
	{
		// the hero's punch event, gioca at (0, -6), then the map's MENU at (-14, -7.5)
		string log = Runner.Run("MenuMappa", "frames 2\nanim-event /Home/koala OnPugnoEvent\n"
			+ "dump /menuLogic MenuLogic.GetSoundDictionary().get_Item(pugno).isPlaying\nclick 640 120\nseconds 1\ndump - GameLogicStatic.menuLogic\ndump /Home\nclick 80 60\nseconds 1");
		Assert.Contains("get_Item(pugno).isPlaying = True", log);
		Assert.Contains("GameLogicStatic.menuLogic = worldMap", log);
		Assert.Contains("/Home: active=True pos=(0, 22, -1)", log);
		Assert.Contains("MENU!!", log);
		Assert.Equal(GameLogicStatic.menuLogicType.home, GameLogicStatic.menuLogic);
		Assert.Equal(new Vector3(0f, 0f, -1f), Pos("/Home"));
	}

	[Fact]
	public void HomeToTutorialPagesAndGalleryAndBack()
	{
		// tutorial (-6, -6); its backToMenu (-13.2, 5.9); gallery (6, -6); the gallery's back (-13, 6), held
		string log = Runner.Run("MenuMappa", "frames 2\nclick 400 120\nseconds 1\ndump /TutorialNew\nclick 113 598\nseconds 1\n"
			+ "click 880 120\nseconds 1\ndump /FingerSlide\nmousedown 120 600\nframes 3\nmouseup 120 600\nseconds 1");
		Assert.Contains("/TutorialNew: active=True pos=(-0.221, 0, 0)", log);
		Assert.Contains("/FingerSlide: active=True pos=(0, 0, -2.3)", log);
		Assert.Equal(18.17059f, Pos("/TutorialNew").y, 3);
		Assert.Equal(-22f, Pos("/FingerSlide").y, 3);
		Assert.Equal(GameLogicStatic.menuLogicType.home, GameLogicStatic.menuLogic);
	}

	[Fact]
	public void CityTapLoadsItsLevel()
	{
		// back from a level: the map; Melbourne's marker (zone 0, level 1) at (-14.25, 4.5)
		GameLogicStatic.menuLogic = MenuLogic.Mappa;
		string log = Runner.Run("MenuMappa", "frames 2\nanim-state /Camera 0 \"Base Layer.Oceania\"\nclick 70 540\nframes 1\n"
			+ "dump /BaseMap/pg/koala_animations_DEF Animator.GetBool(Jump)\nseconds 2");
		Assert.Contains("Animator.GetBool(Jump) = True", log);
		Assert.Contains("scene LoadingScreen", log);
		Assert.Equal("Oceania_1", GameLogicStatic.nextSceneToLoadAfterLoadingScreen);
		Assert.Equal(0, GameLogicStatic.currentZone);
		Assert.Equal(1, GameLogicStatic.currentLevel);
		// Venezia's marker (zone 4, level 3) at (6.75, 4.5): a finger put down before Europe is in view and kept there is no tap, a new one is
		GameLogicStatic.playerData.lastUnlockedZone = 4;
		GameLogicStatic.playerData.lastUnlockedLevel = 3;
		log = Runner.Run("MenuMappa", "frames 2\nanim-state /Camera 0 \"Base Layer.Oceania\"\ntouch 0 Began 910 540\nframes 3\nanim-state /Camera 0 \"Base Layer.Europa\"\nframes 3\n"
			+ "dump /BaseMap/pg/koala_animations_DEF Animator.GetBool(Jump)\ntouch 0 Ended 910 540\ntouch 0 Began 910 540\nframes 1\ndump /BaseMap/pg/koala_animations_DEF Animator.GetBool(Jump)\nseconds 2");
		Assert.Matches(@"GetBool\(Jump\) = False[\s\S]*GetBool\(Jump\) = True", log);
		Assert.Equal("Europa_3", GameLogicStatic.nextSceneToLoadAfterLoadingScreen);
	}
}
