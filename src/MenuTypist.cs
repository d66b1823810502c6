/*
 * Turns letter keys pressed on the menu and level screens into on-screen letter objects, logs them
 * in a character buffer, and scans that buffer each frame for secret words. Start builds one
 * hidden template per letter, and WriteCharacter clones a template under charactersParent while
 * AddChar appends the same letter to myChars, so child and buffer positions normally stay in step.
 * When a secret word appears, UnlockLevel marks it found, saves, starts the dance and music, and
 * asks the coroutine runner to type "levelunlocked" after it. Update then ignores input until that
 * typing ends, and the next key or click starts StopLevelUnlockedDisplayCR, which shrinks and
 * removes those letters and rolls the counter back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

public class MenuTypist : MonoBehaviour
{
    /// <summary>
    /// Text typed after a found word. Its letters must be lowercase a to z because FakeTypeWord
    /// maps each one with char minus 'a', and its length is part of foundword_CombinedLength.
    /// </summary>
    public readonly string levelunlocked = "levelunlocked";

    public GameManager gameManagerScr;
    public AudioSource gameManagerAudioSource;
    public UIController uiControllerScr;
    public CoroutineRunner coroutineRunnerScr;
    public PencilDancer pencilDancerScr;
    public Levels levelsScr;
    public Animation pencilArmAnimation;
    public Transform alphabetParent;
    public Transform charactersParent;
    public GameObject characterPrefab;

    /// <summary>
    /// Keys are lowercase secret words and values say whether each is unlocked.
    /// SearchForSecretWords uppercases the keys, because the logged keys are uppercase.
    /// </summary>
    public Dictionary<string, bool> secrets = new Dictionary<string, bool>();

    public Vector3 location;
    public Vector3 scale;
    public Color winColor;

    private const int characters_count = 26;
    private const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

    //MAX_MENU_CHARS is a constant that denotes the maximum amount of menu characters that can be active at once.
    //Exceptionally high values like 3000 are fine, but it will delay the game's ability to process the 3000-th key event.
    private static int MAX_MENU_CHARS = 3000;

    //Set by UnlockLevel()
    private bool foundword = false;
    /// <summary>
    /// Buffer and child index where the found word starts.
    /// </summary>
    private int foundword_AtIndex = 0;
    /// <summary>
    /// Letters to remove once the display ends: the found word plus "levelunlocked".
    /// </summary>
    private int foundword_CombinedLength = 0;
    /// <summary>
    /// True from the find until FakeTypeWord finishes; while set, Update returns before reading any
    /// keys.
    /// </summary>
    private bool foundword_CurrentlyDisplayingDance = false;

    /// <summary>
    /// Hidden templates, one per letter, indexed 0 for A to 25 for Z.
    /// </summary>
    public GameObject[] characters = new GameObject[characters_count];
    /// <summary>
    /// Logged letters; counter is the number in use.
    /// </summary>
    private char[] myChars = new char[MAX_MENU_CHARS];
    private int counter = 0;

    private void Awake()
    {
        // Stops coroutines left over from an earlier run before the secrets are registered.
        coroutineRunnerScr.StopSmartCoroutine("FakeTypeWordCR");
        coroutineRunnerScr.StopSmartCoroutine("StopLevelUnlockedDisplayCR");

        secrets.Add("adumbrate", false); //Dark, dim, secret, hidden <-- acceptable synonyms
        secrets.Add("dna", false);
        secrets.Add("petrichor", false);
        secrets.Add("playcongrats", false);
        secrets.Add("thanksforplaying", false);
        // Called only once the dictionary is filled.
        levelsScr.AwakeButOnlyAfterMenuTypist();
    }

    private void Start()
    {
        // Each template stays inactive, so only the clones made by WriteCharacter are ever shown.
        // The collider is cut to 75% of the prefab size.
        for (int i = 0; i < characters_count; i++)
        {
            GameObject letter = Instantiate(characterPrefab, Vector3.zero, Quaternion.identity);
            letter.transform.parent = alphabetParent;
            letter.SetActive(false);

            letter.transform.localScale = scale;

            TextMesh myTextMesh = letter.GetComponent<TextMesh>();
            myTextMesh.text = alphabet[i].ToString();

            BoxCollider2D myBoxCollider = letter.GetComponent<BoxCollider2D>();
            myBoxCollider.size = myBoxCollider.size * 0.75f;

            characters[i] = letter;
        }
    }

    public void ResetAllSecretLevels()
    {
        counter = 0; //Allows you to do the DNA typing multiple times
        coroutineRunnerScr.StopSmartCoroutine("StopLevelUnlockedDisplayCR");

        // The keys are copied first, because assigning through the indexer while enumerating the
        // dictionary itself can invalidate the enumerator.
        List<string> myKeys = new List<string>(secrets.Keys);
        foreach (string myKey in myKeys)
        {
            secrets[myKey] = false;
        }
        levelsScr.UpdateLevelPositions();
    }

    public bool GetSecretIsUnlocked(string secret)
    {
        // An unknown name throws KeyNotFoundException rather than returning false.
        return secrets[secret];
    }

    private void Update()
    {
        // While a found word is on show, a key or click only ends the display, and only after the
        // typing has finished.
        if (foundword == true)
        {
            //WaitForInputToEndLevelUnlockedDisplay
            if (Input.anyKeyDown || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
                if (!foundword_CurrentlyDisplayingDance)
                {
                    //Don't move on yet, wait for Dance to Stop()
                    coroutineRunnerScr.StartSmartCoroutine("StopLevelUnlockedDisplayCR"); //cut the displaying dance short
                    foundword = true;
                }

            //If it's still dancing, don't take in any inputs
            if (foundword_CurrentlyDisplayingDance)
                return;
        }

        //Accepted Modes: MENU | LEVELS | SOLVED_LEVELS
        if (gameManagerScr.gameMode != GameManager.GameMode.MENU &&
            gameManagerScr.gameMode != GameManager.GameMode.LEVELS &&
            gameManagerScr.gameMode != GameManager.GameMode.SOLVED_LEVELS)
            return;

        //Search for each secret.
        SearchForSecretWords();

        if (counter >= MAX_MENU_CHARS)
            return;

        //Write characters as you press them
        foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKeyDown(k))
            {
                // Only letter keys are logged.
                if (k >= KeyCode.A && k <= KeyCode.Z)
                {
                    WriteCharacter(k);
                }
            }
        }
    }

    private void WriteCharacter(KeyCode key)
    {
        // For KeyCode.C, index is 2, which picks the "C" template, and ToString gives 'C',
        // uppercase like the search words.
        int index = (int)key - (int)KeyCode.A;
        char character = key.ToString()[0];
        WriteCharacter(index, character);
    }

    private void WriteCharacter(int intToWrite, char charToWrite)
    {
        // The template is inactive, so the clone starts inactive too and has to be switched on.
        GameObject instance = Instantiate(characters[intToWrite], location, Quaternion.identity);
        instance.transform.parent = charactersParent;
        instance.SetActive(true);

        AddChar(charToWrite); //Logging
    }

    public void CleanOutMenuTyping()
    {
        coroutineRunnerScr.StopSmartCoroutine("FakeTypeWordCR");
        coroutineRunnerScr.StopSmartCoroutine("StopLevelUnlockedDisplayCR");

        // The count is read once. Destroy takes effect at the end of the frame, so GetChild(i)
        // keeps pointing at the same children throughout the loop.
        int mc = charactersParent.childCount;
        if (mc > 0)
        {
            for (int i = 0; i < mc; i++)
            {
                Destroy(charactersParent.GetChild(i).gameObject);
            }
        }
        counter = 0;
    }

    private void AddChar(char character)
    {
        // The counter is capped at MAX_MENU_CHARS - 1 = 2999. At 2999, a letter is written to slot
        // 2999, counter becomes 3000, and Min sets it back to 2999, so each later letter
        // overwrites that last slot.
        myChars[counter] = character;
        counter++;

        counter = Mathf.Min(counter, MAX_MENU_CHARS - 1);
    }

    private void SearchForSecretWords()
    {
        if (foundword == true)
            return;


        // At most one word unlocks per frame; the foundword check above blocks further searches
        // until the display is dismissed.
        foreach (KeyValuePair<string, bool> item in secrets)
        {
            //Ignore the ones that have been found
            if (item.Value == true)
                continue;

            int ind = SearchForWord(item.Key.ToUpper());
            if (ind >= 0)
            {
                UnlockLevel(item.Key, ind);
                break;
            }
        }
    }

    private void UnlockLevel(string word, int index)
    {
        // These two words trigger an event, wipe the typed letters and return without setting
        // their flag, so they can be typed again.
        if (word == "playcongrats")
        {
            CleanOutMenuTyping();
            uiControllerScr.PlayCongratsEvent();

            return;
        }

        if (word == "thanksforplaying")
        {
            CleanOutMenuTyping();

            //Point at the Thanks for playing message
            pencilArmAnimation.Play("ArmWave");

            return;
        }

        // Hides the level list during the dance; StopLevelUnlockedDisplay shows it again for the
        // same two modes.
        switch (gameManagerScr.gameMode)
        {
            case GameManager.GameMode.LEVELS:
                levelsScr.gameObject.SetActive(false);
                break;
            case GameManager.GameMode.SOLVED_LEVELS:
                levelsScr.gameObject.SetActive(false);
                break;
        }

        pencilDancerScr.StartDancing();

        gameManagerScr.SetMusicClip(2, 0.75f);

        // Invoke runs the method by name 29 seconds later, even if the display has already been
        // dismissed.
        Invoke("ReturnToRegularMusic_Local", 29f);

        // The search runs every frame, so a word is normally found as its last letter arrives.
        // index + word.Length is then the child index where the typed "levelunlocked" letters will
        // land.
        coroutineRunnerScr.StartSmartCoroutine("FakeTypeWordCR", levelunlocked, index + word.Length);

        foundword = true;
        foundword_AtIndex = index;
        // For "dna" this is 3 + 13 = 16.
        foundword_CombinedLength = word.Length + levelunlocked.Length;
        foundword_CurrentlyDisplayingDance = true;

        secrets[word] = true;
        levelsScr.UpdateLevelPositions();

        for (int i = 0; i < word.Length; i++)
        {
            charactersParent.GetChild(index + i).gameObject.AddComponent<SecretUnveiled>();
            // Offsets spread evenly over the word: for "dna" they are 0, 1/3 and 2/3.
            charactersParent.GetChild(index + i).gameObject.GetComponent<SecretUnveiled>().SetOffset(i * (1f / word.Length));

            charactersParent.GetChild(index + i).gameObject.GetComponent<SecretUnveiled>().SetColor(winColor);
        }

        // Saves after the flag is set, so the unlock is kept.
        SaveSystem.SaveGame(gameManagerScr, levelsScr, this);
    }

    private int SearchForWord(string word)
    {
        // For counter 5 and "DNA", the start positions tried are 0, 1 and 2, and the first full
        // match is returned.
        if (counter < word.Length)
            return -1;

        //for each character in myChars[]

        for (int i = 0; i <= counter - word.Length; i++)
        {
            bool valid = true;
            for (int j = 0; j < word.Length; j++)
            {
                if (myChars[i + j] != word[j])
                {
                    valid = false;
                    break;
                }
            }

            if (valid == true)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Waits 1.5 s, types one letter every 0.1 s and tags each one with SecretUnveiled, then waits
    /// 0.5 s before clearing the flag that blocks input in Update.
    /// </summary>
    public IEnumerator FakeTypeWord(string word, int index)
    {
        yield return new WaitForSeconds(1.5f);

        int i = 0;
        while (i < word.Length)
        {
            // Expects lowercase a to z: 'l' - 'a' = 11 picks the "L" template. The lowercase char
            // it logs cannot match the uppercase search patterns.
            WriteCharacter(word[i] - 'a', word[i]); //Converts char into index
            // Skips tagging when no child exists at that index.
            if (index + i < charactersParent.childCount)
            {
                charactersParent.GetChild(index + i).gameObject.AddComponent<SecretUnveiled>();
                charactersParent.GetChild(index + i).gameObject.GetComponent<SecretUnveiled>().SetValues(i * (1f / word.Length), 0.5f, 100f, 0.8f, 0.2f, 5f);
            }
            yield return new WaitForSeconds(0.1f);
            i++;
        }
        yield return new WaitForSeconds(0.5f);

        foundword_CurrentlyDisplayingDance = false;
    }

    /// <summary>
    /// For 21 frames (i from 20 down to 0), shrinks the radii of every letter in the found range
    /// from 0.8 and 0.2 down to 0. It then destroys those letters back to front and lowers counter
    /// by their count, so for "dna" typed alone, 16 goes back to 0. Each child in the range needs a
    /// SecretUnveiled, as added by UnlockLevel and FakeTypeWord.
    /// </summary>
    public IEnumerator StopLevelUnlockedDisplay()
    {
        pencilDancerScr.StopDancing();

        int i = 20;
        while (i >= 0)
        {
            for (int j = foundword_AtIndex; j < foundword_AtIndex + foundword_CombinedLength; j++)
            {
                if (j < charactersParent.childCount)
                    charactersParent.GetChild(j).gameObject.GetComponent<SecretUnveiled>().SetRadius(0.8f * i / 20f, 0.2f * i / 20f, 15f);
            }
            yield return null;
            i--;
        }

        for (int j = foundword_AtIndex + foundword_CombinedLength - 1; j >= foundword_AtIndex; j--)
        {
            if (j < charactersParent.childCount)
                Destroy(charactersParent.GetChild(j).gameObject);
        }

        counter -= foundword_CombinedLength;
        foundword = false;
        foundword_AtIndex = 0;
        foundword_CombinedLength = 0;
        foundword_CurrentlyDisplayingDance = false;

        switch (gameManagerScr.gameMode)
        {
            case GameManager.GameMode.LEVELS:
                levelsScr.gameObject.SetActive(true);
                break;
            case GameManager.GameMode.SOLVED_LEVELS:
                levelsScr.gameObject.SetActive(true);
                break;
        }
    }

    public void ReturnToRegularMusic_Local()
    {
        gameManagerScr.ReturnToRegularMusic();
    }

    /// <summary>
    /// Types a word at 0.1 s per letter, with no tagging and no change to the found-word state.
    /// </summary>
    public void FakeTypeWord_PlainInit(string word)
    {
        StartCoroutine(FakeTypeWord_Plain(word));
    }

    public IEnumerator FakeTypeWord_Plain(string word)
    {
        int i = 0;
        while (i < word.Length)
        {
            WriteCharacter(word[i] - 'a', word[i]); //Converts char into index
            yield return new WaitForSeconds(0.1f);
            i++;
        }
    }
}
