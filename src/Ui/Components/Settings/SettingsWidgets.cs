/*
 * Draws settings rows and plain controls through ImGui, reading values from getter delegates and
 * writing changes back through setters. Row methods call EnsureFrame first, which refreshes cached
 * theme colors at most once per ImGui frame when a palette was supplied, then pass SettingRow.Draw
 * a callback that places the control inside the row. Delegate-based overloads apply each change
 * and call the plugin's SaveConfig themselves. Value-based overloads instead return the possibly
 * edited value and leave storing and saving to the caller. The plain Toggle, SliderFloat,
 * SliderInt and EnumCombo methods draw without row chrome and skip the color cache.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Dalamud.Bindings.ImGui;
using IxroTra.Ui.StyleEngine;
using IxroTra.Ui.StyleEngine.Widgets;

namespace IxroTra.Ui.Components.Settings;

internal sealed class SettingsWidgets
{
    private readonly Plugin _plugin;
    private readonly SettingsPalette? _colors;
    private SettingRowColors _row;
    private ToggleSwitchColors _toggle;
    private SectionHeaderColors _section;
    private SegmentedControlColors _segmented;
    private const float SegmentLabelPadX = 12f;
    /// <summary>
    /// Shared label buffer for EnumCombo; it grows to the largest enum seen and never shrinks, so
    /// entries past the current enum's count may be stale.
    /// </summary>
    private string[] _labelScratch = new string[8];

    /// <summary>
    /// Starts at -1 so the first EnsureFrame call refreshes the color cache.
    /// </summary>
    private int _frame = -1;

    internal SettingsWidgets(Plugin plugin, SettingsPalette? colors = null)
    {
        _plugin = plugin;
        _colors = colors;
    }

    private void EnsureFrame()
    {
        // Without a palette the color structs keep their default values and are passed to the
        // widgets unchanged.
        if (_colors is not null && _frame != ImGui.GetFrameCount())
        {
            _frame = ImGui.GetFrameCount();
            var t = _plugin.ThemeRegistry.Active.Colors;
            _row = _colors.Row(t);
            _toggle = _colors.Toggle(t);
            _section = _colors.Section(t);
            _segmented = _colors.Segmented(t);
        }
    }

    internal bool Section(uint key, string title, string? description = null, bool open = true)
    {
        EnsureFrame();
        return SectionHeader.Draw(key, title, description, _section, open);
    }

    internal void Row(uint id, string label, string description, Action<SettingRowContext> drawControl)
    {
        EnsureFrame();
        SettingRow.Draw(id, label, description, _row, drawControl);
    }

    internal void ToggleRow(uint id, string label, string description, Func<bool> get, Action<bool> set)
    {
        EnsureFrame();
        var value = get();
        var hit = false;
        // The callback runs inside SettingRow.Draw, so hit is already set when !hit is evaluated;
        // a true row result or a button click flips the value read before drawing and saves it.
        if (!SettingRow.Draw(id, label, description, _row, ctx =>
            {
                var sz = ToggleSwitch.CalcSize();
                var pos = ctx.AlignRight(sz);
                ImGui.SetCursorScreenPos(pos);
                // The invisible button takes the clicks over the switch's area, and the switch is
                // then painted at the same position.
                if (ImGui.InvisibleButton($"##hc-sw-{id}", sz))
                    hit = true;
                ToggleSwitch.Draw(id, pos, value, _toggle);
            }) && !hit)
        {
            return;
        }

        set(!value);
        _plugin.SaveConfig();
    }

    internal void SliderFloatRow(uint id, string label, string description,
        Func<float> get, Action<float> set, float min, float max)
    {
        EnsureFrame();
        var v = get();
        SettingRow.Draw(id, label, description, _row, ctx =>
        {
            ImGui.SetNextItemWidth(ctx.ControlWidth);
            // The setter runs on every drag step, but the config is saved only once, when the user
            // releases the slider after editing.
            if (ImGui.SliderFloat($"##hc-sf-{id}", ref v, min, max, "%.2f"))
                set(v);
            if (ImGui.IsItemDeactivatedAfterEdit())
                _plugin.SaveConfig();
        });
    }

    internal void SliderIntRow(uint id, string label, string description,
        Func<int> get, Action<int> set, int min, int max)
    {
        EnsureFrame();
        var v = get();
        SettingRow.Draw(id, label, description, _row, ctx =>
        {
            ImGui.SetNextItemWidth(ctx.ControlWidth);
            if (ImGui.SliderInt($"##hc-si-{id}", ref v, min, max, "%d"))
                set(v);
            if (ImGui.IsItemDeactivatedAfterEdit())
                _plugin.SaveConfig();
        });
    }

    internal void EnumComboRow<T>(uint id, string label, string description,
        Func<T> get, Action<T> set, Func<T, string> labelFor)
        where T : struct, Enum
    {
        EnsureFrame();
        SettingRow.Draw(id, label, description, _row, ctx =>
        {
            ImGui.SetNextItemWidth(ctx.ControlWidth);
            EnumCombo($"##hc-ec-{id}", get, set, labelFor, ctx.ControlWidth);
        });
    }

    internal void SegmentRow<T>(
        uint id,
        string label,
        string description,
        T[] values,
        string[] labels,
        Func<T> get,
        Action<T> set)
        where T : struct, Enum
    {
        EnsureFrame();
        var current = get();
        // If the current value is not in values, index 0 is shown; if values has duplicates, the
        // last match wins.
        var selected = 0;
        for (var i = 0; i < values.Length; i++)
        {
            if (EqualityComparer<T>.Default.Equals(values[i], current))
                selected = i;
        }

        var picked = selected;
        var segmented = _segmented;

        // Measure each label so long display names do not get clipped.
        // The floor keeps the minimum control width.
        var maxLabel = 0f;
        foreach (var l in labels)
            maxLabel = MathF.Max(maxLabel, ImGui.CalcTextSize(l).X);

        // Text sizes are divided by the scale to get unscaled widths before padding. For example,
        // three labels with the widest at 60 give (60 + 24) * 3 = 252. Two labels with the widest
        // at 40 give 128, which the floor raises to 200.
        var scale = Metrics.Scale;
        var style = new SettingRowStyle
        {
            PreferredControlWidth = MathF.Max(200f, (maxLabel / scale + SegmentLabelPadX * 2f) * labels.Length),
        };

        SettingRow.Draw(id, label, description, _row, ctx =>
        {
            ImGui.SetCursorScreenPos(ctx.ControlOrigin);
            picked = SegmentedControl.Draw(
                id,
                ctx.ControlWidth,
                labels,
                selected,
                segmented);
        }, styleOverride: style);

        // Only a changed selection is written and saved, so redrawing each frame does not trigger
        // repeated saves.
        if (picked == selected)
            return;

        set(values[picked]);
        _plugin.SaveConfig();
    }

    /// <summary>
    /// The non-short-circuit | still sees the hit flag set during Draw. The caller gets the negated
    /// value when the row or the switch was clicked, and must store and save it.
    /// </summary>
    internal bool ToggleRow(uint id, string label, string description, bool value)
    {
        EnsureFrame();
        var hit = false;
        if (!(SettingRow.Draw(id, label, description, _row, ctx =>
            {
                var sz = ToggleSwitch.CalcSize();
                var pos = ctx.AlignRight(sz);
                ImGui.SetCursorScreenPos(pos);
                if (ImGui.InvisibleButton($"##hc-sw-{id}", sz))
                    hit = true;
                ToggleSwitch.Draw(id, pos, value, _toggle);
            }) | hit))
        {
            return value;
        }
        return !value;
    }

    internal string TextRow(uint id, string label, string description, string value)
    {
        EnsureFrame();
        var text = value;
        SettingRow.Draw(id, label, description, _row, ctx =>
        {
            // Pushing id into the ID stack keeps the fixed "##hc-tr" label unique across text
            // rows; the using disposes the push when the callback ends.
            using var pid = Dalamud.Interface.Utility.Raii.ImRaii.PushId((int)id);
            ImGui.SetNextItemWidth(ctx.ControlWidth);
            // The buffer is capped at 511 characters; text is returned as edited, or as passed in
            // when untouched.
            ImGui.InputText("##hc-tr", ref text, 511);
        });
        return text;
    }

    internal int SliderIntRow(uint id, string label, string description, int value, int min, int max)
    {
        EnsureFrame();
        var v = value;
        SettingRow.Draw(id, label, description, _row, ctx =>
        {
            ImGui.SetNextItemWidth(ctx.ControlWidth);
            ImGui.SliderInt($"##hc-si-{id}", ref v, min, max, "%d");
        });
        return v;
    }

    internal int SegmentRow(uint id, string label, string description, string[] labels, int selected)
    {
        EnsureFrame();
        // Clamps the index into the label range, so 5 with three labels becomes 2; an empty array
        // gives 0.
        var current = Math.Clamp(selected, 0, Math.Max(0, labels.Length - 1));
        var picked = current;
        var segmented = _segmented;
        SettingRow.Draw(id, label, description, _row, ctx =>
        {
            ImGui.SetCursorScreenPos(ctx.ControlOrigin);
            picked = SegmentedControl.Draw(id, ctx.ControlWidth, labels, current, segmented);
        });
        return picked;
    }

    /// <summary>
    /// Saves right after every checkbox change, with no deferral.
    /// </summary>
    internal void Toggle(string label, Func<bool> get, Action<bool> set)
    {
        var value = get();
        if (ImGui.Checkbox(label, ref value)) { set(value); _plugin.SaveConfig(); }
    }

    internal void SliderFloat(string label, Func<float> get, Action<float> set, float min, float max, float width = 200f)
    {
        var v = get();
        ImGui.SetNextItemWidth(width);
        if (ImGui.SliderFloat(label, ref v, min, max, "%.2f")) set(v);
        if (ImGui.IsItemDeactivatedAfterEdit())
            _plugin.SaveConfig();
    }

    internal void SliderInt(string label, Func<int> get, Action<int> set, int min, int max, float width = 200f)
    {
        var v = get();
        ImGui.SetNextItemWidth(width);
        if (ImGui.SliderInt(label, ref v, min, max, "%d")) set(v);
        if (ImGui.IsItemDeactivatedAfterEdit())
            _plugin.SaveConfig();
    }

    internal void EnumCombo<T>(string label, Func<T> get, Action<T> set, Func<T, string> labelFor, float width = 200f)
        where T : struct, Enum
    {
        var values = EnumValues<T>.All;
        // An enum with no members draws nothing.
        if (values.Length == 0)
            return;

        if (_labelScratch.Length < values.Length)
            _labelScratch = new string[values.Length];

        var current = get();
        var idx = 0;
        for (var i = 0; i < values.Length; i++)
        {
            // Labels are rebuilt on each call; idx stays 0 when the current value matches no
            // member.
            _labelScratch[i] = labelFor(values[i]);
            if (EqualityComparer<T>.Default.Equals(values[i], current))
                idx = i;
        }

        ImGui.SetNextItemWidth(width);
        // The span limits the combo to this enum's entries, hiding leftovers from a larger enum in
        // the shared buffer.
        if (!ImGui.Combo(label, ref idx, _labelScratch.AsSpan(0, values.Length)))
            return;
        if (idx < 0 || idx >= values.Length)
            return;

        set(values[idx]);
        _plugin.SaveConfig();
    }
}
