using UnityEngine;

public class Portal : MonoBehaviour
{
    public float oomphFactor = 1.2f;
    public Vector3 offset = new Vector3(0f, 0.1f, 0f);
    private void OnCollisionEnter2D(Collision2D col)
    {
        // Mirrors the body across x = 0 and lifts it by offset. Velocity flips on both axes and is
        // scaled, so (2, -3) becomes (-2.4, 3.6).
        Vector3 newPosition = new Vector3(-col.transform.position.x, col.transform.position.y, col.transform.position.z);
        col.transform.position = newPosition + offset;

        Vector2 newVelocity = new Vector2(-col.rigidbody.velocity.x, -(col.rigidbody.velocity.y));
        col.rigidbody.velocity = newVelocity * oomphFactor;
    }
}
