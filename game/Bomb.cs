/*
 * Hitting an Enemy destroys it, adds 100 to the score and removes one enemy; any collision removes
 * the bomb.
 */
using UnityEngine;

public class Bomb : MonoBehaviour {

	void OnCollisionEnter (Collision collision) {
		if (collision.gameObject.tag == "Enemy") {
			Destroy (collision.gameObject);
			ScoreManager.instance.score += 100;
			ScoreManager.instance.enemies--;
		}
		gameObject.SetActive (false);
		Destroy (gameObject);
	}
}
