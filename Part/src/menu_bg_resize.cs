using UnityEngine;

/// <summary>
/// Stretches the background texture inset to cover the whole screen in pixels.
/// </summary>
[System.Serializable]
public class menu_bg_resize : MonoBehaviour
{
	public void Start()
    {
        {
            int screenWidth = Screen.width;
            Rect inset = ((GUITexture)gameObject.GetComponent(typeof(GUITexture))).pixelInset;
            inset.width = ((float)screenWidth);
            ((GUITexture)gameObject.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            int screenHeight = Screen.height;
            Rect inset = ((GUITexture)gameObject.GetComponent(typeof(GUITexture))).pixelInset;
            inset.height = ((float)screenHeight);
            ((GUITexture)gameObject.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
    }

	public void Update() { }
}
