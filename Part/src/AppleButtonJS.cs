/*
 * Draws two borderless image buttons whose textures come from a per-language resource folder.
 * Clicking one opens its store URL, and a non-empty per-instance override replaces the shared
 * static one. Update lays the pair out every frame from screen-relative settings, stacked or side
 * by side and optionally centred, and stores the pixel positions that OnGUI draws at. Level loads
 * switch visibility through showButtons, and the static myMobileButtons marks the one non-local
 * instance allowed to draw.
 */
using System;
using System.Security;
using UnityEngine;

[System.Serializable]
public class AppleButtonJS : MonoBehaviour
{
    public bool btnEnabled = true;
    
        public bool joint = true;
        public bool centreHorizontal = false;
        public bool centreVertical = false;
        
        protected Texture textureApple;
        protected Texture textureAndroid;

        public float xRel = 0;
        public float yRel = 0;
        public bool vertical = true;
        public float spacingRel = 0.01f;

        /// <summary>
        /// When above zero, Update overwrites scale each frame from the leading texture and this
        /// value.
        /// </summary>
        public float size = 0;
        public float scale = 1;

        public bool appleFirst = true;

        public float xApple;
        public float yApple;
        public float xAndroid;
        public float yAndroid;

        public bool local  = false;

        public string androidURLOverride = String.Empty;
        public string appleURLOverride = String.Empty;

        public static string androidURL     = "https://play.google.com/store/apps/details?id=com.example.DirtBike3DStuntCity";
        public static string appleURL       = "https://itunes.apple.com/us/app/dirt-bike-3d-stunt-city/id000000000?ls=1&mt=8";

        public static GameObject myMobileButtons;

        public void Start ()
        {
          btnEnabled=false;
	  if (myMobileButtons && !local)
	    DestroyImmediate(myMobileButtons);

	  if (!btnEnabled)
            return;

	  // Any exception from loading or casting is swallowed, leaving the texture field as it was.
	  try { textureApple   = (Texture) Resources.Load("Languages/Assets/"+Language.CurrentLanguage()+"/apple");
	  } catch (Exception) {
	  }
	  try { textureAndroid = (Texture) Resources.Load("Languages/Assets/"+Language.CurrentLanguage()+"/android"); 
	  } catch (Exception) {
	  }

          if (!local)
          {
              // persist
              DontDestroyOnLoad(this);
	      myMobileButtons = gameObject;
          }
	}
        
	public void OnLevelWasLoaded( int level )
	{
	    // Buttons are shown only after level 0 or 21 loads; any other level hides them.
	    switch (level) {
	    case 0:
	        showButtons(true);
	        break;
	    case 21:
	        showButtons(true);
	        break;
	    default:
	        showButtons(false);
	        break;
	    }
	}
  
        public void Update()
        {
	  if (!btnEnabled)
	    return;

	  // Vertical layout example: a leading texture 200 px tall with size 100 gives scale 2.
	  if (size>0)
	    scale = !vertical ? (appleFirst ? textureApple : textureAndroid).width / size : (appleFirst ? textureApple : textureAndroid).height  / size;


	  if (joint)
	  {
	    if (appleFirst)
	  {
	    xApple   = xRel*Screen.width;
	    yApple   = yRel*Screen.height;
	    // Side by side, the second button starts after the first's scaled width plus a gap of
	    // spacingRel times screen height, and its y shifts so both bottoms line up; stacked, it
	    // sits below the first by that gap. Example: 1000x800 screen, xRel 0.1, apple 100 px wide
	    // at scale 1, spacingRel 0.01 gives apple x 100 and android x 208.
	    xAndroid = !vertical ? xRel*Screen.width + textureApple.width*scale + spacingRel*Screen.height : xRel*Screen.width;
            yAndroid = !vertical ? yRel*Screen.height + (textureApple.height*scale - textureAndroid.height*scale) : yRel*Screen.height + textureApple.height*scale + spacingRel*Screen.height;
	  } else
	  {
	    xAndroid = xRel*Screen.width;
	    yAndroid = yRel*Screen.height;
	    xApple   = !vertical ? xRel*Screen.width + textureAndroid.width*scale+ spacingRel*Screen.height : xRel*Screen.width;
	    // With Android first and side by side, both buttons share the top edge instead.
	    yApple   = !vertical ? yRel*Screen.height : textureAndroid.height*scale + yRel*Screen.height+ spacingRel*Screen.height;
	  }
          // Centring runs only in joint mode and overrides the positions above. Stacked buttons
          // are each centred on their own width. Side-by-side buttons flank the middle with a gap
          // of spacingRel times screen width: on a 1000 px screen with 0.01, the first ends at 495
          // and the second starts at 505.
          if (centreHorizontal)
             if (vertical)
             {
                 xApple = (Screen.width - textureApple.width*scale)/2;
                 xAndroid = (Screen.width - textureAndroid.width*scale)/2;
             } else if (appleFirst)
             {
                  xApple = Screen.width*(0.5f*(1-spacingRel))-textureApple.width*scale;
                  xAndroid = Screen.width*(0.5f*(1+spacingRel));
                 
             } else
             {
                  xAndroid = Screen.width*(0.5f*(1-spacingRel))-textureAndroid.width*scale;
                  xApple = Screen.width*(0.5f*(1+spacingRel));  
             }
             // Runs independently of centreHorizontal and mirrors it on the other axis: side by
             // side, each button is centred on its own height, while stacked buttons are split
             // around the middle.
             if (centreVertical)
                if (!vertical)
             {
                 yApple =(Screen.height-textureApple.height*scale)*0.5f;
                 yAndroid = (Screen.height-textureAndroid.height*scale)*0.5f;
             } else if (appleFirst) 
             {
                   yApple = (Screen.height*(0.5f*(1-spacingRel))-textureApple.height*scale);
                   yAndroid = (Screen.height*(0.5f*(1+spacingRel)));
                   
             } else 
             {
                   yAndroid = (Screen.height*(0.5f*(1-spacingRel))-textureAndroid.height*scale);
                 yApple = (Screen.height*(0.5f*(1+spacingRel)));
             }  
	  }
        }
        
        public void showButtons(bool yes ) {
            btnEnabled = yes;
        }


        public void OnGUI()
        {
	  // && binds tighter than ||, so a disabled instance never draws and a non-local one draws
	  // only while it is myMobileButtons; levels above 21 hide both buttons.
	  if (Application.loadedLevel >21 || (!local && myMobileButtons != gameObject || !btnEnabled))
	    return;
	  if(GUI.Button(new Rect(xApple, yApple, textureApple.width*scale, textureApple.height*scale), textureApple,GUIStyle.none))
              Application.OpenURL(string.IsNullOrEmpty(appleURLOverride) ? appleURL : appleURLOverride);

	  if(GUI.Button(new Rect(xAndroid, yAndroid, textureAndroid.width*scale,textureAndroid.height*scale), textureAndroid,GUIStyle.none))
              Application.OpenURL(string.IsNullOrEmpty(androidURLOverride) ? androidURL : androidURLOverride);
	}
}
