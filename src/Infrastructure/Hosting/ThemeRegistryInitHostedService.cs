/*
 * At host start, activates the configured theme and links FontManager to the active theme's
 * typography. It routes later theme changes into font rebuilds, then runs one rebuild on the
 * framework thread. The silent switch must come before the callback is set, and the typography
 * source before any rebuild.
 */
using IxroTra.Themes;
using Microsoft.Extensions.Hosting;

namespace IxroTra.Infrastructure.Hosting;

/// <summary>
/// Registry-sync that has to run after ThemeRegistry and FontManager are both constructed.
/// </summary>
internal sealed class ThemeRegistryInitHostedService : IHostedService
{
    private readonly ThemeRegistry registry;
    private readonly FontManager fontManager;

    public ThemeRegistryInitHostedService(ThemeRegistry registry, FontManager fontManager)
    {
        this.registry = registry;
        this.fontManager = fontManager;
    }

    public async Task StartAsync(CancellationToken cancellationToken)
    {
        // Activate the configured theme without firing the change callback,
        // which is not wired yet at this point.
        registry.SwitchSilent(Plugin.Config.Theme);

        // Wire FontManager deps: typography lookup + change detector.
        fontManager.SetTypographySource(() => registry.Active.Typography);
        // From here on, every active-theme change asks FontManager to rebuild delegate fonts.
        registry.SetActiveChangedCallback(() => fontManager.RebuildDelegateFontsIfChanged());

        // Fonts requested before the typography source was wired are rebuilt
        // now. RebuildDelegateFonts is a framework-thread job - hop there.
        await Plugin.Framework.RunOnFrameworkThread(() => fontManager.RebuildDelegateFontsIfChanged());
    }

    public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
}
