using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace IxroTra.SelfTests;

/// <summary>
/// Appends one diagnostic block to <c>selftest-report.log</c> under the plugin's config directory.
/// </summary>
internal static class SelfTestReport {
    /// <summary>
    /// Append a <c>"=== timestamp | step | status ==="</c> block followed by the given detail lines.
    /// Returns the report file path so the caller can surface it in chat/UI without recomputing.
    /// </summary>
    internal static string Append(string stepName, string status, IReadOnlyList<string> details) {
        var path = Path.Join(Plugin.Interface.ConfigDirectory.FullName, "selftest-report.log");
        var stamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        var block = new StringBuilder();
        block.Append("=== ").Append(stamp).Append(" | ").Append(stepName).Append(" | ").Append(status).Append(" ===\n");
        foreach (var line in details) block.Append("  ").Append(line).Append('\n');
        block.Append('\n');
        File.AppendAllText(path, block.ToString());
        return path;
    }
}
