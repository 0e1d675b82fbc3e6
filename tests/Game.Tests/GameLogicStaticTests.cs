/*
 * Checks the static helpers on their own: word wrapping, finding the nth occurrence of a
 * character, translation lookup with and without a default, and saving then reloading player data
 * and best star counts, each against the empty save folder that GameTest prepares.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class GameLogicStaticTests : GameTest
{
	[Fact]
	public void WrapStringBreaksAtWords()
	{
		// With width 7, 'uno due' is exactly 7 characters and stays on one line; adding ' tre'
		// would pass the width, so each later word starts its own line.
		Assert.Equal("uno due\ntre\nquattro", GameLogicStatic.wrapString("uno due tre quattro", 7));
	}

	[Fact]
	public void NthIndexOfOnBlockName()
	{
		// Underscores sit at indexes 1 and 4, so the second one is 4; 'A_B' has only one, which
		// gives -1.
		Assert.Equal(4, GameLogicStatic.getNthIndexOf('_', "A_BO_x1(Clone)", 2));
		Assert.Equal(-1, GameLogicStatic.getNthIndexOf('_', "A_B", 2));
	}

	[Fact]
	public void TranslationAndDefault()
	{
		Assert.Equal("HAI VINTO!", GameLogicStatic.getTranslation("UI", "haiVinto"));
		Assert.Equal("", GameLogicStatic.getTranslation("UI", "nonEsiste", string.Empty));
		Assert.Equal("nonEsiste", GameLogicStatic.getTranslation("UI", "nonEsiste"));
	}

	[Fact]
	public void SaveThenLoad()
	{
		Assert.Equal(5, GameLogicStatic.playerData.highScoreForZoneLevel.Length);
		Assert.Equal(9, GameLogicStatic.playerData.highScoreForZoneLevel[4].Length);
		GameLogicStatic.playerData.lastUnlockedZone = 2;
		GameLogicStatic.playerData.isTutorialViewed[3] = true;
		GameLogicStatic.SavePlayerData();
		GameLogicStatic.LoadPlayerData();
		Assert.Equal(2, GameLogicStatic.playerData.lastUnlockedZone);
		Assert.True(GameLogicStatic.playerData.isTutorialViewed[3]);
	}

	[Fact]
	public void CollectedStarsKeepBest()
	{
		GameLogicStatic.setLevelStars(0, 1, 2);
		GameLogicStatic.setLevelStars(0, 1, 1);
		GameLogicStatic.setLevelStars(4, 8, 3);
		// The best count is kept per level: 2 for zone 0 level 1 (the later 1 does not lower it)
		// plus 3 gives 5, and the same total after reloading shows it was saved.
		Assert.Equal(5, GameLogicStatic.getCollectedStars());
		GameLogicStatic.LoadPlayerData();
		Assert.Equal(5, GameLogicStatic.getCollectedStars());
	}
}
