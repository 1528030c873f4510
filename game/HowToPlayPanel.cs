/*
 * The close button hides this object's parent and clears GameManager's how-to-play flag; Start and
 * Update do nothing.
 */
using UnityEngine;

public class HowToPlayPanel : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void HowToPlayCloseButton()
	{
		gameObject.transform.parent.gameObject.SetActive (false);
		GameManager.HowToPlayPanelFlg = false;
	}
}
