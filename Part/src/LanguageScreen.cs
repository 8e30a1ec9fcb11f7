/*
 * Offers a route to the language screen, level 22. On wake it loads the current language's flag
 * into a static, and when hasLanguageScreen is set and no language is selected yet, it goes
 * straight to level 22. On level 0 only, OnGUI draws a button that loads that level, showing the
 * flag if one loaded and the language name otherwise.
 */
using System;
using System.Linq;
using System.Security;
using UnityEngine;

[System.Serializable]
public class LanguageScreen : MonoBehaviour
{

        public bool hasLanguageScreen = false;
        public static Texture flag;
        private Vector2 aspect;

        public void Awake()
        {
        try { 
            flag = (Texture) Resources.Load("Languages/Assets/"+Language.CurrentLanguage()+"/Flag"); 
	  } catch (Exception) {
	  }

            aspect = new Vector2(Screen.width /1024f,Screen.height /768f);
            if (hasLanguageScreen && !Language.Selected)
                {
                    Application.LoadLevel(22);
                    return;
                }
            }


        public void Update()
	     {
	     }
        public void OnGUI()
        {
	  if (Application.loadedLevel !=0)
                    return;
	      // The fallback button is a 50 px square in the bottom-right corner, scaled by the larger
	      // ratio to 1024x768.
	      if (!flag)
	          if (GUI.Button(new Rect( Screen.width - 50*Mathf.Max(aspect.x,aspect.y),
	                                      Screen.height- 50*Mathf.Max(aspect.x,aspect.y),
	                                      50*Mathf.Max(aspect.x,aspect.y),
	                                      50*Mathf.Max(aspect.x,aspect.y)
	                    ), Language.CurrentLanguage().ToString()))
	            Application.LoadLevel(22);

	      if(flag && GUI.Button(new Rect(910*aspect.x,395*aspect.y,Mathf.Max(aspect.x,aspect.y)*flag.width/4,Mathf.Max(aspect.x,aspect.y)*flag.height/4), flag))
                           Application.LoadLevel(22);
	     }

}
