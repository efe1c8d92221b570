using System.Numerics;
using Dalamud.Bindings.ImGui;
using IxroTra.Themes;
using IxroTra.Util;

namespace IxroTra.Ui.Components.Settings;

/// <summary>
/// Miniature window glyph used in a theme's preview pane: a window body, a
/// title bar, three tabs, an input bar, a send button and an outline, each
/// filled from the theme's colour and layout tokens, so a theme author can
/// judge at a glance whether the surfaces read as one coherent family.
/// </summary>
internal static class ThemeMockup
{
    /// <summary>Draws the window glyph at the supplied origin.</summary>
    public static void Draw(Vector2 origin, Vector2 size, Theme theme)
    {
        var dl = ImGui.GetWindowDrawList();
        var colors = theme.Colors;

        // Window body: fill the outer window shape with the theme's opaque bg.
        dl.AddRectFilled(origin, origin + size, (colors.WindowBg | 0xFF).RgbaToAbgr(), theme.Layout.WindowRounding);
        // Tiny title bar fill.
        const float titleH = 14f;
        dl.AddRectFilled(origin, new(origin.X + size.X, origin.Y + titleH),
            colors.Identity.RgbaToAbgr(), theme.Layout.WindowRounding);

        // Tab row — three small tabs, the first one marked as selected.
        var tabY = origin.Y + titleH + 4f;
        const float tabSize = 12f;
        for (var i = 0; i < 3; i++)
        {
            var tx = origin.X + 6f + i * 28f;
            var tabTint = i == 0 ? colors.FrameBg : colors.ChildBg;
            dl.AddRectFilled(new(tx, tabY), new(tx + 26f, tabY + tabSize),
                tabTint.RgbaToAbgr(), theme.Layout.TabRounding);
            if (i == 0)
                dl.AddRectFilled(new(tx, tabY + tabSize - 2), new(tx + 26f, tabY + tabSize),
                    colors.Primary.RgbaToAbgr());
        }

        // Input bar below the tabs.
        var childY = tabY + tabSize + 6f;
        const float childH = 18f;
        dl.AddRectFilled(new(origin.X + 6f, childY), new(origin.X + size.X - 6f, childY + childH),
            colors.Surface.RgbaToAbgr(), 2f);

        // Send button — at the bottom-right of the mockup.
        const float btnW = 28f, btnH = 10f;
        var btnX = origin.X + size.X - btnW - 6f;
        var btnY = origin.Y + size.Y - btnH - 6f;
        dl.AddRectFilled(new(btnX, btnY), new(btnX + btnW, btnY + btnH),
            colors.Accent.RgbaToAbgr(), theme.Layout.FrameRounding);

        // Outline so a theme that fades everything to background still gets a
        // visible boundary against the parent window.
        dl.AddRect(origin, origin + size, colors.Border.RgbaToAbgr(), theme.Layout.WindowRounding);
    }
}
