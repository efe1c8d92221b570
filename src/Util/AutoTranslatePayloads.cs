/*
 * Declares small immutable value holders: the selector parts (a single row, a start/end range, a
 * noun marker and a column) all implement ISelectorPart, and an entry holds a group, row, text and
 * optional title. Each only exposes what its constructor was given.
 */
using IxroTra.Chat;
using Lumina.Text.ReadOnly;
using Newtonsoft.Json;

namespace IxroTra.Util;

#region Lumina Selectors

// Created to avoid a huge dependency on Lumina

internal class SingleRow(uint row) : ISelectorPart
{
    public uint Row { get; } = row;
}

internal class IndexRange(uint start, uint end) : ISelectorPart
{
    public uint Start { get; } = start;
    public uint End { get; } = end;
}

internal class NounMarker : ISelectorPart { }

internal class ColumnSpecifier(uint column) : ISelectorPart
{
    public uint Column { get; } = column;
}

internal class AutoTranslateEntry(uint group, uint row, string str, string? title)
{
    internal uint Group { get; } = group;
    internal uint Row { get; } = row;
    internal string Text { get; } = str;
    internal string? Title { get; } = title;
}

#endregion
