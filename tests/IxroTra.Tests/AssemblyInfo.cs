// The plug-in and the ImGui stand-in keep static state (Plugin.Instance, Plugin.Config, the frame record),
// so the tests that load the plug-in must not run side by side.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
