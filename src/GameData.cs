/*
 * Defines the data types that XmlSerializer reads for vehicles, bonuses, power-ups, zones,
 * buildings and translations, plus PlayerData, which holds the player's progress and achievement
 * state. Achievement progress takes this path: addToAchievement increments a counter in the
 * current GameLogic, and checkAchievement compares that counter with its target. Reaching the
 * target moves the entry in PlayerData.achievement from 0 to 1. sendAchievementsToServer then
 * saves and reports every entry at 1 to Arena, and ReportAchSuccess moves the confirmed entry to
 * 2. Every achievement array is indexed by the achievementType ordinal.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

/* ///////////////////////////////////////////////////////////////////////////////////////////
/////////                         CLASSI PER XML PARSING                           ////////////
/////////////////////////////////////////////////////////////////////////////////////////// */

//VEHICLE DATA CLASSE RAPPRESENTATIVA DEI DATI DEL XML RELATIVI A CIASCUN VEICOLO 
[XmlType("vehicle")]
public class Vehicle{
	public string path;
	/// <summary>
	/// If the XML has no maxInScene element, the deserialized object keeps this default of 1.
	/// </summary>
	public int maxInScene = 1;
	public Vehicle() {}	
}

//BONUS DATA CLASSE RAPPRESENTATIVA DEI DATI DEL XML RELATIVI A CIASCUN BONUS
[XmlType("bonus")]
public class Bonus{
	public string path;
	public int maxInScene = 1;
	public Bonus() {}
}

public class PlayerData
{
	public int personalHighScore;
	public int lastUnlockedLevel = 1;
	public int lastUnlockedZone;
	public int[][] highScoreForZoneLevel;
	public bool music = true;
	public bool[] isTutorialViewed;
	/// <summary>
	/// Holds one state per achievementType: 0 means not reached, 1 means reached but not yet
	/// confirmed by the server, and 2 means confirmed.
	/// </summary>
	public int[] achievement;
	
	/// <summary>
	/// This array is parallel to achievementType, so each of the 19 members maps to the ID 128 plus
	/// its ordinal; for example koalaBeone (ordinal 7) maps to 135.
	/// </summary>
	public int[] achievementArenaID = {128, 129, 130, 131, 132, 133, 134, 135, 136, 137, 138, 139, 140, 141, 142, 143, 144, 145, 146};
	
	/// <summary>
	/// These seven achievements are checked with a greater-or-equal test when a level ends, rather
	/// than an exact test.
	/// </summary>
	public achievementType[] achievementsToCheckAtEndLevel = {achievementType.aManiNude, 
														achievementType.koalaBeone, 
														achievementType.laPunturaNo, 
														achievementType.trafficoLimitato, 
														achievementType.bennyHill, 
														achievementType.pigliateNaPastiglia, 
														achievementType.elettricista};
	
	public enum achievementType
	{
		laFruttaFaBene, 
		sveglia, 
		koalaMicologo, 
		gondoleta, 
		IloveLondon, 
		inBolla, 
		aManiNude, 
		koalaBeone, 
		laPunturaNo, 
		trafficoLimitato, 
		bennyHill, 
		pigliateNaPastiglia, 
		elettricista,
		oceaniaFull,
		africaFull,
		asiaFull,
		americaFull,
		europaFull,
		tuttiContinentiFull
	}
	
	public enum tutorialType 
	{
		comandiBase,
		saltoSuPalazzo,
		saltoB2B,
		dissuasore,
		freccia,
		frutta,
		fungo,
		vino,
		lentezza,
		velocita,
		ascia,
		martello,
		scudo,
		sveglia,
		tnt
	}
	
	/// <summary>
	/// Sizes both arrays from the enum member counts (15 tutorials and 19 achievements) and starts
	/// them all at false or 0.
	/// </summary>
	public PlayerData ()
	{
		//init tutorial
		int enumLength = Enum.GetNames(typeof(tutorialType)).Length;
		isTutorialViewed = new bool[enumLength];
		for (int i = 0; i < isTutorialViewed.Length; i++) 
		{
			isTutorialViewed[i] = false;
		}
		
		//init achievements 
		int numAchievement = Enum.GetNames(typeof(achievementType)).Length;
		achievement = new int[numAchievement];
		for (int i = 0; i < achievement.Length; i++) 
		{
			achievement[i] = 0;
		}
	}
	
	
	
	/// <summary>
	/// Saves first and then reports every achievement in state 1 at 100 percent. An entry stays at
	/// 1 until ReportAchSuccess sets it to 2, so each call sends it again.
	/// </summary>
	public void sendAchievementsToServer()
	{
		GameLogicStatic.SavePlayerData();
		
		
		int len = achievement.Length;
		for (int i = 0; i < len; i++) 
		{
			if (achievement[i] == 1)
			{
				Debug.Log("INVIO AL SERVER DI ARENA MSG DI ACHIEVEMENT " + Enum.GetName(typeof(achievementType), i) + " SBLOCCATO...");
				//achievement sbloccato, lo invio al server
				BDArenaAchievements.ReportAchievement(achievementArenaID[i], 100.0f);
			}
		}
	
	}
	
	public void ReportAchFailure (int achId, BDArenaError error)
	{
		Debug.Log("Arena Achievement Report Error: " + error.description);
	}
	
	/// <summary>
	/// Searches achievementArenaID for the returned ID to recover the enum ordinal, marks that
	/// achievement confirmed (2) and saves.
	/// </summary>
	public void ReportAchSuccess (BDArenaAchievementData ach)
	{
		// find the achievement
		int enumLength = Enum.GetNames(typeof(achievementType)).Length;
		int i = 0;
		for (; i < enumLength; ++i)
		{
			if(achievementArenaID[i] == ach.achievementId) break;
		}
		
		achievement[i] = 2;
		GameLogicStatic.SavePlayerData ();
	}
	
	public void invioHighScore(int score)
	{
		//invio del punteggio per arena.ly
		// sends the provided score to the arenaLeaerboard provided when the project was created (82)
		BDArenaLeaderboards.SetHighscore(score, 82); 
	}
	
	/// <summary>
	/// The counter lives in the current GameLogic and is indexed by the enum ordinal. When check is
	/// true, the exact-equality test means the achievement fires only on the increment that lands
	/// on the target.
	/// </summary>
	public void addToAchievement(achievementType achType, bool check = false)
	{
		GameLogic gl = GameLogicStatic.currentGameLogic;
		
		gl.contatori[(int)achType]++;

		if(check)
		{
			checkAchievement(achType);
		}
	
		Debug.Log("AddToAchievement " + Enum.GetName(typeof(achievementType), achType) + " - contatore = " + gl.contatori[(int)achType] + " / " + gl.contatoriTarget[(int)achType]);
	}
	
	/// <summary>
	/// Example: with a counter of 6 and a target of 5, the default exact test fails, but passing
	/// true makes 6 &gt;= 5 succeed.
	/// </summary>
	public void checkAchievement(achievementType achType, bool okEvenIfHigherThanTarget = false)
	{
		GameLogic gl = GameLogicStatic.currentGameLogic;
		
		bool eq;
		
		if(okEvenIfHigherThanTarget)
		{
			eq = gl.contatori[(int)achType] >= gl.contatoriTarget[(int)achType];
		}
		else
		{
			eq = gl.contatori[(int)achType] == gl.contatoriTarget[(int)achType];
		}
		
		if(eq)
		{
			Debug.Log("checkAchievement " + Enum.GetName(typeof(achievementType), achType) + " - target raggiunto. playerData.achievement[achType] = " + GameLogicStatic.playerData.achievement[(int)achType]);
			int aval = GameLogicStatic.playerData.achievement[(int)achType];
			// State 2 skips everything. State 0 becomes 1, while state 1 is left as is but still
			// triggers another send.
			if(aval < 2)//se lo ha già sbloccato metto nulla
			{
				if(aval == 0)//se non ha nemmeno completato il primo stato metto true
				{
					GameLogicStatic.playerData.achievement[(int)achType] = 1;
				}
				
				sendAchievementsToServer();	
			}
		}	
	}
	
	/// <summary>
	/// Passes true to each check, so counters that went past their target during the level still
	/// count.
	/// </summary>
	public void checkAchievementsAtEndLevel()
	{
		int lenAchToCheck = achievementsToCheckAtEndLevel.Length;
		for ( int i = 0; i < lenAchToCheck; i++)
		{
			Debug.Log("checkAchievementsAtEndLevel ach:" + i);
			checkAchievement(achievementsToCheckAtEndLevel[i], true);
		}
		
	}
}

//POWER UP DATA CLASSE RAPPRESENTATIVA DEI DATI DEL XML RELATIVI A CIASCUN PUP 
[XmlType("powerup")]
public class PowerUp
{
	public string path;
	public string[] paths;
	/// <summary>
	/// Like the other fields, this default of 1 is kept when the XML does not set it; paths holds a
	/// list of entries, while path holds a single one.
	/// </summary>
	public int maxInScene = 1;
	public PowerUp () {}
}

//XMLSERIALIZATION POWER DOWN
[XmlType("powerdown")]
public class PowerDown
{
	public string path;

	public PowerDown() {}
}

//XMLSERIALIZATION ITEMS
[XmlType("item")]
public class ThrowableItem
{
	public string path;
	public int maxInScene = 1;
	
	public ThrowableItem() {}
}

/* ///////////////////////////////////////////////////////////////////////////////////////////
/////////                         CLASSI PER XML PARSING                           ////////////
/////////////////////////////////////////////////////////////////////////////////////////// */

//XMLSERIALIZATION ZONE
[XmlType("zone")]
public class MacroZone
{
	/// <summary>
	/// Read from an XML attribute on the zone element rather than from a child element.
	/// </summary>
	[XmlAttribute]
	public string name;
	public int starsToUnlock;
	public Level[] levels;
}

//XMLSERIALIZATION DI ZONE
public class MacroZoneCollection
{
	public MacroZone[] zones;
	public string pathRootBuildings;
}

//XMLSERIALIZATION BASE
[XmlType("base")]
public class BaseDir
{
	[XmlAttribute]
	public string name;
	
}

//XMLSERIALIZATION FLOOR
[XmlType("floor")]
public class FloorDir
{
	[XmlAttribute]
	public string name;
	
}

//XMLSERIALIZATION ROOF
[XmlType("roof")]
public class RoofDir
{
	[XmlAttribute]
	public string name;
	
}

//XMLSERIALIZATION MATERIAL
[XmlType("material")]
public class MaterialDir
{
	[XmlAttribute]
	public string name;
	
}

//XMLSERIALIZATION BUILDING
[XmlType("building")]
public class BuildingDir
{
	[XmlAttribute]
	public string name;
	public BaseDir[] bases;
	public FloorDir[] floors;
	public RoofDir[] roofs;
	public MaterialDir[] materials;
	
	
}

//XMLSERIALIZATION DI BUILDING
public class BuildingDirCollection
{
	public BuildingDir[] buildings;
}

//XMLSERIALIZATION GROUP
[XmlType("group")]
public class TranslationGroup
{
	[XmlAttribute]
	public string name;
	public Topic[] topics;
}

//XMLSERIALIZATION COLLECTION
public class TranslationCollection
{
	[XmlAttribute]
	public string defaultLang;
	public TranslationGroup[] groups;
}
