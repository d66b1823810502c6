/*
 * Produces a plain-text snapshot of what the active scene shows and plays, so it can be printed
 * and compared between frames. Render starts with a music line, walks every root object
 * depth-first through Walk, adds one line per GUI grid, then drops any line equal to the one
 * before it. Walk skips hidden objects together with their whole subtrees. It gathers a parent's
 * button children into one line of labels and its TextMesh children into one line of coloured
 * letters. FindButton applies the same visibility rule up the parent chain to find a pressable
 * button by its label text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Stands in for the renderer: a text print of what is on screen and what plays. Texts, typed letters
/// with their colour, buttons (and whether each can be pressed), sprites, edges of the debug view,
/// the clip each Animation plays, the music and its volume, the typing sounds and the GUI grids.
/// </summary>
public static class Display
{
    public static string Render()
    {
        var lines = new List<string>();
        var music = Scene.gameManager.GetComponent<AudioSource>();
        // The clip name is shown only while the source plays, and the volume only below 1, with
        // one decimal: a playing InGame clip at volume 0.5 gives "music: InGame (volume 0.5)"; a
        // stopped source gives "music: -".
        lines.Add("music: " + (music.isPlaying ? music.clip.name + (music.volume < 1 ? $" (volume {music.volume:F1})" : "") : "-"));
        foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects()) Walk(root, lines);
        // Null grid texts are left out, and the entry whose position matches selected is wrapped
        // in parentheses, e.g. "grid: A | (B) | C".
        foreach (var (texts, selected) in Engine.grids)
            lines.Add("grid: " + string.Join(" | ", texts.Where(t => t != null).Select((t, i) => i == selected ? "(" + t + ")" : t)));
        // Collapses runs of identical consecutive lines into one, so two "Yes!" texts printed one
        // after the other appear once; the first line is always kept.
        return string.Join("\n", lines.Where((l, i) => i == 0 || l != lines[i - 1]));
    }

    /// <summary>
    /// An active object still counts as hidden when its local x or y scale is zero; z scale is not
    /// checked.
    /// </summary>
    static bool Shown(GameObject go) => go.activeInHierarchy && go.transform.localScale.x != 0 && go.transform.localScale.y != 0;

    static void Walk(GameObject go, List<string> lines)
    {
        // Returning here before the child loop means nothing below a hidden object is printed.
        if (!Shown(go)) return;
        var buttons = new List<string>();
        var letters = new List<(string text, Color color)>();
        var text = go.GetComponent<Text>();
        if (text != null && text.enabled)
        {
            // Rich text: a transparent tail is not seen.
            string seen = Regex.Replace(Regex.Replace(text.text, "<color='#00000000'>.*?</color>", "", RegexOptions.Singleline), "<.*?>", "");
            // Text that is empty or only whitespace after tag stripping adds no line.
            if (seen.Trim().Length > 0) lines.Add(seen);
        }
        var image = go.GetComponent<Image>();
        // Images carry no readable art, so they are printed by object name, e.g. "<Logo>".
        if (image != null && image.enabled) lines.Add("<" + go.name + ">");
        var sprite = go.GetComponent<SpriteRenderer>();
        // A sprite with alpha 0 is left out; a partial alpha such as 0.5 prints as "sprite X
        // (alpha 0.5)".
        if (sprite != null && sprite.enabled && sprite.color.a > 0)
            lines.Add("sprite " + go.name + (sprite.color.a < 1 ? $" (alpha {sprite.color.a:F1})" : ""));
        var animation = go.GetComponent<Animation>();
        if (animation != null && animation.playing != null) lines.Add(go.name + " plays " + animation.playing);
        var line = go.GetComponent<LineRenderer>();
        // A line renderer is reported as an edge only when the same object also has an
        // EdgeCollider2D.
        if (line != null && line.enabled && go.GetComponent<EdgeCollider2D>() != null) lines.Add("edge: " + go.name);
        var source = go.GetComponent<AudioSource>();
        // Reports the last one-shot clip of this source together with how many one-shots it has
        // played.
        if (source != null && source.oneShotCount > 0) lines.Add($"sound: {source.lastOneShot.name} (played {source.oneShotCount})");
        // Children are sorted here: a Button child adds only its label and is not walked further,
        // a TextMesh child adds only its letter, and any other child is walked recursively. Button
        // wins when a child has both.
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            if (!Shown(child)) continue;
            var button = child.GetComponent<Button>();
            var letter = child.GetComponent<TextMesh>();
            if (button != null) buttons.Add(Label(button));
            else if (letter != null) letters.Add((letter.text, letter.color));
            else Walk(child, lines);
        }
        // The button and letter lines come after the lines of the walked children, so a parent's
        // buttons print below its other content.
        if (buttons.Count > 0) lines.Add(string.Join(" ", buttons));
        if (letters.Count > 0) lines.Add("letters: " + Letters(letters));
    }

    /// <summary>
    /// Builds the label from the first Text under the button, then adds markers: " solved" when a
    /// "solved" child has its Image enabled, " locked" when an active "lock" child sits on a
    /// non-interactable button. A locked level button numbered 3 prints as "[3 locked (off)]".
    /// </summary>
    static string Label(Button button)
    {
        Transform t = button.transform;
        string label = "[" + button.GetComponentInChildren<Text>().text;
        var solved = t.Find("solved");
        if (solved != null && solved.GetComponent<Image>().enabled) label += " solved";
        var lockMark = t.Find("lock");
        if (lockMark != null && lockMark.gameObject.activeSelf && !button.interactable) label += " locked";
        return label + (button.interactable ? "]" : " (off)]");
    }

    static string Letters(List<(string text, Color color)> letters)
    {
        var result = "";
        for (int i = 0; i < letters.Count; i++)
        {
            string name = ColorName(letters[i].color);
            int end = i;
            while (end + 1 < letters.Count && ColorName(letters[end + 1].color) == name) end++;
            string run = string.Concat(letters.Skip(i).Take(end - i + 1).Select(l => l.text));
            result += name == "white" ? run : "{" + name + ":" + run + "}";
            i = end;
        }
        return result;
    }

    /// <summary>
    /// Colours are compared exactly, so only these three values get names. Any other colour prints
    /// as truncated RGB hex with alpha ignored: (0.5, 0.5, 0.5) gives 127 per channel, so
    /// "#7F7F7F".
    /// </summary>
    static string ColorName(Color c)
    {
        if (c.r == 1 && c.g == 1 && c.b == 1) return "white";
        if (c.r == 0 && c.g == 1 && c.b == 0) return "green";
        if (c.r == 1 && c.g == 0.6f && c.b == 0) return "orange";
        return $"#{(int)(c.r * 255):X2}{(int)(c.g * 255):X2}{(int)(c.b * 255):X2}";
    }

    /// <summary>The button a player would press by this label: shown, and usable.</summary>
    public static Button FindButton(string label)
    {
        // GetComponentsInChildren(false) skips inactive buttons, and VisibleUpward also rejects
        // zero scale on any ancestor. Labels match after trimming and ignoring case, and the first
        // match in root and hierarchy order wins. The method returns null when nothing matches.
        foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
            foreach (var button in root.transform.GetComponentsInChildren<Button>(false))
                if (button.interactable && VisibleUpward(button.transform)
                    && string.Equals(button.GetComponentInChildren<Text>().text.Trim(), label.Trim(), System.StringComparison.OrdinalIgnoreCase))
                    return button;
        return null;
    }

    /// <summary>
    /// Recurses to the top of the hierarchy: a null parent ends the chain as visible, and any
    /// hidden ancestor makes the whole result false.
    /// </summary>
    static bool VisibleUpward(Transform t) => t == null || (Shown(t.gameObject) && VisibleUpward(t.parent));
}
