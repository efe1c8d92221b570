/*
 * Settings UI for per-channel chat colours: a collapsible section with preset buttons and, for
 * each chat type, reset, import-from-game and colour-edit controls, plus a banner offering to copy
 * the active theme's chat colours into the config. Every write to Plugin.Config.ChatColours is
 * made under the plugin's ConfigMapsLock. Committed changes go through ApplyChatColourChange,
 * which saves the config and then refreshes GlobalParametersCache. The banner keeps state across
 * frames, so a dismissal lasts until the active theme changes.
 */
using Dalamud.Bindings.ImGui;
using Dalamud.Interface;
using Dalamud.Interface.Utility.Raii;
using IxroTra.Code;
using IxroTra.Resources;
using IxroTra.Themes;
using IxroTra.Util;
using System.Linq;
using System.Numerics;

namespace IxroTra.Ui.Components.Settings;

internal sealed class ChatColourPicker
{
    private readonly Plugin _plugin;
    private readonly ThemeRegistry _themes;
    private readonly SectionRenderer _sections;

    /// <summary>
    /// Slug of the theme whose banner was applied or kept; while it equals the active slug, the
    /// banner stays hidden.
    /// </summary>
    private string? _applyDismissedFor;
    /// <summary>
    /// Slug seen on the previous banner draw, used to notice a theme switch.
    /// </summary>
    private string? _lastSeenSlug;

    public ChatColourPicker(Plugin plugin, ThemeRegistry themes, SectionRenderer sections)
    {
        _plugin = plugin;
        _themes = themes;
        _sections = sections;
    }

    public void DrawThemeAdoptBanner() => DrawApplyBanner(_themes.Active);

    public void Draw()
    {
        var open = _sections.Draw(ImGui.GetID("appearance.chatcolours"), TelrotroStrings.Settings_Section_Colours, open: false);
        if (!open) return;

        DrawPresetButtons();
        ImGui.TextDisabled(TelrotroStrings.Settings_Appearance_Colours_PresetsHint);
        ImGui.Spacing();

        ImGui.Separator();
        ImGui.Spacing();

        // changed means a committed edit that saves and refreshes; wasJustEdited means a live drag
        // that only refreshes the cache, so the config is not saved on every frame of a drag.
        var changed = false;
        var wasJustEdited = false;

        foreach (var (groupName, group) in ChatTypeExt.SortOrder)
        {
            foreach (var chatType in group)
            {
                if (ImGuiUtil.IconButton(FontAwesomeIcon.UndoAlt, $"{chatType}", Language.Options_ChatColours_Reset))
                {
                    // Removing the entry makes the picker below fall back to the chat type's
                    // default colour, or 0 if it has none.
                    lock (_plugin.ConfigMapsLock)
                    {
                        Plugin.Config.ChatColours.Remove(chatType);
                    }
                    changed = true;
                }

                ImGui.SameLine();

                if (ImGuiUtil.IconButton(FontAwesomeIcon.LongArrowAltDown, $"{chatType}", Language.Options_ChatColours_Import))
                {
                    // Falls back to the chat type's default when the game reports no colour, and
                    // to 0 when there is no default either.
                    var fromGame = _plugin.Functions.Chat.GetChannelColor(chatType);
                    lock (_plugin.ConfigMapsLock)
                    {
                        Plugin.Config.ChatColours[chatType] = fromGame ?? (chatType.DefaultColor() ?? 0);
                    }
                    changed = true;
                }

                ImGui.SameLine();

                Vector3 col;
                if (!Plugin.Config.ChatColours.TryGetValue(chatType, out var colUint))
                {
                    col = ColourUtil.RgbaToVector3(chatType.DefaultColor() ?? 0);
                }
                else
                {
                    col = ColourUtil.RgbaToVector3(colUint);
                }

                // ColorEdit3 returns true on every frame the value moves during a drag, so this
                // only updates the map and leaves saving to the deactivation check below.
                if (ImGui.ColorEdit3(chatType.Name(), ref col, ImGuiColorEditFlags.NoInputs))
                {
                    lock (_plugin.ConfigMapsLock)
                    {
                        Plugin.Config.ChatColours[chatType] = ColourUtil.Vector3ToRgba(col);
                    }
                    wasJustEdited = true;
                }

                // Refers to the colour edit just drawn and is true once, on the frame the user
                // releases it after changing it.
                if (ImGui.IsItemDeactivatedAfterEdit())
                {
                    changed = true;
                }
            }
        }

        // A save also refreshes the cache, so the refresh-only branch runs only when nothing was
        // committed this frame.
        if (changed) ApplyChatColourChange();
        else if (wasJustEdited) GlobalParametersCache.Refresh();

        ImGui.Spacing();
    }

    private void DrawPresetButtons()
    {
        var firstPreset = true;
        foreach (var (presetName, preset) in ChatColourPresets.All)
        {
            if (!firstPreset) ImGui.SameLine();
            firstPreset = false;

            var isBrand = preset.IsBrandPreset;
            // Brand presets get their own border, fill and rounding; these pushes (two colours,
            // one var) must match the pops below, which run whether or not the button was clicked.
            if (isBrand)
            {
                var brandInk = ColourUtil.RgbaToVector3(ColourUtil.ComponentsToRgba(0xFF, 0x80, 0xC8, 0xFF));
                var brandFill = ColourUtil.RgbaToVector3(ColourUtil.ComponentsToRgba(0x4A, 0x2A, 0x6A, 0xFF));
                ImGui.PushStyleColor(ImGuiCol.Border, new Vector4(brandInk, 1.0f));
                ImGui.PushStyleColor(ImGuiCol.Button, new Vector4(brandFill, 1.0f));
                ImGui.PushStyleVar(ImGuiStyleVar.FrameRounding, 1.5f);
            }

            if (ImGui.Button(GetPresetLabel(preset)))
            {
                ApplyPreset(preset);
            }

            if (isBrand)
            {
                ImGui.PopStyleVar();
                ImGui.PopStyleColor(2);
            }
        }
    }

    private static string GetPresetLabel(ChatColourPreset preset)
    {
        var localised = TelrotroStrings.ResourceManager.GetString(preset.LocalizationKey, TelrotroStrings.Culture);
        // ResourceManager.GetString returns null for a missing key, so an absent or empty
        // translation falls back to the preset's DisplayName.
        return !string.IsNullOrEmpty(localised) ? localised : preset.DisplayName;
    }

    private void ApplyPreset(ChatColourPreset preset)
    {
        // Only chat types listed in the preset are overwritten; other config entries keep their
        // colours, and the config is saved once after the loop.
        foreach (var (chatType, colour) in preset.Colours)
        {
            lock (_plugin.ConfigMapsLock)
            {
                Plugin.Config.ChatColours[chatType] = colour;
            }
        }
        ApplyChatColourChange();
    }

    private void ApplyChatColourChange()
    {
        _plugin.SaveConfig();
        GlobalParametersCache.Refresh();
    }

    private void DrawApplyBanner(Theme active)
    {
        // Switching theme clears any earlier dismissal, so the new theme's banner can show.
        if (active.Slug != _lastSeenSlug)
        {
            _applyDismissedFor = null;
            _lastSeenSlug = active.Slug;
        }

        var cc = active.ChatColors;
        if (cc is null || cc.Channels is null || cc.Channels.Count == 0) return;
        if (_applyDismissedFor == active.Slug) return;

        // Hidden when every channel in the theme already has the same colour in the config; a
        // channel missing from the config counts as different.
        if (cc.Channels.All(kvp =>
                Plugin.Config.ChatColours.TryGetValue(kvp.Key, out var current) && current == kvp.Value))
            return;

        ImGui.Spacing();

        var borderU = ColourUtil.RgbaToAbgr(active.Colors.Primary);
        // Keeps the upper three bytes of the theme's surface colour and forces the lowest byte to
        // 0xCC for the banner fill.
        var bgU = ColourUtil.RgbaToAbgr(active.Colors.Surface & 0xFFFFFF00u | 0xCCu);

        var min = ImGui.GetCursorScreenPos();
        var width = ImGui.GetContentRegionAvail().X;
        const float bannerHeight = 64f;

        // The box and hint text are painted on the window draw list, which does not move the
        // layout cursor, so the buttons are then placed over the box with SetCursorScreenPos.
        var draw = ImGui.GetWindowDrawList();
        draw.AddRectFilled(min, min + new Vector2(width, bannerHeight), bgU, 4f);
        draw.AddRect(min, min + new Vector2(width, bannerHeight), borderU, 4f, ImDrawFlags.None, 1f);
        draw.AddText(
            min + new Vector2(12f, 10f),
            ColourUtil.RgbaToAbgr(active.Colors.TextPrimary),
            TelrotroStrings.Settings_Themes_ApplyChatColors_Hint);

        // These theme-coloured button styles cover only the apply button and are popped before the
        // keep button is drawn.
        using (ImRaii.PushColor(ImGuiCol.Button, new Vector4(ColourUtil.RgbaToVector3(active.Colors.Primary), 1f)))
        using (ImRaii.PushColor(ImGuiCol.ButtonHovered, new Vector4(ColourUtil.RgbaToVector3(active.Colors.PrimaryLight), 1f)))
        using (ImRaii.PushColor(ImGuiCol.ButtonActive, new Vector4(ColourUtil.RgbaToVector3(active.Colors.PrimaryDark), 1f)))
        {
            ImGui.SetCursorScreenPos(min + new Vector2(12f, 32f));
            if (ImGui.Button(TelrotroStrings.Settings_Themes_ApplyChatColors_Apply))
            {
                foreach (var (chatType, colour) in cc.Channels)
                {
                    lock (_plugin.ConfigMapsLock)
                    {
                        Plugin.Config.ChatColours[chatType] = colour;
                    }
                }
                _applyDismissedFor = active.Slug;
                ApplyChatColourChange();
            }
        }

        ImGui.SameLine();
        if (ImGui.Button(TelrotroStrings.Settings_Themes_ApplyChatColors_Keep))
        {
            // Keeps the current chat colours and hides the banner until another theme becomes
            // active.
            _applyDismissedFor = active.Slug;
        }

        // Moves the cursor below the painted box (64 high, plus 8), because the draw-list calls
        // reserved no layout space.
        ImGui.SetCursorScreenPos(min + new Vector2(0f, bannerHeight + 8f));
        ImGui.Spacing();
    }
}
