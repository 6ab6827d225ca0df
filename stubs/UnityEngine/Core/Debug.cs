// Stands in for the Unity engine: Debug writes to the console.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>
        /// Always true here; Unity gives false in a release player and true in the editor or a
        /// development build.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static ILogger unityLogger { get { return Logger.instance; } }
        internal static void Write(LogType type, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            var w = type == LogType.Log ? Console.Out : Console.Error;
            w.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
            Application.RaiseLog(text, type == LogType.Exception ? text : "", type);
        }
        public static void Log(object message) { Write(LogType.Log, message, null); }
        public static void Log(object message, Object context) { Write(LogType.Log, message, context); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }
        public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args), context); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, context); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), context); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message, context); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args), null); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, string.Format(format, args), context); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception, null); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception, context); }
        public static void LogAssertion(object message) { Write(LogType.Assert, message, null); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message, null); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, message, context); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write(LogType.Assert, string.Format(format, args), null); }
        /// <summary>
        /// Break does nothing here; Unity pauses the editor.
        /// </summary>
        public static void Break() { }
        /// <summary>
        /// These draw calls do nothing here, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
    }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        ILogHandler logHandler { get; set; }
        void Log(object message);
        void Log(LogType logType, object message);
    }

    public class Logger : ILogger
    {
        internal static readonly Logger instance = new Logger(null);
        public Logger(ILogHandler logHandler) { this.logHandler = logHandler; logEnabled = true; filterLogType = LogType.Log; }
        public bool logEnabled { get; set; }
        public LogType filterLogType { get; set; }
        public ILogHandler logHandler { get; set; }
        public void Log(object message) { Log(LogType.Log, message); }
        /// <summary>
        /// The logHandler is never called, and Exception, which is above the default Log filter, is
        /// dropped; Unity passes messages to logHandler and lets exceptions through any filter.
        /// </summary>
        public void Log(LogType logType, object message) { if (logEnabled && logType <= filterLogType) Debug.Write(logType, message, null); }
        public void LogFormat(LogType logType, Object context, string format, params object[] args) { Log(logType, string.Format(format, args)); }
        public void LogException(Exception exception, Object context) { Debug.Write(LogType.Exception, exception, context); }
    }
}
