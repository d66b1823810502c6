using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: builds the scene and runs the player loop at about 60 frames a second. Each typed
/// character is a key press on a frame of its own, the end of a line is Return; a line "/Label"
/// presses the button or GUI grid entry with that label, "/" alone clicks the mouse.
/// Usage: dotnet run --project player [-- --save FOLDER]
/// </summary>
public static class Program
{
    const float FrameTime = 1f / 60f;

    public static void Main(string[] args)
    {
        int save = Array.IndexOf(args, "--save");
        if (save >= 0) Application.persistentDataPath = args[save + 1];
        Console.WriteLine("Save folder: " + Application.persistentDataPath);

        var input = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) input.Add(line);
            input.CompleteAdding();
        }) { IsBackground = true }.Start();

        Scene.Load();
        string pending = "", shown = "";
        var clock = Stopwatch.StartNew();
        for (long frame = 1; !Engine.quitRequested; frame++)
        {
            Engine.Frame(FrameTime);
            if (pending.Length == 0 && input.TryTake(out string line)) pending = line.StartsWith("/") ? line + "\n" : line + "\r";
            if (pending.Length > 0) pending = Act(pending);
            if (frame % 15 == 0 || Engine.quitRequested)
            {
                string screen = Display.Render();
                if (screen != shown) Console.WriteLine($"--- {frame * FrameTime:F1}s ---\n{screen}");
                shown = screen;
            }
            if (input.IsCompleted && pending.Length == 0) break;
            int wait = (int)(frame * FrameTime * 1000 - clock.ElapsedMilliseconds);
            if (wait > 0) Thread.Sleep(wait);
        }
    }

    /// <summary>Does the first action of the pending input and returns the rest.</summary>
    static string Act(string pending)
    {
        if (pending[0] == '/')
        {
            string label = pending.Substring(1).TrimEnd('\n');
            if (label.Length == 0) Engine.PressMouse(0);
            else if (Display.FindButton(label) is var button && button != null) button.onClick.Invoke();
            else if (Engine.grids.Exists(g => Array.IndexOf(g.texts, label) >= 0)) Engine.PickGridEntry(label);
            else Console.WriteLine("No usable button or grid entry: " + label);
            return "";
        }
        char c = char.ToUpperInvariant(pending[0]);
        if (c >= 'A' && c <= 'Z') Engine.PressKey(KeyCode.A + (c - 'A'));
        else if (c == ' ') Engine.PressKey(KeyCode.Space);
        else if (c == '\r') Engine.PressKey(KeyCode.Return);
        return pending.Substring(1);
    }
}
