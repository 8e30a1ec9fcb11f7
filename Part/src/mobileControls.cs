/*
 * Lays out the on-screen riding controls and handles their restart and exit input. Start looks up
 * seven objects by name, scales layout constants given for a 1024 by 768 screen into integer ratio
 * fields, and writes them into each GUITexture's pixelInset. Update then reads static flags from
 * LevelChange, Motorcycle_ControllerJS and BodyTriggerJS to switch the controls off at level end
 * or after a crash. It reloads the current scene when undo is released over, and loads scene 0
 * when the exit text is touched. Start overwrites the public object fields with the Find results,
 * so inspector values are not kept.
 */
using UnityEngine;

[System.Serializable]
public class mobileControls : MonoBehaviour
{
    /// <summary>
    /// Public slots, but Start replaces each with a GameObject.Find result.
    /// </summary>
    public GameObject bracke;
    public GameObject throttle;
    public GameObject left;
    public GameObject right;
    public GameObject undo;
    public GameObject ollie;
    public GameObject exit;
    float exitX;
    float exitY;
    float aspectX;
    float aspectY;
    /// <summary>
    /// Layout constants in 1024 by 768 pixel units. Widths and x values scale with screen width,
    /// and heights and y values with height. Arrows use the width ratio for both sides, and undo
    /// uses the height ratio for both.
    /// </summary>
    int standardWidthSizeBrackeAndThrottle = 110;
    int standardHeightSizeThrottle = 120;
    int standardHeightSizeBracke = 120;
    int standardUndoSize = 95;
    float standardUndoYPos = 670.9f;
    float standardUndoXPos = 908.6f;
    int standardUpArrowYPos = 150;
    int standardUpArrowXPos = 90;
    float standardxPosBracke = 878.6f;
    float standardxPosThrottle = 878.6f;
    int standardyPosBracke = 150;
    int standardyPosThrottle = 20;
    int standardSizeArrows = 120;
    int standardxPosLeftArrows = 15;
    int standardxPosRightArrows = 170;
    int standardyPosArrows = 22;
    /// <summary>
    /// Scaled integer results of the constants above, filled in Start and not changed later.
    /// </summary>
    int ratioXsize;
    int ratioYsize;
    int ratioYsizeBrake;
    int ratioYposBrake;
    int ratioXposThrottle;
    int ratioXposBracke;
    int ratioSizeArrows;
    int ratioYPosArrows;
    int ratioXPosLeftArrow;
    int ratioXPosRightArrow;
    int ratioYPositionUpArrow;
    int ratioXPositionUpArrow;
    int ratioYPosThrottle;
    int ratioUndoSize;
    int ratioUndoYPos;
    int ratioUndoXPos;

	/// <summary>
	/// Deactivates all seven control objects; Update calls it every frame once the level has ended,
	/// or while crashed is set and finish is not.
	/// </summary>
	public void disable()
    {
        bracke.SetActive(false);
        throttle.SetActive(false);
        left.SetActive(false);
        right.SetActive(false);
        undo.SetActive(false);
        ollie.SetActive(false);
        exit.SetActive(false);
    }

	public void Start()
    {
        aspectX = (Screen.width / 1024f);
        aspectY = (Screen.height / 768f);
        // A name missing from the scene leaves the field null, and the GetComponent calls below
        // then throw.
        bracke = GameObject.Find("brake");
        throttle = GameObject.Find("throttle");
        left = GameObject.Find("left");
        right = GameObject.Find("right");
        undo = GameObject.Find("undo");
        ollie = GameObject.Find("ollie");
        exit = GameObject.Find("esc");
        // Multiplying before dividing keeps integer precision: at width 1280, 1280*120/1024 = 150,
        // while 120/1024 first would give 0.
        ratioSizeArrows = Screen.width*standardSizeArrows/1024;
        ratioYPosArrows = Screen.height*standardyPosArrows/768;
        ratioYposBrake = Screen.height*standardyPosBracke/768;
        ratioYPositionUpArrow = Screen.height*standardUpArrowYPos/768;
        ratioXPositionUpArrow = Screen.width*standardUpArrowXPos/1024;
        ratioYPosThrottle = Screen.height*standardyPosThrottle/768;
        // Undo uses the height ratio for both sides, so it stays square; e.g. height 600 gives
        // 600*95/768 = 74.
        ratioUndoSize = Screen.height*standardUndoSize/768;
        ratioXsize = Screen.width*standardWidthSizeBrackeAndThrottle/1024;
        ratioYsize = Screen.height*standardHeightSizeThrottle/768;
        ratioYsizeBrake = Screen.height*standardHeightSizeBracke/768;
        // The float constants make these float products, truncated by the cast: 1280*878.6/1024 =
        // 1098.25 becomes 1098.
        ratioXposThrottle = (int)(Screen.width*standardxPosThrottle/1024);
        ratioXposBracke = (int)(Screen.width*standardxPosBracke/1024);
        ratioXPosLeftArrow = Screen.width*standardxPosLeftArrows/1024;
        ratioXPosRightArrow = Screen.width*standardxPosRightArrows/1024;
        {
            // Each block copies pixelInset, a struct, changes one field and assigns it back;
            // changing the copy alone would not move the texture.
            Rect inset = ((GUITexture)throttle.GetComponent(typeof(GUITexture))).pixelInset;
            inset.width = ratioXsize;
            ((GUITexture)throttle.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)throttle.GetComponent(typeof(GUITexture))).pixelInset;
            inset.height = ratioYsize;
            ((GUITexture)throttle.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)throttle.GetComponent(typeof(GUITexture))).pixelInset;
            inset.y = ratioYPosThrottle;
            ((GUITexture)throttle.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)bracke.GetComponent(typeof(GUITexture))).pixelInset;
            inset.width = ratioXsize;
            ((GUITexture)bracke.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)bracke.GetComponent(typeof(GUITexture))).pixelInset;
            inset.height = ratioYsizeBrake;
            ((GUITexture)bracke.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            // Throttle and brake share one x and one width, so they form a column; throttle sits
            // at y 20 and brake at y 150 in layout units.
            Rect inset = ((GUITexture)throttle.GetComponent(typeof(GUITexture))).pixelInset;
            inset.x = ratioXposThrottle;
            ((GUITexture)throttle.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)bracke.GetComponent(typeof(GUITexture))).pixelInset;
            inset.x = ratioXposBracke;
            ((GUITexture)bracke.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)bracke.GetComponent(typeof(GUITexture))).pixelInset;
            inset.y = ratioYposBrake;
            ((GUITexture)bracke.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            // Ollie is an arrow-sized square placed at (90, 150) in layout units, above the arrow
            // row at y 22.
            Rect inset = ((GUITexture)ollie.GetComponent(typeof(GUITexture))).pixelInset;
            inset.width = ratioSizeArrows;
            ((GUITexture)ollie.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)ollie.GetComponent(typeof(GUITexture))).pixelInset;
            inset.height = ratioSizeArrows;
            ((GUITexture)ollie.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)ollie.GetComponent(typeof(GUITexture))).pixelInset;
            inset.x = ratioXPositionUpArrow;
            ((GUITexture)ollie.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)ollie.GetComponent(typeof(GUITexture))).pixelInset;
            inset.y = ratioYPositionUpArrow;
            ((GUITexture)ollie.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            // Left and right arrows are equal squares on the same row, at x 15 and 170 in layout
            // units; with size 120 they leave a 35-unit gap between them.
            Rect inset = ((GUITexture)left.GetComponent(typeof(GUITexture))).pixelInset;
            inset.width = ratioSizeArrows;
            ((GUITexture)left.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)left.GetComponent(typeof(GUITexture))).pixelInset;
            inset.height = ratioSizeArrows;
            ((GUITexture)left.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)right.GetComponent(typeof(GUITexture))).pixelInset;
            inset.width = ratioSizeArrows;
            ((GUITexture)right.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)right.GetComponent(typeof(GUITexture))).pixelInset;
            inset.height = ratioSizeArrows;
            ((GUITexture)right.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)left.GetComponent(typeof(GUITexture))).pixelInset;
            inset.x = ratioXPosLeftArrow;
            ((GUITexture)left.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)right.GetComponent(typeof(GUITexture))).pixelInset;
            inset.x = ratioXPosRightArrow;
            ((GUITexture)right.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)right.GetComponent(typeof(GUITexture))).pixelInset;
            inset.y = ratioYPosArrows;
            ((GUITexture)right.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)left.GetComponent(typeof(GUITexture))).pixelInset;
            inset.y = ratioYPosArrows;
            ((GUITexture)left.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)undo.GetComponent(typeof(GUITexture))).pixelInset;
            inset.height = ratioUndoSize;
            ((GUITexture)undo.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)undo.GetComponent(typeof(GUITexture))).pixelInset;
            inset.width = ratioUndoSize;
            ((GUITexture)undo.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        // Undo goes near the top-right corner: at 1024 by 768 it spans x 908 to 1003 and y 670 to
        // 765 after truncation.
        ratioUndoYPos = (int)(Screen.height*standardUndoYPos/768);
        ratioUndoXPos = (int)(Screen.width*standardUndoXPos/1024);
        {
            Rect inset = ((GUITexture)undo.GetComponent(typeof(GUITexture))).pixelInset;
            inset.x = ratioUndoXPos;
            ((GUITexture)undo.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)undo.GetComponent(typeof(GUITexture))).pixelInset;
            inset.y = ratioUndoYPos;
            ((GUITexture)undo.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            // Exit's texture takes undo's square, and its GUITexture is then disabled, so the
            // touch check in Update tests its GUIText.
            Rect inset = ((GUITexture)exit.GetComponent(typeof(GUITexture))).pixelInset;
            inset.x = ratioUndoXPos;
            ((GUITexture)exit.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)exit.GetComponent(typeof(GUITexture))).pixelInset;
            inset.y = Screen.height*standardUndoYPos/768;
            ((GUITexture)exit.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)exit.GetComponent(typeof(GUITexture))).pixelInset;
            inset.height = ratioUndoSize;
            ((GUITexture)exit.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        {
            Rect inset = ((GUITexture)exit.GetComponent(typeof(GUITexture))).pixelInset;
            inset.width = ratioUndoSize;
            ((GUITexture)exit.GetComponent(typeof(GUITexture))).pixelInset = inset;
        }
        ((GUITexture)exit.GetComponent(typeof(GUITexture))).enabled = false;
        {
            // The exit label is offset to half the screen width and to the arrow row's scaled y,
            // e.g. 640 and 27 on a 1280 by 960 screen.
            Vector2 offset = ((GUIText)exit.GetComponent(typeof(GUIText))).pixelOffset;
            offset.x = Screen.width/2;
            ((GUIText)exit.GetComponent(typeof(GUIText))).pixelOffset = offset;
        }
        {
            Vector2 offset = ((GUIText)exit.GetComponent(typeof(GUIText))).pixelOffset;
            offset.y = ((GUITexture)left.GetComponent(typeof(GUITexture))).pixelInset.y;
            ((GUIText)exit.GetComponent(typeof(GUIText))).pixelOffset = offset;
        }
    }

	public void Update()
    {
        // Checked every frame; after level end no input is read and the controls stay off.
        if (LevelChange.levelEnd)
        {
            ((GUIText)exit.GetComponent(typeof(GUIText))).enabled = false;
            ((GUITexture)undo.GetComponent(typeof(GUITexture))).enabled = false;
            disable();
            return;
        }
        // Deactivating undo here also makes the undo checks below fail.
        if (Motorcycle_ControllerJS.crashed && !BodyTriggerJS.finish)
        {
            undo.active = false;
            disable();
        }
        // A mouse release over undo reloads the current scene; when it fires, touches are not
        // looked at that frame.
        if (undo.active && Input.GetMouseButtonUp(0) && ((GUITexture)undo.GetComponent(typeof(GUITexture))).HitTest(Input.mousePosition))
        {
            undo.active = false;
            Application.LoadLevel(Application.loadedLevel);
        }
        else
        {
            foreach (Touch touch in Input.touches)
            {
                // Only finished touches count, so a button acts on lift-off, like the mouse path.
                if (touch.phase == TouchPhase.Ended)
                {
                    if (undo.active && ((GUITexture)undo.GetComponent(typeof(GUITexture))).HitTest(touch.position))
                    {
                        undo.active = false;
                        Application.LoadLevel(Application.loadedLevel);
                        // Stops at the first restart so later touches in the same frame cannot
                        // also trigger exit.
                        break;
                    }
                    // The exit label is tested regardless of undo's state; a hit calls
                    // inGameMenuButton.hide before loading scene 0.
                    if (((GUIText)exit.GetComponent(typeof(GUIText))).HitTest(touch.position))
                    {
                        inGameMenuButton.hide();
                        Application.LoadLevel(0);
                    }
                }
            }
        }
    }
}
