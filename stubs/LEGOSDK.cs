// Stands in for the LEGO SDK's log class that src/LEGO/CoreSDK calls; it writes through Debug.LogError.
namespace LEGO.LEGOSDK
{
    public static class Log
    {
        public static void Error(string message)
        {
            UnityEngine.Debug.LogError(message);
        }
    }
}
