using Ixralio.Launcher.Core;
using Xunit;

namespace Ixralio.Tests;

public class ConfigTests
{
    [Fact]
    public void AMissingFileGivesANotice()
    {
        LauncherConfig.Load(Path.Combine(Home.TempDir(), "none.json"), out var notice);

        Assert.NotNull(notice);
    }

    [Fact]
    public void AProfileOverridesOnlyWhatItNamesAndAnUnknownOneThrows()
    {
        var path = Path.Combine(Home.TempDir(), "launcher.json");
        File.WriteAllText(path, """
            { "game": { "featureLevel": "ES31", "slotCount": 2 },
              "profiles": { "high": { "game": { "featureLevel": "SM5" } } } }
            """);
        var config = LauncherConfig.Load(path, out var notice);

        config.ApplyProfile(null);
        Assert.Equal("ES31", config.Game.FeatureLevel);
        config.ApplyProfile("high");

        Assert.Null(notice);
        Assert.Equal(("SM5", 2), (config.Game.FeatureLevel, config.Game.SlotCount));
        var error = Assert.Throws<InvalidOperationException>(() => config.ApplyProfile("low"));
        Assert.Contains("low", error.Message);
    }
}
