/*
 * Plays Oceania_1 through the scripted player and checks rules applied by the level's logic
 * object: the countdown and its extension, stars from the remaining time, unlocking and saving on
 * a win, the object pool running out, and game over on no energy. Every run first closes the
 * opening message and lets the koala fall, and each test starts from the empty save that GameTest
 * prepares.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class GameLogicTests : GameTest
{
	/// <summary>
	/// HUD root path; the dumps below append a child such as tempo or statsPanel/nextLevelBtn.
	/// </summary>
	const string hud = "/DISPLAY/MainCameraParent/MainCamera/HUD/";
	// chiude il messaggio iniziale (PlayAgain) e lascia cadere il koala
	const string inizio = "press PlayAgain\nframes 2\nrelease PlayAgain\nframes 50\n";

	/// <summary>
	/// Every script is prefixed with inizio, so the tests begin with the koala already in play.
	/// </summary>
	static string Run(string script) => Player.Runner.Run("Oceania_1", inizio + script);

	[Fact]
	public void TimerCountsDownAndAlarmAddsTime()
	{
		// After the opening frames and 5.5 s, the 125 s budget reads 1 : 59; addToTimer 10 then
		// moves it to 2 : 09.
		string o = Run("seconds 5.5\ndump " + hud + "tempo TextMesh.text\ncall /gameLogic GameLogic.addToTimer 10\ndump " + hud + "tempo TextMesh.text\n");
		Assert.Contains("3 stelle entro 125 s", o);
		Assert.Contains("\"1 : 59\"", o);
		Assert.Contains("\"2 : 09\"", o);
	}

	[Theory]
	[InlineData(0, 3)]
	[InlineData(-130, 2)]
	[InlineData(-300, 1)]
	public void StarsFromTimeAgainstSecFor3stars(int secondi, int stelle)
	{
		// The offset moves the remaining time: unchanged keeps 3 stars, 130 s less (past the whole
		// 125 s) gives 2, and 300 s less gives 1; the level is won with 0 points each time.
		string o = Run("call /gameLogic GameLogic.addToTimer " + secondi + "\ncall /gameLogic GameLogic.LevelCompletedOrGameOver true\nseconds 4\n");
		Assert.Contains("livello completato, punti 0", o);
		Assert.Contains("stelle " + stelle, o);
	}

	[Fact]
	public void WinUnlocksNextLevelAndSavesStars()
	{
		// A fresh save starts with level 1 unlocked.
		Assert.Equal(1, GameLogicStatic.playerData.lastUnlockedLevel);
		string o = Run("call /gameLogic GameLogic.LevelCompletedOrGameOver true\nseconds 4\ndump " + hud + "statsPanel/nextLevelBtn\n");
		Assert.Contains("sbloccato zona 0 livello 2", o);
		Assert.Contains("nextLevelBtn: active=True", o);
		GameLogicStatic.LoadPlayerData();
		Assert.Equal(2, GameLogicStatic.playerData.lastUnlockedLevel);
		// Zone 0 level 1 is stored at index [0][1] with the 3 stars of a win with full time.
		Assert.Equal(3, GameLogicStatic.playerData.highScoreForZoneLevel[0][1]);
	}

	[Fact]
	public void PoolGivesNullWhenExhausted()
	{
		Run("");
		GameObject vaso = ObjectPool.shared.GetPooledObject("Vaso");
		Assert.NotNull(vaso);
		vaso.SetActive(true);
		// Once the Vaso copy handed out is active, the pool returns null, just as it does for a
		// name it does not hold.
		Assert.Null(ObjectPool.shared.GetPooledObject("Vaso"));
		Assert.Null(ObjectPool.shared.GetPooledObject("NonEsiste"));
		GameObject scossa = ObjectPool.shared.GetPooledObject("Scossa");
		scossa.SetActive(true);
		ObjectPool.shared.GetPooledObject("Scossa").SetActive(true);
		// Scossa still yields an object after two of its copies are active.
		Assert.NotNull(ObjectPool.shared.GetPooledObject("Scossa"));
	}

	[Fact]
	public void NoEnergyEndsTheLevel()
	{
		string o = Run("call /mainPlayerContainer PlayerControl.decreasePlayerEnergy 10\nseconds 4\ndump " + hud + "statsPanel/nextLevelBtn\n");
		Assert.Contains("game over, punti 0", o);
		Assert.Contains("nextLevelBtn: active=False", o);
		// Game over leaves the unlocked level at 1.
		Assert.Equal(1, GameLogicStatic.playerData.lastUnlockedLevel);
	}
}
