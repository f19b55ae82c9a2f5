// Stand-in for the maker's EVT.RetailFramework: logging, one line a message on standard error.
using System;

namespace EVT.RetailFramework.Logging
{
    public enum LogCategory
    {
        Setup,
        Task,
        UserInterface,
        Exception,
        HandledException,
    }

    public static class Logger
    {
        public static void LogNotice(LogCategory category, string format, params object[] args)
        {
            Write(category, string.Format(format, args));
        }

        public static void LogTrace(LogCategory category, string title, string message)
        {
            Write(category, title + ": " + message);
        }

        public static void LogException(LogCategory category, Exception exception, string message)
        {
            Write(category, message + ": " + exception.GetType().Name + ": " + exception.Message);
        }

        private static void Write(LogCategory category, string text)
        {
            Console.Error.WriteLine("{0:u} [{1}] {2}", DateTime.Now, category, text.Replace('\n', ' ').Replace("\r", ""));
        }
    }
}
