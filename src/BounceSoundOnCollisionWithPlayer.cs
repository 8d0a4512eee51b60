/*
 * Plays the bounce sound when a P1 or P2 object hits this one, at most once per 0.1 s.
 * TimeSinceLastSound holds the time of the last sound and starts at the Start time.
 */
using UnityEngine;

public class BounceSoundOnCollisionWithPlayer : MonoBehaviour {

	private float TimeSinceLastSound;
	private float TimeBetweenSounds = 0.1f;

	// Use this for initialization
	void Start () {
		TimeSinceLastSound = Time.time;
	}

	void OnCollisionEnter2D(Collision2D coll) {
		if (TimeSinceLastSound + TimeBetweenSounds < Time.time) {
			if (coll.gameObject.layer == LayerMask.NameToLayer("P1") || coll.gameObject.layer == LayerMask.NameToLayer("P2")) {
				AudioController.AC.PlayBounceSound();
				TimeSinceLastSound = Time.time;
			}
		}
	}
}
