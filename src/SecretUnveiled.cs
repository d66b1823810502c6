using UnityEngine;

/// <summary>
/// Makes a letter of a found word dance round the place where it stands, on an ellipse of radiusX by
/// radiusY, each letter on its own phase. SetRadius(0, 0, speed) brings it back to rest there.
/// </summary>
public class SecretUnveiled : MonoBehaviour
{
    public float offset = 0f;
    public float pulse = 0f;
    public float spin = 0f;
    public float radiusX = 0.8f;
    public float radiusY = 0.2f;
    public float speed = 15f;

    private float timer = 0f;
    private Vector3 danceOffset = Vector3.zero;
    private Vector3 restScale;

    private void Awake()
    {
        restScale = transform.localScale;
    }

    private void Update()
    {
        timer += Time.deltaTime;
        // offset is a share of a whole turn, so offsets i/length spread a word round the ellipse.
        float phase = timer * speed + offset * 2f * Mathf.PI;
        Vector3 newOffset = new Vector3(Mathf.Cos(phase) * radiusX, Mathf.Sin(phase) * radiusY, 0f);

        // Moves by the change in offset only, so a letter that is still falling keeps falling.
        transform.localPosition = transform.localPosition + newOffset - danceOffset;
        danceOffset = newOffset;

        // pulse grows and shrinks the letter by that share of its size; spin turns it in degrees
        // per second.
        transform.localScale = restScale * (1f + pulse * Mathf.Sin(phase));
        transform.eulerAngles = new Vector3(0f, 0f, timer * spin);
    }

    public void SetOffset(float newOffset)
    {
        offset = newOffset;
    }

    public void SetColor(Color color)
    {
        GetComponent<TextMesh>().color = color;
    }

    public void SetSimulation(bool simulated)
    {
        GetComponent<Rigidbody2D>().simulated = simulated;
    }

    public void SetRadius(float newRadiusX, float newRadiusY, float newSpeed)
    {
        radiusX = newRadiusX;
        radiusY = newRadiusY;
        speed = newSpeed;
    }

    public void SetValues(float newOffset, float newPulse, float newSpin, float newRadiusX, float newRadiusY, float newSpeed)
    {
        SetOffset(newOffset);
        pulse = newPulse;
        spin = newSpin;
        SetRadius(newRadiusX, newRadiusY, newSpeed);
    }
}
