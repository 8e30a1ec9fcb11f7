/*
 * Keeps one persistent end-of-level overlay across scenes and drives it each frame from global
 * flags. BodyTriggerJS.finish shows the win screen, or the last-level screen on scene 20.
 * Motorcycle_ControllerJS.crashed without finish shows the restart screen, and otherwise these
 * screens are hidden. The first instance publishes its screens in static fields for
 * inGameMenuButton.hide, and later copies destroy themselves.
 */
using System;
using UnityScript;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class inGameMenuManagerNew : MonoBehaviour
{
	// ========= VARIABLES: =========
	
	private static bool created;
	
	public GameObject WinScreen;
	public GameObject WinScreenLastLevel;
	public GameObject RestartScreen;
	public GameObject MenuBackground;
	public GameObject winPrefab;
	public GameObject losePrefab;
	public GameObject winAllPrefab;
	public static GameObject win;
	public static GameObject winall;
	public static GameObject lose;
	public GameObject IAS;
	
	private bool isMobile;
	
	// ========= METHODS: =========
	
	// Use this for initialization
	public  virtual void Start ()
	{
		// With isMobile true, the showButtons messages to AppleButtonJS are not sent.
		isMobile = true;
		if (!created) {
			UnityEngine.Object.DontDestroyOnLoad (gameObject);
			created = true;
			win = WinScreen;
			lose = RestartScreen;
			winall = WinScreenLastLevel;
		}
		else
			UnityEngine.Object.Destroy (gameObject);
	}
	
	// Update is called once per frame
	public  virtual void Update ()
	{
		// finish is polled, so onWin and OnLevelEnded are sent again on every frame it stays true.
		if (BodyTriggerJS.finish) {
			if (Application.loadedLevel != 20) {
				LevelChange.onWin ();
				InstructionChange.onWin ();
				try {
					WinScreen.SetActive (true);
				}
				catch (Exception) {
				}
				IAS.SendMessage ("OnLevelEnded");
				if (!isMobile) {
					AppleButtonJS.myMobileButtons.SendMessage ("showButtons", true);
				}
			}
			else {
				LevelChange.onWin ();
				InstructionChange.onWin ();
				try {
					WinScreenLastLevel.SetActive (true);
				}
				catch (Exception) {
				}
				IAS.SendMessage ("OnLevelEnded");
				if (!isMobile) {
					AppleButtonJS.myMobileButtons.SendMessage ("showButtons", true);
				}
			}
		}
		else {
			try {
				WinScreen.SetActive (false);
			}
			catch (Exception) {
			}
			try {
				WinScreenLastLevel.SetActive (false);
			}
			catch (Exception) {
			}
		}
		// The finish check means a win takes priority when both flags are set.
		if (Motorcycle_ControllerJS.crashed == true && !BodyTriggerJS.finish) {
			try {
				RestartScreen.SetActive (true);
			}
			catch (Exception) {
			}
			TimeText.onLose ();
			IAS.SendMessage ("OnLevelEnded");
			if (!isMobile) {
				AppleButtonJS.myMobileButtons.SendMessage ("showButtons", true);
			}
		}
		else {
			try {
				RestartScreen.SetActive (false);
			}
			catch (Exception) {
			}
		}
		// Runs last, so scene 0 and scenes 21 and above hide all three screens whatever was chosen
		// above.
		if (Application.loadedLevel == 0 || Application.loadedLevel >= 21) {
			try {
				RestartScreen.SetActive (false);
			}
			catch (Exception) {
			}
			try {
				WinScreen.SetActive (false);
			}
			catch (Exception) {
			}
			try {
				WinScreenLastLevel.SetActive (false);
			}
			catch (Exception) {
			}
		}
	}
}
