// Stand-in for Dalamud (the plug-in host): textures and toast notifications. A texture is its image's
// size and a handle; a notification is a line on the console.
using System.Buffers.Binary;
using System.Numerics;
using System.Reflection;
using Dalamud.Bindings.ImGui;
using Dalamud.Interface.ImGuiNotification;
using Dalamud.Interface.Textures;
using Dalamud.Interface.Textures.TextureWraps;
using Dalamud.Plugin.Services;

namespace IxroTra.Host;

/// <summary>Textures from resources: a PNG's size is read from its header.</summary>
public sealed class TextureProvider : ITextureProvider
{
    private int nextHandle = 1;

    public ISharedImmediateTexture GetFromManifestResource(Assembly assembly, string name)
    {
        using var stream = assembly.GetManifestResourceStream(name);
        return new SharedTexture(stream == null ? null : PngSize(stream), nextHandle++);
    }

    /// <summary>Width and height from the IHDR chunk of a PNG; null for anything else.</summary>
    private static Vector2? PngSize(Stream stream)
    {
        var header = new byte[24];
        if (stream.ReadAtLeast(header, header.Length, false) < header.Length || header[1] != 'P' || header[2] != 'N' || header[3] != 'G')
            return null;
        return new Vector2(BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(20)));
    }

    private sealed class SharedTexture(Vector2? size, int handle) : ISharedImmediateTexture
    {
        public IDalamudTextureWrap? GetWrapOrDefault(IDalamudTextureWrap? defaultWrap = null)
            => size is { } s ? new TextureWrap(new ImTextureID(handle), s) : defaultWrap;
    }

    private sealed class TextureWrap(ImTextureID handle, Vector2 size) : IDalamudTextureWrap
    {
        public ImTextureID Handle { get; } = handle;

        public Vector2 Size { get; } = size;

        public void Dispose()
        {
        }
    }
}

/// <summary>Toast notifications, printed as they are added.</summary>
public sealed class NotificationManager(TextWriter output) : INotificationManager
{
    public IActiveNotification AddNotification(Notification notification)
    {
        output.WriteLine($"notification: {notification.Type}: {notification.Content}");
        return new ActiveNotification
        {
            Content = notification.Content,
            Type = notification.Type,
            Minimized = notification.Minimized,
        };
    }

    private sealed class ActiveNotification : IActiveNotification
    {
        public string Content { get; set; } = string.Empty;

        public NotificationType Type { get; set; }

        public bool Minimized { get; set; }
    }
}
