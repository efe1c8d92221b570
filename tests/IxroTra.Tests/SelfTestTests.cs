using Dalamud.Plugin.SelfTest;
using IxroTra.Host;
using Xunit;

namespace IxroTra.Tests;

public class SelfTestTests
{
    [Fact]
    public void StartRegistersEveryStepWithTheHost()
    {
        using var host = new StandInHost(Directory.CreateTempSubdirectory().FullName, TextWriter.Null, TextWriter.Null);
        host.Load(typeof(Plugin).Assembly);

        var stepTypes = typeof(Plugin).Assembly.GetTypes()
            .Where(t => typeof(ISelfTestStep).IsAssignableFrom(t) && !t.IsAbstract);
        Assert.Equal(25, host.SelfTests.Steps.Count);
        Assert.Equal(stepTypes.ToHashSet(), host.SelfTests.Steps.Select(s => s.GetType()).ToHashSet());
        Assert.All(host.SelfTests.Steps, s => Assert.StartsWith("IxroTra - ", s.Name));
    }
}
