using Dalamud.Bindings.ImGui;
using IxroTra.Themes;
using IxroTra.Util;

namespace IxroTra.Ui.StyleEngine;

// Main-window ambient backdrop. Stateless apart from the injected theme registry, token resolver,
// and the mote field it owns; draws each frame onto the current window's DrawList.
internal sealed class SurfaceBackdrop
{
    private readonly ThemeRegistry _themes;
    private readonly TokenResolver _resolver;
    private readonly AmbientParticles _motes;

    internal SurfaceBackdrop(ThemeRegistry themes, TokenResolver resolver, int moteCount = 70)
    {
        _themes = themes;
        _resolver = resolver;
        _motes = new AmbientParticles(moteCount, 1212501068);
    }

    // One translucent full-window overlay per frame. Edge tints frame the window; an accent wash
    // and the mote field add colour across the surface.
    internal void Draw(
        float accentWashHeight = 0.38f,
        float darken = 0f,
        float moteIntensity = 1f,
        float strength = 1f,
        float? opacityOverride = null)
    {
        ImDrawListPtr drawList = ImGui.GetWindowDrawList();
        System.Numerics.Vector2 windowPos = ImGui.GetWindowPos();
        System.Numerics.Vector2 max = windowPos + ImGui.GetWindowSize();
        ThemeColors colors = _themes.Active.Colors;
        // Scales every layer by the window background's alpha unless the caller overrides it.
        float opacity = opacityOverride ?? (ImGui.GetColorU32(ImGuiCol.WindowBg) >> 24 & 0xFFu) / 255f;
        // Edge band: ~190 raw but never more than 45% of the window height, so a
        // short window can't be flooded.
        float band = MathF.Min(190f * Metrics.Scale, (max.Y - windowPos.Y) * 0.45f);

        // Edge tints: a white one without corners, then a dark one with corners.
        DrawListExtensions.DrawEdgeTint(drawList, windowPos, max, 0xFFFFFFu | (uint)(38f * strength * opacity) << 24, band, false);
        DrawListExtensions.DrawEdgeTint(drawList, windowPos, max, (uint)(68f * strength * opacity) << 24, band, true);

        if (darken > 0f) drawList.AddRectFilled(windowPos, max, (uint)(255f * darken * opacity) << 24);

        uint primaryAbgr = ColourUtil.RgbaToAbgr(_resolver.Resolve(Token.AccentPrimary, colors));

        // Accent wash from the top edge, fading out downwards.
        if (accentWashHeight > 0f)
        {
            drawList.AddRectFilledMultiColor(
                windowPos,
                new System.Numerics.Vector2(max.X, windowPos.Y + (max.Y - windowPos.Y) * accentWashHeight),
                ColourUtil.ApplyAlpha(primaryAbgr, 0.075f * opacity),
                ColourUtil.ApplyAlpha(primaryAbgr, 0.035f * opacity),
                primaryAbgr & 0xFFFFFFu,
                primaryAbgr & 0xFFFFFFu);
        }

        if (moteIntensity > 0f) _motes.Draw(drawList, windowPos, max, primaryAbgr, moteIntensity * opacity);
    }
}
