// Stands in for UnityEngine.Debug and its logger (Debug.unityLogger): every log is one WriteLine on
// stdout (warnings and errors prefixed), also raised through Application.logMessageReceived.
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        ILogHandler logHandler { get; set; }
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        bool IsLogTypeAllowed(LogType logType);
        void Log(LogType logType, object message);
        void Log(LogType logType, object message, Object context);
        void Log(object message);
        void Log(string tag, object message);
        void LogWarning(string tag, object message);
        void LogError(string tag, object message);
        void LogFormat(LogType logType, string format, params object[] args);
        void LogException(Exception exception);
    }

    /// <summary>Writes each log as one line on stdout (Console.Out at the time of the call).</summary>
    internal sealed class ConsoleLogHandler : ILogHandler
    {
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            // When args is null or empty the format is printed as it stands, so doubled braces
            // stay doubled and a placeholder with nothing to fill it prints instead of failing.
            // Unity's handler passes every call through string.Format.
            string message = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            // Ordinary and formatted logs reach Application.logMessageReceived with an empty stack
            // trace here, while Unity normally passes the calling stack with them.
            Write(logType, message, "");
        }

        public void LogException(Exception exception, Object context)
        {
            if (exception == null) return;
            Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message, exception.StackTrace ?? "");
        }

        internal static void Write(LogType logType, string message, string stackTrace)
        {
            string prefix = logType switch
            {
                LogType.Warning => "[Warning] ",
                LogType.Error => "[Error] ",
                LogType.Assert => "[Assert] ",
                LogType.Exception => "[Exception] ",
                _ => "",
            };
            Console.Out.WriteLine(prefix + message);
            Application.RaiseLog(message, stackTrace, logType);
        }
    }

    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler)
        {
            this.logHandler = logHandler;
            logEnabled = true;
            filterLogType = LogType.Log;
        }

        public ILogHandler logHandler { get; set; }
        public bool logEnabled { get; set; }
        public LogType filterLogType { get; set; }

        public bool IsLogTypeAllowed(LogType logType)
        {
            if (!logEnabled) return false;
            if (logType == LogType.Exception) return true;
            if (filterLogType == LogType.Exception) return false;
            return logType <= filterLogType;
        }

        static string GetString(object message)
        {
            if (message == null) return "Null";
            if (message is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
            return message.ToString();
        }

        public void Log(LogType logType, object message)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}", GetString(message));
        }

        public void Log(LogType logType, object message, Object context)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, "{0}", GetString(message));
        }

        public void Log(object message) => Log(LogType.Log, message);

        public void Log(string tag, object message)
        {
            if (IsLogTypeAllowed(LogType.Log)) logHandler.LogFormat(LogType.Log, null, "{0}: {1}", tag, GetString(message));
        }

        public void LogWarning(string tag, object message)
        {
            if (IsLogTypeAllowed(LogType.Warning)) logHandler.LogFormat(LogType.Warning, null, "{0}: {1}", tag, GetString(message));
        }

        public void LogError(string tag, object message)
        {
            if (IsLogTypeAllowed(LogType.Error)) logHandler.LogFormat(LogType.Error, null, "{0}: {1}", tag, GetString(message));
        }

        public void LogFormat(LogType logType, string format, params object[] args)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, format, args);
        }

        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, format, args);
        }

        public void LogException(Exception exception)
        {
            if (logEnabled) logHandler.LogException(exception, null);
        }

        public void LogException(Exception exception, Object context)
        {
            if (logEnabled) logHandler.LogException(exception, context);
        }
    }

    public static class Debug
    {
        static readonly ILogger s_Logger = new Logger(new ConsoleLogHandler());

        public static ILogger unityLogger => s_Logger;


        public static void Log(object message) => s_Logger.Log(LogType.Log, message);
        public static void Log(object message, Object context) => s_Logger.Log(LogType.Log, message, context);
        public static void LogFormat(string format, params object[] args) => s_Logger.LogFormat(LogType.Log, format, args);
        /// <summary>
        /// The context argument is dropped here and sent on as null. The same holds for the context
        /// overloads of LogWarningFormat, LogErrorFormat and LogException. Unity's Debug passes
        /// that context on to its logger.
        /// </summary>
        public static void LogFormat(Object context, string format, params object[] args) => s_Logger.LogFormat(LogType.Log, format, args);

        public static void LogWarning(object message) => s_Logger.Log(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => s_Logger.Log(LogType.Warning, message, context);
        public static void LogWarningFormat(string format, params object[] args) => s_Logger.LogFormat(LogType.Warning, format, args);
        public static void LogWarningFormat(Object context, string format, params object[] args) => s_Logger.LogFormat(LogType.Warning, format, args);

        public static void LogError(object message) => s_Logger.Log(LogType.Error, message);
        public static void LogError(object message, Object context) => s_Logger.Log(LogType.Error, message, context);
        public static void LogErrorFormat(string format, params object[] args) => s_Logger.LogFormat(LogType.Error, format, args);
        public static void LogErrorFormat(Object context, string format, params object[] args) => s_Logger.LogFormat(LogType.Error, format, args);

        public static void LogException(Exception exception) => s_Logger.LogException(exception);
        public static void LogException(Exception exception, Object context) => s_Logger.LogException(exception);

        public static void Assert(bool condition)
        {
            if (!condition) s_Logger.Log(LogType.Assert, "Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) s_Logger.Log(LogType.Assert, message);
        }
    }
}
