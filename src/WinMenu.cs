/*
 * Runs the win picture shown when a level is solved. The fade-in resets the keyboard flag, fills
 * in the level's win text, spins the falling text and starts the fade-in coroutine through
 * CoroutineRunner by name. The fade-out stops the fade-in, hides the win box and starts the
 * fade-out coroutine, which loads a level afterwards only when one was given. While the mode is
 * SOLVED and the flag is raised, Space, Return, Right Arrow or T act like the next-level button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WinMenu : MonoBehaviour
{
    public GameManager gameManagerScr;
    public WinWriter winWriterScr;
    public PencilMover pencilMoverScr;
    public WordChecker wordCheckerScr;
    public GameObject inGameMenuRef;
    public Levels levelsScr;
    public UIController uiControllerScr;
    public CoroutineRunner coroutineRunnerScr;
    public TextFallGen textFallGenScr;

    [HideInInspector]
    public int nextLevel = 0;
    [HideInInspector]
    public bool canUseKeyboardToGoToNextLevel = false;
    /// <summary>
    /// Alpha step per frame for the fade-in; with 0.025 the fade takes about 41 frames, and the
    /// fade-out uses three times this step.
    /// </summary>
    public float fadeinDelta = 0.025f;

    private void Update()
    {
        if (gameManagerScr.gameMode != GameManager.GameMode.SOLVED) { return; }

        if (canUseKeyboardToGoToNextLevel)
        {
            if(Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.T))
            {
                uiControllerScr.NextLevelController();
            }
        }
    }

    public void FadeInWeitt_Init()
    {
        // Keyboard navigation is cleared at the start of each fade, so keys do nothing until the
        // flag is raised again.
        canUseKeyboardToGoToNextLevel = false;
        gameObject.SetActive(true);

        LevelInfo levelInfo = levelsScr.GetLevelInfoScr();
        if(levelInfo != null)
        {
            winWriterScr.SetWinString(levelInfo.wintext);
        }

        textFallGenScr.PerformTextSpin();
        levelsScr.GetWeitt().SetActive(true);
        coroutineRunnerScr.StopSmartCoroutine("FadeInWeittCR");
        coroutineRunnerScr.StartSmartCoroutine("FadeInWeittCR", null);
    }

    public IEnumerator FadeInWeitt(GameObject weitt)
    {
        yield return new WaitForSeconds(1.3f);
        weitt.SetActive(true);
        SpriteRenderer sr = weitt.GetComponent<SpriteRenderer>();
        // The alpha rises from 0 in steps of fadeinDelta and the loop stops once it passes 1, so
        // the last alpha set can sit just below 1; the in-game menu only appears after the fade
        // completes.
        for (float i = 0; i <= 1; i += fadeinDelta)
        {
            Color newColor = sr.color;
            newColor.a = i;
            sr.color = newColor;
            yield return null;
        }
        inGameMenuRef.SetActive(true);
    }

    public void FadeOutWeitt_Init()
    {
        FadeOutWeitt_Init(-1);
    }

    /// <summary>
    /// A level of -1, as passed by the overload above, means only fade out; a level of 0 or more is
    /// reloaded once the fade ends.
    /// </summary>
    public void FadeOutWeitt_Init(int level)
    {
        canUseKeyboardToGoToNextLevel = false;
        coroutineRunnerScr.StopSmartCoroutine("FadeInWeittCR");
        winWriterScr.HideWinBoxInit();
        nextLevel = level;
        coroutineRunnerScr.StartSmartCoroutine("FadeOutWeittCR", null);
    }

    public IEnumerator FadeOutWeitt(GameObject weitt, int level)
    {
        SpriteRenderer sr = weitt.GetComponent<SpriteRenderer>();
        // With fadeinDelta 0.025 the alpha drops 0.075 per frame, so the fade-out takes about 14
        // frames before the picture is deactivated.
        for (float i = 1; i >= 0; i -= fadeinDelta * 3)
        {
            Color newColor = sr.color;
            newColor.a = i;
            sr.color = newColor;
            yield return null;
        }
        weitt.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        if(level >= 0)
        {
            wordCheckerScr.Reset();
            levelsScr.LoadLevel(level);
        }
    }


}
