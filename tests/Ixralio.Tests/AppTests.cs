using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Ixralio.Launcher.Core;
using Ixralio.Launcher.UI;
using Ixralio.Launcher.UI.Updating;
using Xunit;

namespace Ixralio.Tests;

/// <summary>The app's logic below its views: retries, settings, self-update, prerequisites and the start.</summary>
public class AppTests
{
    [Fact]
    public async Task TransientFailuresAreRetriedWithNoticeBeforeEachRetry()
    {
        int calls = 0;
        var retries = new List<int>();

        var result = await TransferRetry.RunAsync(() => ++calls < 3
                ? throw new HttpRequestException("reset", null, HttpStatusCode.ServiceUnavailable)
                : Task.FromResult("done"),
            retries.Add, default, _ => TimeSpan.Zero);

        Assert.Equal(("done", 3), (result, calls));
        Assert.Equal(new[] { 0, 1 }, retries);
        retries.Clear();
        await Assert.ThrowsAsync<HttpRequestException>(() => TransferRetry.RunAsync<int>(
            () => throw new HttpRequestException("failing", null, HttpStatusCode.InternalServerError), retries.Add, default, _ => TimeSpan.Zero));
        Assert.Equal(Enumerable.Range(0, TransferRetry.MaxRetries), retries);
    }

    [Fact]
    public async Task OtherFailuresAndCancellationPassThroughAtOnce()
    {
        int calls = 0;
        using var cancelled = new CancellationTokenSource();
        cancelled.Cancel();

        await Assert.ThrowsAsync<InvalidDataException>(() => TransferRetry.RunAsync<int>(() => { calls++; throw new InvalidDataException(); }, _ => { }, default));
        await Assert.ThrowsAsync<HttpRequestException>(() => TransferRetry.RunAsync<int>(() => { calls++; throw new HttpRequestException("gone", null, HttpStatusCode.NotFound); }, _ => { }, default));
        await Assert.ThrowsAsync<HttpRequestException>(() => TransferRetry.RunAsync<int>(() => { calls++; throw new HttpRequestException(); }, _ => { }, cancelled.Token));

        Assert.Equal(3, calls);
        Assert.True(TransferRetry.IsTransient(new HttpRequestException("busy", null, HttpStatusCode.TooManyRequests)));
        Assert.True(TransferRetry.IsTransient(new TimeoutException()));
        Assert.True(TransferRetry.IsTransient(new TaskCanceledException("HttpClient.Timeout", new TimeoutException())));
        Assert.False(TransferRetry.IsTransient(new TaskCanceledException()));
        Assert.False(TransferRetry.IsTransient(new IOException()));
    }

    [Fact]
    public void SettingsRoundTripAndDefaultToTheSystemLanguage()
    {
        var path = Path.Combine(Home.TempDir(), "s", "settings.json");
        var saved = new UserSettings { Language = Language.German, Build = "test", Game = { ResolutionX = 1920, Graphics = GraphicsApi.OpenGL } };

        Assert.Equal(Language.Thai, SettingsStore.Load(path, () => Language.Thai).Language);
        SettingsStore.Save(saved, path);
        var loaded = SettingsStore.Load(path, () => throw new InvalidOperationException("not asked"));
        File.WriteAllText(path, "{broken");

        Assert.Equal((Language.German, "test", 1920, GraphicsApi.OpenGL), (loaded.Language, loaded.Build, loaded.Game.ResolutionX, loaded.Game.Graphics));
        Assert.Equal(Language.Korean, SettingsStore.Load(path, () => Language.Korean).Language);
    }

    private static readonly byte[] Installer = Encoding.UTF8.GetBytes("#!/bin/sh\necho \"$@\" > installer-args.log\n");

    private static (byte[] Json, string Signature) Release(string version, string key = "update-key.pem")
    {
        var json = JsonSerializer.SerializeToUtf8Bytes(new
        {
            version,
            baseUrl = "files/",
            files = new[] { new { path = "Setup.exe", size = Installer.Length, sha256 = Convert.ToHexString(SHA256.HashData(Installer)) } },
        });
        using var ecdsa = ECDsa.Create();
        if (key == "update-key.pem") ecdsa.ImportFromPem(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, key)));
        else ecdsa.GenerateKey(ECCurve.NamedCurves.nistP256);
        return (json, Convert.ToBase64String(ecdsa.SignData(json, HashAlgorithmName.SHA256, DSASignatureFormat.Rfc3279DerSequence)));
    }

    [Fact]
    public void AReleaseSignedWithAnotherKeyOrNotAPlainVersionIsRefused()
    {
        var (json, signature) = Release("1.2.0");
        var (_, foreign) = Release("1.2.0", "other");
        var (beta, betaSignature) = Release("1.2.0-beta");

        var release = LauncherUpdateClient.Parse(json, signature, "https://updates.test/launcher/release.json");

        Assert.Equal(("1.2.0", "https://updates.test/launcher/files/Setup.exe"), (release.Version, release.Files.UrlFor(release.Files.Files[0])));
        Assert.Throws<InvalidDataException>(() => LauncherUpdateClient.Parse(json, foreign, "https://updates.test/"));
        Assert.Contains("malformed", Assert.Throws<InvalidDataException>(() => LauncherUpdateClient.Parse(beta, betaSignature, "https://updates.test/")).Message);
    }

    [Fact]
    public async Task OnlyANewerReleaseIsOfferedAndItsInstallerLandsInTheVersionFolder()
    {
        var (json, signature) = Release("1.10.0");
        var handler = new FakeHttp(r => r.RequestUri!.AbsolutePath switch
        {
            "/release.json" => FakeHttp.Bytes(json),
            "/release.json.sig" => FakeHttp.Text(signature),
            _ => FakeHttp.Ranged(r, Installer),
        });
        var client = new LauncherUpdateClient(new HttpClient(handler), "Test/1.0");
        Environment.SetEnvironmentVariable(LauncherUpdateClient.UrlVariable, "http://localhost/release.json");
        try
        {
            Assert.Null(await client.CheckAsync("1.10.0", default));
            var release = await client.CheckAsync("1.9.0", default);
            var cache = Home.TempDir();
            var path = await client.DownloadAsync(release!, cache, null, default);

            Assert.Equal(Path.Combine(cache, "1.10.0", "Setup.exe"), path);
            Assert.Equal(Installer, File.ReadAllBytes(path));
            Assert.Equal("Test/1.0", handler.Requests[0].Headers.UserAgent.ToString());
        }
        finally { Environment.SetEnvironmentVariable(LauncherUpdateClient.UrlVariable, null); }
    }

    [Fact]
    public async Task TheUpdateHelperRefusesAJobOutsideItsOwnFolderAndOldHelperFoldersAreCleaned()
    {
        var job = Path.Combine(Home.TempDir(), "job.json");
        File.WriteAllText(job, "{}");
        var helper = Directory.CreateDirectory(Path.Combine(LauncherUpdateHandoff.CacheRoot, "launcher-" + Guid.NewGuid().ToString("N")));
        var other = Directory.CreateDirectory(Path.Combine(LauncherUpdateHandoff.CacheRoot, "launcher-kept"));

        Assert.Equal(1, await LauncherUpdateHandoff.ApplyAsync(job));
        Assert.Contains("job path is invalid", File.ReadAllText(Path.Combine(LauncherUpdateHandoff.CacheRoot, "updater-error.txt")));
        Assert.True(LauncherUpdateHandoff.IsPartialInstall(verified: true, installing: false));
        Assert.False(LauncherUpdateHandoff.IsPartialInstall(verified: true, installing: true));
        LauncherUpdateHandoff.CleanCache();
        Assert.Equal((false, true), (helper.Exists, other.Exists));
    }

    [Fact]
    public void TheUpdateStartRunsTheVerifiedInstallerAndRestartsTheLauncher()
    {
        var (json, signature) = Release("1.3.0");
        var install = Home.TempDir();
        var launcher = Encoding.UTF8.GetBytes("#!/bin/sh\necho started > launcher-started.log\n");
        Home.WriteExecutable(Path.Combine(AppContext.BaseDirectory, "Umbrella.UI.exe"), launcher);
        var installed = Path.Combine(install, "Umbrella.UI.exe");
        Home.WriteExecutable(installed, launcher);
        var installer = Path.Combine(LauncherUpdateHandoff.CacheRoot, "1.3.0", "Setup.exe");
        Home.WriteExecutable(installer, Installer);
        var job = Path.Combine(AppContext.BaseDirectory, "job.json");
        File.WriteAllText(job, JsonSerializer.Serialize(new LauncherUpdateJob(0, 0, install, installer, json, signature)));
        var arguments = Path.Combine(install, "installer-args.log");

        Assert.Equal(0, Program.Main(["--apply-launcher-update", job]));
        Assert.Equal($"--install --quiet --whole-update --apply-launcher-update-smoke --install-dir={install} --result-json={Path.Combine(LauncherUpdateHandoff.CacheRoot, "result.json")}\n",
            File.ReadAllText(arguments));
        Assert.Equal("started\n", Home.WaitForText(Path.Combine(install, "launcher-started.log")));

        File.Delete(arguments);
        var error = Path.Combine(LauncherUpdateHandoff.CacheRoot, "updater-error.txt");
        Home.WriteExecutable(installed, Encoding.UTF8.GetBytes("#!/bin/sh\n"));
        Assert.Equal(1, Program.Main(["--apply-launcher-update", job]));
        Assert.Contains("helper does not match", File.ReadAllText(error));
        Home.WriteExecutable(installed, launcher);
        Home.WriteExecutable(installer, Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(Installer).Replace("$@", "$*")));
        Assert.Equal(1, Program.Main(["--apply-launcher-update", job]));
        Assert.Contains("Installer SHA-256 does not match", File.ReadAllText(error));
        Assert.False(File.Exists(arguments));
    }

    private sealed class Probe : IPrerequisiteProbe
    {
        public int? Release { get; set; } = 461808; // 4.7.2
        public Version? Vc { get; set; } = new(14, 40);
        public HashSet<string> Missing { get; } = new();
        public string SystemDirectory => "/sys32";
        public string SysWow64Directory => "/wow64";
        public int? DotNetFourRelease() => Release;
        public Version? VcRuntimeVersion(bool x64) => Vc;
        public bool FileExists(string path) => !Missing.Contains(Path.GetFileName(path));
    }

    [Fact]
    public void TheEmbeddedCatalogIsCheckedThroughTheProbe()
    {
        var packages = GamePrerequisites.LoadEmbedded(typeof(MainWindow).Assembly);
        var probe = new Probe();

        Assert.Equal(new[] { "dotnet4.5", "vc2022.x64", "vc2022.x86", "directx9" }, packages.Select(p => p.Id));
        Assert.All(GamePrerequisites.Check(packages, probe), s => Assert.True(s.Satisfied, s.Detail));
        probe.Release = GamePrerequisites.MinDotNetFourRelease - 1;
        probe.Vc = new Version(13, 0);
        probe.Missing.Add("d3dx9_43.dll");
        Assert.All(GamePrerequisites.Check(packages, probe), s => Assert.False(s.Satisfied));
        probe.Vc = new Version(14, 40);
        Assert.Contains("d3dx9_43.dll", GamePrerequisites.Check(packages, probe).Last().Detail);
    }

    [Fact]
    public void ABrokenCatalogAndAnUnknownOrDuplicateIdAreRefused()
    {
        const string entry = """{"id":"ID","relativePath":"p/x.exe","sha256":"0000000000000000000000000000000000000000000000000000000000000000","sizeBytes":1,"version":"1.0","signer":"S","args":[]}""";

        Assert.Single(GamePrerequisites.Parse($$"""{"packages":[{{entry.Replace("ID", "directx9")}}]}"""));
        Assert.Throws<InvalidDataException>(() => GamePrerequisites.Parse($$"""{"packages":[{{entry.Replace("ID", "other")}}]}"""));
        Assert.Throws<InvalidDataException>(() => GamePrerequisites.Parse($$"""{"packages":[{{entry.Replace("ID", "directx9")}},{{entry.Replace("ID", "directx9")}}]}"""));
        Assert.Throws<InvalidDataException>(() => GamePrerequisites.Parse($$"""{"packages":[{{entry.Replace("ID", "directx9").Replace("p/x.exe", "../x.exe")}}]}"""));
        Assert.Throws<InvalidDataException>(() => GamePrerequisites.Parse("""{"packages":[]}"""));
    }

    [Fact]
    public void RepairSwapsInstallForRepairAndARestartMarkerHoldsUntilReboot()
    {
        var package = new PrerequisitePackage { RelativePath = "p/vc.exe", Args = { "/install", "/quiet" } };
        var dir = Home.TempDir();

        Assert.Equal(new[] { "/repair", "/quiet" }, GamePrerequisites.InstallStartInfo(package, dir, false, repair: true).ArgumentList);
        Assert.Equal(new[] { "/install", "/quiet" }, GamePrerequisites.InstallStartInfo(package, dir, false).ArgumentList);
        Assert.False(GamePrerequisites.IsRestartPending(dir));
        File.WriteAllText(Path.Combine(dir, GamePrerequisites.RestartMarker), "");
        Assert.True(GamePrerequisites.IsRestartPending(dir));
        File.SetLastWriteTimeUtc(Path.Combine(dir, GamePrerequisites.RestartMarker), DateTime.UtcNow.AddMilliseconds(-Environment.TickCount64).AddMinutes(-1));
        Assert.False(GamePrerequisites.IsRestartPending(dir));
        Assert.True(GamePrerequisites.SignerMatches("CN=Example Corp., O=Example", "example corp"));
        Assert.False(GamePrerequisites.SignerMatches("O=Example Corp", "example corp"));
    }

    [Theory]
    [InlineData("--bogus")]
    [InlineData("--launch live --profile")]
    public void AnUnknownOptionOrAMissingValueGivesTheUsage(string args) => Assert.Equal(2, Program.Main(args.Split(' ')));

    [Fact]
    public void TheLaunchStartRunsTheRunnerAndAnUnknownProfileExitsOne()
    {
        var config = Path.Combine(Home.TempDir(), "launcher.json");
        File.WriteAllText(config, """{ "profiles": { "known": {} } }""");
        var error = new StringWriter();
        var before = Console.Error;
        Environment.SetEnvironmentVariable("IXRALIO_LAUNCHER_CONFIG", config);
        Console.SetError(error);
        try
        {
            Assert.Equal(1, Program.Main(["--launch", "live", "--dry-run", "--profile", "nope"]));
            Assert.Equal(1, Program.Main(["--launch", "live", "--profile", "known"]));
        }
        finally { Console.SetError(before); Environment.SetEnvironmentVariable("IXRALIO_LAUNCHER_CONFIG", null); }
        Assert.StartsWith("Error: Unknown launcher profile 'nope'.", error.ToString());
        Assert.Contains("Error: No version manifest is configured.", error.ToString());
    }
}
