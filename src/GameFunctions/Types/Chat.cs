/*
 * Declares small chat-input enums: combinable modifier keys, a three-way rotation direction, and
 * why a tell arrived.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Dalamud.Game.Text.SeStringHandling;
using IxroTra.GameFunctions.Types;

namespace IxroTra.GameFunctions.Types;

/// <summary>
/// One bit per key, so Shift plus Ctrl is 1 | 2 = 3.
/// </summary>
[Flags]
public enum ModifierFlag
{
    None = 0,
    Shift = 1 << 0,
    Ctrl = 1 << 1,
    Alt = 1 << 2
}

internal enum RotateMode
{
    None,
    Forward,
    Reverse
}

/// <summary>Why a tell landed.</summary>
public enum TellReason
{
    Direct = 0,
    PartyFinder,
    Reply,
    Friend,
}
