/*
 * Pushes a colliding P1 or P2 object that has a rigidbody away from this one, with force scaled by
 * impact speed: relativeVelocity magnitude times 50, so a hit at 4 units/s gives 200.
 */
using UnityEngine;

public class BouncePlayers : MonoBehaviour {

	private Transform tr;
	private float upForce = 50;

	// Use this for initialization
	void Start () {
		tr = transform;
	}

	void OnCollisionEnter2D(Collision2D coll) {
		if (coll.gameObject.layer == LayerMask.NameToLayer("P1") || coll.gameObject.layer == LayerMask.NameToLayer("P2")) {
			if (coll.rigidbody) {
				Vector3 dir = (coll.transform.position - tr.position).normalized;
				Vector2 bounceForce = new Vector2(dir.x, dir.y) * coll.relativeVelocity.magnitude * upForce;
				coll.rigidbody.AddForce(bounceForce);
			}	
		}
	}
}
