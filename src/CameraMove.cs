/*
 * Component whose Awake and Reset methods are empty, so it adds no behaviour.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour
{
    void Awake()
    {
    }

    public void Reset()
    {
    }
}
