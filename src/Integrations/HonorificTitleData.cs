/*
 * The title Honorific reports for a character, read from the JSON its IPC hands over.
 */
using System.Numerics;
using Newtonsoft.Json;

namespace IxroTra.Integrations;

internal sealed class HonorificTitleData
{
    public string Title { get; init; } = string.Empty;

    /// <summary>The title's own colour (RGB, 0..1), or null to draw it in the theme's text colour.</summary>
    public Vector3? Color { get; init; }

    /// <summary>The title in <paramref name="json"/>, or null when it is empty (no title set).</summary>
    internal static HonorificTitleData? FromJson(string? json)
        => string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<HonorificTitleData>(json);
}
