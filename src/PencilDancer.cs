/*
 * Plays the dance clip on this object's Animation shortly after being asked, and picks one of two
 * stop clips depending on whether the game is in SOLVED_LEVELS mode.
 */
using UnityEngine;

public class PencilDancer : MonoBehaviour
{
    private GameManager gameManagerScr;

    private void Awake()
    {
        // Finds the GameManager through the "GameController" tag; StopDancing needs it to read the
        // mode.
        gameManagerScr = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
    }

    public void StartDancing()
    {
        // The clip starts 0.05 s later, through Invoke by method name.
        Invoke("StartDancingAfterDelay", 0.05f);
    }

    private void StartDancingAfterDelay()
    {
        Animation myAnimation = gameObject.GetComponent<Animation>();
        myAnimation.Play("PencilDancer");
    }

    public void StopDancing()
    {
        if (gameManagerScr.gameMode != GameManager.GameMode.SOLVED_LEVELS)
        {
            Animation myAnimation = gameObject.GetComponent<Animation>();
            myAnimation.Play("PencilStop");
        }
        else
        {
            Animation myAnimation = gameObject.GetComponent<Animation>();
            myAnimation.Play("PencilStop 1");
        }
            
    }
}
