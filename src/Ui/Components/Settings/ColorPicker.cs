/*
 * Theme colour editor that shows either an idle view offering to edit the active theme or, while
 * ThemeRegistry holds an editing buffer, grouped colour pickers over that buffer with save, cancel
 * and reset buttons. Built-in themes are not edited directly: they are cloned under a free slug,
 * and the clone is edited. Each group projects ThemeColors into indexed name/value pairs and lets
 * the user edit them. Changes are written back through UpdateEditingBuffer as a new ThemeColors
 * value rather than by mutating the buffer.
 */
using Dalamud.Bindings.ImGui;
using Dalamud.Interface.Utility.Raii;
using IxroTra.Resources;
using IxroTra.Themes;
using IxroTra.Util;
using System;
using System.Linq;
using System.Numerics;

namespace IxroTra.Ui.Components.Settings;

internal sealed class ColorPicker
{
    private readonly ThemeRegistry _themes;
    private readonly SectionRenderer _sections;

    public ColorPicker(ThemeRegistry themes, SectionRenderer sections)
    {
        _themes = themes;
        _sections = sections;
    }

    public void Draw()
    {
        if (_themes.EditingThemeBuffer is null)
        {
            DrawIdleState();
            return;
        }

        DrawEditState(_themes.EditingThemeBuffer);
    }

    private void DrawIdleState()
    {
        var active = _themes.Active;
        ImGui.TextDisabled(string.Format(TelrotroStrings.Settings_Theme_ActiveTheme, active.Name));

        // Built-in themes go through a fork, so the edit works on a copy; custom themes open in
        // the editor as they are.
        if (active.IsBuiltIn)
        {
            if (ImGui.Button(TelrotroStrings.Settings_Theme_ForkAndEdit))
                ForkAndBeginEditing(active);
            if (ImGui.IsItemHovered()) ImGui.SetTooltip(TelrotroStrings.Settings_Theme_ForkTooltip);
        }
        else
        {
            if (ImGui.Button(TelrotroStrings.Settings_Theme_EditTheme))
                _themes.BeginEditing(active);
        }
    }

    private void ForkAndBeginEditing(Theme source)
    {
        // Tries "<slug>_fork", then "<slug>_fork_2" up to "<slug>_fork_100", and returns without
        // starting an edit if all 100 are taken. For example, with "x_fork" and "x_fork_2" taken,
        // the loop settles on "x_fork_3".
        var forkSlug = source.Slug + "_fork";
        var suffix = 2;
        while (_themes.TryGet(forkSlug, out _))
        {
            if (suffix > 100) return;
            forkSlug = $"{source.Slug}_fork_{suffix++}";
        }

        // The with-expression carries every other member, including the colours, over from the
        // source; only the slug, name and built-in flag change.
        var clone = source with
        {
            Slug = forkSlug,
            Name = source.Name + " (fork)",
            IsBuiltIn = false,
        };
        _themes.BeginEditing(clone);
    }

    private void DrawEditState(Theme buffer)
    {
        ImGui.TextUnformatted(string.Format(TelrotroStrings.Settings_Theme_Editing, buffer.Name));
        ImGui.Separator();

        // Each call pairs a projection with a write-back that must list slots in the same order,
        // because the write-back reads edits by index and ignores the names.
        DrawSection(ImGui.GetID("colors.surfaces"), TelrotroStrings.Settings_Theme_Group_Surfaces, buffer,
            c => new[]
            {
                ("WindowBg", c.WindowBg),
                ("ChildBg", c.ChildBg),
                ("FrameBg", c.FrameBg),
                ("Surface", c.Surface),
                ("SurfaceHover", c.SurfaceHover),
            },
            (c, edits) => c with
            {
                WindowBg = edits[0].Value,
                ChildBg = edits[1].Value,
                FrameBg = edits[2].Value,
                Surface = edits[3].Value,
                SurfaceHover = edits[4].Value,
            });

        DrawSection(ImGui.GetID("colors.borders"), TelrotroStrings.Settings_Theme_Group_Borders, buffer,
            c => new[] { ("Border", c.Border) },
            (c, edits) => c with { Border = edits[0].Value });

        DrawSection(ImGui.GetID("colors.text"), TelrotroStrings.Settings_Theme_Group_Text, buffer,
            c => new[]
            {
                ("TextPrimary", c.TextPrimary),
                ("TextMuted", c.TextMuted),
                ("TextDim", c.TextDim),
            },
            (c, edits) => c with
            {
                TextPrimary = edits[0].Value,
                TextMuted = edits[1].Value,
                TextDim = edits[2].Value,
            });

        DrawSection(ImGui.GetID("colors.brand.primary"), "Brand — Primary", buffer,
            c => new[]
            {
                ("PrimaryDark", c.PrimaryDark),
                ("Primary", c.Primary),
                ("PrimaryLight", c.PrimaryLight),
                ("PrimaryGlow", c.PrimaryGlow),
            },
            (c, edits) => c with
            {
                PrimaryDark = edits[0].Value,
                Primary = edits[1].Value,
                PrimaryLight = edits[2].Value,
                PrimaryGlow = edits[3].Value,
            });

        DrawSection(ImGui.GetID("colors.brand.accent"), "Brand — Accent", buffer,
            c => new[]
            {
                ("AccentDark", c.AccentDark),
                ("Accent", c.Accent),
                ("AccentLight", c.AccentLight),
            },
            (c, edits) => c with
            {
                AccentDark = edits[0].Value,
                Accent = edits[1].Value,
                AccentLight = edits[2].Value,
            });

        DrawSection(ImGui.GetID("colors.identity"), TelrotroStrings.Settings_Theme_Group_Identity, buffer,
            c => new[] { ("Identity", c.Identity) },
            (c, edits) => c with { Identity = edits[0].Value });

        DrawSection(ImGui.GetID("colors.status"), TelrotroStrings.Settings_Theme_Group_Status, buffer,
            c => new[]
            {
                ("StatusSuccess", c.StatusSuccess),
                ("StatusDanger", c.StatusDanger),
                ("StatusWarning", c.StatusWarning),
                ("StatusInfo", c.StatusInfo),
            },
            (c, edits) => c with
            {
                StatusSuccess = edits[0].Value,
                StatusDanger = edits[1].Value,
                StatusWarning = edits[2].Value,
                StatusInfo = edits[3].Value,
            });

        ImGui.Separator();
        DrawActionButtons(buffer);
    }

    private void DrawSection(
        uint key,
        string title,
        Theme buffer,
        Func<ThemeColors, (string Name, uint Value)[]> slots,
        Func<ThemeColors, (string Name, uint Value)[], ThemeColors> writeBack)
    {
        var open = _sections.Draw(key, title, open: true);
        if (!open) return;

        // The projection builds a fresh array on each call, and ToArray gives a separate copy to
        // hold this frame's edits.
        var entries = slots(buffer.Colors);
        var changed = false;
        var edited = entries.ToArray();

        for (var i = 0; i < edited.Length; i++)
        {
            var (slotName, current) = edited[i];
            var vec = ColourUtil.RgbaToVector4(current);
            // The part after "##" is hidden from the label but keeps each widget ID distinct by
            // group title and index.
            if (ImGui.ColorEdit4($"{slotName}##slot-{title}-{i}", ref vec, ImGuiColorEditFlags.AlphaBar | ImGuiColorEditFlags.AlphaPreviewHalf))
            {
                edited[i] = (slotName, ColourUtil.Vector4ToRgba(vec));
                changed = true;
            }
        }

        // The buffer is replaced only on frames where a picker reported a change, with the whole
        // group written back at once.
        if (changed)
        {
            var newColors = writeBack(buffer.Colors, edited);
            _themes.UpdateEditingBuffer(newColors);
        }
    }

    private void DrawActionButtons(Theme buffer)
    {
        if (ImGui.Button(TelrotroStrings.Settings_Theme_Save))
        {
            _themes.SaveEditingBuffer(out _);
        }

        ImGui.SameLine();
        if (ImGui.Button(TelrotroStrings.Settings_Theme_Cancel))
        {
            _themes.DiscardEditingBuffer();
        }

        ImGui.SameLine();
        // Reset is enabled for built-in buffers and for a buffer whose slug matches the active
        // theme; a new fork, with its own slug and IsBuiltIn false, gets it disabled.
        var resetDisabled = !buffer.IsBuiltIn && _themes.Active.Slug != buffer.Slug;
        using (ImRaii.Disabled(resetDisabled))
        {
            if (ImGui.Button(TelrotroStrings.Settings_Theme_ResetToSource))
            {
                // Starts a new edit from the active theme, whatever the buffer was copied from.
                _themes.BeginEditing(_themes.Active);
            }
        }

        // Placed after the disabled block so that IsItemHovered refers to the reset button;
        // AllowWhenDisabled is needed because disabled items otherwise report no hover.
        if (resetDisabled && ImGui.IsItemHovered(ImGuiHoveredFlags.AllowWhenDisabled))
        {
            ImGui.SetTooltip(TelrotroStrings.Settings_Theme_ResetUnavailable);
        }
    }
}
