// Stand-in for Dalamud (the plug-in host): the log, slash commands, addon events, hooks and string
// evaluation. Where no game runs, addon events never fire and there is nothing to hook.
using Dalamud.Game.Addon.Lifecycle;
using Dalamud.Game.Command;
using Dalamud.Plugin.Services;

namespace IxroTra.Host;

/// <summary>The plug-in's log: every line to a file, warnings and worse also to the console's error stream.</summary>
public sealed class PluginLog(string logFile, TextWriter errors) : IPluginLog
{
    public void Fatal(string messageTemplate, params object[] values) => Write("FTL", null, messageTemplate, values);
    public void Fatal(Exception? exception, string messageTemplate, params object[] values) => Write("FTL", exception, messageTemplate, values);
    public void Error(string messageTemplate, params object[] values) => Write("ERR", null, messageTemplate, values);
    public void Error(Exception? exception, string messageTemplate, params object[] values) => Write("ERR", exception, messageTemplate, values);
    public void Warning(string messageTemplate, params object[] values) => Write("WRN", null, messageTemplate, values);
    public void Warning(Exception? exception, string messageTemplate, params object[] values) => Write("WRN", exception, messageTemplate, values);
    public void Information(string messageTemplate, params object[] values) => Write("INF", null, messageTemplate, values);
    public void Information(Exception? exception, string messageTemplate, params object[] values) => Write("INF", exception, messageTemplate, values);
    public void Info(string messageTemplate, params object[] values) => Write("INF", null, messageTemplate, values);
    public void Info(Exception? exception, string messageTemplate, params object[] values) => Write("INF", exception, messageTemplate, values);
    public void Debug(string messageTemplate, params object[] values) => Write("DBG", null, messageTemplate, values);
    public void Debug(Exception? exception, string messageTemplate, params object[] values) => Write("DBG", exception, messageTemplate, values);
    public void Verbose(string messageTemplate, params object[] values) => Write("VRB", null, messageTemplate, values);
    public void Verbose(Exception? exception, string messageTemplate, params object[] values) => Write("VRB", exception, messageTemplate, values);

    private void Write(string level, Exception? exception, string messageTemplate, object[] values)
    {
        var line = $"{DateTime.Now:HH:mm:ss.fff} [{level}] {Render(messageTemplate, values)}{(exception == null ? "" : Environment.NewLine + exception)}";
        lock (this)
            File.AppendAllText(logFile, line + Environment.NewLine);
        if (level is "WRN" or "ERR" or "FTL")
            errors.WriteLine(line);
    }

    /// <summary>Fills each {placeholder} of the template with the next value, in order.</summary>
    private static string Render(string template, object[] values)
    {
        var i = 0;
        return System.Text.RegularExpressions.Regex.Replace(template, @"\{[^{}]+\}", m => i < values.Length ? $"{values[i++]}" : m.Value);
    }
}

/// <summary>The host's slash commands: none registered.</summary>
public sealed class CommandManager : ICommandManager
{
    public IReadOnlyDictionary<string, IReadOnlyCommandInfo> Commands { get; } = new Dictionary<string, IReadOnlyCommandInfo>();
}

/// <summary>Addon events: none, as no game addon raises them.</summary>
public sealed class AddonLifecycle : IAddonLifecycle
{
    public void RegisterListener(AddonEvent eventType, string addonName, IAddonLifecycle.AddonEventDelegate handler) { }

    public void UnregisterListener(params IAddonLifecycle.AddonEventDelegate[] handlers) { }
}

/// <summary>Hooks: none, as no game runs.</summary>
public sealed class GameInteropProvider : IGameInteropProvider
{
}

/// <summary>String evaluation: the stand-in's strings carry no macros.</summary>
public sealed class SeStringEvaluator : ISeStringEvaluator
{
}
