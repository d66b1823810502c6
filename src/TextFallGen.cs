/*
 * Builds 26 hidden letter templates, then in GAME mode turns each A–Z key press into a physics
 * letter. Each letter is launched from the pencil's direction and fed to WordChecker, a typing
 * sound plays with a randomised pitch, and subscribed pupils are pointed at it. When a word is
 * found, SetFoundwordValues tags its letters with SecretUnveiled. PerformTextSpin then resets both
 * pencils and, after a delay, shrinks and destroys those letters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextFallGen : MonoBehaviour {
    public GameObject characterPrefab;
    public float spawnForce = 10f;
    public AudioClip typeSound;
    public AudioClip[] typingSounds;
    public float[] typingVolumes = { 0.1f };
    public float[] typingPitches = { 1.0f };

    private const int characters_count = 26;
    /// <summary>
    /// Position i holds the letter for template i, so characters[0] shows A and characters[25]
    /// shows Z.
    /// </summary>
    private const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    public GameObject[] characters = new GameObject[characters_count];
    
    private int audioIndex;
    private float audioPitchRange;
    private AudioSource audioSource;
    
    private Transform drawnTransformRef;
    private GameObject charactersParent;
    private WordChecker wordCheckerScr;
    public Vector3 location = Vector3.zero;
    
    public GameManager gameManagerScr;
    public Pupil[] subscribers;
    public Levels levelsScr;
    public MenuTypist menuTypistScr;
    public PencilRotator pencilRotatorScr;
    public PencilRotator pencilShadowRotatorScr;
    public PencilMover pencilMoverScr;

    public Button nextLevelButtonScr;


    private void Awake() {
        audioSource = gameObject.GetComponent<AudioSource>();
        // Objects tagged Respawn and WrittenCharacters must exist when Awake runs: one gives the
        // spawn point, the other the parent and WordChecker for written letters.
        drawnTransformRef = GameObject.FindGameObjectWithTag("Respawn").transform;
        charactersParent = GameObject.FindGameObjectWithTag("WrittenCharacters");
        wordCheckerScr = charactersParent.GetComponent<WordChecker>();
    }

    private void Start() {
        // creates and customises the alphabet
        for (int i = 0; i < characters_count; i++) {
            GameObject letter = Instantiate(characterPrefab, Vector3.zero, Quaternion.identity);
            letter.transform.parent = this.transform;

            // hide 'em all
            letter.SetActive(false);
            
            TextMesh tm = letter.GetComponent<TextMesh>();

            // assign the letter to the character
            tm.text = alphabet[i].ToString();
            
            // make the hitbox a little smaller
            BoxCollider2D bc = letter.GetComponent<BoxCollider2D>();
            bc.size = bc.size * 0.75f;
            characters[i] = letter;
        }

        // Indexes typingSounds, typingVolumes and typingPitches at 7, so each needs at least eight
        // entries.
        SetTypingClip(7);
    }

    
    void Update() {
        if (gameManagerScr.gameMode != GameManager.GameMode.GAME) return; 

        // key listener to process the letter
        foreach(KeyCode code in System.Enum.GetValues(typeof(KeyCode))) {
            // The range test relies on KeyCode.A to KeyCode.Z being consecutive values, and every
            // letter pressed in the same frame spawns its own character.
            if (Input.GetKeyDown(code) && code >= KeyCode.A && code <= KeyCode.Z) {
                // The hint flag is set and saved only on the first letter typed.
                if (!gameManagerScr.seenKeyboardHint) {
                    gameManagerScr.seenKeyboardHint = true;
                    SaveSystem.SaveGame(gameManagerScr, levelsScr, menuTypistScr);
                }
                WriteCharacter(code);
                // Re-rolls the pitch for the next press, e.g. base 1.0 with range 0.5 gives a
                // pitch between 0.5 and 1.5.
                audioSource.pitch = typingPitches[audioIndex] + Random.Range(-audioPitchRange, audioPitchRange);
                nextLevelButtonScr.interactable = true;
            }
        }
    }

    private void WriteCharacter(KeyCode key) {
        // KeyCode.C minus KeyCode.A gives 2, which selects the C template.
        int intToWrite = (int)key - (int)KeyCode.A;
        
        // instantiate the letter
        GameObject instance = Instantiate(characters[intToWrite], drawnTransformRef.position, Quaternion.identity);
        instance.transform.parent = charactersParent.transform;
        // Templates are kept inactive, so each clone must be activated.
        instance.SetActive(true);

        // make letter launch from the pencil
        Rigidbody2D rb = instance.GetComponent<Rigidbody2D>();
        rb.AddForce(pencilRotatorScr.angleExport * spawnForce);

        // check the container for a solution
        wordCheckerScr.AddChar(key.ToString()[0]);
        wordCheckerScr.LookForSolution();


        audioSource.PlayOneShot(typeSound);
        foreach (Pupil pupil in subscribers) {
            pupil.SetCurrentTarget(instance.transform);
        }
    }

    // only used for testing
    private void WriteCharacter(int intToWrite, char charToWrite) {
        // intToWrite is ignored; the character is upper-cased and parsed as a KeyCode name, so 'c'
        // becomes KeyCode.C.
        KeyCode key = (KeyCode)System.Enum.Parse(typeof(KeyCode), charToWrite.ToString().ToUpper());
        WriteCharacter(key);
    }

    public void SetTypingClip(int clipIndex) {
        audioIndex = clipIndex;
        typeSound = typingSounds[clipIndex];
        audioSource.volume = typingVolumes[clipIndex];
        audioSource.pitch = typingPitches[clipIndex] + Random.Range(-audioPitchRange, audioPitchRange);
    }

    public void SetTypingPitchRange(float clipPitchRange) {
        audioPitchRange = clipPitchRange;
    }


    private int foundword_AtIndex;
    private int foundword_WordLength;
    public void SetFoundwordValues(bool newFoundword, int newFoundword_AtIndex, string word) {
        foundword_AtIndex = newFoundword_AtIndex;
        foundword_WordLength = word.Length;

        for (int i = 0; i < word.Length; i++) {
            // Written letters are found at child index foundword_AtIndex + i + 26. Each gets a
            // SecretUnveiled with offsets spread evenly, e.g. 0, 0.25, 0.5 and 0.75 for a
            // four-letter word.
            charactersParent.transform.GetChild(foundword_AtIndex + i + characters_count).gameObject.AddComponent<SecretUnveiled>();
            charactersParent.transform.GetChild(foundword_AtIndex + i + characters_count).gameObject.GetComponent<SecretUnveiled>().SetSimulation(false);
            charactersParent.transform.GetChild(foundword_AtIndex + i + characters_count).gameObject.GetComponent<SecretUnveiled>().SetOffset(i * (1f / word.Length));
        }
    }

    public void PerformTextSpin() {
        // SetFoundwordValues must run first so that StopLevelSolvedDisplay finds the word's
        // letters.
        StartCoroutine(ResetPencil());
        StartCoroutine(StopLevelSolvedDisplay());
        
    }

    IEnumerator ResetPencil() {
        // Runs for 101 frames with one rotation step per frame.
        for (int i = 100; i >= 0; i--) {
            pencilRotatorScr.RotateTowardsHome(0.3f);
            pencilShadowRotatorScr.RotateTowardsHome(0.3f);
            yield return null;
        }
    }

    IEnumerator StopLevelSolvedDisplay() {
        yield return new WaitForSeconds(2.7f);

        pencilMoverScr.MovePencilToCorner();

        // Over 101 frames both radii shrink linearly to zero, e.g. j = 50 gives 0.4 and 0.1.
        for(int j = 100; j >= 0; j--) {
            for (int i = foundword_AtIndex; i < foundword_AtIndex + foundword_WordLength; i++) {
                charactersParent.transform.GetChild(i + characters_count).gameObject.GetComponent<SecretUnveiled>().SetRadius(0.8f*j/100, 0.2f*j/100, 15);
            }
            yield return null;
        }

        // Destroys the word's letters from last to first.
        for (int i = foundword_AtIndex + foundword_WordLength - 1; i >= foundword_AtIndex; i--) {
            Destroy(charactersParent.transform.GetChild(i + characters_count).gameObject);
        }
        
        // reduces the container count
        wordCheckerScr.myLocationsCount -= foundword_WordLength;
        foundword_AtIndex = 0;
        foundword_WordLength = 0;
    }
}
