/*
 * Each time this object is enabled, shows GameManager's how-to-play panel and sets the shared
 * flag.
 */
using UnityEngine;

public class HowToPlay : MonoBehaviour {

	void OnEnable()
	{
		GameManager.instance.HowToPlayPanel.SetActive (true);
		GameManager.HowToPlayPanelFlg = true;
	}
}
