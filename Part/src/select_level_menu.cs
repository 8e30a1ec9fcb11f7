/*
 * Holds menu object references and load-timing values; defines no methods.
 */
using UnityEngine;

[System.Serializable]
public class select_level_menu : MonoBehaviour
{
	public GameObject loadingScreen;
	public GameObject startButton;
	float lastLoad = 0;
	float timeBetweenLoads = 0.5f;
}
