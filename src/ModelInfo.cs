/// <summary>
/// One saved or fetched build: its LXFML text and metadata.
/// </summary>
[System.Serializable]
public class ModelInfo
{
    public string uuid;
    public string createdAt;
    public string builderId;
    public string categoryId;
    public string itemId;
    public string lxfml;
}
