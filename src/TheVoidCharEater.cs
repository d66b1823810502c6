/*
 * Stops physics simulation of any rigidbody entering this trigger.
 */
using UnityEngine;

public class TheVoidCharEater : MonoBehaviour {
    private void OnTriggerEnter2D(Collider2D col) {
        col.attachedRigidbody.simulated = false;
    }
}
