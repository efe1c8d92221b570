/*
 * Tracks which one database task is in progress; None means the SQLite layer is idle.
 */
namespace IxroTra.Util;

/// <summary>Database operation currently running, so the settings UI can say what the
/// SQLite layer is doing.</summary>
internal enum DbOperation
{
    None,
    RetentionSweep,
    Export,
    Cleanup,
    Clear,
    Preview,
    Maintenance,
}
