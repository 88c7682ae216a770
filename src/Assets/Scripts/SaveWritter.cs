/*
 * Stores one save text per Steam account as a file, behind the abstract SaveWritter contract of
 * save, exists, load and delete. The constructor works out the path once, under persistentDataPath
 * in a folder named after the SteamId, and every later call reuses it.
 */
using System.IO;
using UnityEngine;

public class FileSystemSaveWritter : SaveWritter
{
    private string _directory;
    private string _filepath;

    public FileSystemSaveWritter(string filename) : base(filename)
    {
        string steamId;
        if (!Steamworks.SteamClient.IsValid)
        {
            Debug.LogError("No SteamClient ? Steam not correctly initialized ?");
            // With no valid client or id, the folder falls back to STEAM_0, so all such sessions
            // share one save.
            steamId = "0";
        }
        else if (!Steamworks.SteamClient.SteamId.IsValid)
        {
            Debug.LogError("No SteamId ? Steam not correctly initialized ?");
            steamId = "0";
        }
        else
        {
            steamId = Steamworks.SteamClient.SteamId.ToString();
        }

        Debug.Log("Using SteamId:" + steamId + " for save...");

        _directory = Path.Combine(Application.persistentDataPath, "STEAM_" + steamId);

        _filepath = Path.Combine(_directory, filename);
    }

    public override void Save(string content)
    {
        // The folder is created on first write, so construction never touches the disk.
        if (!Directory.Exists(_directory))
        {
            Directory.CreateDirectory(_directory);
        }

        Debug.Log("Saving to " + _filepath);
        File.WriteAllText(_filepath, content);
    }
    public override bool Exists()
    {
        return File.Exists(_filepath);
    }

    public override string Load()
    {
        Debug.Log("Loading " + _filepath);
        // File.ReadAllText throws when the file is missing, so callers check Exists first.
        return File.ReadAllText(_filepath);
    }

    public override void Delete()
    {
        File.Delete(_filepath);
    }
}

public abstract class SaveWritter
{
    protected string _filename;
    public abstract void Save(string content);
    public abstract bool Exists();
    public abstract string Load();
    public abstract void Delete();

    public SaveWritter(string filename) => _filename = filename;
}
