using System.Net;
using System.Security.Cryptography;
using System.Text;
using Ixralio.Launcher.Core;
using Xunit;

namespace Ixralio.Tests;

/// <summary>Package choice, verified install and the download and manifest rules.</summary>
public class InstallRulesTests
{
    private static Dictionary<string, PackageInfo> Packages(params (string Key, string MinOs)[] entries) =>
        entries.ToDictionary(e => e.Key, e => new PackageInfo { Url = e.Key, MinOsVersion = e.MinOs });

    [Fact]
    public void TheFirstListedKeyWinsAndAMissingPackageIsNamed()
    {
        var packages = Packages(("live-macos-arm64plain", ""), ("live-macos-arm64", ""));
        var keys = new PlatformInfo("macos", "arm64", "15.0").Keys("live");

        Assert.Equal("live-macos-arm64", PackageSelector.TryPick(packages, keys, "15.0")!.Value.Key);
        Assert.Null(PackageSelector.TryPick(packages, ["live-windows-x64"], "10.0"));
        Assert.Throws<InvalidOperationException>(() => PackageSelector.Pick(packages, ["live-windows-x64"], "10", "x"));
    }

    [Fact]
    public void APackageAboveTheOsVersionFallsToTheNextKeyOrIsRefusedAndABareMajorVersionCompares()
    {
        var packages = Packages(("k", "17.1"));
        var keys = new PlatformInfo("macos", "arm64", "15.0").Keys("live");
        var fallback = Packages(("live-macos-arm64", "16.0"), ("live-macos-arm64plain", ""));

        Assert.Equal("live-macos-arm64plain", PackageSelector.TryPick(fallback, keys, "15.0")!.Value.Key);

        Assert.Throws<InvalidOperationException>(() => PackageSelector.TryPick(packages, ["k"], "17"));
        Assert.NotNull(PackageSelector.TryPick(packages, ["k"], "17.2"));
        Assert.NotNull(PackageSelector.TryPick(packages, ["k"], "not-a-version"));
    }

    [Fact]
    public void DarwinVersionsMapToMarketingVersions()
    {
        Assert.Equal("10.15", PlatformInfo.MacOsFromDarwin(new Version(19, 0)));
        Assert.Equal("11.0", PlatformInfo.MacOsFromDarwin(new Version(20, 0)));
        Assert.Equal("26.1", PlatformInfo.MacOsFromDarwin(new Version(25, 1)));
    }

    private static async Task<Exception?> Install(byte[] zip, string sha, string target)
    {
        var http = new HttpClient(new FakeHttp(_ => FakeHttp.Bytes(zip)));
        var package = new PackageInfo { Url = "http://localhost/p.zip", Sha256 = sha, SizeBytes = zip.Length };
        return await Record.ExceptionAsync(() => new PackageInstaller(http).InstallAsync(package, target));
    }

    [Fact]
    public async Task AMismatchedHashOrAnEscapingEntryLeavesTheClientUntouched()
    {
        var target = Path.Combine(Home.TempDir(), "client");
        var escaping = GameServers.Zip(new Dictionary<string, string> { ["ok.txt"] = "x", ["../evil.txt"] = "x" });

        Assert.IsType<InvalidDataException>(await Install(escaping, new string('0', 64), target));
        Assert.IsType<InvalidDataException>(await Install(escaping, Convert.ToHexString(SHA256.HashData(escaping)), target));
        Assert.IsType<InvalidDataException>(await Install(escaping, " ", target));
        Assert.False(Directory.Exists(target));
        Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(target)!, "evil.txt")));
        Assert.Empty(Directory.GetDirectories(Path.GetDirectoryName(target)!));
    }

    [Fact]
    public async Task AnInstallMergesOverTheClientAndClearsTheMarker()
    {
        var target = Path.Combine(Home.TempDir(), "client");
        Directory.CreateDirectory(target);
        File.WriteAllText(Path.Combine(target, "keep.txt"), "mine");
        var zip = GameServers.Zip(new Dictionary<string, string> { ["dir/new.txt"] = "new" });

        Assert.Null(await Install(zip, Convert.ToHexString(SHA256.HashData(zip)).ToLowerInvariant(), target));
        Assert.Equal("mine", File.ReadAllText(Path.Combine(target, "keep.txt")));
        Assert.Equal("new", File.ReadAllText(Path.Combine(target, "dir", "new.txt")));
        Assert.False(PackageInstaller.IsIncomplete(target));
    }

    private static readonly byte[] Body = Encoding.UTF8.GetBytes("0123456789");
    private static readonly string BodySha = Convert.ToHexString(SHA256.HashData(Body));

    [Fact]
    public async Task ADownloadResumesFromItsPartWithARange()
    {
        var dest = Path.Combine(Home.TempDir(), "f.bin");
        File.WriteAllBytes(dest + ".part", Body[..4]);
        var handler = new FakeHttp(r => FakeHttp.Ranged(r, Body));
        long reported = 0;

        await new FileDownloader(new HttpClient(handler)).DownloadAsync("http://localhost/f", dest, Body.Length, BodySha, n => reported += n);

        Assert.Equal(4, handler.Requests.Single().Headers.Range!.Ranges.First().From);
        Assert.Equal(Body, File.ReadAllBytes(dest));
        Assert.Equal(10, reported);
        Assert.False(File.Exists(dest + ".part"));
    }

    [Fact]
    public async Task AServerThatIgnoresTheRangeRestartsFromZero()
    {
        var dest = Path.Combine(Home.TempDir(), "f.bin");
        File.WriteAllBytes(dest + ".part", Body[..4]);
        long reported = 0;

        await new FileDownloader(new HttpClient(new FakeHttp(_ => FakeHttp.Bytes(Body)))).DownloadAsync(
            "http://localhost/f", dest, Body.Length, BodySha, n => reported += n);

        Assert.Equal(Body, File.ReadAllBytes(dest));
        Assert.Equal(10, reported);
    }

    [Fact]
    public async Task AShortBodyKeepsThePartAndAWrongHashDropsIt()
    {
        var dest = Path.Combine(Home.TempDir(), "f.bin");
        var shortBody = new FileDownloader(new HttpClient(new FakeHttp(_ => FakeHttp.Bytes(Body[..3]))));
        var wrong = new FileDownloader(new HttpClient(new FakeHttp(r => FakeHttp.Ranged(r, Encoding.UTF8.GetBytes("0123456780")))));

        await Assert.ThrowsAsync<HttpIOException>(() => shortBody.DownloadAsync("http://localhost/f", dest, 10, BodySha));
        Assert.Equal(3, new FileInfo(dest + ".part").Length);
        await Assert.ThrowsAsync<InvalidDataException>(() => wrong.DownloadAsync("http://localhost/f", dest, 10, BodySha));
        Assert.False(File.Exists(dest + ".part"));
        Assert.False(File.Exists(dest));
    }

    [Theory]
    [InlineData("../x")]
    [InlineData("/etc/x")]
    [InlineData("C:x")]
    [InlineData("a//b")]
    [InlineData("a\\..\\b")]
    public void UnsafeManifestPathsAreRefused(string path)
    {
        var manifest = new FileManifest { Files = { new ManifestFile { Path = path, Sha256 = new string('a', 64) } } };
        Assert.Throws<InvalidDataException>(manifest.Validate);
    }

    [Fact]
    public void DuplicatesAndMalformedHashesAreRefusedAndUrlsEscapeEachSegment()
    {
        var file = new ManifestFile { Path = "a b/c#d", Sha256 = new string('a', 64) };
        var manifest = new FileManifest { BaseUrl = "http://localhost/files/", Files = { file } };

        Assert.Equal("http://localhost/files/a%20b/c%23d", manifest.UrlFor(file));
        manifest.Files.Add(new ManifestFile { Path = "A B/c#d", Sha256 = new string('a', 64) });
        Assert.Throws<InvalidDataException>(manifest.Validate);
        Assert.Throws<InvalidDataException>(new FileManifest { Files = { new ManifestFile { Path = "x", Sha256 = "zz" } } }.Validate);
    }

    [Fact]
    public async Task ASyncThatCannotFitFailsBeforeDownloadingWithBothFigures()
    {
        var client = Home.TempDir();
        var handler = new FakeHttp(_ => FakeHttp.Bytes(Body));
        var sync = new ClientSync(new HttpClient(handler)) { SpaceProbe = _ => new DiskSpace.Volume("v", 5) };
        var manifest = new FileManifest { BaseUrl = "http://localhost", Files = { new ManifestFile { Path = "f", Size = 10, Sha256 = BodySha } } };

        var error = await Assert.ThrowsAsync<IOException>(() => sync.SyncAsync(manifest, client));

        Assert.Equal((10L, 5L), ((long)error.Data[LauncherMessages.RequiredBytesKey]!, (long)error.Data[LauncherMessages.AvailableBytesKey]!));
        Assert.Empty(handler.Requests);
    }

    [Fact]
    public void VolumeContainmentMatchesWholeFolderNames()
    {
        Assert.True(DiskSpace.Contains("/mnt/d", "/mnt/d/x"));
        Assert.False(DiskSpace.Contains("/mnt/d", "/mnt/data"));
        Assert.True(DiskSpace.Contains("/", "/anything"));
    }
}
