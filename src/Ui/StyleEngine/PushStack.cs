/*
 * Builds chained push scopes. Begin returns a PushScope that pushes colours resolved from theme
 * tokens, style vars and fonts, and keeps each ImRaii or font push handle in a list until the
 * scope is disposed.
 */
using System.Numerics;
using Dalamud.Bindings.ImGui;
using Dalamud.Interface.ManagedFontAtlas;
using Dalamud.Interface.Utility;
using Dalamud.Interface.Utility.Raii;
using IxroTra.Themes;
using IxroTra.Util;

namespace IxroTra.Ui.StyleEngine;

// Iterates IDisposable push items in reverse on scope exit so callers using
// braces never unbalance ImGui/ImRaii's internal push stack.
internal sealed class PushStack
{
    private readonly TokenResolver _resolver;

    public PushStack(TokenResolver resolver)
    {
        _resolver = resolver;
    }

    /// <summary>
    /// Each call gets its own scope and list, and the scopes share only the resolver.
    /// </summary>
    public PushScope Begin() => new(_resolver);

    internal sealed class PushScope : IDisposable
    {
        private readonly TokenResolver _resolver;
        private readonly List<IDisposable> _items = new(32);

        internal PushScope(TokenResolver resolver)
        {
            _resolver = resolver;
        }

        public PushScope Color(Token token, Theme theme)
        {
            ImGuiCol col = TokenMap.ToImGuiCol(token);
            uint rgba = _resolver.Resolve(token, theme.Colors);
            // The resolver yields RGBA while ImGui expects ABGR, so the value is converted before
            // the push.
            _items.Add(ImRaii.PushColor(col, ColourUtil.RgbaToAbgr(rgba)));
            return this;
        }

        public PushScope Style(ImGuiStyleVar var, float value)
        {
            _items.Add(ImRaii.PushStyle(var, value));
            return this;
        }

        public PushScope Style(ImGuiStyleVar var, Vector2 value)
        {
            _items.Add(ImRaii.PushStyle(var, value));
            return this;
        }

        public PushScope Font(IFontHandle font)
        {
            _items.Add(font.Push());
            return this;
        }

        public void Dispose()
        {
            // The last push is popped first, and the list is cleared so a repeated Dispose does
            // nothing.
            for (var i = _items.Count - 1; i >= 0; i--)
                _items[i].Dispose();
            _items.Clear();
        }
    }
}
