/*
 * Every physics step clamps the body's velocity length to 15 and keeps its direction; for example,
 * (20,0) becomes (15,0).
 */
using UnityEngine;

public class LimitRigidBody2DVelocity : MonoBehaviour {

    //variables
    private Rigidbody2D rb;
    private float MaxMagnitude = 15;

    //common start and update methods
    void Start () {
        rb = GetComponent<Rigidbody2D>();
    }
    void FixedUpdate () {
        rb.velocity = Vector2.ClampMagnitude(rb.velocity, MaxMagnitude);
    }
}
