// Stand-in for Lumina (the game data library the host hands to plug-ins): game strings, sheets of
// rows kept in memory, and row references resolved through the module that holds the sheets.
using System.Collections;
using Lumina.Excel;
using Lumina.Text.ReadOnly;

namespace Lumina.Text.ReadOnly
{
    /// <summary>A game string read from the game data; the stand-in keeps its plain text.</summary>
    public readonly struct ReadOnlySeString
    {
        private readonly string? text;

        public ReadOnlySeString(string text) => this.text = text;

        public bool IsEmpty => string.IsNullOrEmpty(text);

        public static explicit operator ReadOnlySeString(string text) => new(text);

        /// <summary>The text with every macro and payload left out.</summary>
        public string ExtractText() => text ?? string.Empty;

        public override string ToString() => text ?? string.Empty;
    }
}

namespace Lumina.Excel
{
    /// <summary>A row of a sheet.</summary>
    public interface IExcelRow<T> where T : struct
    {
        uint RowId { get; }
    }

    /// <summary>A row of any sheet, read column by column.</summary>
    public readonly struct RawRow(uint rowId, string[] columns) : IExcelRow<RawRow>
    {
        public uint RowId => rowId;

        public ReadOnlySeString ReadStringColumn(int columnIdx) => new(columns[columnIdx]);
    }

    /// <summary>The sheets of the game data, by row type and, for raw rows, by sheet name.</summary>
    public class ExcelModule
    {
        private readonly Dictionary<(Type, string?), object> sheets = [];

        /// <summary>Adds (or replaces) the sheet of <typeparamref name="T"/>, or the named one.</summary>
        public void AddSheet<T>(IEnumerable<T> rows, string? name = null) where T : struct, IExcelRow<T>
            => sheets[(typeof(T), name)] = new ExcelSheet<T>(rows);

        /// <summary>The sheet of <typeparamref name="T"/>, or the named one; an empty one if none was added.</summary>
        public ExcelSheet<T> GetSheet<T>(string? name = null) where T : struct, IExcelRow<T>
            => sheets.TryGetValue((typeof(T), name), out var sheet) ? (ExcelSheet<T>)sheet : new ExcelSheet<T>([]);
    }

    /// <summary>A sheet: its rows in row id order.</summary>
    public class ExcelSheet<T> : IEnumerable<T> where T : struct, IExcelRow<T>
    {
        private readonly SortedDictionary<uint, T> rows = [];

        public ExcelSheet(IEnumerable<T> rows)
        {
            foreach (var row in rows)
                this.rows[row.RowId] = row;
        }

        public T? GetRowOrDefault(uint rowId) => rows.TryGetValue(rowId, out var row) ? row : null;

        public IEnumerator<T> GetEnumerator() => rows.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A reference to a row of another sheet, by row id.</summary>
    public readonly struct RowRef<T>(ExcelModule? module, uint rowId) where T : struct, IExcelRow<T>
    {
        public uint RowId => rowId;

        public bool IsValid => ValueNullable.HasValue;

        public T Value => ValueNullable ?? throw new InvalidOperationException($"Row {rowId} of {typeof(T).Name} does not exist");

        public T? ValueNullable => module?.GetSheet<T>().GetRowOrDefault(rowId);
    }
}

namespace Lumina.Excel.Sheets
{
    using Lumina.Text.ReadOnly;

    /// <summary>A game world (server).</summary>
    public readonly struct World : IExcelRow<World>
    {
        public uint RowId { get; init; }

        public ReadOnlySeString Name { get; init; }

        public bool IsPublic { get; init; }
    }

    /// <summary>A game text command with its short forms and aliases.</summary>
    public readonly struct TextCommand : IExcelRow<TextCommand>
    {
        public uint RowId { get; init; }

        public ReadOnlySeString Command { get; init; }

        public ReadOnlySeString ShortCommand { get; init; }

        public ReadOnlySeString Alias { get; init; }

        public ReadOnlySeString ShortAlias { get; init; }

        public ReadOnlySeString Description { get; init; }
    }

    /// <summary>An auto-translate phrase: its group, key and text, or a lookup of another sheet.</summary>
    public readonly struct Completion : IExcelRow<Completion>
    {
        public uint RowId { get; init; }

        public ushort Group { get; init; }

        public ushort Key { get; init; }

        public ReadOnlySeString LookupTable { get; init; }

        public ReadOnlySeString Text { get; init; }

    }
}
