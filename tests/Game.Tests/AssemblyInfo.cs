using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The player's project settings hold for every test, as for the start.</summary>
static class ProjectSettings
{
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Apply() { Program.ApplyProjectSettings(); }
}
