// Stand-in for the engine client library's logging: one line on the console for each call.
using System;

namespace Tobii.Common.Logging
{
    public static class LogExtensions
    {
        public static void LogInfo(this object caller, string message)
        {
            Write("INFO", caller, message);
        }

        public static void LogError(this object caller, string message)
        {
            Write("ERROR", caller, message);
        }

        private static void Write(string level, object caller, string message)
        {
            Console.WriteLine("{0:HH:mm:ss.fff} {1} {2}: {3}", DateTime.Now, level, caller.GetType().Name, message);
        }
    }
}
