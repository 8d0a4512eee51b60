using UnityEngine;

public class CameraShake : MonoBehaviour {

	// Transform of the camera to shake.
	private Transform T;
	
	private Vector3 OriginalPos;
    
	private Vector3 originPosition;
	private Quaternion originRotation;
	
	private float shake_decay;
	private float shake_intensity;
	public tk2dCamera CamScript;

	public CameraController CamControllerScript;

	// Grab the camera's transform.
	void Awake()
	{
		T = transform;
        OriginalPos = T.position;
		// Read before any Shake call sets originRotation, so this captures the default
		// quaternion's angles.
		originRotationVector = originRotation.eulerAngles;
	}
	// Shake the camera every update by the amount set by Shake().
	void Update()
	{
		if(shake_intensity > 0)
		{
			// Offsets the controller's smoothed position instead of the current one, so jitter
			// does not pile up frame to frame.
			Vector3 newPositionVector = CamControllerScript.GetSupposedToBeCamPosition() + Random.insideUnitSphere * shake_intensity;
            
			this.T.rotation = Quaternion.AngleAxis(originRotationVector.z + Random.Range(-shake_intensity, shake_intensity) * 0.2f, Vector3.forward);
            // Keeps the starting depth so the camera never moves along z while shaking.
            this.T.position = new Vector3( newPositionVector.x, newPositionVector.y, OriginalPos.z);
            // Overrides the z-axis rotation set just above; the components are not renormalised.
            transform.rotation =  new Quaternion(originRotation.x + Random.Range(-shake_intensity,shake_intensity) * .03f, 
			                                    originRotation.y + Random.Range(-shake_intensity,shake_intensity) * .03f, 
			                                    originRotation.z + Random.Range(-shake_intensity,shake_intensity) * .03f, 
			                                    originRotation.w + Random.Range(-shake_intensity,shake_intensity) * .03f);
				// With 0.1 intensity and 0.005 decay, shaking lasts about 20 frames.
				shake_intensity -= shake_decay;
				// Once the shake has died out, the camera goes back to its unshaken rotation.
				if (shake_intensity <= 0) {
					T.rotation = originRotation;
				}
		}
	}
	
	private Vector3 originRotationVector = Vector3.zero;
	// Shake with a default intensity and decay.
	public void Shake (float shakeMultiplier = 1f)
	{
		originPosition = T.position;
		originRotation = transform.rotation;
        originRotation = Quaternion.AngleAxis(0, Vector3.forward);
        shake_intensity = 0.1f;
		shake_decay = 0.005f;
		// Each hit bumps the zoom, and CameraController eases it back over the following physics
		// steps.
		CamScript.ZoomFactor += 0.025f;
	}
	
	// Shake with the given values.
	public void CustomShake(float shakeIntensity, float shakeDecay, float zoomAmount)
	{
		originPosition = T.position;
		originRotation = transform.rotation;
        originRotation = Quaternion.AngleAxis(0, Vector3.forward);
        shake_intensity = shakeIntensity;
		shake_decay = shakeDecay;
		CamScript.ZoomFactor += zoomAmount;
	}
}
