using UnityEngine;

[System.Serializable]
public class Motorcycle_ControllerJS : MonoBehaviour
{
	public static bool crashed = false;
	public static float yourTime = 0;
	public static GUIText displayTotalTime;
	
	public bool doControl = true;
	
	public void Start ()
	{
		// a level starts uncrashed, at time 0, with the rider in control
		crashed = false;
		yourTime = 0;
		doControl = true;
	}
	
	public void Update ()
	{
		// control ends on a crash or at the finish, and the time stops with it
		if (crashed || BodyTriggerJS.finish)
			doControl = false;
		if (doControl)
		{
			yourTime += Time.deltaTime;
			if (TimeText.text)
				TimeText.text.text = yourTime.ToString("00.00", System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
