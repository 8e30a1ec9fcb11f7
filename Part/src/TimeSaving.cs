/*
 * Keeps each level's best finishing time across scene loads and sends it to remote storage. Start
 * keeps the first instance alive with DontDestroyOnLoad. It then fills twenty per-level fields
 * from InitialiseAPI.load_data when an entry exists, falls back to PlayerPrefs otherwise, and
 * turns a zero into 999. Update waits for BodyTriggerJS.finish to become true and reads
 * Motorcycle_ControllerJS.yourTime. For scenes 1 to 20 it stores any improvement in PlayerPrefs,
 * writes the level's best into load_data and calls FOG.API.SaveStorage. Scene 20 also sums all
 * twenty bests, shows the total in the EndScoreText label and submits it as the score.
 */
using UnityEngine;

[System.Serializable]
public class TimeSaving : MonoBehaviour
{

	/// <summary>
	/// Static, so its value outlives scene loads and is shared by every instance; once it is true,
	/// any TimeSaving that reaches Start later removes its own GameObject.
	/// </summary>
	[System.NonSerialized] //tell unity not to serialize variable
	private static bool created = false;
	
	/// <summary>
	/// Finishing time of the run just completed, copied from Motorcycle_ControllerJS.yourTime in
	/// Update; Start seeds it from the PlayerPrefs key currentSavedTime, which reads as 0 if that
	/// key was never written.
	/// </summary>
	public float currentSavedTime;
	/// <summary>
	/// Sum of all twenty best times, computed only when scene 20 is finished; every level never
	/// cleared adds 999 to it.
	/// </summary>
	public float totalSavedTime;
	/// <summary>
	/// Best time per level, matched in Update to the scene with the same build index; 999 means no
	/// time is recorded yet, so any real finish under 999 beats it.
	/// </summary>
	float level1Time;
	float level2Time;
	float level3Time;
	float level4Time;
	float level5Time;
	float level6Time;
	float level7Time;
	float level8Time;
	float level9Time;
	float level10Time;

	float level11Time;
	float level12Time;
	float level13Time;
	float level14Time;
	float level15Time;
	float level16Time;
	float level17Time;
	float level18Time;
	float level19Time;
	float level20Time;

	
	/// <summary>
	/// Start runs on every instance, including one being removed; Destroy takes effect at the end
	/// of the frame, so the loading below still runs for that instance too.
	/// </summary>
	public void Start ()
	{
	   // The first instance to reach Start survives scene changes, and the fields it loads here
	   // are the ones Update keeps improving for the rest of the session.
	   if( !created )
	   {
		    // this is the first instance - make it persist
		    DontDestroyOnLoad( this.gameObject );
		    created = true;
	   }
	else Destroy( this.gameObject ); //unload old version
		

	
		
		  //set up PlayerPrefs		
		currentSavedTime = PlayerPrefs.GetFloat("currentSavedTime");
		
		
		//whatever the level is, check to see if it has loaded saved data first
		//if data is null, get from player prefs	   
	   if (InitialiseAPI.load_data["level1_Time"] != null)	   level1Time = InitialiseAPI.load_level1Time;
	   else level1Time = PlayerPrefs.GetFloat("level1Time");
	   
	   
	   // Remote data takes priority. A levelN_Time entry in load_data means the value held in
	   // InitialiseAPI.load_levelNTime is used. Otherwise the local PlayerPrefs key levelNTime,
	   // with no underscore, is read, which gives 0 when absent. The same pattern covers every
	   // level from 1 to 20.
	   if (InitialiseAPI.load_data["level2_Time"] != null)	   level2Time = InitialiseAPI.load_level2Time;
	   else level2Time = PlayerPrefs.GetFloat("level2Time");
	   
	   
	   if (InitialiseAPI.load_data["level3_Time"] != null)	   level3Time = InitialiseAPI.load_level3Time;
	   else level3Time = PlayerPrefs.GetFloat("level3Time");
	   
	   
	   if (InitialiseAPI.load_data["level4_Time"] != null)	   level4Time = InitialiseAPI.load_level4Time;
	   else level4Time = PlayerPrefs.GetFloat("level4Time");
	   
	   
	   if (InitialiseAPI.load_data["level5_Time"] != null)	   level5Time = InitialiseAPI.load_level5Time;
	   else level5Time = PlayerPrefs.GetFloat("level5Time");
	   
	   
	   if (InitialiseAPI.load_data["level6_Time"] != null)	   level6Time = InitialiseAPI.load_level6Time;
	   else level6Time = PlayerPrefs.GetFloat("level6Time");
	   
	   
	   if (InitialiseAPI.load_data["level7_Time"] != null)	   level7Time = InitialiseAPI.load_level7Time;
	   else level7Time = PlayerPrefs.GetFloat("level7Time");
	   
	   
	   if (InitialiseAPI.load_data["level8_Time"] != null)	   level8Time = InitialiseAPI.load_level8Time;
	   else level8Time = PlayerPrefs.GetFloat("level8Time");
	   
	   
	   if (InitialiseAPI.load_data["level9_Time"] != null)	   level9Time = InitialiseAPI.load_level9Time;
	   else level9Time = PlayerPrefs.GetFloat("level9Time");
	   
	   
	   if (InitialiseAPI.load_data["level10_Time"] != null)	   level10Time = InitialiseAPI.load_level10Time;
	   else level10Time = PlayerPrefs.GetFloat("level10Time");


	   //part 2 of the levels
	   if (InitialiseAPI.load_data["level11_Time"] != null)	   level11Time = InitialiseAPI.load_level11Time;
	   else level11Time = PlayerPrefs.GetFloat("level11Time");
	   
	   
	   if (InitialiseAPI.load_data["level12_Time"] != null)	   level12Time = InitialiseAPI.load_level12Time;
	   else level12Time = PlayerPrefs.GetFloat("level12Time");
	   
	   
	   if (InitialiseAPI.load_data["level13_Time"] != null)	   level13Time = InitialiseAPI.load_level13Time;
	   else level13Time = PlayerPrefs.GetFloat("level13Time");
	   
	   
	   if (InitialiseAPI.load_data["level14_Time"] != null)	   level14Time = InitialiseAPI.load_level14Time;
	   else level14Time = PlayerPrefs.GetFloat("level14Time");
	   
	   
	   if (InitialiseAPI.load_data["level15_Time"] != null)	   level15Time = InitialiseAPI.load_level15Time;
	   else level15Time = PlayerPrefs.GetFloat("level15Time");
	   
	   
	   if (InitialiseAPI.load_data["level16_Time"] != null)	   level16Time = InitialiseAPI.load_level16Time;
	   else level16Time = PlayerPrefs.GetFloat("level16Time");
	   
	   
	   if (InitialiseAPI.load_data["level17_Time"] != null)	   level17Time = InitialiseAPI.load_level17Time;
	   else level17Time = PlayerPrefs.GetFloat("level17Time");
	   
	   
	   if (InitialiseAPI.load_data["level18_Time"] != null)	   level18Time = InitialiseAPI.load_level18Time;
	   else level18Time = PlayerPrefs.GetFloat("level18Time");
	   
	   
	   if (InitialiseAPI.load_data["level19_Time"] != null)	   level19Time = InitialiseAPI.load_level19Time;
	   else level19Time = PlayerPrefs.GetFloat("level19Time");
	   
	   
	   if (InitialiseAPI.load_data["level20_Time"] != null)	   level20Time = InitialiseAPI.load_level20Time;
	   else level20Time = PlayerPrefs.GetFloat("level20Time");
		
		
	
		// levels without a saved time start at 999
		if(level1Time == 0)
			level1Time = 999;
			
		// A zero here means neither source held a time, so the level gets the 999 placeholder; for
		// example, nineteen levels at 30 seconds plus one unplayed level total 19 * 30 + 999 =
		// 1569 at the end.
		if(level2Time == 0)
			level2Time = 999;
			
		if(level3Time == 0)
			level3Time = 999;
			
		if(level4Time == 0)
			level4Time = 999;
			
		if(level5Time == 0)
			level5Time = 999;
			
		if(level6Time == 0)
			level6Time = 999;
			
		if(level7Time == 0)
			level7Time = 999;
			
		if(level8Time == 0)
			level8Time = 999;
			
		if(level9Time == 0)
			level9Time = 999;
			
		if(level10Time == 0)
			level10Time = 999;
		
		if(level11Time == 0)
			level11Time = 999;
			
		if(level12Time == 0)
			level12Time = 999;
			
		if(level13Time == 0)
			level13Time = 999;
			
		if(level14Time == 0)
			level14Time = 999;
			
		if(level15Time == 0)
			level15Time = 999;
			
		if(level16Time == 0)
			level16Time = 999;
			
		if(level17Time == 0)
			level17Time = 999;
			
		if(level18Time == 0)
			level18Time = 999;
			
		if(level19Time == 0)
			level19Time = 999;
			
		if(level20Time == 0)
			level20Time = 999;
			
	}		
	
	/// <summary>
	/// Static latch that lets the save block run once per finish instead of on every frame while
	/// BodyTriggerJS.finish stays true.
	/// </summary>
	[System.NonSerialized]
	private static bool runOnce = true;
	public void Update ()
	{
		
		// Any frame where the race is not finished re-arms the latch, so the next finish triggers
		// one pass through the save block.
		if(!BodyTriggerJS.finish)
			runOnce = true;	
		if ( runOnce && BodyTriggerJS.finish )
		{
		// Application.loadedLevel is the build index of the current scene; indices 1 to 20 map to
		// level1Time through level20Time, and any other index saves nothing but still clears
		// runOnce below.
		int scene = Application.loadedLevel;
			
			
			if(scene == 1)
			{
				// yourTime is read only once per finish, on the frame the latch fires.
				currentSavedTime = Motorcycle_ControllerJS.yourTime;

				
				
				// The comparison is strictly less-than, so an equal time is not written; for
				// example, with a best of 45.2 and a finish of 44.9, the 44.9 goes to PlayerPrefs.
				if(currentSavedTime < level1Time) //beat previous time so, save new cleared time
				{
					PlayerPrefs.SetFloat("level1Time", currentSavedTime);
					// Reading back right after SetFloat keeps the field equal to what PlayerPrefs
					// now holds.
					level1Time = PlayerPrefs.GetFloat("level1Time");
				}	//load data?
					//SAVE
					InitialiseAPI.load_data.SetField("level1_Time", new JSONObject(level1Time));
					// load_data gets the level's best whether or not it improved, so the remote
					// copy is re-sent on every finish; OnStorageSaved only reports the outcome.
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
				
			}
			
			if(scene == 2)
			{
				currentSavedTime = Motorcycle_ControllerJS.yourTime;

				
				
				if(currentSavedTime < level2Time) //beat previous time so, save new cleared time
				{
					PlayerPrefs.SetFloat("level2Time", currentSavedTime);
					level2Time = PlayerPrefs.GetFloat("level2Time");
				}	//load data?
					//SAVE
					InitialiseAPI.load_data.SetField("level2_Time", new JSONObject(level2Time));
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
			}
			
			if(scene == 3)
			{
				currentSavedTime = Motorcycle_ControllerJS.yourTime;

				
				
				if(currentSavedTime < level3Time) //beat previous time so, save new cleared time
				{
					PlayerPrefs.SetFloat("level3Time", currentSavedTime);
					level3Time = PlayerPrefs.GetFloat("level3Time");
				}	//load data?
					//SAVE
					InitialiseAPI.load_data.SetField("level3_Time", new JSONObject(level3Time));
					
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
			}
			
			if(scene == 4)
			{
				currentSavedTime = Motorcycle_ControllerJS.yourTime;

				
				
				if(currentSavedTime < level4Time) //beat previous time so, save new cleared time
				{
					PlayerPrefs.SetFloat("level4Time", currentSavedTime);
					level4Time = PlayerPrefs.GetFloat("level4Time");
				}	//load data?
					//SAVE
					InitialiseAPI.load_data.SetField("level4_Time", new JSONObject(level4Time));
					
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
			}
			
			if(scene == 5)
			{
				currentSavedTime = Motorcycle_ControllerJS.yourTime;

				
				
				if(currentSavedTime < level5Time) //beat previous time so, save new cleared time
				{
					PlayerPrefs.SetFloat("level5Time", currentSavedTime);
					level5Time = PlayerPrefs.GetFloat("level5Time");
				}	//load data?
					//SAVE
					InitialiseAPI.load_data.SetField("level5_Time", new JSONObject(level5Time));
					
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
			}
			
			if(scene == 6)
			{
				currentSavedTime = Motorcycle_ControllerJS.yourTime;

				
				
				if(currentSavedTime < level6Time) //beat previous time so, save new cleared time
				{
					PlayerPrefs.SetFloat("level6Time", currentSavedTime);
					level6Time = PlayerPrefs.GetFloat("level6Time");
				}	//load data?
					//SAVE
					InitialiseAPI.load_data.SetField("level6_Time", new JSONObject(level6Time));
					
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
			}
			
			if(scene == 7)
			{
				currentSavedTime = Motorcycle_ControllerJS.yourTime;

				
				
				if(currentSavedTime < level7Time) //beat previous time so, save new cleared time
				{
					PlayerPrefs.SetFloat("level7Time", currentSavedTime);
					level7Time = PlayerPrefs.GetFloat("level7Time");
				}	//load data?
					//SAVE
					InitialiseAPI.load_data.SetField("level7_Time", new JSONObject(level7Time));
					
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
			}
			
			if(scene == 8)
			{
				currentSavedTime = Motorcycle_ControllerJS.yourTime;

				
				
				if(currentSavedTime < level8Time) //beat previous time so, save new cleared time
				{
					PlayerPrefs.SetFloat("level8Time", currentSavedTime);
					level8Time = PlayerPrefs.GetFloat("level8Time");
				}	//load data?
					//SAVE
					InitialiseAPI.load_data.SetField("level8_Time", new JSONObject(level8Time));
					
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
			}
			
			if(scene == 9)
			{
				currentSavedTime = Motorcycle_ControllerJS.yourTime;

				
				
				if(currentSavedTime < level9Time) //beat previous time so, save new cleared time
				{
					PlayerPrefs.SetFloat("level9Time", currentSavedTime);
					level9Time = PlayerPrefs.GetFloat("level9Time");
				}	//load data?
					//SAVE
					InitialiseAPI.load_data.SetField("level9_Time", new JSONObject(level9Time));
					
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
			}
			
			if(scene == 10)
			{
				currentSavedTime = Motorcycle_ControllerJS.yourTime;

				
				
				if(currentSavedTime < level10Time) //beat previous time so, save new cleared time
				{
					PlayerPrefs.SetFloat("level10Time", currentSavedTime);
					level10Time = PlayerPrefs.GetFloat("level10Time");
				}	//load data?
					//SAVE
					InitialiseAPI.load_data.SetField("level10_Time", new JSONObject(level10Time));
					
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
			}


			if(scene == 11)
			{
				currentSavedTime = Motorcycle_ControllerJS.yourTime;

				
				
				if(currentSavedTime < level11Time) //beat previous time so, save new cleared time
				{
					PlayerPrefs.SetFloat("level11Time", currentSavedTime);
					level11Time = PlayerPrefs.GetFloat("level11Time");
				}	//load data?
					//SAVE
					InitialiseAPI.load_data.SetField("level11_Time", new JSONObject(level11Time));
					
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
			}
			
			if(scene == 12)
			{
				currentSavedTime = Motorcycle_ControllerJS.yourTime;

				
				
				if(currentSavedTime < level12Time) //beat previous time so, save new cleared time
				{
					PlayerPrefs.SetFloat("level12Time", currentSavedTime);
					level12Time = PlayerPrefs.GetFloat("level12Time");
				}	//load data?
					//SAVE
					InitialiseAPI.load_data.SetField("level12_Time", new JSONObject(level12Time));
					
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
			}
			
			if(scene == 13)
			{
				currentSavedTime = Motorcycle_ControllerJS.yourTime;

				
				
				if(currentSavedTime < level13Time) //beat previous time so, save new cleared time
				{
					PlayerPrefs.SetFloat("level13Time", currentSavedTime);
					level13Time = PlayerPrefs.GetFloat("level13Time");
				}	//load data?
					//SAVE
					InitialiseAPI.load_data.SetField("level13_Time", new JSONObject(level13Time));
					
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
			}
			
			if(scene == 14)
			{
				currentSavedTime = Motorcycle_ControllerJS.yourTime;

				
				
				if(currentSavedTime < level14Time) //beat previous time so, save new cleared time
				{
					PlayerPrefs.SetFloat("level14Time", currentSavedTime);
					level14Time = PlayerPrefs.GetFloat("level14Time");
				}	//load data?
					//SAVE
					InitialiseAPI.load_data.SetField("level14_Time", new JSONObject(level14Time));
					
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
			}
			
			if(scene == 15)
			{
				currentSavedTime = Motorcycle_ControllerJS.yourTime;

				
				
				if(currentSavedTime < level15Time) //beat previous time so, save new cleared time
				{
					PlayerPrefs.SetFloat("level15Time", currentSavedTime);
					level15Time = PlayerPrefs.GetFloat("level15Time");
				}	//load data?
					//SAVE
					InitialiseAPI.load_data.SetField("level15_Time", new JSONObject(level15Time));
					
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
			}
			
			if(scene == 16)
			{
				currentSavedTime = Motorcycle_ControllerJS.yourTime;

				
				
				if(currentSavedTime < level16Time) //beat previous time so, save new cleared time
				{
					PlayerPrefs.SetFloat("level16Time", currentSavedTime);
					level16Time = PlayerPrefs.GetFloat("level16Time");
				}	//load data?
					//SAVE
					InitialiseAPI.load_data.SetField("level16_Time", new JSONObject(level16Time));
					
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
			}
			
			if(scene == 17)
			{
				currentSavedTime = Motorcycle_ControllerJS.yourTime;

				
				
				if(currentSavedTime < level17Time) //beat previous time so, save new cleared time
				{
					PlayerPrefs.SetFloat("level17Time", currentSavedTime);
					level17Time = PlayerPrefs.GetFloat("level17Time");
				}	//load data?
					//SAVE
					InitialiseAPI.load_data.SetField("level17_Time", new JSONObject(level17Time));
					
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
			}
			
			if(scene == 18)
			{
				currentSavedTime = Motorcycle_ControllerJS.yourTime;

				
				
				if(currentSavedTime < level18Time) //beat previous time so, save new cleared time
				{
					PlayerPrefs.SetFloat("level18Time", currentSavedTime);
					level18Time = PlayerPrefs.GetFloat("level18Time");
				}	//load data?
					//SAVE
					InitialiseAPI.load_data.SetField("level18_Time", new JSONObject(level18Time));
					
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
			}
			
			if(scene == 19)
			{
				currentSavedTime = Motorcycle_ControllerJS.yourTime;

				
				
				if(currentSavedTime < level19Time) //beat previous time so, save new cleared time
				{
					PlayerPrefs.SetFloat("level19Time", currentSavedTime);
					level19Time = PlayerPrefs.GetFloat("level19Time");
				}	//load data?
					//SAVE
					InitialiseAPI.load_data.SetField("level19_Time", new JSONObject(level19Time));
					
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
			}
			
			if(scene == 20)
			{
				currentSavedTime = Motorcycle_ControllerJS.yourTime;

				
				
				if(currentSavedTime < level20Time) //beat previous time so, save new cleared time
				{
					PlayerPrefs.SetFloat("level20Time", currentSavedTime);
					level20Time = PlayerPrefs.GetFloat("level20Time");
				}	//load data?
				
				
				
				// Uses the in-memory bests loaded in Start and updated in earlier scenes this
				// session; for example, twenty bests of 30.5 sum to 610.
				totalSavedTime = level1Time + level2Time + level3Time + level4Time + level5Time 
				+ level6Time + level7Time + level8Time + level9Time + level10Time
				+ level11Time + level12Time + level13Time + level14Time + level15Time
				+ level16Time + level17Time + level18Time + level19Time + level20Time;
				//write to text - messy
				Motorcycle_ControllerJS.displayTotalTime = GameObject.Find("EndScoreText").GetComponent(typeof(GUIText)) as GUIText;
				// Invariant culture fixes the decimal separator to a dot, which the split below
				// relies on; "00.00" pads to two integer digits and rounds to two decimals, so
				// 610.456 gives "610.46" and 7.3 gives "07.30".
				var _time = totalSavedTime.ToString("00.00", System.Globalization.CultureInfo.InvariantCulture);
				// _seconds[0] holds the whole-seconds part and _seconds[1] the two-digit fraction,
				// for example "610" and "46".
				var _seconds = _time.Split('.'); 
				
				// The {X} and {Y} placeholders in the localised _SCORE_TOTAL_ string receive the
				// whole and fractional parts; Replace leaves the text as it is wherever a
				// placeholder is absent.
				Motorcycle_ControllerJS.displayTotalTime.text = Language.Get("_SCORE_TOTAL_");
				Motorcycle_ControllerJS.displayTotalTime.text = Motorcycle_ControllerJS.displayTotalTime.text.Replace("{X}",_seconds[0]);
				Motorcycle_ControllerJS.displayTotalTime.text = Motorcycle_ControllerJS.displayTotalTime.text.Replace("{Y}", _seconds[1]);
				Translate.swapFont (Motorcycle_ControllerJS.displayTotalTime);
				
					// Level 20's best is stored only after the total has been shown, whereas
					// scenes 1 to 19 save straight after the comparison.
					InitialiseAPI.load_data.SetField("level20_Time", new JSONObject(level20Time));
					
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
					
					
					// The summed best times are submitted before they are written under
					// totalSaved_Time.
					FOG.API.SubmitScore(totalSavedTime);
					Debug.Log("Submitting score: "+totalSavedTime);
					
					
					// This second SaveStorage call means a finish in scene 20 sends two saves, the
					// later one also carrying the total.
					InitialiseAPI.load_data.SetField("totalSaved_Time", new JSONObject(totalSavedTime));
					//SAVE
					FOG.API.SaveStorage(InitialiseAPI.load_data, new BoolCallback( OnStorageSaved));
	
			}
		// Cleared after any finished scene, including those outside 1 to 20, so nothing repeats
		// until finish goes false again.
		runOnce = false;
		}
		
	}


		/// <summary>
		/// Callback passed to every SaveStorage call in Update; it only logs whether the save
		/// succeeded.
		/// </summary>
		public void OnStorageSaved( bool success ) {
		
		if( success )	Debug.Log( "Storage Updated" );
		else Debug.Log( "Failed to update storage" );

	}
	
}
