/*
 * The entry point the host creates. The host fills the [PluginService] statics, then calls the
 * constructor, which loads the saved configuration, builds the service host, takes the windows and
 * services the rest of the plug-in reaches through this class, and starts the host before the
 * first frame. Each frame draws the window system and the file dialog and records how long that
 * took. Dispose stops and disposes the host once. A config saved with an older schema is brought
 * up to date, and saved, as it loads.
 */
using System.Diagnostics;
using System.Globalization;
using Dalamud.Interface.ImGuiFileDialog;
using Dalamud.Interface.Windowing;
using Dalamud.IoC;
using Dalamud.Plugin;
using Dalamud.Plugin.SelfTest;
using Dalamud.Plugin.Services;
using IxroTra.Code;
using IxroTra.GameFunctions.Types;
using IxroTra.Privacy;
using IxroTra.Resources;
using IxroTra.SelfTests;
using IxroTra.Services;
using IxroTra.Themes;
using IxroTra.Ui;
using IxroTra.Ui.Components;
using IxroTra.Ui.Components.Settings.Tabs;
using IxroTra.Ui.StyleEngine;
using IxroTra.Ui.Windows;
using IxroTra.Util;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace IxroTra;

public sealed class Plugin : IDalamudPlugin
{
    [PluginService] internal static IDalamudPluginInterface Interface { get; private set; } = null!;
    [PluginService] internal static IPluginLog Log { get; private set; } = null!;
    [PluginService] internal static IChatGui ChatGui { get; private set; } = null!;
    [PluginService] internal static IClientState ClientState { get; private set; } = null!;
    [PluginService] internal static ICommandManager CommandManager { get; private set; } = null!;
    [PluginService] internal static ICondition Condition { get; private set; } = null!;
    [PluginService] internal static IDataManager DataManager { get; private set; } = null!;
    [PluginService] internal static IFramework Framework { get; private set; } = null!;
    [PluginService] internal static IGameGui GameGui { get; private set; } = null!;
    [PluginService] internal static IKeyState KeyState { get; private set; } = null!;
    [PluginService] internal static IObjectTable ObjectTable { get; private set; } = null!;
    [PluginService] internal static IPartyList PartyList { get; private set; } = null!;
    [PluginService] internal static ITargetManager TargetManager { get; private set; } = null!;
    [PluginService] internal static ITextureProvider TextureProvider { get; private set; } = null!;
    [PluginService] internal static IGameInteropProvider GameInteropProvider { get; private set; } = null!;
    [PluginService] internal static IGameConfig GameConfig { get; private set; } = null!;
    [PluginService] internal static INotificationManager Notification { get; private set; } = null!;
    [PluginService] internal static IAddonLifecycle AddonLifecycle { get; private set; } = null!;
    [PluginService] internal static IPlayerState PlayerState { get; private set; } = null!;
    [PluginService] internal static ISeStringEvaluator Evaluator { get; private set; } = null!;
    [PluginService] internal static ISelfTestRegistry SelfTestRegistry { get; private set; } = null!;

    internal static Plugin Instance { get; private set; } = null!;
    internal static Configuration Config { get; private set; } = null!;
    internal static FileDialogManager FileDialogManager { get; private set; } = null!;
    internal static InputPreview InputPreview { get; private set; } = null!;

    internal WindowSystem WindowSystem { get; } = new("IxroTra");
    internal IHost Host { get; }
    private readonly PluginLifecycle _lifecycle;
    /// <summary>Whether the last frame hid the game's own chat log.</summary>
    private bool _hidingGameChat;

    internal MainWindow MainWindow { get; }
    internal SettingsWindow SettingsWindow { get; }
    internal DbViewer DbViewer { get; }
    internal CommandHelpWindow CommandHelpWindow { get; }
    internal SeStringDebugger SeStringDebugger { get; }
    internal InputBarLabWindow InputBarLab { get; }
    internal DebuggerWindow DebuggerWindow { get; }
    internal FirstRunWizard FirstRunWizard { get; }
    internal ChannelPopoutPool ChannelPopoutPool { get; }
    internal DataPrivacyTab DataPrivacyTab { get; }

    internal ThemeRegistry ThemeRegistry { get; }
    internal FontManager FontManager { get; }
    internal MessageManager MessageManager { get; }
    internal AutoTellTabsService? AutoTellTabsService { get; }
    internal ChunkRenderer ChunkRenderer { get; }
    internal PayloadHandler PayloadHandler { get; }
    internal Lender<PayloadHandler> PayloadHandlerLender { get; }
    internal InputBar InputBar { get; }
    internal GameFunctions.GameFunctions Functions { get; }

    /// <summary>One database operation at a time, and the revision that marks previews stale.</summary>
    internal DbOperationGate DbOperations { get; } = new();

    /// <summary>Held while Config.Tabs is read or changed off the list's owner.</summary>
    internal object TabsListLock { get; } = new();

    /// <summary>Held while the config's channel maps (colours, privacy, retention) change.</summary>
    internal object ConfigMapsLock { get; } = new();

    internal bool ChatActivationRequested { get; set; }
    internal bool IsDisposing { get; private set; }

    /// <summary>How long the last frame's draw took, in milliseconds.</summary>
    internal double LastDrawMs { get; private set; }

    /// <summary>The main window's active tab; before it has one, the first tab, or an empty tab
    /// when there are none.</summary>
    internal Tab CurrentTab => MainWindow.ActiveTab ?? Config.Tabs.FirstOrDefault() ?? new Tab();

    internal bool RetentionSweepRunning => MessageManager.RetentionSweepRunning;

    public Plugin(IDalamudPluginInterface pluginInterface)
    {
        Instance = this;
        Interface = pluginInterface;

        Config = Interface.GetPluginConfig() as Configuration ?? new Configuration();
        var migrating = Config.Version < 28;
        if (migrating)
            MigrateConfig(Config);
        // Unpinned temp tabs last one session, and every tab starts inline.
        Config.Tabs.RemoveAll(TabLifecycleHelpers.ShouldStripOnLoad);
        TabLifecycleHelpers.ResetPopOutOnLoad(Config.Tabs);
        if (Config.Tabs.Count == 0)
            Config.Tabs.Add(DefaultTab());
        if (migrating)
            SaveConfig();

        LanguageChanged(Interface.UiLanguage);

        Host = PluginHostFactory.Build(this, new PluginHostDependencies(
            Interface, Log, ChatGui, ClientState, CommandManager, Condition, DataManager, Framework,
            GameGui, KeyState, ObjectTable, PartyList, TargetManager, TextureProvider,
            GameInteropProvider, GameConfig, Notification, AddonLifecycle, PlayerState, Evaluator,
            SelfTestRegistry));

        var services = Host.Services;
        FileDialogManager = services.GetRequiredService<FileDialogManager>();
        InputPreview = services.GetRequiredService<InputPreview>();
        MainWindow = services.GetRequiredService<MainWindow>();
        SettingsWindow = services.GetRequiredService<SettingsWindow>();
        DbViewer = services.GetRequiredService<DbViewer>();
        CommandHelpWindow = services.GetRequiredService<CommandHelpWindow>();
        SeStringDebugger = services.GetRequiredService<SeStringDebugger>();
        InputBarLab = services.GetRequiredService<InputBarLabWindow>();
        DebuggerWindow = services.GetRequiredService<DebuggerWindow>();
        FirstRunWizard = services.GetRequiredService<FirstRunWizard>();
        ChannelPopoutPool = services.GetRequiredService<ChannelPopoutPool>();
        DataPrivacyTab = services.GetRequiredService<DataPrivacyTab>();
        ThemeRegistry = services.GetRequiredService<ThemeRegistry>();
        FontManager = services.GetRequiredService<FontManager>();
        MessageManager = services.GetRequiredService<MessageManager>();
        AutoTellTabsService = services.GetRequiredService<AutoTellTabsService>();
        ChunkRenderer = services.GetRequiredService<ChunkRenderer>();
        PayloadHandler = services.GetRequiredService<PayloadHandler>();
        PayloadHandlerLender = services.GetRequiredService<Lender<PayloadHandler>>();
        InputBar = services.GetRequiredService<InputBar>();
        Functions = services.GetRequiredService<GameFunctions.GameFunctions>();

        _lifecycle = services.GetRequiredService<PluginLifecycle>();
        _lifecycle.Host = Host;
        // Called on this thread: framework work it waits for runs inline when this is the
        // framework thread, and on the framework's own tick otherwise.
        _lifecycle.LoadAsync(CancellationToken.None).GetAwaiter().GetResult();

        FirstRunWizard.IsOpen = !Config.FirstRunCompleted;

        Interface.UiBuilder.Draw += Draw;
        Interface.UiBuilder.OpenMainUi += OnOpenMainUi;
        Interface.UiBuilder.OpenConfigUi += OnOpenConfigUi;
        Interface.LanguageChanged += LanguageChanged;

        SelfTestRegistry.RegisterTestSteps(SelfTestSteps());
    }

    /// <summary>The tab a config with no tabs starts with: every chat channel, from every source.</summary>
    private static Tab DefaultTab() => TabsUtil.Preset(Language.Tabs_Presets_General, ChatTypeExt.SortOrder[0].Types);

    /// <summary>
    /// Brings a config saved with an older schema up to 28, in order: below 24 a privacy filter that
    /// would store nothing is turned off; below 26 the tabs bound to a tell are marked as named after
    /// the partner; below 27 the tab list is emptied, to be seeded again as a new config's is.
    /// </summary>
    private static void MigrateConfig(Configuration config)
    {
        if (config.Version < 24 && StorageRule.ShouldDisableFilterOnV24(
                config.PrivacyFilterEnabled, config.PrivacyPersistUnknownChannels, config.PrivacyPersistChannels.Count))
            config.PrivacyFilterEnabled = false;
        if (config.Version < 26)
            foreach (var tab in config.Tabs.Where(t => t.IsTempTab || (t.TellTarget?.IsSet() ?? false)))
                tab.NameCameFromPartner = true;
        if (config.Version < 27)
            config.Tabs.Clear();
        config.Version = 28;
    }

    private ISelfTestStep[] SelfTestSteps() =>
    [
        new ConfigMigrationV27Step(this),
        new SettingsWindowOpenStep(this),
        new OnOpenMainUiRoutesMainWindowStep(this),
        new MainWindowFlagsStep(this),
        new MainWindowFocusOpacityStep(this),
        new CurrentTabCouplingStep(this),
        new CurrentTabGuidedStep(this),
        new TellResetOnActivateStep(),
        new TellRoutingBuildStep(this),
        new TopTabUnderlineStep(this),
        new ScrollSnapDecisionStep(this),
        new CardClipPlanStep(this),
        new ChannelPopoutBindStep(this),
        new ChunkRendererCtorSmokeStep(this),
        new SenderNameReformatStep(this),
        new PayloadHandlerCtorSmokeStep(this),
        new NotificationSoundSelectStep(),
        new DbGateWiringStep(this),
        new AboutIntegrationsStatusStep(this),
        new QuickPickerSelfTestStep(this),
        new ThemePickerCategoryStep(this),
        new ColorEditorBufferStep(this),
        new ThemeCrossfadeSelfTestStep(this),
        new HoverStateFootprintStep(),
        new PerformanceBaselineStep(this),
    ];

    public void Dispose()
    {
        IsDisposing = true;
        Interface.UiBuilder.Draw -= Draw;
        Interface.UiBuilder.OpenMainUi -= OnOpenMainUi;
        Interface.UiBuilder.OpenConfigUi -= OnOpenConfigUi;
        Interface.LanguageChanged -= LanguageChanged;
        Framework.RunOnFrameworkThread(() => Functions.Chat.SetGameChatVisible(true));

        _lifecycle.DisposeAsync().AsTask().GetAwaiter().GetResult();
    }

    private void Draw()
    {
        var stopwatch = Stopwatch.StartNew();
        HoverState.BeginFrame();
        Interface.UiBuilder.DisableUserUiHide = !Config.HideWhenUiHidden;
        // The game's chat is shown again once when the setting is turned off, and left to the game after.
        if (Config.HideChat || _hidingGameChat)
            Functions.Chat.SetGameChatVisible(!Config.HideChat);
        _hidingGameChat = Config.HideChat;
        if (Functions.PollTabKeybinds() is var rotate and not RotateMode.None)
            MainWindow.ChangeTabDelta(rotate == RotateMode.Forward ? 1 : -1);
        using (GlobalStyleScope.Push(ThemeRegistry.Active, ThemeRegistry, Config.WindowOpacity))
            WindowSystem.Draw();
        FileDialogManager.Draw();
        LastDrawMs = stopwatch.Elapsed.TotalMilliseconds;
    }

    internal void OnOpenMainUi() => MainWindow.Toggle();

    private void OnOpenConfigUi() => SettingsWindow.Toggle();

    /// <summary>Saves the config without the tabs that last one session; the live list keeps them.</summary>
    internal void SaveConfig()
    {
        lock (TabsListLock)
            Interface.SavePluginConfig(Config.WithTabs(Config.Tabs.Where(t => !TabLifecycleHelpers.ShouldStripOnSave(t)).ToList()));
    }

    internal bool StartRetentionSweep(bool manual) => MessageManager.StartRetentionSweep(manual);

    /// <summary>
    /// Points both string tables at the picked language, or at the host's language
    /// (<paramref name="langCode"/>) when none is picked.
    /// </summary>
    internal void LanguageChanged(string langCode)
    {
        var culture = new CultureInfo(Config.LanguageOverride == LanguageOverride.None
            ? langCode
            : Config.LanguageOverride.Code());
        Language.Culture = culture;
        TelrotroStrings.Culture = culture;
    }
}
