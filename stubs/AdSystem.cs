// Stand-in for the ad system on the IAS object: it shows no ads, it only logs that a level ended.
using UnityEngine;

public class AdSystem : MonoBehaviour
{
	public void OnLevelEnded() { Debug.Log("Ads: OnLevelEnded"); }
}
