using System.Globalization;
using System.IO;

namespace IxroTra.SelfTests;

/// <summary>
/// Machine-readable output for the performance baseline capture: one <c>perf-baseline.json</c> per
/// steady window, written atomically under the plugin's config directory.
/// </summary>
internal static class PerformanceBaselineLog {
    /// <summary>
    /// Write <c>perf-baseline.json</c> for one completed steady-state perf window. Overwrites on every
    /// call. Returns the written path.
    /// </summary>
    internal static string Write(double avgDrawMs, double maxDrawMs,
                                 double avgDrawCallsProxy, double maxDrawCallsProxy,
                                 double avgDeltaMs, double maxDeltaMs,
                                 int frames) {
        var path = Path.Join(Plugin.Interface.ConfigDirectory.FullName, "perf-baseline.json");
        var json =
            "{\n" +
            $"  \"frames\": {frames},\n" +
            $"  \"avgDrawMs\": {Fmt(avgDrawMs)},\n" +
            $"  \"maxDrawMs\": {Fmt(maxDrawMs)},\n" +
            $"  \"avgDrawCallsProxy\": {Fmt(avgDrawCallsProxy)},\n" +
            $"  \"maxDrawCallsProxy\": {Fmt(maxDrawCallsProxy)},\n" +
            $"  \"avgDeltaMs\": {Fmt(avgDeltaMs)},\n" +
            $"  \"maxDeltaMs\": {Fmt(maxDeltaMs)}\n" +
            "}\n";
        var tmp = path + ".tmp";
        File.WriteAllText(tmp, json);
        try {
            File.Move(tmp, path, overwrite: true);
        } catch {
            try { File.Delete(tmp); } catch { /* best-effort */ }
            throw;
        }

        return path;
    }

    private static string Fmt(double value) => value.ToString("F2", CultureInfo.InvariantCulture);
}
