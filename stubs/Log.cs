// Stand-in for the maker's global Log class, used by the game scripts in src/.
using System;

public static class Log
{
    public static void Debug(string message, object context = null)
    {
        UnityEngine.Debug.Log(Format(message, context));
    }

    public static void Warning(string message, object context = null)
    {
        UnityEngine.Debug.LogWarning(Format(message, context));
    }

    public static void Error(string message, object context = null)
    {
        UnityEngine.Debug.LogError(Format(message, context));
    }

    private static string Format(string message, object context)
    {
        if (context == null)
        {
            return message;
        }
        string name = context is Type type ? type.Name : context.ToString();
        return "[" + name + "] " + message;
    }
}
