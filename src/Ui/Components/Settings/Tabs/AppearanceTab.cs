/*
 * Lays out the Appearance settings in two columns: a left child region holding theme selection,
 * import/export, fonts, colours and chat colours, and the live preview panel beside it. The six
 * components are injected and only drawn here, top to bottom, with separators between groups.
 */
using System.Numerics;
using Dalamud.Bindings.ImGui;
using Dalamud.Interface.Utility.Raii;
using IxroTra.Resources;
using IxroTra.Ui.StyleEngine;
using IxroTra.Ui.StyleEngine.Widgets;

namespace IxroTra.Ui.Components.Settings.Tabs;

internal sealed class AppearanceTab
{
    private readonly ThemePicker _picker;
    private readonly ColorPicker _color;
    private readonly LivePreviewPanel _preview;
    private readonly ThemeImportExportRow _importExport;
    private readonly FontsSection _fonts;
    private readonly ChatColourPicker _chatColours;

    public AppearanceTab(
        ThemePicker picker,
        ColorPicker color,
        LivePreviewPanel preview,
        ThemeImportExportRow importExport,
        FontsSection fonts,
        ChatColourPicker chatColours)
    {
        _picker = picker;
        _color = color;
        _preview = preview;
        _importExport = importExport;
        _fonts = fonts;
        _chatColours = chatColours;
    }

    public void Draw()
    {
        var contentWidth = ImGui.GetContentRegionAvail().X;
        // The preview keeps a fixed 290 px and the left column gets the rest, clamped at zero;
        // e.g. 800 px available gives a 510 px left child.
        const float previewWidth = 290f;
        var leftWidth = MathF.Max(0, contentWidth - previewWidth);
        // Height 0 gives the child the remaining vertical space; the using scope ends the child
        // even when Success is false.
        using (var leftChild = ImRaii.Child("##appearance-left", new Vector2(leftWidth, 0)))
        {
            // Contents are submitted only while the child is actually visible.
            if (leftChild.Success)
            {
                _picker.Draw();
                _chatColours.DrawThemeAdoptBanner();
                ImGui.Spacing();
                _importExport.Draw();
                ImGui.Separator();
                _fonts.Draw();
                ImGui.Separator();
                _color.Draw();
                ImGui.Separator();
                _chatColours.Draw();
            }
        }
        // SameLine after the child closes puts the preview to its right instead of below it.
        ImGui.SameLine();
        _preview.Draw();
    }
}
