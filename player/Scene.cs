/*
 * Builds the whole playable scene in code and wires the cross references the game scripts read.
 * Load hands Build to Engine.LoadScene. Build first creates the managers, pencil, letter prefab,
 * UI, level button prefab, levels from levels.txt, the ending and the void. It then assigns every
 * component field in one final block, so all objects exist before any reference is set. The static
 * fields keep the main components reachable after loading, for example by Display.Render for the
 * music source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds in code the scene the scripts expect, as the engine's scene file would: every object they
/// reference, wired as their fields say. Art, sounds and animation clips are blank placeholders with
/// names; the levels' words come from levels.txt.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The scene name passed to Engine.LoadScene.
    /// </summary>
    public const string Name = "Main";
    /// <summary>
    /// Read by Display.Render to find the music AudioSource.
    /// </summary>
    public static GameManager gameManager;
    public static UIController uiController;
    public static Levels levels;
    public static MenuTypist menuTypist;
    public static TextFallGen textFallGen;
    public static Congrats congrats;
    public static Transform pencil;

    public static void Load() => Engine.LoadScene(Name, Build);

    /// <summary>
    /// Passing false to SetParent keeps the new object's local values as given relative to its
    /// parent. A null parent leaves it as a root object, which Display.Render then walks on its
    /// own.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// The position is applied after parenting, so it is local: the Tip at (0, -1, 0) sits one unit
    /// below the pencil pivot.
    /// </summary>
    internal static GameObject Make(string name, Transform parent, Vector3 position, params Type[] components)
    {
        var go = Make(name, parent, components);
        go.transform.localPosition = position;
        return go;
    }

    static Text MakeText(string name, Transform parent, string text)
    {
        var t = Make(name, parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// The button's object takes the label as its name, and its child Text named "Label" holds the
    /// same string. Display.Label and FindButton read that Text through GetComponentInChildren, so
    /// the visible label is what the "/Label" input matches.
    /// </summary>
    static Button MakeButton(string label, Transform parent, UnityAction onClick)
    {
        var button = Make(label, parent, typeof(RectTransform), typeof(Button)).GetComponent<Button>();
        MakeText("Label", button.transform, label);
        button.onClick.AddListener(onClick);
        return button;
    }

    static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    /// <summary>
    /// An empty clip that carries only a name, enough for Display to print what is playing.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    static GameObject Sprite(string name, Transform parent, Vector3 position)
        => Make(name, parent, position, typeof(SpriteRenderer));

    static void Build()
    {
        // Managers: created first, so Levels starts before UIController hides the level list.
        var gameManagerObj = Make("GameManager", null, typeof(AudioSource));
        // The GameController tag marks this object as the game manager.
        gameManagerObj.tag = "GameController";
        gameManager = Add<GameManager>(gameManagerObj);
        // Index 0 is the in-game track; it starts playing here, so the first render already has a
        // music line.
        gameManager.musicSamples = new[] { Clip("InGame"), Clip("Win"), Clip("Unlocked") };
        var musicSource = gameManagerObj.GetComponent<AudioSource>();
        musicSource.clip = gameManager.musicSamples[0];
        musicSource.Play();

        var coroutineRunner = Add<CoroutineRunner>(Make("CoroutineRunner", null));
        var canvas = Make("Canvas", null, typeof(RectTransform)).transform;
        var levelListObj = Make("LevelList", canvas, typeof(RectTransform));
        levels = Add<Levels>(levelListObj);
        uiController = Add<UIController>(Make("UIController", null));

        // The pencil, its sway pivot with the tip letters spawn from, its shadow, arm and mini pencil.
        var pencilObj = Make("Pencil", null, new Vector3(0, 2, 0), typeof(Animation));
        pencil = pencilObj.transform;
        var pencilMover = Add<PencilMover>(pencilObj);
        var pencilDancer = Add<PencilDancer>(pencilObj);
        var pivot = Make("PencilPivot", pencil);
        var pencilRotator = Add<PencilRotator>(pivot);
        Make("Tip", pivot.transform, new Vector3(0, -1, 0)).tag = "Respawn";
        var shadow = Make("PencilShadow", pencil);
        var shadowRotator = Add<PencilRotator>(shadow);
        // The shadow sways by 0.5 degrees; the main pivot's rotator keeps its default.
        shadowRotator.degrees = 0.5f;
        var arm = Make("PencilArm", pencil, typeof(Animation));
        var miniPencil = Make("MiniPencil", pencil, typeof(Animation));
        // The mini pencil starts inactive, so neither it nor its children are printed until
        // something activates it.
        miniPencil.SetActive(false);
        var miniRotator = Add<PencilRotator>(Make("MiniPencilPivot", miniPencil.transform));
        var miniShadowRotator = Add<PencilRotator>(Make("MiniPencilShadow", miniPencil.transform));
        // Both mini rotators are set to need the SOLVED game mode and sway by 0 degrees.
        miniRotator.requiredGameMode = miniShadowRotator.requiredGameMode = GameManager.GameMode.SOLVED;
        miniRotator.degrees = miniShadowRotator.degrees = 0;

        // Letters: one prefab serves the level and the menu.
        var letter = Engine.Prefab(new GameObject("Letter", typeof(TextMesh), typeof(BoxCollider2D), typeof(Rigidbody2D)));
        // A light letter body with mass 0.1.
        letter.GetComponent<Rigidbody2D>().mass = 0.1f;

        // TextFallGen and WordChecker share this object. Its AudioSource plays the typing
        // one-shots that Display reports as "sound:" lines.
        var writtenObj = Make("WrittenCharacters", null, typeof(AudioSource));
        writtenObj.tag = "WrittenCharacters";
        textFallGen = Add<TextFallGen>(writtenObj);
        var wordChecker = Add<WordChecker>(writtenObj);
        textFallGen.characterPrefab = letter;
        textFallGen.typingSounds = new AudioClip[8];
        textFallGen.typingVolumes = new float[8];
        textFallGen.typingPitches = new float[8];
        // Eight typing sounds named Type1 to Type8, with volume and pitch rising in 0.05 steps: i
        // = 0 gives volume 0.1 and pitch 0.8, i = 7 gives 0.45 and 1.15.
        for (int i = 0; i < 8; i++)
        {
            textFallGen.typingSounds[i] = Clip("Type" + (i + 1));
            textFallGen.typingVolumes[i] = 0.1f + 0.05f * i;
            textFallGen.typingPitches[i] = 0.8f + 0.05f * i;
        }

        var alphabet = Make("MenuAlphabet", null);
        var menuTypistObj = Make("MenuTypist", null);
        menuTypist = Add<MenuTypist>(menuTypistObj);

        // UI: in-game menu with its side bar, main menu, credits, logo, message, win menu.
        var inGameMenu = Make("InGameMenu", canvas, typeof(RectTransform));
        // The title starts empty, so Display prints no line for it until text is set.
        var levelTitle = MakeText("LevelTitle", inGameMenu.transform, "");
        var resetButton = MakeButton("Reset", inGameMenu.transform, uiController.IGM_ResetLevelController);
        var debugButton = MakeButton("DEBUG", inGameMenu.transform, uiController.IGM_DebugController);
        var sideBar = Make("SideBar", inGameMenu.transform, typeof(RectTransform));
        MakeButton("Levels", sideBar.transform, uiController.IGM_SB_LevelsController);
        MakeButton("Menu", sideBar.transform, uiController.IGM_SB_MenuController);

        var mainMenu = Make("MainMenu", canvas, typeof(RectTransform));
        var content1 = Make("MainMenuContent1", mainMenu.transform, typeof(RectTransform));
        var content2 = Make("MainMenuContent2", mainMenu.transform, typeof(RectTransform));
        // Play and Continue both call MM_ContinueController. Once the loop below has run, the list
        // holds seven buttons: Play, Continue, New Game, then Credits and Quit for each content
        // panel.
        var menuButtons = new List<GameObject>
        {
            MakeButton("Play", content1.transform, uiController.MM_ContinueController).gameObject,
            MakeButton("Continue", content2.transform, uiController.MM_ContinueController).gameObject,
        };
        var newGameButton = MakeButton("New Game", content2.transform, uiController.MM_NewGameController);
        var showNewGame = Add<ShowNewGame>(newGameButton.gameObject);
        var newGameOptions = Make("NewGameOptions", content2.transform, typeof(RectTransform));
        MakeText("Question", newGameOptions.transform, "Clear all progress?");
        MakeButton("Yes", newGameOptions.transform, uiController.MM_NewGame_YesController);
        MakeButton("No", newGameOptions.transform, uiController.MM_NewGame_NoController);
        // The confirmation question and its Yes/No buttons start inactive, hidden from the display
        // and from FindButton.
        newGameOptions.SetActive(false);
        menuButtons.Add(newGameButton.gameObject);
        // Each content panel gets its own Credits and Quit pair, both bound to the same handlers.
        foreach (var content in new[] { content1, content2 })
        {
            menuButtons.Add(MakeButton("Credits", content.transform, uiController.MM_CreditsController).gameObject);
            menuButtons.Add(MakeButton("Quit", content.transform, uiController.MM_QuitController).gameObject);
        }
        var options = Make("Options", mainMenu.transform);
        var musicOptions = Add<MusicOptions>(options);
        var soundEffects = Add<SoundEffects>(options);
        var credits = Make("Credits", canvas, typeof(RectTransform));
        MakeText("CreditsText", credits.transform, "A typing word puzzle. Thanks for playing!");
        // The logo carries an Image, so Display prints it as "<Logo>" while it is shown.
        var logo = Make("Logo", canvas, typeof(RectTransform), typeof(Image));

        var message = Make("Message", canvas, typeof(RectTransform));
        MakeText("MessageText", message.transform, "Yes!");
        var winWriter = Add<WinWriter>(message);

        var winMenuObj = Make("WinMenu", canvas, typeof(RectTransform));
        var winMenu = Add<WinMenu>(winMenuObj);
        MakeButton("Replay", winMenuObj.transform, uiController.WM_ReplayLevelController);
        MakeButton("Levels", winMenuObj.transform, uiController.WM_LevelsController);
        var nextButton = MakeButton("Next", winMenuObj.transform, uiController.NextLevelController);

        var hinterObj = Make("KeyboardHinter", null);
        var hinter = Add<KeyboardHinter>(hinterObj);
        // Two frames share the name KeyboardHint, and only the first starts active.
        hinter.frames = new[] { Sprite("KeyboardHint", hinterObj.transform, Vector3.zero), Sprite("KeyboardHint", hinterObj.transform, Vector3.zero) };
        hinter.frames[1].SetActive(false);

        // Level button prefab: children 0 "Image", 1 solved mark, 2 frame, 3 number, 4 lock mark.
        var levelButton = Engine.Prefab(new GameObject("LevelButton", typeof(RectTransform), typeof(Button)));
        ((RectTransform)levelButton.transform).sizeDelta = new Vector2(100, 100);
        // Display.Label finds the "solved" and "lock" children by name, and "Number" is the only
        // Text, so GetComponentInChildren on a level button returns it as the label.
        Make("Image", levelButton.transform, typeof(RectTransform), typeof(Image));
        Make("solved", levelButton.transform, typeof(RectTransform), typeof(Image));
        Make("frame", levelButton.transform, typeof(RectTransform));
        MakeText("Number", levelButton.transform, "0");
        Make("lock", levelButton.transform, typeof(RectTransform), typeof(Image));

        // Levels and their props.
        var levelObjects = Make("LevelObjects", null);
        // One list collects the pupils from every level's eyes; it later becomes TextFallGen's
        // subscriber array.
        var pupils = new List<Pupil>();
        // fadeCurve rises from 0 to 1 at the half and falls back to 0; riseCurve climbs linearly
        // from 0 to 1.
        var fadeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        var riseCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        // levels.txt is read from the directory of the running assembly.
        string levelsFile = Path.Combine(AppContext.BaseDirectory, "levels.txt");
        foreach (string line in File.ReadAllLines(levelsFile))
        {
            // Lines starting with # and blank lines are skipped and create no level.
            if (line.StartsWith("#") || line.Trim().Length == 0) continue;
            // Each line needs six | fields: title, desc, solutions, close, wintext, props.
            // Indexing f[5] throws IndexOutOfRangeException on a line with fewer fields.
            string[] f = line.Split('|');
            // The name is computed before the new child is added, so levels are named Level1,
            // Level2 and so on in file order.
            var levelObj = Make("Level" + (levelObjects.transform.childCount + 1), levelObjects.transform);
            var info = Add<LevelInfo>(levelObj);
            (info.title, info.desc, info.solutions, info.close, info.wintext) = (f[0], f[1], f[2], f[3], f[4]);
            Add<EdgeCollider2DViewer>(levelObj);
            var levelPart = Make("LEVEL", levelObj.transform);
            // Props are comma separated, e.g. "floor,eyes", and each name is passed to Props.Add
            // as written.
            foreach (string prop in f[5].Split(','))
                Props.Add(prop, levelPart.transform, pupils);
            var weitt = Make("WEITT", levelObj.transform);
            // Two weitt sprites at x = -0.5 and x = 0.5, y = 1, both wobbling along riseCurve.
            for (int i = 0; i < 2; i++)
            {
                var w = Sprite("weitt", weitt.transform, new Vector3(i - 0.5f, 1, 0));
                Add<Wobbler>(w).wobble = riseCurve;
            }
        }

        // The ending.
        var winGame = Make("WinGame", null);
        congrats = Add<Congrats>(winGame);
        var dreamer = Add<CongratsDreamer>(winGame);
        var endPencil = Make("EndMiniPencil", winGame.transform, typeof(Animation));
        var notepad = Make("Notepad", winGame.transform, typeof(Animation));
        var endGame = Make("EndGame", winGame.transform);
        var endA = Sprite("TheEnd", endGame.transform, Vector3.zero).GetComponent<SpriteRenderer>();
        var endB = Sprite("ThanksForPlaying", endGame.transform, Vector3.zero).GetComponent<SpriteRenderer>();
        var fadeoutPencil = Sprite("FadeOutPencil", winGame.transform, Vector3.zero).GetComponent<SpriteRenderer>();
        // The ending tree starts inactive and is hidden with all its children.
        winGame.SetActive(false);

        // The void below the play area stops the letters that fall into it.
        var theVoid = Make("TheVoid", null, new Vector3(0, -12, 0), typeof(BoxCollider2D), typeof(TheVoidCharEater));
        // A trigger strip 100 wide and 2 tall centred at y = -12.
        theVoid.GetComponent<BoxCollider2D>().size = new Vector2(100, 2);
        theVoid.GetComponent<BoxCollider2D>().isTrigger = true;

        // Wiring, as the scene file would hold it.
        gameManager.uiControllerScr = uiController;
        gameManager.inGameMenuRef = inGameMenu;
        gameManager.levelsScr = levels;
        gameManager.debugToggleScr = debugButton;

        var ui = uiController;
        ui.gameManagerScr = gameManager; ui.levelsSrc = levels; ui.wordCheckerScr = wordChecker; ui.winMenuScr = winMenu;
        ui.winWriterScr = winWriter; ui.menuTypistScr = menuTypist; ui.pencilMoverScr = pencilMover; ui.pencilDancerScr = pencilDancer;
        ui.congratsScr = congrats; ui.coroutineRunnerScr = coroutineRunner; ui.showNewGameScr = showNewGame; ui.nextLevelButtonScr = nextButton;
        ui.inGameMenuRef = inGameMenu; ui.mainMenuRef = mainMenu; ui.mainMenuContent1Ref = content1; ui.mainMenuContent2Ref = content2;
        ui.keyboardHinterRef = hinterObj; ui.resetButtonRef = resetButton.gameObject; ui.creditsContentRef = credits; ui.mainLogoRef = logo;
        ui.messageRef = message; ui.winGameRef = winGame; ui.pencilTrans = pencil; ui.pencilPivotTrans = pivot.transform;
        ui.pencilShadowTrans = shadow.transform; ui.newGameOptionsObj = newGameOptions; ui.mainmenuButtons = menuButtons;
        // The UI objects collected for hiding, including the level list, the win menu and the next
        // button.
        ui.uiElementsToHide = new List<GameObject> { inGameMenu, mainMenu, content1, content2, resetButton.gameObject, credits, logo, message, levelListObj, winMenuObj, nextButton.gameObject };

        levels.button = levelButton;
        levels.hintAdumbrate = Engine.Prefab(new GameObject("hintAdumbrate", typeof(RectTransform), typeof(Image)));
        levels.hintMusic = Engine.Prefab(new GameObject("hintMusic", typeof(RectTransform), typeof(Image)));
        levels.hintWeitt = Engine.Prefab(new GameObject("hintWeitt", typeof(RectTransform), typeof(Image)));
        levels.levelsRef = levelObjects; levels.ingameMenuRef = inGameMenu; levels.mainMenuRef = mainMenu; levels.winMenuRef = winMenuObj;
        levels.textTyperRef = writtenObj; levels.uiControllerScr = uiController; levels.gameManagerScr = gameManager;
        levels.keyboardHinterScr = hinter; levels.coroutineRunnerScr = coroutineRunner; levels.menuTypistScr = menuTypist;
        // Level buttons are laid out in 3 rows.
        levels.nextLevelButtonScr = nextButton; levels.levelTitle = levelTitle; levels.rows = 3;
        levels.secretLevelColor = new Color(0.9f, 0.8f, 0.3f); levels.secretLevelColorMuted = new Color(0.5f, 0.5f, 0.5f);

        wordChecker.gameManagerScr = gameManager; wordChecker.uiControllerScr = uiController; wordChecker.winMenuScr = winMenu;
        // This orange, (1, 0.6, 0), is the exact value Display.ColorName prints as "orange".
        wordChecker.levelsScr = levels; wordChecker.textFallGenScr = textFallGen; wordChecker.nearmissColor = new Color(1f, 0.6f, 0f);

        // Every pupil from every level subscribes, converted to an array at this point.
        textFallGen.gameManagerScr = gameManager; textFallGen.subscribers = pupils.ToArray(); textFallGen.levelsScr = levels;
        textFallGen.menuTypistScr = menuTypist; textFallGen.pencilRotatorScr = pencilRotator; textFallGen.pencilShadowRotatorScr = shadowRotator;
        textFallGen.pencilMoverScr = pencilMover; textFallGen.nextLevelButtonScr = nextButton;

        menuTypist.gameManagerScr = gameManager; menuTypist.gameManagerAudioSource = musicSource; menuTypist.uiControllerScr = uiController;
        menuTypist.coroutineRunnerScr = coroutineRunner; menuTypist.pencilDancerScr = pencilDancer; menuTypist.levelsScr = levels;
        menuTypist.pencilArmAnimation = arm.GetComponent<Animation>(); menuTypist.alphabetParent = alphabet.transform;
        menuTypist.charactersParent = menuTypistObj.transform; menuTypist.characterPrefab = letter;
        // This green, (0, 1, 0), is the exact value Display.ColorName prints as "green".
        menuTypist.location = new Vector3(0, 4, 0); menuTypist.scale = Vector3.one; menuTypist.winColor = new Color(0f, 1f, 0f);

        coroutineRunner.levelsScr = levels; coroutineRunner.winWriterScr = winWriter; coroutineRunner.winMenuScr = winMenu;
        coroutineRunner.keyboardHinterScr = hinter; coroutineRunner.menuTypistScr = menuTypist;

        winMenu.gameManagerScr = gameManager; winMenu.winWriterScr = winWriter; winMenu.pencilMoverScr = pencilMover;
        winMenu.wordCheckerScr = wordChecker; winMenu.inGameMenuRef = inGameMenu; winMenu.levelsScr = levels;
        winMenu.uiControllerScr = uiController; winMenu.coroutineRunnerScr = coroutineRunner; winMenu.textFallGenScr = textFallGen;

        winWriter.miniPencilRotatorScr = miniRotator; winWriter.miniPencilShadowRotatorScr = miniShadowRotator;
        winWriter.coroutineRunnerScr = coroutineRunner;

        pencilMover.coroutineRunnerScr = coroutineRunner; pencilMover.pencilRotatorScr = pencilRotator;
        pencilMover.pencilShadowRotatorScr = shadowRotator; pencilMover.winMenuScr = winMenu; pencilMover.levelsScr = levels;
        pencilMover.miniPencilRef = miniPencil; pencilMover.miniPencilAnimationComp = miniPencil.GetComponent<Animation>();

        congrats.gameManagerScr = gameManager; congrats.gameManagerAudioSourceComp = musicSource; congrats.uiControllerScr = uiController;
        congrats.levelsScr = levels; congrats.menuTypistScr = menuTypist; congrats.keyboardHinterRef = hinterObj;
        congrats.pencilRef = pencilObj; congrats.minipencilRef = endPencil; congrats.notepadRef = notepad; congrats.endGameRef = endGame;
        congrats.fadeoutpencil = fadeoutPencil; congrats.endGameImg_a = endA; congrats.endGameImg_b = endB;

        dreamer.levelsTrans = levelObjects.transform; dreamer.congratsScr = congrats;
        dreamer.fadeInOut = fadeCurve; dreamer.moveCloser = riseCurve;

        hinter.gameManagerScr = gameManager;
        musicOptions.gameManagerScr = gameManager;
        soundEffects.textFallGenScr = textFallGen;
        soundEffects.selGridInt = 7; // TextFallGen starts on typing sound 7
        showNewGame.levelsScr = levels; showNewGame.menuTypistScr = menuTypist;
    }
}
