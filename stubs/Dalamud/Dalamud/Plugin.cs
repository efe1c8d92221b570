// Stand-in for Dalamud (the plug-in host): the plug-in contract (Dalamud.Plugin), the saved
// configuration contract (Dalamud.Configuration) and the service injection attribute (Dalamud.IoC).
using Dalamud.Configuration;
using Dalamud.Interface;
using Dalamud.Plugin.Ipc;

namespace Dalamud.Plugin
{
    /// <summary>A plug-in: the host constructs it and disposes it when unloading.</summary>
    public interface IDalamudPlugin : IDisposable
    {
    }

    /// <summary>Why the host loaded the plug-in.</summary>
    public enum PluginLoadReason
    {
        Reload,
        Boot,
    }

    /// <summary>What the host gives a plug-in about itself and its surroundings.</summary>
    public interface IDalamudPluginInterface
    {
        /// <summary>The plug-in's own folder for its files.</summary>
        DirectoryInfo ConfigDirectory { get; }

        PluginLoadReason Reason { get; }

        IUiBuilder UiBuilder { get; }

        /// <summary>The host's UI language code, e.g. "en".</summary>
        string UiLanguage { get; }

        event Action<string> LanguageChanged;

        IPluginConfiguration? GetPluginConfig();

        void SavePluginConfig(IPluginConfiguration? currentConfig);

        ICallGateProvider<TRet> GetIpcProvider<TRet>(string name);

        ICallGateProvider<T1, TRet> GetIpcProvider<T1, TRet>(string name);

        ICallGateProvider<T1, T2, T3, TRet> GetIpcProvider<T1, T2, T3, TRet>(string name);

        ICallGateSubscriber<TRet> GetIpcSubscriber<TRet>(string name);

        ICallGateSubscriber<T1, TRet> GetIpcSubscriber<T1, TRet>(string name);
    }
}

namespace Dalamud.Configuration
{
    /// <summary>A plug-in's saved configuration.</summary>
    public interface IPluginConfiguration
    {
    }
}

namespace Dalamud.IoC
{
    /// <summary>Marks a property the host fills with one of its services.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    public class PluginServiceAttribute : Attribute
    {
    }
}
