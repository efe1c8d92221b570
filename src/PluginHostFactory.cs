/*
 * Builds the generic host that owns the plugin's services. `Build` sets the content root and
 * logging, turns on provider validation, then hands the service collection to `ConfigureServices`.
 * Host-supplied services and the plugin's own objects go in as ready-made instances; everything
 * else is a factory lambda that resolves its dependencies the first time it is requested. UI parts
 * share singletons, while each channel popout gets its own message list and input bar. Hosted
 * services registered at the end do the startup wiring once the caller starts the returned host.
 */
using System;
using System.IO;
using Dalamud.Interface.ImGuiFileDialog;
using Dalamud.Plugin;
using Dalamud.Plugin.Services;
using IxroTra.GameFunctions;
using IxroTra.Infrastructure.Hosting;
using IxroTra.Infrastructure.Logging;
using IxroTra.Integrations;
using IxroTra.Ipc;
using IxroTra.Services;
using IxroTra.Themes;
using IxroTra.Ui;
using IxroTra.Ui.Components;
using IxroTra.Ui.Components.Settings;
using IxroTra.Ui.Components.Settings.Tabs;
using IxroTra.Ui.StyleEngine;
using IxroTra.Ui.Windows;
using IxroTra.Util;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace IxroTra;

/// <summary>
/// Builds the Microsoft.Extensions.Hosting container that owns the plugin's services.
/// The plugin instance and its WindowSystem are registered by reference.
/// </summary>
internal static class PluginHostFactory
{
    /// <summary>
    /// Returns a built but not started host, so none of the hosted services registered below run
    /// until the caller starts it.
    /// </summary>
    public static IHost Build(Plugin plugin, PluginHostDependencies dependencies)
    {
        // The content root is the plugin's config directory, the same base that the theme folder
        // path further down is built from.
        return new HostBuilder()
            .UseContentRoot(dependencies.PluginInterface.ConfigDirectory.FullName)
            .ConfigureLogging(logging =>
            {
                // Removing the default providers means log output goes only to the provider added
                // on the next line.
                logging.ClearProviders();
                // Adds the logging provider built from the plugin's `IPluginLog`, so every
                // `ILogger<T>` resolved below writes through it.
                logging.AddDalamudLogging(dependencies.PluginLog);
                // Trace is the lowest level, so no message is dropped at this stage whatever level
                // it is logged at.
                logging.SetMinimumLevel(LogLevel.Trace);
            })
            .UseDefaultServiceProvider(o =>
            {
                // Most registrations are factory lambdas, and their inner `GetRequiredService`
                // calls only run when the service is first resolved. A missing dependency inside a
                // lambda therefore shows up at that resolution, not at `Build`.
                o.ValidateOnBuild = true;
                // Scope validation makes the provider reject scoped services resolved from the
                // root provider. No scoped registrations are made below.
                o.ValidateScopes = true;
            })
            .ConfigureServices(services => ConfigureServices(services, plugin, dependencies))
            .Build();
    }

    /// <summary>
    /// Registration order does not decide construction order: every factory resolves its
    /// dependencies lazily. A service may therefore be registered after the services that depend on
    /// it, as with `ChannelPopoutPool`, `ChunkRenderer` and `MessageManager`.
    /// </summary>
    private static void ConfigureServices(IServiceCollection services, Plugin plugin, PluginHostDependencies dependencies)
    {
        // Host-provided singletons: bind the existing instances the plugin already carries.
        services.AddSingleton(dependencies);
        // `AddSingleton(instance)` registers under the property's declared type. Consumers must
        // request that type, such as `IDalamudPluginInterface`, `IPluginLog` or `IFramework`. The
        // container did not create these instances, so it does not dispose them when the host is
        // disposed.
        services.AddSingleton(dependencies.PluginInterface);
        services.AddSingleton(dependencies.PluginLog);
        services.AddSingleton(dependencies.ChatGui);
        services.AddSingleton(dependencies.ClientState);
        services.AddSingleton(dependencies.CommandManager);
        services.AddSingleton(dependencies.Condition);
        services.AddSingleton(dependencies.DataManager);
        services.AddSingleton(dependencies.Framework);
        services.AddSingleton(dependencies.GameGui);
        services.AddSingleton(dependencies.KeyState);
        services.AddSingleton(dependencies.ObjectTable);
        services.AddSingleton(dependencies.PartyList);
        services.AddSingleton(dependencies.TargetManager);
        services.AddSingleton(dependencies.TextureProvider);
        services.AddSingleton(dependencies.GameInteropProvider);
        services.AddSingleton(dependencies.GameConfig);
        services.AddSingleton(dependencies.Notification);
        services.AddSingleton(dependencies.AddonLifecycle);
        services.AddSingleton(dependencies.PlayerState);
        services.AddSingleton(dependencies.Evaluator);
        services.AddSingleton(dependencies.SelfTestRegistry);

        // Register the Plugin and WindowSystem by reference so services that
        // capture them via DI see the same instance.
        services.AddSingleton(plugin);
        // The instance is captured when registration runs. `WindowSystem` must already be non-null
        // when `Build` is called, because a null instance makes `AddSingleton` throw.
        services.AddSingleton(plugin.WindowSystem);

        // Lifecycle gate, one per plugin lifetime.
        services.AddSingleton<PluginLifecycle>();

        // Platform / utility shims.
        services.AddSingleton<IPlatformUtil>(_ => new DalamudPlatformUtil());
        // The proxy wraps the same `IPluginLog` instance registered above from the dependencies.
        services.AddSingleton<IPluginLogProxy>(sp =>
            new DalamudPluginLogProxy(sp.GetRequiredService<IPluginLog>()));
        // A single file dialog manager is shared by every consumer that resolves it.
        services.AddSingleton(_ => new FileDialogManager());

        // Services registered as factories.
        services.AddSingleton(sp => new Commands(sp.GetRequiredService<ILogger<Commands>>()));
        services.AddSingleton(sp => new FontManager(sp.GetRequiredService<IDalamudPluginInterface>()));
        services.AddSingleton(sp => new IpcManager(sp.GetRequiredService<ILogger<IpcManager>>()));
        services.AddSingleton(sp => new IxroTra.Ipc.ExtraChat(sp.GetRequiredService<ILogger<IxroTra.Ipc.ExtraChat>>()));
        // Themes live in a `themes` subfolder of the plugin's config directory, combined with
        // `Path.Combine`.
        services.AddSingleton(sp => new ThemeRegistry(
            Path.Combine(sp.GetRequiredService<IDalamudPluginInterface>().ConfigDirectory.FullName, "themes"),
            sp.GetRequiredService<ILogger<ThemeRegistry>>()));
        services.AddSingleton(_ => new TokenResolver());
        services.AddSingleton(sp => new SectionRenderer(
            sp.GetRequiredService<ThemeRegistry>(),
            sp.GetRequiredService<TokenResolver>()));
        // Transient: each consumer gets a fresh instance, no shared state.
        services.AddTransient(sp => new SurfaceBackdrop(
            sp.GetRequiredService<ThemeRegistry>(),
            sp.GetRequiredService<TokenResolver>(),
            moteCount: 70));
        // `PushStack` shares the one `TokenResolver` singleton with the theme and settings
        // components.
        services.AddSingleton(sp => new PushStack(sp.GetRequiredService<TokenResolver>()));
        // Receives the logger factory as well as its own logger, so it can create further typed
        // loggers itself.
        services.AddSingleton(sp => new GameFunctions.GameFunctions(
            sp.GetRequiredService<Plugin>(),
            sp.GetRequiredService<ILogger<GameFunctions.GameFunctions>>(),
            sp.GetRequiredService<ILoggerFactory>()));
        // Gets the main window's singleton `InputBar`, not any popout's own input bar.
        services.AddSingleton(sp => new TypingIpc(
            sp.GetRequiredService<Plugin>(),
            sp.GetRequiredService<InputBar>(),
            sp.GetRequiredService<ILogger<TypingIpc>>()));
        services.AddSingleton(sp => new HonorificService(
            sp.GetRequiredService<IDalamudPluginInterface>(),
            sp.GetRequiredService<ILogger<HonorificService>>(),
            sp.GetRequiredService<IFramework>()));
        // Resolving the router also resolves `MessageManager`, and through it `CustomAudioPlayer`,
        // all as shared singletons.
        services.AddSingleton(sp => new TellRouterService(
            sp.GetRequiredService<MessageManager>(),
            sp.GetRequiredService<ILogger<TellRouterService>>()));

        // UI components.
        services.AddSingleton(sp => new HonorificHeader(
            sp.GetRequiredService<HonorificService>(),
            sp.GetRequiredService<FontManager>(),
            sp.GetRequiredService<ThemeRegistry>(),
            sp.GetRequiredService<TokenResolver>()));
        services.AddSingleton(sp => new Sidebar(
            sp.GetRequiredService<ThemeRegistry>(),
            sp.GetRequiredService<TokenResolver>(),
            sp.GetRequiredService<FontManager>(),
            sp.GetRequiredService<ILogger<Sidebar>>(),
            sp.GetRequiredService<ChannelPopoutPool>()));
        services.AddSingleton(sp => new MessageList(
            sp.GetRequiredService<FontManager>(),
            sp.GetRequiredService<ChunkRenderer>()));
        services.AddSingleton(_ => new SymbolPicker());
        services.AddSingleton(sp => new ThemeQuickPicker(
            sp.GetRequiredService<ThemeRegistry>(),
            sp.GetRequiredService<Plugin>()));
        // This is the main window's input bar. The settings toggle and hide callbacks resolve
        // `Plugin` when invoked, so they read `SettingsWindow` and `MainWindow` at call time
        // rather than when the bar is built. Constructing it does resolve `CommandHelpWindow` and
        // `ThemeQuickPicker` immediately.
        services.AddSingleton(sp => new InputBar(
            sp.GetRequiredService<SymbolPicker>(),
            sp.GetRequiredService<FontManager>(),
            sp.GetRequiredService<ThemeRegistry>(),
            sp.GetRequiredService<TokenResolver>(),
            sp.GetRequiredService<ILogger<InputBar>>(),
            onOpenSettings: () => sp.GetRequiredService<Plugin>().SettingsWindow.Toggle(),
            commandHelpWindow: sp.GetRequiredService<CommandHelpWindow>(),
            themeQuickPicker: sp.GetRequiredService<ThemeQuickPicker>(),
            onHideWindow: () => sp.GetRequiredService<Plugin>().MainWindow.UserHide()));

        // Settings window sub-components.
        services.AddSingleton(sp => new TabSidebar(
            sp.GetRequiredService<FontManager>(),
            sp.GetRequiredService<ThemeRegistry>(),
            sp.GetRequiredService<TokenResolver>()));
        // `SurfaceBackdrop` is transient, so this content area gets its own backdrop, separate
        // from the ones given to `MainWindow`, each popout and `FirstRunWizard`.
        services.AddSingleton(sp => new ContentArea(
            sp.GetRequiredService<SurfaceBackdrop>()));
        services.AddSingleton(sp => new ThemePicker(
            sp.GetRequiredService<ThemeRegistry>(),
            sp.GetRequiredService<Plugin>(),
            sp.GetRequiredService<SectionRenderer>()));
        services.AddSingleton(sp => new ColorPicker(
            sp.GetRequiredService<ThemeRegistry>(),
            sp.GetRequiredService<SectionRenderer>()));
        services.AddSingleton(sp => new LivePreviewPanel(
            sp.GetRequiredService<ThemeRegistry>(),
            sp.GetRequiredService<TokenResolver>(),
            sp.GetRequiredService<FontManager>()));
        services.AddSingleton(sp => new ThemeImportExportRow(
            sp.GetRequiredService<ThemeRegistry>(),
            sp.GetRequiredService<ILogger<ThemeImportExportRow>>()));
        services.AddSingleton(sp => new FontsSection(
            sp.GetRequiredService<Plugin>(),
            sp.GetRequiredService<FontManager>(),
            sp.GetRequiredService<SectionRenderer>()));
        services.AddSingleton(sp => new ChatColourPicker(
            sp.GetRequiredService<Plugin>(),
            sp.GetRequiredService<ThemeRegistry>(),
            sp.GetRequiredService<SectionRenderer>()));
        // Takes the same singleton sub-components that `SettingsWindow` also receives directly, so
        // both refer to one `ThemePicker`, `ColorPicker` and `LivePreviewPanel`.
        services.AddSingleton(sp => new AppearanceTab(
            sp.GetRequiredService<ThemePicker>(),
            sp.GetRequiredService<ColorPicker>(),
            sp.GetRequiredService<LivePreviewPanel>(),
            sp.GetRequiredService<ThemeImportExportRow>(),
            sp.GetRequiredService<FontsSection>(),
            sp.GetRequiredService<ChatColourPicker>()));

        // Remaining settings tabs.
        services.AddSingleton(sp => new GeneralTab(
            sp.GetRequiredService<Plugin>(),
            sp.GetRequiredService<FontManager>(),
            sp.GetRequiredService<TokenResolver>()));
        services.AddSingleton(sp => new ChatTab(
            sp.GetRequiredService<Plugin>(),
            sp.GetRequiredService<TokenResolver>()));
        services.AddSingleton(sp => new WindowTab(
            sp.GetRequiredService<Plugin>(),
            sp.GetRequiredService<TokenResolver>()));
        services.AddSingleton(sp => new ChannelsTab(
            sp.GetRequiredService<Plugin>(),
            sp.GetRequiredService<TokenResolver>()));
        services.AddSingleton(sp => new DataPrivacyTab(
            sp.GetRequiredService<Plugin>(),
            sp.GetRequiredService<TokenResolver>(),
            sp.GetRequiredService<ILogger<DataPrivacyTab>>()));
        services.AddSingleton(sp => new AboutTab(
            sp.GetRequiredService<FontManager>(),
            sp.GetRequiredService<Plugin>(),
            sp.GetRequiredService<HonorificService>(),
            sp.GetRequiredService<ThemeRegistry>(),
            sp.GetRequiredService<IPlatformUtil>()));

        services.AddSingleton(sp => new StatusBar(
            sp.GetRequiredService<ThemeRegistry>(),
            sp.GetRequiredService<FontManager>()));
        services.AddSingleton(sp => new TopTabBar(
            sp.GetRequiredService<ChannelPopoutPool>(),
            sp.GetRequiredService<ThemeRegistry>(),
            sp.GetRequiredService<TokenResolver>()));

        // `MainWindow` receives the singleton `MessageList` and `InputBar`, the same objects given
        // to `TypingIpc`, `PayloadHandler`, `InputPreview` and the payload init service. It also
        // receives the lender rather than a `PayloadHandler` directly.
        services.AddSingleton(sp => new MainWindow(
            sp.GetRequiredService<HonorificHeader>(),
            sp.GetRequiredService<Sidebar>(),
            sp.GetRequiredService<TopTabBar>(),
            sp.GetRequiredService<MessageList>(),
            sp.GetRequiredService<InputBar>(),
            sp.GetRequiredService<StatusBar>(),
            sp.GetRequiredService<Lender<PayloadHandler>>(),
            sp.GetRequiredService<ChannelPopoutPool>(),
            sp.GetRequiredService<SurfaceBackdrop>()));

        // Only the logger is injected. The hosted service registered for it near the end does its
        // startup work once the host starts.
        services.AddSingleton(sp => new FailedTellNotifier(
            sp.GetRequiredService<ILogger<FailedTellNotifier>>()));
        services.AddSingleton(sp => new CustomAudioPlayer(
            sp.GetRequiredService<ILogger<CustomAudioPlayer>>()));
        services.AddSingleton(sp => new MessageManager(
            sp.GetRequiredService<Plugin>(),
            sp.GetRequiredService<ILogger<MessageManager>>(),
            sp.GetRequiredService<CustomAudioPlayer>()));
        services.AddSingleton(sp =>
        {
            // `MessageManager` is resolved once so that both the manager and its `Store` come from
            // the same singleton.
            var messageManager = sp.GetRequiredService<MessageManager>();
            return new AutoTellTabsService(
                sp.GetRequiredService<Plugin>(),
                messageManager,
                messageManager.Store,
                sp.GetRequiredService<ILogger<AutoTellTabsService>>());
        });
        // One shared renderer, used by `MessageList`, `InputPreview`, `CommandHelpWindow` and each
        // popout's own message list.
        services.AddSingleton(sp => new ChunkRenderer(
            sp.GetRequiredService<ThemeRegistry>(),
            sp.GetRequiredService<FontManager>(),
            sp.GetRequiredService<ILogger<ChunkRenderer>>(),
            sp.GetRequiredService<GameFunctions.GameFunctions>()));
        // One shared PayloadHandler, plus a lender that builds further instances
        // from the same factory.
        services.AddSingleton(sp => MakePayloadHandler(sp));
        // The lender holds a delegate to `MakePayloadHandler`. Each instance it builds is new but
        // wired to the same singleton dependencies as the shared handler registered above.
        services.AddSingleton(sp => new Lender<PayloadHandler>(() => MakePayloadHandler(sp)));

        // Channel popout pool: a factory for individual popouts plus a singleton pool. Each
        // popout holds its OWN MessageList / InputBar instance.
        services.AddSingleton<Func<int, ChannelPopoutWindow>>(sp => slot => new ChannelPopoutWindow(
            slot,
            new MessageList(
                sp.GetRequiredService<FontManager>(),
                sp.GetRequiredService<ChunkRenderer>()),
            new InputBar(
                sp.GetRequiredService<SymbolPicker>(),
                sp.GetRequiredService<FontManager>(),
                sp.GetRequiredService<ThemeRegistry>(),
                sp.GetRequiredService<TokenResolver>(),
                sp.GetRequiredService<ILogger<InputBar>>(),
                onOpenSettings: () => sp.GetRequiredService<Plugin>().SettingsWindow.Toggle(),
                commandHelpWindow: sp.GetRequiredService<CommandHelpWindow>()),
            sp.GetRequiredService<ILogger<ChannelPopoutWindow>>(),
            sp.GetRequiredService<FontManager>(),
            sp.GetRequiredService<SurfaceBackdrop>(),
            sp.GetRequiredService<ThemeRegistry>(),
            sp.GetRequiredService<TokenResolver>()));
        // The pool receives the factory delegate above, so popouts are only constructed when the
        // pool calls it with a slot.
        services.AddSingleton(sp => new ChannelPopoutPool(
            sp.GetRequiredService<Func<int, ChannelPopoutWindow>>(),
            sp.GetRequiredService<ILogger<ChannelPopoutPool>>()));

        // Remaining windows.
        services.AddSingleton(sp => new SettingsWindow(
            sp.GetRequiredService<Plugin>(),
            sp.GetRequiredService<TabSidebar>(),
            sp.GetRequiredService<ContentArea>(),
            sp.GetRequiredService<ThemePicker>(),
            sp.GetRequiredService<ColorPicker>(),
            sp.GetRequiredService<LivePreviewPanel>(),
            sp.GetRequiredService<AppearanceTab>(),
            sp.GetRequiredService<GeneralTab>(),
            sp.GetRequiredService<ChatTab>(),
            sp.GetRequiredService<WindowTab>(),
            sp.GetRequiredService<ChannelsTab>(),
            sp.GetRequiredService<DataPrivacyTab>(),
            sp.GetRequiredService<AboutTab>(),
            sp.GetRequiredService<ILoggerFactory>()));
        services.AddSingleton(sp => new DbViewer(
            sp.GetRequiredService<Plugin>(),
            sp.GetRequiredService<ILogger<DbViewer>>()));
        // Uses the lender, so it can obtain handler instances beyond the shared `PayloadHandler`
        // singleton.
        services.AddSingleton(sp => new InputPreview(
            sp.GetRequiredService<ChunkRenderer>(),
            sp.GetRequiredService<Lender<PayloadHandler>>(),
            sp.GetRequiredService<MainWindow>(),
            sp.GetRequiredService<InputBar>(),
            sp.GetRequiredService<ILogger<InputPreview>>()));
        services.AddSingleton(sp => new CommandHelpWindow(
            sp.GetRequiredService<ChunkRenderer>(),
            sp.GetRequiredService<ILogger<CommandHelpWindow>>()));
        services.AddSingleton(sp => new SeStringDebugger(sp.GetRequiredService<Plugin>()));
        services.AddSingleton(sp => new InputBarLabWindow(sp.GetRequiredService<Plugin>()));
        // The debugger is given the shared `PayloadHandler` singleton, not a lent one.
        services.AddSingleton(sp => new DebuggerWindow(
            sp.GetRequiredService<Plugin>(),
            sp.GetRequiredService<PayloadHandler>()));
        // Gets its own transient `SurfaceBackdrop`.
        services.AddSingleton(sp => new FirstRunWizard(
            sp.GetRequiredService<Plugin>(),
            sp.GetRequiredService<SurfaceBackdrop>()));

        // Init hosted services (run at host start).
        services.AddHostedService(sp => new ThemeRegistryInitHostedService(
            sp.GetRequiredService<ThemeRegistry>(),
            sp.GetRequiredService<FontManager>()));
        services.AddHostedService(sp => new IpcManagerInitHostedService(
            sp.GetRequiredService<IpcManager>()));
        services.AddHostedService(sp => new TypingIpcInitHostedService(
            sp.GetRequiredService<TypingIpc>()));
        services.AddHostedService(sp => new ExtraChatInitHostedService(
            sp.GetRequiredService<IxroTra.Ipc.ExtraChat>()));
        // Depends on the plugin interface and `MessageManager`. Starting it builds
        // `MessageManager` and `CustomAudioPlayer` if nothing has resolved them yet.
        services.AddHostedService(sp => new MessageManagerInitHostedService(
            sp.GetRequiredService<IDalamudPluginInterface>(),
            sp.GetRequiredService<MessageManager>()));
        services.AddHostedService(sp => new AutoTellTabsServiceInitHostedService(
            sp.GetRequiredService<AutoTellTabsService>()));
        services.AddHostedService(sp => new TellRouterServiceInitHostedService(
            sp.GetRequiredService<TellRouterService>()));
        services.AddHostedService(sp => new FailedTellNotifierInitHostedService(
            sp.GetRequiredService<FailedTellNotifier>()));
        // Pairs the shared `PayloadHandler` with the main window's singleton `MessageList`; popout
        // message lists are not passed here.
        services.AddHostedService(sp => new PayloadHandlerInitHostedService(
            sp.GetRequiredService<PayloadHandler>(),
            sp.GetRequiredService<MessageList>()));
        // Resolving `MainWindow` here builds the whole main-window graph at host start if nothing
        // has requested it yet.
        services.AddHostedService(sp => new CommandHelpWindowInitHostedService(
            sp.GetRequiredService<CommandHelpWindow>(),
            sp.GetRequiredService<MainWindow>()));
        // The popout pool is paired with the same shared `PayloadHandler` that the main window's
        // init service receives.
        services.AddHostedService(sp => new ChannelPopoutInitHostedService(
            sp.GetRequiredService<ChannelPopoutPool>(),
            sp.GetRequiredService<PayloadHandler>()));
    }

    /// <summary>
    /// Shared by the singleton registration and the lender, so both produce handlers with identical
    /// wiring.
    /// </summary>
    private static PayloadHandler MakePayloadHandler(IServiceProvider sp)
    {
        // Every argument is a singleton resolved from the root provider. Handlers built here all
        // share the main `InputBar`, `MainWindow` and `ChunkRenderer` rather than any popout's own
        // components.
        return new PayloadHandler(
            sp.GetRequiredService<ThemeRegistry>(),
            sp.GetRequiredService<IpcManager>(),
            sp.GetRequiredService<GameFunctions.GameFunctions>(),
            sp.GetRequiredService<InputBar>(),
            sp.GetRequiredService<MainWindow>(),
            sp.GetRequiredService<ChunkRenderer>(),
            sp.GetRequiredService<ILogger<PayloadHandler>>());
    }
}
