/*
 * Plays the end-of-game sequence as a timed state machine. StartCongratsAnimation moves the state
 * on from WAITING and starts slowing the music. Each CallNextState step then plays animations or
 * fades and schedules the next step with Invoke, until the scrolling credits reach their end and
 * the state becomes ENDGAME_END. In that final state, Update waits for any key or mouse button,
 * returns the state to WAITING, restores the scene through ResetEndGame and hands control back to
 * the UI controller. ResetEndGame also runs at Start, so the end-game objects begin hidden and the
 * music pitch starts normal.
 */
using System.Collections; 
using System.Collections.Generic; 
using UnityEngine; 
using UnityEngine.UI;

public class Congrats : MonoBehaviour 
{ 
    public GameManager gameManagerScr; 
    public AudioSource gameManagerAudioSourceComp; 
    public UIController uiControllerScr; 
    public Levels levelsScr; 
    public MenuTypist menuTypistScr; 
    public GameObject keyboardHinterRef; 
    public GameObject pencilRef; 
    public GameObject minipencilRef; 
    public GameObject notepadRef; 
    public CongratsState state; 
    public GameObject endGameRef; 
    public SpriteRenderer fadeoutpencil; 
    public SpriteRenderer endGameImg_a; 
    public SpriteRenderer endGameImg_b; 
    public float scrollSpeed = 50f;
    /// <summary>
    /// Starting local position of the credits object; ResetEndGame puts it back here. ScrollCredits
    /// moves it left until x drops below -744, a 60-unit trip that takes about 1.2 seconds at
    /// scrollSpeed 50.
    /// </summary>
    public Vector3 endGameLocalP = new Vector3(-684f, -322f, 0f); 

    public void StartCongratsAnimation() 
    { 
        CallNextState(); 
        StartCoroutine(SlowDownMusic()); 
    } 

    public void ResetEndGame() 
    { 
        endGameRef.transform.localPosition = endGameLocalP; 
        gameManagerAudioSourceComp.pitch = 1f; 
        minipencilRef.SetActive(false); 
        notepadRef.SetActive(false); 
        endGameRef.SetActive(false); 
        fadeoutpencil.gameObject.SetActive(false); 
        endGameImg_a.gameObject.SetActive(true); 
        endGameImg_b.gameObject.SetActive(true); 
    } 

    void Start() 
    { 
        ResetEndGame(); 
    } 

    void Update() 
    { 
        // Only the final state reads input; clicks and keys during earlier steps are ignored here.
        if (state != CongratsState.ENDGAME_END) 
        { 
            return; 
        } 
        if (Input.anyKeyDown || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) 
        { 
            // Returning to WAITING first means a later StartCongratsAnimation begins again at
            // JUMPING.
            state = CongratsState.WAITING; 
            ResetEndGame(); 
            uiControllerScr.EndCongratsEvent(); 
        } 
    } 

    void CallNextState() 
    { 
        // The increment relies on the enum order: each call moves one member forward, so the order
        // of members is the order of the sequence. Invoke finds this method by its name string, so
        // renaming it stops the chain.
        state++; 
        switch(state) 
        { 
            case CongratsState.JUMPING: 
                // The hint flag is set before saving so that the saved game records it.
                gameManagerScr.seenKeyboardHint = true; 
                SaveSystem.SaveGame(gameManagerScr, levelsScr, menuTypistScr); 
                keyboardHinterRef.SetActive(false); 
                pencilRef.GetComponent<Animation>().Play("PencilEndGame"); 
                Invoke("CallNextState", 2.87f); 
                break; 
            case CongratsState.DREAMING: 
                Invoke("CallNextState", 1.9f); 
                break; 
            case CongratsState.DREAMINGandDRIFTING: 
                pencilRef.GetComponent<Animation>().Play("PencilDream"); 
                Invoke("CallNextState", 15f); 
                break; 
            case CongratsState.ENDDREAM: 
                Invoke("CallNextState", 4f); 
                break; 
            case CongratsState.PENCILandPAD: 
                minipencilRef.SetActive(true); 
                notepadRef.SetActive(true); 
                minipencilRef.GetComponent<Animation>().Play("MiniPencilClip"); 
                notepadRef.GetComponent<Animation>().Play("NotepadClip"); 
                Invoke("CallNextState", 2f); 
                break; 
            case CongratsState.ENDGAME: 
                StartCoroutine(FadeInEndGame()); 
                Invoke("CallNextState", 5f); 
                break; 
            case CongratsState.ENDGAME_SCROLLING: 
                // No Invoke here; ScrollCredits itself calls CallNextState when the credits
                // finish, which moves the state to ENDGAME_END.
                StartCoroutine(ScrollCredits()); 
                break; 
        }
    }

    IEnumerator SlowDownMusic() 
    { 
        yield return new WaitForSeconds(1f); 
        // Lowers pitch by 0.001 per frame from 1 to about 0.7. That is roughly 300 frames, about
        // five seconds at 60 fps, after the one-second wait.
        for (float p = 1f; p >= 0.7f; p -= 0.001f) 
        { 
            gameManagerAudioSourceComp.pitch = p; 
            yield return null; 
        } 
    }

    IEnumerator FadeInEndGame() 
    { 
        endGameRef.SetActive(true); 
        fadeoutpencil.gameObject.SetActive(true); 
        // Alpha rises by 0.02 per frame, about 50 frames, on the pencil overlay and both end-game
        // images together.
        for (float o = 0; o < 1f; o += 0.02f) 
        { 
            var c = new Color(1f, 1f, 1f, o); 
            fadeoutpencil.color = c; 
            endGameImg_a.color = c; 
            endGameImg_b.color = c; 
            yield return null; 
        } 
        // Once the fade-in is done, the overlay and the earlier props are hidden, leaving only the
        // end-game images visible.
        fadeoutpencil.gameObject.SetActive(false); 
        pencilRef.SetActive(false); 
        notepadRef.SetActive(false); 
        minipencilRef.SetActive(false); 
    } 

    IEnumerator ScrollCredits() 
    { 
        while (endGameRef.transform.localPosition.x >= -744f) 
        { 
            // Holding any key or either mouse button scrolls four times faster.
            var newP = new Vector3
                (   endGameRef.transform.localPosition.x - Time.deltaTime * scrollSpeed * (Input.anyKey || Input.GetMouseButton(0) || Input.GetMouseButton(1) ? 4 : 1), 
                    endGameRef.transform.localPosition.y, 
                    endGameRef.transform.localPosition.z 
                ); 
            endGameRef.transform.localPosition = newP; 
            yield return null; 
        } 
        CallNextState(); 
    } 

    /// <summary>
    /// Steps in the order CallNextState walks them; inserting or reordering members changes the
    /// sequence.
    /// </summary>
    public enum CongratsState 
    { 
        WAITING, 
        JUMPING, 
        DREAMING, 
        DREAMINGandDRIFTING, 
        ENDDREAM, 
        PENCILandPAD, 
        ENDGAME, 
        ENDGAME_SCROLLING, 
        ENDGAME_END 
    } 
}
