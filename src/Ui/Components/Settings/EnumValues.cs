using System;


namespace IxroTra.Ui.Components.Settings;

/// <summary>
/// Caches the enum's values once per generic arg so callers can read the array without calling Enum.GetValues&lt;T&gt;() again.
/// </summary>
internal static class EnumValues<T> where T : struct, Enum
{
    internal static readonly T[] All = Enum.GetValues<T>();
}
