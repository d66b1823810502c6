/*
 * Drives the game's screens from button handlers and game events, using the game mode stored on
 * gameManagerScr as the shared state. Each handler checks the current mode, switches it, adjusts
 * pencil, level and win-menu objects, and then calls UpdateUI. UpdateUI first deactivates every
 * object in uiElementsToHide and then re-enables only the objects the new mode needs. The mode
 * must therefore be set before UpdateUI runs, and any object enabled before that call can be
 * hidden again by it. Solving a level moves GAME to SOLVED, and the next-level button leads either
 * to the level list or, once every level is solved, to the congratulations sequence.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIController : MonoBehaviour
{
    public enum SidebarMode
    {
        MINIMISED, MAXIMISED
    }
    public GameManager gameManagerScr;
    public Levels levelsSrc;
    public WordChecker wordCheckerScr;
    public WinMenu winMenuScr;
    public WinWriter winWriterScr;
    public MenuTypist menuTypistScr;
    public PencilMover pencilMoverScr;
    public PencilDancer pencilDancerScr;
    public Congrats congratsScr;
    public CoroutineRunner coroutineRunnerScr;
    public ShowNewGame showNewGameScr;

    public Button nextLevelButtonScr;

    public GameObject inGameMenuRef;
    public GameObject mainMenuRef;
    public GameObject mainMenuContent1Ref;
    public GameObject mainMenuContent2Ref;
    public GameObject keyboardHinterRef;
    public GameObject resetButtonRef;
    public GameObject creditsContentRef;
    public GameObject mainLogoRef;
    public GameObject messageRef;
    public GameObject winGameRef;
    public Transform pencilTrans;
    public Transform pencilPivotTrans;
    public Transform pencilShadowTrans;

    public GameObject newGameOptionsObj;

    /// <summary>
    /// Position in secretwords for the next fake-typed word; NextLevelController advances it and
    /// wraps it back to 0 after the last entry.
    /// </summary>
    private int secretwordsindex = 0;

    /// <summary>
    /// Every object deactivated by HideAllUI at the start of each UpdateUI, so an object only stays
    /// visible if the current mode's case turns it back on.
    /// </summary>
    public List<GameObject> uiElementsToHide = new List<GameObject>();
    public List<GameObject> mainmenuButtons = new List<GameObject>();

    /// <summary>
    /// Words handed in turn to the menu typist when the next-level button is pressed with no next
    /// level, not all levels solved, and a mode other than GAME or SOLVED.
    /// </summary>
    string[] secretwords = {"locked", "secrets", "ksdalfjlsdfjhsldkfh"};

    void Start()
    {
        UpdateUI();
    }

    /// <summary>
    /// In SOLVED or SOLVED_LEVELS this becomes a full replay that fades the win screen and reloads
    /// the level. Otherwise it does a soft reset of the level and typed text. The mode is read
    /// before the reset and written back afterwards, so the reset calls cannot leave the player in
    /// a different mode.
    /// </summary>
    public void IGM_ResetLevelController()
    {
        if (gameManagerScr.gameMode == GameManager.GameMode.SOLVED || gameManagerScr.gameMode == GameManager.GameMode.SOLVED_LEVELS) { WM_ReplayLevelController(); }
        else { GameManager.GameMode previousGameMode = gameManagerScr.gameMode; ResetLevel(false, levelsSrc.GetCurrentLevelId()); gameManagerScr.gameMode = previousGameMode; }
    }

    public void IGM_DebugController()
    {
        gameManagerScr.ToggleDebugView();
    }

    /// <summary>
    /// Toggles between playing (GAME) and the level list (LEVELS), and hands off to the win-menu
    /// version while a solved level is on screen. Opening the list makes the next-level button
    /// interactable, straightens the pencil and its shadow, and hides the keyboard hint. Closing
    /// the list undoes those steps before UpdateUI redraws.
    /// </summary>
    public void IGM_SB_LevelsController()
    {
        if (gameManagerScr.gameMode == GameManager.GameMode.SOLVED || gameManagerScr.gameMode == GameManager.GameMode.SOLVED_LEVELS) { WM_LevelsController(); }
        else
        {
            if (gameManagerScr.gameMode == GameManager.GameMode.LEVELS)
            {
                nextLevelButtonScr.interactable = false;
                keyboardHinterRef.SetActive(true);
                gameManagerScr.gameMode = GameManager.GameMode.GAME;
            }
            else
            {
                nextLevelButtonScr.interactable = true;
                pencilPivotTrans.localRotation = Quaternion.identity;
                pencilShadowTrans.localRotation = Quaternion.identity;
                keyboardHinterRef.SetActive(false);
                gameManagerScr.gameMode = GameManager.GameMode.LEVELS;
            }
            UpdateUI();
        }
    }

    /// <summary>
    /// Does nothing when already in MENU. Otherwise it straightens the pencil, switches to MENU and
    /// hides every level. If a solved level was showing, it also fades the win picture out with no
    /// level to load afterwards and sends the pencil home.
    /// </summary>
    public void IGM_SB_MenuController()
    {
        GameManager.GameMode previousGameMode = gameManagerScr.gameMode;

        if (gameManagerScr.gameMode != GameManager.GameMode.MENU)
        {

            pencilPivotTrans.localRotation = Quaternion.identity;
            pencilShadowTrans.localRotation = Quaternion.identity;
            gameManagerScr.gameMode = GameManager.GameMode.MENU;
            levelsSrc.HideAllLevels();

            if (previousGameMode == GameManager.GameMode.SOLVED || previousGameMode == GameManager.GameMode.SOLVED_LEVELS)
            {
                winMenuScr.FadeOutWeitt_Init();
                pencilMoverScr.MovePencilToHome();
            }
            UpdateUI();
        }
    }

    /// <summary>
    /// Only acts from MENU. Setting aGameHasStarted makes ShowMainMenu show the second menu content
    /// from then on. The game is saved as play resumes.
    /// </summary>
    public void MM_ContinueController()
    {
        if (gameManagerScr.gameMode == GameManager.GameMode.MENU)
        {
            gameManagerScr.gameMode = GameManager.GameMode.GAME;
            gameManagerScr.aGameHasStarted = true;
            levelsSrc.GetCurrentLevel().SetActive(true);
            gameManagerScr.PlayTrack(GameManager.MusicTrack.INGAME);
            coroutineRunnerScr.StartSmartCoroutine("ShowKeyboardHinterCR", null);
            coroutineRunnerScr.StopSmartCoroutine("StopLevelUnlockedDisplayCR");
            pencilDancerScr.StopDancing();
            SaveSystem.SaveGame(gameManagerScr, levelsSrc, menuTypistScr);
            UpdateUI();
        }
    }

    /// <summary>
    /// Shows the new-game confirmation options if they are hidden and hides them if they are shown;
    /// the No handler calls this to close them again.
    /// </summary>
    public void MM_NewGameController()
    {
        newGameOptionsObj.SetActive(!newGameOptionsObj.activeInHierarchy);
    }
    /// <summary>
    /// Clears global progress, level state and secret levels, and saves before reloading the active
    /// scene, so the reloaded scene starts from the cleared save.
    /// </summary>
    public void MM_NewGame_YesController()
    {
        gameManagerScr.ResetGlobalProgress();
        levelsSrc.ResetAll();
        menuTypistScr.ResetAllSecretLevels();
        SaveSystem.SaveGame(gameManagerScr, levelsSrc, menuTypistScr);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    public void MM_NewGame_NoController()
    {
        MM_NewGameController();
    }

    /// <summary>
    /// Switches between MENU and CREDITS; any other mode is left unchanged.
    /// </summary>
    public void MM_CreditsController()
    {
        if(gameManagerScr.gameMode == GameManager.GameMode.MENU) { gameManagerScr.gameMode = GameManager.GameMode.CREDITS; UpdateUI(); }
        else if(gameManagerScr.gameMode == GameManager.GameMode.CREDITS) { gameManagerScr.gameMode = GameManager.GameMode.MENU; UpdateUI(); }
    }

    public void MM_QuitController()
    {
        Application.Quit();
    }

    /// <summary>
    /// Only acts while a solved level is on screen. It does a full reset of the current level,
    /// which fades the win picture out and reloads the level, and then switches back to the in-game
    /// music.
    /// </summary>
    public void WM_ReplayLevelController()
    {
        if (gameManagerScr.gameMode == GameManager.GameMode.SOLVED || gameManagerScr.gameMode == GameManager.GameMode.SOLVED_LEVELS)
        {
            ResetLevel(true, levelsSrc.GetCurrentLevelId());
            gameManagerScr.PlayTrack(GameManager.MusicTrack.INGAME);
        }
    }

    /// <summary>
    /// In SOLVED it opens the level list over the solved level and hides the level pictures via
    /// SetWeittsHidden. In SOLVED_LEVELS it returns to SOLVED.
    /// </summary>
    public void WM_LevelsController()
    {
        if (gameManagerScr.gameMode == GameManager.GameMode.SOLVED)
        {
            nextLevelButtonScr.interactable = true;
            gameManagerScr.gameMode = GameManager.GameMode.SOLVED_LEVELS;
            levelsSrc.SetWeittsHidden();
            UpdateUI();
        }
        else if(gameManagerScr.gameMode == GameManager.GameMode.SOLVED_LEVELS)
        {
            nextLevelButtonScr.interactable = true;
            gameManagerScr.gameMode = GameManager.GameMode.SOLVED;
            UpdateUI();
            // UpdateUI's SOLVED case does not enable the in-game menu, so it is turned on after
            // that call; turning it on before would be undone by HideAllUI if the menu is in
            // uiElementsToHide.
            inGameMenuRef.SetActive(true);
        }
    }

    /// <summary>
    /// The button never loads a level directly: in GAME or SOLVED it opens the level list. A
    /// negative id from GetNextLevelId is treated as having no next level. In that case, if every
    /// level is solved, the congratulations sequence starts instead.
    /// </summary>
    public void NextLevelController()
    {
        int newLevelId = levelsSrc.GetNextLevelId();
        if (newLevelId < 0)
        {
            if (levelsSrc.AreAllLevelsSolved())
            {
                gameManagerScr.gameMode = GameManager.GameMode.CONGRATS;
                levelsSrc.HideAllLevels();
                winGameRef.SetActive(true);
                winMenuScr.gameObject.SetActive(false);
                gameManagerScr.SetMusicClip(0, 1f);
                pencilPivotTrans.localRotation = Quaternion.identity;
                pencilShadowTrans.localRotation = Quaternion.identity;
                pencilMoverScr.WalkOutOfFrameLeft();
                // Delayed calls stage the ending: the win picture starts fading 1.5 s after the
                // press and the congratulations animation starts at 2 s, while the pencil walks
                // off to the left.
                winMenuScr.Invoke("FadeOutWeitt_Init", 1.5f);
                congratsScr.Invoke("StartCongratsAnimation", 2);
                inGameMenuRef.SetActive(false);
            }
            else
            {
                if(gameManagerScr.gameMode == GameManager.GameMode.GAME) { IGM_SB_LevelsController();}
                else if (gameManagerScr.gameMode == GameManager.GameMode.SOLVED) { WM_LevelsController(); }
                else { menuTypistScr.FakeTypeWord_PlainInit(secretwords[secretwordsindex]); secretwordsindex++; secretwordsindex %= secretwords.Length; }
            }
        }
        else
        {
            if (gameManagerScr.gameMode == GameManager.GameMode.GAME) { IGM_SB_LevelsController(); }
            else if (gameManagerScr.gameMode == GameManager.GameMode.SOLVED) { WM_LevelsController(); }
        }
    }

    /// <summary>
    /// The GAME check makes this act only once per solve, because the mode is SOLVED from then on.
    /// The mode and UI change before the level is marked solved and the win music and picture fade
    /// start.
    /// </summary>
    public void SolvedLevelEvent()
    {
        if(gameManagerScr.gameMode == GameManager.GameMode.GAME)
        {
            gameManagerScr.gameMode = GameManager.GameMode.SOLVED;
            UpdateUI();
            levelsSrc.SetLevelSolved(levelsSrc.GetCurrentLevelId());
            gameManagerScr.PlayTrack(GameManager.MusicTrack.WIN);
            winMenuScr.FadeInWeitt_Init();
        }
    }

    public void PlayCongratsEvent()
    {
        gameManagerScr.gameMode = GameManager.GameMode.CONGRATS;
        UpdateUI();
        congratsScr.gameObject.SetActive(true);
        congratsScr.StartCongratsAnimation();
    }

    /// <summary>
    /// Returns to the main menu after the congratulations. It re-enables the pencil and plays its
    /// "PencilStop" clip, which needs an Animation component on the pencil object.
    /// </summary>
    public void EndCongratsEvent()
    {
        gameManagerScr.gameMode = GameManager.GameMode.MENU;
        UpdateUI();
        congratsScr.gameObject.SetActive(false);
        pencilTrans.gameObject.SetActive(true);
        pencilTrans.gameObject.GetComponent<Animation>().Play("PencilStop");
    }

    /// <summary>
    /// INIT and CONGRATS show nothing after everything has been hidden. MENU and MENU_UNLOCK share
    /// one layout. In the two solved modes the win menu object is shown only once keyboard
    /// navigation to the next level is enabled. Any unlisted mode only prints a warning.
    /// </summary>
    public void UpdateUI()
    {
        HideAllUI();
        switch (gameManagerScr.gameMode)
        {
            case GameManager.GameMode.INIT:
                break;
            case GameManager.GameMode.MENU:
            case GameManager.GameMode.MENU_UNLOCK:
                ShowMainMenu();
                mainLogoRef.SetActive(true);
                break;
            case GameManager.GameMode.CREDITS:
                ShowMainMenu();
                mainLogoRef.SetActive(true);
                creditsContentRef.SetActive(true);
                break;
            case GameManager.GameMode.LEVELS:
                inGameMenuRef.SetActive(true);
                levelsSrc.SetLevelsVisible(true);
                nextLevelButtonScr.gameObject.SetActive(false);
                break;
            case GameManager.GameMode.GAME:
                inGameMenuRef.SetActive(true);
                resetButtonRef.SetActive(true);
                nextLevelButtonScr.gameObject.SetActive(false);
                break;
            case GameManager.GameMode.SOLVED:
                messageRef.SetActive(true);
                if(winMenuScr.canUseKeyboardToGoToNextLevel) { winMenuScr.gameObject.SetActive(true); }
                nextLevelButtonScr.gameObject.SetActive(true);
                break;
            case GameManager.GameMode.SOLVED_LEVELS:
                inGameMenuRef.SetActive(true);
                levelsSrc.gameObject.SetActive(true);
                if (winMenuScr.canUseKeyboardToGoToNextLevel) { winMenuScr.gameObject.SetActive(true); }
                nextLevelButtonScr.gameObject.SetActive(false);
                break;
            case GameManager.GameMode.CONGRATS:
                break;
            default:
                print("SOMETHING WRONG HERE!");
                break;
        }
    }

    /// <summary>
    /// Also clears the menu typist's text, so every UpdateUI call wipes any menu typing in
    /// progress.
    /// </summary>
    void HideAllUI()
    {
        foreach (GameObject ui in uiElementsToHide)
        {
            ui.SetActive(false);
        }
        menuTypistScr.CleanOutMenuTyping();
    }

    /// <summary>
    /// With fullReset false, the level and typed letters are reset in place and level is ignored.
    /// With fullReset true on a solved level, the win picture fades first and the fade coroutine
    /// then loads level. Otherwise the typed letters are cleared and the level is loaded at once.
    /// </summary>
    public void ResetLevel(bool fullReset, int level)
    {
        if (!fullReset)
        {
            levelsSrc.Reset();
            wordCheckerScr.Reset();
        }
        else
        {
            if (gameManagerScr.gameMode == GameManager.GameMode.SOLVED_LEVELS || gameManagerScr.gameMode == GameManager.GameMode.SOLVED)
            {
                pencilMoverScr.MovePencilToHome();
                winMenuScr.FadeOutWeitt_Init(level);
            }
            else
            {
                wordCheckerScr.Reset();
                levelsSrc.LoadLevel(level);
            }
        }
    }

    /// <summary>
    /// The first content block is shown until a game has started and the second one after that; the
    /// new-game option's interactivity is refreshed each time.
    /// </summary>
    void ShowMainMenu()
    {
        mainMenuRef.SetActive(true);
        showNewGameScr.UpdateNewGameInteractivity();
        if (!gameManagerScr.aGameHasStarted) { mainMenuContent1Ref.SetActive(true); mainMenuContent2Ref.SetActive(false); }
        else { mainMenuContent1Ref.SetActive(false); mainMenuContent2Ref.SetActive(true); }
    }

}
