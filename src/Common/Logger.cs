/*
 * Writes prefixed messages to the Unity console, drops any below the instance's LogLevel, and
 * sends warnings and errors to the matching Debug methods. Levels compare by enum order, so
 * setting LogLevel to None silences every shortcut method.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class Logger
{
	public string Prefix = "";

    public enum Level
    {
        /// <summary>
        /// The declaration order is the severity order that Log compares against.
        /// </summary>
        VeryVerbose,
        Verbose,
        Info,
        Warning,
        Error,
        None
    }

    public Level LogLevel = Level.Info;

    public Logger(Level level = Level.Info, string prefix = "")
    {
        LogLevel = level;
        Prefix = prefix;
    }

    public void Log(string str, Level level)
    {
        if (level < LogLevel)
            return;

        // Example: Prefix "Map" with Info("done") prints "Map (Info) : done".
        str = $"{Prefix} ({level}) : {str}";

        switch (level)
        {
            case Level.Warning:
                Debug.LogWarning(str);
                break;
            case Level.Error:
                Debug.LogError(str);
                break;
            default:
                Debug.Log(str);
                break;
        }
    }

    public void VeryVerbose(string str)
    {
        Log(str, Level.VeryVerbose);
    }

    public void Verbose(string str)
    {
        Log(str, Level.Verbose);
    }

    public void Info(string str)
    {
        Log(str, Level.Info);
    }

    public void Warning(string str)
    {
        Log(str, Level.Warning);
    }

    public void Error(string str)
    {
        Log(str, Level.Error);
    }
}
