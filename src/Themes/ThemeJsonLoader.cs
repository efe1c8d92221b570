/*
 * Reads a theme written by ThemeJsonWriter. Text that is not JSON, or not in the theme's shape,
 * throws FormatException; JSON that parses but lacks the slug, name, colours or layout gives null.
 * A loaded theme is always a custom one.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IxroTra.Themes;

internal static class ThemeJsonLoader
{
    internal static Theme? LoadFromString(string json, ILogger logger)
    {
        try
        {
            var root = JObject.Parse(json);
            foreach (var required in new[] { nameof(Theme.Slug), nameof(Theme.Name), nameof(Theme.Colors), nameof(Theme.Layout) })
            {
                if (root[required] is null or { Type: JTokenType.Null })
                {
                    logger.LogWarning("Theme JSON has no {Property}", required);
                    return null;
                }
            }

            var theme = root.ToObject<Theme>(JsonSerializer.Create(ThemeJsonWriter.Settings))!;
            return theme with { Author = theme.Author ?? string.Empty, IsBuiltIn = false };
        }
        catch (JsonException ex)
        {
            throw new FormatException("Malformed theme JSON: " + ex.Message, ex);
        }
    }
}
