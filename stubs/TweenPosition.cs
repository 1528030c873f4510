// Stand-in for NGUI's TweenPosition: a small working replacement that moves its transform from `from` to `to`
// over `duration` seconds, frame by frame.
using System;
using UnityEngine;

public class TweenPosition : MonoBehaviour {
	public Vector3 from, to;
	public float duration = 1;
	float started = -1;

	public void ResetToBeginning () {
		transform.localPosition = from;
	}

	public void PlayForward () {
		started = Time.time;
		Console.WriteLine ("tween " + gameObject.name + ": " + from + " -> " + to);
	}

	void Update () {
		if (started < 0) return;
		float f = Mathf.Clamp ((Time.time - started) / duration, 0, 1);
		transform.localPosition = from + (to - from) * f;
		if (f >= 1) started = -1;
	}
}
