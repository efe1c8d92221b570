// Stand-in for Dalamud (the plug-in host): Dalamud.Interface.ImGuiFileDialog. The dialog asked for is a
// plain window with the file name to save to (in startPath, else the working folder) and Ok / Cancel,
// which the host's `type` and `click` reach; its callback gets the full path.
using Dalamud.Bindings.ImGui;

namespace Dalamud.Interface.ImGuiFileDialog;

public sealed class FileDialogManager
{
    private (string Title, string Folder, string Extension, Action<bool, string> Callback)? dialog;
    private string fileName = string.Empty;

    public void SaveFileDialog(string title, string filters, string defaultFileName, string defaultExtension,
        Action<bool, string> callback, string? startPath = null, bool isModal = false)
    {
        dialog = (title, startPath ?? Directory.GetCurrentDirectory(), defaultExtension, callback);
        fileName = defaultFileName;
    }

    /// <summary>Draws the open dialog, if any.</summary>
    public void Draw()
    {
        if (dialog is not { } d)
            return;
        var open = true;
        ImGui.Begin(d.Title, ref open);
        ImGui.InputText("File name", ref fileName, 260);
        var ok = ImGui.Button("Ok");
        var cancel = ImGui.Button("Cancel");
        ImGui.End();
        if (!ok && !cancel)
            return;
        dialog = null;
        var name = Path.HasExtension(fileName) ? fileName : fileName + "." + d.Extension.TrimStart('.');
        d.Callback(ok, ok ? Path.Combine(d.Folder, name) : string.Empty);
    }
}
