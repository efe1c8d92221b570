/*
 * Pushes a theme's corner radii, border sizes and colours onto ImGui's style stacks and returns
 * one disposable that pops them all. Push first chooses the ABGR colour cache. That is the theme's
 * own cache, or a crossfade midpoint when motion is allowed and the registry reports one. It then
 * derives the window and child background colours from the window opacity and records every push
 * in a StackHandle. The caller must dispose the returned handle once the styled content is drawn,
 * in the same frame and ImGui context, so the stacks are balanced again.
 */
using Dalamud.Bindings.ImGui;
using IxroTra.Themes;
using IxroTra.Util;

namespace IxroTra.Ui.StyleEngine;

internal static class GlobalStyleScope
{
    /// <summary>
    /// The colours come from two sources. The window and child backgrounds are built from the
    /// theme's RGBA values and converted when pushed, while every other slot takes an already-ABGR
    /// value from the chosen cache.
    /// </summary>
    public static IDisposable Push(Theme theme, ThemeRegistry registry, float windowOpacity)
    {
        ThemeColors colors = theme.Colors;
        ThemeLayout layout = theme.Layout;

        // Read the cache reference after any crossfade roll; fall through to theme.AbgrCache otherwise.
        ThemeAbgrCache abgr = Plugin.Config.ReduceMotion
            ? theme.AbgrCache
            : registry.TryGetActiveCrossfade(out ThemeAbgrCache mid)
                ? mid
                : theme.AbgrCache;

        // Alpha is dynamic (window opacity), so OR it into the lower byte of the theme's WindowBg RGBA.
        uint windowAlpha = (uint)Math.Clamp((int)(windowOpacity * 255f), 85, 255);
        // Clearing the low byte before the OR drops the theme's own alpha. Example: WindowBg
        // 0x1A1A1AFF at opacity 0.6 gives (int)153 = 0x99, so 0x1A1A1A99; opacity 0.2 gives 51,
        // which the clamp raises to 85.
        uint windowBgDynamic = (colors.WindowBg & 0xFFFFFF00u) | windowAlpha;

        uint childBgFinal = ResolveChildBgAlpha(colors.ChildBg, windowOpacity);

        // The handle is created before the first push so that a failure partway through can still
        // pop exactly what was pushed.
        var stack = new StackHandle();
        try
        {
            stack.PushStyleVar(ImGuiStyleVar.WindowRounding, layout.WindowRounding);
            stack.PushStyleVar(ImGuiStyleVar.ChildRounding, layout.ChildRounding);
            stack.PushStyleVar(ImGuiStyleVar.PopupRounding, layout.PopupRounding);
            stack.PushStyleVar(ImGuiStyleVar.FrameRounding, layout.FrameRounding);
            stack.PushStyleVar(ImGuiStyleVar.GrabRounding, layout.GrabRounding);
            stack.PushStyleVar(ImGuiStyleVar.TabRounding, layout.TabRounding);
            stack.PushStyleVar(ImGuiStyleVar.ScrollbarRounding, layout.ScrollbarRounding);
            stack.PushStyleVar(ImGuiStyleVar.WindowBorderSize, layout.WindowBorderSize);
            stack.PushStyleVar(ImGuiStyleVar.FrameBorderSize, layout.FrameBorderSize);

            stack.PushColor(ImGuiCol.WindowBg, windowBgDynamic);
            stack.PushColor(ImGuiCol.ChildBg, childBgFinal);
            stack.PushColorAbgr(ImGuiCol.PopupBg, abgr.ChildBg);
            stack.PushColorAbgr(ImGuiCol.Border, abgr.Border);
            // Zero in ABGR is fully transparent, so window borders get no shadow whatever the
            // theme.
            stack.PushColorAbgr(ImGuiCol.BorderShadow, 0u);
            stack.PushColorAbgr(ImGuiCol.FrameBg, abgr.FrameBg);
            stack.PushColorAbgr(ImGuiCol.FrameBgHovered, abgr.SurfaceHover);
            stack.PushColorAbgr(ImGuiCol.FrameBgActive, abgr.Surface);
            stack.PushColorAbgr(ImGuiCol.TitleBg, abgr.WindowBg);
            stack.PushColorAbgr(ImGuiCol.TitleBgActive, abgr.Identity);
            stack.PushColorAbgr(ImGuiCol.TitleBgCollapsed, abgr.WindowBg);

            stack.PushColorAbgr(ImGuiCol.Button, abgr.Primary);
            stack.PushColorAbgr(ImGuiCol.ButtonHovered, abgr.PrimaryLight);
            stack.PushColorAbgr(ImGuiCol.ButtonActive, abgr.PrimaryDark);
            stack.PushColorAbgr(ImGuiCol.Header, abgr.Surface);
            stack.PushColorAbgr(ImGuiCol.HeaderHovered, abgr.SurfaceHover);
            stack.PushColorAbgr(ImGuiCol.HeaderActive, abgr.Identity);

            stack.PushColorAbgr(ImGuiCol.Tab, abgr.FrameBg);
            stack.PushColorAbgr(ImGuiCol.TabHovered, abgr.PrimaryLight);
            stack.PushColorAbgr(ImGuiCol.TabActive, abgr.Identity);
            stack.PushColorAbgr(ImGuiCol.TabUnfocused, abgr.ChildBg);
            stack.PushColorAbgr(ImGuiCol.TabUnfocusedActive, abgr.PrimaryDark);

            stack.PushColorAbgr(ImGuiCol.ScrollbarBg, abgr.WindowBg);
            stack.PushColorAbgr(ImGuiCol.ScrollbarGrab, abgr.Surface);
            stack.PushColorAbgr(ImGuiCol.ScrollbarGrabHovered, abgr.AccentLight);
            stack.PushColorAbgr(ImGuiCol.ScrollbarGrabActive, abgr.Accent);

            stack.PushColorAbgr(ImGuiCol.ResizeGrip, abgr.FrameBg);
            stack.PushColorAbgr(ImGuiCol.ResizeGripHovered, abgr.AccentLight);
            stack.PushColorAbgr(ImGuiCol.ResizeGripActive, abgr.Accent);

            stack.PushColorAbgr(ImGuiCol.CheckMark, abgr.Primary);
            stack.PushColorAbgr(ImGuiCol.SliderGrab, abgr.Primary);
            stack.PushColorAbgr(ImGuiCol.SliderGrabActive, abgr.PrimaryLight);

            stack.PushColorAbgr(ImGuiCol.Separator, abgr.Border);
            stack.PushColorAbgr(ImGuiCol.SeparatorHovered, abgr.PrimaryLight);
            stack.PushColorAbgr(ImGuiCol.SeparatorActive, abgr.Primary);
        }
        catch
        {
            // Pops only the pushes counted so far, leaving the stacks as they were before the
            // exception is rethrown.
            stack.Dispose();
            throw;
        }

        return stack;
    }

    // Child surfaces keep the theme's ChildBg alpha only at full window opacity; below that they
    // go transparent so the window background's dynamic alpha is the only one applied.
    private static uint ResolveChildBgAlpha(uint themeChildBgRgba, float windowOpacity)
    {
        // Example: ChildBg 0x202020C0 stays 0x202020C0 at opacity 1.0 or 0.9995, but becomes
        // 0x20202000 at 0.9.
        uint dynamicAlpha = windowOpacity >= 0.999f ? (themeChildBgRgba & 0xFFu) : 0u;
        return (themeChildBgRgba & 0xFFFFFF00u) | dynamicAlpha;
    }

    /// <summary>
    /// It counts pushes rather than storing them, because ImGui pops colours and style vars by
    /// count from two separate stacks.
    /// </summary>
    private sealed class StackHandle : IDisposable
    {
        private int _colorCount;
        private int _styleVarCount;

        internal void PushColor(ImGuiCol slot, uint rgba)
        {
            ImGui.PushStyleColor(slot, ColourUtil.RgbaToAbgr(rgba));
            _colorCount++;
        }

        internal void PushColorAbgr(ImGuiCol slot, uint abgr)
        {
            ImGui.PushStyleColor(slot, abgr);
            _colorCount++;
        }

        internal void PushStyleVar(ImGuiStyleVar var, float value)
        {
            ImGui.PushStyleVar(var, value);
            _styleVarCount++;
        }

        public void Dispose()
        {
            if (_styleVarCount > 0)
                ImGui.PopStyleVar(_styleVarCount);
            if (_colorCount > 0)
                ImGui.PopStyleColor(_colorCount);
            // Counts are zeroed after popping, so a second Dispose pops nothing.
            _styleVarCount = 0;
            _colorCount = 0;
        }
    }
}
