using System.Security.Cryptography;
using System.Text.Json;
using Ixralio.Launcher.Core;

namespace Ixralio.Launcher.UI.Updating;

/// <summary>
/// A signed launcher release: its version, its files (the installer first), and the exact bytes
/// and signature it was verified from, which the update helper verifies again.
/// </summary>
public sealed record LauncherRelease(string Version, FileManifest Files, byte[] Json, string Signature);

/// <summary>
/// Checks for and downloads launcher releases. The release manifest's URL is the setting
/// IXRALIO_LAUNCHER_UPDATE_URL; its signature is served beside it with ".sig" appended. With no
/// URL set there is never an update.
/// </summary>
public sealed class LauncherUpdateClient
{
    public const string UrlVariable = "IXRALIO_LAUNCHER_UPDATE_URL";

    /// <summary>
    /// The key releases are signed with. The launcher's own key is not in this source: this is the
    /// public half of the stand-in server's update key (stubs/StandInServer/update-key.pem).
    /// </summary>
    internal const string TrustedKeyPem = """
        -----BEGIN PUBLIC KEY-----
        MFkwEwYHKoZIzj0CAQYIKoZIzj0DAQcDQgAENG5Qo/pjfPKbESe8o9B5fEK8b/kS
        lmBxq8ZLFWI5/4mudHNDY2ocNtFqizK+rAHFNJKFKP7VFmmBDlT6+JhEMg==
        -----END PUBLIC KEY-----
        """;

    private readonly HttpClient _http;
    private readonly string _userAgent;

    public LauncherUpdateClient(HttpClient http, string userAgent)
    {
        _http = http;
        _userAgent = userAgent;
    }

    /// <summary>The signed release when it is newer than currentVersion, else null.</summary>
    public async Task<LauncherRelease?> CheckAsync(string currentVersion, CancellationToken ct)
    {
        var url = Environment.GetEnvironmentVariable(UrlVariable);
        if (string.IsNullOrWhiteSpace(url)) return null;
        var json = await GetAsync(url, ct);
        var signature = System.Text.Encoding.UTF8.GetString(await GetAsync(url + ".sig", ct));
        var release = Parse(json, signature, url);
        return Version.Parse(release.Version) > Version.Parse(currentVersion) ? release : null;
    }

    /// <summary>
    /// Downloads the release's first file to cacheRoot/version/path, checked against its signed size
    /// and SHA-256 (resuming a partial download), and returns that path.
    /// </summary>
    public async Task<string> DownloadAsync(LauncherRelease release, string cacheRoot, IProgress<SyncProgress>? progress,
        CancellationToken ct)
    {
        var file = release.Files.Files[0];
        var target = Path.Combine(cacheRoot, release.Version, file.Path);
        long done = 0;
        await new FileDownloader(_http).DownloadAsync(release.Files.UrlFor(file), target, file.Size, file.Sha256,
            n => progress?.Report(new SyncProgress(0, 1, done += n, file.Size)), ct);
        progress?.Report(new SyncProgress(1, 1, file.Size, file.Size));
        return target;
    }

    /// <summary>
    /// Verifies the signature over the raw bytes before anything is parsed, then reads the version
    /// and the file list. A relative baseUrl in the manifest resolves against baseUrl.
    /// </summary>
    public static LauncherRelease Parse(byte[] json, string signature, string baseUrl)
    {
        var files = FileManifest.ParseSigned(json, signature, TrustedKeyPem);
        using var document = JsonDocument.Parse(json);
        var version = document.RootElement.GetProperty("version").GetString() ?? "";
        // The version names a cache folder, so only a plain version number is accepted.
        if (!System.Version.TryParse(version, out _) || files.Files.Count == 0)
            throw new InvalidDataException("Launcher release manifest is malformed.");
        files.BaseUrl = new Uri(new Uri(baseUrl), files.BaseUrl).ToString();
        return new LauncherRelease(version, files, json, signature);
    }

    private async Task<byte[]> GetAsync(string url, CancellationToken ct)
    {
        using var request = new HttpRequestMessage(HttpMethod.Get, url);
        request.Headers.UserAgent.ParseAdd(_userAgent);
        using var response = await _http.SendAsync(request, ct);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsByteArrayAsync(ct);
    }
}
