/*
 * Renders a design lab with four sections (icon buttons, an input field, a channel pill and a
 * channel header), each offering three radio-selected treatments drawn in the active theme's
 * colours. Draw shows a placeholder until fonts are ready, then prints a status line and calls
 * each section in turn. Each section opens with the shared Heading, paints mostly straight onto
 * the window draw list, and ends with Dummy to reserve the space it painted so the next section
 * starts below it. The chosen variants and the sample text live in instance fields, so they
 * persist from frame to frame.
 */
using Dalamud.Bindings.ImGui;
using Dalamud.Interface;
using Dalamud.Interface.Utility.Raii;
using Dalamud.Interface.Windowing;
using IxroTra.Themes;
using IxroTra.Ui.StyleEngine;
using IxroTra.Util;
using System.Numerics;

namespace IxroTra.Ui.Windows;

/// <summary>
/// Design lab for the input bar's button and field treatments. Each section renders a few
/// chamfer-consistent variants side by side against the active theme so a direction can be
/// picked in-game without touching the real composer.
/// </summary>
internal sealed class InputBarLabWindow : Window
{
    /// <summary>
    /// Supplies FontManager and ThemeRegistry, which are read on every frame so a theme switch
    /// shows up immediately.
    /// </summary>
    private readonly Plugin _plugin;
    /// <summary>
    /// Backing buffer for the sample field; ImGui writes into it by ref, capped at 256 by the
    /// InputTextWithHint call.
    /// </summary>
    private string _sample = string.Empty;
    /// <summary>
    /// Variant indexes are bound by ref to radio buttons, each taking 0 to 2 to match a switch
    /// case; they start at 2, the last option listed in every section.
    /// </summary>
    private int _buttonVariant = 2;
    private int _fieldVariant = 2;
    private int _pillVariant = 2;
    private int _headerVariant = 2;

    /// <summary>
    /// Only the part after ### forms the ImGui window ID, so window state stays tied to that ID
    /// whatever the visible title.
    /// </summary>
    internal InputBarLabWindow(Plugin plugin) : base("Input Bar Lab###telrotro-input-lab")
    {
        _plugin = plugin;
        Size = new Vector2(560, 720);
        // FirstUseEver applies the size only when ImGui has no saved size, so the user's later
        // resizing is kept.
        SizeCondition = ImGuiCond.FirstUseEver;
    }

    public override void Draw()
    {
        FontManager? fonts = _plugin.FontManager;
        // The pattern matches both a null manager and one whose fonts aren't ready; the sections
        // push FontAwesome and MetaFont and need them loaded.
        if (fonts is not {FontsReady: true})
        {
            ImGui.TextDisabled("fonts not ready");
            return;
        }

        // Colours are read once and passed to every section, so a single frame draws from one
        // theme snapshot.
        ThemeColors c = _plugin.ThemeRegistry.Active.Colors;
        ImGui.TextDisabled($"theme {_plugin.ThemeRegistry.Active.Slug}  ·  scale {Metrics.Scale:0.00}");
        ImGui.Separator();

        DrawButtonSection(c, fonts);
        DrawFieldSection(c);
        DrawPillSection(c, fonts);
        DrawHeaderSection(c, fonts);
    }

    // ---- Button --------------------------------------------------------------------------

    private void DrawButtonSection(ThemeColors c, FontManager fonts)
    {
        Heading("ICON BUTTONS", c);
        ImGui.RadioButton("plain hover##b", ref _buttonVariant, 0);
        ImGui.SameLine();
        ImGui.RadioButton("chamfer + gradient##b", ref _buttonVariant, 1);
        ImGui.SameLine();
        ImGui.RadioButton("glow on hover##b", ref _buttonVariant, 2);
        ImGui.Spacing();

        FontAwesomeIcon[] icons =
        [
            FontAwesomeIcon.SmileBeam,
            FontAwesomeIcon.Palette,
            FontAwesomeIcon.Cog,
            FontAwesomeIcon.Camera,
            FontAwesomeIcon.EyeSlash,
        ];

        float scale = Metrics.Scale;
        // Sizes are rounded to whole pixels; at scale 1.25 the 32.5 size rounds to even, giving
        // 32, and the gap becomes 5, so buttons start at offsets 0, 37, 74 and so on.
        float size = MathF.Round(26 * scale);
        float gap = MathF.Round(4 * scale);
        Vector2 origin = ImGui.GetCursorScreenPos();
        ImDrawListPtr dl = ImGui.GetWindowDrawList();

        for (int i = 0; i < icons.Length; i++)
        {
            Vector2 min = new Vector2(origin.X + i * (size + gap), origin.Y);
            Vector2 max = min + new Vector2(size, size);

            ImGui.SetCursorScreenPos(min);
            // The invisible button only provides hit-testing for hover; all the visuals are
            // painted on the draw list afterwards.
            ImGui.InvisibleButton($"##lab-btn-{i}", new Vector2(size, size));
            bool hovered = ImGui.IsItemHovered();
            // Each button passes its own key, 0x1B000 plus its index, so the hover amounts of
            // neighbouring buttons are tracked apart.
            float amount = HoverState.Query(0x1B000u + (uint) i, hovered);

            DrawIconButtonVariant(dl, min, max, icons[i], amount, c, fonts, scale);
        }

        // The loop left the cursor beside the last button, so it is reset to the row origin and a
        // Dummy reserves the row height plus 10 scaled pixels.
        ImGui.SetCursorScreenPos(origin);
        ImGui.Dummy(new Vector2(0, size + 10 * scale));
        ImGui.Spacing();
    }

    private void DrawIconButtonVariant(
        ImDrawListPtr dl,
        Vector2 min,
        Vector2 max,
        FontAwesomeIcon icon,
        float amount,
        ThemeColors c,
        FontManager fonts,
        float scale)
    {
        uint accent = c.Accent.RgbaToAbgr();

        switch (_buttonVariant)
        {
            case 0: // plain hover wash
                if (amount > 0f)
                {
                    dl.AddRectFilled(min,
                                     max,
                                     c.SurfaceHover.RgbaToAbgr().ApplyAlpha(amount),
                                     3f * scale);
                }

                break;

            case 1: // chamfered slate at rest, a hover gradient rising as it fills
                dl.DrawSlipPolygon(min, max, c.Surface, 4f * scale);
                dl.DrawVerticalGradient(min,
                                        max,
                                        c.SurfaceHover.RgbaToAbgr().ApplyAlpha(0.35f + (amount * 0.4f)),
                                        0,
                                        0.1f);
                break;

            case 2: // flat fill with a soft glow border, no external shadow
                if (amount > 0f)
                {
                    dl.AddRectFilled(min,
                                     max,
                                     c.Surface.RgbaToAbgr().ApplyAlpha(amount * 0.8f),
                                     3f * scale);
                    // Keeps the upper three bytes of the RGBA accent and sets the low alpha byte
                    // to round(180 × amount); for example, an amount of 0.5 gives 90.
                    uint glow = (c.Accent & 0xFFFFFF00u) | (byte) Math.Round(180 * amount);
                    dl.DrawGlowBorder(min, max, glow, 1f);
                }

                break;
        }

        using (fonts.FontAwesome.Push())
        {
            string glyph = icon.ToIconString();
            Vector2 size = ImGui.CalcTextSize(glyph);
            // The glyph colour is first raised to a 4.5 contrast target against ChildBg, then
            // blended toward the accent in proportion to hover.
            uint textCol = c.TextPrimary.RgbaToAbgr().EnsureContrast(c.ChildBg.RgbaToAbgr(), 4.5f);
            if (amount > 0f)
            {
                textCol = textCol.Lerp(accent, amount);
            }

            // Centres the glyph by offsetting half the leftover space; a 26-pixel box with a
            // 14-pixel glyph gives a 6-pixel inset.
            dl.AddText(min + ((max - min - size) * 0.5f), textCol, glyph);
        }
    }

    // ---- Field ---------------------------------------------------------------------------

    private void DrawFieldSection(ThemeColors c)
    {
        Heading("INPUT FIELD", c);
        ImGui.RadioButton("imgui default##f", ref _fieldVariant, 0);
        ImGui.SameLine();
        ImGui.RadioButton("own surface##f", ref _fieldVariant, 1);
        ImGui.SameLine();
        ImGui.RadioButton("own surface + focus rail##f", ref _fieldVariant, 2);
        ImGui.Spacing();

        float scale = Metrics.Scale;
        float height = MathF.Round(24 * scale);
        float width = ImGui.GetContentRegionAvail().X - 8;
        Vector2 origin = ImGui.GetCursorScreenPos();
        ImDrawListPtr dl = ImGui.GetWindowDrawList();
        Vector2 max = origin + new Vector2(width, height);

        // Variants 1 and 2 paint their own rounded FrameBg surface beneath where the field will
        // sit; the pushes below then make ImGui's own frame transparent so it does not cover that
        // surface.
        if (_fieldVariant > 0)
        {
            dl.AddRectFilled(origin, max, c.FrameBg.RgbaToAbgr(), 6f * scale);
            if (_fieldVariant == 2 && ImGui.IsItemActive())
            {
                dl.AddRectFilled(origin, new Vector2(origin.X + (2 * scale), max.Y), c.Accent.RgbaToAbgr());
            }
        }

        // The last argument makes each colour push conditional, so variant 0 keeps ImGui's default
        // frame colours, while the padding is always pushed.
        using (ImRaii.PushColor(ImGuiCol.FrameBg, Vector4.Zero, _fieldVariant > 0))
        using (ImRaii.PushColor(ImGuiCol.FrameBgHovered, Vector4.Zero, _fieldVariant > 0))
        using (ImRaii.PushColor(ImGuiCol.FrameBgActive, Vector4.Zero, _fieldVariant > 0))
        using (ImRaii.PushStyle(ImGuiStyleVar.FramePadding, new Vector2(10 * scale, 4 * scale), true))
        {
            ImGui.SetNextItemWidth(width);
            ImGui.InputTextWithHint("##lab-field", "Type a message...", ref _sample, 256);
        }

        // Because this runs after the field is submitted, IsItemActive refers to the text field
        // itself, so the accent rail appears only while the field is being edited.
        if (_fieldVariant == 2 && ImGui.IsItemActive())
        {
            dl.AddRectFilled(origin, new Vector2(origin.X + (2 * scale), max.Y), c.Accent.RgbaToAbgr());
        }

        ImGui.Spacing();
    }

    // ---- Channel pill --------------------------------------------------------------------

    private void DrawPillSection(ThemeColors c, FontManager fonts)
    {
        Heading("CHANNEL PILL", c);
        ImGui.RadioButton("current##p", ref _pillVariant, 0);
        ImGui.SameLine();
        ImGui.RadioButton("gradient + top light##p", ref _pillVariant, 1);
        ImGui.SameLine();
        ImGui.RadioButton("chamfered##p", ref _pillVariant, 2);
        ImGui.Spacing();

        float scale = Metrics.Scale;
        Vector2 min = ImGui.GetCursorScreenPos();
        ImDrawListPtr dl = ImGui.GetWindowDrawList();
        float textWidth = ImGui.CalcTextSize("Aria Vale").X;
        // The width is the label plus 34 scaled pixels, which hold the arrow at 8, the label at 24
        // and some right padding.
        Vector2 size = new Vector2(textWidth + (34 * scale), MathF.Round(22 * scale));
        Vector2 max = min + size;
        uint accent = c.Accent.RgbaToAbgr();

        switch (_pillVariant)
        {
            case 0: // flat channel colour
                dl.AddRectFilled(min, max, accent, 6f * scale);
                break;

            case 1: // plus gradient and a top highlight
                dl.AddRectFilled(min, max, accent, 6f * scale);
                dl.DrawVerticalGradient(min, max, 0x30FFFFFFu, 0f, 0.1f);
                // A one-scaled-pixel highlight along the top edge, inset 6 scaled pixels on each
                // side to stay inside the rounded corners.
                dl.AddRectFilled(new Vector2(min.X + (6 * scale), min.Y),
                                 new Vector2(max.X - (6 * scale), min.Y + scale),
                                 0x60FFFFFFu);
                break;

            case 2: // chamfered, replacing the plain round corners
                dl.DrawSlipPolygon(min, max, c.Accent, 6f * scale);
                dl.DrawVerticalGradient(min, max, 0x28FFFFFFu, 0f, 0.1f);
                break;
        }

        // The foreground is the window background, adjusted to reach the 4.5 contrast target
        // against the accent fill.
        uint dark = c.WindowBg.RgbaToAbgr().EnsureContrast(c.Accent.RgbaToAbgr(), 4.5f);
        using (fonts.FontAwesome.Push())
        {
            string glyph = FontAwesomeIcon.ArrowRight.ToIconString();
            // The icon is centred using the pushed FontAwesome font size, while the label is
            // centred using the current font's line height.
            dl.AddText(new Vector2(min.X + (8 * scale), min.Y + ((size.Y - ImGui.GetFontSize()) * 0.5f)),
                       dark,
                       glyph);
        }

        dl.AddText(new Vector2(min.X + (24 * scale), min.Y + ((size.Y - ImGui.GetTextLineHeight()) * 0.5f)),
                   dark,
                   "Aria Vale");
        // Everything was painted directly, so the cursor hasn't moved; the Dummy reserves the pill
        // height plus 10 scaled pixels.
        ImGui.Dummy(new Vector2(0, size.Y + (10 * scale)));
        ImGui.Spacing();
    }

    // ---- Channel header ------------------------------------------------------------------

    private void DrawHeaderSection(ThemeColors c, FontManager fonts)
    {
        Heading("CHANNEL HEADER", c);
        ImGui.RadioButton("rule only (current)##h", ref _headerVariant, 0);
        ImGui.SameLine();
        ImGui.RadioButton("underline##h", ref _headerVariant, 1);
        ImGui.SameLine();
        ImGui.RadioButton("tinted band##h", ref _headerVariant, 2);
        ImGui.Spacing();

        float scale = Metrics.Scale;
        float width = ImGui.GetContentRegionAvail().X - 8;
        // The band adds 14 scaled pixels to the line height, and the text sits 7 from the top, so
        // it is vertically centred.
        float bandHeight = ImGui.GetTextLineHeight() + (14 * scale);
        Vector2 min = ImGui.GetCursorScreenPos();
        Vector2 max = min + new Vector2(width, bandHeight);
        ImDrawListPtr dl = ImGui.GetWindowDrawList();
        // A single contrast-adjusted accent is used for the label, the underline and the tint.
        uint accent = c.Accent.RgbaToAbgr().EnsureContrast(c.ChildBg.RgbaToAbgr(), 4.5f);

        if (_headerVariant == 2)
        {
            // The tint is painted before the label so the text sits on top of it.
            dl.DrawEdgeTint(min, max, accent.ApplyAlpha(0.1f), bandHeight, false);
        }

        float textY = min.Y + (7 * scale);
        float textWidth;
        using (fonts.MetaFont.Push())
        {
            // The returned width places both the rule and the underline relative to the label's
            // actual extent.
            textWidth = dl.DrawTrackedText(new Vector2(min.X + (14 * scale), textY), "FREE COMPANY", accent, 1.8f * scale);
        }

        if (_headerVariant == 0)
        {
            // The production look: a faded rule to the right of the text.
            float gap = min.X + (14 * scale) + textWidth + (10 * scale);
            // The rule runs from 10 scaled pixels after the label to 14 before the band's right
            // edge, and is skipped when the label leaves no room.
            float right = max.X - (14 * scale);
            if (right > gap)
            {
                dl.DrawFadeRule(new Vector2(gap, textY + (ImGui.GetTextLineHeight() * 0.5f)),
                                right - gap,
                                c.Border.RgbaToAbgr(),
                                MathF.Max(1f, scale));
            }
        }
        else if (_headerVariant == 1)
        {
            // The underline is 2 scaled pixels tall, sits on the band's bottom edge and spans
            // exactly the label width.
            dl.AddRectFilled(new Vector2(min.X + (14 * scale), max.Y - (2 * scale)),
                             new Vector2(min.X + (14 * scale) + textWidth, max.Y),
                             accent);
        }

        ImGui.Dummy(new Vector2(0, bandHeight + (6 * scale)));
    }

    /// <summary>
    /// Draws a muted tracked label with a fading rule filling the rest of the row, then advances
    /// the cursor itself, since the draw-list calls don't move it.
    /// </summary>
    private static void Heading(string text, ThemeColors c)
    {
        ImGui.Spacing();
        ImDrawListPtr dl = ImGui.GetWindowDrawList();
        Vector2 origin = ImGui.GetCursorScreenPos();
        float textWidth = dl.DrawTrackedText(origin,
                                             text,
                                             c.TextMuted.RgbaToAbgr().EnsureContrast(c.WindowBg.RgbaToAbgr(), 4.5f),
                                             1.6f * Metrics.Scale);
        // This 10-pixel gap and the 4-pixel padding below the label are unscaled, unlike the
        // section bodies.
        float left = origin.X + textWidth + 10;
        float width = ImGui.GetContentRegionAvail().X;
        // The rule length runs from the end of the label to the right edge of the available
        // content width measured from the origin.
        dl.DrawFadeRule(new Vector2(left, origin.Y + (ImGui.GetTextLineHeight() * 0.5f)),
                        origin.X + width - left,
                        c.Border.RgbaToAbgr(),
                        1f);
        ImGui.Dummy(new Vector2(0, ImGui.GetTextLineHeight() + 4));
    }
}
