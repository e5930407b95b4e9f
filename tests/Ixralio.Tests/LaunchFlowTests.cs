/*
 * Tests that drive LaunchFlow against a GameServers fake, each in a fresh temp client folder,
 * checking the returned outcomes, the files on disk and the Client.ini revision after install,
 * patch, sync or launch preparation. Most tests go through the in-memory FakeHttp handler. The
 * --launch test instead starts a real loopback server and runs Program.Main, with the config path
 * passed in an environment variable. GameServers keeps Revision, TamperedSignature and a request
 * log across calls, so tests change that state between steps to act out a server release.
 */
using System.Text;
using Ixralio.Launcher.Core;
using Ixralio.Launcher.UI;
using Xunit;

namespace Ixralio.Tests;

/// <summary>Install, patch, repair and launch through the --launch start and LaunchFlow, the way MainWindow and StartupRunner join it.</summary>
public class LaunchFlowTests
{
    /// <summary>
    /// xUnit builds a new class instance per test, so every test gets its own server state, key and
    /// request log.
    /// </summary>
    private readonly GameServers _servers = new();
    /// <summary>
    /// Only the path of the game subfolder is combined here, so each test starts with no client
    /// installed.
    /// </summary>
    private readonly string _client = Path.Combine(Home.TempDir(), "game");

    /// <summary>
    /// Each call makes a new LaunchFlow over the same config and shared handler, so anything
    /// carried between calls lives on disk. The apply flag switches both ApplyServerInfoUrl and
    /// RunLoader.
    /// </summary>
    private LaunchFlow Flow(bool apply = false) =>
        new(_servers.Config(_client), new HttpClient(_servers.Handler)) { ApplyServerInfoUrl = apply, RunLoader = apply };

    [Fact]
    public async Task FirstRunInstallsTheBasePackageAndWritesTheRevision()
    {
        var flow = Flow();
        Assert.False(flow.IsClientInstalled("live"));

        // No progress sink and a default cancellation token.
        var (exe, outcome) = await flow.EnsureClientAsync("live", null, default);

        Assert.Equal(InstallOutcome.Installed, outcome);
        Assert.Equal(Path.Combine(_client, "Zero_Client.exe"), exe);
        Assert.Equal("one", File.ReadAllText(Path.Combine(_client, "data", "a.txt")));
        Assert.Equal(1, ClientIni.ReadRevision(_client));
        Assert.True(flow.IsClientInstalled("live"));
    }

    [Fact]
    public async Task AnOlderRevisionGetsThePatchAndAnEqualOrNegativeOneNothing()
    {
        await Flow().EnsureClientAsync("live", null, default);
        // The local client now stands at revision 1 and the server at 2, so the next call must
        // patch.
        _servers.Revision = 2;

        var (_, outcome) = await Flow().EnsureClientAsync("live", null, default);
        var (_, again) = await Flow().EnsureClientAsync("live", null, default);
        // The request count is taken after the -1 write, so the assertion below proves that a
        // negative local revision sends no request at all, even though the server has moved on to
        // 3.
        ClientIni.WriteRevision(_client, -1);
        int requests = _servers.Handler.Requests.Count;
        _servers.Revision = 3;
        var (_, negative) = await Flow().EnsureClientAsync("live", null, default);

        Assert.Equal(InstallOutcome.Updated, outcome);
        Assert.Equal("two", File.ReadAllText(Path.Combine(_client, "data", "a.txt")));
        // The executable keeps its base content because the patch zip only carries data/a.txt.
        Assert.Equal("game", File.ReadAllText(Path.Combine(_client, "Zero_Client.exe")));
        Assert.Equal(InstallOutcome.AlreadyInstalled, again);
        Assert.Equal((InstallOutcome.AlreadyInstalled, -1), (negative, ClientIni.ReadRevision(_client)));
        Assert.Equal(requests, _servers.Handler.Requests.Count);
    }

    [Fact]
    public async Task PrepareLogsInAndBuildsTheGameCommandInOrder()
    {
        // Client index 2 and language zh-TW are the only settings given. The expected list shows
        // the defaults for the rest (window mode, 1280x720, high graphics), the zh-TW to zh-CN
        // locale mapping, and the exact order of arguments.
        var start = await Flow(apply: true).PrepareAsync("live", 2, new GameSettings { Language = "zh-TW" }, null);

        Assert.Equal("/opt/loader.exe", start.FileName);
        Assert.Equal(new[]
        {
            "-featurelevel=ES31", "-fullscreenmode=window", "-screenwidth=1280", "-screenheight=720",
            "-accesstoken=LT-1", "-instanceid=inst-9", "-clientidx=2", "-graphicsmode=high", "-clocale=zh-CN",
        }, start.ArgumentList);
        Assert.Contains("ServerInfo.Url=https://localhost:9/globalpatch/v2/serverfile/",
            File.ReadAllText(Path.Combine(_client, "Client.ini")));
    }

    [Fact]
    public void TheLaunchStartPrintsADryRunAndStartsARealOneThroughTheLoader()
    {
        // Serve switches Origin to the loopback port, so ConfigFile must be called after it (as
        // below) for the config to point at the live server.
        using var server = _servers.Serve();
        var loader = Path.Combine(Home.TempDir(), "loader");
        // The shell script writes the arguments it receives to loader.log, so the real run can be
        // compared with what the program printed.
        Home.WriteExecutable(loader, Encoding.UTF8.GetBytes($"#!/bin/sh\necho \"$@\" > \"{loader}.log\"\n"));
        var output = new StringWriter();
        var before = Console.Out;
        // The environment variable and Console.Out belong to the whole process, so the finally
        // block restores both even if Main throws.
        Environment.SetEnvironmentVariable("IXRALIO_LAUNCHER_CONFIG", _servers.ConfigFile(_client, loader));
        Console.SetOut(output);
        int dryRun, realRun;
        string iniAfterDryRun;
        try
        {
            // The dry run has to leave Client.ini without a ServerInfo entry, which is why the
            // file is read between the two runs.
            dryRun = Program.Main(["--launch", "live", "--dry-run"]);
            iniAfterDryRun = File.ReadAllText(Path.Combine(_client, "Client.ini"));
            realRun = Program.Main(["--launch", "live"]);
        }
        finally { Console.SetOut(before); Environment.SetEnvironmentVariable("IXRALIO_LAUNCHER_CONFIG", null); }
        // The first Launch line comes from the dry run and the second from the real run.
        var launches = output.ToString().Split('\n').Where(line => line.StartsWith("Launch ")).ToList();

        Assert.Equal((0, 0), (dryRun, realRun));
        Assert.StartsWith($"Launch {Path.Combine(_client, "Zero_Client.exe")} -featurelevel=ES31 ", launches[0]);
        Assert.DoesNotContain("ServerInfo", iniAfterDryRun);
        // The expected entry keeps the live server's port but uses the https scheme.
        Assert.Contains($"ServerInfo.Url=https://127.0.0.1:{new Uri(_servers.Origin).Port}/globalpatch/v2/serverfile/",
            File.ReadAllText(Path.Combine(_client, "Client.ini")));
        // The loader runs as a separate process, so WaitForText polls for its log before the
        // printed arguments are compared with the ones it received.
        Assert.Equal(launches[1], $"Launch {loader} {Home.WaitForText(loader + ".log").TrimEnd()}");
    }

    [Fact]
    public async Task RepairReplacesADamagedFileThatTheSyncStateVouchesFor()
    {
        var flow = Flow();
        await flow.EnsureClientAsync("live", null, default);
        // The quick sync after install downloads one file because the synced content "synced"
        // differs from the installed "one".
        var quick = await flow.SyncClientAsync(false, null, default);
        var file = Path.Combine(_client, "data", "a.txt");
        // "SYNCED" has the same 6 bytes as "synced", and the old write time is restored. Size and
        // timestamp therefore still match what the sync recorded, and only the full repair below
        // can catch the change.
        var stamp = File.GetLastWriteTimeUtc(file);
        File.WriteAllText(file, "SYNCED");
        File.SetLastWriteTimeUtc(file, stamp);
        var reports = new List<InstallProgress>();

        var result = await flow.SyncClientAsync(true, new SyncProgress(reports), default);
        // A second full repair finds every hash matching and downloads nothing.
        var second = await flow.SyncClientAsync(true, null, default);

        Assert.Equal(1, quick.Downloaded);
        Assert.Equal((1, 1, 6L), (result.Checked, result.Downloaded, result.BytesDownloaded));
        Assert.Equal("synced", File.ReadAllText(file));
        Assert.Equal(6, reports.Last().Bytes);
        Assert.Equal(0, second.Downloaded);
    }

    [Fact]
    public async Task RepairRefusesAManifestWhoseSignatureDoesNotMatch()
    {
        // The base64 of "forged" is not a signature over the served manifest.
        _servers.TamperedSignature = Convert.ToBase64String(Encoding.UTF8.GetBytes("forged"));

        await Assert.ThrowsAnyAsync<Exception>(() => Flow().SyncClientAsync(true, null, default));
        // No install ran first, so the file can only exist if repair wrote it despite the bad
        // signature.
        Assert.False(File.Exists(Path.Combine(_client, "data", "a.txt")));
    }

    /// <summary>
    /// Report takes a lock on the list, so reports arriving from several threads cannot corrupt it.
    /// </summary>
    private sealed class SyncProgress(List<InstallProgress> reports) : IProgress<InstallProgress>
    {
        public void Report(InstallProgress value) { lock (reports) reports.Add(value); }
    }
}
