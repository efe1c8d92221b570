// Stand-in for Dalamud (the plug-in host): Dalamud.Interface.Utility (ImGuiHelpers, ImRaii) and
// Dalamud.Interface.Colors, the host's ImGui helpers. ImRaii's scopes end what they began on Dispose.
using System.Numerics;
using Dalamud.Bindings.ImGui;

namespace Dalamud.Interface.Utility
{
    public static class ImGuiHelpers
    {
        /// <summary>The UI scale the user set in the host.</summary>
        public static float GlobalScale { get; set; } = 1f;

        public static ImGuiViewportPtr MainViewport => ImGui.MainViewport;
    }
}

namespace Dalamud.Interface.Utility.Raii
{
    using Dalamud.Interface.Utility;

    public static class ImRaii
    {
        /// <summary>A scope that ends what it began; Success tells whether its contents should be drawn.</summary>
        public interface IEndObject : IDisposable
        {
            bool Success { get; }

            static bool operator true(IEndObject scope) => scope.Success;

            static bool operator false(IEndObject scope) => !scope.Success;

            static bool operator !(IEndObject scope) => !scope.Success;
        }

        private sealed class EndObject(bool success, Action? end) : IEndObject
        {
            private Action? _end = end;

            public bool Success { get; } = success;

            public void Dispose()
            {
                _end?.Invoke();
                _end = null;
            }
        }

        /// <summary>The scope of a child window; it always ends the child.</summary>
        public sealed class ChildDisposable(bool success) : IEndObject
        {
            public bool Success { get; } = success;

            public void Dispose() => ImGui.EndChild();
        }

        private static IEndObject If(bool condition, Action push, Action pop)
        {
            if (!condition) return new EndObject(true, null);
            push();
            return new EndObject(true, pop);
        }

        public static ChildDisposable Child(string strId, Vector2 size = default, bool border = false, ImGuiWindowFlags flags = ImGuiWindowFlags.None)
            => new(ImGui.BeginChild(strId, size, border, flags));

        public static IEndObject Popup(string id) => ImGui.BeginPopup(id) ? new EndObject(true, ImGui.EndPopup) : new EndObject(false, null);

        /// <summary>The context menu of the last item, open when OpenPopup or a queued click names it.</summary>
        public static IEndObject ContextPopupItem(string id) => Popup(id);

        /// <summary>A combo box; its list is open when a queued click names the combo.</summary>
        public static IEndObject Combo(string label, string previewValue)
            => ImGui.BeginCombo(label, previewValue) ? new EndObject(true, ImGui.EndPopup) : new EndObject(false, null);

        public static IEndObject Tooltip() => new EndObject(true, null);

        public static IEndObject Group()
        {
            ImGui.BeginGroup();
            return new EndObject(true, ImGui.EndGroup);
        }

        public static IEndObject TreeNode(string label) => ImGui.TreeNode(label) ? new EndObject(true, ImGui.TreePop) : new EndObject(false, null);

        public static IEndObject TabBar(string id) => new EndObject(ImGui.BeginTabBar(id), ImGui.EndTabBar);

        public static IEndObject TabItem(string label) => new EndObject(ImGui.BeginTabItem(label), null);

        public static IEndObject Disabled(bool disabled = true) => If(disabled, () => ImGui.DisabledDepth++, () => ImGui.DisabledDepth--);

        public static IEndObject TextWrapPos(float wrapPosX) => new EndObject(true, null);

        public static IEndObject PushColor(ImGuiCol idx, uint color, bool condition = true)
            => If(condition, () => ImGui.PushStyleColor(idx, color), () => ImGui.PopStyleColor());

        public static IEndObject PushColor(ImGuiCol idx, Vector4 color, bool condition = true)
            => If(condition, () => ImGui.PushStyleColor(idx, color), () => ImGui.PopStyleColor());

        public static IEndObject PushStyle(ImGuiStyleVar idx, float value, bool condition = true)
            => If(condition, () => ImGui.PushStyleVar(idx, value), () => ImGui.PopStyleVar());

        public static IEndObject PushStyle(ImGuiStyleVar idx, Vector2 value, bool condition = true)
            => If(condition, () => ImGui.PushStyleVar(idx, value), () => ImGui.PopStyleVar());

        public static IEndObject PushId(string id) => If(true, () => ImGui.PushID(id), ImGui.PopID);

        public static IEndObject PushId(int id) => If(true, () => ImGui.PushID(id), ImGui.PopID);

        /// <summary>Indents by <paramref name="f"/> pixels, times the global scale when <paramref name="scaled"/>.</summary>
        public static IEndObject PushIndent(float f = 1f, bool scaled = true, bool condition = true)
        {
            var by = scaled ? f * ImGuiHelpers.GlobalScale : f;
            return If(condition, () => ImGui.Indent(by), () => ImGui.Unindent(by));
        }
    }
}

namespace Dalamud.Interface.Colors
{
    public static class ImGuiColors
    {
        public static Vector4 DalamudYellow { get; } = new(1f, 1f, 0.4f, 1f);
    }
}
