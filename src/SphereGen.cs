using UnityEngine;

public class SphereGen : MonoBehaviour {
    public float sphereRadius = 0.5f;

    public float minPositionX = -10f;
    public float maxPositionX = 10f;
    public float minPositionY = -0.5f;
    public float maxPositionY = 0.5f;
    public float minPositionZ = 0f;
    public float maxPositionZ = 0;

    private const int spheres_count = 100;
    public float maxInitialVelocity = 2f;
    public float maxHeight = 3f;
    private Vector3[] spheres = new Vector3[spheres_count];
    private Vector3[] velocities = new Vector3[spheres_count];
    private float maxDistance;

    private const int max_lines_count = 500;
    private GameObject[] lines = new GameObject[max_lines_count];
    private int lineIndex = 0;
    public Color lineColorA;
    public Color lineColorB;
    public Color lineColorC;

    private int[] intersectionCounts = new int[spheres_count];
    public int flashCircleIntersectionCountMin = 4;
    public int flashCircleIntersectionCountMax = 10;
    public float flashSpeed = 0.6f;
    private const int max_circles_count = 30;
    private GameObject[] flashcircles = new GameObject[max_circles_count];
    public GameObject FlashCirclePrefab;
    private int circleIndex = 0;

    private Vector3 leftContact;
    private Vector3 rightContact;
    private const int max_electrics_count = 40;
    private Vector3[] electrics = new Vector3[max_electrics_count];
    private int electricsCount = 0;


    
    
    

    private void Start() {
        lineIndex = 0;
        circleIndex = 0;
        electricsCount = 0;

        // the leftContact and rightContact are position vectors of the start and destination complexes of the RTN.
        leftContact = new Vector3(minPositionX -0.1f, 0f, 0f);
        rightContact = new Vector3(maxPositionX + 0.1f, 0f, 0f);

        // an initial random value is set for the positions and velocities of each sphere's vector3
        for (int i = 0; i < spheres_count; i++) {
            spheres[i] = new Vector3(Random.Range(minPositionX, maxPositionX), Random.Range(-maxHeight, maxHeight), Random.Range(minPositionZ, maxPositionZ));
            velocities[i] = new Vector3(0f, Random.Range(-maxInitialVelocity, maxInitialVelocity), 0f);
        }

        
        // Two spheres link only when closer than two radii, so with radius 0.5 the link distance
        // is 1.0.
        maxDistance = sphereRadius * 2f;

        // CREATES THE GRID OUT OF (pencilled in) LINES
        for (int i = 0; i < max_lines_count; i++){
            GameObject lineObj = new GameObject();
            lineObj.name = "temp line";
            lineObj.transform.position = Vector3.zero;
            lineObj.AddComponent<LineRenderer>();
            LineRenderer lr = lineObj.GetComponent<LineRenderer>();
            // Each line gets its own material instance; Shader.Find returns null if this shader is
            // not included in the build.
            lr.material = new Material(Shader.Find("Particles/Alpha Blended Premultiply"));
            lr.startColor = lineColorA;
            lr.endColor = lineColorA;
            lr.startWidth = 0.1f;
            lr.endWidth = 0.1f;
            lr.SetPosition(0, Vector3.zero);
            lr.SetPosition(1, Vector3.zero);

            // sets the spheres gen as parent
            lineObj.transform.SetParent(gameObject.transform);
            // adds the line to the array of lines
            lines[i] = lineObj;
        }

        // CREATES THE EXPLOSION EFFECT CIRCLES
        for (int i = 0; i < max_circles_count; i++) {
            GameObject flashObj = Instantiate(FlashCirclePrefab, Vector3.zero, Quaternion.identity);
            // sets the scale to a point
            flashObj.transform.localScale = Vector3.zero;
            flashObj.transform.SetParent(gameObject.transform);
            // adds it to the array of flashcircles
            flashcircles[i] = flashObj;
        }
    }

    private void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0.2f) {
        GameObject myLine = new GameObject();
        myLine.name = "temp line";
        myLine.transform.position = start;
        myLine.AddComponent<LineRenderer>();
        LineRenderer lr = myLine.GetComponent<LineRenderer>();
        lr.material = new Material(Shader.Find("Particles/Alpha Blended Premultiply"));
        lr.startColor = color;
        lr.endColor = color;
        lr.startWidth = 0.1f;
        lr.endWidth = 0.1f;
        lr.SetPosition(0, start);
        lr.SetPosition(1, end);
        
        GameObject.Destroy(myLine, duration);
        GameObject.Destroy(lr.material, duration);
    }

    private void Update(){
        for (int i = 0; i < spheres_count; i++){
            
            intersectionCounts[i] = 0;

            spheres[i] += velocities[i] * Time.deltaTime;
            if (Mathf.Abs(spheres[i].y) > maxHeight){
                // Respawned spheres use the narrower minPositionY..maxPositionY band rather than
                // maxHeight, and keep their old velocity.
                spheres[i] = new Vector3(Random.Range(minPositionX, maxPositionX),
                                         Random.Range(minPositionY, maxPositionY),
                                         Random.Range(minPositionZ, maxPositionZ));
            }
        }


        // Loops over spheres and compares to all of the other spheres to create a set of connecting lines (for the "grid")
        for (int i = 0; i < (spheres_count-1); i++){
            // j starts at i + 1, so each close pair is counted once and no sphere meets itself.
            for (int j = i + 1; j < spheres_count; j++){

                float distance = Vector3.Distance(spheres[i], spheres[j]);
                
                if (distance < maxDistance){
                    
                    // draws the actual line
                    LineRenderer line_renderer = lines[lineIndex].GetComponent<LineRenderer>();
                    line_renderer.SetPosition(0, spheres[i]);
                    line_renderer.SetPosition(1, spheres[j]);
                    // Width shrinks with both pair distance and height; at distance 0.5 of 1.0 and
                    // height 0 the width is (0.05 + 0.1) / 2 = 0.075.
                    float widthA = Mathf.Lerp(0.1f, 0f, distance / maxDistance);

                    float widthB = Mathf.Lerp(0.1f, 0f, Mathf.Max(Mathf.Abs(spheres[i].y), Mathf.Abs(spheres[j].y)) / maxHeight);
                    float width = (widthA + widthB) * 0.5f;
                    line_renderer.startWidth = width;
                    line_renderer.endWidth = width;

                    lineIndex++;
                    lineIndex %= max_lines_count;

                    intersectionCounts[i]++;
                    intersectionCounts[j]++;
                }
            }
        }

        // sets the size of the explosion effects
        for (int i = 0; i < spheres_count; i++){
            // Only spheres with more than the minimum link count flash; counts above the maximum
            // make the Lerp clamp at 0.1.
            if (intersectionCounts[i] > flashCircleIntersectionCountMin){

                Vector3 scale = flashcircles[circleIndex].transform.localScale;
                // More links give a smaller target; with min 4, max 10 and 7 links, t = 0.5 and
                // the target is 0.55.
                float target = Mathf.Lerp(1f, 0.1f, (float)(intersectionCounts[i] - flashCircleIntersectionCountMin) / (flashCircleIntersectionCountMax - flashCircleIntersectionCountMin));
                scale.x = Mathf.Lerp(scale.x, target, flashSpeed * Time.deltaTime);
                Vector3 newScale = new Vector3(scale.x, scale.x, scale.x);
                flashcircles[circleIndex].transform.localScale = newScale;
                
                // localPosition is used because the circles are children of this object, matching
                // sphere coordinates only while this transform is at the origin.
                flashcircles[circleIndex].transform.localPosition = spheres[i];
                
                SpriteRenderer sp_rend = flashcircles[circleIndex].GetComponent<SpriteRenderer>();
                Color color = sp_rend.color;

                // effectively waves the effects alpha between 0 & 1
                float newAlpha = Mathf.Lerp(color.a, 1-color.a, 0.5f * Time.deltaTime);
                Color newColor = new Color(color.r, color.g, color.b, newAlpha);
                sp_rend.color = newColor;

                circleIndex++;
                circleIndex %= max_circles_count;
            }
        }

        // start
        electricsCount = 0;
        electrics[electricsCount++] = leftContact;
        if (electricsCount >= max_electrics_count) return;

        while (true) {
            // A path close enough to the right contact ends there.
            float distToRight = Vector3.Distance(electrics[electricsCount - 1], rightContact);
            if (distToRight <= maxDistance) {
                electrics[electricsCount++] = rightContact;
                break;
            }

            // Each pass appends every sphere within reach of the current tip and further right, and
            // the tip moves as each is added; passes repeat until one adds none or the array is full.
            int passStart = electricsCount;
            for (int i = 0; i < spheres_count; i++) {
                if (spheres[i].x > electrics[electricsCount - 1].x) {
                    float d = Vector3.Distance(electrics[electricsCount - 1], spheres[i]);
                    if (d <= maxDistance) {
                        electrics[electricsCount] = spheres[i];
                        electricsCount++;
                        if (electricsCount >= max_electrics_count) break;
                    }
                }
            }
            
            if (electricsCount == passStart || electricsCount >= max_electrics_count) break;
        }

        // Starts at 1, so the segment leaving the left contact is not drawn.
        for (int i = 1; i < electricsCount - 1; i++) {
            // draws the lightning lines between chosen vertices
            DrawLine(electrics[i], electrics[i + 1], lineColorB, 0.2f);
        }
    }
}
