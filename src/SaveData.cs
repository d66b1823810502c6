/*
 * Holds a snapshot of game progress taken from the live objects, and reads and writes it as a
 * binary stream in one fixed order. The reading constructor mirrors Write field for field: two
 * flags, the current level, the length-prefixed solved flags, then a count followed by name and
 * flag pairs. Any change to one side must be made to the other, or later fields are read from the
 * wrong bytes.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The progress SaveSystem stores: the GameManager flags, the current level, the solved flags and
/// the secrets by name.
/// </summary>
public class SaveData
{
    public bool seenKeyboardHint;
    public bool aGameHasStarted;
    public int currentLevel;
    public bool[] levelsSolved;
    public int secretCount;
    public string[] secretNames;
    public bool[] secretSolveds;

    public SaveData(GameManager gameManagerScr, Levels levelsScr, MenuTypist menuTypistScr)
    {
        // With no GameManager, both flags keep their default false.
        if (gameManagerScr != null)
        {
            seenKeyboardHint = gameManagerScr.seenKeyboardHint;
            aGameHasStarted = gameManagerScr.aGameHasStarted;
        }
        currentLevel = levelsScr.currentLevel;
        // Cloning the array makes a separate copy, so later changes in Levels do not alter the
        // snapshot.
        levelsSolved = (bool[])levelsScr.levelsSolved.Clone();

        secretCount = menuTypistScr.secrets.Count;
        // Names and flags are paired by index, the position of each name in Keys matching that of
        // its flag in Values.
        secretNames = new List<string>(menuTypistScr.secrets.Keys).ToArray();
        secretSolveds = new List<bool>(menuTypistScr.secrets.Values).ToArray();
    }

    public SaveData(BinaryReader reader)
    {
        seenKeyboardHint = reader.ReadBoolean();
        aGameHasStarted = reader.ReadBoolean();
        currentLevel = reader.ReadInt32();
        // The stored length sizes the array before the flags are read.
        levelsSolved = new bool[reader.ReadInt32()];
        for (int i = 0; i < levelsSolved.Length; i++)
        {
            levelsSolved[i] = reader.ReadBoolean();
        }
        secretCount = reader.ReadInt32();
        secretNames = new string[secretCount];
        secretSolveds = new bool[secretCount];
        // BinaryReader.ReadString reads the length-prefixed string that BinaryWriter.Write(string)
        // writes.
        for (int i = 0; i < secretCount; i++)
        {
            secretNames[i] = reader.ReadString();
            secretSolveds[i] = reader.ReadBoolean();
        }
    }

    public void Write(BinaryWriter writer)
    {
        writer.Write(seenKeyboardHint);
        writer.Write(aGameHasStarted);
        writer.Write(currentLevel);
        // Writing the length first lets the reader size levelsSolved before reading the flags.
        writer.Write(levelsSolved.Length);
        foreach (bool solved in levelsSolved)
        {
            writer.Write(solved);
        }
        writer.Write(secretCount);
        // The loop is bounded by secretCount rather than by the array lengths.
        for (int i = 0; i < secretCount; i++)
        {
            writer.Write(secretNames[i]);
            writer.Write(secretSolveds[i]);
        }
    }
}
