// Stand-in for the Splat.Serilog package: the version served here (21) clashes with the Splat 15
// that ReactiveUI 20 takes. Windows builds reference the real Splat.Serilog 15.1.1.
using Serilog;
using Serilog.Events;

namespace Splat.Serilog;

public static class SerilogLoggerExtensions
{
    /// <summary>
    /// Sends every Splat and ReactiveUI log call to Serilog's Log.Logger, tagged with its source.
    /// </summary>
    public static void UseSerilogFullLogger(this IMutableDependencyResolver instance) =>
        instance.RegisterConstant<ILogManager>(new FuncLogManager(type => new WrappingFullLogger(new SerilogLogger(Log.Logger.ForContext(type)))));

    private sealed class SerilogLogger(global::Serilog.ILogger logger) : Splat.ILogger
    {
        public LogLevel Level => LogLevel.Debug;

        public void Write(string message, LogLevel logLevel) => logger.Write(ToSerilog(logLevel), message);

        public void Write(Exception exception, string message, LogLevel logLevel) => logger.Write(ToSerilog(logLevel), exception, message);

        public void Write(string message, Type type, LogLevel logLevel) => logger.ForContext(type).Write(ToSerilog(logLevel), message);

        public void Write(Exception exception, string message, Type type, LogLevel logLevel) => logger.ForContext(type).Write(ToSerilog(logLevel), exception, message);

        private static LogEventLevel ToSerilog(LogLevel logLevel) => (LogEventLevel)(int)logLevel;
    }
}
