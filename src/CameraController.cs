/*
 * Keeps a tk2d camera framed on the midpoint between two player objects, moving and zooming it on
 * every FixedUpdate. In normal play the camera aims at the midpoint, is clamped between two limit
 * objects, and zooms according to the players' distance. After StartEndOfLevelZoom it chases one
 * character and zooms past the normal range instead. The smoothed follow position is kept for
 * GetSupposedToBeCamPosition, which CameraShake uses as the point it jitters around.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	public GameObject P1Object;                
    public GameObject P2Object;
    private GameObject EndZoomTarget;
    public tk2dCamera CamScript;
    public GameObject CameraLimitUpRight;
    public GameObject CameraLimitDownLeft;

    public float dampTime = 0.5f;              // Approximately the time it will take to reach the target. A smaller value will reach the target faster.

    /// <summary>
    /// Carries SmoothDamp's velocity between frames; both branches of FollowMovement reuse it, so
    /// switching to the end-of-level chase keeps the current momentum.
    /// </summary>
    private Vector3 velocity = Vector3.zero;
    private Vector3 CamFollowOffset = new Vector3(0f, 0f, 0f);    // Offset added to the point that the camera will be following.

    private float MinZoomFactor = 0.8f;
    private float MaxZoomFactor = 1f;
    private float ZoomDampTime = 0.5f;
    private float ZoomVelocity = .01f;
    private float ZoomFactorOnLevelStart = 0.85f;

    private bool LevelEndingZoomActivated = false;
    private float LevelEndTargetZoomFactor = 1.35f;
    private float LevelEndZoomVelocity = .1f;
    private GameObject LevelEndZoomTarget;

    public Camera Cam;

    /// <summary>
    /// Last smoothed follow position before any shake; only the normal follow branch updates it.
    /// </summary>
    private Vector3 SupposedToBeCamPosition;

    // Use this for initialization
    private void Start ()
    {
        SetStartVars();
    }

    private void FixedUpdate()
    {
        FollowMovement();
    }

    public void StartEndOfLevelZoom(GameObject characterToZoomToInTheEnd)
    {
        // Nothing in this class clears the flag, so the end-of-level branch stays active from here
        // on.
        LevelEndingZoomActivated = true;
        LevelEndZoomTarget = characterToZoomToInTheEnd;
    }
    private void FollowMovement()
    {
        float distanceBetweenPlayers = Vector3.Distance(P1Object.transform.position, P2Object.transform.position);
        Vector3 directionVector = Vector3.Normalize(P2Object.transform.position - P1Object.transform.position);
        // This equals the average of both positions; if they coincide, normalizing the zero vector
        // leaves the midpoint at P1.
        Vector3 midpoint = distanceBetweenPlayers * directionVector / 2 +  P1Object.transform.position;

        Vector3 point = GetComponent<Camera>().WorldToViewportPoint(midpoint + CamFollowOffset);

        // Offset from the world point at the view's centre, taken at the target's depth, to the
        // target, so adding it to the position centres the target.
        Vector3 delta = midpoint + CamFollowOffset - GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.5f, 0.5f, point.z));

        Vector3 destination = transform.position + delta;

        if (LevelEndingZoomActivated)
        {
            transform.position = Vector3.SmoothDamp(transform.position, new Vector3(LevelEndZoomTarget.transform.position.x, LevelEndZoomTarget.transform.position.y, transform.position.z), ref velocity, 0.075f);

            // Eases toward 1.35 while the zoom is at or below it, and snaps to 1.35 once damping
            // overshoots.
            if (CamScript.ZoomFactor <= LevelEndTargetZoomFactor)
            {
                CamScript.ZoomFactor = Mathf.SmoothDamp(CamScript.ZoomFactor, LevelEndTargetZoomFactor, ref LevelEndZoomVelocity, ZoomDampTime);
            }
            else
            {
                CamScript.ZoomFactor = LevelEndTargetZoomFactor;
            }
        }
        else
        {
            // Limits clamp the destination, not the current position, and apply only in normal
            // play; the end-of-level chase ignores them.
            if (destination.x > CameraLimitUpRight.transform.position.x)
            {
                destination.x = CameraLimitUpRight.transform.position.x;
            }
            else if (destination.x < CameraLimitDownLeft.transform.position.x)
            {
                destination.x = CameraLimitDownLeft.transform.position.x;
            }
            if (destination.y > CameraLimitUpRight.transform.position.y)
            {
                destination.y = CameraLimitUpRight.transform.position.y;
            } else if (destination.y < CameraLimitDownLeft.transform.position.y)
            {
                destination.y = CameraLimitDownLeft.transform.position.y;
            }

            SupposedToBeCamPosition = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);
            transform.position = SupposedToBeCamPosition;
   
            // Zoom falls as the players spread apart: 10 units gives 1.0, 12.5 gives 0.8, and 20
            // gives 0.5, which is raised to 0.8; at zero distance the division yields infinity,
            // which is clamped to 1.
            float FinalFactor = 10 / distanceBetweenPlayers;

            float desiredZoomFactor;
            if (FinalFactor > MaxZoomFactor)
            {
                desiredZoomFactor = MaxZoomFactor;
            } else if (FinalFactor < MinZoomFactor)
            {
                desiredZoomFactor = MinZoomFactor;
            } else
            {
                desiredZoomFactor = FinalFactor;
            }

            CamScript.ZoomFactor = Mathf.SmoothDamp(CamScript.ZoomFactor, desiredZoomFactor, ref ZoomVelocity, ZoomDampTime);
        }
    }

    public Vector3 GetSupposedToBeCamPosition()
    {
        return SupposedToBeCamPosition;
    }

    private void SetStartVars()
    {
        CamScript.forceResolutionInEditor = false;

        CamScript.ZoomFactor = ZoomFactorOnLevelStart;
    }
}
