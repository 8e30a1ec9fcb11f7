/*
 * Turns a GUITexture into a restart, menu or next-level button. Update hit-tests a released left
 * click, or any current touch, against the texture and calls trigger. trigger loads a scene and
 * hides the win and lose screens that inGameMenuManagerNew keeps in static fields.
 */
using System;
using UnityScript;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class inGameMenuButton : MonoBehaviour
{
	// ========= VARIABLES: =========
	
	private bool buttonActive;
	
	public bool restartButton;
	public bool menuButton;
	public bool nextButton;
	
	// ========= METHODS: =========
	
	// Update is called once per frame
	public  virtual void Update ()
	{
		GUITexture texture = (GUITexture) gameObject.GetComponent (typeof(GUITexture));
		if (!texture)
			return;
		
		if (Input.GetMouseButtonUp (0) && texture.HitTest (Input.mousePosition)) {
			trigger ();
		} else {
			foreach (Touch touch in Input.touches) {
				if (texture.HitTest (touch.position)) {
					trigger ();
					break;
				}
			}
		}
	}
	
	public  virtual void trigger ()
	{
		// The flags are checked in order, so only the first one set counts. The menu button loads
		// scene 21, and next goes from scene 20 back to scene 1.
		if (restartButton) {
			Application.LoadLevel (Application.loadedLevel);
			hide ();
		}
		else if (menuButton) {
			Application.LoadLevel (21);
			hide ();
		}
		else if (nextButton)
			if (Application.loadedLevel != 20) {
				Application.LoadLevel (Application.loadedLevel + 1);
				hide ();
			}
			else {
				Application.LoadLevel (1);
				hide ();
			}
	}
	
	public  virtual void OnMouseEnter ()
	{
		Debug.Log ("Enter");
		buttonActive = true;
	}
	
	public  virtual void OnMouseExit ()
	{
		Debug.Log ("Exit");
		buttonActive = false;
	}
	
	public static  void hide ()
	{
	   // Each screen is hidden in its own try, so a missing screen does not stop the others being
	   // hidden.
	   try {
			inGameMenuManagerNew.win.SetActive (false);
		} catch (Exception) {
		}
		try {
			inGameMenuManagerNew.winall.SetActive (false);
		} catch (Exception) {
		}
		try {
			inGameMenuManagerNew.lose.SetActive (false);
		} catch (Exception) {
		}
	}
}
