using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the New Game button: it can be pressed only when there is progress that a new game would
/// clear: a level beyond the first, a solved level or an unlocked secret.
/// </summary>
public class ShowNewGame : MonoBehaviour
{
    public Levels levelsScr;
    public MenuTypist menuTypistScr;

    public void UpdateNewGameInteractivity()
    {
        bool hasProgress = levelsScr.currentLevel > 0
            || System.Array.IndexOf(levelsScr.levelsSolved, true) >= 0
            || menuTypistScr.secrets.ContainsValue(true);
        GetComponent<Button>().interactable = hasProgress;
    }
}
