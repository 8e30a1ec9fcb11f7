/*
 * Shows a level label in a GUIText over a child GUITexture. The label comes from a localized
 * string whose optional "|"-separated fields give a position that is passed to
 * Translate.fitExternal. Each frame the background follows the instruction object's height and the
 * text is centred on it, until onWin sets the static levelEnd flag, which mobileControls also
 * reads.
 */
using UnityEngine;

[System.Serializable]
public class LevelChange : MonoBehaviour
{
    [System.NonSerialized]
    public static GUIText text = null;
    [System.NonSerialized]
    public static GUITexture text_bg;
    [System.NonSerialized]
    public static bool levelEnd = false;
    float aspectX;
    float aspectY;

	public void Awake()
    {
        aspectX = (Screen.width / 1024f);
        aspectY = (Screen.height / 768f);
    }
	
	public void Start()
    {
        // Statics outlive scene loads, so the flag from a previous win is cleared here.
        levelEnd = false;
        text = (GUIText)gameObject.GetComponent(typeof(GUIText));
        text_bg = (GUITexture)gameObject.GetComponentInChildren(typeof(GUITexture));
        text.text = Language.Get("_LEVEL_");
        var pos = Vector2.zero;
        // E.g. "Level {X}|0.5|-3" gives pos (0.5, -3); with fewer than three tokens pos stays
        // zero.
        var tokens = text.text.Split('|');
        if (tokens.Length >= 3)
        {
            pos.x = float.Parse(tokens[1], System.Globalization.CultureInfo.InvariantCulture);
            pos.y = float.Parse(tokens[2], System.Globalization.CultureInfo.InvariantCulture);
        }
        text.text = tokens[0];
        // Scene index 3 yields "Level 3".
        text.text = text.text.Replace("{X}", Application.loadedLevel.ToString());
        var bg = (GUITexture)GameObject.Find("leveltextback").GetComponent(typeof(GUITexture));
        Rect bgRect = bg.GetScreenRect();
        Translate.fitExternal(text, bgRect.width, bgRect.height, bg, false, false, false, pos);
    }

	public void Update()
    {
        if (levelEnd) return;

        if (InstructionChange.instruction != null)
        {
            float y = InstructionChange.instruction.transform.position.y;
            Vector3 tpos = text_bg.transform.position;
            tpos.y = y;
            text_bg.transform.position = tpos;
        }
        if (InstructionChange.instructionText != null)
        {
            // Turns the pixel centre into a viewport fraction: centre 384, offset 0 and height 768
            // give 0.5.
            float y = (text_bg.GetScreenRect().center.y - text.pixelOffset.y) / Screen.height;
            Vector3 tpos = text.transform.position;
            tpos.y = y;
            text.transform.position = tpos;
        }
        if (Application.loadedLevel != 1)
        {
            text_bg.enabled = true;
            text.enabled = true;
        }
    }

    public static void onWin()
    {
        levelEnd = true;
        if (text_bg) text_bg.enabled = false;
        if (text) text.enabled = false;
    }
}
