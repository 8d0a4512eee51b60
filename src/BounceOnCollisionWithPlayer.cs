/*
 * Pushes any P1 or P2 layer object that collides with this one directly away from it with force
 * BounceForce, applied to the other object's Rigidbody2D.
 */
using UnityEngine;

public class BounceOnCollisionWithPlayer : MonoBehaviour {

	private Transform tr;
	public float BounceForce;
	
	// Use this for initialization
	void Start () {
		tr = transform;
	}

	void OnCollisionEnter2D(Collision2D coll) {
		if (coll.gameObject.layer == LayerMask.NameToLayer("P1") || coll.gameObject.layer == LayerMask.NameToLayer("P2")) {
			Vector3 dir = (coll.transform.position - tr.position).normalized;
			coll.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(dir.x, dir.y) * BounceForce);
		}
	}
}
