/*
 * Reports whether the main chat window or any open popout has input in progress, returning as soon
 * as one busy window is found.
 */
using IxroTra.Ui.Windows;

namespace IxroTra.Util;

internal static class ChatInputBusy
{
    // True when the main window or any open popout reports busy input.
    internal static bool Any()
    {
        var main = Plugin.Instance.MainWindow;
        if (main != null && main.IsInputBusy)
            return true;

        foreach (var popout in Plugin.Instance.ChannelPopoutPool.Instances)
        {
            // Null or closed entries in the pool are skipped.
            if (popout != null && popout.IsOpen && popout.IsInputBusy)
                return true;
        }

        return false;
    }
}
