using UnityEngine;

[System.Serializable]
public class BodyTriggerJS : MonoBehaviour
{
	public static bool finish = false;
	
	public void Start ()
	{
		finish = false;
	}
	
	// the rider's body touching the finish ends the level; touching anything else is a crash
	public void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.tag == "Finish")
			finish = true;
		else
			Motorcycle_ControllerJS.crashed = true;
	}
}
