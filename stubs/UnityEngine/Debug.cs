// Stand-in for UnityEngine.Debug and its logger: messages go to stderr only while Debug.logger.logEnabled.
using System;

namespace UnityEngine
{
    public class Logger
    {
        public bool logEnabled;

        internal void Write(string kind, object message)
        {
            if (logEnabled)
            {
                Console.Error.WriteLine("[" + kind + "] " + message);
            }
        }
    }

    public static class Debug
    {
        public static Logger logger { get; } = new Logger();

        public static Logger unityLogger
        {
            get { return logger; }
        }

        public static void Log(object message)
        {
            logger.Write("Log", message);
        }

        public static void Log(object message, Object context)
        {
            logger.Write("Log", message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            logger.Write("Log", string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            logger.Write("Warning", message);
        }

        public static void LogWarning(object message, Object context)
        {
            logger.Write("Warning", message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            logger.Write("Warning", string.Format(format, args));
        }

        public static void LogError(object message)
        {
            logger.Write("Error", message);
        }

        public static void LogError(object message, Object context)
        {
            logger.Write("Error", message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            logger.Write("Error", string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            logger.Write("Exception", exception);
        }
    }
}
