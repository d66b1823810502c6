using System.IO;
using UnityEngine;

/// <summary>
/// Writes and reads the progress file, adumbrate.sve in the persistent data folder, field by field.
/// </summary>
public static class SaveSystem
{
    static string SavePath()
    {
        return Application.persistentDataPath + "/adumbrate.sve";
    }

    public static void SaveGame(GameManager gameManagerScr, Levels levelsScr, MenuTypist menuTypistScr)
    {
        SaveData data = new SaveData(gameManagerScr, levelsScr, menuTypistScr);
        using (BinaryWriter writer = new BinaryWriter(File.Create(SavePath())))
        {
            data.Write(writer);
        }
    }

    /// <summary>
    /// The first run's save, made before the GameManager flags are read: both are stored as false.
    /// </summary>
    public static void SaveGame(Levels levelsScr, MenuTypist menuTypistScr)
    {
        SaveGame(null, levelsScr, menuTypistScr);
    }

    /// <summary>
    /// Returns the last save, or null when there is no file.
    /// </summary>
    public static SaveData LoadGame()
    {
        string path = SavePath();
        if (!File.Exists(path))
        {
            return null;
        }
        using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
        {
            return new SaveData(reader);
        }
    }
}
