// Stand-in for the Android expansion-file (OBB) downloader plugin: nothing is downloaded; the OBB
// folder is a setting (env KOALA_OBB_PATH, default persistentDataPath/obb).
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class GooglePlayDownloader
{
	public static string GetExpansionFilePath()
	{
		return EngineHost.Setting("KOALA_OBB_PATH", null) ?? Path.Combine(Application.persistentDataPath, "obb");
	}

	/// <summary>The main expansion file (main.*.obb) in expansionFilePath, or null when there is none.</summary>
	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (string.IsNullOrEmpty(expansionFilePath) || !Directory.Exists(expansionFilePath))
			return null;
		return Directory.GetFiles(expansionFilePath, "main.*.obb").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
	}
}
