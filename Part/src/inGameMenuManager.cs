/*
 * Runs an end-of-level menu. Start puts the firstLevel texture on nextLevel in scene 20, destroys
 * MobileControlsManager and its children, and sizes each child GUITexture to the screen. Update
 * treats the upper part of the screen, split into left and right halves, as two buttons. It checks
 * them for the first touch as it begins, and for a left click whose ray from the main camera hits
 * a collider.
 */
using System;
using UnityScript;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class inGameMenuManager : MonoBehaviour
{
	// ========= VARIABLES: =========
	
	public Texture2D firstLevel;
	public GUITexture finishedLevel;
	public GUITexture failedLevel;
	
	// ========= METHODS: =========
	
	// Use this for initialization
	public  virtual void Start ()
	{
		if (Application.loadedLevel == 20)
			((GUITexture) GameObject.Find ("nextLevel").GetComponent (typeof(GUITexture))).texture = firstLevel;
		
		if (GameObject.Find ("MobileControlsManager")) {
			foreach (Transform mobileControl in GameObject.Find ("MobileControlsManager").transform) {
				Debug.Log ("here4");
				UnityEngine.Object.Destroy (mobileControl.gameObject);
			}
			UnityEngine.Object.Destroy (GameObject.Find ("MobileControlsManager"));
		}
		
		// Expects every child to have a GUITexture; each inset gets the full screen size in
		// pixels.
		foreach (Transform child in transform) {
			Rect pixelInset = ((GUITexture) child.gameObject.GetComponent (typeof(GUITexture))).pixelInset;
			pixelInset.height = Screen.height * 768 / 768;
			((GUITexture) child.gameObject.GetComponent (typeof(GUITexture))).pixelInset = pixelInset;
			
			pixelInset = ((GUITexture) child.gameObject.GetComponent (typeof(GUITexture))).pixelInset;
			pixelInset.width = Screen.width * 1024 / 1024;
			((GUITexture) child.gameObject.GetComponent (typeof(GUITexture))).pixelInset = pixelInset;
		}
	}
	
	// Update is called once per frame
	public  virtual void Update ()
	{
		if (Input.touchCount != 0) {
			Touch t = Input.touches [0];
			if (t.phase == TouchPhase.Began) {
				// The right zone advances one level, wrapping from 20 to 1, and the left zone
				// loads scene 21. Both lie above a line at half the height minus a twelfth: on a
				// 768-pixel screen, 384 - 64 = 320.
				if (!(t.position.x <= Screen.width / 2))
					if (!(t.position.y <= Screen.height / 2 - Screen.height / 12))
						if (Application.loadedLevel != 20)
							Application.LoadLevel (Application.loadedLevel + 1);
						else
							Application.LoadLevel (1);
				// A touch exactly on the centre line matches neither zone.
				if (!(t.position.x >= Screen.width / 2))
					if (!(t.position.y <= Screen.height / 2 - Screen.height / 12))
						Application.LoadLevel (21);
			}
		}
		if (Input.GetMouseButtonDown (0)) {
			Ray myRay = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			// A click counts only if the ray hits some collider; the zones are the same as for
			// touches.
			if (Physics.Raycast (myRay, out hit)) {
				if (!(Input.mousePosition.x <= Screen.width / 2))
					if (!(Input.mousePosition.y <= Screen.height / 2 - Screen.height / 12))
						if (Application.loadedLevel != 20)
							Application.LoadLevel (Application.loadedLevel + 1);
						else
							Application.LoadLevel (1);
				if (!(Input.mousePosition.x >= Screen.width / 2))
					if (!(Input.mousePosition.y <= Screen.height / 2 - Screen.height / 12))
						Application.LoadLevel (21);
			}
		}
	}
}
