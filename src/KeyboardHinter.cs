/*
 * Shows a two-frame keyboard hint animation, swapping frames fps times per second, until
 * GameManager records the hint as seen; Update then deactivates this object. The sprites start
 * disabled, and ShowKeyboardHinter enables them after five seconds if the hint is still unseen.
 */
using System.Collections; 
using System.Collections.Generic; 
using UnityEngine; 

public class KeyboardHinter : MonoBehaviour 
{ 
    public GameObject[] frames = new GameObject[2]; 
    public GameManager gameManagerScr; 
    private SpriteRenderer spriteRendererComp1; 
    private SpriteRenderer spriteRendererComp2; 
    private float timer; 
    public float fps = 6f; 

    void Start() 
    { 
        spriteRendererComp1 = frames[0].GetComponent<SpriteRenderer>(); 
        spriteRendererComp2 = frames[1].GetComponent<SpriteRenderer>(); 
        spriteRendererComp1.enabled = false; 
        spriteRendererComp2.enabled = false; 
        gameObject.SetActive(true); 
        timer = 1f/fps; 
    } 
    public IEnumerator ShowKeyboardHinter() 
    { 
        yield return new WaitForSeconds(5f); 
        if (!gameManagerScr.seenKeyboardHint) 
        { 
            spriteRendererComp1.enabled = true; 
            spriteRendererComp2.enabled = true; 
        } 
        yield return null; 
    } 
    void Update() 
    { 
        if (gameManagerScr.seenKeyboardHint) 
        { 
            gameObject.SetActive(false); 
            return; 
        } 
        timer -= Time.deltaTime; 
        if (timer <= 0) 
        { 
            // Adds whole frame periods until the timer is positive, so a long frame causes only
            // one toggle. For example, with fps 6 a timer of -0.2 becomes about 0.133.
            while (timer <= 0) 
            { 
                timer += 1f/fps; 
            } 
            // Toggles the frames' GameObjects; they are visible only once ShowKeyboardHinter has
            // enabled their sprite renderers.
            if (frames[0].activeSelf) 
            { 
                frames[0].SetActive(false); 
                frames[1].SetActive(true); 
            } 
            else 
            { 
                frames[0].SetActive(true); 
                frames[1].SetActive(false); 
            } 
        } 
    } 
}
