// Stand-in for Dalamud.Bindings.ImGui (the host's ImGui bindings): the ImGui calls the plug-in makes.
// It draws nothing. It keeps the state code relies on (window stack, id stack, a cursor that moves
// a line per item, style colour/var stacks, fonts, open popups, tree nodes and tab bars), answers
// layout queries with plain figures (7 px per character, 16 px lines), and reports an item as
// clicked or typed into only when ImGuiStandIn queued it. Every label and text is recorded.
using System.Globalization;
using System.Numerics;
using System.Runtime.InteropServices;

namespace Dalamud.Bindings.ImGui;

public static unsafe class ImGui
{
    private sealed class WindowState(string name, Vector2 pos, Vector2 size, bool child = false)
    {
        public readonly string Name = name;
        public readonly bool Child = child;
        public readonly Vector2 Pos = pos;
        public readonly Vector2 Size = size;
        /// <summary>
        /// Content starts one padding in from the window's corner. ImGui starts it below the title
        /// bar for a window that has one.
        /// </summary>
        public Vector2 Cursor = pos + Style.WindowPadding;
        public float LineStartX = pos.X + Style.WindowPadding.X;
        public Vector2 ItemMin = pos, ItemMax = pos;
        public Vector2 ContentMax = pos;
        public string? LastItem;
        public bool? LastClicked;
        public bool LastTyped;
    }

    internal static readonly ImGuiStyle Style = new();
    internal static readonly ImGuiIO IO = new();
    private static readonly ImGuiViewport* Viewport = (ImGuiViewport*)NativeMemory.AllocZeroed((nuint)sizeof(ImGuiViewport));
    private static readonly ImFont DefaultFont = new(16f);

    private static readonly List<WindowState> Windows = [];
    private static readonly Dictionary<string, Vector2> WindowSizes = [];
    private static readonly HashSet<string> SeenWindows = [], SeenLastFrame = [];
    private static readonly Stack<uint> IdStack = new();
    /// <summary>Where an input's caret is, in UTF-8 bytes, when a callback left it short of the end.</summary>
    private static readonly Dictionary<string, int> Carets = [];
    private static bool _focusNextInput;
    /// <summary>The strings GetID hashed this frame, so an id pushed as a number keeps a name; per
    /// pushed id, that name (null for an id pushed as a string).</summary>
    private static readonly Dictionary<uint, string> IdNames = [];
    private static readonly Stack<string?> IdScopeNames = new();
    private static readonly Stack<(ImGuiCol Col, Vector4 Old)> ColorStack = new();
    private static readonly Stack<(Vector2 Start, float LineStartX, Vector2 ContentMax)> Groups = new();
    private static readonly Stack<string> PopupStack = new();
    private static readonly Dictionary<string, int> OpenPopups = [];
    private static readonly HashSet<string> PopupsBegun = [];
    private static readonly HashSet<uint> OpenTreeNodes = [];
    private static readonly Dictionary<string, string> SelectedTabs = [];
    private static readonly Stack<string> TabBars = new();
    internal static readonly Stack<ImFontPtr> Fonts = new();
    private static (Vector2 Size, ImGuiCond Cond)? _nextWindowSize;
    private static WindowState? _root;
    internal static int DisabledDepth;

    /// <summary>Name of the innermost window begun, for the frame record.</summary>
    internal static string CurrentWindowName => Windows.LastOrDefault(w => !w.Child)?.Name ?? "##root";

    /// <summary>
    /// Items drawn outside any Begin land in this 1920 by 1080 root window. ImGui puts them in its
    /// implicit Debug##Default window.
    /// </summary>
    private static WindowState Current => Windows.Count > 0 ? Windows[^1] : _root ??= new WindowState("##root", Vector2.Zero, new Vector2(1920, 1080));

    /// <summary>Frame housekeeping: drops what the last frame left and closes popups no one drew.</summary>
    internal static void NewFrame()
    {
        Windows.Clear();
        _root = null;
        SeenLastFrame.Clear();
        SeenLastFrame.UnionWith(SeenWindows);
        SeenWindows.Clear();
        foreach (var (id, opened) in OpenPopups.ToList())
            if (opened < ImGuiStandIn.FrameCount - 1 && !PopupsBegun.Contains(id)) OpenPopups.Remove(id);
        PopupsBegun.Clear();
        PopupStack.Clear();
        IdStack.Clear();
        IdScopeNames.Clear();
        IdNames.Clear();
        DisabledDepth = 0;
        _focusNextInput = false;
    }

    // -- Items ---------------------------------------------------------------------------

    private static string Visible(string label)
    {
        var i = label.IndexOf("##", StringComparison.Ordinal);
        return i < 0 ? label : label[..i];
    }

    /// <summary>Takes room for <paramref name="size"/> at the cursor and moves to the next line.</summary>
    internal static void Advance(Vector2 size)
    {
        var w = Current;
        w.ItemMin = w.Cursor;
        w.ItemMax = w.Cursor + size;
        w.ContentMax = Vector2.Max(w.ContentMax, w.ItemMax);
        w.Cursor = new Vector2(w.LineStartX, w.ItemMax.Y + Style.ItemSpacing.Y);
    }

    /// <summary>Lays out one item at the cursor and makes it the last item.</summary>
    private static void Item(string? id, Vector2 size)
    {
        Advance(size);
        var w = Current;
        w.LastItem = id;
        w.LastClicked = null;
        w.LastTyped = false;
    }

    /// <summary>Whether a queued click names the last item; the click is used up.</summary>
    private static bool LastItemClicked()
    {
        var w = Current;
        if (w.LastClicked is { } known) return known;
        w.LastClicked = w.LastItem is not null && ImGuiStandIn.TakeClick(w.LastItem);
        if (w.LastClicked == true && PopupStack.Count == 0)
            foreach (var (id, opened) in OpenPopups.ToList())
                if (opened < ImGuiStandIn.FrameCount) OpenPopups.Remove(id);
        return w.LastClicked.Value;
    }

    private static Vector2 LabelSize(string label, Vector2 extra) => CalcTextSize(Visible(label)) + extra;

    private static Vector2 FrameSize(string label) => LabelSize(label, Style.FramePadding * 2);

    private static bool Clickable(string kind, string label, Vector2 size)
    {
        // An item with a hidden label only, in a scope pushed as a number, goes by the scope's name.
        if (label.StartsWith("##", StringComparison.Ordinal) && IdScopeNames.TryPeek(out var scope) && scope is not null)
            label = scope;
        ImGuiStandIn.Record($"[{kind}] {label}");
        Item(label, size);
        return LastItemClicked();
    }

    /// <summary>An item that shows a state: it is recorded with the state after the click.</summary>
    private static bool Toggle(string label, Vector2 size, ref bool on)
    {
        Item(label, size);
        var clicked = LastItemClicked();
        if (clicked) on = !on;
        ImGuiStandIn.Record($"[{(on ? "x" : " ")}] {label}");
        return clicked;
    }

    // -- Windows -------------------------------------------------------------------------

    public static bool Begin(ImU8String name, ref bool open, ImGuiWindowFlags flags = ImGuiWindowFlags.None)
    {
        var key = name.ToString();
        if (_nextWindowSize is var (size, cond) && (cond != ImGuiCond.FirstUseEver || !WindowSizes.ContainsKey(key)))
        {
            var old = WindowSizes.GetValueOrDefault(key, new Vector2(800, 600));
            WindowSizes[key] = new Vector2(size.X > 0 ? size.X : old.X, size.Y > 0 ? size.Y : old.Y);
        }
        _nextWindowSize = null;
        // Every window sits at the screen origin here, whereas ImGui places each window by its
        // saved, set or default position.
        Windows.Add(new WindowState(key, Vector2.Zero, WindowSizes.GetValueOrDefault(key, new Vector2(800, 600))));
        SeenWindows.Add(key);
        ImGuiStandIn.Record(string.Empty);
        // Always true, and open is never cleared. ImGui returns false for a collapsed window and
        // sets open to false when its close button is pressed.
        return true;
    }

    public static void End() => Windows.RemoveAt(Windows.Count - 1);

    public static bool BeginChild(ImU8String strId, Vector2 size = default, bool border = false, ImGuiWindowFlags flags = ImGuiWindowFlags.None)
    {
        var parent = Current;
        var avail = GetContentRegionAvail();
        var childSize = new Vector2(size.X > 0 ? size.X : avail.X + size.X, size.Y > 0 ? size.Y : avail.Y + size.Y);
        Windows.Add(new WindowState(strId.ToString(), parent.Cursor, Vector2.Max(childSize, Vector2.Zero), true));
        return true;
    }

    public static void EndChild()
    {
        var child = Current;
        End();
        Item(child.Name, child.Size);
    }

    public static void SetNextWindowSize(Vector2 size, ImGuiCond cond = ImGuiCond.None) => _nextWindowSize = (size, cond);

    public static Vector2 GetWindowPos() => Current.Pos;

    public static Vector2 GetWindowSize() => Current.Size;

    public static ImDrawListPtr GetWindowDrawList() => default;

    public static ImGuiViewportPtr GetWindowViewport() => new(Viewport);

    internal static ImGuiViewportPtr MainViewport => new(Viewport);

    public static bool IsWindowAppearing() => Windows.Count > 0 && !SeenLastFrame.Contains(Windows[0].Name);

    /// <summary>
    /// Docking and hovering are fixed at false here; ImGui reports them from the dock state and the
    /// mouse.
    /// </summary>
    public static bool IsWindowDocked() => false;

    public static bool IsWindowHovered() => false;

    // -- Layout and cursor ---------------------------------------------------------------

    public static Vector2 GetContentRegionAvail()
    {
        var w = Current;
        return w.Pos + w.Size - w.Cursor - (w.Child ? Vector2.Zero : Style.WindowPadding);
    }

    public static Vector2 GetCursorScreenPos() => Current.Cursor;

    public static void SetCursorScreenPos(Vector2 pos) => Current.Cursor = pos;

    public static Vector2 GetCursorPos() => Current.Cursor - Current.Pos;

    public static void SetCursorPos(Vector2 localPos) => Current.Cursor = Current.Pos + localPos;

    public static float GetCursorPosX() => GetCursorPos().X;

    public static float GetCursorPosY() => GetCursorPos().Y;

    public static void SetCursorPosY(float localY) => Current.Cursor.Y = Current.Pos.Y + localY;

    public static void SameLine(float offsetFromStartX = 0f, float spacing = -1f)
    {
        var w = Current;
        w.Cursor = new Vector2(
            offsetFromStartX != 0f ? w.Pos.X + offsetFromStartX : w.ItemMax.X + (spacing < 0f ? Style.ItemSpacing.X : spacing),
            w.ItemMin.Y);
    }

    public static void NewLine() => Advance(new Vector2(0, GetTextLineHeight()));

    public static void Spacing() => Advance(Vector2.Zero);

    public static void Separator() => Advance(new Vector2(GetContentRegionAvail().X, 1));

    public static void Dummy(Vector2 size) => Item(null, size);

    public static void Indent(float indentW = 0f)
    {
        var by = indentW != 0f ? indentW : Style.IndentSpacing;
        Current.LineStartX += by;
        Current.Cursor.X += by;
    }

    public static void Unindent(float indentW = 0f) => Indent(-(indentW != 0f ? indentW : Style.IndentSpacing));

    public static void BeginGroup()
    {
        var w = Current;
        Groups.Push((w.Cursor, w.LineStartX, w.ContentMax));
        w.LineStartX = w.Cursor.X;
        w.ContentMax = w.Cursor;
    }

    public static void EndGroup()
    {
        var w = Current;
        var (start, lineStartX, contentMax) = Groups.Pop();
        var max = w.ContentMax;
        w.LineStartX = lineStartX;
        w.ContentMax = Vector2.Max(contentMax, max);
        w.Cursor = start;
        Item(null, max - start);
    }

    public static void SetNextItemWidth(float itemWidth) { }

    public static Vector2 GetItemRectMin() => Current.ItemMin;

    public static Vector2 GetItemRectMax() => Current.ItemMax;

    /// <summary>
    /// Windows never scroll here: the scroll position and its maximum stay 0, and both setters do
    /// nothing, unlike in ImGui.
    /// </summary>
    public static float GetScrollY() => 0f;

    public static float GetScrollMaxY() => 0f;

    public static void SetScrollY(float scrollY) { }

    public static void SetScrollHereY(float centerYRatio = 0.5f) { }

    // -- Text and fonts ------------------------------------------------------------------

    public static ImFontPtr GetFont() => Fonts.Count > 0 ? Fonts.Peek() : new ImFontPtr(DefaultFont);

    public static float GetFontSize() => GetFont().FontSize;

    public static float GetTextLineHeight() => GetFontSize();

    public static float GetTextLineHeightWithSpacing() => GetFontSize() + Style.ItemSpacing.Y;

    public static float GetFrameHeight() => GetFontSize() + (Style.FramePadding.Y * 2);

    public static float GetFrameHeightWithSpacing() => GetFrameHeight() + Style.ItemSpacing.Y;

    public static Vector2 CalcTextSize(ImU8String text, float wrapWidth) => CalcTextSize(text, false, wrapWidth);

    public static Vector2 CalcTextSize(ImU8String text, bool hideTextAfterDoubleHash = false, float wrapWidth = -1f)
    {
        var s = hideTextAfterDoubleHash ? Visible(text.ToString()) : text.ToString();
        // Width comes from the character count at 7/16 of the font size, not from glyph advances
        // as in ImGui. At 16 px, the lines ab and cde measure 3 × 7 = 21 by 2 × 16 = 32. With
        // wrapWidth 14 they take 1 and 2 rows, giving 14 by 48.
        var charW = GetFontSize() * 7f / 16f;
        var lines = s.Split('\n');
        var width = lines.Max(l => l.Length) * charW;
        var rows = (float)lines.Length;
        if (wrapWidth > 0f && width > wrapWidth)
        {
            rows = lines.Sum(l => MathF.Max(1f, MathF.Ceiling(l.Length * charW / wrapWidth)));
            width = wrapWidth;
        }
        return new Vector2(width, rows * GetFontSize());
    }

    private static void TextItem(string text, float wrapWidth = -1f)
    {
        ImGuiStandIn.Record(text);
        Item(text, CalcTextSize(text, wrapWidth));
    }

    public static void Text(ImU8String text) => TextItem(text.ToString());

    public static void TextUnformatted(ImU8String text) => TextItem(text.ToString());

    public static void TextColored(Vector4 col, ImU8String text) => TextItem(text.ToString());

    public static void TextDisabled(ImU8String text) => TextItem(text.ToString());

    public static void TextWrapped(ImU8String text) => TextItem(text.ToString(), GetContentRegionAvail().X);

    public static void BulletText(ImU8String text) => TextItem("• " + text);

    public static void SetTooltip(ImU8String text) => ImGuiStandIn.Record($"(tooltip) {text}");

    // -- Widgets -------------------------------------------------------------------------

    public static bool Button(ImU8String label, Vector2 size = default)
    {
        var s = label.ToString();
        return Clickable("button", s, size == default ? FrameSize(s) : size);
    }

    public static bool SmallButton(ImU8String label) => Clickable("button", label.ToString(), LabelSize(label.ToString(), Vector2.Zero));

    public static bool InvisibleButton(ImU8String strId, Vector2 size) => Clickable("invisible", strId.ToString(), size);

    public static bool Selectable(ImU8String label, bool selected = false, ImGuiSelectableFlags flags = ImGuiSelectableFlags.None, Vector2 size = default)
    {
        var s = label.ToString();
        var clicked = Clickable(selected ? "selectable*" : "selectable", s, size == default ? new Vector2(GetContentRegionAvail().X, GetTextLineHeight()) : size);
        if (clicked && PopupStack.Count > 0 && !flags.HasFlag(ImGuiSelectableFlags.DontClosePopups)) CloseCurrentPopup();
        return clicked;
    }

    public static bool Checkbox(ImU8String label, ref bool v)
    {
        var s = label.ToString();
        return Toggle(s, LabelSize(s, new Vector2(GetFrameHeight() + Style.ItemSpacing.X, Style.FramePadding.Y * 2)), ref v);
    }

    public static bool CheckboxFlags(ImU8String label, ref int flags, int flagsValue)
    {
        var on = (flags & flagsValue) == flagsValue;
        if (!Checkbox(label, ref on)) return false;
        flags = on ? flags | flagsValue : flags & ~flagsValue;
        return true;
    }

    public static bool RadioButton(ImU8String label, ref int v, int vButton)
    {
        var s = label.ToString();
        Item(s, LabelSize(s, new Vector2(GetFrameHeight() + Style.ItemSpacing.X, Style.FramePadding.Y * 2)));
        var clicked = LastItemClicked();
        if (clicked) v = vButton;
        ImGuiStandIn.Record($"[{(v == vButton ? "o" : " ")}] {s}");
        return clicked;
    }

    /// <summary>A combo: a queued click naming one of its items picks that item.</summary>
    public static bool Combo(ImU8String label, ref int currentItem, ReadOnlySpan<string> items, int itemsCount = -1)
    {
        if (itemsCount >= 0) items = items[..Math.Min(itemsCount, items.Length)];
        var s = label.ToString();
        var preview = currentItem >= 0 && currentItem < items.Length ? items[currentItem] : string.Empty;
        ImGuiStandIn.Record($"[combo] {s}: {preview}");
        Item(s, FrameSize(s) + new Vector2(GetFrameHeight(), 0));
        for (var i = 0; i < items.Length; i++)
        {
            if (!ImGuiStandIn.TakeClick(items[i])) continue;
            currentItem = i;
            return true;
        }
        return false;
    }

    public static bool ColorEdit3(ImU8String label, ref Vector3 col, ImGuiColorEditFlags flags = ImGuiColorEditFlags.None)
    {
        var typed = TakeColour(label.ToString(), out var c);
        if (typed) col = new Vector3(c.X, c.Y, c.Z);
        return ValueItem("colour", label.ToString(), col.ToString(), typed);
    }

    public static bool ColorEdit4(ImU8String label, ref Vector4 col, ImGuiColorEditFlags flags = ImGuiColorEditFlags.None)
    {
        var typed = TakeColour(label.ToString(), out var c);
        if (typed) col = c;
        return ValueItem("colour", label.ToString(), col.ToString(), typed);
    }

    public static bool SliderFloat(ImU8String label, ref float v, float vMin, float vMax, string format = "%.3f")
    {
        var typed = false;
        if (TakeValue(label.ToString(), out var text) && float.TryParse(text, CultureInfo.InvariantCulture, out var f))
            (v, typed) = (f, true);
        return ValueItem("slider", label.ToString(), v.ToString("0.###"), typed);
    }

    public static bool SliderInt(ImU8String label, ref int v, int vMin, int vMax, string format = "%d")
    {
        var typed = false;
        if (TakeValue(label.ToString(), out var text) && int.TryParse(text, CultureInfo.InvariantCulture, out var n))
            (v, typed) = (n, true);
        return ValueItem("slider", label.ToString(), v.ToString(), typed);
    }

    /// <summary>A value item, recorded with its value; typed into, it reports an edit that ended.</summary>
    private static bool ValueItem(string kind, string label, string value, bool typed)
    {
        ImGuiStandIn.Record($"[{kind}] {label}: {value}");
        Item(label, FrameSize(label));
        Current.LastTyped = typed;
        return typed;
    }

    private static bool TakeValue(string label, out string? text) => ImGuiStandIn.TakeType(label, out text, out _);

    /// <summary>A colour typed as #RRGGBB (opaque) or #RRGGBBAA.</summary>
    private static bool TakeColour(string label, out Vector4 col)
    {
        col = default;
        if (!TakeValue(label, out var text) || !uint.TryParse(text!.TrimStart('#'), NumberStyles.HexNumber, null, out var rgba)) return false;
        rgba = text.Length <= 7 ? (rgba << 8) | 0xFF : rgba;
        col = new Vector4(rgba >> 24, (rgba >> 16) & 0xFF, (rgba >> 8) & 0xFF, rgba & 0xFF) / 255f;
        return true;
    }

    public static bool InputText(ImU8String label, ref string input, int maxLength, ImGuiInputTextFlags flags = ImGuiInputTextFlags.None, ImGuiInputTextCallbackDelegate? callback = null)
        => InputTextWithHint(label, default, ref input, maxLength, flags, callback);

    /// <summary>
    /// An input: a queued type or write naming it puts the text in and gives it focus; a type also
    /// presses Enter. While it has focus, its callback gets one event a frame as the flags ask, the
    /// first of: Tab pressed (completion), Up or Down pressed (history), the text put in (edit), or
    /// none of these (always).
    /// </summary>
    public static bool InputTextWithHint(ImU8String label, ImU8String hint, ref string input, int maxLength, ImGuiInputTextFlags flags = ImGuiInputTextFlags.None, ImGuiInputTextCallbackDelegate? callback = null)
    {
        var s = label.ToString();
        string? text = null;
        var enter = false;
        var typed = ImGuiStandIn.TakeType(s, out text, out enter);
        if (typed)
        {
            input = text!.Length > maxLength ? text[..maxLength] : text;
            Carets.Remove(s);
            ImGuiStandIn.Focus(s);
        }
        else if (_focusNextInput)
            ImGuiStandIn.RequestFocus(s);
        _focusNextInput = false;
        if (callback is not null && ImGuiStandIn.HasFocus(s) && CallbackEvent(flags, typed) is var (eventFlag, eventKey))
        {
            var data = new ImGuiInputTextCallbackData(eventFlag, input) { EventKey = eventKey };
            if (Carets.TryGetValue(s, out var kept))
                data.CursorPos = data.SelectionStart = data.SelectionEnd = Math.Min(kept, data.BufTextLen);
            callback(ref data);
            input = System.Text.Encoding.UTF8.GetString(data.BufTextSpan);
            if (data.CursorPos < data.BufTextLen) Carets[s] = data.CursorPos;
            else Carets.Remove(s);
        }
        var bytes = System.Text.Encoding.UTF8.GetBytes(input);
        ImGuiStandIn.Record(Carets.TryGetValue(s, out var caret) && caret < bytes.Length
            ? $"[input] {s}: {System.Text.Encoding.UTF8.GetString(bytes[..caret])}|{System.Text.Encoding.UTF8.GetString(bytes[caret..])}"
            : $"[input] {s}: {input}");
        Item(s, FrameSize(s));
        Current.LastTyped = typed && enter;
        return typed && (enter || !flags.HasFlag(ImGuiInputTextFlags.EnterReturnsTrue));
    }

    private static (ImGuiInputTextFlags Flag, ImGuiKey Key)? CallbackEvent(ImGuiInputTextFlags flags, bool edited)
    {
        if (flags.HasFlag(ImGuiInputTextFlags.CallbackCompletion) && IsKeyPressed(ImGuiKey.Tab)) return (ImGuiInputTextFlags.CallbackCompletion, ImGuiKey.Tab);
        foreach (var key in (ReadOnlySpan<ImGuiKey>)[ImGuiKey.UpArrow, ImGuiKey.DownArrow])
            if (flags.HasFlag(ImGuiInputTextFlags.CallbackHistory) && IsKeyPressed(key)) return (ImGuiInputTextFlags.CallbackHistory, key);
        if (flags.HasFlag(ImGuiInputTextFlags.CallbackEdit) && edited) return (ImGuiInputTextFlags.CallbackEdit, ImGuiKey.None);
        return flags.HasFlag(ImGuiInputTextFlags.CallbackAlways) ? (ImGuiInputTextFlags.CallbackAlways, ImGuiKey.None) : null;
    }

    public static ImGuiListClipperPtr ImGuiListClipper() => new();

    // -- Item queries --------------------------------------------------------------------

    public static bool IsItemClicked(ImGuiMouseButton mouseButton = ImGuiMouseButton.Left) => mouseButton == ImGuiMouseButton.Left && LastItemClicked();

    /// <summary>
    /// These are fixed answers here: never hovered or active, always visible, and no rectangle
    /// under the mouse. ImGui derives them from the mouse and the clip rect.
    /// </summary>
    public static bool IsItemHovered(ImGuiHoveredFlags flags = ImGuiHoveredFlags.None) => false;

    public static bool IsItemActive() => false;

    public static bool IsItemFocused() => Current.LastItem is { } id && ImGuiStandIn.HasFocus(id);

    public static bool IsItemVisible() => true;

    /// <summary>
    /// Deactivation here only means the last item was typed into this frame (for an input, with
    /// Enter). ImGui reports it when an active item stops being active.
    /// </summary>
    public static bool IsItemDeactivated() => Current.LastTyped;

    public static bool IsItemDeactivatedAfterEdit() => Current.LastTyped;

    public static bool IsMouseHoveringRect(Vector2 rMin, Vector2 rMax) => false;

    public static bool IsKeyDown(ImGuiKey key) => key is ImGuiKey.Enter or ImGuiKey.KeypadEnter && ImGuiStandIn.EnterPressed || ImGuiStandIn.IsKeyDown(key);

    public static bool IsKeyPressed(ImGuiKey key) => key is ImGuiKey.Enter or ImGuiKey.KeypadEnter && ImGuiStandIn.EnterPressed || ImGuiStandIn.IsKeyPressed(key);

    /// <summary>Gives focus, from the next frame on, to the next input drawn (offset 0) or to the last item (offset -1).</summary>
    public static void SetKeyboardFocusHere(int offset = 0)
    {
        // Any offset above 0 acts like 0 here, whereas in ImGui an offset of 1 aims at the item
        // after the next one.
        if (offset >= 0) _focusNextInput = true;
        else if (Current.LastItem is { } id) ImGuiStandIn.RequestFocus(id);
    }

    public static void SetMouseCursor(ImGuiMouseCursor cursorType) { }

    public static void SetClipboardText(ImU8String text) { }

    // -- Popups, trees and tab bars ------------------------------------------------------

    public static void OpenPopup(ImU8String strId, ImGuiPopupFlags popupFlags = ImGuiPopupFlags.None)
        => OpenPopups.TryAdd(strId.ToString(), ImGuiStandIn.FrameCount);

    /// <summary>True while the popup is open: after OpenPopup, or when a queued click names it.</summary>
    public static bool BeginPopup(ImU8String strId, ImGuiWindowFlags flags = ImGuiWindowFlags.None)
    {
        var id = strId.ToString();
        if (!OpenPopups.ContainsKey(id) && !ImGuiStandIn.TakeClick(id)) return false;
        OpenPopups.TryAdd(id, ImGuiStandIn.FrameCount);
        PopupsBegun.Add(id);
        PopupStack.Push(id);
        ImGuiStandIn.Record($"(popup {id})");
        return true;
    }

    /// <summary>A combo box: its list opens like a popup when a queued click names it.</summary>
    internal static bool BeginCombo(string label, string previewValue)
    {
        ImGuiStandIn.Record($"[combo] {label}: {previewValue}");
        Item(label, FrameSize(label) + new Vector2(GetFrameHeight(), 0));
        if (LastItemClicked()) OpenPopup(label);
        return OpenPopups.ContainsKey(label) && BeginPopup(label);
    }

    public static void EndPopup() => PopupStack.Pop();

    public static void CloseCurrentPopup()
    {
        if (PopupStack.TryPeek(out var id)) OpenPopups.Remove(id);
    }

    /// <summary>A tree node: closed until a queued click names it, then open until clicked again.</summary>
    internal static bool TreeNode(string label)
    {
        var key = GetID(label);
        var open = OpenTreeNodes.Contains(key);
        if (Toggle(label, FrameSize(label), ref open) && !OpenTreeNodes.Remove(key))
            OpenTreeNodes.Add(key);
        if (open) PushID(label);
        return open;
    }

    internal static void TreePop() => PopID();

    internal static bool BeginTabBar(string id)
    {
        TabBars.Push(id);
        return true;
    }

    internal static void EndTabBar() => TabBars.Pop();

    /// <summary>A tab item: the first one of its bar is selected until a queued click names another.</summary>
    internal static bool BeginTabItem(string label)
    {
        var bar = TabBars.Count > 0 ? TabBars.Peek() : string.Empty;
        if (Clickable(SelectedTabs.GetValueOrDefault(bar) == label ? "tab*" : "tab", label, FrameSize(label)) || !SelectedTabs.ContainsKey(bar))
            SelectedTabs[bar] = label;
        return SelectedTabs[bar] == label;
    }

    // -- Ids and style -------------------------------------------------------------------

    public static uint GetID(ImU8String strId)
    {
        var s = strId.ToString();
        // Ids are FNV-1a over UTF-16 characters, seeded by the top of the id stack, so their
        // values differ from ImGui's CRC32 ids. As in ImGui, hashing restarts at ### and only that
        // part decides the id.
        var i = s.IndexOf("###", StringComparison.Ordinal);
        if (i >= 0) s = s[i..];
        var hash = IdStack.Count > 0 ? IdStack.Peek() : 2166136261u;
        foreach (var c in s) hash = (hash ^ c) * 16777619u;
        IdNames[hash] = strId.ToString();
        return hash;
    }

    public static void PushID(ImU8String strId)
    {
        IdStack.Push(GetID(strId));
        IdScopeNames.Push(null);
    }

    public static void PushID(int intId)
    {
        // An integer id is hashed as its decimal text, so PushID(5) and PushID("5") give one id
        // here; ImGui hashes the integer's bytes.
        IdScopeNames.Push(IdNames.GetValueOrDefault((uint)intId));
        IdStack.Push(GetID(intId.ToString()));
    }

    public static void PopID()
    {
        IdStack.Pop();
        IdScopeNames.Pop();
    }

    public static ImGuiStylePtr GetStyle() => new(Style);

    public static ImGuiIOPtr GetIO() => new(IO);

    public static int GetFrameCount() => ImGuiStandIn.FrameCount;

    /// <summary>
    /// Time is the frame count times DeltaTime rather than measured as in ImGui: frame 120 at a
    /// DeltaTime of 1/60 s gives 2 seconds.
    /// </summary>
    public static double GetTime() => ImGuiStandIn.FrameCount * (double)IO.DeltaTime;

    public static uint GetColorU32(ImGuiCol idx)
    {
        // Unlike ImGui, no global style alpha is applied. Each channel is rounded to a byte and
        // packed with R lowest and A highest, so (1, 0.5, 0, 1) gives 0xFF0080FF.
        var c = Vector4.Clamp(Style.Colors[(int)idx], Vector4.Zero, Vector4.One) * 255f + new Vector4(0.5f);
        return (uint)c.X | ((uint)c.Y << 8) | ((uint)c.Z << 16) | ((uint)c.W << 24);
    }

    public static void PushStyleColor(ImGuiCol idx, Vector4 col)
    {
        ColorStack.Push((idx, Style.Colors[(int)idx]));
        Style.Colors[(int)idx] = col;
    }

    public static void PushStyleColor(ImGuiCol idx, uint col)
        => PushStyleColor(idx, new Vector4(col & 0xFF, (col >> 8) & 0xFF, (col >> 16) & 0xFF, col >> 24) / 255f);

    public static void PopStyleColor(int count = 1)
    {
        for (var i = 0; i < count; i++)
        {
            var (idx, old) = ColorStack.Pop();
            Style.Colors[(int)idx] = old;
        }
    }

    /// <summary>
    /// Style variables are not pushed. Padding, rounding and sizes keep the values in Style, and
    /// PopStyleVar pops nothing, unlike ImGui, which applies and restores them.
    /// </summary>
    public static void PushStyleVar(ImGuiStyleVar idx, float val) { }

    public static void PushStyleVar(ImGuiStyleVar idx, Vector2 val) { }

    public static void PopStyleVar(int count = 1) { }
}

/// <summary>ImGui's list clipper; with nothing scrolled out, every row is visible.</summary>
public readonly struct ImGuiListClipperPtr()
{
    private sealed class State
    {
        public int Count, Steps, DisplayStart, DisplayEnd;
    }

    private readonly State _state = new();

    public int DisplayStart => _state.DisplayStart;

    public int DisplayEnd => _state.DisplayEnd;

    public void Begin(int itemsCount, float itemsHeight = -1f) => (_state.Count, _state.Steps) = (itemsCount, 0);

    public bool Step()
    {
        // One step shows every row: 50 items give DisplayStart 0 and DisplayEnd 50 on the first
        // call and false on the next, and zero items give false at once. ImGui may take more
        // steps.
        if (_state.Steps++ > 0 || _state.Count == 0) return false;
        (_state.DisplayStart, _state.DisplayEnd) = (0, _state.Count);
        return true;
    }

    public void End() { }

    public void Destroy() { }
}

/// <summary>ImGui's internal calls.</summary>
public static class ImGuiP
{
    public static void ItemSize(Vector2 size) => ImGui.Advance(size);
}
