// Stand-in for Dalamud.Bindings.ImGui (the host's ImGui bindings): the value types it hands out —
// strings, fonts, style, IO, viewport, texture ids and the input-text callback data. Plain objects
// that keep their state and draw nothing.
using System.Numerics;
using System.Text;

namespace Dalamud.Bindings.ImGui;

/// <summary>A label or text as the bindings take it; here simply the text.</summary>
public readonly struct ImU8String
{
    private readonly string? _text;

    public ImU8String(string? text) => _text = text;

    public ImU8String(ReadOnlySpan<char> text) => _text = text.ToString();

    public ImU8String(ReadOnlySpan<byte> utf8) => _text = Encoding.UTF8.GetString(utf8);

    public static implicit operator ImU8String(string? text) => new(text);

    public static implicit operator ImU8String(ReadOnlySpan<byte> utf8) => new(utf8);

    public override string ToString() => _text ?? string.Empty;
}

/// <summary>The id of a texture for the draw list.</summary>
public readonly struct ImTextureID(nint handle)
{
    public nint Handle { get; } = handle;
}

/// <summary>A font of the atlas: its size and ascent.</summary>
public sealed class ImFont(float fontSize)
{
    public float FontSize { get; } = fontSize;

    public float Ascent { get; } = fontSize * 0.8f;
}

public readonly struct ImFontPtr(ImFont? font)
{
    public ImFont? Handle { get; } = font;

    public float FontSize => Handle?.FontSize ?? 0f;

    public float Ascent => Handle?.Ascent ?? 0f;

    public bool IsNull => Handle is null;
}

public struct ImGuiViewport;

public readonly unsafe struct ImGuiViewportPtr(ImGuiViewport* handle)
{
    public ImGuiViewport* Handle { get; } = handle;
}

/// <summary>The style figures read by the plug-in.</summary>
public sealed class ImGuiStyle
{
    public Vector2 WindowPadding = new(8, 8);
    public Vector2 FramePadding = new(4, 3);
    public Vector2 ItemSpacing = new(8, 4);
    public float IndentSpacing = 21f;
    public float ScrollbarSize = 14f;
    public readonly Vector4[] Colors = new Vector4[(int)ImGuiCol.Count];

    public ImGuiStyle()
    {
        Colors[(int)ImGuiCol.Text] = new Vector4(1f, 1f, 1f, 1f);
        Colors[(int)ImGuiCol.TextDisabled] = new Vector4(0.5f, 0.5f, 0.5f, 1f);
        Colors[(int)ImGuiCol.WindowBg] = new Vector4(0.06f, 0.06f, 0.06f, 0.94f);
    }
}

public readonly struct ImGuiStylePtr(ImGuiStyle style)
{
    public ref Vector2 FramePadding => ref style.FramePadding;

    public ref Vector2 ItemSpacing => ref style.ItemSpacing;

    public ref float IndentSpacing => ref style.IndentSpacing;

    public ref float ScrollbarSize => ref style.ScrollbarSize;

    public Span<Vector4> Colors => style.Colors;
}

/// <summary>Input and frame figures; the host may set them between frames.</summary>
public sealed class ImGuiIO
{
    public float DeltaTime = 1f / 60f;
    public bool KeyCtrl;
    public bool KeyShift;
    public int MetricsRenderVertices;
}

public readonly struct ImGuiIOPtr(ImGuiIO io)
{
    public ref float DeltaTime => ref io.DeltaTime;

    public ref bool KeyCtrl => ref io.KeyCtrl;

    public ref bool KeyShift => ref io.KeyShift;

    public ref int MetricsRenderVertices => ref io.MetricsRenderVertices;
}

/// <summary>What an input-text callback sees and edits: the buffer, the caret and the event.</summary>
public struct ImGuiInputTextCallbackData
{
    private byte[] _buf;

    internal ImGuiInputTextCallbackData(ImGuiInputTextFlags eventFlag, string text)
    {
        EventFlag = eventFlag;
        _buf = Encoding.UTF8.GetBytes(text);
        BufTextLen = CursorPos = SelectionStart = SelectionEnd = _buf.Length;
    }

    public ImGuiInputTextFlags EventFlag { get; set; }

    public ImGuiKey EventKey { get; set; }

    public int CursorPos { get; set; }

    public int SelectionStart { get; set; }

    public int SelectionEnd { get; set; }

    public int BufTextLen { get; private set; }

    public readonly Span<byte> BufTextSpan => _buf.AsSpan(0, BufTextLen);

    public void DeleteChars(int pos, int bytesCount)
    {
        _buf = [.. _buf.AsSpan(0, pos), .. _buf.AsSpan(pos + bytesCount, BufTextLen - pos - bytesCount)];
        BufTextLen = _buf.Length;
        if (CursorPos > pos) CursorPos = Math.Max(pos, CursorPos - bytesCount);
    }

    public void InsertChars(int pos, string text)
    {
        var add = Encoding.UTF8.GetBytes(text);
        _buf = [.. _buf.AsSpan(0, pos), .. add, .. _buf.AsSpan(pos, BufTextLen - pos)];
        BufTextLen = _buf.Length;
        if (CursorPos >= pos) CursorPos += add.Length;
    }
}

public delegate int ImGuiInputTextCallbackDelegate(scoped ref ImGuiInputTextCallbackData data);
