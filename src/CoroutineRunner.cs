/*
 * Starts and stops coroutines defined on other scripts by string name, and keeps a handle to each
 * so that StopSmartCoroutine can halt it later. The weitt fades run as one coroutine per object
 * returned by levelsScr.GetWeitts, stored in ten-slot arrays; every other name keeps a single
 * enumerator. Because StartCoroutine is called on this component, the coroutines belong to this
 * object rather than to the scripts that define them.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoroutineRunner : MonoBehaviour
{
    public Levels levelsScr;
    public WinWriter winWriterScr;
    public WinMenu winMenuScr;
    public KeyboardHinter keyboardHinterScr;
    public MenuTypist menuTypistScr;

    /// <summary>
    /// Each field holds the latest enumerator started under its name. A new start overwrites it, so
    /// only the newest run can be stopped by name.
    /// </summary>
    System.Collections.IEnumerator WriteWinStringCR;
    System.Collections.IEnumerator ScaleWinBoxCR;
    System.Collections.IEnumerator HideWinBoxCR;
    System.Collections.IEnumerator ShowKeyboardHinterCR;
    System.Collections.IEnumerator FakeTypeWordCR;
    System.Collections.IEnumerator StopLevelUnlockedDisplayCR;
    /// <summary>
    /// GetWeitts must return at most ten objects, since the counters index these arrays directly.
    /// </summary>
    Coroutine[] FadeInWeittCR = new Coroutine[10];
    Coroutine[] FadeOutWeittCR = new Coroutine[10];

    /// <summary>
    /// Unknown names reach default and do nothing. word and index are used only by FakeTypeWordCR.
    /// </summary>
    public void StartSmartCoroutine(string coroutineName, string word = null, int index = -1)
    {
        switch(coroutineName)
        {
            case "FadeInWeittCR":
                // Clears both arrays, so handles from an earlier fade-in or fade-out are dropped
                // and can no longer be stopped through StopSmartCoroutine.
                ResetCRArrays();
                var weittObjs = levelsScr.GetWeitts();
                int counter = 0;
                foreach (var weitt in weittObjs)
                {
                    // Each object is hidden before its fade-in starts.
                    weitt.SetActive(false);
                    FadeInWeittCR[counter] = StartCoroutine(winMenuScr.FadeInWeitt(weitt));
                    counter++;
                };
                break;
            case "FadeOutWeittCR":
                ResetCRArrays();
                var weittObjs2 = levelsScr.GetWeitts();
                int counter2 = 0;
                foreach (var weitt in weittObjs2)
                {
                    // Only the first weitt receives winMenuScr.nextLevel; all the others get -1.
                    FadeOutWeittCR[counter2] = StartCoroutine(winMenuScr.FadeOutWeitt(weitt, (counter2 == 0) ? winMenuScr.nextLevel : -1));
                    counter2++;
                };
                break;
            case "WriteWinStringCR":
                WriteWinStringCR = winWriterScr.WriteWinString();
                StartCoroutine(WriteWinStringCR);
                break;
            case "ScaleWinBoxCR":
                ScaleWinBoxCR = winWriterScr.ScaleWinBox();
                StartCoroutine(ScaleWinBoxCR);
                break;
            case "HideWinBoxCR":
                HideWinBoxCR = winWriterScr.HideWinBox();
                StartCoroutine(HideWinBoxCR);
                break;
            case "ShowKeyboardHinterCR":
                ShowKeyboardHinterCR = keyboardHinterScr.ShowKeyboardHinter();
                StartCoroutine(ShowKeyboardHinterCR);
                break;
            case "FakeTypeWordCR":
                FakeTypeWordCR = menuTypistScr.FakeTypeWord(word, index);
                StartCoroutine(FakeTypeWordCR);
                break;
            case "StopLevelUnlockedDisplayCR":
                StopLevelUnlockedDisplayCR = menuTypistScr.StopLevelUnlockedDisplay();
                StartCoroutine(StopLevelUnlockedDisplayCR);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Stops a coroutine through its stored handle or enumerator. A name with nothing stored, or a
    /// name with no case here, does nothing.
    /// </summary>
    public void StopSmartCoroutine(string coroutineName)
    {
        switch(coroutineName)
        {
            case "FadeInWeittCR":
                // Walks all ten slots; slots not filled since the last ResetCRArrays are null and
                // are skipped.
                for (int i=0; i<10; i++)
                    if (FadeInWeittCR[i] != null)
                        StopCoroutine(FadeInWeittCR[i]);
                break;
            case "FadeOutWeittCR":
                for (int i=0; i<10; i++)
                    if (FadeOutWeittCR[i] != null)
                        StopCoroutine(FadeOutWeittCR[i]);
                break;
            case "WriteWinStringCR":
                    if (WriteWinStringCR != null)
                        StopCoroutine(WriteWinStringCR);
                break;
            case "ScaleWinBoxCR":
                    if (ScaleWinBoxCR != null)
                        StopCoroutine(ScaleWinBoxCR);
                break;
            case "HideWinBoxCR":
                    if (HideWinBoxCR != null)
                        StopCoroutine(HideWinBoxCR);
                break;
            case "FakeTypeWordCR":
                    if (FakeTypeWordCR != null)
                        StopCoroutine(FakeTypeWordCR);
                break;
            case "StopLevelUnlockedDisplayCR":
                    if (StopLevelUnlockedDisplayCR != null)
                        StopCoroutine(StopLevelUnlockedDisplayCR);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Nulls every slot of both fade arrays before a new batch of fades fills them.
    /// </summary>
    private void ResetCRArrays()
    {
        for (int i=0; i<10; i++)
        {
            FadeInWeittCR[i] = null;
            FadeOutWeittCR[i] = null;
        }
    }
}
