/*
 * Wipe erases all PlayerPrefs, then deletes the model file of every model info that
 * ModelDataManager lists, by its item id.
 */
using System;
using BuildingSystem;
using UnityEngine;

public class WipeData : MonoBehaviour
{
    public void Wipe()
    {
        PlayerPrefs.DeleteAll();

        var modelInfos = ModelDataManager.Instance.ListAllModelInfo();
        foreach (ModelInfo modelInfo in modelInfos)
        {
            ModelDataManager.Instance.DeleteModelFile(modelInfo.itemId);
        }
    }
    
 
    void OnGetModelPreviewCompleted(Exception exception, string modelId, string modelIdentifier, byte[] bytes)
    {
      
    }

}
