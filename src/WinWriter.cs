/*
 * Shows the win message box for a solved level. SetWinString starts two named coroutines through
 * CoroutineRunner: one scales the box open after 4.2 s and one reveals the text letter by letter
 * after 4.3 s, tilting the mini pencil while it writes. Cancelling jumps both straight to their
 * finished state. Hiding stops them and squashes the box closed, then resets its text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WinWriter : MonoBehaviour
{
    public PencilRotator miniPencilRotatorScr;
    public PencilRotator miniPencilShadowRotatorScr;
    public CoroutineRunner coroutineRunnerScr;

    RectTransform messageRT;
    Text textScr;

    string winString;

    IEnumerator WriteWinStringCR;
    IEnumerator ScaleWinBoxCR;
    IEnumerator HideWinBoxCR;

    private void Awake()
    {
        messageRT = gameObject.GetComponent<RectTransform>();
        textScr = gameObject.GetComponentInChildren<Text>();
    }

    public void SetWinString(string newWinString)
    {
        winString = newWinString;
        coroutineRunnerScr.StartSmartCoroutine("WriteWinStringCR", null);
        coroutineRunnerScr.StartSmartCoroutine("ScaleWinBoxCR", null);
    }

    public IEnumerator ScaleWinBox()
    {
        messageRT.localScale = Vector3.zero;
        yield return new WaitForSeconds(4.2f);
        // The height grows by 0.05 per step, about 21 steps; because the float sum may not land
        // exactly on 1, the scale is set to one afterwards.
        for(float i = 0; i <= 1; i += 0.05f)
        {
            Vector3 newscale = new Vector3(1, i, 1);
            messageRT.localScale = newscale;
            yield return new WaitForSeconds(0.01f);
        }
        messageRT.localScale = Vector3.one;
    }

    public IEnumerator WriteWinString()
    {
        yield return new WaitForSeconds(4.3f);
        miniPencilRotatorScr.degrees = 6;
        miniPencilShadowRotatorScr.degrees = 0.6f;
        int winStringLength = winString.Length;
        // Each pass keeps the whole string but wraps the unrevealed tail in a fully transparent
        // color tag, so the layout stays fixed while letters appear. For "Yes" with i = 1 the text
        // is "Y" followed by "es" in the transparent tag. The loop runs Length + 1 times so the
        // last pass reveals every letter.
        for (int i = 0; i <= winStringLength; i++)
        {
            textScr.text = winString.Substring(0, i) + "<color='#00000000'>" + winString.Substring(i) + "</color>";
            yield return new WaitForSeconds(0.01f);
        }
        
        miniPencilRotatorScr.degrees = 0;
        miniPencilShadowRotatorScr.degrees = 0;
        miniPencilRotatorScr.gameObject.GetComponentInParent<PencilMover>().HideMiniPencil();
    }

    /// <summary>
    /// Puts the box in its finished state at once: full scale, full text and the mini pencil
    /// stopped and hidden.
    /// </summary>
    public void CancelWinBoxShow()
    {
        coroutineRunnerScr.StopSmartCoroutine("WriteWinStringCR");
        coroutineRunnerScr.StopSmartCoroutine("ScaleWinBoxCR");
        messageRT.localScale = Vector3.one;
        textScr.text = winString;
        miniPencilRotatorScr.degrees = 0;
        miniPencilShadowRotatorScr.degrees = 0;
        miniPencilRotatorScr.gameObject.GetComponentInParent<PencilMover>().HideMiniPencil();
    }

    public void HideWinBoxInit()
    {
        coroutineRunnerScr.StopSmartCoroutine("WriteWinStringCR");
        coroutineRunnerScr.StopSmartCoroutine("ScaleWinBoxCR");
        coroutineRunnerScr.StartSmartCoroutine("HideWinBoxCR", null);
    }

    public IEnumerator HideWinBox()
    {
        // The height shrinks from 1 in steps of 0.2, and then the scale is forced to zero and the
        // text reset to "Yes!".
        for (float i = 1; i >= 0; i -= 0.2f)
        {
            Vector3 newscale = new Vector3(1, i, 1);
            messageRT.localScale = newscale;
            yield return new WaitForSeconds(0.01f);
        }
        messageRT.localScale = Vector3.zero;
        textScr.text = "Yes!";
    }

    public void CancelHideWinBox()
    {
        coroutineRunnerScr.StopSmartCoroutine("HideWinBoxCR");
        messageRT.localScale = Vector3.zero;
    }

}
