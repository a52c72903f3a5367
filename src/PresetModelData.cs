using UnityEngine;

/// <summary>
/// The preset models shipped under Resources/PresetModels, one LXFML text asset per item named
/// after the item's sprite. Loaded on first use.
/// </summary>
[System.Serializable]
public class PresetModelData
{
    TextAsset[] models;

    TextAsset[] Models
    {
        get
        {
            if (models == null)
            {
                models = Resources.LoadAll<TextAsset>("PresetModels");
            }
            return models;
        }
    }

    public string GetRandomModel()
    {
        TextAsset[] all = Models;
        if (all.Length == 0)
        {
            Debug.LogWarning("No preset models found");
            return null;
        }
        return all[UnityEngine.Random.Range(0, all.Length)].text;
    }

    public string GetModel(string itemName)
    {
        foreach (TextAsset model in Models)
        {
            if (model.name == itemName)
            {
                return model.text;
            }
        }
        return null;
    }
}
