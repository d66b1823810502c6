/*
 * Checks three rules through the shared Scene that Play sets up: how typed letters are coloured
 * and when a level is solved, which level GetNextLevelId picks, and what SaveSystem writes and
 * reads back. Each test sets Scene state directly, then reads Mode, Screen or the loaded SaveData.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: the word search, the next level, the save.</summary>
public class RulesTests : Play
{
    [Fact]
    public void CloseWordsTurnTheNearMissColourAndASolutionIsFoundAnywhere()
    {
        PlayLevel(1);
        // YEP is only close to the solution, so it turns orange and the level stays in play.
        Type("yep");
        Assert.Equal(GameManager.GameMode.GAME, Mode);
        Assert.Contains("letters: {orange:YEP}", Screen);
        // The letters pile up to YEPSYES, so the solution YES is found after the close word, not
        // just at the start.
        Type("syes");
        Assert.Equal(GameManager.GameMode.SOLVED, Mode);
        // Only the first match of a close word is coloured, and the solution wins over close words.
        Assert.Contains("letters: {orange:YEP}S{green:YES}", Screen);
    }

    [Fact]
    public void NextLevelIdSkipsSolvedAndLockedSecretLevelsWrapsAndEnds()
    {
        Levels levels = Scene.levels;
        // At -1 the search begins at level 0.
        levels.currentLevel = -1;
        Assert.Equal(0, levels.GetNextLevelId());
        levels.currentLevel = 0;
        levels.levelsSolved[1] = true;
        Assert.Equal(2, levels.GetNextLevelId());
        // From 16 the search wraps to 0, skipping the secret levels 17 and 18.
        levels.currentLevel = 16;
        Assert.Equal(0, levels.GetNextLevelId());
        // This secret unlocks level 18 only, so 17 is still skipped.
        Scene.menuTypist.secrets["dna"] = true;
        Assert.Equal(18, levels.GetNextLevelId());
        for (int i = 0; i < 20; i++) levels.levelsSolved[i] = i != 16;
        Scene.gameManager.gameMode = GameManager.GameMode.GAME;
        // With only level 16 unsolved, play mode gets -2 for no next level, but the level list
        // offers 16 again.
        Assert.Equal(-2, levels.GetNextLevelId());
        Scene.gameManager.gameMode = GameManager.GameMode.LEVELS;
        Assert.Equal(16, levels.GetNextLevelId());
        levels.levelsSolved[16] = true;
        Assert.Equal(-2, levels.GetNextLevelId());
    }

    [Fact]
    public void TheSaveIsReadBackAsWrittenAndIsNullWithoutAFile()
    {
        File.Delete(SavePath);
        Assert.Null(SaveSystem.LoadGame());
        Scene.gameManager.seenKeyboardHint = true;
        Scene.gameManager.aGameHasStarted = true;
        Scene.levels.currentLevel = 4;
        Scene.levels.levelsSolved[2] = true;
        Scene.menuTypist.secrets["petrichor"] = true;
        SaveSystem.SaveGame(Scene.gameManager, Scene.levels, Scene.menuTypist);
        SaveData data = SaveSystem.LoadGame();
        Assert.True(data.seenKeyboardHint && data.aGameHasStarted);
        Assert.Equal(4, data.currentLevel);
        Assert.Equal(Scene.levels.levelsSolved, data.levelsSolved);
        Assert.Equal(5, data.secretCount);
        Assert.True(data.secretSolveds[System.Array.IndexOf(data.secretNames, "petrichor")]);
        // The first run's save stores both flags as false.
        SaveSystem.SaveGame(Scene.levels, Scene.menuTypist);
        data = SaveSystem.LoadGame();
        Assert.False(data.seenKeyboardHint || data.aGameHasStarted);
        // The level progress is kept even though the flags are reset.
        Assert.Equal(4, data.currentLevel);
    }
}
