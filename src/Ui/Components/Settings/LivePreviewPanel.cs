/*
 * Paints a fixed-width mock of the chat window so theme edits can be seen as they are made, using
 * only draw-list calls and Dummy spacers rather than real widgets. Each frame, Draw takes the
 * editing buffer or the active theme and hands it to six section painters in top-to-bottom order.
 * Each painter reads the current cursor, draws at absolute screen positions, then reserves its
 * height with ImGui.Dummy so the next one starts below it. The sidebar reserves nothing, because
 * the message list paints beside it and its Dummy covers both. Colors are turned from RGBA into
 * the draw list's ABGR, some straight from theme fields and some through token resolution.
 */
using System;
using System.Numerics;
using Dalamud.Bindings.ImGui;
using Dalamud.Interface;
using Dalamud.Interface.Utility.Raii;
using IxroTra.Resources;
using IxroTra.Themes;
using IxroTra.Util;
using IxroTra.Code;
using IxroTra.Ui.StyleEngine;


namespace IxroTra.Ui.Components.Settings;

/// <summary>
/// Reads Plugin.Instance.ThemeRegistry.EditingThemeBuffer (falling back to the active theme)
/// each frame and paints brand bar, sidebar, message list, input bar, status bar. Subscribes to ThemeRegistry OnEditingBufferChanged; dispose to unsubscribe.
/// </summary>
internal sealed class LivePreviewPanel : IDisposable
{
    /// <summary>
    /// Count of live panels, raised in the constructor and lowered in Dispose with Interlocked so
    /// updates from different threads are not lost.
    /// </summary>
    internal static int InstanceCount;

    private const string MockSystem = "Connection established";
    private const string MockSay = "Say: Hello, world!";
    private const string MockTell = "Tell → Player: Hey, want to party?";
    private const string MockFc = "FC: Welcome aboard.";
    private const string MockChannel = "GENERAL";
    /// <summary>
    /// Shared height of the sidebar and message list band: the three sidebar chips of 82.666667
    /// each add up to about 248.
    /// </summary>
    private const float MiddleBandHeight = 248f;
    /// <summary>
    /// Width the sidebar paints at, and the offset the message list skips so the two sit side by
    /// side.
    /// </summary>
    private const float SidebarWidth = 70f;

    /// <summary>
    /// Static resolver so the static painters can resolve tokens without an instance.
    /// </summary>
    private static readonly TokenResolver Tokens = new();

    /// <summary>
    /// One stamp per mock message row, indexed by the same row number, so both lists need at least
    /// as many entries as rows drawn.
    /// </summary>
    private static readonly string[] MockStamps = ["22:10", "22:14", "22:15", "22:17"];

    private readonly ThemeRegistry _themes;
    private readonly TokenResolver _resolver;
    private readonly FontManager _fonts;

    /// <summary>
    /// Resolves a token against the given colors through the shared static resolver and converts
    /// the RGBA result to ABGR for draw-list calls.
    /// </summary>
    private static uint Abgr(Token token, ThemeColors colors) => ColourUtil.RgbaToAbgr(Tokens.Resolve(token, colors));

    public LivePreviewPanel(ThemeRegistry themes, TokenResolver resolver, FontManager fonts)
    {
        _themes = themes;
        _resolver = resolver;
        _fonts = fonts;
        // Subscription made here must be undone in Dispose, or the registry keeps a reference to
        // this panel.
        _themes.OnEditingBufferChanged += OnBufferChanged;
        System.Threading.Interlocked.Increment(ref InstanceCount);
    }

    public void Dispose()
    {
        _themes.OnEditingBufferChanged -= OnBufferChanged;
        System.Threading.Interlocked.Decrement(ref InstanceCount);
    }

    private void OnBufferChanged()
    {
    }

    public void Draw()
    {
        // A 280-wide bordered child; a height of 0 lets ImGui size it to the remaining space.
        using var child = ImRaii.Child("##settings-live-preview", new Vector2(280, 0), true);

        // When the child is not visible nothing is painted, and the using still closes the child.
        if (!child.Success) return;

        var theme = _themes.EditingThemeBuffer ?? _themes.Active;

        // Order matters: each painter starts at the cursor the previous one's Dummy left behind.
        DrawBrandBar(theme);
        DrawHonorificHeader(theme);
        // Paints without advancing the cursor, so DrawMessageList starts at the same Y and offsets
        // itself by SidebarWidth.
        DrawSidebar(theme);
        DrawMessageList(theme);
        DrawInputBar(theme);
        DrawStatusBar(theme);
    }

    private static void DrawBrandBar(Theme theme)
    {
        var dl = ImGui.GetWindowDrawList();
        var cursor = ImGui.GetCursorScreenPos();
        var width = ImGui.GetContentRegionAvail().X;
        var end = new Vector2(cursor.X + width, cursor.Y + 24);

        var primaryDarkAbgr = ColourUtil.RgbaToAbgr(theme.Colors.PrimaryDark);
        var primaryAbgr = ColourUtil.RgbaToAbgr(theme.Colors.Primary);
        var primaryLightAbgr = ColourUtil.RgbaToAbgr(theme.Colors.PrimaryLight);
        var primaryGlowAbgr = ColourUtil.RgbaToAbgr(theme.Colors.PrimaryGlow);

        var third = width / 3f;
        // Three side-by-side horizontal gradients, each as tall as the 24-pixel bar: PrimaryDark
        // to Primary, Primary to PrimaryLight, then PrimaryLight to PrimaryGlow. The corner colors
        // run upper-left, upper-right, lower-right, lower-left, so left and right edges differ
        // while top and bottom match.
        dl.AddRectFilledMultiColor(cursor, new Vector2(cursor.X + third, end.Y), primaryDarkAbgr, primaryAbgr, primaryAbgr, primaryDarkAbgr);
        dl.AddRectFilledMultiColor(new Vector2(cursor.X + third, cursor.Y), new Vector2(cursor.X + 2 * third, end.Y), 
            primaryAbgr, primaryLightAbgr, primaryLightAbgr, primaryAbgr);
        dl.AddRectFilledMultiColor(new Vector2(cursor.X + 2 * third, cursor.Y), end, 
            primaryLightAbgr, primaryGlowAbgr, primaryGlowAbgr, primaryLightAbgr);

        const string brandName = "IxroTra";

        var textSize = ImGui.CalcTextSize(brandName);
        // Centers the name in both axes within the width and the 24-pixel band.
        var textPos = new Vector2(cursor.X + (width - textSize.X) * 0.5f, cursor.Y + (24 - textSize.Y) * 0.5f);
        dl.AddText(textPos, ColourUtil.RgbaToAbgr(theme.Colors.TextPrimary), brandName);

        ImGui.Dummy(new Vector2(width, 24));
    }

    private void DrawHonorificHeader(Theme theme)
    {
        var dl = ImGui.GetWindowDrawList();
        var cursor = ImGui.GetCursorScreenPos();
        var width = ImGui.GetContentRegionAvail().X;

        // Divider along the top edge of the 32-pixel header band.
        dl.AddLine(cursor, new Vector2(cursor.X + width, cursor.Y), ColourUtil.RgbaToAbgr(theme.Colors.Border));

        var identityAbgr = ColourUtil.RgbaToAbgr(theme.Colors.Identity);
        var titleAbgr = HonorificTitleColor.ResolveTitleAbgr(null, theme);
        var nameText = TelrotroStrings.Settings_Preview_TitleMock;

        var crownIcon = FontAwesomeIcon.Crown.ToIconString();
        float iconWidth;

        // The crown glyph lives in the icon font, so it is measured with that font pushed;
        // measuring in the default font would give the wrong width.
        using (_fonts.FontAwesome.Push()) iconWidth = ImGui.CalcTextSize(crownIcon).X;

        var nameSize = ImGui.CalcTextSize(nameText);
        // Icon, a 4-pixel gap and the name are centered as a single group.
        var combinedWidth = iconWidth + 4f + nameSize.X;
        var startX = cursor.X + (width - combinedWidth) * 0.5f;
        // The vertical position is taken from the name's height and shared by the icon.
        var centerY = cursor.Y + (32f - nameSize.Y) * 0.5f;

        using (_fonts.FontAwesome.Push()) dl.AddText(new Vector2(startX, centerY), identityAbgr, crownIcon);
        
        
        dl.AddText(new Vector2(startX + iconWidth + 4, centerY), titleAbgr, nameText);

        ImGui.Dummy(new Vector2(width, 32));
    }

    private static void DrawSidebar(Theme theme)
    {
        var dl = ImGui.GetWindowDrawList();
        var cursor = ImGui.GetCursorScreenPos();
        // One third of MiddleBandHeight, so three chips stack to fill the band.
        var chipHeight = 82.666667f;

        var surface = ColourUtil.RgbaToAbgr(theme.Colors.Surface);
        var surfaceHover = ColourUtil.RgbaToAbgr(theme.Colors.SurfaceHover);
        var surfaceActive = Abgr(Token.SurfaceActive, theme.Colors);
        var textPrimary = ColourUtil.RgbaToAbgr(theme.Colors.TextPrimary);
        var primaryAbgr = ColourUtil.RgbaToAbgr(theme.Colors.Primary);
        var accentAbgr = ColourUtil.RgbaToAbgr(theme.Colors.Accent);
        var borderAbgr = ColourUtil.RgbaToAbgr(theme.Colors.Border);

        ReadOnlySpan<string> names = [ChatType.Linkshell1.Name(), ChatType.TellIncoming.Name(), ChatType.FreeCompany.Name()];

        for (var i = 0; i < 3; i++)
        {
            var topLeft = new Vector2(cursor.X, cursor.Y + i * chipHeight);
            var bottomRight = new Vector2(cursor.X + SidebarWidth, topLeft.Y + chipHeight);
            // The first chip is drawn as the selected one: SurfaceActive fill plus a 2-pixel
            // Primary strip on its left edge.
            var isActive = i == 0;

            dl.AddRectFilled(topLeft, bottomRight, isActive ? surfaceActive : surface);

            if (isActive)
                dl.AddRectFilled(topLeft, new Vector2(topLeft.X + 2, bottomRight.Y), primaryAbgr);

            // Separator drawn one pixel above the chip's bottom so it stays inside the chip.
            dl.AddLine(new Vector2(topLeft.X, bottomRight.Y - 1), new Vector2(bottomRight.X, bottomRight.Y - 1), borderAbgr);

            var textSize = ImGui.CalcTextSize(names[i]);
            var textPos = new Vector2(topLeft.X + 6, topLeft.Y + (chipHeight - textSize.Y) * 0.5f);
            dl.AddText(textPos, textPrimary, names[i]);

            if (i == 1)
            {
                // Badge on the second chip: the diameter is capped at 14 (82.67 − 4 is larger), so
                // it is 14 tall and 19.6 wide, right-aligned 4 pixels in and centered vertically.
                var dotDiameter = MathF.Min(chipHeight - 4, 14);
                var dotWidth = dotDiameter * 1.4f;
                var dotTopLeft = new Vector2(bottomRight.X - dotWidth - 4, topLeft.Y + (chipHeight - dotDiameter) * 0.5f);
                var dotBottomRight = dotTopLeft + new Vector2(dotWidth, dotDiameter);

                // Keeps the accent's RGB bytes and replaces the alpha byte (top byte in ABGR) with
                // 56 of 255 for a translucent fill. The outline below uses the full accent. A
                // rounding of half the height gives pill ends.
                dl.AddRectFilled(dotTopLeft, dotBottomRight, (accentAbgr & 0xFFFFFF) | (56u << 24), dotDiameter * 0.5f);
                dl.AddRect(dotTopLeft, dotBottomRight, accentAbgr, dotDiameter * 0.5f);
            }
        }
    }

    private static void DrawMessageList(Theme theme)
    {
        var dl = ImGui.GetWindowDrawList();
        var cursor = ImGui.GetCursorScreenPos();
        var fullWidth = ImGui.GetContentRegionAvail().X;
        var areaTopLeft = new Vector2(cursor.X + SidebarWidth, cursor.Y);
        var areaWidth = fullWidth - SidebarWidth;
        // Message area runs from the sidebar's right edge to the content edge and shares the band
        // height.
        var areaBottomRight = new Vector2(areaTopLeft.X + areaWidth, areaTopLeft.Y + MiddleBandHeight);

        dl.AddRectFilled(areaTopLeft, areaBottomRight, ColourUtil.RgbaToAbgr(theme.Colors.WindowBg));

        // channel banner
        var lineHeight = ImGui.GetTextLineHeight() + 8;
        // Banner text uses the accent after EnsureContrast raises it to 4.5:1 against Surface,
        // drawn with a tracking argument of 1.8.
        dl.DrawTrackedText(
            new Vector2(areaTopLeft.X + 6, areaTopLeft.Y + 4),
            MockChannel,
            ColourUtil.EnsureContrast(ColourUtil.RgbaToAbgr(theme.Colors.Accent), 
                                      ColourUtil.RgbaToAbgr(theme.Colors.Surface), 
                                        4.5f), 
        1.8f);
        // Rule starts a fixed 68 pixels past the banner's left inset, is centered on the banner
        // text line, and its width subtracts both 6-pixel insets and the 68 offset so it ends 6
        // pixels before the area's right edge.
        dl.DrawFadeRule(
            new Vector2(areaTopLeft.X + 6 + 68, areaTopLeft.Y + 4 + ImGui.GetTextLineHeight() * 0.5f),
            areaWidth - 6 - 68 - 6,
            ColourUtil.RgbaToAbgr(theme.Colors.Border),
            1);

        // A 4-pixel strip (bottom − 6 to bottom − 2) inset 2 pixels on each side.
        var inputTopLeft = new Vector2(areaTopLeft.X + 2, areaBottomRight.Y - 6);
        dl.AddRectFilled(inputTopLeft, new Vector2(areaBottomRight.X - 2, areaBottomRight.Y - 2), ColourUtil.RgbaToAbgr(theme.Colors.FrameBg));

        // rows
        ReadOnlySpan<(string text, uint color)> messages =
        [
            (MockSystem, theme.Colors.TextMuted),
            (MockSay, theme.Colors.TextPrimary),
            (MockTell, theme.Colors.StatusInfo),
            (MockFc, theme.Colors.StatusSuccess)
        ];

        // The stamp column is as wide as a sample timestamp plus 8, so message text lines up after
        // the stamps.
        var stampColumnWidth = ImGui.CalcTextSize(TimestampColumn.SampleFor(true)).X + 8;
        var rowHeight = ImGui.GetTextLineHeightWithSpacing();
        var rowTop = areaTopLeft.Y + lineHeight + 4;
        // Read from the plugin singleton because this painter is static and cannot reach _fonts.
        var font = Plugin.Instance.FontManager;
        // Prefer the custom italic font when custom fonts are enabled
        var italicFont = Plugin.Config.FontsEnabled && font.ItalicFont != null ? font.ItalicFont : font.AxisItalic;
        for (var r = 0; r < messages.Length; r++)
        {
            var y = rowTop + r * rowHeight;
            // The stamp comes from MockStamps at the same index as the message.
            dl.AddText(new Vector2(areaTopLeft.X + 6, y), ColourUtil.RgbaToAbgr(theme.Colors.TextDim), MockStamps[r]);
            var textPos = new Vector2(areaTopLeft.X + 6 + stampColumnWidth, y);
            var col = ColourUtil.RgbaToAbgr(messages[r].color);
            // Only the first (system) row is drawn in italic; the font is pushed just for that one
            // AddText.
            if (r == 0)
                using (italicFont.Push())
                    dl.AddText(textPos, col, messages[r].text);
            else
                dl.AddText(textPos, col, messages[r].text);
        }

        // border
        dl.AddLine(new Vector2(cursor.X, areaBottomRight.Y - 1), new Vector2(cursor.X + fullWidth, areaBottomRight.Y - 1), ColourUtil.RgbaToAbgr(theme.Colors.Border));

        // Reserves the full width, covering the sidebar drawn beside this area as well.
        ImGui.Dummy(new Vector2(fullWidth, MiddleBandHeight));
    }

    private void DrawInputBar(Theme theme)
    {
        var dl = ImGui.GetWindowDrawList();
        var cursor = ImGui.GetCursorScreenPos();
        var width = ImGui.GetContentRegionAvail().X;
        var height = 24f;
        var end = new Vector2(cursor.X + width, cursor.Y + height);

        dl.AddRectFilled(cursor, end, ColourUtil.RgbaToAbgr(theme.Colors.FrameBg));

        var pillTopLeft = new Vector2(cursor.X + 4, cursor.Y + 4);
        // Pill spans x + 4 to x + 50 (46 pixels) and is inset 4 pixels from top and bottom of the
        // 24-pixel bar, leaving it 16 tall with 6-pixel rounding.
        var pillBottomRight = new Vector2(cursor.X + 50, end.Y - 4);

        dl.AddRectFilled(pillTopLeft, pillBottomRight, ColourUtil.RgbaToAbgr(theme.Colors.Primary), 6f);

        var pillLabel = ChatType.Say.Name();
        var pillLabelSize = ImGui.CalcTextSize(pillLabel);
        // Label is centered inside the pill using the pill's own width and height.
        var pillLabelPos = new Vector2(
            pillTopLeft.X + (pillBottomRight.X - pillTopLeft.X - pillLabelSize.X) * 0.5f,
            pillTopLeft.Y + (pillBottomRight.Y - pillTopLeft.Y - pillLabelSize.Y) * 0.5f);
        dl.AddText(pillLabelPos, ColourUtil.RgbaToAbgr(theme.Colors.TextPrimary), pillLabel);

        var fillerText = TelrotroStrings.Settings_Preview_TypeAMessage;
        var fillerSize = ImGui.CalcTextSize(fillerText);
        // Placeholder starts 6 pixels right of the pill, vertically centered in the bar.
        var fillerPos = new Vector2(pillBottomRight.X + 6, cursor.Y + (height - fillerSize.Y) * 0.5f);
        dl.AddText(fillerPos, ColourUtil.RgbaToAbgr(theme.Colors.TextPrimary), fillerText);

        var icon = FontAwesomeIcon.Cog.ToIconString();
        // Measuring and drawing share one font push so the cog is sized and placed by its own
        // glyph; it is right-aligned 6 pixels from the edge.
        using (_fonts.FontAwesome.Push())
        {
            var iconSize = ImGui.CalcTextSize(icon);
            var iconPos = new Vector2(end.X - iconSize.X - 6, cursor.Y + (height - iconSize.Y) * 0.5f);
            dl.AddText(iconPos, ColourUtil.RgbaToAbgr(theme.Colors.TextMuted), icon);
        }

        ImGui.Dummy(new Vector2(width, height));
    }

    private static void DrawStatusBar(Theme theme)
    {
        var dl = ImGui.GetWindowDrawList();
        var cursor = ImGui.GetCursorScreenPos();
        var width = ImGui.GetContentRegionAvail().X;
        var height = 24f;
        var end = new Vector2(cursor.X + width, cursor.Y + height);

        dl.AddRectFilled(cursor, end, ColourUtil.RgbaToAbgr(theme.Colors.ChildBg));
        dl.AddLine(cursor, new Vector2(end.X, cursor.Y), ColourUtil.RgbaToAbgr(theme.Colors.Border));

        // Chip fill comes from the SurfaceRaised token rather than a theme field.
        var chipAbgr = Abgr(Token.SurfaceRaised, theme.Colors);
        var textAbgr = ColourUtil.RgbaToAbgr(theme.Colors.TextPrimary);
        const float chipHeight = 18;
        const float chipPadding = 6;
        const float chipGap = 6;
        const float dotSlot = 10;
        const float dotRadius = 2.5f;
        var chipY = cursor.Y + (height - chipHeight) * 0.5f;

        // Each label is paired with the dot color at the same index; the third label formats the
        // tab count 3 into a localized string.
        ReadOnlySpan<string> labels = [ChatType.Say.Name(), TelrotroStrings.Settings_Preview_StatusOpen, string.Format(TelrotroStrings.StatusBar_Tabs_Other, 3)];
        ReadOnlySpan<uint> dots = [theme.Colors.StatusSuccess, theme.Colors.StatusWarning, theme.Colors.StatusDanger];

        var x = cursor.X + chipPadding;
        for (var i = 0; i < labels.Length; i++)
        {
            var textSize = ImGui.CalcTextSize(labels[i]);
            // Chip width = text + padding on both sides + a 10-pixel dot slot. For text 30 wide:
            // 30 + 12 + 10 = 52, and the next chip starts 52 + 6 = 58 further right.
            var chipWidth = textSize.X + 2 * chipPadding + dotSlot;
            var chipTopLeft = new Vector2(x, chipY);
            var chipBottomRight = new Vector2(x + chipWidth, chipY + chipHeight);

            dl.AddRectFilled(chipTopLeft, chipBottomRight, chipAbgr, chipHeight / 2);
            // Dot is centered 2 pixels past the left padding, inside the dot slot, and the text
            // begins after that slot.
            dl.AddCircleFilled(new Vector2(x + chipPadding + 2, chipY + chipHeight * 0.5f), dotRadius, ColourUtil.RgbaToAbgr(dots[i]), 10);
            dl.AddText(new Vector2(x + chipPadding + dotSlot, chipY + (chipHeight - textSize.Y) * 0.5f), textAbgr, labels[i]);
            x += chipWidth + chipGap;
        }

        const string hint = "preview";
        var hintSize = ImGui.CalcTextSize(hint);
        var hintChipWidth = hintSize.X + 2 * chipPadding;
        // Hint chip has no dot slot and is right-aligned with a 6-pixel margin, placed
        // independently of how far the left chips reached.
        var hintChipTopLeft = new Vector2(end.X - hintChipWidth - chipPadding, chipY);
        var hintChipBottomRight = hintChipTopLeft + new Vector2(hintChipWidth, chipHeight);

        dl.AddRectFilled(hintChipTopLeft, hintChipBottomRight, chipAbgr, chipHeight / 2);
        
        dl.AddText(
            new Vector2(hintChipTopLeft.X + chipPadding, chipY + (chipHeight - hintSize.Y) * 0.5f),
            ColourUtil.RgbaToAbgr(theme.Colors.TextMuted),
            hint);

        ImGui.Dummy(new Vector2(width, height));
    }
}
