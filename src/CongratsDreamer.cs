/*
 * During the two dreaming states of Congrats, shows one randomly chosen group of Wobbler layers
 * each second. Each layer fades in and out while it rotates about the world origin and moves along
 * negative z. Awake gathers every Wobbler under levelsTrans, inactive ones included, and caches
 * their sprite renderers at matching indexes. The playing list holds the indexes of layers whose
 * fade is still running, so a group already on screen is not picked again.
 */
using System.Collections.Generic;
using UnityEngine;

public class CongratsDreamer : MonoBehaviour
{
    public Transform levelsTrans;
    public Congrats congratsScr;
    public AnimationCurve fadeInOut;
    public AnimationCurve moveCloser;
    private Wobbler[] weitts;
    private SpriteRenderer[] spriteRenderers;
    private List<int> playing = new List<int>();
    private float timer;

    void Awake()
    {
        weitts = levelsTrans.GetComponentsInChildren<Wobbler>(true);
        spriteRenderers = new SpriteRenderer[weitts.Length];
        for (int i = 0; i < weitts.Length; i++)
        {
            spriteRenderers[i] = weitts[i].gameObject.GetComponent<SpriteRenderer>();
        }
    }

    void Update()
    {
        if (congratsScr.state != Congrats.CongratsState.DREAMING 
                && congratsScr.state != Congrats.CongratsState.DREAMINGandDRIFTING)
        {
            return;
        }
        // timer starts at zero, so the first dream appears on the first frame of DREAMING.
        timer -= Time.deltaTime;
        if (timer <= 0f)
        {
            timer = 1f;
            CreateWeittDream();
        }
    }

    void CreateWeittDream()
    {
        int index = 0;
        float rotation = 0f;
        float speed = 0f;
        float distance = 0f;
        Transform weittTrans;
        bool retry;
        // Keeps drawing until none of the chosen layer's siblings are in playing. The rotation,
        // speed and distance drawn with it are shared by the whole group, so the layers move as
        // one.
        do
        {
            retry = false;
            index = Random.Range(0, weitts.Length);
            rotation = Random.Range(-5f, 5f);
            speed = Random.Range(1f, 3f);
            distance = Random.Range(1f, 4f);
            weittTrans = weitts[index].transform;
            for (int i = 0; i < weittTrans.parent.childCount; i++)
            {
                var layer = weittTrans.parent.GetChild(i).gameObject;
                int layerIndex = FindWobblerIndex(layer.GetComponent<Wobbler>());
                if (playing.Contains(layerIndex))
                {
                   retry = true;
                   break;
                }
            }
        } while (retry);
        // The grandparent and parent must be active for the layers to show; FadeInOutWeitt hides
        // the grandparent again when a layer finishes.
        weittTrans.parent.parent.gameObject.SetActive(true);
        weittTrans.parent.gameObject.SetActive(true);
        for (int i = 0; i < weittTrans.parent.childCount; i++)
        {
            var layer = weittTrans.parent.GetChild(i).gameObject;
            layer.SetActive(true);
            int layerIndex = FindWobblerIndex(layer.GetComponent<Wobbler>());
            StartCoroutine(FadeInOutWeitt(layerIndex, rotation, speed, distance));
        }
    }

    /// <summary>
    /// Linear search that maps a Wobbler back to its index in weitts, or returns -1 when it is not
    /// found.
    /// </summary>
    int FindWobblerIndex(Wobbler wobbler)
    {
        for (var i = 0; i < weitts.Length; i++)
            if (weitts[i] == wobbler)
                return i;
        print("error");
        return -1;
    }

    System.Collections.IEnumerator FadeInOutWeitt(int index, float rotation, float speed, float distance)
    {
        playing.Add(index);
        var sr = spriteRenderers[index];
        // Time runs from 0 to 1 in steps of 0.005, about 200 frames, and drives both curves. The
        // rotation uses deltaTime, so it is a rate in degrees per second. The z value is set
        // outright: a curve value of 0.5 with speed 2 and distance 3 gives z = -3.
        for (float time = 0f; time <= 1f; time += 0.005f)
        {
            var newColor = new Color(1f, 1f, 1f, fadeInOut.Evaluate(time));
            sr.color = newColor;
            sr.transform.RotateAround(Vector3.zero, Vector3.back, rotation * Time.deltaTime);
            var newPosition = new Vector3(sr.transform.localPosition.x, sr.transform.localPosition.y, -moveCloser.Evaluate(time) * speed * distance);
            sr.transform.localPosition = newPosition;
            yield return null;
        }
        // Hides the whole grandparent when this layer ends, then frees its index for reuse.
        weitts[index].transform.parent.parent.gameObject.SetActive(false);
        playing.Remove(index);
    }
}
