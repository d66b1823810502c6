/*
 * Each frame copies the referenced transform's local rotation onto this object. When
 * rotationalOffset is non-zero, it then adds that offset to the resulting world Euler angles.
 */
using UnityEngine;

public class MatchAngle : MonoBehaviour
{
    public Transform gameObectRef;
    public Vector3 rotationalOffset = Vector3.zero;

    private void Update()
    {
        if (rotationalOffset.magnitude == 0)
        {
            transform.localRotation = gameObectRef.localRotation;
        }
        else
        {
            transform.localRotation = gameObectRef.localRotation;

            Vector3 offset = transform.eulerAngles + rotationalOffset;
            transform.eulerAngles = offset;
        }
    }
}
