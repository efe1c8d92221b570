// Stand-in for Dalamud (the plug-in host): the plug-in interface. The configuration is a JSON file
// in the plug-in's config folder, written with type names so its concrete type comes back on load;
// IPC gates are shared by name within the process.
using Dalamud.Configuration;
using Dalamud.Interface;
using Dalamud.Plugin;
using Dalamud.Plugin.Ipc;
using Newtonsoft.Json;

namespace IxroTra.Host;

/// <summary>What the host gives the plug-in about itself.</summary>
public sealed class PluginInterface(string configDirectory, string internalName, PluginLoadReason reason) : IDalamudPluginInterface
{
    private static readonly JsonSerializerSettings ConfigSettings = new()
    {
        TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
        TypeNameHandling = TypeNameHandling.Objects,
    };

    public event Action<string>? LanguageChanged;

    public DirectoryInfo ConfigDirectory { get; } = Directory.CreateDirectory(configDirectory);

    public FileInfo ConfigFile { get; } = new(Path.Combine(configDirectory, internalName + ".json"));

    public PluginLoadReason Reason { get; } = reason;

    public UiBuilder UiBuilder { get; } = new();

    IUiBuilder IDalamudPluginInterface.UiBuilder => UiBuilder;

    public string UiLanguage => "en";

    public IPluginConfiguration? GetPluginConfig()
    {
        ConfigFile.Refresh();
        return ConfigFile.Exists
            ? JsonConvert.DeserializeObject<IPluginConfiguration>(File.ReadAllText(ConfigFile.FullName), ConfigSettings)
            : null;
    }

    public void SavePluginConfig(IPluginConfiguration? currentConfig)
    {
        if (currentConfig == null)
            return;
        File.WriteAllText(ConfigFile.FullName, JsonConvert.SerializeObject(currentConfig, Formatting.Indented, ConfigSettings));
    }

    public ICallGateProvider<TRet> GetIpcProvider<TRet>(string name) => new CallGatePubSub<TRet>(name);

    public ICallGateProvider<T1, TRet> GetIpcProvider<T1, TRet>(string name) => new CallGatePubSub<T1, TRet>(name);

    public ICallGateProvider<T1, T2, T3, TRet> GetIpcProvider<T1, T2, T3, TRet>(string name) => new CallGatePubSub<T1, T2, T3, TRet>(name);

    public ICallGateSubscriber<TRet> GetIpcSubscriber<TRet>(string name) => new CallGatePubSub<TRet>(name);

    public ICallGateSubscriber<T1, TRet> GetIpcSubscriber<T1, TRet>(string name) => new CallGatePubSub<T1, TRet>(name);
}
