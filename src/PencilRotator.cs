using UnityEngine;

public class PencilRotator : MonoBehaviour
{
    public float speed = 2;
    public float degrees = 5f;
    public float offset = 0;
    public GameManager.GameMode requiredGameMode = GameManager.GameMode.GAME;

    public Vector3 angleExport = new Vector3();

    private float accumulatedTime = 0f;

    private GameManager gameManagerScr;
    private Vector3 superZero = new Vector3(0, 0, 360);

    private void Awake()
    {
        gameManagerScr = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
    }

    private void Update()
    {
        if (gameManagerScr.gameMode != requiredGameMode)
            return;

        accumulatedTime += Time.deltaTime;
        // Wraps the time every 360000 s to keep the float precise enough for the sine.
        if (accumulatedTime >= 360000.0f)
            accumulatedTime -= 360000.0f;

        // With speed 2, degrees 5 and offset 0, at 0.785 s the sine of 1.57 is about 1, giving a
        // tilt of 5 degrees.
        Vector3 myAngle = new Vector3(0, 0, Mathf.Sin(accumulatedTime * speed) * degrees + offset);
        transform.eulerAngles = myAngle;

        // A tilt of 90 degrees turns up (0, 1, 0) into (-1, 0, 0).
        angleExport = Quaternion.Euler(myAngle) * Vector3.up;
    }

    public void ResetRotation()
    {
        accumulatedTime = 0f;
    }

    public void RotateTowardsHome(float dist)
    {
        // eulerAngles.z lies in [0, 360). Up to 180 it eases toward 0; above that it eases toward
        // 360, so the pencil turns the short way. For example, z = 350 with dist 0.5 gives 355.
        if (transform.eulerAngles.z <= 180)
        {
            transform.eulerAngles = Vector3.Lerp(transform.eulerAngles, Vector3.zero, dist);
        } else
        {
            transform.eulerAngles = Vector3.Lerp(transform.eulerAngles, superZero, dist);
        }
    }
}
