/*
 * Forwards messages to Serilog's static Log at Information or Error level.
 */
using Serilog;

namespace WorkOrder.Utils;

public class LogsUtil
{
    public static void Info(string msg)
    {
        Log.Information(msg);
    }

    public static void Error(string msg)
    {
        Log.Error(msg);
    }
}
