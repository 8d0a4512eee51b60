/*
 * Once at start, shifts the body's center of mass by yValue on the local y axis, upward when
 * positive.
 */
using UnityEngine;

public class MoveCenterOfMass : MonoBehaviour {

    //variables
    public float yValue;

    //common methods
    void Start () {
        GetComponent<Rigidbody2D>().centerOfMass += new Vector2(0, yValue);
    }
}
