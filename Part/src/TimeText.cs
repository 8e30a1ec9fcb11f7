/*
 * Start stores this object's GUIText and a child GUITexture in static fields so that onLose can
 * hide both from anywhere.
 */
using UnityEngine;

[System.Serializable]
public class TimeText : MonoBehaviour {

	[System.NonSerialized]
	public static GUIText text;
	[System.NonSerialized]
	public static GUITexture text_bg;

	public void Start ()
	{
		text = gameObject.GetComponent(typeof(GUIText)) as GUIText ;
		text_bg = gameObject.GetComponentInChildren(typeof(GUITexture)) as GUITexture;
	}
	
	public void Update () 
	{		
	}
	
	public static void onLose()
	{
		if ( text ) text.enabled = false;
		if (text_bg) text_bg.enabled = false;
	}
}
