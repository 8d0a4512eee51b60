/*
 * Pulses the x and y scale above the starting scale using real time; z stays fixed.
 */
using UnityEngine;

public class PingPongScaleWithRealTime : MonoBehaviour
{

    //variables
    Vector3 OriginalScale;
    float ScaleAmount = 1;
    public float ScaleAmountMax = 0.1f;
    public float TimeScale = 0.1f;

    //common methods
    void Awake()
    {
        OriginalScale = transform.localScale;
    }
    void Update()
    {
        // With a max of 0.1 and TimeScale 0.1, the input rises for 1 s and falls for 1 s, and
        // Hermite gives a peak growth of 0.028.
        ScaleAmount = Hermite(Mathf.PingPong(Time.realtimeSinceStartup * TimeScale, ScaleAmountMax));
        transform.localScale = new Vector3(OriginalScale.x + ScaleAmount, OriginalScale.y + ScaleAmount, OriginalScale.z);
    }

    //helper methods
    private float Hermite(float t)
    {
        return -t * t * t * 2 + t * t * 3;
    }
}
