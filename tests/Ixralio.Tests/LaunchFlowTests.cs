using System.Text;
using Ixralio.Launcher.Core;
using Xunit;

namespace Ixralio.Tests;

/// <summary>Jobs 1-4 through LaunchFlow, the way MainWindow and StartupRunner join it.</summary>
public class LaunchFlowTests
{
    private readonly GameServers _servers = new();
    private readonly string _client = Path.Combine(Home.TempDir(), "game");

    private LaunchFlow Flow(bool apply = false) =>
        new(_servers.Config(_client), new HttpClient(_servers.Handler)) { ApplyServerInfoUrl = apply, RunLoader = apply };

    [Fact]
    public async Task FirstRunInstallsTheBasePackageAndWritesTheRevision()
    {
        var flow = Flow();
        Assert.False(flow.IsClientInstalled("live"));

        var (exe, outcome) = await flow.EnsureClientAsync("live", null, default);

        Assert.Equal(InstallOutcome.Installed, outcome);
        Assert.Equal(Path.Combine(_client, "Zero_Client.exe"), exe);
        Assert.Equal("one", File.ReadAllText(Path.Combine(_client, "data", "a.txt")));
        Assert.Equal(1, ClientIni.ReadRevision(_client));
        Assert.True(flow.IsClientInstalled("live"));
    }

    [Fact]
    public async Task AnOlderRevisionGetsThePatchAndAnEqualOneNothing()
    {
        await Flow().EnsureClientAsync("live", null, default);
        _servers.Revision = 2;

        var (_, outcome) = await Flow().EnsureClientAsync("live", null, default);
        var (_, again) = await Flow().EnsureClientAsync("live", null, default);

        Assert.Equal(InstallOutcome.Updated, outcome);
        Assert.Equal("two", File.ReadAllText(Path.Combine(_client, "data", "a.txt")));
        Assert.Equal("game", File.ReadAllText(Path.Combine(_client, "Zero_Client.exe")));
        Assert.Equal(2, ClientIni.ReadRevision(_client));
        Assert.Equal(InstallOutcome.AlreadyInstalled, again);
    }

    [Fact]
    public async Task PrepareLogsInAndBuildsTheGameCommandInOrder()
    {
        var start = await Flow(apply: true).PrepareAsync("live", 2, new GameSettings { Language = "zh-TW" }, null);

        Assert.Equal("/opt/loader.exe", start.FileName);
        Assert.Equal(new[]
        {
            "-featurelevel=ES31", "-fullscreenmode=window", "-screenwidth=1280", "-screenheight=720",
            "-accesstoken=LT-1", "-instanceid=inst-9", "-clientidx=2", "-graphicsmode=high", "-clocale=zh-CN",
        }, start.ArgumentList);
        Assert.Contains("ServerInfo.Url=https://patch.example.test/globalpatch/v2/serverfile/",
            File.ReadAllText(Path.Combine(_client, "Client.ini")));
    }

    [Fact]
    public async Task ADryRunLeavesClientIniAndRunsTheExeItself()
    {
        var start = await Flow().PrepareAsync("live", 1, new GameSettings(), null);

        Assert.Equal(Path.Combine(_client, "Zero_Client.exe"), start.FileName);
        Assert.DoesNotContain("ServerInfo", File.ReadAllText(Path.Combine(_client, "Client.ini")));
    }

    [Fact]
    public async Task WrongCredentialsFailWithTheGatewayMessage()
    {
        var config = _servers.Config(_client);
        config.Endpoints.Password = "nope";
        var flow = new LaunchFlow(config, new HttpClient(_servers.Handler));

        var error = await Assert.ThrowsAsync<UnauthorizedAccessException>(() => flow.PrepareAsync("live", 1, new GameSettings(), null));
        Assert.Equal(Downloads.InvalidUsernameOrPassword, error.Message);
    }

    [Fact]
    public async Task RepairReplacesADamagedFileFromTheSignedManifest()
    {
        var flow = Flow();
        await flow.EnsureClientAsync("live", null, default);
        var reports = new List<InstallProgress>();

        var result = await flow.SyncClientAsync(true, new SyncProgress(reports), default);
        var second = await flow.SyncClientAsync(true, null, default);

        Assert.Equal((1, 1, 6L), (result.Checked, result.Downloaded, result.BytesDownloaded));
        Assert.Equal("synced", File.ReadAllText(Path.Combine(_client, "data", "a.txt")));
        Assert.Equal(6, reports.Last().Bytes);
        Assert.Equal(0, second.Downloaded);
    }

    [Fact]
    public async Task RepairRefusesAManifestWhoseSignatureDoesNotMatch()
    {
        _servers.TamperedSignature = Convert.ToBase64String(Encoding.UTF8.GetBytes("forged"));

        await Assert.ThrowsAnyAsync<Exception>(() => Flow().SyncClientAsync(true, null, default));
        Assert.False(File.Exists(Path.Combine(_client, "data", "a.txt")));
    }

    private sealed class SyncProgress(List<InstallProgress> reports) : IProgress<InstallProgress>
    {
        public void Report(InstallProgress value) { lock (reports) reports.Add(value); }
    }
}
