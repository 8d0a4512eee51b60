/*
 * Advances the particle system by real frame time each frame, so particles keep moving while
 * Time.timeScale is slowed or zero.
 */
using UnityEngine;

public class ParticleSystemUnscaledTime : MonoBehaviour {

    //variables
    ParticleSystem ps;

    //common methods
    void Start () {
        ps = GetComponent<ParticleSystem>();
    }
    void Update () {
        // Includes child systems and doesn't restart.
        ps.Simulate(Time.unscaledDeltaTime, true, false);
    }
}
