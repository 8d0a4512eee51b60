/*
 * Attaches a hand to what it touches through a HingeJoint2D, or strikes the body it hits when its
 * player isn't grabbing. The collision and trigger callbacks turn the joint on and pick a
 * randomized hold time. Update counts that time and, while the torso spins fast, may let go early
 * at random when the throw is aimed. After ReleaseGrip, a hand can't grab again until DisableTime
 * has passed. Start reads the hand's layer once to decide which player owns it, and fetches both
 * torso bodies from GameMaster.GM.
 */
using UnityEngine;

public class Grabber : MonoBehaviour {

    Transform tr;
    Rigidbody2D rb;

	/// <summary>
	/// Its enabled flag is the grab state; connectedBody and both anchors are rewritten on every
	/// grab.
	/// </summary>
	public HingeJoint2D GrabbingJoint;

	Collider2D LastConnectedCollider;

    /// <summary>
    /// Hold duration for the current grab, drawn per grab: 2.5 ± 0.25 s for a player contact, 0.6 ±
    /// 0.15 s for a Grabbable trigger.
    /// </summary>
    float GrabTime;
    float GrabTimeAverage = 2.5f;
    float GrabTimeAverageGrabbable = 0.6f;

    /// <summary>
    /// Cooldown after a release; grabbing needs TimeSinceDisabled to have reached this.
    /// </summary>
    float DisableTime = 0.2f;

    float TimeSinceDisabled;
    float TimeSinceGrabbed;

    float BounceForce = 45f;

    bool ThisGrabberIsOnP1;
    Rigidbody2D TorsoRBOfThisCharacter;
    Rigidbody2D TorsoRBOfOpponent;

    bool isGrabbingOpponent;

    /// <summary>
    /// Both vectors compared against this are normalized, so a dot above 0.75 means the velocity is
    /// within about 41 degrees of the aim direction.
    /// </summary>
    float ThrowingAimDotValue = 0.75f;

    /// <summary>
    /// Spin threshold, recomputed each frame from angVelForLettingGoMax. It drops by 20 for every
    /// second held, e.g. 460 after 2 s.
    /// </summary>
    float angVelForLettingGo = 500f;
    float angVelForLettingGoMax = 500f;

    CPUPlayer CPUPlayerScript;

    /// <summary>
    /// Caps the squared hand speed used as strike strength, and is also the speed threshold for a
    /// bonus message.
    /// </summary>
    float sqrMagnitudeCountLimit = 500f;

    
	// Use this for initialization
	void Start () {
		tr = transform;
		rb = GetComponent<Rigidbody2D> ();
        // Only used when a P2 body is struck in a one-player game.
        CPUPlayerScript = FindObjectOfType<CPUPlayer>();
        
		GrabbingJoint.enabled = false;

        // Any layer other than P1 is treated as player 2.
        if (gameObject.layer == LayerMask.NameToLayer("P1"))
        {
            ThisGrabberIsOnP1 = true;
            TorsoRBOfThisCharacter = GameMaster.GM.GetPlayer1TorsoRB();
            TorsoRBOfOpponent = GameMaster.GM.GetPlayer2TorsoRB();
        }
        else
        {
            TorsoRBOfThisCharacter = GameMaster.GM.GetPlayer2TorsoRB();
            TorsoRBOfOpponent = GameMaster.GM.GetPlayer1TorsoRB();
        }
	}



	void Update(){
        SemiRandomRelease();
	}

    public bool GetisGrabbingOpponent()
    {
        return isGrabbingOpponent;
    }

    /// <summary>
    /// Early-release rule, only active while the joint is on and the own torso spins faster than
    /// the decaying threshold. Holding a prop, it lets go of both hands when the torso moves toward
    /// the world origin or toward the opponent. Holding the opponent, it lets go of this hand only
    /// when the opponent moves outward from the origin.
    /// </summary>
    void SemiRandomRelease()
    {

        angVelForLettingGo = angVelForLettingGoMax - (TimeSinceGrabbed * 20f);

        if (Mathf.Abs(TorsoRBOfThisCharacter.angularVelocity) > angVelForLettingGo && GetGrabbingJointEnabled())
        {
            if (!isGrabbingOpponent)
            {
               
                // The negated torso position points from the torso toward the world origin.
                Vector2 thisCharToMidPointNormal = -(TorsoRBOfThisCharacter.transform.position).normalized;
                float thisCharToMidPointDotProduct = Vector2.Dot(TorsoRBOfThisCharacter.velocity.normalized, thisCharToMidPointNormal);

                if (thisCharToMidPointDotProduct > ThrowingAimDotValue)
                {
                    // A 5% chance in each frame the aim holds, so the release timing varies.
                    if (Random.Range(0f, 1f) > 0.95f)
                    {
                        // Goes through GameMaster so both hands of this player let go together,
                        // not just this one.
                        ReleaseBothGrabbers();
                    }

                }
                else
                {
                    // Not aimed at the origin, so the test is repeated with the direction from
                    // this torso to the opponent's torso.
                    Vector2 thisCharToMyOppNormal = (new Vector2(TorsoRBOfOpponent.transform.position.x, TorsoRBOfOpponent.transform.position.y) - new Vector2(TorsoRBOfThisCharacter.transform.position.x, TorsoRBOfThisCharacter.transform.position.y)).normalized;
                    float thisCharToMyOppDotProduct = Vector2.Dot(TorsoRBOfThisCharacter.velocity.normalized, thisCharToMyOppNormal);

                    if (thisCharToMyOppDotProduct > ThrowingAimDotValue)
                    {
                        if (Random.Range(0f, 1f) > 0.95f)
                        {
                            ReleaseBothGrabbers();
                        }

                    }
                }



            }
            else
            {
                // Unit vector from the origin out to the opponent, so a high dot means the
                // opponent is moving outward.
                Vector2 oppToMidPointNormal = (TorsoRBOfOpponent.transform.position - Vector3.zero).normalized;
                float oppToMidPointDotProduct = Vector2.Dot(TorsoRBOfOpponent.velocity.normalized, oppToMidPointNormal);

                if (oppToMidPointDotProduct > ThrowingAimDotValue)
                {
                    if (Random.Range(0f, 1f) > 0.95f)
                    {
                        ReleaseGrip();
                    }

                }
            }
        }


		// Once TimeSinceGrabbed reaches the GrabTime chosen at grab time, the hand lets go.
		if (GetGrabbingJointEnabled()) {
			if (TimeSinceGrabbed < GrabTime) {
				TimeSinceGrabbed += Time.deltaTime;
			} else {
				ReleaseGrip();
				LastConnectedCollider = new Collider2D ();
			}
		} else {
			// The timer stops growing at DisableTime, which is enough for the >= checks in both
			// grab paths to pass.
			if (TimeSinceDisabled < DisableTime) {
				TimeSinceDisabled += Time.deltaTime;
			} 
		}
	}

	/// <summary>
	/// Ignored once the level has ended; only bodies on the P1, P2 or Grabbable layers count. With
	/// the joint off and the cooldown over, touching the other player's layer grabs when GameMaster
	/// reports this side trying to grab. Every other contact that passes those checks is handled as
	/// a strike instead.
	/// </summary>
	void OnCollisionEnter2D(Collision2D coll) {

        if (!GameMaster.GM.GetLevelEnded())
        {
            if (coll.gameObject.layer == LayerMask.NameToLayer("P1") || coll.gameObject.layer == LayerMask.NameToLayer("P2") || coll.gameObject.layer == LayerMask.NameToLayer("Grabbable"))
            {
                if (GrabbingJoint.enabled == false && TimeSinceDisabled >= DisableTime)
                {

                    if ((GameMaster.GM.GetP1TryingToGrab() && coll.gameObject.layer == LayerMask.NameToLayer("P2")) || (GameMaster.GM.GetP2TryingToGrab() && coll.gameObject.layer == LayerMask.NameToLayer("P1")))
                    {
                        GrabTime = (GrabTimeAverage + Random.Range(-0.25f, 0.25f));
                        GrabbingJoint.enabled = true;
                        GrabbingJoint.connectedBody = coll.rigidbody;
                        Vector3 contactPoint = coll.contacts[0].point;
                        // The first contact point, in this hand's local space, becomes the pivot.
                        // The same local coordinates are copied into connectedAnchor.
                        GrabbingJoint.anchor = transform.InverseTransformPoint(contactPoint);
                        GrabbingJoint.connectedAnchor = GrabbingJoint.anchor;
                        LastConnectedCollider = coll.collider;
                        TimeSinceGrabbed = 0f;

                        // The grabbed body's KickOtherPlayer stays off while held; ReleaseGrip
                        // turns it back on.
                        if (coll.transform.GetComponent<KickOtherPlayer>())
                        {
                            coll.transform.GetComponent<KickOtherPlayer>().enabled = false;
                        }

                        // A balloon head gives the highest pitch, ahead of difficulty. Otherwise
                        // difficulty 0 gives 1.2, difficulty 2 gives 0.8, and anything else stays
                        // at 1. P2 reads GetDifficultyLevel and P1 reads GetP1DifficultyLevel.
                        float gruntPitch = 1f;

                        if (gameObject.layer == LayerMask.NameToLayer("P2"))
                        {
                            if (GameMaster.GM.P2HasBalloonHead())
                            {
                                gruntPitch = 1.6f;
                            }
                            else if (GameMaster.GM.GetDifficultyLevel() == 0)
                            {
                                gruntPitch = 1.2f;
                            }
                            else if (GameMaster.GM.GetDifficultyLevel() == 2)
                            {
                                gruntPitch = 0.8f;
                            }
                        }
                        else
                        {
                            if (GameMaster.GM.P1HasBalloonHead())
                            {
                                gruntPitch = 1.6f;
                            }
                            else if (GameMaster.GM.GetP1DifficultyLevel() == 0)
                            {
                                gruntPitch = 1.2f;
                            }
                            else if (GameMaster.GM.GetP1DifficultyLevel() == 2)
                            {
                                gruntPitch = 0.8f;
                            }
                        }

                        AudioController.AC.PlayGruntSound(gruntPitch);



                        AudioController.AC.PlayGrabSound();

                        if (coll.gameObject.layer == LayerMask.NameToLayer("P2") || coll.gameObject.layer == LayerMask.NameToLayer("P1"))
                        {
                            isGrabbingOpponent = true;
                        }
                        else
                        {
                            isGrabbingOpponent = false;
                        }
                    }
                    else
                    {
                        // Strike path: first the struck player's PlayerParent, found on the
                        // collider's parent, is made to drop both hands.
                        if (coll.transform.parent.GetComponent<PlayerParent>())
                        {
                            coll.transform.parent.GetComponent<PlayerParent>().ReleaseGrabBothHands();
                        }

                        // Force points from this hand to the struck body. Its size is the hand's
                        // squared speed, capped at 500, times the hand's x scale, plus 200
                        // straight up. Example: speed 30 gives 900, capped to 500; at scale 1 that
                        // is 500 along dir, plus (0, 200).
                        Vector3 dir = (coll.transform.position - tr.position).normalized;
                        float sqrMagnitude = rb.velocity.sqrMagnitude;

                        if (sqrMagnitude > sqrMagnitudeCountLimit)
                        {
                            sqrMagnitude = sqrMagnitudeCountLimit;
                        }

                        Vector2 hitForce = new Vector2(dir.x, dir.y) * sqrMagnitude * tr.localScale.x;
                        hitForce += new Vector2(0f, 200f);

                        // Only the computer-controlled side in a one-player game is scaled by
                        // difficulty.
                        if (!GameMaster.GM.GetIsTwoPlayerGame() && !ThisGrabberIsOnP1)
                        {
                            hitForce *= GameMaster.GM.GetDifficultyStrengthMultiplier();
                        }


                        if (ThisGrabberIsOnP1)
                        {
                            hitForce *= GameMaster.GM.GetStrikeForceMultiplierP1();
                        }
                        else
                        {
                            hitForce *= GameMaster.GM.GetStrikeForceMultiplierP2();
                        }


                        coll.gameObject.GetComponent<Rigidbody2D>().AddForce(hitForce);
                        // The int overload of Random.Range is used here, so the torque is a whole
                        // number from -500 to 499.
                        coll.gameObject.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-500, 500));

                        GameMaster.GM.ShakeCamera();
                        GameMaster.GM.FreezeFrame();
                        GameMaster.GM.PlaceStrikeParticles(coll.contacts[0].point);

                        AudioController.AC.PlayExplosionSound();
                        AudioController.AC.PlayPunchSound();


                        // Same pitch rules as the grab grunt, recomputed here; thisIsP2 tells the
                        // bonus message which side scored.
                        bool thisIsP2 = false;
                        float gruntPitchHard = 1f;

                        if (gameObject.layer == LayerMask.NameToLayer("P2"))
                        {
                            thisIsP2 = true;

                            if (GameMaster.GM.P2HasBalloonHead())
                            {
                                gruntPitchHard = 1.6f;
                            }
                            else if (GameMaster.GM.GetDifficultyLevel() == 0)
                            {
                                gruntPitchHard = 1.2f;
                            }
                            else if (GameMaster.GM.GetDifficultyLevel() == 2)
                            {
                                gruntPitchHard = 0.8f;
                            }
                        }
                        else
                        {
                            if (GameMaster.GM.P1HasBalloonHead())
                            {
                                gruntPitchHard = 1.6f;
                            }
                            else if (GameMaster.GM.GetP1DifficultyLevel() == 0)
                            {
                                gruntPitchHard = 1.2f;
                            }
                            else if (GameMaster.GM.GetP1DifficultyLevel() == 2)
                            {
                                gruntPitchHard = 0.8f;
                            }
                        }

                        AudioController.AC.PlayGruntSound(gruntPitchHard);



                        // A hard hit is a squared speed over 500, or over 450 on an object tagged
                        // Head. It shows floating strike text 90% of the time, at a random offset
                        // above the hand, and the celebration dialogue otherwise.
                        if (rb.velocity.sqrMagnitude > sqrMagnitudeCountLimit || (coll.gameObject.tag == "Head" && rb.velocity.sqrMagnitude > 450f))
                        {
                            if (Random.Range(0f, 1f) < 0.9f)
                            {
                                BonusMessageHandler.BMH.PlaceNewBonusMessage(GameMaster.GM.GetRandomStrikeString(), tr.position + new Vector3(Random.Range(-1.5f, 1.5f), Random.Range(1f, 4f), 0f), thisIsP2, false, 0.5f);
                            }
                            else
                            {
                                GameMaster.GM.ShowCelebrationDialogue(tr.position);

                            }

                            if (coll.gameObject.layer == LayerMask.NameToLayer("P2") && !GameMaster.GM.GetIsTwoPlayerGame())
                            {
                                CPUPlayerScript.IncreaseConfusion(0.3f);
                            }
                        }

                        // Called after every strike; the next strike reads this side's multiplier
                        // again.
                        if (ThisGrabberIsOnP1)
                        {
                            GameMaster.GM.IncreaseStrikeForceMultiplierP1();
                        }
                        else
                        {
                            GameMaster.GM.IncreaseStrikeForceMultiplierP2();
                        }
                    }
                }
            }
        }
	}

	/// <summary>
	/// Casts a 3D ray from the hand's position shifted by the joint anchor along the hand's forward
	/// axis. It returns the hit point, or the anchor itself as a position when nothing is hit.
	/// </summary>
	Vector3 GetTriggerPointOfContact()
	{
		RaycastHit hit;
		if(Physics.Raycast(this.transform.position + new Vector3(GrabbingJoint.anchor.x, GrabbingJoint.anchor.y, 0f), this.transform.forward, out hit))
		{
            return hit.point;
		}

		return new Vector3(GrabbingJoint.anchor.x, GrabbingJoint.anchor.y, 0f);
	}

	/// <summary>
	/// Grabbable triggers follow the grab rules without the grab-intent check, and use a much
	/// shorter hold time.
	/// </summary>
	void OnTriggerEnter2D(Collider2D coll)
	{
		if (coll.gameObject.layer == LayerMask.NameToLayer ("Grabbable")) {
			if (GrabbingJoint.enabled == false && TimeSinceDisabled >= DisableTime) {
                GrabTime = (GrabTimeAverageGrabbable + Random.Range(-0.15f, 0.15f));
                GrabbingJoint.enabled = true;
				GrabbingJoint.connectedBody = coll.transform.GetComponent<Rigidbody2D>();
				// Round-trips the current anchor through world space, so the hand holds at its
				// existing anchor and not at a contact point.
				Vector3 contactPoint = transform.TransformPoint(new Vector3(GrabbingJoint.anchor.x, GrabbingJoint.anchor.y, 0f));
				GrabbingJoint.anchor = transform.InverseTransformPoint(contactPoint);
				GrabbingJoint.connectedAnchor = GrabbingJoint.anchor;
				LastConnectedCollider = coll;
				TimeSinceGrabbed = 0f;
				// A prop is held, so SemiRandomRelease applies the throwing rule.
				isGrabbingOpponent = false;
				AudioController.AC.PlayGrabSound();

				// Picking up a Bat also gives it an upward push.
				if (coll.GetComponent<Bat> ()) {
					coll.GetComponent<Bat>().AddUpwardsForce();
				}
			}
		}
	}

    /// <summary>
    /// Routes through GameMaster so every hand of the owning player is released, not only this one.
    /// </summary>
    void ReleaseBothGrabbers()
    {
        if (ThisGrabberIsOnP1)
        {
            GameMaster.GM.ReleaseGrabP1();
        }
        else
        {
            GameMaster.GM.ReleaseGrabP2();
        }
       
    }

	public void ReleaseGrip()
	{
		// connectedBody is checked first because it stays set after a release and may be null
		// before the first grab.
		if (GrabbingJoint.connectedBody && GrabbingJoint.connectedBody.GetComponent<KickOtherPlayer> ()) {
			GrabbingJoint.connectedBody.GetComponent<KickOtherPlayer> ().enabled = true;
		}

		GrabbingJoint.enabled = false;
		// Starts the cooldown that blocks the next grab until DisableTime has passed.
		TimeSinceDisabled = 0f;
	}

	public bool GetGrabbingJointEnabled()
	{
		return GrabbingJoint.enabled;
	}



}
