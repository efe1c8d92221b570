/*
 * A theme's say in the chat fonts. Each value is a point size; null leaves the user's own font
 * settings in charge, which is what every built-in theme does.
 */
namespace IxroTra.Themes;

/// <param name="BodySizePt">Size of the body and sender faces, in place of the Fonts tab's size.</param>
/// <param name="MetaSizePt">Size of the metadata face (timestamps), in place of its type-scale size.</param>
public sealed record ThemeTypography(float? BodySizePt, float? MetaSizePt);
