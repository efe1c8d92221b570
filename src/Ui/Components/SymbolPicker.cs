/*
 * Shows an ImGui popup with a row of recently picked symbols above two tabs. One tab lists every
 * SeIconChar glyph and the other a fixed table of Unicode symbols, and each list is filtered by a
 * case-insensitive substring match on the entry's name. Both tabs share one search string, so text
 * typed in one tab also filters the other. The caller opens the popup with OpenPopup, then calls
 * DrawAndConsume every frame to get the string picked in that frame. Each pick also moves its code
 * point to the front of a recent list capped at 16 entries.
 */
using Dalamud.Bindings.ImGui;
using Dalamud.Game.Text;
using Dalamud.Interface.Utility.Raii;
using System;
using System.Collections.Generic;
using System.Numerics;

namespace IxroTra.Ui.Components;

internal sealed class SymbolPicker
{
    private const string PopupId = "TelrotroSymbolPicker";
    /// <summary>
    /// Upper bound on the recent list; when a new pick pushes the list past this count, the oldest
    /// entry at the end is dropped.
    /// </summary>
    private const int RecentCapacity = 16;

    /// <summary>
    /// Every code point here is below U+FFFF, so each converts to a single char. The names are the
    /// text the search matches, and table order is display order.
    /// </summary>
    private static readonly (uint Codepoint, string Name)[] BmpWhitelist = new[]
    {
        (0x00A1u, "Inverted Exclamation"),
        (0x00A2u, "Cent Sign"),
        (0x00A3u, "Pound Sign"),
        (0x00A4u, "Currency Sign"),
        (0x00A5u, "Yen Sign"),
        (0x00A7u, "Section Sign"),
        (0x00A9u, "Copyright Sign"),
        (0x00ABu, "Left Angle Quote"),
        (0x00AEu, "Registered Sign"),
        (0x00B0u, "Degree Sign"),
        (0x00B1u, "Plus-Minus Sign"),
        (0x00B6u, "Pilcrow Sign"),
        (0x00BBu, "Right Angle Quote"),
        (0x00BCu, "One Quarter"),
        (0x00BDu, "One Half"),
        (0x00BEu, "Three Quarters"),
        (0x00BFu, "Inverted Question"),
        (0x00D7u, "Multiplication Sign"),
        (0x00F7u, "Division Sign"),
        (0x0393u, "Greek Capital Gamma"),
        (0x0394u, "Greek Capital Delta"),
        (0x0398u, "Greek Capital Theta"),
        (0x039Bu, "Greek Capital Lambda"),
        (0x039Eu, "Greek Capital Xi"),
        (0x03A0u, "Greek Capital Pi"),
        (0x03A3u, "Greek Capital Sigma"),
        (0x03A6u, "Greek Capital Phi"),
        (0x03A8u, "Greek Capital Psi"),
        (0x03A9u, "Greek Capital Omega"),
        (0x03B1u, "Greek Small Alpha"),
        (0x03B2u, "Greek Small Beta"),
        (0x03B3u, "Greek Small Gamma"),
        (0x03B4u, "Greek Small Delta"),
        (0x03B5u, "Greek Small Epsilon"),
        (0x03B6u, "Greek Small Zeta"),
        (0x03B7u, "Greek Small Eta"),
        (0x03B8u, "Greek Small Theta"),
        (0x03B9u, "Greek Small Iota"),
        (0x03BAu, "Greek Small Kappa"),
        (0x03BBu, "Greek Small Lambda"),
        (0x03BCu, "Greek Small Mu"),
        (0x03BDu, "Greek Small Nu"),
        (0x03BEu, "Greek Small Xi"),
        (0x03BFu, "Greek Small Omicron"),
        (0x03C0u, "Greek Small Pi"),
        (0x03C1u, "Greek Small Rho"),
        (0x03C3u, "Greek Small Sigma"),
        (0x03C4u, "Greek Small Tau"),
        (0x03C5u, "Greek Small Upsilon"),
        (0x03C6u, "Greek Small Phi"),
        (0x03C7u, "Greek Small Chi"),
        (0x03C8u, "Greek Small Psi"),
        (0x03C9u, "Greek Small Omega"),
        (0x2013u, "En Dash"),
        (0x2014u, "Em Dash"),
        (0x2020u, "Dagger"),
        (0x2021u, "Double Dagger"),
        (0x2026u, "Horizontal Ellipsis"),
        (0x203Bu, "Reference Mark"),
        (0x20ACu, "Euro Sign"),
        (0x2122u, "Trade Mark Sign"),
        (0x2190u, "Leftwards Arrow"),
        (0x2191u, "Upwards Arrow"),
        (0x2192u, "Rightwards Arrow"),
        (0x2193u, "Downwards Arrow"),
        (0x21D2u, "Rightwards Double Arrow"),
        (0x21D4u, "Left Right Double Arrow"),
        (0x2202u, "Partial Differential"),
        (0x2207u, "Nabla"),
        (0x2211u, "Summation"),
        (0x221Au, "Square Root"),
        (0x221Eu, "Infinity"),
        (0x222Bu, "Integral"),
        (0x2260u, "Not Equal To"),
        (0x25A0u, "Black Square"),
        (0x25A1u, "White Square"),
        (0x25B2u, "Black Up Triangle"),
        (0x25B3u, "White Up Triangle"),
        (0x25BCu, "Black Down Triangle"),
        (0x25C6u, "Black Diamond"),
        (0x25C7u, "White Diamond"),
        (0x25CBu, "White Circle"),
        (0x25CFu, "Black Circle"),
        (0x2600u, "Black Sun With Rays"),
        (0x2601u, "Cloud"),
        (0x2602u, "Umbrella"),
        (0x2603u, "Snowman"),
        (0x2605u, "Black Star"),
        (0x2606u, "White Star"),
        (0x2640u, "Female Sign"),
        (0x2642u, "Male Sign"),
        (0x2660u, "Black Spade Suit"),
        (0x2661u, "White Heart Suit"),
        (0x2663u, "Black Club Suit"),
        (0x2665u, "Black Heart Suit"),
        (0x266Au, "Eighth Note"),
        (0x2713u, "Check Mark"),
    };

    /// <summary>
    /// Shared by both tabs' search boxes and kept between openings because it is a field; the 64
    /// passed to each input bounds its length.
    /// </summary>
    private string _search = string.Empty;
    /// <summary>
    /// Holds code points, most recent first, with no duplicates and at most RecentCapacity items.
    /// </summary>
    private readonly List<uint> _recentUsed = new(RecentCapacity);

    public void OpenPopup()
    {
        // The popup id must resolve the same here as in DrawAndConsume's Popup call, so both must
        // run under the same ImGui ID stack.
        ImGui.OpenPopup(PopupId);
    }

    /// <summary>
    /// Renders the popup if open. Returns the fragment string selected this
    /// frame, or null if nothing was selected.
    /// </summary>
    public string? DrawAndConsume()
    {
        using var popup = ImRaii.Popup(PopupId);
        // While the popup is closed nothing is drawn and the recent list is left unchanged.
        if (!popup) return null;

        string? selected = null;

        if (_recentUsed.Count > 0)
        {
            ImGui.TextDisabled("Recent");
            ImGui.SameLine();
            foreach (var cp in _recentUsed)
            {
                var fragment = char.ConvertFromUtf32((int)cp);
                // DontClosePopups keeps the popup open after a click, so several symbols can be
                // picked in one session.
                if (ImGui.Selectable(fragment, false, ImGuiSelectableFlags.DontClosePopups, new Vector2(20, 20)))
                    selected = fragment;
                ImGui.SameLine();
            }
            // Each item is followed by SameLine, so NewLine is needed to end the recent row before
            // the separator.
            ImGui.NewLine();
            ImGui.Separator();
        }

        using (var tabs = ImRaii.TabBar("##symbolpicker-tabs"))
        {
            if (tabs)
            {
                // Only the active tab draws its items, so at most one of these calls returns a
                // value. The ?? keeps a pick from the recent row when the tab returns null, and a
                // tab pick overrides it.
                selected = DrawPuaTab() ?? selected;
                selected = DrawBmpTab() ?? selected;
            }
        }

        // Only a real pick is recorded. Re-picking from the recent row moves that symbol back to
        // the front.
        if (selected != null)
            TrackRecent(selected);
        return selected;
    }

    private string? DrawPuaTab()
    {
        using var tab = ImRaii.TabItem("FFXIV Icons");
        if (!tab) return null;

        ImGui.InputTextWithHint("##pua-search", "Search by name (e.g. HighQuality)", ref _search, 64);

        string? selected = null;
        // Fixed 280-pixel-high child region; the grid scrolls inside it instead of growing the
        // popup.
        if (ImGui.BeginChild("##pua-grid", new Vector2(0, 280), false))
        {
            var filter = _search;
            foreach (SeIconChar ch in Enum.GetValues<SeIconChar>())
            {
                // The filter matches the enum member name rather than the glyph, so "high" finds
                // HighQuality. The same name is shown as the tooltip.
                var memberName = ch.ToString();
                if (filter.Length > 0 &&
                    memberName.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0)
                    continue;

                var label = ch.ToIconString();
                if (ImGui.Selectable(label, false, ImGuiSelectableFlags.DontClosePopups, new Vector2(24, 24)))
                    selected = label;
                if (ImGui.IsItemHovered())
                    ImGui.SetTooltip(memberName);

                var style = ImGui.GetStyle();
                var lastItemRight = ImGui.GetItemRectMax().X;
                var windowRight = ImGui.GetCursorScreenPos().X + ImGui.GetContentRegionAvail().X;
                // Manual wrap: stay on this row only if another 24-pixel button plus spacing still
                // fits. Example: item right edge 300, spacing 8, giving 332; with the region edge
                // at 330 the next item starts a new row.
                if (lastItemRight + style.ItemSpacing.X + 24 < windowRight)
                    ImGui.SameLine();
            }
        }
        // Called outside the if because ImGui requires EndChild after every BeginChild, whatever
        // it returned.
        ImGui.EndChild();

        return selected;
    }

    private string? DrawBmpTab()
    {
        using var tab = ImRaii.TabItem("Symbols");
        if (!tab) return null;

        ImGui.InputTextWithHint("##bmp-search", "Search by name (e.g. Heart)", ref _search, 64);

        string? selected = null;
        if (ImGui.BeginChild("##bmp-grid", new Vector2(0, 280), false))
        {
            var filter = _search;
            foreach (var (codepoint, name) in BmpWhitelist)
            {
                // An empty filter shows the whole table; otherwise "heart" matches both heart
                // suits.
                if (filter.Length > 0 &&
                    name.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0)
                    continue;

                // Safe cast because every table value fits in int, and the result is one char
                // long.
                var label = char.ConvertFromUtf32((int)codepoint);
                if (ImGui.Selectable(label, false, ImGuiSelectableFlags.DontClosePopups, new Vector2(24, 24)))
                    selected = label;
                if (ImGui.IsItemHovered())
                    ImGui.SetTooltip(name);

                var style = ImGui.GetStyle();
                var lastItemRight = ImGui.GetItemRectMax().X;
                var windowRight = ImGui.GetCursorScreenPos().X + ImGui.GetContentRegionAvail().X;
                if (lastItemRight + style.ItemSpacing.X + 24 < windowRight)
                    ImGui.SameLine();
            }
        }
        ImGui.EndChild();

        return selected;
    }

    private void TrackRecent(string fragment)
    {
        // Rejects empty strings and anything longer than four chars. For the rest, only the code
        // point at index 0 is recorded, so a multi-symbol fragment is stored as its first symbol.
        if (string.IsNullOrEmpty(fragment) || fragment.Length > 4) return;
        var codepoint = (uint)char.ConvertToUtf32(fragment, 0);
        // Removing before inserting moves a repeated pick to the front instead of duplicating it:
        // [A,B,C] with B picked becomes [B,A,C].
        _recentUsed.RemoveAll(c => c == codepoint);
        _recentUsed.Insert(0, codepoint);
        // After one insert the count is at most RecentCapacity + 1, so a single removal from the
        // end restores the bound.
        if (_recentUsed.Count > RecentCapacity)
            _recentUsed.RemoveAt(_recentUsed.Count - 1);
    }
}
