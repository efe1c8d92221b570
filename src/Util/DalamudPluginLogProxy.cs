/*
 * Forwards each log call to the injected Dalamud plugin log at the matching level. Every level has
 * three forms: a bare message, an exception with a message, and a template with values. The
 * Information and Info sets each forward to the Dalamud method of the same name.
 */
using Dalamud.Plugin.Services;

namespace IxroTra.Util;

/// <summary>
/// Dalamud implementation of <see cref="IPluginLogProxy"/>.
/// </summary>
internal sealed class DalamudPluginLogProxy : IPluginLogProxy
{
    /// <summary>
    /// Supplied by the caller and never replaced; every method below writes through it.
    /// </summary>
    private readonly IPluginLog _log;

    public DalamudPluginLogProxy(IPluginLog log)
    {
        _log = log;
    }

    /// <summary>
    /// Plain messages are passed as templates with an explicit empty value array, so no values are
    /// filled in; the exception forms do the same after passing the exception.
    /// </summary>
    public void Verbose(string message) => _log.Verbose(message, System.Array.Empty<object>());
    public void Verbose(System.Exception exception, string message) => _log.Verbose(exception, message, System.Array.Empty<object>());
    /// <summary>
    /// The caller's params array is passed on as the same array reference, without being checked.
    /// </summary>
    public void Verbose(string messageTemplate, params object[] values) => _log.Verbose(messageTemplate, values);

    public void Debug(string message) => _log.Debug(message, System.Array.Empty<object>());
    public void Debug(System.Exception exception, string message) => _log.Debug(exception, message, System.Array.Empty<object>());
    public void Debug(string messageTemplate, params object[] values) => _log.Debug(messageTemplate, values);

    public void Information(string message) => _log.Information(message, System.Array.Empty<object>());
    public void Information(System.Exception exception, string message) => _log.Information(exception, message, System.Array.Empty<object>());
    public void Information(string messageTemplate, params object[] values) => _log.Information(messageTemplate, values);

    /// <summary>
    /// Info mirrors Information, so a change to one set should be matched in the other.
    /// </summary>
    public void Info(string message) => _log.Info(message, System.Array.Empty<object>());
    public void Info(System.Exception exception, string message) => _log.Info(exception, message, System.Array.Empty<object>());
    public void Info(string messageTemplate, params object[] values) => _log.Info(messageTemplate, values);

    public void Warning(string message) => _log.Warning(message, System.Array.Empty<object>());
    public void Warning(System.Exception exception, string message) => _log.Warning(exception, message, System.Array.Empty<object>());
    public void Warning(string messageTemplate, params object[] values) => _log.Warning(messageTemplate, values);

    public void Error(string message) => _log.Error(message, System.Array.Empty<object>());
    public void Error(System.Exception exception, string message) => _log.Error(exception, message, System.Array.Empty<object>());
    public void Error(string messageTemplate, params object[] values) => _log.Error(messageTemplate, values);

    /// <summary>
    /// Fatal follows the same three-form pattern as the lower levels.
    /// </summary>
    public void Fatal(string message) => _log.Fatal(message, System.Array.Empty<object>());
    public void Fatal(System.Exception exception, string message) => _log.Fatal(exception, message, System.Array.Empty<object>());
    public void Fatal(string messageTemplate, params object[] values) => _log.Fatal(messageTemplate, values);
}
