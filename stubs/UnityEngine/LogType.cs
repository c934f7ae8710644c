// Stand-in for the Unity engine: LogType (kind of a message passed to Application.logMessageReceived).
namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }
}
