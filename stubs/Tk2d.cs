// Stand-in for 2D Toolkit's UI (tk2dUIItem, tk2dUIToggleButton): the members that the game calls.
using UnityEngine;

public class tk2dUIItem : MonoBehaviour { }

public class tk2dUIToggleButton : MonoBehaviour {
	public bool IsOn;
}
