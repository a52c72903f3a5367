/// <summary>
/// Lazily creates one shared T with its parameterless constructor on the first Instance read.
/// </summary>
public class Singleton<T> where T : new()
{
    protected static T _instance = default(T);
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }

            return _instance;
        }
    }
}
