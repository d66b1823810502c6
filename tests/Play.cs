using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine keeps its state in statics, as Unity does: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the scene the start builds, frame by frame at 60 frames a second, with the save folder in a
/// fresh temporary folder.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "adumbrate-test-" + Guid.NewGuid());
    protected string SavePath => Path.Combine(saveFolder, "adumbrate.sve");

    protected Play()
    {
        Application.persistentDataPath = saveFolder;
        Scene.Load();
        Run(0.1f);
    }

    public void Dispose() => Directory.Delete(saveFolder, true);

    protected static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 60); i++) Engine.Frame(1f / 60f);
    }

    protected static void Type(string text)
    {
        foreach (char c in text)
        {
            Engine.PressKey(c == ' ' ? KeyCode.Space : KeyCode.A + (char.ToUpperInvariant(c) - 'A'));
            Engine.Frame(1f / 60f);
        }
    }

    protected static void Click(string label)
    {
        Button button = Display.FindButton(label);
        Assert.True(button != null, "no usable button " + label + " on screen:\n" + Display.Render());
        button.onClick.Invoke();
        Engine.Frame(1f / 60f);
    }

    protected static GameManager.GameMode Mode => Scene.gameManager.gameMode;
    protected static string Screen => Display.Render();
    protected static string Music => Scene.gameManager.GetComponent<AudioSource>().clip.name;
    protected static string Playing(string objectName) => Find(objectName).GetComponent<Animation>().playing;
    protected static Transform Written => Scene.textFallGen.transform;

    protected static GameObject Find(string name)
    {
        foreach (var root in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
            foreach (var t in root.transform.GetComponentsInChildren<Transform>(true))
                if (t.name == name) return t.gameObject;
        return null;
    }

    /// <summary>From the first run's menu into level n (1-based) through the level list.</summary>
    protected static void PlayLevel(int n)
    {
        Click("Play");
        if (n == 1) return;
        Click("Levels");
        Click(n.ToString());
    }

    /// <summary>Types the level's first solution and waits until the win menu takes keys.</summary>
    protected static void Solve()
    {
        Type(Scene.levels.GetLevelInfoScr().solutions.Split(',')[0]);
        Run(8f);
    }
}
