/*
 * Drifts the object upward, starting at 0.05 units per second. The speed grows by about 8% per
 * second, applied each frame, so the rise keeps speeding up.
 */
using UnityEngine;

public class MoveTransformUp: MonoBehaviour {

    //variables
    Transform tr;
    private Vector3 Speed = new Vector3(0, 0.05f, 0);

    //common methods
    void Start () {
        tr = transform;
    }
    void Update () {
        tr.position += Speed * Time.deltaTime;
        Speed = Speed + Speed * 0.08f * Time.deltaTime;
    }
}
