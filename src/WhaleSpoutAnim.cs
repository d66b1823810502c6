/*
 * Pulses an AreaEffector2D on a 30-second cycle of fixed time. The force is 0 for 20 s, then 50 ×
 * forceScale for 2 s, then 20 × forceScale for 4 s, then 0 for the last 4 s.
 */
using UnityEngine;

public class WhaleSpoutAnim : MonoBehaviour
{
    private AreaEffector2D areaEffector2DComp;
    public float forceScale = 1.0f;
    
    void Start()
    {
        areaEffector2DComp = GetComponent<AreaEffector2D>();
        areaEffector2DComp.forceMagnitude = 0 * forceScale;
    }

    // Update is called once per frame
    void Update()
    {
        // Halving fixedTime makes each unit of t last two seconds.
        float t = (Time.fixedTime/2.0f)%15;
        if (t <= 10) areaEffector2DComp.forceMagnitude = 0 * forceScale;
        else if (t <= 11) areaEffector2DComp.forceMagnitude = 50 * forceScale;
        else if (t <= 13) areaEffector2DComp.forceMagnitude = 20 * forceScale;
        else if (t <= 14) areaEffector2DComp.forceMagnitude = 0 * forceScale;
        else areaEffector2DComp.forceMagnitude = 0 * forceScale;
    }
}
