/*
 * Draws a one-column IMGUI list of the GameManager's music clip names and switches the clip when
 * the player picks a different entry.
 */
using UnityEngine;

public class MusicOptions : MonoBehaviour
{
    public GameManager gameManagerScr;

    public float buttonHeight = 28f;

    public string[] musicStrings;
    public int selGridInt = 0;

    private void Start()
    {
        // The array has one slot per clip, including null ones. Null clips are skipped, so their
        // names are left out and the later slots stay unset.
        musicStrings = new string[gameManagerScr.musicSamples.Length];
        int i = 0;
        foreach (AudioClip item in gameManagerScr.musicSamples)
        {
            if (item != null)
                musicStrings[i++] = item.name;
        }
    }

    void OnGUI()
    {
        int beforeVal = selGridInt;

        selGridInt = GUI.SelectionGrid(
            new Rect(15f, 235f, 140f, gameManagerScr.musicSamples.Length * buttonHeight),
            selGridInt,
            musicStrings,
             1); //simple number of columns

        // SetMusicClip runs only when the selection changes, not on every OnGUI pass.
        if (selGridInt != beforeVal)
            gameManagerScr.SetMusicClip(selGridInt);
    }
}
