using System.Numerics;
using Dalamud.Bindings.ImGui;

namespace IxroTra.Ui.StyleEngine;

/// <summary>
/// Opens a two-channel ImDrawList split around a widget body: channel 1 stays current for
/// lines and icons that paint on top, while <see cref="Fill"/> routes the surface paint to
/// channel 0. Dispose merges the channels in z-order. Nested scopes share the outermost split.
/// </summary>
internal static class RowSurfaceScope
{
    // [ThreadStatic] because the draw list is only valid during same-thread ImGui rendering.
    [ThreadStatic] private static int _depth;
    [ThreadStatic] private static ImDrawListPtr _drawList;

    internal static bool IsActive => _depth > 0;

    internal static Scope Push()
    {
        if (_depth == 0)
        {
            _drawList = ImGui.GetWindowDrawList();
            _drawList.ChannelsSplit(2);
            _drawList.ChannelsSetCurrent(1);
        }

        _depth++;
        return default;
    }

    // No-op when no scope is active.
    internal static void Fill(Vector2 min, Vector2 max, uint abgr, float rounding)
    {
        if (!IsActive) return;
        _drawList.ChannelsSetCurrent(0);
        _drawList.AddRectFilled(min, max, abgr, rounding);
        _drawList.ChannelsSetCurrent(1);
    }

    internal readonly struct Scope : IDisposable
    {
        public void Dispose()
        {
            _depth--;
            if (_depth > 0) return;

            _drawList.ChannelsMerge();
            _drawList = default;
        }
    }
}
