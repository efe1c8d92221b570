/*
 * Adapts Microsoft.Extensions.Logging calls to Dalamud's IPluginLog. Each message carries a
 * bracketed category name, a zero-width space and the numeric level in braces. Trace, Debug and
 * Information collapse into IPluginLog.Information. Higher levels gather the exception message,
 * stack trace and inner-exception chain into one string before routing.
 */
using Dalamud.Plugin.Services;
using Microsoft.Extensions.Logging;

namespace IxroTra.Infrastructure.Logging;

/// <summary>
/// Bridges Microsoft.Extensions.Logging.ILogger to Dalamud's IPluginLog.
/// Maps log levels appropriately to Dalamud's logging system.
/// </summary>
internal sealed class DalamudLogger : ILogger
{
    private readonly string _name;
    private readonly IPluginLog _pluginLog;

    public DalamudLogger(string name, IPluginLog pluginLog)
    {
        _name = name;
        _pluginLog = pluginLog;
    }

    /// <summary>
    /// Scopes are not supported; callers that open a scope get null and nothing is recorded for it.
    /// </summary>
    IDisposable? ILogger.BeginScope<TState>(TState state) => null;

    /// <summary>
    /// Every level is enabled, so the guard in Log never returns early and filtering is left to the
    /// host log's own level.
    /// </summary>
    public bool IsEnabled(LogLevel logLevel) => true;

    public void Log<TState>(
        LogLevel logLevel,
        EventId eventId,
        TState state,
        Exception? exception,
        Func<TState, Exception?, string> formatter)
    {
        if (!IsEnabled(logLevel))
            return;

        if (logLevel is LogLevel.Trace or LogLevel.Debug or LogLevel.Information)
            _pluginLog.Information($"[{_name}]\u200B{{{(int)logLevel}}} {state}");
        else
        {
            var errorBuilder = new System.Text.StringBuilder();
            errorBuilder.Append($"[{_name}]\u200B{{{(int)logLevel}}} {state} {exception?.Message}");

            if (!string.IsNullOrWhiteSpace(exception?.StackTrace))
                errorBuilder.AppendLine().AppendLine(exception.StackTrace);

            var innerException = exception?.InnerException;
            // Follows InnerException links until null, adding the type and message line, then the
            // stack trace, for each level of nesting.
            while (innerException != null)
            {
                errorBuilder.AppendLine($"InnerException {innerException.GetType()}: {innerException.Message}");
                errorBuilder.AppendLine(innerException.StackTrace);
                innerException = innerException.InnerException;
            }

            // Critical and any other remaining level fall through to Fatal.
            if (logLevel == LogLevel.Warning)
                _pluginLog.Warning(errorBuilder.ToString());
            else if (logLevel == LogLevel.Error)
                _pluginLog.Error(errorBuilder.ToString());
            else
                _pluginLog.Fatal(errorBuilder.ToString());
        }
    }
}
