// Stand-in for Sfs2X.Logging of the SmartFoxServer 2X client API.
namespace Sfs2X.Logging
{
    public enum LogLevel
    {
        DEBUG,
        INFO,
        WARN,
        ERROR
    }

    public class Logger
    {
        public bool EnableConsoleTrace { get; set; }
    }
}
