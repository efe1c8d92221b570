/*
 * The strip along the main window's bottom edge: chips for the active tab's channel, whether the
 * privacy filter is on, how many tabs and tell tabs there are, and how many messages the active tab
 * holds.
 */
using System.Numerics;
using Dalamud.Bindings.ImGui;
using IxroTra.Code;
using IxroTra.Resources;
using IxroTra.Themes;
using IxroTra.Ui.StyleEngine;
using IxroTra.Ui.StyleEngine.Widgets;
using IxroTra.Util;

namespace IxroTra.Ui.Components;

internal sealed class StatusBar
{
    /// <summary>
    /// Raw sizes are unscaled. Draw multiplies chip height and padding by Metrics.Scale, while
    /// ChipStyle takes them as they are.
    /// </summary>
    private const float ChipHeightRaw = 18f;
    private const float ChipPaddingRaw = 6f;
    /// <summary>
    /// The dot slot holds the dot's diameter plus its gap: 10 - 2.5 * 2 gives a gap of 5.
    /// </summary>
    private const float DotSlotRaw = 10f;
    private const float DotRadiusRaw = 2.5f;

    /// <summary>A chip is a pill whose dot fills a slot of DotSlotRaw before the label.</summary>
    private static readonly PillStyle ChipStyle = new()
    {
        Height = ChipHeightRaw,
        PaddingX = ChipPaddingRaw,
        PaddingY = 0f,
        Rounding = ChipHeightRaw * 0.5f,
        DotRadius = DotRadiusRaw,
        DotGap = DotSlotRaw - DotRadiusRaw * 2f,
    };

    private readonly ThemeRegistry _themes;
    private readonly FontManager _fonts;

    public StatusBar(ThemeRegistry themes, FontManager fonts)
    {
        _themes = themes;
        _fonts = fonts;
    }

    /// <summary>The height the main window keeps free for the bar below its body.</summary>
    public static float Height => MathF.Round(24f * Metrics.Scale) + Metrics.StatusTopSpacer;

    /// <summary>
    /// Called once per frame. Every chip is laid out again from the left edge, and nothing carries
    /// over between frames.
    /// </summary>
    public void Draw(Tab? active, IReadOnlyList<Tab> tabs)
    {
        var colors = _themes.Active.Colors;
        float scale = Metrics.Scale;
        // Height includes this spacer, so subtracting it below leaves round(24 * scale) for the
        // strip. At scale 1.5 that is 36.
        ImGui.Dummy(new Vector2(0f, Metrics.StatusTopSpacer));

        var dl = ImGui.GetWindowDrawList();
        var origin = ImGui.GetCursorScreenPos();
        float width = ImGui.GetContentRegionAvail().X;
        float height = Height - Metrics.StatusTopSpacer;
        dl.AddRectFilled(origin, origin + new Vector2(width, height), ColourUtil.RgbaToAbgr(colors.ChildBg));
        // The border is a thin strip along the top edge of the background, painted over it.
        dl.AddRectFilled(origin, origin + new Vector2(width, Metrics.StatusBorderThickness), ColourUtil.RgbaToAbgr(colors.Border));

        // Until fonts are ready, only the background is painted. The closing Dummy still reserves
        // the bar's space.
        if (_fonts.FontsReady)
        {
            float chipHeight = ChipHeightRaw * scale;
            float padding = ChipPaddingRaw * scale;
            float x = origin.X + padding;
            float y = origin.Y + MetricsMath.Center(height, chipHeight);

            // Captures x and advances it by the pill's width plus one padding, so chips line up
            // left to right in call order.
            void Chip(string label, uint dotRgba)
            {
                var size = Pill.Draw(new Vector2(x, y), label, ColourUtil.RgbaToAbgr(colors.Surface), ColourUtil.RgbaToAbgr(colors.TextPrimary), ColourUtil.RgbaToAbgr(dotRgba), ChipStyle);
                x += size.X + padding;
            }

            // No channel chip when there is no active tab or its channel is Invalid.
            if (active is not null && active.CurrentChannel.Channel != InputChannel.Invalid)
                Chip(active.CurrentChannel.Channel.ToChatType().Name(), colors.StatusSuccess);

            Chip(Plugin.Config.PrivacyFilterEnabled ? TelrotroStrings.StatusBar_Privacy_Enabled : TelrotroStrings.StatusBar_Privacy_Open,
                Plugin.Config.PrivacyFilterEnabled ? colors.StatusSuccess : colors.StatusWarning);

            // Tell tabs are the temp tabs, and every other tab counts as a tab. With 5 tabs, 2 of
            // them temp, the chips read 3 tabs and 2 tells. The tells chip is shown only when
            // there is at least one.
            int tells = tabs.Count(t => t.IsTempTab);
            int others = tabs.Count - tells;
            Chip(string.Format(others == 1 ? TelrotroStrings.StatusBar_Tabs_One : TelrotroStrings.StatusBar_Tabs_Other, others), colors.StatusInfo);
            if (tells > 0)
                Chip(string.Format(tells == 1 ? TelrotroStrings.StatusBar_Tells_One : TelrotroStrings.StatusBar_Tells_Other, tells), colors.Accent);

            if (active is not null)
            {
                int count;
                // The read-only view is disposed as soon as its count is taken.
                using (var messages = active.Messages.GetReadOnly(3))
                    count = messages.Count;
                // Counts of 1000 or more are passed in thousands as a float, so 2500 becomes 2.5.
                Chip(count >= 1000
                        ? string.Format(TelrotroStrings.StatusBar_MessagesThousands, count / 1000f)
                        : string.Format(TelrotroStrings.StatusBar_Messages, count),
                    colors.StatusInfo);
            }
        }

        // Drawing to the draw list does not move the cursor, so this Dummy claims the bar's area
        // in the window layout.
        ImGui.Dummy(new Vector2(width, height));
    }
}
