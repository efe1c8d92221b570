// Stand-in for two other plug-ins the host may have loaded, Honorific (titles) and ExtraChat (its own
// linkshells): their side of the IPC gates the plug-in reads, played on the host's command.
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace IxroTra.Host;

/// <summary>Honorific: its API version, the local character's title, and its ready, title-changed and disposing messages.</summary>
public sealed class HonorificPlugin(PluginInterface pluginInterface)
{
    private (uint, uint)? loaded;

    /// <summary>
    /// Honorific loads with that API version and the local character's title (none when empty) and
    /// says it is ready; loaded with that version already, it says the title changed.
    /// </summary>
    public void Load(uint major, uint minor, string title)
    {
        var json = title.Length == 0 ? string.Empty : JsonConvert.SerializeObject(new { Title = title });
        pluginInterface.GetIpcProvider<(uint, uint)>("Honorific.ApiVersion").RegisterFunc(() => (major, minor));
        pluginInterface.GetIpcProvider<string>("Honorific.GetLocalCharacterTitle").RegisterFunc(() => json);
        if (loaded == (major, minor))
            pluginInterface.GetIpcProvider<string, object>("Honorific.LocalCharacterTitleChanged").SendMessage(json);
        else
            pluginInterface.GetIpcProvider<object>("Honorific.Ready").SendMessage();
        loaded = (major, minor);
    }

    /// <summary>Honorific unloads: it says so, and its functions are gone.</summary>
    public void Unload()
    {
        pluginInterface.GetIpcProvider<object>("Honorific.Disposing").SendMessage();
        pluginInterface.GetIpcProvider<(uint, uint)>("Honorific.ApiVersion").UnregisterFunc();
        pluginInterface.GetIpcProvider<string>("Honorific.GetLocalCharacterTitle").UnregisterFunc();
        loaded = null;
    }
}

/// <summary>ExtraChat: the names of the linkshells the player is in, and its message when they change.</summary>
public sealed class ExtraChatPlugin(PluginInterface pluginInterface)
{
    /// <summary>The player is in these linkshells now; a name keeps the same id each time.</summary>
    public void SetLinkshells(IEnumerable<string> names)
    {
        var channels = names.Distinct().ToDictionary(name => new Guid(MD5.HashData(Encoding.UTF8.GetBytes(name))), name => name);
        pluginInterface.GetIpcProvider<Dictionary<Guid, string>>("ExtraChat.GetChannelNames").RegisterFunc(() => channels);
        pluginInterface.GetIpcProvider<Dictionary<Guid, string>, object>("ExtraChat.ChannelNames").SendMessage(channels);
    }
}
