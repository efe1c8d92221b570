/*
 * Who a tell goes to: the partner's name and home world, their content id when known, and why the
 * tell was started. An empty name means no target.
 */
namespace IxroTra.GameFunctions.Types;

[Serializable]
public sealed class TellTarget(string name, uint world, ulong contentId, TellReason reason)
{
    public string Name = name;
    public uint World = world;
    public ulong ContentId = contentId;
    public TellReason Reason = reason;

    public static TellTarget Empty() => new(string.Empty, 0, 0, TellReason.Direct);

    public bool IsSet() => !string.IsNullOrEmpty(Name);

    public TellTarget Clone() => new(Name, World, ContentId, Reason);

    /// <summary>The world's name, or empty when the world is not in the sheet.</summary>
    public string ToWorldString() =>
        Sheets.WorldSheet.GetRowOrDefault(World)?.Name.ExtractText() ?? string.Empty;
}
