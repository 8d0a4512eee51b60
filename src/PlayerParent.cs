/*
 * Holds a player's two hand Grabbers and releases both, or one chosen at random; KickOtherPlayer
 * calls the two-hand release when a body part is kicked.
 */
using UnityEngine;

public class PlayerParent : MonoBehaviour {

    //variables
    public Grabber GrabberLeftHand;
    public Grabber GrabberRightHand;

    //custom methods
    public void ReleaseGrabBothHands(){
        GrabberLeftHand.ReleaseGrip();
        GrabberRightHand.ReleaseGrip();
    }

    public void ReleaseGrabRandomHand(){
        // A float roll from 0 to 100 compared with 50 gives each hand about a half chance.
        if(Random.Range(0f,100f) > 50){
            GrabberLeftHand.ReleaseGrip();
        }else{
            GrabberRightHand.ReleaseGrip();
        }
    }
}
