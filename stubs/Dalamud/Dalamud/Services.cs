// Stand-in for Dalamud (the plug-in host): the service interfaces of Dalamud.Plugin.Services that
// the host injects into a plug-in. The stand-in host program (stubs/Host) implements them.
using System.Reflection;
using Dalamud.Game.Addon.Lifecycle;
using Dalamud.Game.Addon.Lifecycle.AddonArgTypes;
using Dalamud.Game.Chat;
using Dalamud.Game.ClientState.Conditions;
using Dalamud.Game.ClientState.Keys;
using Dalamud.Game.Command;
using Dalamud.Game.Config;
using Dalamud.Game.Text;
using Dalamud.Game.Text.SeStringHandling;
using Dalamud.Interface.ImGuiNotification;
using Dalamud.Interface.Textures;
using Dalamud.Plugin.SelfTest;
using Lumina.Excel;
using Lumina.Excel.Sheets;

namespace Dalamud.Plugin.Services;

/// <summary>The host's log, one per plug-in.</summary>
public interface IPluginLog
{
    void Fatal(string messageTemplate, params object[] values);
    void Fatal(Exception? exception, string messageTemplate, params object[] values);
    void Error(string messageTemplate, params object[] values);
    void Error(Exception? exception, string messageTemplate, params object[] values);
    void Warning(string messageTemplate, params object[] values);
    void Warning(Exception? exception, string messageTemplate, params object[] values);
    void Information(string messageTemplate, params object[] values);
    void Information(Exception? exception, string messageTemplate, params object[] values);
    void Info(string messageTemplate, params object[] values);
    void Info(Exception? exception, string messageTemplate, params object[] values);
    void Debug(string messageTemplate, params object[] values);
    void Debug(Exception? exception, string messageTemplate, params object[] values);
    void Verbose(string messageTemplate, params object[] values);
    void Verbose(Exception? exception, string messageTemplate, params object[] values);
}

/// <summary>The game's chat: every line the game adds to its log.</summary>
public interface IChatGui
{
    delegate void OnMessageDelegate(XivChatType type, int timestamp, ref SeString sender, ref SeString message, ref bool isHandled);

    delegate void OnLogMessageDelegate(ILogMessage message);

    /// <summary>Raised for every chat line before the game shows it.</summary>
    event OnMessageDelegate ChatMessage;

    /// <summary>Raised for every line the game writes from its LogMessage sheet.</summary>
    event OnLogMessageDelegate LogMessage;
}

/// <summary>The state of the game client.</summary>
public interface IClientState
{
    bool IsLoggedIn { get; }
}

/// <summary>The local player's own state.</summary>
public interface IPlayerState
{
    RowRef<World> HomeWorld { get; }
}

/// <summary>The host's slash commands.</summary>
public interface ICommandManager
{
    IReadOnlyDictionary<string, IReadOnlyCommandInfo> Commands { get; }
}

/// <summary>The game's condition flags.</summary>
public interface ICondition
{
    bool this[ConditionFlag flag] { get; }
    bool Any(params ConditionFlag[] flags);
}

/// <summary>The game data.</summary>
public interface IDataManager
{
    ExcelSheet<T> GetExcelSheet<T>(string? name = null) where T : struct, IExcelRow<T>;
}

/// <summary>The game's main loop, and running work on its thread.</summary>
public interface IFramework
{
    delegate void OnUpdateDelegate(IFramework framework);

    event OnUpdateDelegate Update;

    /// <summary>Runs the action on the framework thread: at once when already on it.</summary>
    Task RunOnFrameworkThread(Action action);
    Task<T> RunOnFrameworkThread<T>(Func<T> func);

    /// <summary>Runs the action on the framework thread in the next tick.</summary>
    Task Run(Action action, CancellationToken cancellationToken = default);

    /// <summary>Runs the action on the framework thread after a delay (in time and in ticks).</summary>
    Task RunOnTick(Action action, TimeSpan delay = default, int delayTicks = default, CancellationToken cancellationToken = default);
}

/// <summary>The game's own UI.</summary>
public interface IGameGui
{
    /// <summary>The item the game shows a tooltip for.</summary>
    ulong HoveredItem { get; set; }
    bool OpenMapWithMapLink(Dalamud.Game.Text.SeStringHandling.Payloads.MapLinkPayload mapLink);

    /// <summary>The game's UI window (an AtkUnitBase) of that name, or zero when it has none.</summary>
    nint GetAddonByName(string name, int index = 1);
}

/// <summary>The game's keyboard state.</summary>
public interface IKeyState
{
    bool this[VirtualKey vkCode] { get; }
    IEnumerable<VirtualKey> GetValidVirtualKeys();
}

/// <summary>The objects around the player.</summary>
public interface IObjectTable
{
}

/// <summary>The player's party.</summary>
public interface IPartyList
{
}

/// <summary>The player's targets.</summary>
public interface ITargetManager
{
}

/// <summary>Textures from the game and from resources.</summary>
public interface ITextureProvider
{
    ISharedImmediateTexture GetFromManifestResource(Assembly assembly, string name);
}

/// <summary>Hooks into game functions.</summary>
public interface IGameInteropProvider
{
}

/// <summary>The game's settings.</summary>
public interface IGameConfig
{
    bool TryGet(UiConfigOption option, out uint value);
}

/// <summary>The host's toast notifications.</summary>
public interface INotificationManager
{
    IActiveNotification AddNotification(Notification notification);
}

/// <summary>Events of the game's UI windows (addons).</summary>
public interface IAddonLifecycle
{
    delegate void AddonEventDelegate(AddonEvent type, AddonArgs args);

    void RegisterListener(AddonEvent eventType, string addonName, AddonEventDelegate handler);
    void UnregisterListener(params AddonEventDelegate[] handlers);
}

/// <summary>Evaluates game strings with their macros.</summary>
public interface ISeStringEvaluator
{
}

/// <summary>The host's self-test: plug-ins register their steps, the host runs them.</summary>
public interface ISelfTestRegistry
{
    void RegisterTestSteps(IEnumerable<ISelfTestStep> steps);
}
