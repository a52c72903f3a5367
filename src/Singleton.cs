public class Singleton<T> where T : new()
{
    protected static T _instance = default(T);
    public static T Instance
    {
        get
        {
            // Creates the single T lazily with its parameterless constructor on first read.
            if (Singleton<T>._instance == null)
            {
                Singleton<T>._instance = default(T) != null ? default(T) : new T();
            }

            return Singleton<T>._instance;
        }
    }
}
