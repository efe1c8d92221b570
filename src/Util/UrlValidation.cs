/*
 * Checks that each given URL parses as an absolute http or https address, and throws
 * InvalidOperationException naming the source and the first URL that fails.
 */
namespace IxroTra.Util;

internal static class UrlValidation
{
    public static void ValidateAll(string source, params string[] urls)
    {
        foreach (var url in urls)
        {
            if (!(Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri is { Scheme: "https" or "http" }))
            {
                throw new InvalidOperationException($"{source} contains malformed URL: {url}");
            }
        }
    }
}
