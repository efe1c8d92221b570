/*
 * Small ImGui helpers the settings screens share: tooltips and help texts, an icon button, a
 * button that only acts with Ctrl+Shift held, a combo with its label above it, a keybind capture
 * field, the font size and font family pickers, and the tab editor's channel selectors.
 */
using Dalamud.Bindings.ImGui;
using Dalamud.Game.ClientState.Keys;
using Dalamud.Interface;
using Dalamud.Interface.FontIdentifier;
using Dalamud.Interface.ImGuiFontChooserDialog;
using Dalamud.Interface.Utility.Raii;
using IxroTra.Code;
using IxroTra.GameFunctions.Types;
using IxroTra.Ipc;
using IxroTra.Resources;
using Microsoft.Extensions.DependencyInjection;

namespace IxroTra.Util;

internal static class ImGuiUtil
{
    /// <summary>Point sizes the font size combos offer.</summary>
    private static readonly float[] FontSizes = [9f, 10f, 11f, 12f, 12.75f, 14f, 16f, 18f, 20f, 24f, 28f, 32f];

    // Id of the keybind field waiting for a key press, or null.
    private static string? _capturingKeybind;

    internal static void Tooltip(string text) => ImGui.SetTooltip(text);

    /// <summary>A dim "(?)" after the last item that shows <paramref name="text"/> on hover.</summary>
    internal static void HelpMarker(string text)
    {
        ImGui.SameLine();
        ImGui.TextDisabled("(?)");
        if (ImGui.IsItemHovered())
            Tooltip(text);
    }

    /// <summary>Wrapped explanatory text in the disabled-text colour.</summary>
    internal static void HelpText(string text)
    {
        using (ImRaii.PushColor(ImGuiCol.Text, ImGui.GetColorU32(ImGuiCol.TextDisabled)))
            ImGui.TextWrapped(text);
    }

    /// <summary>Text in the active theme's warning colour.</summary>
    internal static void WarningText(string text, bool wrap)
    {
        using (ImRaii.PushColor(ImGuiCol.Text, Plugin.Instance.ThemeRegistry.Active.Colors.StatusWarning.RgbaToAbgr()))
        {
            if (wrap)
                ImGui.TextWrapped(text);
            else
                ImGui.TextUnformatted(text);
        }
    }

    /// <summary>A Font Awesome glyph button; <paramref name="id"/> keeps equal glyphs apart.</summary>
    internal static bool IconButton(FontAwesomeIcon icon, string? id, string? tooltip)
    {
        bool clicked;
        using (Plugin.Instance.FontManager.FontAwesome.Push())
            clicked = ImGui.Button($"{icon.ToIconString()}##{id}");
        if (tooltip != null && ImGui.IsItemHovered())
            Tooltip(tooltip);
        return clicked;
    }

    /// <summary>A button for destructive actions: a click only counts while Ctrl and Shift are held.</summary>
    internal static bool CtrlShiftButton(string label, string tooltip)
    {
        var clicked = ImGui.Button(label);
        if (ImGui.IsItemHovered())
            Tooltip(tooltip);
        return clicked && ImGui.GetIO().KeyCtrl && ImGui.GetIO().KeyShift;
    }

    /// <summary>A full-width combo with its label on the line above.</summary>
    internal static ImRaii.IEndObject BeginComboVertical(string label, string preview)
    {
        ImGui.TextUnformatted(label);
        ImGui.SetNextItemWidth(-1);
        return ImRaii.Combo($"##{label}", preview);
    }

    /// <summary>
    /// Shows the bind as a button; after a click, the next key pressed (with the modifiers held)
    /// replaces <paramref name="keybind"/> with a new instance, and Escape clears it to null.
    /// </summary>
    internal static void KeybindInput(string id, ref ConfigKeyBind? keybind)
    {
        var capturing = _capturingKeybind == id;
        if (ImGui.Button($"{(capturing ? Language.Keybind_EscToClear : KeybindText(keybind))}###{id}"))
            _capturingKeybind = capturing ? null : id;
        if (!capturing)
            return;

        var modifier = GameFunctions.GameFunctions.HeldModifiers();
        foreach (var key in Plugin.KeyState.GetValidVirtualKeys())
        {
            // Codes below Backspace are the mouse buttons, one of which started the capture.
            if (!Plugin.KeyState[key] || key < VirtualKey.BACK || key is VirtualKey.SHIFT or VirtualKey.CONTROL or VirtualKey.MENU)
                continue;
            keybind = key == VirtualKey.ESCAPE ? null : new ConfigKeyBind { Modifier = modifier, Key = key };
            _capturingKeybind = null;
            return;
        }
    }

    private static string KeybindText(ConfigKeyBind? keybind)
    {
        if (keybind is null)
            return Language.Keybind_None;
        var text = keybind.Key.ToString();
        if (keybind.Modifier.HasFlag(ModifierFlag.Alt)) text = Language.Keybind_Modifier_Alt + " + " + text;
        if (keybind.Modifier.HasFlag(ModifierFlag.Shift)) text = Language.Keybind_Modifier_Shift + " + " + text;
        if (keybind.Modifier.HasFlag(ModifierFlag.Ctrl)) text = Language.Keybind_Modifier_Ctrl + " + " + text;
        return text;
    }

    /// <summary>A combo of common point sizes; writes the pick into <paramref name="size"/>.</summary>
    internal static void FontSizeCombo(string label, ref float size)
    {
        var current = size;
        var index = Array.FindIndex(FontSizes, s => MathF.Abs(s - current) < 0.01f);
        var labels = FontSizes.Select(s => $"{s:0.##}pt").ToArray();
        if (ImGui.Combo(label, ref index, labels, labels.Length))
            size = FontSizes[index];
    }

    /// <summary>
    /// A button naming the current font; clicking it opens the host's font chooser, whose result
    /// the caller awaits. With <paramref name="checkbox"/>, a toggle in front enables the button.
    /// </summary>
    internal static SingleFontChooserDialog? FontChooser(
        string label, SingleFontSpec font, bool checkbox, ref bool checkboxValue,
        Predicate<IFontFamilyId>? exclusion, string? preview)
    {
        if (checkbox)
        {
            ImGui.Checkbox($"##{label}-enabled", ref checkboxValue);
            ImGui.SameLine();
        }

        using (ImRaii.Disabled(checkbox && !checkboxValue))
        {
            if (!ImGui.Button($"{label}: {font.FontId.Family.EnglishName} {font.SizePt:0.##}pt##{label}"))
                return null;
        }

        var dialog = SingleFontChooserDialog.CreateAuto(Plugin.Interface.UiBuilder);
        dialog.Title = label;
        dialog.SelectedFont = font;
        dialog.FontFamilyExcludeFilter = exclusion;
        if (preview != null)
            dialog.PreviewText = preview;
        return dialog;
    }

    /// <summary>
    /// One checkbox per chat type, grouped as <see cref="ChatTypeExt.SortOrder"/> with buttons that
    /// tick or clear a whole group. A newly ticked type takes every source and target; a ticked
    /// type's node narrows them down flag by flag.
    /// </summary>
    internal static void ChannelSelector(string label, Dictionary<ChatType, (ChatSource Source, ChatSource Target)> channels)
    {
        using var node = ImRaii.TreeNode(label);
        if (!node.Success)
            return;

        foreach (var (groupName, types) in ChatTypeExt.SortOrder)
        {
            using var group = ImRaii.TreeNode(groupName);
            if (!group.Success)
                continue;

            if (ImGui.Button($"{Language.ChannelSelector_Select}##{groupName}"))
                foreach (var type in types)
                    channels.TryAdd(type, (TabsUtil.AllSources, TabsUtil.AllSources));
            ImGui.SameLine();
            if (ImGui.Button($"{Language.ChannelSelector_Unselect}##{groupName}"))
                foreach (var type in types)
                    channels.Remove(type);

            foreach (var type in types)
            {
                var enabled = channels.ContainsKey(type);
                if (ImGui.Checkbox($"##{type}", ref enabled))
                {
                    if (enabled)
                        channels[type] = (TabsUtil.AllSources, TabsUtil.AllSources);
                    else
                        channels.Remove(type);
                }
                ImGui.SameLine();

                using var sources = ImRaii.TreeNode($"{type.Name()}###{type}-sources");
                if (!sources.Success || !channels.TryGetValue(type, out var selected))
                    continue;
                var source = (int)selected.Source;
                var target = (int)selected.Target;
                foreach (var flag in Enum.GetValues<ChatSource>().Where(f => f != ChatSource.None))
                {
                    ImGui.CheckboxFlags($"{Language.ImGuiUtil_ChannelSelector_Source} {flag}", ref source, (int)flag);
                    ImGui.SameLine();
                    ImGui.CheckboxFlags($"{Language.ImGuiUtil_ChannelSelector_Target} {flag}", ref target, (int)flag);
                }
                channels[type] = ((ChatSource)source, (ChatSource)target);
            }
        }
    }

    /// <summary>
    /// An "all channels" toggle and, unless it is on, one checkbox per ExtraChat linkshell the
    /// player is in.
    /// </summary>
    internal static void ExtraChatSelector(string label, ref bool all, HashSet<Guid> channels)
    {
        using var node = ImRaii.TreeNode(label);
        if (!node.Success)
            return;

        ImGui.Checkbox(Language.Options_Tabs_ExtraChatAll, ref all);
        using var disabled = ImRaii.Disabled(all);
        foreach (var (id, name) in Plugin.Instance.Host.Services.GetRequiredService<ExtraChat>().ChannelNames)
        {
            var selected = channels.Contains(id);
            if (!ImGui.Checkbox($"{name}##{id}", ref selected))
                continue;
            if (selected)
                channels.Add(id);
            else
                channels.Remove(id);
        }
    }
}
