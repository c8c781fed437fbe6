/*
 * Keeps game-world JSON documents as .txt files, reading them from a base directory and writing
 * them to that directory or to a postfixed copy of it. Each promise is settled inside its
 * constructor, so the result exists as soon as the call returns; server time comes from the local
 * clock and account details are a fixed value. With disableSave set, pushes write nothing yet
 * still resolve true.
 */
using System;
using RSG;
using System.Collections.Generic;
using System.IO;

public class FileGameWorldStorage : IGameWorldStorage
{
    public interface ISavePrepender
    {
        string PostFix { get; }
    }

    private string dirbase;
    const string extension = ".txt";
    private bool disableSave;
    private ISavePrepender savePrepender;

    public FileGameWorldStorage(string dir, bool disableSave, ISavePrepender savePrepender = null)
    {
        this.dirbase = dir;
        this.disableSave = disableSave;
        this.savePrepender = savePrepender;
    }

    string loadDirectory { get { return dirbase; } }
    string saveDirectory { get { return dirbase + SavePostfix; } }
    /// <summary>
    /// Example: dirbase "world" with PostFix "b" saves to "world-b" while still loading from
    /// "world"; with no prepender both are "world".
    /// </summary>
    string SavePostfix { get { return savePrepender == null ? string.Empty : "-" + savePrepender.PostFix; } }

    public bool IsAvailable { get { return Directory.Exists(loadDirectory); } }

    public IPromise<SelvavikWrappedBool> PushDataToPath(string dataPath, string jsonData,
        Action<string> SuccessCallback = null,
            Action<string> FailCallback = null)
    {
        try
        {
            // If pretty-printing throws, the text is saved as given.
            jsonData = StringUtil.MakeJsonPretty(jsonData);
        }
        catch
        {
            // Not a problem. Just an extra safety
        }

        SaveGenericDataInner(dataPath, jsonData);

        return Promise<SelvavikWrappedBool>.Resolved (new SelvavikWrappedBool(true));

    }

    public void PushDataList(string jsonData,
        Action<string> SuccessCallback = null,
        Action<string> FailCallback = null)
    {
        // Expects a JSON array of stash entries and writes one file per entry under its own path.
        List<GamePersistence.StashEntry> stashSaveData = LitJson.JsonMapper.ToObject<List<GamePersistence.StashEntry>>(jsonData);
        foreach (GamePersistence.StashEntry stash in stashSaveData)
        {
            PushDataToPath(stash.path, stash.saveData);
        }
    }

    public IPromise<SelvavikWrappedDouble> FetchServerUtcMilliseconds()
    {
        var combinedPromise = new Promise<SelvavikWrappedDouble>((resolve, reject) =>
        {
            // Seconds times 1000 gives milliseconds, e.g. 1.5 s becomes 1500.
            double unixTimestamp = TimeUtil.DateTimeLocalToUnixSeconds(DateTime.Now) * 1000.0;
            resolve (new SelvavikWrappedDouble(unixTimestamp));
        });

        return combinedPromise;
    }

    private void SaveGenericDataInner(string dataPath, string jsonData)
    {
        if (!disableSave)
        {
            dataPath = GetSaveFileName(dataPath);
            File.WriteAllText(dataPath, jsonData);
        }
    }

    string GetLoadFileName(string dataPath)
    {
        return FileName(loadDirectory, dataPath);
    }

    string GetSaveFileName(string dataPath)
    {
        return FileName(saveDirectory, dataPath);
    }

    /// <summary>
    /// Creates the base directory even when loading, then forces the extension: "player.json"
    /// becomes "&lt;baseDir&gt;/player.txt", and a name without one gains ".txt".
    /// </summary>
    static string FileName(string baseDir, string dataPath)
    {
        Directory.CreateDirectory(baseDir);
        dataPath = Path.Combine(baseDir, dataPath);
        dataPath = Path.ChangeExtension(dataPath, extension);
        return dataPath;
    }

    public IPromise<string> FetchDocumentAtPath( string dataPath, string playerID )
    {
        var combinedPromise = new Promise<string>((resolve, reject) =>
        {
            var data = this.LoadData( dataPath );
            resolve( data );
        });

        return combinedPromise;
    }

    private string LoadData(string dataPath)
    {
        dataPath = GetLoadFileName(dataPath);
        // ReadAllText throws if no file exists at the path.
        string jsonString = File.ReadAllText(dataPath);
        return jsonString;
    }

    public IPromise<AccountDetails> FetchAccountDetails()
    {
        var combinedPromise = new Promise<AccountDetails>((resolve, reject) =>
        {
            resolve(AccountDetails.FakeCharlottetown);
        });

        return combinedPromise;
    }

}
