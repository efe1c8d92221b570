/*
 * Draws the fonts part of the settings panel on every frame, reading and writing the shared
 * Plugin.Config directly and calling Apply after each change. Draw first shows which font is
 * active, then the bundled-font toggle. When that toggle is on, only a size combo follows;
 * otherwise the custom-font switch follows and, if it is enabled, choosers for the global,
 * Japanese and italic fonts. A collapsible part then edits extra glyph ranges as bit flags, and
 * the symbols size combo always comes last. Font chooser picks arrive asynchronously and are
 * stored back on the framework thread.
 */
using Dalamud;
using Dalamud.Bindings.ImGui;
using Dalamud.Interface.FontIdentifier;
using Dalamud.Interface.ImGuiFontChooserDialog;
using Dalamud.Interface.ManagedFontAtlas;
using Dalamud.Utility;
using IxroTra.Resources;
using IxroTra.Util;

namespace IxroTra.Ui.Components.Settings;

internal sealed class FontsSection
{
    // Apply -> _plugin.SaveConfig + _fontManager.RebuildDelegateFonts.
    // Turning on the bundled Telrotro font forces FontsEnabled off, and the
    // dependent font choosers are hidden while the option is on.
    private readonly Plugin _plugin;
    private readonly FontManager _fontManager;
    private readonly SectionRenderer _sections;

    public FontsSection(Plugin plugin, FontManager fontManager, SectionRenderer sections)
    {
        _sections = sections;
        _plugin = plugin;
        _fontManager = fontManager;
    }

    private void Apply()
    {
        _plugin.SaveConfig();
        _fontManager.RebuildDelegateFonts();
    }

    public void Draw()
    {
        // When the section header reports false, the whole body is skipped for this frame.
        if (!_sections.Draw(ImGui.GetID("appearance.fonts"u8), TelrotroStrings.Settings_Section_Fonts, false, false))
            return;

        // The bundled font wins over FontsEnabled, which wins over the game font. With
        // UseTelrotroFont false and FontsEnabled true, the label shows the global font's English
        // family name.
        var activeFontLabel = Plugin.Config.UseTelrotroFont
            ? TelrotroStrings.Settings_Fonts_Bundled
            : Plugin.Config.FontsEnabled
                ? string.Format(TelrotroStrings.Settings_Fonts_Global, Plugin.Config.GlobalFontV2.FontId.Family.EnglishName)
                : TelrotroStrings.Settings_Fonts_GameFont;
        ImGui.TextDisabled(string.Format(TelrotroStrings.Settings_Fonts_Active, activeFontLabel));
        ImGui.Spacing();

        if (ImGui.Checkbox(TelrotroStrings.Theme_UseTelrotroFont_Name, ref Plugin.Config.UseTelrotroFont))
        {
            // Only switching the bundled font on clears FontsEnabled. Switching it off leaves
            // FontsEnabled false, so the game-font branch below runs next.
            if (Plugin.Config.UseTelrotroFont)
                Plugin.Config.FontsEnabled = false;
            Apply();
        }
        ImGuiUtil.HelpMarker(TelrotroStrings.Theme_UseTelrotroFont_Description);
        ImGui.Spacing();

        if (Plugin.Config.UseTelrotroFont)
        {
            // Telrotro mode: just the size knob. No base-font picker (Telrotro
            // is fixed), no Japanese / Italic / global pickers.
            DrawSizeCombo(Language.Options_FontSize_Name, ref Plugin.Config.FontSizeV2);
            ImGui.Spacing();                                         // padding before Extra Glyphs
        }
        else
        {
            if (ImGui.Checkbox(Language.Options_FontsEnabled, ref Plugin.Config.FontsEnabled))
                Apply();
        }
        // Throwaway ref for the global and Japanese choosers, which pass checkbox false and so
        // never have their toggle checked.
        var dummy = false;

        // These tests read the config after the checkboxes above may have changed it, so the
        // branch already follows this frame's click. In bundled mode neither branch runs, because
        // its size combo was drawn above.
        if (!Plugin.Config.UseTelrotroFont && !Plugin.Config.FontsEnabled)
        {
            DrawSizeCombo(Language.Options_FontSize_Name, ref Plugin.Config.FontSizeV2);
        }
        else if (!Plugin.Config.UseTelrotroFont)
        {
            // ---- Global font ----
            DrawFontChooser(
                Language.Options_Font_Name,
                Plugin.Config.GlobalFontV2,
                false, ref dummy,
                set: spec => Plugin.Config.GlobalFontV2 = spec,
                reset: () => Plugin.Config.GlobalFontV2 =
                    DefaultFont(DalamudAsset.NotoSansKrRegular),
                resetId: "global");
            ImGuiUtil.HelpMarker(string.Format(Language.Options_Font_Description, "IxroTra"));
            ImGuiUtil.WarningText(Language.Options_Font_Warning, true);
            ImGui.Spacing();

            // ---- Japanese font ----
            DrawFontChooser(
                Language.Options_JapaneseFont_Name,
                Plugin.Config.JapaneseFontV2,
                false, ref dummy,
                set: spec => Plugin.Config.JapaneseFontV2 = spec,
                reset: () => Plugin.Config.JapaneseFontV2 =
                    DefaultFont(DalamudAsset.NotoSansJpMedium),
                resetId: "japanese",
                exclusion: id => id.LocaleNames?.ContainsKey("ja-jp") == false,
                preview: "いろはにほへと   ちりぬるを");
            ImGuiUtil.HelpMarker(string.Format(Language.Options_JapaneseFont_Description, "IxroTra"));
            ImGui.Spacing();

            // ---- Italic font ----
            DrawFontChooser(
                Language.Options_ItalicFont_Name,
                Plugin.Config.ItalicFontV2,
                true, ref Plugin.Config.ItalicEnabled,
                set: spec => Plugin.Config.ItalicFontV2 = spec,
                reset: () =>
                {
                    // Resetting the italic chooser also turns italics off, not only the font.
                    Plugin.Config.ItalicEnabled = false;
                    Plugin.Config.ItalicFontV2 =
                        DefaultFont(DalamudAsset.NotoSansKrRegular);
                },
                resetId: "italic");
            ImGuiUtil.HelpMarker(string.Format(Language.Options_Italic_Description, "IxroTra"));
            ImGui.Spacing();
        }

        ImGui.Spacing();

        if (_sections.Draw(ImGui.GetID("appearance.fonts.glyphs"u8), Language.Options_ExtraGlyphs_Name, false, false))
        {
            ImGuiUtil.HelpMarker(string.Format(Language.Options_ExtraGlyphs_Description, "IxroTra"));
            // CheckboxFlags needs a ref int, so the flags are edited as an int copy and cast back
            // only on change. For example, a value of 1 with a range of 2 ticked becomes 3.
            var extraGlyphRanges = (int) Plugin.Config.ExtraGlyphRanges;
            var changed = false;
            // The |= keeps changed true once any box flips, even if later boxes are untouched.
            foreach (var range in Enum.GetValues<ExtraGlyphRanges>())
                changed |= ImGui.CheckboxFlags(range.Name(), ref extraGlyphRanges, (int) range);
            if (changed)
            {
                Plugin.Config.ExtraGlyphRanges = (ExtraGlyphRanges) extraGlyphRanges;
                Apply();
            }
        }

        // Drawn in every mode and outside the glyph section, so the symbols size is always
        // editable.
        DrawSizeCombo(Language.Options_SymbolsFontSize_Name, ref Plugin.Config.SymbolsFontSizeV2);
        ImGuiUtil.HelpMarker(Language.Options_SymbolsFontSize_Description);
        ImGui.Spacing();
    }

    private void DrawSizeCombo(string label, ref float size)
    {
        // The combo only writes through the ref, so comparing with the old value is the only way
        // to detect a change and avoid saving every frame.
        var before = size;
        ImGuiUtil.FontSizeCombo(label, ref size);
        if (!size.Equals(before)) Apply();
    }

    private void DrawFontChooser(
        string label,
        SingleFontSpec font,
        bool checkbox,
        ref bool checkboxValue,
        Action<SingleFontSpec> set,
        Action reset,
        string resetId,
        Predicate<IFontFamilyId>? exclusion = null,
        string? preview = null)
    {
        // The old toggle value is kept to catch a click; it is only acted on when this chooser has
        // a checkbox.
        var before = checkboxValue;
        var r = ImGuiUtil.FontChooser(label, font, checkbox, ref checkboxValue, exclusion, preview);
        if (checkbox && checkboxValue != before)
            Apply();

        if (r != null)
        {
            r.ResultTask.ContinueWith(x =>
            {
                // A cancelled or faulted dialog task leaves the config untouched.
                if (!x.IsCompletedSuccessfully) return;
                // The continuation may run off the framework thread, so storing the spec and
                // rebuilding are queued onto it through Plugin.Framework.Run.
                Plugin.Framework.Run(() =>
                {
                    set(x.Result);
                    Apply();
                });
            });
        }

        ImGui.SameLine();
        // The text after ## keeps the three identical Reset buttons apart as ImGui IDs.
        if (ImGui.Button($"Reset##{resetId}"))
        {
            reset();
            Apply();
        }
    }

    /// <summary>
    /// Builds a new spec on each call, using a bundled Dalamud asset font at 12.75 pt, for the
    /// reset actions.
    /// </summary>
    private static SingleFontSpec DefaultFont(DalamudAsset asset) => new()
    {
        FontId = new DalamudAssetFontAndFamilyId(asset),
        SizePt = 12.75f,
    };
}
