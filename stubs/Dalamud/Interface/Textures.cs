// Stand-in for Dalamud (the plug-in host): Dalamud.Interface.Textures, the textures its texture
// provider hands out.
using System.Numerics;
using Dalamud.Bindings.ImGui;

namespace Dalamud.Interface.Textures
{
    /// <summary>A texture shared by the host, loaded on first use.</summary>
    public interface ISharedImmediateTexture
    {
        /// <summary>The loaded texture, or <paramref name="defaultWrap"/> while it is not ready.</summary>
        TextureWraps.IDalamudTextureWrap? GetWrapOrDefault(TextureWraps.IDalamudTextureWrap? defaultWrap = null);
    }
}

namespace Dalamud.Interface.Textures.TextureWraps
{
    /// <summary>A loaded texture: its id for the draw list and its size.</summary>
    public interface IDalamudTextureWrap : IDisposable
    {
        ImTextureID Handle { get; }

        Vector2 Size { get; }
    }
}
