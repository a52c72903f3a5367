using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// Keeps saved builds under persistentDataPath/Models: per item "<item>.lxfml" and "<item>.png",
/// and the index "models.json". One build per item; saving again replaces it.
/// </summary>
public class ModelDataManager : SingletonMono<ModelDataManager>
{
    public PresetModelData presetModelData;

    const string folderName = "Models";
    const string indexFileName = "models.json";

    static string FolderPath
    {
        get { return Path.Combine(Application.persistentDataPath, folderName); }
    }

    static string IndexPath
    {
        get { return Path.Combine(FolderPath, indexFileName); }
    }

    void Awake()
    {
        _instance = this;
        if (presetModelData == null)
        {
            presetModelData = new PresetModelData();
        }
    }

    void Start()
    {
        // Keeps the saved data manager across scene loads.
        DontDestroyOnLoad(this);
    }

    public void SaveModelFile(string category, string itemName, string lxfml, byte[] png)
    {
        Directory.CreateDirectory(FolderPath);
        File.WriteAllText(Path.Combine(FolderPath, itemName + ".lxfml"), lxfml);
        File.WriteAllBytes(Path.Combine(FolderPath, itemName + ".png"), png);

        var info = new ModelInfo
        {
            uuid = Guid.NewGuid().ToString(),
            createdAt = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture),
            builderId = "local",
            categoryId = category,
            itemId = itemName,
            lxfml = lxfml
        };

        List<ModelInfo> infos = ListAllModelInfo();
        int index = infos.FindIndex(i => i.itemId == itemName);
        if (index >= 0)
        {
            infos[index] = info;
        }
        else
        {
            infos.Add(info);
        }
        WriteIndex(infos);
        Debug.Log("Saved model " + itemName);
    }

    public List<ModelInfo> ListAllModelInfo()
    {
        if (!File.Exists(IndexPath))
        {
            return new List<ModelInfo>();
        }
        var wrapper = JsonUtility.FromJson<ModelInfoCacheWrapper>(File.ReadAllText(IndexPath));
        return wrapper.objects == null ? new List<ModelInfo>() : new List<ModelInfo>(wrapper.objects);
    }

    /// <summary>
    /// Reads the item's thumbnail on a worker thread; the callback runs on that thread.
    /// </summary>
    public void GetModelPreview(string uuid, string itemId, Action<Exception, string, string, byte[]> callback)
    {
        // persistentDataPath is read here, on the main thread.
        string path = Path.Combine(FolderPath, itemId + ".png");

        // A thread of its own, as TextureUtility.CropAsync does, so the read never waits for a pool thread.
        new Thread(() =>
        {
            byte[] bytes;
            try
            {
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                callback(e, uuid, itemId, null);
                return;
            }
            callback(null, uuid, itemId, bytes);
        }) { IsBackground = true }.Start();
    }

    public void DeleteModelFile(string itemId)
    {
        File.Delete(Path.Combine(FolderPath, itemId + ".lxfml"));
        File.Delete(Path.Combine(FolderPath, itemId + ".png"));

        List<ModelInfo> infos = ListAllModelInfo();
        infos.RemoveAll(i => i.itemId == itemId);
        WriteIndex(infos);
    }

    void WriteIndex(List<ModelInfo> infos)
    {
        Directory.CreateDirectory(FolderPath);
        File.WriteAllText(IndexPath, JsonUtility.ToJson(new ModelInfoCacheWrapper { objects = infos.ToArray() }));
    }
}
