/*
 * Each frame, sets the menu and level GUITexts to the smaller of their two font sizes, so both
 * show at one size after either is shrunk to fit. It does nothing unless both objects are
 * assigned.
 */
using System;
using UnityScript;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class UnifyFont : MonoBehaviour
{
	// ========= VARIABLES: =========
	
	public GameObject menu;
	public GameObject level;
	
	// ========= METHODS: =========
	
	// Use this for initialization
	public  virtual void Start ()
	{
	}
	
	// Update is called once per frame
	public  virtual void Update ()
	{
		if (!menu || !level)
			return;
		int size = Mathf.Min (((GUIText) menu.GetComponent (typeof(GUIText))).fontSize, ((GUIText) level.GetComponent (typeof(GUIText))).fontSize);
		((GUIText) menu.GetComponent (typeof(GUIText))).fontSize = size;
		((GUIText) level.GetComponent (typeof(GUIText))).fontSize = size;
	}
}
