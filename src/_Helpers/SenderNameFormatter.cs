/*
 * Builds a sender's display name in two steps. First it shortens the full name according to the
 * name-form mode. Then it appends "@" and the world name only when the suffix mode calls for it
 * and a world name is present.
 */
namespace IxroTra._Helpers;

public static class SenderNameFormatter
{
    public static string Format(string fullName, string worldName, bool isHomeWorld, NameFormMode formMode, WorldSuffixMode suffixMode)
    {
        var formatted = FormatName(fullName, formMode);
        var showSuffix = suffixMode switch
        {
            WorldSuffixMode.Never => false,
            WorldSuffixMode.Always => true,
            WorldSuffixMode.OtherWorldOnly => !isHomeWorld,
            _ => !isHomeWorld,
        };
        return showSuffix && !string.IsNullOrEmpty(worldName)
            ? formatted + "@" + worldName
            : formatted;
    }


    private static string FormatName(string fullName, NameFormMode mode)
    {
        if (mode == NameFormMode.Full)
            return fullName;

        var parts = fullName.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Names with fewer than two space-separated words come back unchanged in every mode, so
        // Initials never reads a missing part. For example, "Ana Maria Cruz" becomes "A. C.".
        if (parts.Length < 2)
            return fullName;

        return mode switch
        {
            NameFormMode.FirstNameOnly  => parts[0],
            NameFormMode.Initials       => $"{parts[0][0]}. {parts[^1][0]}.",
            _                           => fullName,
        };
    }
}
