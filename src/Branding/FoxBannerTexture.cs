/*
 * Exposes the embedded banner image as a shared texture. Each read of the property asks the
 * plugin's texture provider for it by manifest resource name.
 */
using System.Reflection;
using Dalamud.Interface.Textures;
using Dalamud.Plugin;

namespace IxroTra.Branding;

/// <summary>Loads the fox banner image embedded in the plugin assembly.</summary>
internal static class FoxBannerTexture
{
    /// <summary>
    /// Must match the full manifest name under which the image is embedded in the assembly.
    /// </summary>
    private const string ResourceName = "IxroTra.Branding.fox-banner.png";

    /// <summary>Returns the shared texture wrapper for the embedded banner.</summary>
    public static ISharedImmediateTexture Shared =>
        Plugin.TextureProvider.GetFromManifestResource(typeof(FoxBannerTexture).Assembly, ResourceName);
}
