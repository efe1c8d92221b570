/*
 * Registers DalamudLoggingProvider as the logging builder's only provider. The provider instance
 * is built from the supplied IPluginLog, so its banner appears when the container first resolves
 * it.
 */
using Dalamud.Plugin.Services;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace IxroTra.Infrastructure.Logging;

/// <summary>
/// Extension methods for registering Dalamud logging with Microsoft.Extensions.DependencyInjection.
/// </summary>
public static class DalamudLoggingProviderExtensions
{
    /// <summary>
    /// Register Dalamud logging with IPluginLog for services using Microsoft.Extensions.Logging.
    /// Replaces the default console logging provider.
    /// </summary>
    /// <param name="builder">The logging builder.</param>
    /// <param name="pluginLog">The Dalamud plugin log instance.</param>
    /// <returns>The logging builder for fluent chaining.</returns>
    public static ILoggingBuilder AddDalamudLogging(this ILoggingBuilder builder, IPluginLog pluginLog)
    {
        // Removes providers added earlier, so output goes only through IPluginLog.
        builder.ClearProviders();
        // TryAddEnumerable skips an identical provider registration, so a repeated call does not
        // add a second provider or banner.
        builder.Services.TryAddEnumerable(ServiceDescriptor.Singleton<ILoggerProvider, DalamudLoggingProvider>(_ => new DalamudLoggingProvider(pluginLog)));
        return builder;
    }
}
