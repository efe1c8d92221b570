/*
 * Creates and caches DalamudLogger instances keyed by a shortened category name. The constructor
 * writes a startup banner straight to IPluginLog: an ASCII art block, a credit line, and the
 * assembly version with an eight-hex-digit fingerprint. All loggers share the one IPluginLog
 * passed in.
 */
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using Dalamud.Plugin.Services;
using IxroTra.Branding;
using Microsoft.Extensions.Logging;

namespace IxroTra.Infrastructure.Logging;

/// <summary>
/// Provides Dalamud integration for Microsoft.Extensions.Logging.
/// Usage: Configure logger in service setup with builder.AddDalamudLogging(pluginLog)
/// </summary>
[ProviderAlias("Dalamud")]
public sealed class DalamudLoggingProvider : ILoggerProvider
{
    /// <summary>
    /// Prefixed to the version before hashing, so altering it changes every fingerprint.
    /// </summary>
    private const string TelrotroMarker = "SelmeVikBronzeC2410C";

    private readonly IPluginLog _pluginLog;
    /// <summary>
    /// Keys ignore case, so shortened names differing only in letter case reuse one logger.
    /// </summary>
    private readonly ConcurrentDictionary<string, DalamudLogger> _loggers = new(StringComparer.OrdinalIgnoreCase);

    public DalamudLoggingProvider(IPluginLog pluginLog)
    {
        _pluginLog = pluginLog;
        EmitBootstrapBanner();
    }

    /// <summary>
    /// Banner emits via the live IPluginLog, so it shows up in the standard
    /// /xllog channel along with the plugin's normal logging.
    /// </summary>
    private void EmitBootstrapBanner()
    {
        // Falls back to "0.0.0" when the assembly carries no version.
        var version = typeof(DalamudLoggingProvider).Assembly.GetName().Version?.ToString() ?? "0.0.0";
        var fingerprint = ComputeFingerprint(version);

        // Info-level lines so the fox is visible in normal /xllog
        // without needing Verbose level enabled.
        foreach (var line in SelmeVikAscii.FoxMini.Split('\n'))
        {
            // Strips a trailing carriage return so CRLF art prints cleanly; empty lines are
            // skipped.
            var trimmed = line.TrimEnd('\r');
            if (trimmed.Length == 0) continue;
            _pluginLog.Information(trimmed);
        }
        _pluginLog.Information("by Robin Vale - SelmeVik");
        _pluginLog.Information($"IxroTra DI-Logger bootstrap v{version} fingerprint={fingerprint}");
    }

    /// <summary>
    /// Short SHA-256 fingerprint of the marker and the build version.
    /// </summary>
    private static string ComputeFingerprint(string version)
    {
        // Hashes "<marker>-<version>" as UTF-8; only the first 4 of the 32 digest bytes are kept,
        // each written as two lowercase hex digits, giving 8 characters.
        var bytes = SHA256.HashData(Encoding.UTF8.GetBytes(TelrotroMarker + "-" + version));
        var sb = new StringBuilder(8);
        for (int i = 0; i < 4; i++) sb.Append(bytes[i].ToString("x2"));
        return sb.ToString();
    }

    public ILogger CreateLogger(String categoryName)
    {
        // Keeps only the last dot-separated segment, e.g. "IxroTra.Ui.MainWindow" becomes
        // "MainWindow".
        var name = categoryName.Split(".", StringSplitOptions.RemoveEmptyEntries).Last();//Allows for minimized log sizes

        // Aligns names to 15 characters: "ThemeRegistryInitHostedService" becomes
        // "ThemeR...ervice", while "MainWindow" is left-padded with five spaces.
        if (name.Length > 15) name = name[..6] + "..." + name[^6..];
        else name = name.PadLeft(15);

        // Categories that shorten to the same name share one cached logger.
        return _loggers.GetOrAdd(name, name => new DalamudLogger(name, _pluginLog));
    }

    public void Dispose()
    {
        _loggers.Clear();
        GC.SuppressFinalize(this);
    }
}
