/*
 * Sends messages to the Unity console, Debug as an ordinary entry and Error as an error entry.
 */
namespace SoulEngine
{
    public static class Log
    {
        public static void Debug(object message)
        {
            UnityEngine.Debug.Log(message);
        }

        public static void Error(object message)
        {
            UnityEngine.Debug.LogError(message);
        }
    }
}
