/*
 * Stretches the object's GUITexture inset to the full screen width and height once at Start,
 * leaving its x and y as set; Update does nothing.
 */
using UnityEngine;

[System.Serializable]
public class menu_bg_resize : MonoBehaviour
{
	public void Start()
    {
        {
            Rect inset = ((GUITexture)gameObject.GetComponent(typeof(GUITexture))).pixelInset;
            inset.width = Screen.width;
            ((GUITexture)gameObject.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)gameObject.GetComponent(typeof(GUITexture))).pixelInset;
            inset.height = Screen.height;
            ((GUITexture)gameObject.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
    }

	public void Update() { }
}
