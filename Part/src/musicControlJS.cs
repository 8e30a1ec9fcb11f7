/*
 * Mute toggle drawn as a GUITexture. The M key, a touch beginning or held on the texture, or a
 * released click on it flips the static sound flag. Muting pauses AudioListener and sets its
 * volume to zero; unmuting restores the volume saved at muting. Start dims the button if audio is
 * already off. Toggles within TRIGGER_TIMEOUT of the last one are ignored, and lastTrigger is
 * static, so every instance shares that window.
 */
using System;
using UnityScript;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class musicControlJS : MonoBehaviour
{
	// ========= VARIABLES: =========
	
	public static bool sound = true;
	/// <summary>
	/// Half a second between toggles, so a held touch, reported each frame as Stationary, does not
	/// flip the sound every frame.
	/// </summary>
	public  readonly float TRIGGER_TIMEOUT;
	
	public  static float lastTrigger = 0;
	public static  float lastVolume = 1;
	
	// ========= METHODS: =========
	
	public musicControlJS ()
	{
		TRIGGER_TIMEOUT = 0.5F;
	}
	
	// Use this for initialization
	public  virtual void Start ()
	{
		lastTrigger = Time.time;
		if (AudioListener.volume == 0 || AudioListener.pause) {
			Color color = ((GUITexture) gameObject.GetComponent (typeof(GUITexture))).color;
			// Alpha is quartered when muted and multiplied by 4 when restored, so 0.8 goes to 0.2
			// and back to 0.8.
			color.a = ((GUITexture) gameObject.GetComponent (typeof(GUITexture))).color.a * 0.25F;
			((GUITexture) gameObject.GetComponent (typeof(GUITexture))).color = color;
			sound = false;
		}
	}
	
	// Update is called once per frame
	public  virtual void Update ()
	{
		if (!(Time.time - lastTrigger >= TRIGGER_TIMEOUT))
			return ;
		if (Input.GetKey (KeyCode.M))
			triggerSound ();
		// Touch and mouse input are ignored while the Motorcycle object's controller has doControl
		// false; the M key is checked before that test.
		Motorcycle_ControllerJS controller = (Motorcycle_ControllerJS) GameObject.Find ("Motorcycle")
		                                                    .GetComponent (typeof(Motorcycle_ControllerJS));
		if (!controller.doControl)
			return ;
		
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Stationary) {
				
				if (((GUITexture) gameObject.GetComponent (typeof(GUITexture))).HitTest (touch.position))
					triggerSound ();
			}
		}
		if (Input.GetMouseButtonUp (0) && ((GUITexture) gameObject.GetComponent (typeof(GUITexture))).HitTest (Input.mousePosition)) {
			triggerSound ();
		}
	}
	
	public  virtual void triggerSound ()
	{
		// Checked again because the touch loop can call this several times in one frame; after the
		// first toggle, lastTrigger equals Time.time and later calls return.
		if (!(Time.time - lastTrigger >= TRIGGER_TIMEOUT))
			return ;
		sound = !sound;
		lastTrigger = Time.time;
		if (!sound) {
			// Saved before zeroing so unmuting restores the level that was in use, such as 0.6,
			// rather than the default 1.
			lastVolume = AudioListener.volume;
			AudioListener.pause = true;
			AudioListener.volume = 0;
			Color color = ((GUITexture) gameObject.GetComponent (typeof(GUITexture))).color;
			color.a = ((GUITexture) gameObject.GetComponent (typeof(GUITexture))).color.a * 0.25F;
			((GUITexture) gameObject.GetComponent (typeof(GUITexture))).color = color;
		}
		else {
			AudioListener.pause = false;
			AudioListener.volume = lastVolume;
			Color color = ((GUITexture) gameObject.GetComponent (typeof(GUITexture))).color;
			color.a = ((GUITexture) gameObject.GetComponent (typeof(GUITexture))).color.a * 4;
			((GUITexture) gameObject.GetComponent (typeof(GUITexture))).color = color;
		}
	}
}
