// Stands in for the engine's Android bridge (AndroidJavaObject / AndroidJavaClass): no Java runs here, so
// each call is logged as one line and answers nothing (generic calls return default).
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            LogCall(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            LogCall(methodName, args);
            return default;
        }

        void LogCall(string methodName, object[] args)
        {
            Debug.Log("[Android] " + className + "." + methodName + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a ?? "null")) + ")");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
