/// <summary>
/// A serializable pair of a username and an integer score.
/// </summary>
[System.Serializable]
public class UserInfo
{
    public string username;
    public int score;
}
