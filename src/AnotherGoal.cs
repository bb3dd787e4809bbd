/*
 * Stops any rigidbody that hits this object by zeroing its linear and angular velocity.
 */
using UnityEngine;

public class AnotherGoal : MonoBehaviour
{
    public string UnlockKey;

    void OnCollisionEnter2D(Collision2D collision)
    {
        var rigidbody = collision.rigidbody;
        rigidbody.velocity = Vector2.zero;
        rigidbody.angularVelocity = 0.0f;
    }
}
