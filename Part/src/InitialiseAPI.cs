/*
 * Connects to the online API when the scene starts, then fills static fields that outlive the
 * scene with the player's saved data. Start passes the inspector's ids to Initialise.
 * OnInitialised asks for storage only on success, so a failed start leaves every time at its
 * default. OnStorageLoaded keeps the whole JSON in load_data and copies each levelN_Time number
 * into the matching load_levelNTime field.
 */
using UnityEngine;

[System.Serializable]
public class InitialiseAPI : MonoBehaviour
{
	public string appId;
	public string appKey;
	public string gameId;
	
	public static JSONObject load_data = new JSONObject();
	public static float load_level1Time;
	public static float load_level2Time;
	public static float load_level3Time;
	public static float load_level4Time;
	public static float load_level5Time;
	public static float load_level6Time;
	public static float load_level7Time;
	public static float load_level8Time;
	public static float load_level9Time;
	public static float load_level10Time;
	public static float load_level11Time;
	public static float load_level12Time;
	public static float load_level13Time;
	public static float load_level14Time;
	public static float load_level15Time;
	public static float load_level16Time;
	public static float load_level17Time;
	public static float load_level18Time;
	public static float load_level19Time;
	public static float load_level20Time;
	
	public void Start ()
	{
		FOG.API.Initialise(appId, appKey, gameId, new BoolCallback( OnInitialised));
	}
	
	public void OnInitialised( bool success )
	{
		//the key is needed before the storage can be asked for
		if( success )	FOG.API.LoadStorage(new JSONCallback( OnStorageLoaded));
	}
	
	public void OnStorageLoaded( JSONObject data )
	{
		load_data = data;
		//level1_Time .. level20_Time go to load_level1Time .. load_level20Time
		for (int i = 1; i <= 20; i++)
		{
			if (data["level" + i + "_Time"] != null)
				typeof(InitialiseAPI).GetField("load_level" + i + "Time").SetValue(null, data["level" + i + "_Time"].n);
		}
	}
}
