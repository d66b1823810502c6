/*
 * Builds the level-select menu from the children of levelsRef, shows one level at a time and
 * tracks which levels are solved. AwakeButOnlyAfterMenuTypist must run before Start: it fills
 * levelsList and creates one button per level. Start then sizes levelsSolved from that list, loads
 * saved progress into it and into the typist's secrets, lays out the buttons and opens the saved
 * level. Loading a level, marking it solved and clearing progress all go through currentLevel,
 * which indexes both levelsList and levelsSolved. Three fixed indices are secret levels whose
 * buttons stay disabled until the matching secret is unlocked, and GetNextLevelId skips them while
 * they are locked.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class Levels : MonoBehaviour
{
    /// <summary>
    /// These are zero-based indices into levelsList, so the buttons for these levels are labelled
    /// 18, 19 and 20. The same indices are checked when buttons are built, when they are unlocked
    /// and when the next level is chosen.
    /// </summary>
    private const int secretLevelAdumbrate = 17;
    private const int secretLevelDNA = 18;
    private const int secretLevelPetrichor = 19;

    // Prefabs
    public GameObject button;
    public GameObject hintAdumbrate;
    public GameObject hintMusic;
    public GameObject hintWeitt;

    // Levels
    List<GameObject> levelsList = new List<GameObject>();
    public Color normalLevelCol = new Color(1, 1, 1, 1);
    public Color secrelLevelCol = new Color(1, 1, 1, 1);
    public Color highlightLevelCol = new Color(0.7294118f, 0.7490196f, 0.6941177f, 1);

    // Menu
    List<GameObject> levelButtons = new List<GameObject>();
    public GameObject levelsRef;
    public GameObject ingameMenuRef;
    public GameObject mainMenuRef;
    public GameObject winMenuRef;
    public GameObject textTyperRef;
    public UIController uiControllerScr;
    public GameManager gameManagerScr;
    public KeyboardHinter keyboardHinterScr;
    public CoroutineRunner coroutineRunnerScr;
    public MenuTypist menuTypistScr;
    public Button nextLevelButtonScr;
    public Color secretLevelColor;
    public Color secretLevelColorMuted;
    public Text levelTitle;

    // System
    public int rows;
    public bool isHideLevels;
    public int currentLevel;
    public int levelsCount;
    public bool[] levelsSolved;

    // LOADING
    public void AwakeButOnlyAfterMenuTypist()
    {
        // Levels
        for (int i = 0; i < levelsRef.transform.childCount; i++) 
        {
            GameObject childGameObject = levelsRef.transform.GetChild(i).gameObject;

            // Children whose names start with an underscore are left out entirely: they get no
            // button, are not counted in levelsCount and keep their active state.
            if(childGameObject.name.StartsWith("_"))
            {
                continue;
            }

            levelsList.Add(childGameObject);
            // Every level starts hidden, and LoadLevel later activates only the current one.
            childGameObject.SetActive(false);
        }

        // Buttons
        for (int i = 0; i < levelsList.Count; i++)
        {
            GameObject instanceButton = Instantiate(button, Vector3.zero, Quaternion.identity, transform);
            instanceButton.AddComponent<Mask>();
            Text text = instanceButton.transform.GetComponentInChildren<Text>();
            text.text = (i + 1).ToString();
            
            RectTransform rectTransform = instanceButton.transform.Find("Image").GetComponent<RectTransform>();
            // Shifts the Image rect by 160 units per column (leftwards) and per row of five
            // (upwards). For i = 7 that is column 2, row 1, so x moves by -320 and y by +160.
            // UpdateLevelPositions sets the position of the whole button later.
            Vector2 p = new Vector2(rectTransform.offsetMin.x - (i % 5) * 160, rectTransform.offsetMin.y + Mathf.Floor(i / 5) * 160);
            Vector2 o = new Vector2(rectTransform.offsetMax.x - (i % 5) * 160, rectTransform.offsetMax.y + Mathf.Floor(i / 5) * 160);
            rectTransform.offsetMin = p;
            rectTransform.offsetMax = o;

            // MATCH CASES
            GameObject hint = null;

            if(i == secretLevelAdumbrate)
            {
                hint = Instantiate(hintAdumbrate, Vector3.zero, Quaternion.identity, transform);
            }
            else if(i == secretLevelDNA)
            {
                hint = Instantiate(hintMusic, Vector3.zero, Quaternion.identity, transform);
            }
            else if(i == secretLevelPetrichor)
            {
                hint = Instantiate(hintWeitt, Vector3.zero, Quaternion.identity, transform);
            }

            // hint is non-null only for the three secret indices, so only those buttons get a
            // hint. They also start non-interactable and show the muted number colour until
            // UpdateLevelPositions unlocks them.
            if(i >= secretLevelAdumbrate && hint != null)
            {
                hint.transform.SetParent(instanceButton.transform);
                hint.transform.localPosition = new Vector3(0, 130, 0);

                instanceButton.GetComponent<Button>().interactable = false;
                // The child indices used here and in UpdateLevelPositions follow the button
                // prefab's hierarchy order, so reordering the prefab's children changes which
                // element is recoloured.
                instanceButton.transform.GetChild(3).GetComponent<Text>().color = secretLevelColorMuted;
            }

            levelButtons.Add(instanceButton);
            // Copies i on each iteration. A for-loop variable is shared by all closures, so
            // capturing i directly would make every button pass levelsList.Count.
            int tempIndex = i;
            instanceButton.GetComponent<Button>().onClick.AddListener(() => HideWeittThenLoadLevel(tempIndex));
        }
    }

    void Start()
    {
        // This relies on AwakeButOnlyAfterMenuTypist having already filled levelsList; otherwise
        // levelsCount and levelsSolved would both be empty.
        levelsCount = levelsList.Count;
        levelsSolved = new bool[levelsCount];

        LoadSaveData();             // Must load save data before MENU arrangements

        UpdateLevelPositions();     // Arrange Layout of Menu into Grid

        LoadLevel(currentLevel);    // Go directly to the current level on start.

        // LoadLevel switches to GAME mode, so the mode is set back to MENU afterwards. The saved
        // level stays active while the UI refreshes for the menu.
        gameManagerScr.gameMode = GameManager.GameMode.MENU;
        uiControllerScr.UpdateUI();
    }

    // LEVEL LOADING
    public void LoadLevel(int index)
    {
        // currentLevel is set first because the save, the title lookup and every Get helper below
        // read it.
        currentLevel = index;
        gameManagerScr.gameMode = GameManager.GameMode.GAME;
        // Saves the new currentLevel immediately, so a restart reopens this level through Start.
        SaveSystem.SaveGame(gameManagerScr, this, menuTypistScr);

        levelTitle.text = (index + 1) + ". " + GetLevelInfoScr().desc; // set title

        // Hide Other Levels
        HideAllLevels();

        // Show Current Level
        levelsList[currentLevel].SetActive(true);

        // Hide Weitt
        SetWeittIsActive(isActive:false);

        // Deactivates the level-select object and makes sure the level's LEVEL child is active.
        SetLevelsVisible(false);

        nextLevelButtonScr.interactable = false; // Must be done after Solved Save Data loaded

        gameManagerScr.gameMode = GameManager.GameMode.GAME;
        uiControllerScr.UpdateUI();
    }

    public void HideWeittThenLoadLevel(int index)
    {
        // In SOLVED_LEVELS mode a click fully resets the chosen level, replaying it after the win
        // graphic fades, instead of loading it normally.
        if(gameManagerScr.gameMode == GameManager.GameMode.SOLVED_LEVELS)
        {
            uiControllerScr.ResetLevel(fullReset:true, level:index);

            // Hides the level-select object itself, because in this branch LoadLevel does not run
            // to do it.
            transform.gameObject.SetActive(false);

            gameManagerScr.ReturnToRegularMusic();
        }
        else
        {
            LoadLevel(index);
        }
    }

    // RESET
    public void Reset()
    {
        // Returns the current level to a playable state: it clears the typed word, swaps the win
        // menu back for the in-game menu and hides WEITT in favour of LEVEL.
        WordChecker wordCheckerScr = textTyperRef.GetComponent<WordChecker>();
        wordCheckerScr.Reset();

        ingameMenuRef.SetActive(true);
        winMenuRef.SetActive(false);

        GetWeitt().SetActive(false);
        GetLevel().SetActive(true);

        gameManagerScr.gameMode = GameManager.GameMode.GAME;
    }

    public void ResetAll()
    {
        // Clears progress in memory only. The buttons' solved markers and the save file keep their
        // old state until UpdateLevelPositions or a save runs.
        for (int i = 0; i < levelsCount; i++)
        {
            levelsSolved[i] = false;
        }

        currentLevel = 0;
    }

    public void HideAllLevels()
    {
        foreach(GameObject levelObj in levelsList)
        {
            levelObj.SetActive(false);
        }
    }

    // VALUES AND COLLECTIONS

    // WEITTS
    public void SetWeittsHidden()
    {
        List<GameObject> weitts = GetWeitts();

        foreach(GameObject weitt in weitts)
        {
            weitt.SetActive(false);
        }
    }

    public void SetWeittIsActive(bool isActive)
    {
        // WEITT is hidden whatever isActive is. The flag only toggles the level's first child
        // whose name starts with "yestext", if there is one.
        GetWeitt().SetActive(false);
        GameObject currentLevelObj = levelsList[currentLevel];

        GameObject yesTextObj = GetGameObjectFromChildrenOf(currentLevelObj, "yestext");

        if(yesTextObj)
        {
            yesTextObj.SetActive(isActive);
        }
    }

    GameObject GetGameObjectFromChildrenOf(GameObject gameObj, string searchName)
    {
        for (int i = 0; i < gameObj.transform.childCount; i++) 
        {
            GameObject childGameObject = gameObj.transform.GetChild(i).gameObject;

            // Uses a prefix match and returns the first hit in child order, or null if there is
            // none. GetGameObjectsFromChildrenOf instead matches names exactly.
            if(childGameObject.name.StartsWith(searchName))
            {
                return childGameObject;
            }
        }

        return null;
    }

    public void UpdateLevelPositions()
    {
        RectTransform buttonRectTransform = button.GetComponent<RectTransform>();
        // Gives the number of buttons per row, rounded up so every level fits in rows rows. For
        // example, 20 levels over 4 rows gives 5, and 21 gives 6.
        int levelsPerRow = Mathf.CeilToInt((float)levelsList.Count / rows);
       
        for (int i = 0; i < levelsList.Count; i++)
        {
            int row = i / levelsPerRow;
            
            // Centres each row on x = 0. With 5 per row and button width w, column 2 gives 2w -
            // 2.5w + 0.5w = 0 and column 0 gives -2w. Each row sits one button height lower than
            // the one before.
            Vector3 posOffset = new Vector3(
                (i % levelsPerRow) * buttonRectTransform.rect.width - levelsPerRow/2f * buttonRectTransform.rect.width + 0.5f * buttonRectTransform.rect.width,
                -row * buttonRectTransform.rect.height,
                0f);

            // Once its secret is reported unlocked, a secret button is re-enabled, its number
            // switches to the secret colour and child 4 is hidden. Nothing here locks a button
            // again.
            if((i == secretLevelAdumbrate && menuTypistScr.GetSecretIsUnlocked("adumbrate")) ||
                (i == secretLevelDNA && menuTypistScr.GetSecretIsUnlocked("dna")) || 
                (i == secretLevelPetrichor && menuTypistScr.GetSecretIsUnlocked("petrichor")))
            {
                levelButtons[i].GetComponent<Button>().interactable = true;
                levelButtons[i].transform.GetChild(3).GetComponent<Text>().color = secretLevelColor;
                levelButtons[i].transform.GetChild(4).gameObject.SetActive(false);
            }

            // BUTTON POSITION + SOLVED VISIBLE
            levelButtons[i].transform.localPosition = posOffset;
            // The image on child 1 acts as the solved marker, so this loop also refreshes solved
            // state, which is why SetLevelSolved calls this method.
            levelButtons[i].transform.GetChild(1).GetComponent<Image>().enabled = levelsSolved[i];
        }
    }

    public GameObject GetLevel()
    {
        return levelsList[currentLevel].transform.Find("LEVEL").gameObject;
    }

    public GameObject GetWeitt()
    {
        return levelsList[currentLevel].transform.Find("WEITT").gameObject;
    }

    public List<GameObject> GetWeitts()
    {
        // Collects the direct children of the current WEITT that are named exactly "weitt".
        return GetGameObjectsFromChildrenOf(GetWeitt(), "weitt");
    }

    private List<GameObject> GetGameObjectsFromChildrenOf(GameObject gameObject, string searchString)
    {
        List<GameObject> results = new List<GameObject>();
        
        for(int i = 0; i < gameObject.transform.childCount; i++) 
        {
            GameObject childGameObject = gameObject.transform.GetChild(i).gameObject;

            if(childGameObject.name == searchString) 
            {
                results.Add(childGameObject);
            }
        }

        return results;
    }

    public LevelInfo GetLevelInfoScr()
    {
        GameObject level = levelsList[currentLevel];
        LevelInfo levelInfoScr = level.GetComponent<LevelInfo>();

        if(levelInfoScr)
        {
            return levelInfoScr;
        }

        return null;
    }

    // SAVE DATA
    private void LoadSaveData()
    {
        // FILE NOT EXIST? => ADD DEFAULT
        string path = Application.persistentDataPath + "/adumbrate.sve";
        
        // On first run, writes a default save so the load below always has a file to read.
        if (!File.Exists(path)) 
        {
            SaveSystem.SaveGame(this, menuTypistScr);
        }

        SaveData data = SaveSystem.LoadGame();

        if(data != null)
        {
            // INT
            gameManagerScr.seenKeyboardHint = data.seenKeyboardHint;
            gameManagerScr.aGameHasStarted = data.aGameHasStarted;
            currentLevel = data.currentLevel;

            // BOOL[]
            for(int i = 0; i < levelsCount; i++)
            {
                // Copies levelsCount entries, so the saved array must hold at least as many
                // entries as there are levels now.
                levelsSolved[i] = data.levelsSolved[i];
            }

            // SECRETS
            for (int i = 0; i < data.secretCount; i++) 
            {
                // Saved secret states overwrite the typist's entries by name. This happens before
                // Start calls UpdateLevelPositions, which reads them.
                menuTypistScr.secrets[data.secretNames[i]] = data.secretSolveds[i];
            }
        }
    }

    // VALUES

    public void SetLevelSolved(int levelId)
    {
        // Marks the level, refreshes the button markers, then saves, so the solved flag persists
        // right away.
        levelsSolved[levelId] = true;
        UpdateLevelPositions();
        SaveSystem.SaveGame(gameManagerScr, this, menuTypistScr);
    }

    public bool AreAllLevelsSolved()
    {
        // Secret levels count too, so every one of the levelsCount levels must be solved. With
        // zero levels the result is true.
        bool allSolved = true;

        for(int i = 0; i < levelsCount; i++)
        {
            if(!levelsSolved[i])
            {
                allSolved = false;
                break;
            }
        }

        return allSolved;
    }

    public GameObject GetCurrentLevel()
    {
        // -1 means no level is current.
        if(currentLevel == -1) {return null;}
        return levelsList[currentLevel];
    }

    public int GetCurrentLevelId()
    {
        return currentLevel;
    }

    public int GetNextLevelId()
    {
        if(currentLevel == -1) 
        {
            return 0;
        }

        int nextLevel = currentLevel;

        while(true)
        {
            // Walks forward from the level after currentLevel, wrapping around at the end, until
            // it comes back to currentLevel.
            nextLevel = (nextLevel + 1) % levelsCount;

            // No other level unsolved
            if(nextLevel == currentLevel)
            {
                // Current level still unsolved
                if(!levelsSolved[nextLevel])
                {
                    // The current level is offered again only when it is unsolved and the mode is
                    // LEVELS or SOLVED_LEVELS. Otherwise the loop ends and -2 is returned, meaning
                    // there is no next level.
                    if(gameManagerScr.gameMode == GameManager.GameMode.LEVELS || gameManagerScr.gameMode == GameManager.GameMode.SOLVED_LEVELS)
                    {
                        return nextLevel;
                    }
                }
                break;
            }

            // ADUMBRATE - ONLY ONCE UNLOCKED
            if(nextLevel == secretLevelAdumbrate && levelsSolved[nextLevel] == false && menuTypistScr.GetSecretIsUnlocked("adumbrate"))
            {
                return nextLevel;
            }

            // DNA - ONLY ONCE UNLOCKED
            if(nextLevel == secretLevelDNA && levelsSolved[nextLevel] == false && menuTypistScr.GetSecretIsUnlocked("dna"))
            {
                return nextLevel;
            }

            // PETRICHOR - ONLY ONCE UNLOCKED
            if(nextLevel == secretLevelPetrichor && levelsSolved[nextLevel] == false && menuTypistScr.GetSecretIsUnlocked("petrichor"))
            {
                return nextLevel;
            }

            // Skip Secret levels.
            if(nextLevel < (levelsCount - 3) && levelsSolved[nextLevel] == false)
            {
                return nextLevel;
            }
        }

        return -2;
    }

    public void SetLevelsVisible(bool setVisible)
    {
        // Shows or hides the level-select object; the current level's LEVEL child is activated
        // either way.
        gameObject.SetActive(setVisible);
        GetLevel().SetActive(true);
    }
}
