/*
 * Handles what happens when this limb hits a body part on the opposing player's layer. It pushes
 * that part away with a force scaled by this limb's own speed and adds a random spin. It also
 * plays sounds and particles, may show a bonus message, and raises this side's strike multiplier.
 * Global effects go through the GameMaster.GM, AudioController.AC and BonusMessageHandler.BMH
 * singletons, so they must exist before any collision. A per-limb cooldown stops the same limb
 * from kicking again within half a second.
 */
using UnityEngine;

public class KickOtherPlayer : MonoBehaviour {

    //variables
    private Transform tr;
    private Rigidbody2D rb;
    private float BounceForce = 55f;
    private bool IsP1;
	/// <summary>
	/// Cooldown in seconds, checked against TimeSinceLastKick, which stores the Time.time of this
	/// limb's last kick.
	/// </summary>
	private float TimeBetweenKicks = 0.5f;
	private float TimeSinceLastKick;
    private CPUPlayer CPUPlayerScript;
    /// <summary>
    /// Cap on this limb's squared speed used in the kick force; 500 matches a speed of about 22.4.
    /// </summary>
    private float sqrMagnitudeCountLimit = 500f;

    //common start method
    void Start () {
        tr = transform;
        rb = GetComponent<Rigidbody2D>();
        // Looked up once and used only when a strong strike lands on a P2 body in a single-player
        // game.
        CPUPlayerScript = FindObjectOfType<CPUPlayer>();

        // Any layer other than P1 is treated as the P2 side.
        if(gameObject.layer == LayerMask.NameToLayer("P1"))
        {
            IsP1 = true;
        }else
        {
            IsP1 = false;
        }
    }

    //custom methods
    private void OnCollisionEnter2D(Collision2D coll)
    {
        if(!GameMaster.GM.GetLevelEnded())
        {
            // && binds tighter than ||, so this reads (other is P1 and this is not) or (other is
            // P2 and this is): only opposite-side hits count.
            if(coll.gameObject.layer == LayerMask.NameToLayer("P1") && !IsP1 || coll.gameObject.layer == LayerMask.NameToLayer("P2") && IsP1)
            {
                // Needs a relative speed above 15 and more than 0.5 s since this limb's last kick;
                // since TimeSinceLastKick starts at 0, no kick can land in the first half second.
                if(coll.relativeVelocity.magnitude > 15 && TimeSinceLastKick+TimeBetweenKicks < Time.time)
                {
                    // Hands carrying a Grabber are ignored, and any other hit part must have a
                    // parent transform, or the next line throws.
                    if (coll.transform.GetComponent<Grabber>() == false)
                    {
                        // The struck player lets go with both hands before being pushed.
                        if (coll.transform.parent.GetComponent<PlayerParent>())
                        {
                            coll.transform.parent.GetComponent<PlayerParent>().ReleaseGrabBothHands();
                        }

                        Vector3 GoodDirection = (coll.transform.position - tr.position).normalized;

                        // The squared speed is clamped to sqrMagnitudeCountLimit, so very fast
                        // limbs don't add more force.
                        float SqrMagnitude = 0;
                        if(rb.velocity.sqrMagnitude > sqrMagnitudeCountLimit)
                        {
                            SqrMagnitude = sqrMagnitudeCountLimit;
                        }else
                        {
                            SqrMagnitude = rb.velocity.sqrMagnitude;
                        }

                        // Example: direction (1,0), squared speed 400 and localScale.x 1 give
                        // (400,0), and the next line makes it (400,200); a negative localScale.x
                        // flips the push but not the upward 200.
                        Vector2 force = new Vector2(GoodDirection.x, GoodDirection.y) * SqrMagnitude * tr.localScale.x;
                        force = force + new Vector2(0, 200);
                        
                        // Only the CPU side in a single-player game gets the difficulty
                        // multiplier.
                        if(!GameMaster.GM.GetIsTwoPlayerGame() && !IsP1)
                        {
                            force *= GameMaster.GM.GetDifficultyStrengthMultiplier();
                        }

                        if (IsP1)
                        {
                            force *= GameMaster.GM.GetStrikeForceMultiplierP1();
                        }
                        else
                        {
                            force *= GameMaster.GM.GetStrikeForceMultiplierP2();
                        }

                        // Head hits are 1.5 times stronger and also trigger camera shake and a
                        // freeze frame.
                        if (coll.gameObject.tag == "Head") {
                            force *= 1.5f; 

                            GameMaster.GM.ShakeCamera();
                            GameMaster.GM.FreezeFrame();
                        }

                        coll.gameObject.GetComponent<Rigidbody2D>().AddForce(force);
                        // Uses the int overload of Random.Range, so the torque is a whole number
                        // from -500 to 499.
                        coll.gameObject.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-500, 500));
                        TimeSinceLastKick = Time.time;

                        AudioController.AC.PlayExplosionSound();
                        AudioController.AC.PlayPunchSound();
                        GameMaster.GM.PlaceStrikeParticles(coll.contacts[0].point);
                        
                        bool ThisIsP2 = false;
                        if(gameObject.layer == LayerMask.NameToLayer("P2"))
                        {
                            ThisIsP2 = true;
                        }
                        
                        // && binds before ||: a strike counts as big when the squared speed is
                        // above 500, or when it is a head hit above 450.
                        if(rb.velocity.sqrMagnitude > sqrMagnitudeCountLimit || coll.gameObject.tag == "Head" && rb.velocity.sqrMagnitude > 450)
                        {
                            // A big strike shows a random strike text 90% of the time, near this
                            // limb; otherwise it shows the celebration dialogue.
                            if(Random.Range(0f,1f) < 0.9f)
                            {
                                BonusMessageHandler.BMH.PlaceNewBonusMessage(GameMaster.GM.GetRandomStrikeString(), tr.position + new Vector3(Random.Range(-1.5f, 1.5f), Random.Range(1f, 4f), 0), ThisIsP2, false, 0.5f);
                            }else
                            {
                                GameMaster.GM.ShowCelebrationDialogue(tr.position);
                            }
                            // CPU confusion only rises when a P2 body is struck in a single-player
                            // game.
                            if(coll.gameObject.layer == LayerMask.NameToLayer("P2"))
                            {                                
                                if (!GameMaster.GM.GetIsTwoPlayerGame())
                                {
                                    CPUPlayerScript.IncreaseConfusion(0.3f);
                                }
                            }
                        }

                        // Every kick that gets this far calls this side's multiplier increase,
                        // whether it was big or not.
                        if(IsP1)
                        {
                            GameMaster.GM.IncreaseStrikeForceMultiplierP1();
                        }else
                        {
                            GameMaster.GM.IncreaseStrikeForceMultiplierP2();
                        }
                    }
                }
            }
        }
    }
}
