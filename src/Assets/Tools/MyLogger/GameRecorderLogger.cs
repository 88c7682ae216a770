/*
 * A static logger for game recording with a "[GameRecorder]" prefix, and the static methods
 * forward straight to it. It is built at Info, then its level is set to Warning.
 */
using UnityEngine;

public static class GameRecorderLogger
{
    public static Logger Logger;

    static GameRecorderLogger ( )
    {
        Logger = new Logger(Logger.Level.Info);
        Logger.LogLevel = Logger.Level.Warning;
        Logger.Prefix = "[GameRecorder]";
    }
    public static void Log(string str, Logger.Level level=Logger.Level.Info) => Logger.Log(str, level);
    public static void VeryVerbose(string str) => Logger.VeryVerbose(str);
    public static void Verbose(string str) => Logger.Verbose(str);
    public static void Info(string str) => Logger.Info(str);
    public static void Warning(string str) => Logger.Warning(str);
    public static void Error(string str) => Logger.Error(str);
}
