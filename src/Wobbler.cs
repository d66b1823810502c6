/*
 * Makes an object drift around the local position it had at Start, tracing the wobble curve on x
 * and y with separate random phases. If includeSinWave is set, a vertical bob is added on top.
 * Each frame writes the position outright, so moving the object elsewhere while this runs is
 * overwritten.
 */
using UnityEngine;

public class Wobbler : MonoBehaviour
{
    public AnimationCurve wobble;
    public float sinewaveFreq = 1;
    public float sinewaveMag = 0.5f;
    public float scaleP = 0.5f;
    public float speedP = 1f;
    public bool includeSinWave = false;

    float sinewaveTime = 0;
    float timeX;
    float timeY;
    float speedX;
    float speedY;
    Vector3 homeP;

    void Start()
    {
        timeX = Random.Range(0f, 1f);
        timeY = Random.Range(0f, 1f);
        speedX = Random.Range(0.9f, 1.1f);
        speedY = Random.Range(0.9f, 1.1f);
        homeP = transform.localPosition;
    }

    void Update()
    {
        // At exactly 1, speedP uses per-object random speeds between 0.9 and 1.1 so objects fall
        // out of step. Any other value drives both axes at that shared speed.
        if(speedP == 1)
        {
            timeX = (timeX + Time.deltaTime*speedX) % 1;
            timeY = (timeY + Time.deltaTime*speedY) % 1;
        }
        else
        {
            timeX = (timeX + Time.deltaTime * speedP) % 1;
            timeY = (timeY + Time.deltaTime * speedP) % 1;
        }
        // Subtracting half of scaleP centers a curve output between 0 and 1 on the home point:
        // with scaleP 0.5, a value of 1 gives +0.25 and 0 gives −0.25.
        Vector3 newPos = homeP + new Vector3(wobble.Evaluate(timeX)*scaleP-0.5f*scaleP, wobble.Evaluate(timeY)*scaleP-0.5f*scaleP, 0);
        if (includeSinWave)
        {
            sinewaveTime += Time.deltaTime;
            // Using world x in the phase puts objects at different x positions out of step. Cubing
            // the sine keeps its sign, flattens it near zero, and caps the bob at sinewaveMag
            // times 0.25.
            float sinMultiplier = Mathf.Sin((sinewaveTime + transform.position.x) * sinewaveFreq);
            newPos += Vector3.up * sinMultiplier * sinMultiplier * sinMultiplier * sinewaveMag * 0.25f;
        }
        transform.localPosition = newPos;
    }
}
