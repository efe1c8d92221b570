// Stand-in for Dalamud.Bindings.ImGui (the host's ImGui bindings): the stand-in's test hook. The
// stand-in host drives frames through it, queues clicks, typed text and held keys for the next frame,
// and reads back what the last frame drew, per window.
using System.Numerics;
using System.Text;

namespace Dalamud.Bindings.ImGui;

public static class ImGuiStandIn
{
    private static readonly List<string> QueuedClicks = [];
    private static readonly List<(string Label, string Text, bool Enter)> QueuedTypes = [];
    private static readonly List<string> Clicks = [];
    private static readonly List<(string Label, string Text, bool Enter)> Types = [];
    private static readonly HashSet<ImGuiKey> KeysDown = [], QueuedPresses = [], Pressed = [];
    private static (string Window, string Id)? _focused, _focusRequest;
    private static bool _focusDrawn;
    private static List<(string Window, string Text)> _record = [];
    private static Vector2 _glyphRunEnd = new(float.NaN);

    /// <summary>Frames begun so far.</summary>
    public static int FrameCount { get; private set; }

    /// <summary>Whether Enter counts as pressed this frame (a queued type is due).</summary>
    internal static bool EnterPressed { get; private set; }

    /// <summary>Every label and text the last frame drew, with the window it was drawn in.</summary>
    public static IReadOnlyList<(string Window, string Text)> LastFrame => _record;

    /// <summary>On the next frame, the first clickable item, popup or combo item whose visible label
    /// (the text before "##") or full id equals <paramref name="label"/> reports a click; so does an
    /// invisible button whose label the last frame drew after it.</summary>
    public static void Click(string label) => QueuedClicks.Add(label);

    /// <summary>On the next frame, the input with that label gets <paramref name="text"/> and Enter (a
    /// slider takes it as its number, a colour edit as #RRGGBB or #RRGGBBAA).</summary>
    public static void Type(string label, string text) => QueuedTypes.Add((label, text, true));

    /// <summary>On the next frame, the input with that label gets <paramref name="text"/>, and no Enter.</summary>
    public static void Write(string label, string text) => QueuedTypes.Add((label, text, false));

    /// <summary>Holds these keys down until the next call; a key not held before counts as pressed on the next frame.</summary>
    public static void Hold(IEnumerable<ImGuiKey> keys)
    {
        var held = keys.ToHashSet();
        QueuedPresses.UnionWith(held.Except(KeysDown));
        KeysDown.Clear();
        KeysDown.UnionWith(held);
    }

    /// <summary>No input has focus (the plug-in was unloaded).</summary>
    public static void DropFocus() => _focused = null;

    /// <summary>Starts a frame: moves the queued clicks, types and key presses into it and clears the
    /// record. A click, or a frame that did not draw the focused input, takes its focus away; a focus
    /// requested in the last frame is given.</summary>
    public static void NewFrame()
    {
        FrameCount++;
        Clicks.Clear();
        Clicks.AddRange(QueuedClicks.Select(ItemOfDrawnText));
        QueuedClicks.Clear();
        Types.Clear();
        Types.AddRange(QueuedTypes);
        QueuedTypes.Clear();
        EnterPressed = Types.Any(t => t.Enter);
        Pressed.Clear();
        Pressed.UnionWith(QueuedPresses);
        QueuedPresses.Clear();
        if (Clicks.Count > 0 || !_focusDrawn) _focused = null;
        if (_focusRequest is not null) (_focused, _focusRequest) = (_focusRequest, null);
        _focusDrawn = false;
        _record = [];
        _glyphRunEnd = new Vector2(float.NaN);
        ImGui.NewFrame();
    }

    /// <summary>The last frame's record as text, one block per window.</summary>
    public static string Dump()
    {
        var sb = new StringBuilder();
        foreach (var group in _record.GroupBy(r => r.Window))
        {
            sb.Append("== ").AppendLine(group.Key);
            foreach (var (_, text) in group)
                if (text.Length > 0) sb.Append("  ").AppendLine(text);
        }
        return sb.ToString();
    }

    /// <summary>A custom widget is an invisible button (the first of a run of them) with its label
    /// drawn after it: a click on a text the last frame drew that way goes to that button.</summary>
    private static string ItemOfDrawnText(string label)
    {
        string? invisible = null;
        var run = false;
        foreach (var (_, text) in _record)
        {
            var isInvisible = text.StartsWith("[invisible] ", StringComparison.Ordinal);
            if (isInvisible && !run) invisible = text["[invisible] ".Length..];
            else if (!isInvisible && text.StartsWith('[')) invisible = null;
            else if (text == label && invisible is not null) return invisible;
            run = isInvisible;
        }
        return label;
    }

    private static bool Matches(string id, string label)
    {
        var hash = id.IndexOf("##", StringComparison.Ordinal);
        return id == label || (hash > 0 && id[..hash] == label);
    }

    /// <summary>Takes the queued click naming <paramref name="id"/>; a disabled item takes none.</summary>
    internal static bool TakeClick(string id)
    {
        var i = ImGui.DisabledDepth > 0 ? -1 : Clicks.FindIndex(c => Matches(id, c));
        if (i < 0) return false;
        Clicks.RemoveAt(i);
        return true;
    }

    /// <summary>Takes the queued text naming <paramref name="id"/>; a disabled item takes none.</summary>
    internal static bool TakeType(string id, out string? text, out bool enter)
    {
        var i = ImGui.DisabledDepth > 0 ? -1 : Types.FindIndex(t => Matches(id, t.Label));
        (text, enter) = i < 0 ? (null, false) : (Types[i].Text, Types[i].Enter);
        if (i >= 0) Types.RemoveAt(i);
        return i >= 0;
    }

    internal static bool IsKeyDown(ImGuiKey key) => KeysDown.Contains(key);

    internal static bool IsKeyPressed(ImGuiKey key) => Pressed.Contains(key);

    /// <summary>Gives the input <paramref name="id"/> of the current window focus.</summary>
    internal static void Focus(string id) => _focused = (ImGui.CurrentWindowName, id);

    /// <summary>Gives the input <paramref name="id"/> of the current window focus from the next frame on.</summary>
    internal static void RequestFocus(string id) => _focusRequest = (ImGui.CurrentWindowName, id);

    /// <summary>Whether the input <paramref name="id"/> of the current window has focus; it is drawn.</summary>
    internal static bool HasFocus(string id)
    {
        var focused = _focused == (ImGui.CurrentWindowName, id);
        _focusDrawn |= focused;
        return focused;
    }

    internal static void Record(string text)
    {
        _record.Add((ImGui.CurrentWindowName, text));
        _glyphRunEnd = new Vector2(float.NaN);
    }

    /// <summary>Draw-list text; glyphs drawn one by one along a line join the previous entry.</summary>
    internal static void RecordDrawText(Vector2 pos, string text)
    {
        var size = ImGui.CalcTextSize(text);
        if (text.Length == 1 && pos.Y == _glyphRunEnd.Y && MathF.Abs(pos.X - _glyphRunEnd.X) <= size.X && _record.Count > 0)
            _record[^1] = (_record[^1].Window, _record[^1].Text + text);
        else
            _record.Add((ImGui.CurrentWindowName, text));
        _glyphRunEnd = text.Length == 1 ? pos + new Vector2(size.X, 0) : new Vector2(float.NaN);
    }
}
