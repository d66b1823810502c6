/*
 * Rocks this object about z between ±degrees, along a sine with period 2π/speed.
 */
using UnityEngine;

public class SeeSawer : MonoBehaviour
{
    public Vector3 rot;
    public float speed = 2.0f;
    public float degrees = 30.0f;

    void Update()
    {
        rot = new Vector3(0, 0, Mathf.Sin(Time.time * speed) * degrees);
        transform.eulerAngles = rot;
    }
}
