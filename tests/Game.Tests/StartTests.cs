/*
 * Runs the start scenes and a Components scene through Runner.Run and checks the returned log and
 * static game state. The constructor gives each test its own temporary folder as the persistent
 * data path and puts menu logic on worldMap. The splash tests use that folder to see the Android
 * intro copied out of an OBB archive and to tell a first start from later ones. The Skip script
 * presses Fire1 and dumps the level name right after release, which shows whether the press was
 * taken at that moment.
 */
using System;
using System.IO;
using System.IO.Compression;
using Player;
using UnityEngine;
using Xunit;

// The start scenes and small components, started from the player
public class StartTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets a fresh, empty folder.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));

	public StartTests()
	{
		Directory.CreateDirectory(dir);
		EngineHost.PersistentDataPath = dir;
		// Starting from worldMap lets the Android test see the splash switch it to home.
		GameLogicStatic.menuLogic = GameLogicStatic.menuLogicType.worldMap;
	}

	const string Skip = "press Fire1\nframes 2\nrelease Fire1\ndump - Application.loadedLevelName\nseconds 2.1\n";

	[Fact]
	public void AndroidSplashCopiesVideoSkipsOnLaterRuns()
	{
		string obb = Path.Combine(dir, "obb");
		Directory.CreateDirectory(obb);
		// Builds an OBB zip whose assets/intro.mp4 entry holds the text video, so the copied file
		// can be compared byte for byte.
		using (ZipArchive z = ZipFile.Open(Path.Combine(obb, "main.1.koala.obb"), ZipArchiveMode.Create))
		using (StreamWriter w = new StreamWriter(z.CreateEntry("assets/intro.mp4").Open())) w.Write("video");
		Environment.SetEnvironmentVariable("KOALA_OBB_PATH", obb);
		// The first run skips at 4 seconds, but the level is still SplashAndroid when dumped.
		Assert.Contains("loadedLevelName = \"SplashAndroid\"", Runner.Run("SplashAndroid", "seconds 4\n" + Skip));
		// The splash copied the OBB entry into download.mp4 in the persistent folder.
		Assert.Equal("video", File.ReadAllText(Path.Combine(dir, "download.mp4")));
		// On a later run a skip at 3 seconds is still not taken, while one at 3.3 seconds reaches
		// LoadingScreen and then the menu.
		Assert.Contains("loadedLevelName = \"SplashAndroid\"", Runner.Run("SplashAndroid", "seconds 3\n" + Skip));
		string log = Runner.Run("SplashAndroid", "seconds 3.3\n" + Skip);
		Assert.Contains("loadedLevelName = \"LoadingScreen\"", log);
		Assert.Contains("scene MenuMappa", log);
		Assert.Equal(GameLogicStatic.menuLogicType.home, GameLogicStatic.menuLogic);
		// a first start with no OBB yet: the intro ends at once and goes to the menu
		EngineHost.PersistentDataPath = Path.Combine(dir, "first");
		Directory.CreateDirectory(EngineHost.PersistentDataPath);
		Environment.SetEnvironmentVariable("KOALA_OBB_PATH", Path.Combine(dir, "none"));
		log = Runner.Run("SplashAndroid", "seconds 1\ndump - Application.loadedLevelName\nseconds 2.1");
		Assert.Contains("loadedLevelName = \"LoadingScreen\"", log);
		Assert.Contains("scene MenuMappa", log);
	}

	[Fact]
	public void IOSSplashEndsOnItsOwnOrIsSkippedAfter4s()
	{
		// With no input the iOS splash reaches LoadingScreen by 5.1 seconds; a skip at 3.8 seconds
		// is not taken, one at 4.1 seconds is.
		Assert.Contains("scene LoadingScreen", Runner.Run("SplashIOS", "seconds 5.1"));
		Assert.Contains("loadedLevelName = \"SplashIOS\"", Runner.Run("SplashIOS", "seconds 3.8\n" + Skip));
		Assert.Contains("loadedLevelName = \"LoadingScreen\"", Runner.Run("SplashIOS", "seconds 4.1\n" + Skip));
	}

	[Fact]
	public void LoadingScreenForMenuAndForLevel()
	{
		string menu = Runner.Run("LoadingScreen", "set - GameLogicStatic.nextSceneToLoadAfterLoadingScreen MenuMappa\nframes 1\ndump /LoadingFX\ndump /LevelScreenshot\ndump /LoadingHome\ndump /LoadingMappa\nseconds 2");
		// Loading the menu while menu logic is worldMap (set in the constructor) shows only the
		// map loading image.
		Assert.Contains("/LoadingFX: active=False", menu);
		Assert.Contains("/LevelScreenshot: active=False", menu);
		Assert.Contains("/LoadingHome: active=False", menu);
		Assert.Contains("/LoadingMappa: active=True", menu);
		Assert.Contains("scene MenuMappa", menu);
		// The same target with menu logic home shows the home image instead.
		string home = Runner.Run("LoadingScreen", "set - GameLogicStatic.menuLogic home\nset - GameLogicStatic.nextSceneToLoadAfterLoadingScreen MenuMappa\nframes 1\ndump /LoadingHome\ndump /LoadingMappa");
		Assert.Contains("/LoadingHome: active=True", home);
		Assert.Contains("/LoadingMappa: active=False", home);
		string level = Runner.Run("LoadingScreen", "set - GameLogicStatic.nextSceneToLoadAfterLoadingScreen Africa_1\nframes 1\ndump /LevelScreenshot/Africa(Clone)\ndump /LoadingHome\nseconds 1.9\ndump - Application.loadedLevelName\nframes 5");
		// A level target places a clone of that zone's picture under LevelScreenshot. The level is
		// still LoadingScreen at 1.9 seconds and Africa_1 is loaded a few frames later.
		Assert.Contains("/LevelScreenshot/Africa(Clone): active=True pos=(0, 0, 0) SpriteRenderer(enabled=True sprite=loadingAfrica", level);
		Assert.Contains("/LoadingHome: active=False", level);
		Assert.Contains("loadedLevelName = \"LoadingScreen\"", level);
		Assert.Contains("scene Africa_1", level);
	}

	[Fact]
	public void CleanShaderCacheGoesToMenu() => Assert.Contains("scene MenuMappa", Runner.Run("CleanShaderCache", "frames 2"));

	[Fact]
	public void CongratulationsShowsMessageThenHomeLoadsMenu()
	{
		string log = Runner.Run("Congratulations", "frames 2\ndump /CongratulationMap/Scritta_Rotta/popUp/msgTxt\nseconds 3\ndump /CongratulationMap/Scritta_Rotta/popUp/msgTxt\ndump /FadeInMappa\nclick 100 100\ndump - Application.loadedLevelName\nclick 640 360\nseconds 2.1");
		// The message text is set but its renderer is hidden at first, then shown by 3 seconds;
		// the fade overlay is fully transparent.
		Assert.Contains("msgTxt: active=True pos=(0, 0, 0) MeshRenderer(enabled=False) TextMesh(text=\"Hai salvato il mondo,", log);
		Assert.Contains("msgTxt: active=True pos=(0, 0, 0) MeshRenderer(enabled=True)", log);
		Assert.Contains("color=(1, 1, 1, 0)", log);
		// A click at (100, 100) leaves the scene in place, while one at the center loads the menu.
		Assert.Contains("loadedLevelName = \"Congratulations\"", log);
		Assert.Contains("scene MenuMappa", log);
	}

	[Fact]
	public void SmallComponentsDoTheirOneThing()
	{
		string log = Runner.Run("Components", "dump /CFX_ShurikenFix/sparks ParticleSystem.enableEmission\nframes 1\ndump /CFX_ShurikenFix/sparks ParticleSystem.enableEmission ParticleSystem.isPlaying\n"
			+ "dump /Layer17 Renderer.sortingLayerName Renderer.sortingOrder\ndump /Particles Renderer.sortingOrder\ndump /Background Renderer.sortingLayerName\ndump /Foreground Renderer.sortingLayerID\n"
			+ "call /CFX_Help CFX_InspectorHelp.Unlock\ndump /CFX_Help CFX_InspectorHelp.Locked\nseconds 1\ndump /AutoRotate Transform.eulerAngles\ncall - Object.Destroy /CFX_Autodestruct/spark\nframes 2\ndump /CFX_Autodestruct");
		// Carriage returns are removed so that the multi-line matches also hold where the log uses
		// CRLF line ends.
		Assert.Contains("enableEmission = False\n", log.Replace("\r", ""));
		// Emission is off before the first frame and on, with the system playing, after it.
		Assert.Contains("enableEmission = True\n  ParticleSystem.isPlaying = True", log.Replace("\r", ""));
		Assert.Contains("sortingLayerName = \"Foreground\"\n  Renderer.sortingOrder = 17", log.Replace("\r", ""));
		Assert.Contains("Renderer.sortingOrder = 16", log);
		Assert.Contains("\"Background_\"", log);
		Assert.Contains("sortingLayerID = 3", log);
		Assert.Contains("Locked = False", log);
		Assert.Contains("eulerAngles = (0, 91.8, 0)", log);
		// Destroying the only spark removes the autodestruct parent within two frames, so the dump
		// finds no object.
		Assert.Contains("player: no object /CFX_Autodestruct", log);
	}

	[Fact]
	public void BotWalksTurnsAndJumpsFromInput()
	{
		string log = Runner.Run("Components", "axis Horizontal 1\naxis Vertical -0.5\nframes 2\ndump /Bot Animator.GetFloat(Speed) Animator.GetFloat(Direction)\n"
			+ "anim-state /Bot 0 \"Base Layer.Walk\"\npress Jump\nframes 2\ndump /Bot Animator.GetBool(Jump)\ndump /Bot/feet HingeJoint");
		// Horizontal 1 and Vertical -0.5 come out as Speed 1 and Direction -0.5.
		Assert.Contains("GetFloat(Speed) = 1\n  Animator.GetFloat(Direction) = -0.5", log.Replace("\r", ""));
		Assert.Contains("GetBool(Jump) = True", log);
		Assert.Contains("HingeJoint = {}", log);
		// un passo di fisica ogni due frame: il salto premuto in un frame senza passo non si perde
		log = Runner.Run("Components", "anim-state /Bot 0 \"Base Layer.Walk\"\nset - Time.fixedDeltaTime 0.04\npress Jump\nframes 1\nrelease Jump\nframes 2\ndump /Bot Animator.GetBool(Jump)");
		// Jump is held for only one frame and released, yet it still reads true two frames later.
		Assert.Contains("GetBool(Jump) = True", log);
	}
}
