/*
 * Localizes a GUIText and shrinks it to fit a box. Start scales the configured width and height
 * from a 1024x768 reference to the screen and fills in unset dimensions. It then records the
 * English text, font, size and pixel offset, and runs translate and fit. translate looks up the
 * text in Language and splits off an optional "text|x|y" offset. fit swaps in the language's font
 * from a table built by makeFontDB, then steps the size down until the text fits. The font table,
 * current language and sameFont flag are static and shared by every instance.
 */
using System;
using UnityScript;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class Translate : MonoBehaviour
{
	// ========= VARIABLES: =========
	
	public float width;
	public float height;
	public bool mustFit;
	public GUIText myText;
	public string modelText;
	public bool widthOnly;
	public bool heightOnly;
	
	protected Vector3 myPosition;
	
	public const string SEPARATOR = "##";
	public const string OFFSET_SEPARATOR = "|";
	
	/// <summary>
	/// Font names read in English from keys FONT0, FONT1 and so on, stopping at the first empty
	/// entry or one starting with "#!#". The index links each name to its entry in myOffsets.
	/// </summary>
	public static UnityScript.Lang.Array myFonts;
	/// <summary>
	/// Each entry is a Vector4 parsed from OFFSET&lt;i&gt;: x and y are offsets per font-size unit,
	/// z is a size multiplier and w is the line spacing.
	/// </summary>
	public static UnityScript.Lang.Array myOffsets; // Same size as myFonts
	
	public static LanguageCode myLanguage = LanguageCode.EN;
	
	/// <summary>
	/// Ratio of the screen to the 1024x768 reference, set in Start; a 2048x1536 screen gives 2 for
	/// both.
	/// </summary>
	public static float aspectX = 1F;
	public static float aspectY = 1F;
	
	public GUIElement shouldFitThis;
	public bool retranslatable;
	
	/// <summary>
	/// Originals recorded in Start so reset can restore them before a retranslation; textEnglish
	/// stays null until Start runs.
	/// </summary>
	private string textEnglish;
	private Font fontEnglish;
	private float fontSizeEnglish;
	private float offsetXEnglish;
	private float offsetYEnglish;
	
	/// <summary>
	/// Offset parsed from the translation, zero when there is none; a nonzero value replaces the
	/// font-table offset in fitExternal.
	/// </summary>
	private Vector2 textOffset = Vector2.zero;
	
	/// <summary>
	/// Set by swapFont when the entry for the text's font is "SAME", then read and cleared by
	/// fitExternal.
	/// </summary>
	protected static bool sameFont = false;
	// ========= METHODS: =========
	
	public Translate ()
	{
		mustFit = true;
		modelText = string.Empty;
	}
	
	// Use this for initialization
	public  virtual void Start ()
	{
		
		// Scaling happens before the myText check. Only positive sizes are scaled, because zero
		// and negative values are sentinels resolved in getWidth and getHeight.
		aspectX = Screen.width/(1024F);
		aspectY = Screen.height/(768F);
		
		if (width > 0)
			width *= aspectX;
		if (height > 0)
			height *= aspectY;
		
		if (!myText)
			return;
		
		makeFontDB ();
		
		// Runs before translate, so the box is measured from the text as authored.
		getDimensions ();
		
		myPosition = myText.transform.position;
		
		textEnglish = myText.text;
		fontEnglish = myText.font;
		fontSizeEnglish = myText.fontSize;
		offsetXEnglish = myText.pixelOffset.x;
		offsetYEnglish = myText.pixelOffset.y;
		
		// Recorded so OnEnable can tell whether the language has changed since.
		myLanguage = Language.CurrentLanguage ();
		translate ();
		fit ();
	}
	
	public  virtual void translate ()
	{
		textOffset = Vector2.zero;
	
		// A translation may carry an offset as "text|x|y": "Hola|4|-2" sets the text to "Hola" and
		// textOffset to (4, -2). With fewer than three parts, the first part is kept and the
		// offset stays zero.
		string translatedText = Language.Get (myText.text);
		string[] splitted = translatedText.Split (OFFSET_SEPARATOR [0]);
		if (splitted.Length >= 3) {
			textOffset.x = UnityBuiltins.parseFloat (splitted [1]);
			textOffset.y = UnityBuiltins.parseFloat (splitted [2]);
		}
		myText.text = splitted [0];
		
		
	}
	
	public  virtual void OnEnable ()
	{
		// Before Start has stored the originals there is nothing to reset; Start translates.
		if (!myText || !retranslatable || textEnglish == null)
			return;
		LanguageCode currentLanguage = Language.CurrentLanguage ();
		// Retranslates if the language changed, or if the shown text no longer matches the
		// translation of the English original with its offset suffix removed.
		if (myLanguage != Language.CurrentLanguage () || (!String.IsNullOrEmpty (textEnglish) && myText.text != Language.Get (textEnglish).Split (OFFSET_SEPARATOR [0]) [0])) {
			// Restoring the originals first keeps the lookup, font scaling and offsets from
			// stacking on an earlier translation.
			reset ();
			// The font table is built again for the new language, as in Start.
			makeFontDB ();
			myLanguage = currentLanguage;
			translate ();
			fit ();
		}
		
	}
	
	public  virtual void reset ()
	{
		// pixelOffset is a struct property, so it is copied, changed and assigned back.
		Vector2 pixelOffset = myText.pixelOffset;
		pixelOffset.x = offsetXEnglish;
		myText.pixelOffset = pixelOffset;
		pixelOffset = myText.pixelOffset;
		pixelOffset.y = offsetYEnglish;
		myText.pixelOffset = pixelOffset;
		myText.font = fontEnglish;
		myText.fontSize = (int) fontSizeEnglish;
		myText.text = textEnglish;
	}
	
	public  virtual void fit ()
	{
		if (!myText)
			return ;
		// Without mustFit, only the font is swapped, with no shrinking and no offset.
		if (!mustFit)
			swapFont (myText);
		else
			fitExternal (myText, width, height, shouldFitThis, widthOnly, heightOnly, false, textOffset);
	}
	
	/// <summary>
	/// Swaps the font, then lowers fontSize by one until the screen rect fits, checking width only,
	/// height only, or both. It then shifts pixelOffset. The shift is either the font-table offset
	/// scaled by the final size or, only when isUpdate is false, ownOffset.
	/// </summary>
	public static  void fitExternal (GUIText text, float width, float height, GUIElement toFit, bool widthOnly, bool heightOnly, bool isUpdate, Vector2 ownOffset)
	{
		if (!text)
			return ;
		
		Vector4 changedFont = swapFont (text);
		float previousSize = text.fontSize;
		Rect tmpRect = text.GetScreenRect ();
		// If the text cannot fit even at small sizes, the loop stops at font size 1.
		while (text.fontSize > 1 && (widthOnly ? tmpRect.width > width : (heightOnly ? tmpRect.height > height : (tmpRect.width > width || tmpRect.height > height)))) {	
			text.fontSize = text.fontSize - 1;
			tmpRect = text.GetScreenRect ();			
		}
		Vector2 pixelOffset;
		// Example: offset (0.5, 1), with size 24 after the swap shrunk to 20. x moves by 10. y
		// moves by 20 normally, by -4 when isUpdate is true, and by 4 for a SAME font.
		if (ownOffset == Vector2.zero) {
			pixelOffset = text.pixelOffset;
			pixelOffset.x = text.pixelOffset.x + changedFont.x * text.fontSize;
			text.pixelOffset = pixelOffset;
			pixelOffset = text.pixelOffset;
			if (sameFont)
				pixelOffset.y = text.pixelOffset.y + changedFont.y * Mathf.Abs (text.fontSize - previousSize);
			else if (isUpdate)
				pixelOffset.y = text.pixelOffset.y + changedFont.y * (text.fontSize - previousSize);
			else
				pixelOffset.y = text.pixelOffset.y + changedFont.y * text.fontSize;
			text.pixelOffset = pixelOffset;
		}  
		else {
			if (!isUpdate) {
				pixelOffset = text.pixelOffset;
				pixelOffset.x = text.pixelOffset.x + ownOffset.x;
				text.pixelOffset = pixelOffset;
				pixelOffset = text.pixelOffset;
				pixelOffset.y = text.pixelOffset.y + ownOffset.y;
				text.pixelOffset = pixelOffset;
			}
		}
		sameFont = false;
	}
	
	public  virtual void getDimensions ()
	{
		// modelText, with "##" as a line break, is measured in place of the real text, so
		// "Play##Quit" sets a two-line box. This replaces any width and height given in the
		// Inspector.
		if (!String.IsNullOrEmpty (modelText)) {
			modelText = modelText.Replace (SEPARATOR, "\n");
			string oldText = myText.text;
			myText.text = modelText;
			Rect tmpRect = myText.GetScreenRect ();
			width = tmpRect.width;
			height = tmpRect.height;
			myText.text = oldText;
		}
		else {
			getWidth ();
			getHeight ();
		}
	}
	
	
	private void  getWidth ()
	{
		Rect tmpRect;
		// Only values of zero or below are resolved here. 0 takes the text's own width, -1 or less
		// the full screen width, and a value between them a fraction of the screen: -0.5 on an
		// 800-pixel screen gives 400. An assigned shouldFitThis overrides all of these.
		if (!(width <= 0))
			return ;
		if (shouldFitThis) {
			width = shouldFitThis.GetScreenRect ().width;
		}
		else {
			tmpRect = myText.GetScreenRect ();
			if (width == 0)
				width = tmpRect.width;
			else if (!(width > - 1F))
				width = Screen.width;
			else
				width = Screen.width * Mathf.Abs (width);
		}
	}
	
	private void  getHeight ()
	{
		Rect tmpRect;
		// Same rules as getWidth, applied to height.
		if (!(height <= 0))
			return ;
		if (shouldFitThis) {
			height = shouldFitThis.GetScreenRect ().height;
		}
		else {
			tmpRect = myText.GetScreenRect ();
			if (height == 0)
				height = tmpRect.height;
			else if (!(height > - 1F))
				height = Screen.height;
			else
				height = Screen.height * Mathf.Abs (height);
		}
	}
	
	private static  void makeFontDB ()
	{
		LanguageCode currentLanguage;
		int i;
		string [] values;
		
		// Rebuilt only when the language differs from myLanguage or no table exists yet.
		if (myLanguage == Language.CurrentLanguage () && myFonts != null)
			return;
		currentLanguage = Language.CurrentLanguage ();
		myFonts = new UnityScript.Lang.Array ();
		myOffsets = new UnityScript.Lang.Array ();
		i = 0;
		// Names are read from the English table so the indices match in every language. The
		// current language is restored before its offsets are read.
		Language.SwitchLanguage ("EN");
		while (!string.IsNullOrEmpty (Language.Get ("FONT" + i)) && Language.Get ("FONT" + i).Substring (0, 3) != "#!#")
			myFonts.Add (Language.Get ("FONT" + i++));
		Language.SwitchLanguage (currentLanguage);
		for (i = 0; i < myFonts.length; i++) {
			values = Language.Get ("OFFSET" + i).Split (',');
			// OFFSET<i> is split into four comma-separated numbers. z and w are made non-negative
			// and z falls back to 1 when zero, so "2,-1,0,1.2" gives (2, -1, 1, 1.2).
			myOffsets.Add (new Vector4 (UnityBuiltins.parseFloat (values [0]), UnityBuiltins.parseFloat (values [1]), (Mathf.Abs (UnityBuiltins.parseFloat (values [2])) != 0 ? Mathf.Abs (UnityBuiltins.parseFloat (values [2])) : 1), Mathf.Abs (UnityBuiltins.parseFloat (values [3]))));
		}
	}
	

	public static Vector4 swapFont (GUIText text)
	{
		Vector4 returnValue;
		int i;
		string resName;
		sameFont = false;
		if (myFonts == null)
			makeFontDB ();

		// Chinese and texts without a font keep their font and get a zero offset.
		if (!text || !text.font || myFonts == null || Language.CurrentLanguage () == LanguageCode.ZH) {
			returnValue = Vector4.zero;
		} else {
			i = 0;
			while (i < myFonts.length) {
				// Looks for the English name equal to the first name of the text's current font;
				// with no match, the returned offset is zero.
				if (Equals (myFonts [i], text.font.fontNames [0])) {
					break;
				}
				i++;
				if (i >= myFonts.length)
					break;
			}
			if (i >= myFonts.length)
				returnValue = Vector4.zero;
			else if (Language.Get ("FONT" + i) == "SAME") {
				sameFont = true;
				returnValue = (Vector4) myOffsets [i];
			} else {
				// Loads from Resources at Languages/Assets/<language>/<name>, using "Font<i>" when
				// the current language has no usable name.
				resName = "Languages/Assets/" + Language.CurrentLanguage () + "/" + (string.IsNullOrEmpty (Language.Get ("FONT" + i)) || Language.Get ("FONT" + i).Substring (0, 3) == "#!#" ? "Font" + i : Language.Get ("FONT" + i));
				Font f = null;
				try {	// En caso de que la fuente no exista
					f = Resources.Load (resName) as Font;
				} catch (Exception) {
				}

				if (f) {
					text.font = f;
					Vector4 offsets = (Vector4) myOffsets [i];
					// Size is scaled by z, so 24 with z 0.75 becomes 18. A font that fails to load
					// leaves the text unchanged.
					text.fontSize = (int) (text.fontSize * offsets.z);
					text.lineSpacing = offsets.w;
					returnValue = (Vector4) myOffsets [i];
				} else {
					returnValue = Vector4.zero;
				}
			}
		}
		return returnValue;
	}
}
