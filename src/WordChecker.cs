/*
 * Records typed characters in a fixed buffer and, in GAME mode, scans them for the current level's
 * comma-separated answers. The first answer found marks the level solved through UIController and
 * colors its letters. Otherwise every near-miss word found is colored. Letters are colored through
 * this object's children, where the typed character at position n is child 26 + n.
 */
using UnityEngine;

public class WordChecker : MonoBehaviour
{
    public GameManager gameManagerScr;
    public UIController uiControllerScr;
    public WinMenu winMenuScr;
    public Levels levelsScr;
    public TextFallGen textFallGenScr;
    /// <summary>
    /// Number of characters typed so far, and so the number of letter children after the first 26.
    /// </summary>
    public int myLocationsCount = 0;

    public Color lineColor = new Color(0.31764706f, 0.31764706f, 0.31764706f, 1);
    public Color winColor = new Color(0f, 1f, 0f, 1f);
    public Color nearmissColor = new Color(0f, 1f, 0f, 1f);

    const int MAX_TYPED_CHARACTERS = 2000;
    const int MAX_SOLUTION_CHARACTERS = 50;

    char[] myChars = new char[MAX_TYPED_CHARACTERS];

    void Start()
    {
        Reset();
    }

    public void Reset()
    {
        // Destroys the letter children that follow the first 26 before setting the count to zero.
        for (int i = 26; i < 26+myLocationsCount; i++) {
            Destroy(transform.GetChild(i).gameObject);
        }
        myLocationsCount = 0;
    }

    public void AddChar(char character)
    {
        myChars[myLocationsCount] = character;
        ++myLocationsCount;
        // The count is capped at MAX_TYPED_CHARACTERS-1, so once full, each new character
        // overwrites the last slot.
        myLocationsCount = Mathf.Min(myLocationsCount, MAX_TYPED_CHARACTERS-1);
    }

    public char GetCharAtIndex(int index)
    {
        return myChars[index];
    }

    /// <summary>
    /// Answers are checked in their listed order, and the first match ends the search, so later
    /// answers and near-misses are not checked. Near-misses are only checked when no answer
    /// matched, and each one found is colored.
    /// </summary>
    public void LookForSolution()
    {
        if(gameManagerScr.gameMode != GameManager.GameMode.GAME) { return; }

       if (myLocationsCount > 0)
        {
            LevelInfo levelInfo = levelsScr.GetLevelInfoScr();

            if(levelInfo != null)
            {
                string[] solutionsArray = levelInfo.solutions.Split(char.Parse(","));
                foreach (string solution in solutionsArray)
                {
                    int index = SearchForWord(solution.ToUpper());
                    if(index >= 0)
                    {
                        textFallGenScr.SetFoundwordValues(true, index, solution);
                        SolvedLevel(solution, index);
                        return;
                    }
                }

                string[] closeSolutionsArray = levelInfo.close.Split(char.Parse(","));
                foreach (string closesolution in closeSolutionsArray)
                {
                    int index = SearchForWord(closesolution.ToUpper());
                    if (index >= 0)
                    {
                        ColorWord(closesolution, index, nearmissColor);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Compares the typed characters with word at each start position from 0 to count minus length.
    /// For typed "XCATY" and "CAT", the match is at 1. It returns −1 when nothing matches or fewer
    /// characters have been typed than word has.
    /// </summary>
    int SearchForWord(string word)
    {
        if(myLocationsCount >= word.Length)
        {
            for (int i = 0; i <= myLocationsCount - word.Length; i++)
            {
                bool found = true;
                for (int j = 0; j < word.Length; j++)
                {
                    if(myChars[i+j] != word[j])
                    {
                        found = false;
                        break;
                    }
                }
                if (found) { return i; }
            }
        }
        return -1;
    }

    void SolvedLevel(string word, int index)
    {
        uiControllerScr.SolvedLevelEvent();
        ColorWord(word, index, winColor);
    }

    /// <summary>
    /// Colors the letter children for word starting at typed position index, offset by the 26
    /// children that come before them.
    /// </summary>
    void ColorWord(string word, int index, Color color)
    {
        for (int j = 0; j < word.Length; j++)
        {
            if (j < myLocationsCount)
            {
                int indextochange = index + j + 26;
                GameObject charLocation = transform.GetChild(indextochange).gameObject;
                charLocation.GetComponent<TextMesh>().color = color;
            }
        }
    }
}
