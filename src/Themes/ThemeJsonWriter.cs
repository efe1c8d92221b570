/*
 * Writes a theme as indented JSON: the record's own property names, every colour (the 21 theme
 * slots and the chat colours) as a "#RRGGBBAA" string and the chat map keyed by ChatType name.
 * ThemeJsonLoader reads the same shape back.
 */
using IxroTra.Util;
using Newtonsoft.Json;

namespace IxroTra.Themes;

internal static class ThemeJsonWriter
{
    /// <summary>Shared with the loader so both sides agree on the colour form.</summary>
    internal static readonly JsonSerializerSettings Settings = new()
    {
        Formatting = Formatting.Indented,
        Converters = { new HexColourConverter() },
    };

    internal static string Serialize(Theme theme) => JsonConvert.SerializeObject(theme, Settings);

    /// <summary>Every uint in a theme is a packed RGBA colour.</summary>
    private sealed class HexColourConverter : JsonConverter<uint>
    {
        public override void WriteJson(JsonWriter writer, uint value, JsonSerializer serializer) =>
            writer.WriteValue(ColourUtil.RgbaToHex(value));

        public override uint ReadJson(JsonReader reader, Type objectType, uint existingValue, bool hasExistingValue, JsonSerializer serializer) =>
            ColourUtil.HexToRgba($"{reader.Value}");
    }
}
