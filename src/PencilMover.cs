/*
 * Moves the pencil between its home spot and the corner by playing animation clips, and
 * coordinates the mini pencil and the win menu with these moves. Moving to the corner resets both
 * rotators, shows the mini pencil, and after 2 s shows the win menu and enables keyboard advance.
 * Moving home first turns keyboard advance off, hides the levels, stops the win-string coroutine
 * and hides the mini pencil.
 */
using UnityEngine;

public class PencilMover : MonoBehaviour
{
    public CoroutineRunner coroutineRunnerScr;
    public PencilRotator pencilRotatorScr;
    public PencilRotator pencilShadowRotatorScr;
    public WinMenu winMenuScr;
    public Levels levelsScr;

    public GameObject miniPencilRef;
    public Animation miniPencilAnimationComp;

    private Animation animationComp;

    private void Start()
    {
        // Set in Start, so the move methods need Start to have run.
        animationComp = gameObject.GetComponent<Animation>();
    }

    public void MovePencilToCorner()
    {
        // Rotations are reset to upright before the clip plays.
        pencilRotatorScr.transform.rotation = Quaternion.identity;
        pencilShadowRotatorScr.transform.rotation = Quaternion.identity;

        animationComp.Play("PencilClip");

        miniPencilRef.SetActive(true);
        miniPencilAnimationComp.Play("MiniPencilClip");

        Invoke("FinishedMoveToCorner", 2f);
    }

    public void HideMiniPencil()
    {
        miniPencilAnimationComp.Play("MiniPencilClip2");
    }

    public void MovePencilToHome()
    {
        // Cleared before anything else, so a key press cannot advance a level during the move
        // home.
        winMenuScr.canUseKeyboardToGoToNextLevel = false;

        levelsScr.HideAllLevels();

        pencilRotatorScr.transform.rotation = Quaternion.identity;
        pencilShadowRotatorScr.transform.rotation = Quaternion.identity;

        coroutineRunnerScr.StopSmartCoroutine("WriteWinStringCR");

        animationComp.Play("PencilClip2");

        miniPencilRef.SetActive(false);
    }

    private void FinishedMoveToCorner()
    {
        winMenuScr.gameObject.SetActive(true);
        winMenuScr.canUseKeyboardToGoToNextLevel = true;
    }

    public void WalkOutOfFrameLeft()
    {
        animationComp.Play("PencilGoLeft");
    }
}
