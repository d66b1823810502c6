/*
 * Builds a 10 by 10 grid of prefab copies under genWave and animates it every frame. Each item's z
 * follows a cosine wave across the grid, and the wave's x and y spacing changes over time. The
 * middle column (x = 5) is tinted by its height, and items start rocking about z one after
 * another, ordered by their distance from twistCenter. Each frame also draws one short-lived
 * random line.
 */
using UnityEngine;

public class Gen1 : MonoBehaviour
{
    public GameObject itemPrefab;
    public GameObject genWave;

    GameObject[] items;
    float timer = 0f;
    public float xScale = 0;
    public float yScale = 0;

    public float speed = 7f;
    public float xyScale = 1f;
    public float xySpeed = 1f;

    public float twistStartTime = 1f;
    public float twistSeparationTime = 1f;
    public float twistSpeed = 5f;
    public float twistScale = 5f;
    public Vector2Int twistCenter = new Vector2Int(0, 9);

    // Start is called before the first frame update
    void Start()
    {
        // 100 slots in row-major order, where index = x + y*10.
        items = new GameObject[100];
        for(int y=0; y<10; y++) {
            for(int x=0; x<10; x++) {
                Vector3 p = new Vector3();
                p.z = 0;
                // Centres the grid near the origin, with positions running from -5 to 4.
                p.x = x - 5;
                p.y = y - 5;
                var item = Instantiate(itemPrefab, p, Quaternion.identity);
                item.transform.parent = genWave.transform;
                int index = x + y*10;
                items[index] = item;
            }
        }
    }

    int TwistDistance(int xFrom, int yFrom, int xTo, int yTo)
    {
        int xD = Mathf.Abs(xTo - xFrom);
        int yD = Mathf.Abs(yTo - yFrom);
        // Takes the smaller of the two axis distances, so every item in twistCenter's row or
        // column gets 0 and twists first. For example, (0,9) to (3,5) gives min(3,4) = 3.
        return Mathf.Min(xD, yD);
    }

    void DrawLine(Vector3 start, Vector3 end, Color color, float duration=0.2f)
    {
        GameObject myLine = new GameObject();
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
        Destroy(myLine, duration);
        Destroy(lr.material, duration);
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        for(int y=0; y<10; y++) {
            for(int x=0; x<10; x++) {
                int index = x + y*10;
                var item = items[index];
                Vector3 p = item.transform.position;
                // Both scales swing between 1 and 2*xySpeed + 1, a quarter turn out of phase with
                // each other; with xySpeed 1 they range from 1 to 3.
                xScale = Mathf.Sin(timer / xyScale) * xySpeed + xySpeed + 1;
                yScale = Mathf.Cos(timer / xyScale) * xySpeed + xySpeed + 1;
                // Only z is changed; x and y keep their grid positions.
                p.z = Mathf.Cos(timer / speed + x / xScale + y / yScale);
                item.transform.position = p;
                if (x == 5) {
                    Renderer rend = item.GetComponent<Renderer>();
                    Color c = new Color(0.5f, 0.1f, p.z / 2 + 0.5f);
                    // Renderer.material gives this renderer its own material instance, so the tint
                    // affects only this item.
                    rend.material.color = c;
                }
                int twistDistance = TwistDistance(twistCenter.x, twistCenter.y, x, y);
                // With the defaults (start 1, separation 1), a distance of 3 starts twisting at 4
                // seconds.
                float thisTwistStart = twistStartTime + twistSeparationTime * twistDistance;
                if (timer >= thisTwistStart) {
                    Vector3 r = new Vector3(0, 0, Mathf.Sin((timer-thisTwistStart) / twistSpeed) * twistScale);
                    item.transform.eulerAngles = r;
                }
            }
        }
        // Both endpoints lie on a radius-5 sphere centred at (0, 0, -5).
        Vector3 w1 = Random.onUnitSphere * 5;
        Vector3 w2 = Random.onUnitSphere * 5;
        w1.z -= 5;
        w2.z -= 5;
        // Scales all four channels, alpha included, by one random value.
        Color c2 = Random.Range(0f, 1f) * new Color(1, 1, 1, 1);
        DrawLine(w1, w2, c2, 0.2f);
    }
}
