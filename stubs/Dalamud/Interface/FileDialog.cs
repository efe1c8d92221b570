// Stand-in for Dalamud (the plug-in host): Dalamud.Interface.ImGuiFileDialog. With no screen, a
// dialog asked for stays pending; its callback is never called.
namespace Dalamud.Interface.ImGuiFileDialog;

public sealed class FileDialogManager
{
    public void SaveFileDialog(string title, string filters, string defaultFileName, string defaultExtension,
        Action<bool, string> callback, string? startPath = null, bool isModal = false) { }

    /// <summary>Draws the open dialog, if any; nothing here.</summary>
    public void Draw() { }
}
