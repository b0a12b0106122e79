using UnityEngine;

/// <summary>
/// Log helpers of the backend code: Info writes a log line, Error an error line, with the context
/// object appended when one is given.
/// </summary>
public static class LogUtil
{
    public static void Info(object message)
    {
        Debug.Log(message);
    }

    public static void Error(string message, object context = null)
    {
        if (context == null)
        {
            Debug.LogError(message);
        }
        else
        {
            Debug.LogError(message + " " + context);
        }
    }
}
