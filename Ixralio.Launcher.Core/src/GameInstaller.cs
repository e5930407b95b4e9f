/*
 * Decides whether a client directory needs a full install, a patch or nothing, by comparing a
 * locally stored revision with a remote JSON manifest. Both public entry points feed
 * InstallFromManifestAsync. A client counts as installed when its executable exists and the
 * package installer does not mark the directory incomplete. After a base install or a patch
 * succeeds, the manifest's BuildRevision is stored as the local revision, so the next call can
 * skip the work.
 */
using System.Net.Http.Json;

namespace Ixralio.Launcher.Core;

public sealed class GameInstaller
{
    private readonly HttpClient _http;
    public GameInstaller(HttpClient http) => _http = http;

    public Task<InstallOutcome> EnsureInstalledAsync(string versionUrl, string platformKey,
        string clientDir, string executableRelPath,
        IProgress<InstallProgress>? progress = null, CancellationToken ct = default)
        => InstallFromManifestAsync(versionUrl, new[] { platformKey }, LaunchStrings.OsVersionWindows,
                                    clientDir, executableRelPath, progress, ct);

    public Task<InstallOutcome> EnsureAsync(string versionUrl, string build, PlatformInfo platform,
        string clientDir, string executableRelPath,
        IProgress<InstallProgress>? progress = null, CancellationToken ct = default)
        => InstallFromManifestAsync(
            versionUrl + (versionUrl.Contains('?') ? "&" : "?") + platform.Query(build),
            platform.Keys(build), platform.OsVersion, clientDir, executableRelPath, progress, ct);

    private async Task<InstallOutcome> InstallFromManifestAsync(
        string manifestUrl, IReadOnlyList<string> platformKeys, string osVersion,
        string clientDir, string executableRelPath,
        IProgress<InstallProgress>? progress, CancellationToken ct)
    {
        bool installed = IsInstalled(clientDir, executableRelPath);
        int localRev = ReadLocalRevision(clientDir);

        // An installed client with a negative revision skips the manifest fetch, so this method
        // never patches it.
        if (installed && localRev < 0)
            return InstallOutcome.AlreadyInstalled; // no remote check: use what is there

        var manifest = await _http.GetFromJsonAsync<RemoteManifest>(manifestUrl, ct)
                       ?? throw new InvalidOperationException(LaunchStrings.InvalidManifestResponse);

        if (!installed)
        {
            var basePackage = PackageSelector.Pick(manifest.BaseInstalls, platformKeys, osVersion, LaunchStrings.KindInstallation).Info;
            await new PackageInstaller(_http).InstallAsync(basePackage, clientDir, progress, ct);
            await SetLocalRevisionAsync(clientDir, manifest.BuildRevision, ct);
            return InstallOutcome.Installed;
        }

        // With local 12 and manifest 12 nothing happens; with local 11 a patch is looked for.
        if (localRev >= manifest.BuildRevision) return InstallOutcome.AlreadyInstalled;

        var patch = PackageSelector.TryPick(manifest.Patches, platformKeys, osVersion);
        // When no patch matches, the revision is left unwritten, so the next call checks again.
        if (patch is null) return InstallOutcome.AlreadyInstalled;

        await new PackageInstaller(_http).InstallAsync(patch.Value.Info, clientDir, progress, ct);
        await SetLocalRevisionAsync(clientDir, manifest.BuildRevision, ct);
        return InstallOutcome.Updated;
    }

    public static bool IsInstalled(string clientDir, string executableRelPath) =>
        File.Exists(Path.Combine(clientDir, executableRelPath)) && !PackageInstaller.IsIncomplete(clientDir);

    public static int ReadLocalRevision(string clientDir) => ClientIni.ReadRevision(clientDir);

    private static Task SetLocalRevisionAsync(string clientDir, int revision, CancellationToken ct)
    { ClientIni.WriteRevision(clientDir, revision); return Task.CompletedTask; }
}
