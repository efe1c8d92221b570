// Stand-in for Dalamud (the plug-in host): the game data service. Its sheets come from the small
// table in data.json beside the host: a few worlds, text commands and auto-translate phrases, and
// named sheets of plain columns that auto-translate lookups read.
using System.Reflection;
using Dalamud.Plugin.Services;
using Dalamud.Utility;
using Lumina.Excel;
using Lumina.Excel.Sheets;
using Lumina.Text.ReadOnly;
using Newtonsoft.Json.Linq;

namespace IxroTra.Host;

/// <summary>The game data, read from a JSON table of sheets.</summary>
public sealed class DataManager : IDataManager
{
    public DataManager(string dataFile)
    {
        var table = JObject.Parse(File.ReadAllText(dataFile));
        Excel.AddSheet(Rows<World>(table));
        Excel.AddSheet(Rows<TextCommand>(table));
        Excel.AddSheet(Rows<Completion>(table));
        foreach (var (name, rows) in (table["Sheets"] as JObject)?.Properties().Select(p => (p.Name, p.Value)) ?? [])
            Excel.AddSheet(rows.Select(r => new RawRow(r.Value<uint>("RowId"), r["Columns"]!.ToObject<string[]>()!)), name);
        LuminaUtils.Module = Excel;
    }

    /// <summary>The data table that ships with the host.</summary>
    public static string DefaultDataFile => Path.Combine(AppContext.BaseDirectory, "data.json");

    public ExcelModule Excel { get; } = new();

    public ExcelSheet<T> GetExcelSheet<T>(string? name = null) where T : struct, IExcelRow<T> => Excel.GetSheet<T>(name);

    /// <summary>The rows of the sheet named after <typeparamref name="T"/>, each column by property name.</summary>
    private static IEnumerable<T> Rows<T>(JObject table) where T : struct, IExcelRow<T>
    {
        foreach (var row in (table[typeof(T).Name] as JArray)?.OfType<JObject>() ?? [])
        {
            object value = default(T);
            foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (row[property.Name] is not { } cell)
                    continue;
                property.SetValue(value, property.PropertyType == typeof(ReadOnlySeString)
                    ? new ReadOnlySeString(cell.ToString())
                    : cell.ToObject(property.PropertyType));
            }
            yield return (T)value;
        }
    }
}
