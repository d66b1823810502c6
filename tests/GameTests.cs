/*
 * Plays the game as a user would through Play's helpers: pressing keys, clicking buttons by label
 * and running frames. It then checks the game mode, the text Display renders, the save read back
 * through SaveSystem, the music clip and the clip named by Playing. Each test starts from a
 * freshly built scene in the first-run menu with its own empty save folder, so any progress comes
 * from the test itself. Some tests set Scene.levels.levelsSolved directly to skip levels, and a
 * mid-test Scene.Load stands for a later run reading the same save.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Mode_ = GameManager.GameMode;

/// <summary>One test a job, played through the scene as a user would.</summary>
public class GameTests : Play
{
    /// <summary>
    /// n is 1-based, as on the button labels: LevelButton(1) is child 0 and LevelButton(20) is
    /// child 19.
    /// </summary>
    static Transform LevelButton(int n) => Scene.levels.transform.GetChild(n - 1);

    [Fact]
    public void FirstRunSavesAndShowsTheFirstMenuWithTheSecretLevelsLocked()
    {
        // Only the scene load and 0.1 s of frames have run, so the save is written at startup.
        Assert.True(File.Exists(SavePath));
        Assert.Equal(Mode_.MENU, Mode);
        Assert.True(Find("MainMenuContent1").activeInHierarchy);
        Assert.False(Find("MainMenuContent2").activeInHierarchy);
        Assert.Equal(20, Scene.levels.transform.childCount);
        // Seven to a row, 100 wide: the eighth button starts the second row.
        Assert.Equal(new Vector3(-300, -100, 0).ToString(), LevelButton(8).localPosition.ToString());
        for (int n = 1; n <= 20; n++)
        {
            // On a first run only buttons 1 to 17 can be pressed, and child 4 is active on all 20;
            // the secret-word test shows it turning inactive on unlock.
            Assert.Equal(n <= 17, LevelButton(n).GetComponent<Button>().interactable);
            Assert.True(LevelButton(n).GetChild(4).gameObject.activeSelf);
        }
    }

    [Fact]
    public void ContinuePlaysTheSavedLevelAndShowsTheKeyboardHintAfterFiveSeconds()
    {
        // Loading the scene again after starting level 3 stands for a restart, so Continue has to
        // bring back level 3 from the save.
        PlayLevel(3);
        Scene.Load();
        Run(0.1f);
        Click("Continue");
        Assert.Equal(Mode_.GAME, Mode);
        Assert.Contains("3. A board that tips", Screen);
        Assert.True(SaveSystem.LoadGame().aGameHasStarted);
        // The hint is absent at first and shows only after 5 more seconds of frames.
        Assert.DoesNotContain("KeyboardHint", Screen);
        Run(5f);
        Assert.Contains("sprite KeyboardHint", Screen);
    }

    [Fact]
    public void ATypedLetterFallsFromThePencilTipPlaysItsSoundAndDrawsThePupils()
    {
        PlayLevel(8);
        Vector3 tip = GameObject.FindGameObjectWithTag("Respawn").transform.position;
        Assert.False(Scene.levels.nextLevelButtonScr.interactable);
        Type("q");
        // The text generator holds 26 children before any typing, as the Reset and replay tests
        // check, so the first typed letter is child 26.
        Transform letter = Written.GetChild(26);
        Assert.Equal("Q", letter.GetComponent<TextMesh>().text);
        // Type runs one frame after the key, so the letter is still within 0.2 of the pencil tip
        // found by the Respawn tag.
        Assert.True(Vector3.Distance(tip, letter.position) < 0.2f);
        var sound = Scene.textFallGen.GetComponent<AudioSource>();
        Assert.Equal("Type8", sound.lastOneShot.name);
        Assert.Equal(1, sound.oneShotCount);
        // The first letter marks the hint seen, in memory and in the save, and turns on the
        // next-level button, which was off before the key.
        Assert.True(Scene.gameManager.seenKeyboardHint);
        Assert.True(SaveSystem.LoadGame().seenKeyboardHint);
        Assert.True(Scene.levels.nextLevelButtonScr.interactable);
        Run(1f);
        Assert.True(letter.position.y < tip.y - 1);
        Assert.False(Find("KeyboardHinter").activeSelf);
        // Each pupil's offset should point at the letter. A dot product of the unit vectors' x and
        // y parts above 0.99 allows at most about 8 degrees between them.
        foreach (Pupil pupil in Scene.textFallGen.subscribers)
        {
            Vector3 toLetter = (letter.position - pupil.transform.parent.position).normalized;
            Vector3 look = pupil.transform.localPosition.normalized;
            Assert.True(toLetter.x * look.x + toLetter.y * look.y > 0.99f);
        }
    }

    [Fact]
    public void ASolutionAmongOtherLettersSolvesTheLevelAndPlaysTheWin()
    {
        PlayLevel(1);
        // yes sits among other letters and still solves the level; the screen shows Q plain and
        // YES in green.
        Type("qyesz");
        Assert.Equal(Mode_.SOLVED, Mode);
        Assert.True(SaveSystem.LoadGame().levelsSolved[0]);
        Assert.Contains("letters: Q{green:YES}", Screen);
        // Child 27 is Y, the second letter. Its body stops being simulated once solved, yet it
        // still moves within a second.
        Assert.False(Written.GetChild(27).GetComponent<Rigidbody2D>().simulated);
        Vector3 start = Written.GetChild(27).localPosition;
        // Timings counted from the solving key: Win music by 1 s, every weitt shown nearly opaque
        // with PencilClip by 3 s, and the message by 7 s. Only then does Space open the
        // solved-levels list.
        Run(1f);
        Assert.Equal("Win", Music);
        Assert.NotEqual(start.ToString(), Written.GetChild(27).localPosition.ToString());
        Run(2f);
        foreach (GameObject weitt in Scene.levels.GetWeitts())
            Assert.True(weitt.activeInHierarchy && weitt.GetComponent<SpriteRenderer>().color.a > 0.9f);
        Assert.Equal("PencilClip", Playing("Pencil"));
        Run(4f);
        Assert.Contains("Yes! Every word starts with one letter.", Screen);
        Engine.PressKey(KeyCode.Space);
        Engine.Frame(1f / 60f);
        Assert.Equal(Mode_.SOLVED_LEVELS, Mode);
    }

    [Fact]
    public void NextShowsTheSolvedMarksAndTheEndingOnceEveryLevelIsSolved()
    {
        PlayLevel(1);
        Solve();
        Click("Next");
        Assert.Equal(Mode_.SOLVED_LEVELS, Mode);
        Assert.Contains("[1 solved] [2]", Screen);
        // Indexes 2 to 19 are levels 3 to 20, so with level 1 solved only level 2 remains. Solving
        // it makes Next open the ending.
        for (int i = 2; i < 20; i++) Scene.levels.levelsSolved[i] = true;
        Click("2");
        Run(1f);
        Solve();
        Click("Next");
        Assert.Equal(Mode_.CONGRATS, Mode);
        Assert.True(Find("WinGame").activeSelf);
        Assert.Equal("PencilGoLeft", Playing("Pencil"));
        Assert.Null(Display.FindButton("Next"));
        Run(2.1f);
        Assert.Equal(Congrats.CongratsState.JUMPING, Scene.congrats.state);
    }

    [Fact]
    public void WithOnlyLockedSecretLevelsLeftNextTypesTheHintWords()
    {
        PlayLevel(1);
        // Indexes 1 to 16 plus level 1 cover all 17 open levels, leaving only the three locked
        // secret levels.
        for (int i = 1; i < 17; i++) Scene.levels.levelsSolved[i] = true;
        Solve();
        Click("Next");
        Assert.Equal(Mode_.SOLVED_LEVELS, Mode);
        // Invoked directly, so nothing depends on Display finding a labelled button. After 1 s the
        // letters read LOCKED.
        Scene.levels.nextLevelButtonScr.onClick.Invoke();
        Run(1f);
        Assert.Contains("letters: LOCKED", Screen);
    }

    [Fact]
    public void TheLevelListOpensClosesLoadsAndReplaysASolvedLevel()
    {
        PlayLevel(1);
        Click("Levels");
        Assert.Equal(Mode_.LEVELS, Mode);
        Assert.True(Scene.levels.gameObject.activeSelf);
        // Levels is a toggle: a second click closes the list and returns to the game.
        Click("Levels");
        Assert.Equal(Mode_.GAME, Mode);
        Assert.False(Scene.levels.gameObject.activeSelf);
        Click("Levels");
        Click("3");
        Assert.Contains("3. A board that tips", Screen);
        Assert.True(Find("Seesaw").activeInHierarchy);
        Solve();
        Click("Next");
        // Picking the solved level 3 restarts it with only the 26 base children, so the earlier
        // letters are gone.
        Click("3");
        Run(1f);
        Assert.Equal(Mode_.GAME, Mode);
        Assert.Equal(26, Written.childCount);
        Assert.Equal("InGame", Music);
    }

    [Fact]
    public void ResetClearsTheLettersAndReplayStartsTheSolvedLevelAgain()
    {
        PlayLevel(1);
        Type("abc");
        // Reset removes the typed letters but stays in the game.
        Click("Reset");
        Assert.Equal(26, Written.childCount);
        Assert.Equal(Mode_.GAME, Mode);
        Solve();
        Click("Replay");
        Assert.Equal("PencilClip2", Playing("Pencil"));
        Run(1f);
        Assert.Equal(Mode_.GAME, Mode);
        Assert.Equal("InGame", Music);
        Assert.Contains("1. Say yes", Screen);
        // Replayed once more, the level is still solved by the same word after a 3 s wait.
        Type("yes");
        Run(1f);
        Click("Replay");
        Run(3f);
        Type("yes");
        Assert.Equal(Mode_.SOLVED, Mode);
    }

    [Fact]
    public void MenuReturnsToTheMainMenuFromALevelAndFromASolvedLevel()
    {
        PlayLevel(1);
        // After a game has started, the menu shows its second content, and Level1 stays hidden
        // until Continue.
        Click("Menu");
        Assert.Equal(Mode_.MENU, Mode);
        Assert.True(Find("MainMenuContent2").activeInHierarchy);
        Assert.False(Find("Level1").activeSelf);
        Click("Continue");
        Assert.True(Find("Level1").activeSelf);
        Solve();
        Click("Menu");
        Assert.Equal(Mode_.MENU, Mode);
        Assert.Equal("PencilClip2", Playing("Pencil"));
        Run(1f);
        Assert.DoesNotContain("weitt", Screen);
    }

    [Fact]
    public void NewGameAsksThenClearsProgressAndSecretsAndRebuildsTheScene()
    {
        // Typing dna unlocks a secret, so New Game must clear secrets as well as levels.
        Type("dna");
        Run(0.1f);
        PlayLevel(1);
        Click("Menu");
        Click("New Game");
        Assert.True(Find("NewGameOptions").activeInHierarchy);
        Click("No");
        Assert.False(Find("NewGameOptions").activeInHierarchy);
        Click("New Game");
        GameManager before = Scene.gameManager;
        Click("Yes");
        Run(0.1f);
        // Yes rebuilds the scene with a new GameManager and a fresh save, so level 19, dna's
        // level, is locked again.
        Assert.NotSame(before, Scene.gameManager);
        SaveData save = SaveSystem.LoadGame();
        Assert.False(save.aGameHasStarted);
        Assert.DoesNotContain(true, save.secretSolveds);
        Assert.True(Find("MainMenuContent1").activeInHierarchy);
        Assert.False(LevelButton(19).GetComponent<Button>().interactable);
    }

    [Fact]
    public void NewGameCanBePressedOnlyWithProgressToClear()
    {
        PlayLevel(1);
        Click("Menu");
        // Merely starting level 1 leaves New Game off; it turns on once a level is solved.
        Assert.Contains("[New Game (off)]", Screen);
        Click("Continue");
        Solve();
        Click("Menu");
        Assert.Contains("[New Game]", Screen);
    }

    [Fact]
    public void CreditsToggleAndQuitEndsThePlayer()
    {
        Click("Credits");
        Assert.Contains("Thanks for playing!", Screen);
        Click("Credits");
        Assert.DoesNotContain("Thanks for playing!", Screen);
        Click("Quit");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void DebugShowsAndHidesTheCurrentLevelsEdges()
    {
        PlayLevel(3);
        Assert.DoesNotContain("edge:", Screen);
        // DEBUG labels the level's edges, here Seesaw and Floor, and becomes OFF; OFF hides them
        // and restores the DEBUG label.
        Click("DEBUG");
        Assert.Contains("edge: Seesaw", Screen);
        Assert.Contains("edge: Floor", Screen);
        Click("OFF");
        Assert.DoesNotContain("edge:", Screen);
        Assert.Contains("[DEBUG]", Screen);
    }

    [Fact]
    public void SecretWordsTypedInTheMenuUnlockTheirLevels()
    {
        // hi is not a secret, and the secrets typed after it still unlock.
        Type("hi");
        Assert.Contains("letters: HI", Screen);
        string[] secrets = { "adumbrate", "dna", "petrichor" };
        for (int i = 0; i < 3; i++)
        {
            Type(secrets[i]);
            Run(0.1f);
            // Secret i opens button 18 + i: adumbrate opens 18, dna 19 and petrichor 20.
            Assert.True(LevelButton(18 + i).GetComponent<Button>().interactable);
            Assert.False(LevelButton(18 + i).GetChild(4).gameObject.activeSelf);
            Assert.Contains(secrets[i], SaveSystem.LoadGame().secretNames);
            Assert.True(Scene.menuTypist.GetSecretIsUnlocked(secrets[i]));
            Assert.Equal("PencilDancer", Playing("Pencil"));
            Assert.Equal("Unlocked", Music);
            // After 3.5 s the word shows in upper case before LEVELUNLOCKED. Any key clears the
            // message within 0.5 s and stops the pencil.
            Run(3.5f);
            Assert.Contains(secrets[i].ToUpper() + "}LEVELUNLOCKED", Screen);
            Type("x");
            Run(0.5f);
            Assert.DoesNotContain("LEVELUNLOCKED", Screen);
            Assert.Equal("PencilStop", Playing("Pencil"));
        }
        SaveData save = SaveSystem.LoadGame();
        Assert.Equal(3, System.Array.FindAll(save.secretSolveds, s => s).Length);
        // 30 s after the last unlock, InGame music is back at full volume.
        Run(30f);
        Assert.Equal("InGame", Music);
        Assert.Equal(1f, Scene.gameManager.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void PlaycongratsPlaysTheEndingAndThanksforplayingWavesTheArm()
    {
        Click("Play");
        Click("Levels");
        // With the level list open, thanksforplaying waves the arm and keeps the list, and
        // playcongrats jumps straight to the ending.
        Type("thanksforplaying");
        Run(0.1f);
        Assert.Equal("ArmWave", Playing("PencilArm"));
        Assert.True(Scene.levels.gameObject.activeSelf);
        Type("playcongrats");
        Run(0.1f);
        Assert.Equal(Mode_.CONGRATS, Mode);
        Assert.Equal(Congrats.CongratsState.JUMPING, Scene.congrats.state);
    }

    [Fact]
    public void TheEndingRunsItsStatesDreamsScrollsAndReturnsToTheMenu()
    {
        Type("playcongrats");
        Run(0.1f);
        // Counted from the last key: PencilEndGame at 0.1 s, DREAMING at 3, weitt sprite at 4,
        // drifting at 5, ENDDREAM at 20, PENCILandPAD at 24, ENDGAME at 26, ThanksForPlaying at
        // 27, scrolling at 31, EndGame past x = -700 at 31.5, and ENDGAME_END at 32.5.
        Assert.Equal("PencilEndGame", Playing("Pencil"));
        Run(2.9f);
        Assert.Equal(Congrats.CongratsState.DREAMING, Scene.congrats.state);
        Run(1f);
        Assert.Contains("sprite weitt", Screen);
        Run(1f);
        Assert.Equal(Congrats.CongratsState.DREAMINGandDRIFTING, Scene.congrats.state);
        Assert.Equal("PencilDream", Playing("Pencil"));
        Run(15f);
        Assert.Equal(Congrats.CongratsState.ENDDREAM, Scene.congrats.state);
        Run(4f);
        Assert.Equal(Congrats.CongratsState.PENCILandPAD, Scene.congrats.state);
        Assert.Equal("NotepadClip", Playing("Notepad"));
        Run(2f);
        Assert.Equal(Congrats.CongratsState.ENDGAME, Scene.congrats.state);
        Run(1f);
        Assert.Contains("sprite ThanksForPlaying", Screen);
        Run(4f);
        Assert.Equal(Congrats.CongratsState.ENDGAME_SCROLLING, Scene.congrats.state);
        Run(0.5f);
        Assert.True(Find("EndGame").transform.localPosition.x < -700);
        Run(1f);
        Assert.Equal(Congrats.CongratsState.ENDGAME_END, Scene.congrats.state);
        // In the last state any key returns to the menu, hides WinGame and stops the pencil.
        Type("x");
        Assert.Equal(Mode_.MENU, Mode);
        Assert.False(Find("WinGame").activeSelf);
        Assert.Equal("PencilStop", Playing("Pencil"));
    }

    [Fact]
    public void TheOptionGridsChangeTheMusicAndTheTypingSound()
    {
        Engine.PickGridEntry("Win");
        Run(0.1f);
        Assert.Equal("Win", Music);
        Engine.PickGridEntry("Type2");
        Run(0.1f);
        PlayLevel(1);
        Type("a");
        var sound = Scene.textFallGen.GetComponent<AudioSource>();
        Assert.Equal("Type2", sound.lastOneShot.name);
        // Type2 sets the letter sound's pitch to 0.85; after picking 1.0 in the menu, three more
        // letters leave it at another value.
        Assert.Equal(0.85f, sound.pitch, 3);
        Click("Menu");
        Engine.PickGridEntry("1.0");
        Run(0.1f);
        Click("Continue");
        Type("bcd");
        Assert.NotEqual(0.85f, sound.pitch, 3);
    }

    [Fact]
    public void ProgressSolvedLevelsAndSecretsLastIntoTheNextRun()
    {
        Type("dna");
        Run(0.1f);
        PlayLevel(1);
        Solve();
        // On the reload, the second menu content, level 1's child image and dna's level 19 come
        // back from the save; level 18 stays locked.
        Scene.Load();
        Run(0.1f);
        Assert.True(Find("MainMenuContent2").activeInHierarchy);
        Assert.True(LevelButton(1).GetChild(1).GetComponent<Image>().enabled);
        Assert.True(LevelButton(19).GetComponent<Button>().interactable);
        Assert.False(LevelButton(18).GetComponent<Button>().interactable);
    }
}
