namespace IxroTra.Ui.Windows;

/// <summary>
/// Contract implemented by chat-capable windows that own a chat input.
/// </summary>
internal interface IFocusableChatWindow
{
    /// <summary>True when focus is on this window's chat input.</summary>
    bool HasFocusedInput { get; }

    /// <summary>True while this window's input is busy.</summary>
    bool IsInputBusy { get; }

    /// <summary>Requests keyboard focus for this window's chat input.</summary>
    void RequestInputFocus();
}
