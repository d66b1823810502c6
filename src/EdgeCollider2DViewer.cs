/*
 * Adds a LineRenderer to every EdgeCollider2D under this object, inactive ones included, tracing
 * the collider's points in local space. DisplayEdges shows or hides all of these outlines
 * together, and Start creates them hidden.
 */
using UnityEngine;

public class EdgeCollider2DViewer : MonoBehaviour
{
    Vector3[] points;

    public void DisplayEdges(bool show)
    {
        foreach (LineRenderer line in GetComponentsInChildren<LineRenderer>(true))
        {
            line.enabled = show;
        }
    }

    void Start()
    {
        foreach (var col in GetComponentsInChildren<EdgeCollider2D>(true))
        {
            AddLineRenderer(col);
        }
        DisplayEdges(false);
    }

    void AddLineRenderer(EdgeCollider2D col)
    {
        LineRenderer line = col.gameObject.GetComponent<LineRenderer>();
        // Removes any existing LineRenderer first, since a GameObject can hold only one renderer
        // of this kind.
        DestroyImmediate(line);

        points = new Vector3[col.pointCount];
        for (int i = 0; i < col.pointCount; i++)
        {
            points[i] = new Vector3(col.points[i].x, col.points[i].y);
        }

        LineRenderer lr = col.gameObject.AddComponent<LineRenderer>();
        lr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        lr.receiveShadows = false;
        lr.allowOcclusionWhenDynamic = false;
        // Local space matches the collider points, which are relative to the collider's transform.
        lr.useWorldSpace = false;
        lr.widthMultiplier = 0.1f;
        lr.positionCount = points.Length;
        lr.SetPositions(points);
    }
}
