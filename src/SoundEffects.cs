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
        // Sized from every slot of typingSounds, but null clips are skipped without advancing
        // index, so trailing entries stay null and later names shift down.
        typingStrings = new string[textFallGenScr.typingSounds.Length];
        int index = 0;
        foreach (AudioClip clip in textFallGenScr.typingSounds) {
            if (clip != null)
                typingStrings[index++] = clip.name;
        }
    }

    private float GetFloat(string stringValue, float defaultValue) {
        float val = defaultValue;
        float.TryParse(stringValue, out val);
        return val;
    }
}
