// Stand-in for the Serilog.Sinks.EventLog package, which this machine's NuGet does not serve.
// The Windows event log belongs to the host system, so the stand-in sink drops what it is given.
// Windows builds reference the real package.
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Serilog.Sinks.EventLog
{
    public class EventLogSink : ILogEventSink
    {
        public void Emit(LogEvent logEvent)
        {
        }
    }
}

namespace Serilog
{
    public static class LoggerConfigurationEventLogExtensions
    {
        public static LoggerConfiguration EventLog(
            this LoggerSinkConfiguration loggerConfiguration,
            string source,
            LogEventLevel restrictedToMinimumLevel = LogEventLevel.Verbose)
            => loggerConfiguration.Sink(new Sinks.EventLog.EventLogSink(), restrictedToMinimumLevel);
    }
}
