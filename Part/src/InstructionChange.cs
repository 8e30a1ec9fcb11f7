/*
 * Hides an instruction panel made of a GUITexture and GUIText on the same object. Start finds
 * both, hides them and keeps them in static fields, so the static onWin can hide them from other
 * scripts without a reference to the component.
 */
using System;
using UnityScript;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class InstructionChange : MonoBehaviour
{
	// ========= VARIABLES: =========
	
	public static GUITexture instruction;
	public static GUIText instructionText;
	
	private bool btnEnabled;
	
	// ========= METHODS: =========

	public InstructionChange ()
	{
		btnEnabled = true;
	}
	
	// Use this for initialization
	public  virtual void Start ()
	{
		btnEnabled = false;
		instruction = (GUITexture) gameObject.GetComponent (typeof(GUITexture));
		if (instruction)
			instruction.enabled = btnEnabled;
		instructionText = (GUIText) gameObject.GetComponent (typeof(GUIText));
		if (instructionText)
			instructionText.enabled = btnEnabled;
	}
	
	// Update is called once per frame
	public  virtual void Update ()
	{
		// Acts only while btnEnabled is true and LevelChange.levelEnd is false. It then hides both
		// elements in any scene other than build index 1.
		if (!btnEnabled || LevelChange.levelEnd)
			return ;
		if (Application.loadedLevel != 1) {
			instruction.enabled = false;
			instructionText.enabled = false;
		}
	}
	
	public static  void onWin ()
	{
		if (instruction)
			instruction.enabled = false;
		if (instructionText)
			instructionText.enabled = false;
	}
}
