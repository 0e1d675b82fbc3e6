using System;
using System.IO;
using UnityEngine;

// Each test starts on the home menu with its own, empty save folder and the player data read from it
public abstract class GameTest
{
	protected GameTest()
	{
		EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "koala-test-" + Guid.NewGuid().ToString("N"));
		GameLogicStatic.LoadPlayerData();
		GameLogicStatic.menuLogic = GameLogicStatic.menuLogicType.home;
	}
}
