/*
 * Trigger zone that ends the round when a player body enters it. The first P1 or P2 object to
 * enter reports a loss to GameMaster, is slowed, moves the particle systems to its entry point,
 * plays them, and fires three sounds. After that, further player entries are only slowed, and
 * TumbleDome objects are slowed on every entry.
 */
using UnityEngine;

public class EndLevelOnCollision : MonoBehaviour {

    public ParticleSystem[] ParticlesOnCollision;

    private Transform tr;
	private bool CollisionDetected = false;

	// Use this for initialization
	void Start ()
    {
        tr = transform;
        // Emission is switched off at start so particles appear only once a player falls in.
        for (int i = 0; i < ParticlesOnCollision.Length; i++)
        {
            ParticlesOnCollision[i].Stop();
            ParticlesOnCollision[i].enableEmission = false;
        }
	}

	private float VelocityMultiplierInLava = 0.05f;
    private void OnTriggerEnter2D(Collider2D coll)
    {
		// This is checked before the flag is set below, so the first player to enter is not slowed
		// twice in one call.
		if (CollisionDetected)
		{
			if (coll.gameObject.layer == LayerMask.NameToLayer("P1") ||
				coll.gameObject.layer == LayerMask.NameToLayer("P2"))
			{
				if (coll.GetComponent<Rigidbody2D>())
				{
					// A body entering at 10 units per second leaves this call at 0.5; the cut is
					// applied once per entry, not continuously.
					coll.GetComponent<Rigidbody2D>().velocity *= VelocityMultiplierInLava;
				}
			}
		}
		if (!CollisionDetected)
		{
	        // If a player comes in the trigger collider they have died.
	        if (coll.gameObject.layer == LayerMask.NameToLayer("P1") ||
				coll.gameObject.layer == LayerMask.NameToLayer("P2"))
	        {
				if (coll.gameObject.layer == LayerMask.NameToLayer("P1"))
				{
					GameMaster.GM.GameLostByPlayerOne();
					if (coll.GetComponent<Rigidbody2D>())
					{
						coll.GetComponent<Rigidbody2D>().velocity *= VelocityMultiplierInLava;
					}

					for (int i = 0; i < ParticlesOnCollision.Length; i++)
					{
						// Particles are placed at the player's x and the trigger's own y, with z
						// forced to 0.
						ParticlesOnCollision[i].transform.position = new Vector3(coll.transform.position.x, tr.position.y, 0);
						ParticlesOnCollision[i].Play();
						ParticlesOnCollision[i].enableEmission = true;
					}
				}
				if (coll.gameObject.layer == LayerMask.NameToLayer("P2"))
				{
					GameMaster.GM.GameLostByPlayerTwo();
					if (coll.GetComponent<Rigidbody2D>())
					{
						coll.GetComponent<Rigidbody2D>().velocity *= VelocityMultiplierInLava;
					}

					for (int i = 0; i < ParticlesOnCollision.Length; i++)
					{
						ParticlesOnCollision[i].transform.position = new Vector3(coll.transform.position.x, tr.position.y, 0);
						ParticlesOnCollision[i].Play();
						ParticlesOnCollision[i].enableEmission = true;
					}
				}
				AudioController.AC.PlayBurnSound();
				AudioController.AC.PlayExplosionSound();
				AudioController.AC.PlaySplashSound();
				// Setting this after both layer checks means only one loss is reported, even if
				// the other player enters later.
				CollisionDetected = true;
			}
		}

		if (coll.gameObject.layer == LayerMask.NameToLayer("TumbleDome"))
		{
			if (coll.GetComponent<Rigidbody2D>())
			{
				coll.GetComponent<Rigidbody2D>().velocity *= VelocityMultiplierInLava;
			}
		}
    }
}
