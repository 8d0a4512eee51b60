/*
 * Pushes a Rigidbody2D at random timed intervals while it is left of a point 20 units past the
 * camera's right edge, mirrors its sprite to face its horizontal motion, and can be switched to a
 * constant upward push.
 */
using UnityEngine;

public class Bat : MonoBehaviour {

	private Rigidbody2D rb;
	private float AddedForce = 1500f;
	public float TimeBetweenAddedForce = 0.25f;
	private float TimeSinceLastAddedForce;
	private Camera MainCam;
	private Transform Tr;
	private bool UpwardsForceIsAdded;

	// Use this for initialization
	void Start () {
		Tr = transform;
		MainCam = Camera.main;
		rb = GetComponent<Rigidbody2D> ();
		// Adds a random amount in [-0.2T, T], so the default 0.25 becomes 0.2 to 0.5 seconds.
		TimeBetweenAddedForce += Random.Range (TimeBetweenAddedForce * -0.2f, TimeBetweenAddedForce);
		if (Random.Range (0, 2) == 1) {
			AddedForce *= -1f;
		}
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 edgeOfScreen = MainCam.ScreenToWorldPoint (new Vector3 (MainCam.pixelWidth, 0f, 0f));
		if (Tr.position.x < edgeOfScreen.x + 20f) {
			if (TimeSinceLastAddedForce < TimeBetweenAddedForce) {
				TimeSinceLastAddedForce += Time.deltaTime;
			} 
			else {
				TimeSinceLastAddedForce = 0f;
				if (Random.Range (0, 2) == 1) {
					AddedForce *= -1f;
				}
				// Both components are 0 to 1, so a positive force pushes up and right and a
				// negative one down and left; strength varies ±20%, e.g. 1200 to 1800 for 1500.
				Vector2 dir = new Vector2 (Random.Range (0f, 1f), Random.Range (0f, 1f));
				rb.AddForce (dir * (AddedForce + Random.Range (AddedForce * -0.2f, AddedForce * 0.2f)));
			}
		}
		if (rb.velocity.x > 0f) {
			// An x scale of -10 mirrors the sprite while moving right.
			Tr.localScale = new Vector3 (-10f, 10f, 1f);
		}
		else {
			Tr.localScale = new Vector3 (10f, 10f, 1f);
		}
		if (UpwardsForceIsAdded) {
			// Applied every frame once AddUpwardsForce is called; nothing here turns it off.
			rb.AddForce(new Vector2(0f, Random.Range(200f, 300f)));
		}
	}

	public void AddUpwardsForce(){
		UpwardsForceIsAdded = true;
	}
}
