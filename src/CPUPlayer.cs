using UnityEngine;

/// <summary>
/// The computer opponent. In a one-player game it drives player 2 through GameMaster at every
/// physics step of a running round: toward player 1, or back toward the centre near a cliff, and
/// the wrong way by chance while confused.
/// </summary>
public class CPUPlayer : MonoBehaviour {

    //variables
    private float CliffPosFromCenter = 10f;
    private float CliffMargin = 2f;
    private float Confusion;
    private float MaxConfusion = 1f;
    private float ConfusionWearOffPerSecond = 1f;
    private int Direction; // -1 left, 1 right, 0 not moving yet

    //common methods
    void FixedUpdate () {
        GameMaster GM = GameMaster.GM;
        if (!GM.GetIsTwoPlayerGame() && GM.GetLevelStarted() && !GM.GetLevelEnded() && !GM.GetIsPaused()) {
            Confusion = Mathf.Max(Confusion - ConfusionWearOffPerSecond * Time.deltaTime, 0f);

            float OwnX = GM.GetPlayer2TorsoRB().transform.position.x;
            int NewDirection;
            // Near a cliff it heads back toward the centre, otherwise toward player 1.
            if (Mathf.Abs(OwnX) > CliffPosFromCenter - CliffMargin) {
                NewDirection = OwnX > 0f ? -1 : 1;
            } else {
                NewDirection = GM.GetPlayer1TorsoRB().transform.position.x < OwnX ? -1 : 1;
            }

            // The more confused, the likelier it goes the wrong way.
            if (Random.Range(0f, 1f) < Confusion) {
                NewDirection *= -1;
            }

            if (NewDirection != Direction) {
                if (NewDirection < 0) {
                    GM.StartMovingLeftP2();
                } else {
                    GM.StartMovingRightP2();
                }
                Direction = NewDirection;
            }

            if (Direction < 0) {
                GM.AIMoveLeft(false);
            } else {
                GM.AIMoveRight(false);
            }
        }
    }

    //custom methods
    public void SetCliffPositions(float cliffPosFromCenter){
        CliffPosFromCenter = cliffPosFromCenter;
    }
    public void IncreaseConfusion(float amount){
        Confusion = Mathf.Min(Confusion + amount, MaxConfusion);
    }
}
