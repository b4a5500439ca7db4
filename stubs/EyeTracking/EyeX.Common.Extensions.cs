// Stand-in for the engine client library's logging extensions under their other namespace; they
// write through Tobii.Common.Logging.
using Tobii.Common.Logging;

namespace Tobii.EyeX.Common.Extensions
{
    public static class LoggingExtensions
    {
        public static void LogInfo(this object caller, string message)
        {
            LogExtensions.LogInfo(caller, message);
        }

        public static void LogError(this object caller, string message)
        {
            LogExtensions.LogError(caller, message);
        }
    }
}
