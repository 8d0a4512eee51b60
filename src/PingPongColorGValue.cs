/*
 * Pulses the sprite's green channel above its starting value using real time, so it keeps
 * animating when timeScale is changed.
 */
using UnityEngine;

public class PingPongColorGValue : MonoBehaviour
{

    //variables
    float OriginalG;
    float ChangeAmount = 1;
    public float ChangeAmountMax = 0.1f;
    public float TimeScale = 0.1f;
    SpriteRenderer sp;

    //common methods
    void Awake()
    {
        sp = GetComponent<SpriteRenderer>();
        OriginalG = sp.color.g;
    }
    void Update()
    {
        // PingPong bounces between 0 and ChangeAmountMax, and Hermite applies 3t²−2t³. With a max
        // of 0.1, the peak is 0.03−0.002 = 0.028 added to green.
        ChangeAmount = Hermite(Mathf.PingPong(Time.realtimeSinceStartup * TimeScale, ChangeAmountMax));
        sp.color = new Color(sp.color.r, OriginalG + ChangeAmount, sp.color.b, sp.color.a);
    }

    //helper methods
    private float Hermite(float t)
    {
        return -t * t * t * 2 + t * t * 3;
    }
}
