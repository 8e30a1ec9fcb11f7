/*
 * At start, fits one GUIText and one GUITexture to the screen, plus optionally those on another
 * object, by comparing the screen with a 1024x768 reference. The larger of the two axis ratios
 * scales font sizes and texture insets. Centring or forced positions are then applied in a fixed
 * order, with later steps overriding earlier ones. The ratios live in statics, so the last
 * instance to start sets them for all.
 */
using System;
using System.Linq;
using System.Security;
using UnityEngine;

[System.Serializable]
public class GUIAdjust : MonoBehaviour
{

    public bool centreHorizontal = false;
    public bool centreVertical = false;
    public GUIText text;
    public GUITexture texture;
    public bool fullscreen = false;
    public static float aspectX=1;
    public static float aspectY=1;
    public bool scale = false;
    public bool onlyScaleUp = false;
    public GameObject somethingElse;

    public bool forceAbsolutes =false;
    public float forceXabsolute = -1;
    public float forceYabsolute = -1;

    // Use this for initialization
    public void Start()
    {
        aspectX = Screen.width / 1024f;
        aspectY = Screen.height / 768f;

	// The larger ratio keeps proportions; for example, 800x600 gives 0.78125, which onlyScaleUp
	// raises to 1, so that option never shrinks anything.
	float aspect = Mathf.Max(aspectX,aspectY);
	if (onlyScaleUp) aspect = Mathf.Max(aspect,1f);

        if (text)
        {
            if (centreHorizontal)
                text.pixelOffset = new Vector2(Screen.width *0.5f, text.pixelOffset.y);
            if (centreVertical)
                text.pixelOffset = new Vector2(text.pixelOffset.x, Screen.height*0.5f);
            if (scale)
                text.fontSize = (int)(text.fontSize * aspect);
        }

        if (texture)
            if (fullscreen)
                texture.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
            else
            {
                if (scale)
                    texture.pixelInset = new Rect(texture.pixelInset.left * aspect, texture.pixelInset.top * aspect, texture.pixelInset.width * aspect, texture.pixelInset.height * aspect);
                // Centring applies only when the object sits at zero on that axis; integer
                // division of Screen.width drops the half pixel on odd widths.
                if (centreHorizontal)
                    if (gameObject.transform.position.x == 0)
                        texture.pixelInset = new Rect((Screen.width / 2) - (texture.pixelInset.width / 2), texture.pixelInset.top, texture.pixelInset.width, texture.pixelInset.height);
                if (centreVertical)
                    if (gameObject.transform.position.y == 0)
                        texture.pixelInset = new Rect(texture.pixelInset.left, (Screen.height / 2) - (texture.pixelInset.height / 2), texture.pixelInset.width, texture.pixelInset.height);
                // Forced values are screen fractions where the texture's centre goes: 0.5 on a
                // 1000 px screen puts a 200 px texture's left edge at 400. Zero or below, as in
                // the -1 default, leaves the position alone, and because these steps run last they
                // override centring.
                if (forceAbsolutes && forceXabsolute>0)
                        texture.pixelInset = new Rect(Screen.width*forceXabsolute-texture.pixelInset.width/2, texture.pixelInset.top, texture.pixelInset.width, texture.pixelInset.height);
                if (forceAbsolutes && forceYabsolute>0)
                        texture.pixelInset = new Rect(texture.pixelInset.left, Screen.height*forceYabsolute-texture.pixelInset.height/2, texture.pixelInset.width, texture.pixelInset.height);


            }

	// Expects both a GUITexture and a GUIText on that object, since each lookup result is used
	// directly; the text offset's x and y are scaled in two separate steps.
	if (somethingElse && scale)
	{
	  (somethingElse.GetComponent(typeof(GUITexture)) as GUITexture).pixelInset  = new Rect((somethingElse.GetComponent(typeof(GUITexture)) as GUITexture).pixelInset.left*aspect,
												    (somethingElse.GetComponent(typeof(GUITexture)) as GUITexture).pixelInset.top*aspect,
												    (somethingElse.GetComponent(typeof(GUITexture)) as GUITexture).pixelInset.width*aspect,
												    (somethingElse.GetComponent(typeof(GUITexture)) as GUITexture).pixelInset.height*aspect);

	  (somethingElse.GetComponent(typeof(GUIText)) as GUIText).fontSize = (int)((somethingElse.GetComponent(typeof(GUIText)) as GUIText).fontSize  *aspect );
	  (somethingElse.GetComponent(typeof(GUIText)) as GUIText).pixelOffset = new Vector2((somethingElse.GetComponent(typeof(GUIText)) as GUIText).pixelOffset.x * aspect, (somethingElse.GetComponent(typeof(GUIText)) as GUIText).pixelOffset.y);
	  (somethingElse.GetComponent(typeof(GUIText)) as GUIText).pixelOffset = new Vector2((somethingElse.GetComponent(typeof(GUIText)) as GUIText).pixelOffset.x, (somethingElse.GetComponent(typeof(GUIText)) as GUIText).pixelOffset.y * aspect);

	}
    }

    // Update is called once per frame
    public void Update()
    {
    }
}
