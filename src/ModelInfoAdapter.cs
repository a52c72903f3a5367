/// <summary>
/// The backend's model reply as JsonUtility reads it: field names are the reply's keys.
/// </summary>
[System.Serializable]
public class ModelInfoAdapter
{
    public string BuildId;
    public string CreationTime;
    public string BuilderPuId;
    public string Category;
    public string Item;
    public string LXFML;
}
