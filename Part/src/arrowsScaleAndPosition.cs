/*
 * Rescales this object's GUITexture inset from 1024 by 768 values to the current screen, reading
 * the starting inset only once, in Start.
 */
using UnityEngine;

[System.Serializable]
public class arrowsScaleAndPosition : MonoBehaviour
{
    public int posX;
    public int posY;
    public int width;
    public int height;

	public void Start()
    {
        // Kept in fields so later calls scale from these values instead of compounding.
        posX = (int)((GUITexture)gameObject.GetComponent(typeof(GUITexture))).pixelInset.x;
        posY = (int)((GUITexture)gameObject.GetComponent(typeof(GUITexture))).pixelInset.y;
        width = (int)((GUITexture)gameObject.GetComponent(typeof(GUITexture))).pixelInset.width;
        height = (int)((GUITexture)gameObject.GetComponent(typeof(GUITexture))).pixelInset.height;
        rePositionAndScale();
    }

	public void Update() { }

	public void rePositionAndScale()
    {
        {
            // pixelInset is a struct, so each block edits a copy and writes it back; e.g. posX 100
            // at width 1366 gives 136600/1024 = 133.
            Rect inset = this.guiTexture.pixelInset;
            inset.x = posX*Screen.width/1024;
            this.guiTexture.pixelInset = inset;
        }
        {
            Rect inset = this.guiTexture.pixelInset;
            inset.y = posY*Screen.height/768;
            this.guiTexture.pixelInset = inset;
        }
        {
            Rect inset = this.guiTexture.pixelInset;
            inset.width = width*Screen.width/1024;
            this.guiTexture.pixelInset = inset;
        }
        {
            Rect inset = this.guiTexture.pixelInset;
            inset.height = height*Screen.height/768;
            this.guiTexture.pixelInset = inset;
        }
    }
}
