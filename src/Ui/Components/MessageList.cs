/*
 * Draws a tab's chat messages inside an ImGui window, either as compact rows or as spaced cards,
 * and caches each row's height per tab on the message itself so that later frames can skip
 * off-screen rows. Each Draw first measures the timestamp column. Next, a per-tab fingerprint gate
 * clears the cached heights when fonts, display options, width or scale change. The rows are then
 * drawn under the tab's read lock. A frame where any row lacks a height draws and measures every
 * row; otherwise CardClipPlanner picks the visible range and dummies stand in for the rest. A
 * click on the scroll bar sets a request that the snap check consumes on the next frame.
 */
using System.Globalization;
using System.Numerics;
using Dalamud.Bindings.ImGui;
using Dalamud.Interface.ManagedFontAtlas;
using Dalamud.Interface.Utility;
using IxroTra.Resources;
using IxroTra.Ui.StyleEngine;
using IxroTra.Util;

namespace IxroTra.Ui.Components;

internal sealed class MessageList
{
    private readonly FontManager _fonts;
    private readonly ChunkRenderer _chunkRenderer;
    /// <summary>
    /// Optional; when set, it is handed to every chunk draw, and Draw marks this list as its active
    /// surface before drawing it.
    /// </summary>
    private PayloadHandler? _handler;

    internal void AttachPayloadHandler(PayloadHandler handler) => _handler = handler;

    /// <summary>
    /// One gate per tab identifier, created lazily by InvalidateHeightCacheIfLayoutChanged. Draw
    /// indexes into it directly afterwards.
    /// </summary>
    private readonly Dictionary<Guid, LayoutFingerprintGate> _fingerprintGates = [];
    /// <summary>
    /// True when the view sits more than one pixel above the bottom after the rows are drawn. Only
    /// this makes the scroll-to-bottom bar appear.
    /// </summary>
    private bool _scrolledUp;
    /// <summary>
    /// One-shot request, set by the bar click or the self-test hook and cleared by
    /// ResolveSnapToBottom.
    /// </summary>
    private bool _scrollToBottomRequested;
    /// <summary>
    /// Delegates are built once in the constructor, so Draw passes the same instances every frame
    /// instead of converting the method groups anew.
    /// </summary>
    private readonly Action<Message, string> _drawCompactRow;
    private readonly Action<Message, string> _drawCardRow;
    /// <summary>
    /// Reused across frames for the cached heights. It grows to max(count, 256) and never shrinks:
    /// for example, 10 messages get 256 slots, and 300 messages get 300 slots.
    /// </summary>
    private float[] _heightScratch = [];
    /// <summary>
    /// Set by MeasureTimestampColumn at the start of each Draw and read by the row drawers in that
    /// same frame, as are the next two fields.
    /// </summary>
    private float _stampColumnWidth;
    private bool _stampVisible;
    private float _metaDrop;
    private const float CardGapRaw = 6f;

    public MessageList(FontManager fonts, ChunkRenderer chunkRenderer)
    {
        _drawCompactRow = DrawCompactRow;
        _drawCardRow = DrawCardRow;
        _fonts = fonts;
        _chunkRenderer = chunkRenderer;
    }

    // "Snap to bottom" fires when the user was pinned at the bottom *before* the
    // new message arrived (plus the scroll-to-bottom button request).
    internal bool ResolveSnapToBottom(bool pinnedToBottom)
    {
        // The request flag is read and cleared in the same call, so a single bar click snaps only
        // once.
        var snap = pinnedToBottom || _scrollToBottomRequested;
        _scrollToBottomRequested = false;
        return snap;
    }

    internal void RequestScrollToBottomForSelfTest() => _scrollToBottomRequested = true;

    internal CardClipPlan PlanCardClipForSelfTest(IReadOnlyList<float> heights, float scrollY, float viewportHeight) =>
        CardClipPlanner.Plan(heights, scrollY, viewportHeight);

    internal int RunHeightCacheInvalidationForSelfTest(Tab tab, float contentWidth, long nowMs)
    {
        InvalidateHeightCacheIfLayoutChanged(tab, contentWidth, nowMs);
        using var messages = tab.Messages.GetReadOnly(3);
        // Counts the messages that still hold a height for this tab. After an invalidation this
        // should be zero.
        return messages.Count(m => m.Height.ContainsKey(tab.Identifier));
    }

    private LayoutFingerprint BuildLayoutFingerprint(Tab tab, float contentWidth)
    {
        // Every input that can change a row's measured height goes into the fingerprint, so a
        // change to any of them lets the gate clear the cache.
        var faces = _fonts.EffectiveFontFingerprint();
        return new LayoutFingerprint(
            faces.Global,
            faces.Symbols,
            faces.Sender,
            faces.Meta,
            faces.Italic,
            Plugin.Config.UseCompactDensity,
            Plugin.Config.FontsEnabled,
            Plugin.Config.UseTelrotroFont,
            Plugin.Config.ItalicEnabled,
            Plugin.Config.Use24HourClock,
            tab.DisplayTimestamp,
            (int)Plugin.Config.NameFormMode,
            (int)Plugin.Config.WorldSuffixMode,
            contentWidth,
            ImGuiHelpers.GlobalScale);
    }

    // Runs once per Draw before the read lock.
    private void InvalidateHeightCacheIfLayoutChanged(Tab tab, float contentWidth, long nowMs)
    {
        if (!_fingerprintGates.TryGetValue(tab.Identifier, out var gate))
        {
            gate = new LayoutFingerprintGate();
            _fingerprintGates[tab.Identifier] = gate;
        }

        // The gate also takes the current time, so whether and when it invalidates is its own
        // decision. The fingerprint is rebuilt every frame.
        if (!gate.ShouldInvalidate(BuildLayoutFingerprint(tab, contentWidth), nowMs))
            return;

        // Removing the Height entries makes the next DrawRows find an unmeasured row, which forces
        // a full linear pass that re-measures everything.
        using var messages = tab.Messages.GetReadOnly(3);
        foreach (var message in messages)
        {
            message.Height.Remove(tab.Identifier);
            message.IsVisible.Remove(tab.Identifier);
        }
    }

    public void Draw(Tab tab)
    {
        if (!_fonts.FontsReady)
        {
            ImGui.TextUnformatted("Loading fonts…");
            return;
        }

        // Tells the handler which list is currently being drawn, before any chunk is drawn with
        // it.
        if (_handler is not null)
            _handler.ActiveSurface = this;

        var isCompactDensity = Plugin.Config.UseCompactDensity;
        MeasureTimestampColumn(tab);
        // Runs outside the using block below, so clearing the heights takes its own read lock
        // rather than happening while the rows are drawn.
        InvalidateHeightCacheIfLayoutChanged(tab, ImGui.GetContentRegionAvail().X, Environment.TickCount64);
        using (var messages = tab.Messages.GetReadOnly(3))
        {
            // This is sampled before the rows are drawn, so it reflects the previous frame's
            // content height. A message arriving now still snaps if the user was already at the
            // bottom.
            var nearBottom = ImGui.GetScrollY() >= ImGui.GetScrollMaxY() - 1f;
            // While the gate reports pending, the clipped path draws rows but does not write their
            // heights back.
            var frozen = _fingerprintGates[tab.Identifier].IsPending;
            DrawRows(tab, messages, isCompactDensity ? _drawCompactRow : _drawCardRow, frozen);

            const float bottomBarThreshold = 1f;
            // Read after DrawRows so that the scroll max includes this frame's rows.
            _scrolledUp = (ImGui.GetScrollMaxY() - ImGui.GetScrollY()) > bottomBarThreshold;
            if (ResolveSnapToBottom(nearBottom))
                ImGui.SetScrollHereY(1.0f);

            // The bar is drawn after the snap decision, so its click request only takes effect on
            // the next frame's ResolveSnapToBottom.
            DrawScrollToBottomBar();
            _handler?.Draw();
        }
    }

    private void MeasureTimestampColumn(Tab tab)
    {
        _stampVisible = tab.DisplayTimestamp;
        var metaFace = MetaFace();
        float sampleWidth;
        using (metaFace.Push())
            sampleWidth = ImGui.CalcTextSize(TimestampColumn.SampleFor(Plugin.Config.Use24HourClock)).X;
        // The sample time string plus two space widths, one on each side. The same value indents
        // the body in both row styles.
        _stampColumnWidth = sampleWidth + ImGui.CalcTextSize(" ").X * 2f; // one space of gutter on each side
        float bodyAscent;
        using (BodyFace().Push())
            bodyAscent = ImGui.GetFont().Ascent;
        float metaAscent;
        using (metaFace.Push())
            metaAscent = ImGui.GetFont().Ascent;
        // Derived from the body and meta ascents and the UI scale. DrawTimestampCell adds it to
        // the stamp's Y position.
        _metaDrop = BaselineMath.OffsetFor(bodyAscent, metaAscent, Metrics.Scale);
    }

    // Axis fallback keyed to the font toggles.
    private IFontHandle BodyFace() => Plugin.Config.FontsEnabled || Plugin.Config.UseTelrotroFont ? _fonts.RegularFont : _fonts.Axis;
    private IFontHandle MetaFace() => Plugin.Config.FontsEnabled || Plugin.Config.UseTelrotroFont ? _fonts.MetaFont : _fonts.Axis;
    /// <summary>
    /// Unlike the other faces, the italic face ignores UseTelrotroFont. It needs fonts enabled and
    /// a loaded italic font, and otherwise falls back to AxisItalic.
    /// </summary>
    private IFontHandle ItalicFace() => Plugin.Config.FontsEnabled && _fonts.ItalicFont is not null
        ? _fonts.ItalicFont
        : _fonts.AxisItalic;
    private IFontHandle SenderFace() => Plugin.Config.FontsEnabled || Plugin.Config.UseTelrotroFont ? _fonts.SenderFont : _fonts.Axis;

    private void DrawTimestampCell(Message message, string? previousStamp)
    {
        var cell = ImGui.GetCursorPos();
        var stamp = FormatTimestamp(message.Date);
        // Compares formatted strings, so repeats are judged at minute resolution. For example,
        // 14:05:10 and 14:05:50 both format as "14:05", and the second stamp is hidden.
        if (_stampVisible && RepeatedTimestamp.ShouldDraw(Plugin.Config.HideSameTimestamps, stamp, previousStamp))
        {
            ImGui.SetCursorPosY(cell.Y + _metaDrop);
            using (MetaFace().Push())
                ImGui.TextUnformatted(stamp);
            ImGui.SameLine(0f, 0f);
        }
        // The cursor is moved past the column whether or not the stamp was drawn, so a hidden
        // repeat still leaves the body aligned with the rows around it.
        var indent = cell;
        if (_stampVisible)
            indent.X += _stampColumnWidth;
        ImGui.SetCursorPos(indent);
    }

    private void DrawScrollToBottomBar()
    {
        if (!_scrolledUp) return;

        var winPos = ImGui.GetWindowPos();
        var winSize = ImGui.GetWindowSize();
        var barHeight = ImGui.GetFrameHeight();
        var scrollbarWidth = ImGui.GetStyle().ScrollbarSize;
        // The bar spans the window width minus the scrollbar and is one frame height tall, pinned
        // to the window's bottom edge.
        var barWidth = winSize.X - scrollbarWidth;

        var barMin = new Vector2(winPos.X, winPos.Y + winSize.Y - barHeight);
        var barMax = barMin + new Vector2(barWidth, barHeight);

        var theme = Plugin.Instance.ThemeRegistry.Active;
        var isHovered = ImGui.IsMouseHoveringRect(barMin, barMax);
        var fillColor = ColourUtil.RgbaToAbgr(isHovered ? theme.Colors.SurfaceHover : theme.Colors.Surface);

        var barRounding = 4f * ImGuiHelpers.GlobalScale;
        var drawList = ImGui.GetWindowDrawList();
        drawList.AddRectFilled(barMin, barMax, fillColor, barRounding);
        drawList.AddRect(barMin, barMax, ColourUtil.RgbaToAbgr(theme.Colors.Border), barRounding);

        var label = TelrotroStrings.ChatLog_ScrollToBottom_Tooltip;
        var labelSize = ImGui.CalcTextSize(label);
        // Centres the label. For example, a 300 wide bar with a 120 wide label puts the label 90
        // from the left.
        var labelPos = barMin + new Vector2((barWidth - labelSize.X) / 2f, (barHeight - labelSize.Y) / 2f);
        drawList.AddText(labelPos, ColourUtil.RgbaToAbgr(theme.Colors.Accent), label);

        ImGui.SetCursorScreenPos(barMin);
        // The invisible button sits over the painted bar so that it can take the click; the
        // draw-list calls above are not items.
        ImGui.InvisibleButton("##scroll-to-bottom-bar", new Vector2(barWidth, barHeight));
        if (ImGui.IsItemClicked())
            _scrollToBottomRequested = true;
    }

    private void DrawCompactRow(Message message, string previousStamp)
    {
        DrawTimestampCell(message, previousStamp);
        // A row with no sender chunks is treated as system or echo text and drawn as content only,
        // in the italic face.
        if (message.Sender.Count == 0)
        {
            // System/echo rows keep the chat body size — they read as content
            // alongside the player rows and must not step down to meta scale.
            using (ItalicFace().Push())
                _chunkRenderer.DrawChunks(message.Content, true, _handler);
        }
        else
        {
            using (SenderFace().Push())
                _chunkRenderer.DrawChunks(message.Sender, true, _handler);
            // Puts the content on the same line as the sender, with no gap.
            ImGui.SameLine(0f, 0f);
            _chunkRenderer.DrawChunks(message.Content, true, _handler);
        }
    }

    private void DrawRows(Tab tab, IReadOnlyList<Message> messages, Action<Message, string> drawRow, bool frozen)
    {
        var id = tab.Identifier;
        // A frame with any unmeasured row takes one linear pass and re-measures every row.
        var count = messages.Count;
        // An empty tab draws nothing, not even a dummy.
        if (count == 0)
            return;

        if (_heightScratch.Length < count)
            _heightScratch = new float[Math.Max(count, 256)];

        var heights = _heightScratch;
        // Fused gate+copy: one pass over the cached heights.
        var complete = true;
        for (var i = 0; i < count; i++)
        {
            // A missing entry or a null value both count as unmeasured. The loop keeps copying so
            // that the scratch array holds every known height.
            if (!messages[i].Height.TryGetValue(id, out var height) || height is not { } cached)
            {
                complete = false;
                continue;
            }
            heights[i] = cached;
        }

        if (!complete)
        {
            // The linear pass measures every row and stores its height and visibility regardless
            // of the frozen flag.
            DrawLinearAndMeasure(id, messages, drawRow);
            return;
        }

        var plan = CardClipPlanner.Plan(new ArraySegment<float>(heights, 0, count), ImGui.GetScrollY(), ImGui.GetWindowSize().Y);
        var spacingY = ImGui.GetStyle().ItemSpacing.Y;
        // Each Dummy() is one item whose ItemSize adds spacingY after it, so subtract
        // the same spacing the layout pays. Math.Max clamps heights already smaller
        // than one spacingY.
        float CompensatedDummy(float planned) => Math.Max(0, planned - spacingY);
        // When no row is visible, a single dummy carries the lead and end heights together so that
        // the scroll extent stays the same.
        if (plan.FirstVisible < 0)
        {
            var total = CompensatedDummy(plan.LeadDummyHeight + plan.EndDummyHeight);
            ImGui.Dummy(new Vector2(Metrics.MessageDummyWidth, total));
            return;
        }

        if (plan.LeadDummyHeight > 0.0f)
            ImGui.Dummy(new Vector2(Metrics.MessageDummyWidth, CompensatedDummy(plan.LeadDummyHeight)));

        for (var i = plan.FirstVisible; i <= plan.LastVisible; ++i)
        {
            var message = messages[i];
            var cursorY = ImGui.GetCursorPosY();
            // Uses the cached height from an earlier measurement, because the background has to be
            // issued before the row's content.
            DrawRowSurface(message, heights[i]);
            drawRow(message, i > 0 ? FormatTimestamp(messages[i - 1].Date) : null);

            if (!frozen)
            {
                // The new measurement replaces the cache for the next frame's plan; heights of
                // off-screen rows are left untouched.
                var height = ImGui.GetCursorPosY() - cursorY;
                message.Height[id] = height;
                message.IsVisible[id] = true;
            }
        }

        if (plan.EndDummyHeight > 0.0f)
            ImGui.Dummy(new Vector2(Metrics.MessageDummyWidth, CompensatedDummy(plan.EndDummyHeight)));
    }

    // Background before content: the fill must precede the body glyphs in the
    // draw list.
    private void DrawRowSurface(Message message, float height)
    {
        // A zero or negative height, such as a row that has not been measured yet, paints nothing.
        if (height <= 0f)
            return;
        var top = ImGui.GetCursorScreenPos();
        PaintRowSurface(ImGui.GetWindowDrawList(), message, top, height, direct: true);
    }

    private void FillRowSurface(Message message, Vector2 top, float height)
    {
        if (height <= 0f)
            return;
        // In the linear pass the height is only known after the row has been drawn, so the fill
        // goes through RowSurfaceScope instead of straight to the draw list.
        PaintRowSurface(ImGui.GetWindowDrawList(), message, top, height, direct: false);
    }

    /// <summary>
    /// Paints a faint accent wash over the row and a solid accent bar 2 × scale wide on its left
    /// edge. Both scale with the hover intensity.
    /// </summary>
    private void PaintRowSurface(ImDrawListPtr dl, Message message, Vector2 top, float height, bool direct)
    {
        var scale = Metrics.Scale;
        var width = ImGui.GetContentRegionAvail().X;
        if (width <= 0f)
            return;

        var rectMin = top;
        Vector2 rectMax = top + new Vector2(width, height);
        // Hover counts only while this window is hovered, so a rectangle under another window does
        // not light up.
        var hovered = ImGui.IsWindowHovered() && ImGui.IsMouseHoveringRect(rectMin, rectMax);
        // Intensity is keyed by the hash of the message id, so the value returned for a row is
        // tied to that message rather than to its position in the list.
        var intensity = HoverState.Query((uint)message.Id.GetHashCode(), hovered);
        if (intensity <= 0.01f)
            return;

        var accent = Plugin.Instance.ThemeRegistry.Active.Colors.Accent;
        var rounding = 2f * scale;
        // For example, an intensity of 0.5 passes 0.035 to ApplyAlpha for the wash and 0.5 for the
        // bar.
        var wash = ColourUtil.ApplyAlpha(ColourUtil.RgbaToAbgr(accent), 0.07f * intensity);
        if (direct)
            dl.AddRectFilled(rectMin, rectMax, wash, rounding);
        else
            RowSurfaceScope.Fill(rectMin, rectMax, wash, rounding);

        var barColor = ColourUtil.ApplyAlpha(ColourUtil.RgbaToAbgr(accent), intensity);
        var barMax = new Vector2(rectMin.X + 2f * scale, rectMax.Y);
        if (direct)
            dl.AddRectFilled(rectMin, barMax, barColor);
        else
            RowSurfaceScope.Fill(rectMin, barMax, barColor, 0f);
    }

    private void DrawLinearAndMeasure(Guid tabId, IReadOnlyList<Message> messages, Action<Message, string> drawRow)
    {
        // One shared background channel for the whole pass.
        using var _ = RowSurfaceScope.Push();
        for (int i = 0; i < messages.Count; ++i)
        {
            var message = messages[i];
            var cursorY = ImGui.GetCursorPosY();
            var screenTop = ImGui.GetCursorScreenPos();
            // The first row gets a null previous stamp, so its timestamp is always drawn.
            drawRow(message, i > 0 ? FormatTimestamp(messages[i - 1].Date) : null);

            var height = ImGui.GetCursorPosY() - cursorY;
            FillRowSurface(message, screenTop, height);
            message.Height[tabId] = height;
            // Visibility comes from the last item the row submitted.
            message.IsVisible[tabId] = ImGui.IsItemVisible();
        }
    }

    private void DrawCardRow(Message message, string previousStamp)
    {
        // System/echo rows carry no Sender runs; every player row does. The check scopes
        // the italic face to content-only rows.
        if (message.Sender.Count == 0)
        {
            DrawTimestampCell(message, previousStamp);
            using (ItalicFace().Push())
            {
                _chunkRenderer.DrawChunks(message.Content, true, _handler);
            }
            // One spacer scaled with the UI scale between cards.
            ImGui.Dummy(new Vector2(0, CardGapRaw * Metrics.Scale));
            return;
        }

        DrawTimestampCell(message, previousStamp);
        using (SenderFace().Push())
        {
            _chunkRenderer.DrawChunks(message.Sender, true, _handler);
        }
        // The body wraps indented past the timestamp column, while there is one.
        if (_stampVisible)
            ImGui.Indent(_stampColumnWidth);
        _chunkRenderer.DrawChunks(message.Content, true, _handler);
        if (_stampVisible)
            ImGui.Unindent(_stampColumnWidth);
        ImGui.Dummy(new Vector2(0, CardGapRaw * Metrics.Scale));
    }

    private static string FormatTimestamp(DateTimeOffset date)
    {
        // Converts to local time and uses the invariant culture. For example, 14:05 local time
        // becomes "14:05" on the 24-hour clock or "2:05 PM" otherwise.
        var localDateTimeOffset = date.ToLocalTime();
        return Plugin.Config.Use24HourClock
            ? localDateTimeOffset.ToString("HH:mm", CultureInfo.InvariantCulture)
            : localDateTimeOffset.ToString("h:mm tt", CultureInfo.InvariantCulture);
    }
}

/// <summary>
/// Decides whether a timestamp cell is drawn: always, unless hiding repeated
/// timestamps is enabled and the stamp matches the previous row's stamp.
/// </summary>
internal static class RepeatedTimestamp
{
    /// <summary>
    /// Uses an ordinal comparison. With the option on, "14:05" following "14:05" is skipped, while
    /// a null previous stamp always draws.
    /// </summary>
    internal static bool ShouldDraw(bool enabled, string current, string? previous) =>
        !enabled || previous is null || !string.Equals(current, previous, StringComparison.Ordinal);
}
