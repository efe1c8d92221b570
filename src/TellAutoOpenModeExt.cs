/*
 * Turns a TellAutoOpenMode value into its display label through an extension method.
 */
using System;

namespace IxroTra;

public static class TellAutoOpenModeExt
{
    /// <summary>
    /// Any value without its own case, such as an integer cast to the enum, throws
    /// ArgumentOutOfRangeException instead of returning a label.
    /// </summary>
    public static string Name(this TellAutoOpenMode mode) => mode switch
    {
        TellAutoOpenMode.Off => "Off",
        TellAutoOpenMode.Sidebar => "Sidebar",
        TellAutoOpenMode.TopTab => "Top tab",
        TellAutoOpenMode.Popout => "Popout",
        _ => throw new ArgumentOutOfRangeException(nameof(mode), mode, null)
    };
}
