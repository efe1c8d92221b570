using System.Numerics;

using Dalamud.Bindings.ImGui;
using Dalamud.Interface;
using Dalamud.Interface.ManagedFontAtlas;

using IxroTra.Themes;
using IxroTra.Ui.Components;
using IxroTra.Util;

namespace IxroTra.Ui.StyleEngine.Widgets;

/// <summary>
/// The panel's channel header: the tab's icon and name over an accent tint on the leading edge,
/// with the connection detail hung off the right edge.
/// </summary>
/// <remarks>
/// <para>
/// Two display modes share this. The full header carries the tab's icon, name and the detail.
/// The detail-only mode carries no icon and no name, only the connection detail.
/// <see cref="ChannelHeaderDetail.Format"/> is the single source for that detail in both modes,
/// so the two cannot drift into a second rule.
/// </para>
/// </remarks>
internal static class ChannelHeader
{
    /// <summary>The horizontal inset at both ends, also added to the line height for the header's height (14 @ scale 1).</summary>
    private const float InsetRaw     = 14f;

    /// <summary>The offset of the text from the header's top (7 @ scale 1).</summary>
    private const float PadYRaw      = 7f;

    /// <summary>Tracking on the name, raw px at scale 1.</summary>
    private const float TrackRaw       = 1.8f;

    /// <summary>Tracking on the detail line — kept below the name's.</summary>
    private const float DetailTrackRaw = 0.9f;
    private const float IconGapRaw   = 8f;

    /// <summary>
    /// The header's size on this machine, recomputed rather than cached: the current line height
    /// plus the inset.
    /// </summary>
    internal static float Height => ImGui.GetTextLineHeight() + MathF.Round(InsetRaw * Metrics.Scale);

    /// <summary>
    /// The face the name draws against — the regular font, or the default face while neither the
    /// font toggle nor the Telrotro font is on.
    /// </summary>
    private static IFontHandle BodyFace(FontManager fonts)
    {
        return Plugin.Config.FontsEnabled || Plugin.Config.UseTelrotroFont ? fonts.RegularFont : fonts.Axis;
    }

    /// <summary>The face the name and detail line draw in (the meta family), so its Ascent can be aligned against the body's.</summary>
    private static IFontHandle MetaFace(FontManager fonts)
    {
        return Plugin.Config.FontsEnabled || Plugin.Config.UseTelrotroFont ? fonts.MetaFont : fonts.Axis;
    }

    /// <summary>
    /// Draws the header in <paramref name="mode"/> when there is room below it for the transcript,
    /// otherwise nothing. When drawn, the header's space is claimed on the cursor.
    /// </summary>
    /// <remarks>
    /// The two modes are one block with one rule in <see cref="ChannelHeaderLayout"/>: the floor is the
    /// transcript kept below the header.
    /// </remarks>
    internal static void Draw(Tab tab, ChannelHeaderMode mode, FontManager fonts, ChannelHeaderDetailParts detail, float reservedBelow)
    {
        if (!fonts.FontsReady)
        {
            return;
        }

        float scale = Metrics.Scale;
        float w = ImGui.GetContentRegionAvail().X;
        float h = Height;

        // The header's top-left, captured before anything draws.
        Vector2 origin = ImGui.GetCursorScreenPos();

        Theme theme = Plugin.Instance.ThemeRegistry.Active;
        uint childBg = ColourUtil.RgbaToAbgr(theme.Colors.ChildBg);
        IFontHandle bodyFont = BodyFace(fonts);
        IFontHandle metaFont = MetaFace(fonts);
        float track = TrackRaw * scale;
        float detailTrack = DetailTrackRaw * scale;
        bool fellBack = tab.NameCameFromPartner;
        string name = TabDisplayName.Resolve(tab.Name, fellBack, Plugin.Config.ScreenshotMode);

        // In screenshot mode a name taken from the partner also hides the tab's own icon.
        var icon = Plugin.Config.ScreenshotMode && fellBack ? FontAwesomeIcon.Envelope : Sidebar.ResolveTabIcon(tab);

        bool wide = mode == ChannelHeaderMode.Full;
        string nameUpper = wide ? name.ToUpperInvariant() : string.Empty;

        Vector2 iconSize;
        using (fonts.FontAwesome.Push())
        {
            iconSize = ImGui.CalcTextSize(icon.ToIconString());
        }

        float inset = InsetRaw * scale;
        float iconGap = iconSize.X + IconGapRaw * scale;

        // Measured the way it is painted: tracked text advances by every character's advance, so a
        // name measured without its tracking can claim less width than it needs. Truncated first, so
        // the plan is handed the width the name will actually occupy.
        float nameWidth = 0f;
        if (wide)
        {
            float nameRun = w - (inset * 2f) - iconGap;

            using (metaFont.Push())
            {
                if (DrawListExtensions.MeasureTrackedText(nameUpper.AsSpan(), track) > nameRun)
                {
                    nameUpper = StringUtil.TruncateToFitWidth(nameUpper, nameRun - track * (nameUpper.Length - 1));
                }
                nameWidth = DrawListExtensions.MeasureTrackedText(nameUpper.AsSpan(), track) + iconGap;
            }
        }

        float detailWidth;
        using (metaFont.Push())
        {
            detailWidth = DrawListExtensions.MeasureTrackedText(detail.Where.AsSpan(), detailTrack);
        }

        ChannelHeaderPlan plan = ChannelHeaderLayout.Plan(mode,
                                                          w - (inset * 2f),
                                                          ImGui.GetContentRegionAvail().Y - h - reservedBelow,
                                                          nameWidth,
                                                          detailWidth,
                                                          scale);
        if (!plan.ShowHeader)
        {
            return;
        }

        ImDrawListPtr drawList = ImGui.GetWindowDrawList();
        Vector2 max = origin + new Vector2(w, h);

        // The theme's accent, kept readable against the child background, tints the leading edge.
        uint accent = ColourUtil.EnsureContrast(ColourUtil.RgbaToAbgr(theme.Colors.Accent), childBg, 4.5f);
        DrawListExtensions.DrawEdgeTint(drawList, origin, max, ColourUtil.ApplyAlpha(accent, 0.10f), h, false);

        // One inset from the top — not centred.
        float top = origin.Y + MathF.Round(PadYRaw * scale);

        if (plan.ShowName)
        {
            // Name, with the tab glyph hanging from the leading edge.
            float x = origin.X + inset;
            using (fonts.FontAwesome.Push())
            {
                drawList.AddText(new Vector2(x, origin.Y + MetricsMath.CenterY(h, iconSize.Y)), accent, icon.ToIconString());
            }
            x += iconSize.X + (IconGapRaw * scale);

            using (metaFont.Push())
            {
                DrawListExtensions.DrawTrackedText(drawList, new Vector2(x, top + DropFor(bodyFont, metaFont, scale)), nameUpper.AsSpan(), accent, track);
            }
        }

        // World, faint, hung off the right edge. Text, not a badge.
        if (plan.ShowDetail && detail.Where.Length > 0)
        {
            uint faint = ColourUtil.EnsureContrast(ColourUtil.RgbaToAbgr(theme.Colors.TextMuted), childBg, 4.5f);
            using (metaFont.Push())
            {
                DrawListExtensions.DrawTrackedText(drawList, new Vector2(max.X - inset - detailWidth, top + DropFor(bodyFont, metaFont, scale)), detail.Where.AsSpan(), faint, detailTrack);
            }
        }

        // Claim the header's space so what follows lays out below it.
        ImGui.SetCursorScreenPos(origin);
        ImGuiP.ItemSize(new Vector2(w, h - ImGui.GetStyle().ItemSpacing.Y));
    }

    /// <summary>The shared detail line, reading the player's home world.</summary>
    internal static ChannelHeaderDetailParts CurrentDetail()
    {
        return ChannelHeaderDetail.Format(Plugin.PlayerState.HomeWorld.IsValid ? Plugin.PlayerState.HomeWorld.Value.Name.ExtractText() : null,
                                          Resources.TelrotroStrings.ChannelHeader_NotLoggedIn,
                                          Plugin.Config.ScreenshotMode);
    }

    /// <summary>
    /// The shift that puts two faces on one baseline, from their ascents. Zero when both are the same face.
    /// </summary>
    private static float DropFor(IFontHandle body, IFontHandle other, float scale)
    {
        if (body == other)
        {
            return 0f;
        }

        float bodyAscent;
        using (body.Push())
        {
            bodyAscent = ImGui.GetFont().Ascent;
        }

        float otherAscent;
        using (other.Push())
        {
            otherAscent = ImGui.GetFont().Ascent;
        }

        return BaselineMath.OffsetFor(bodyAscent, otherAscent, scale);
    }
}

/// <summary>The string the shared header detail line carries.</summary>
/// <remarks>
/// In screenshot mode <see cref="Where"/> is empty, so no world is drawn.
/// </remarks>
internal readonly record struct ChannelHeaderDetailParts(string Where);

/// <summary>
/// The detail line's content — the world name, or the not-logged-in fallback when there is no world.
/// Screenshot mode carries no world at all. World and fallback are resolved by the caller: this type
/// reads nothing live.
/// </summary>
internal static class ChannelHeaderDetail
{
    internal static ChannelHeaderDetailParts Format(string? world, string fallback, bool hideWhere)
    {
        if (hideWhere)
        {
            return new ChannelHeaderDetailParts(string.Empty);
        }

        return new ChannelHeaderDetailParts(string.IsNullOrWhiteSpace(world) ? fallback : world!);
    }
}

/// <summary>What the header draws at this size.</summary>
internal readonly record struct ChannelHeaderPlan(bool ShowHeader, bool ShowName, bool ShowDetail);

/// <summary>
/// The whole header as one block. The floor is the transcript that must stay readable below it;
/// the detail shows only when it fits beside the name.
/// </summary>
internal static class ChannelHeaderLayout
{
    /// <summary>The least message-area height, raw px at scale 1, below which no header is drawn.</summary>
    internal const float MinMessageAreaHeightRaw = 90f;
    internal const float MinGapRaw               = 12f;

    internal static ChannelHeaderPlan Plan(ChannelHeaderMode mode,
                                           float availableWidth,
                                           float availableHeight,
                                           float nameWidth,
                                           float detailWidth,
                                           float scale)
    {
        if (availableHeight < MinMessageAreaHeightRaw * scale)
        {
            return new ChannelHeaderPlan(false, false, false);
        }

        bool wide = mode == ChannelHeaderMode.Full;

        return new ChannelHeaderPlan(true,
                                     wide,
                                     (wide ? nameWidth + (MinGapRaw * scale) : 0f) + detailWidth <= availableWidth);
    }
}
