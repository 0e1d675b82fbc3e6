/*
 * Sets up the loading screen visuals for the next scene, frees memory, and then starts loading
 * that scene after a 2-second delay.
 */
using UnityEngine;

public class loadingScreen : MonoBehaviour 
{
	void Start () 
	{
		GameObject shot = GameObject.Find ("/LevelScreenshot");
		GameObject fx = GameObject.Find("/LoadingFX");
		GameObject loadingHome = GameObject.Find ("/LoadingHome");
		GameObject loadingMappa = GameObject.Find ("/LoadingMappa");

		// Menu targets hide the FX and screenshot and show only one panel: the map panel when
		// coming from the map, and the home panel otherwise.
		if (GameLogicStatic.nextSceneToLoadAfterLoadingScreen == "MenuMappa" || GameLogicStatic.nextSceneToLoadAfterLoadingScreen == "Congratulations")
		{
			fx.SetActive (false);
			shot.SetActive (false);
			if (GameLogicStatic.menuLogic == MenuLogic.Mappa) 
			{
				loadingHome.SetActive (false);
			}
			else 
			{
				loadingMappa.SetActive (false);
			}
		}
		else
		{
			loadingHome.SetActive (false);
			loadingMappa.SetActive (false);
			string zone = GameLogicStatic.nextSceneToLoadAfterLoadingScreen;
			// The scene name must contain '_'; everything before the first one names the
			// background prefab, so "Asia_3" loads Background/LoadingScreens/Asia.
			zone = zone.Substring(0, zone.IndexOf('_'));
			GameObject bg = Resources.Load<GameObject>("Background/LoadingScreens/" + zone);
			if(bg != null)
			{
				GameObject newBg = GameObject.Instantiate(bg);
				newBg.transform.parent = shot.transform;
				newBg.transform.localPosition = Vector3.zero;
				newBg.transform.localScale = Vector3.one;
			}
		}
		
		// Dropping the pool reference first lets objects reachable only through it count as unused
		// for the unload and collection that follow.
		ObjectPool.shared = null;
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		StartCoroutine(GameLogicStatic.LoadLevel(GameLogicStatic.nextSceneToLoadAfterLoadingScreen, 2.0f));
	}
}
