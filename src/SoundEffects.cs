/*
 * Draws two single-column IMGUI selection grids that set up TextFallGen's typing sound. The first
 * lists the names of its clips, and the second offers pitch-variation amounts. Each change is
 * passed to SetTypingClip or SetTypingPitchRange.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundEffects : MonoBehaviour {
    public TextFallGen textFallGenScr;
    public string[] typingStrings;
    public int selGridInt;
    public int selGrid2Int;
    public string[] selStrings2 = { "0.0", "0.5", "1.0" };
    public float buttonHeight = 28;

    private void Start() {
        typingStrings = new string[textFallGenScr.typingSounds.Length];
        int index = 0;
        // Null clips are skipped without advancing index, so their slots stay null at the end of
        // typingStrings.
        foreach (AudioClip clip in textFallGenScr.typingSounds) {
            if (clip != null)
                typingStrings[index++] = clip.name;
        }
    }

    void OnGUI() {
        int beforeVal = selGridInt;
        selGridInt = GUI.SelectionGrid(new Rect(160f, 235f, 140f, typingStrings.Length * buttonHeight), selGridInt, typingStrings, 1);
        // Like MusicOptions, each choice is applied only when its selection changes.
        if (selGridInt != beforeVal)
            textFallGenScr.SetTypingClip(selGridInt);

        int beforeVal2 = selGrid2Int;
        selGrid2Int = GUI.SelectionGrid(new Rect(305f, 235f, 60f, selStrings2.Length * buttonHeight), selGrid2Int, selStrings2, 1);
        if (selGrid2Int != beforeVal2)
            textFallGenScr.SetTypingPitchRange(GetFloat(selStrings2[selGrid2Int], 0f));
    }

    private float GetFloat(string stringValue, float defaultValue) {
        // Returns defaultValue whenever the string does not parse as a float.
        float val = defaultValue;
        if (!float.TryParse(stringValue, out val))
            val = defaultValue;
        return val;
    }
}
