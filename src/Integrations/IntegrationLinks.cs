using IxroTra.Util;

namespace IxroTra.Integrations;

/// <summary>
///     Compile-time URL registry. Every literal here is checked by <see cref="UrlValidation"/>
///     in <see cref="ValidateUrls"/> at module init, which keeps URLs out of call sites.
/// </summary>
internal static class IntegrationLinks
{
    /// <summary>Honorific source repository (the compatibility detector links here).</summary>
    public const string HonorificRepo = "https://github.com/Caraxi/Honorific";

    /// <summary>Honorific author profile (the author credit links here).</summary>
    public const string HonorificAuthor = "https://github.com/Caraxi";

    /// <summary>
    ///     Validates every literal here once, at module initialization.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void ValidateUrls() => UrlValidation.ValidateAll(
        nameof(IntegrationLinks),
        HonorificRepo,
        HonorificAuthor);
}
