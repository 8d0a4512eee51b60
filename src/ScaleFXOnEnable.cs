using UnityEngine;
using System.Collections;

/// <summary>
/// Pops its object when enabled: the scale starts a little above the original one and eases back
/// to it, on real time since a hit stop freezes scaled time.
/// </summary>
public class ScaleFXOnEnable : MonoBehaviour {

    //variables
    private Vector3 OriginalScale;
    private float StartScaleMultiplier = 1.3f;
    private float SecondsToOriginalScale = 0.15f;

    //common methods
    void Awake () {
        OriginalScale = transform.localScale;
    }
    void OnEnable () {
        StartCoroutine(ScaleBackToOriginal());
    }

    //custom methods
    public void SetNewOriginalScale(Vector3 newScale){
        OriginalScale = newScale;
    }

    //helper methods
    private IEnumerator ScaleBackToOriginal(){
        float startTime = Time.realtimeSinceStartup;
        while(Time.realtimeSinceStartup < startTime + SecondsToOriginalScale){
            float progress = (Time.realtimeSinceStartup - startTime) / SecondsToOriginalScale;
            transform.localScale = Vector3.Lerp(OriginalScale * StartScaleMultiplier, OriginalScale, progress);
            yield return null;
        }
        transform.localScale = OriginalScale;
    }
}
