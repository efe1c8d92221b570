/*
 * Draws the settings content pane as a bordered child with a transparent background, paints the
 * backdrop, then calls the supplied renderer for the active tab.
 */
using Dalamud.Bindings.ImGui;
using Dalamud.Interface.Utility.Raii;
using IxroTra.Ui.StyleEngine;
using System;
using System.Numerics;

namespace IxroTra.Ui.Components.Settings;

internal sealed class ContentArea
{
    private readonly SurfaceBackdrop _backdrop;

    public ContentArea(SurfaceBackdrop backdrop)
    {
        _backdrop = backdrop;
    }

    public void Draw(string activeTab, Action<string> renderTab)
    {
        using (ImRaii.PushColor(ImGuiCol.ChildBg, 0u))
        using (var child = ImRaii.Child("##settings-content", new Vector2(0, 0), true))
        {
            // When the child isn't visible, nothing is drawn, and the using block still closes it.
            if (!child.Success) return;

            _backdrop.Draw(0.38f, 0f, 1f, 1f, 1f);

            renderTab(activeTab);
        }
    }
}
