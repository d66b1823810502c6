using UnityEngine;

/// <summary>
/// Looks toward the newest letter: the pupil moves from the centre of its eye, its parent, toward
/// the target, at most radius away.
/// </summary>
public class Pupil : MonoBehaviour
{
    public float radius = 0.15f;

    private Transform currentTarget;

    public void SetCurrentTarget(Transform target)
    {
        currentTarget = target;
    }

    private void Update()
    {
        if (!currentTarget)
        {
            return;
        }
        Vector3 direction = currentTarget.position - transform.parent.position;
        direction.z = 0f;
        transform.localPosition = direction.normalized * Mathf.Min(radius, direction.magnitude);
    }
}
