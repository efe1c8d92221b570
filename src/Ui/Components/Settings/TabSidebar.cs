using System.Numerics;
using Dalamud.Interface;
using Dalamud.Bindings.ImGui;
using IxroTra.Resources;
using IxroTra.Themes;
using IxroTra.Ui.StyleEngine;
using IxroTra.Util;
using Dalamud.Interface.Utility.Raii;

namespace IxroTra.Ui.Components.Settings;

/// <summary>
/// Vertical icon+label tab selector for the settings window. An accent rail
/// and wash mark the active page, and hovered entries get a fading tint.
/// The label row height drives the entry height, and icon and label are
/// centred vertically within each entry.
/// </summary>
internal sealed class TabSidebar
{
    private readonly FontManager _fonts;
    private readonly ThemeRegistry _themes;
    private readonly TokenResolver _resolver;

    /// <summary>
    /// Per-frame text/paint state for the icon+label entries, bundled so the
    /// private <see cref="DrawEntry"/> helper takes one argument rather than
    /// seven — DrawEntry also receives per-call id, icon and label.
    /// </summary>
    private readonly record struct SidebarPalette
    {
        public required uint Text { get; init; }
        public required uint TextMuted { get; init; }
        public required uint Accent { get; init; }
        public required uint Hover { get; init; }
        public required uint Surface { get; init; }
        public required ImFontPtr IconFont { get; init; }
        public required float IconSize { get; init; }
    }

    /// <summary>Currently selected tab identifier.</summary>
    public string ActiveTab { get; private set; } = "general";

    /// <summary>Raised when the user clicks an entry, with its tab identifier.</summary>
    public event Action<string>? OnTabSelected;

    /// <summary>
    /// Initializes the sidebar with its font, theme and token-resolution
    /// dependencies.
    /// </summary>
    /// <param name="fonts">Font manager supplying the FontAwesome icon glyphs.</param>
    /// <param name="themes">Theme registry supplying the active theme.</param>
    /// <param name="resolver">Token resolver evaluated against the active theme.</param>
    public TabSidebar(FontManager fonts, ThemeRegistry themes, TokenResolver resolver)
    {
        _fonts    = fonts;
        _themes   = themes;
        _resolver = resolver;
    }

    /// <summary>
    /// Draws the sidebar column: a bordered child region holding a stack of
    /// icon+label entries, one per settings group, with the active entry
    /// marked by an accent rail and a matching wash, and hovered entries
    /// given a softer tint.
    /// </summary>
    public void Draw()
    {
        // The child background stays transparent; the column's surface comes
        // from the wash drawn below.
        using (ImRaii.PushColor(ImGuiCol.ChildBg, 0x00000000u))
        using (var child = ImRaii.Child("##settings-tab-sidebar", new(170, 0), border: true))
        {
            if (!child.Success) return;

            var colors = _themes.Active.Colors;
            var dl     = ImGui.GetWindowDrawList();
            var origin = ImGui.GetWindowPos();
            var bottom = origin + ImGui.GetWindowSize();
            var accent = _resolver.Resolve(Token.AccentPrimary, colors).RgbaToAbgr();

            // Light dark wash over the child's surface to set the column apart.
            dl.AddRectFilled(origin, bottom, 0x38000000);

            // Icon font metrics are captured once; the labels use the regular font.
            ImFontPtr iconFont;
            float iconSize;
            using (_fonts.FontAwesome.Push())
            {
                iconFont = ImGui.GetFont();
                iconSize = ImGui.GetFontSize();
            }

            // Per-frame draw state shared by every entry.
            var palette = new SidebarPalette
            {
                Text = _resolver.Resolve(Token.Text, colors).RgbaToAbgr(),
                TextMuted = _resolver.Resolve(Token.TextMuted, colors).RgbaToAbgr(),
                Accent = accent,
                Hover = _resolver.Resolve(Token.SurfaceHover, colors).RgbaToAbgr(),
                Surface = _resolver.Resolve(Token.SurfaceBase, colors).RgbaToAbgr(),
                IconFont = iconFont,
                IconSize = iconSize,
            };

            DrawEntry("general", FontAwesomeIcon.SlidersH, TelrotroStrings.Settings_Tab_General, palette);
            DrawEntry("appearance", FontAwesomeIcon.Palette, TelrotroStrings.Settings_Tab_Appearance, palette);
            DrawEntry("chat", FontAwesomeIcon.Comments, TelrotroStrings.Settings_Tab_Chat, palette);
            DrawEntry("window", FontAwesomeIcon.WindowMaximize, TelrotroStrings.Settings_Tab_Window, palette);
            DrawEntry("channels", FontAwesomeIcon.Hashtag, TelrotroStrings.Settings_Tab_Tabs, palette);
            DrawEntry("data-privacy", FontAwesomeIcon.Shield, TelrotroStrings.Settings_Card_DataManagement_Title, palette);
            DrawEntry("about", FontAwesomeIcon.InfoCircle, TelrotroStrings.Settings_Tab_Information, palette);
        }
    }

    /// <summary>
    /// Draws one full-width icon+label sidebar entry: active-tint wash and rail,
    /// hover wash, and a click to select.
    /// </summary>
    /// <param name="id">Stable tab identifier (also used to key the hover fade).</param>
    /// <param name="icon">FontAwesome glyph drawn at the left of the entry.</param>
    /// <param name="label">Visible text label to the right of the icon.</param>
    /// <param name="p">Sidebar palette (text, icon metrics) for this frame's draw.</param>
    private void DrawEntry(string id, FontAwesomeIcon icon, string label, SidebarPalette p)
    {
        // Height is tied to the label row, width to the column.
        var ui = Metrics.Scale;
        var min = ImGui.GetCursorScreenPos();
        var width = ImGui.GetContentRegionAvail().X;
        var height = ImGui.GetTextLineHeight() + 12f * ui;
        var size = new Vector2(width, height);
        var active = ActiveTab == id;

        var clicked = ImGui.InvisibleButton($"##tab-{id}", size);
        var hovered = ImGui.IsItemHovered();
        var hover = HoverState.Query(ImGui.GetID($"sidebar.{id}"), hovered);
        if (clicked)
        {
            ActiveTab = id;
            OnTabSelected?.Invoke(id);
        }

        var dl = ImGui.GetWindowDrawList();
        if (active)
        {
            // Slip-polygon wash across the full-width entry, then the accent
            // rail, drawn after the wash so the edge keeps its colour.
            dl.DrawSlipPolygon(min, min + size,
                p.Accent.ApplyAlpha(0.22f).RgbaToAbgr(), 6f * ui);
            dl.AddRectFilled(min, new Vector2(min.X + 2.5f * ui, min.Y + size.Y), p.Accent);
        }
        else if (hover > 0f)
        {
            dl.AddRectFilled(min, min + size, p.Hover.ApplyAlpha(hover * 0.7f));
        }

        var baseLabel = active ? p.Text : ColourUtil.Lerp(p.TextMuted, p.Text, hover);
        var iconColor = active ? p.Accent.EnsureContrast(p.Surface, 3f) : baseLabel.EnsureContrast(p.Surface, 3f);
        var iconX = min.X + 12f * ui;
        var iconTop = MetricsMath.Center(height, p.IconSize);
        dl.AddText(p.IconFont, p.IconSize, new Vector2(iconX, min.Y + iconTop), iconColor, icon.ToIconString());

        var labelSize = ImGui.CalcTextSize(label);
        var labelX = iconX + p.IconSize + 9f * ui;
        dl.AddText(new Vector2(labelX, min.Y + MetricsMath.Center(height, labelSize.Y)), baseLabel.EnsureContrast(p.Surface, 4.5f), label);

        ImGui.SetCursorScreenPos(min);
        ImGuiP.ItemSize(new Vector2(width, size.Y - ImGui.GetStyle().ItemSpacing.Y + 3f * ui));
    }
}
