// Stand-in for UnityEngine.Debug and its logger: messages go to stderr only while Debug.logger.logEnabled.
using System;

namespace UnityEngine
{
    public class Logger
    {
        /// <summary>
        /// Logging is off by default, so nothing is written until a caller sets logEnabled to true.
        /// Unity's logger starts enabled and writes to its own console and log file, not to stderr.
        /// </summary>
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

        public static void Log(object message)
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

        public static void LogError(object message)
        {
            logger.Write("Error", message);
        }
    }
}
