using System.Diagnostics;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace Ixralio.Launcher.Core;

/// <summary>
/// Installs, repairs and prepares one client folder for launch, as the config describes:
/// GameInstaller for the packages, ClientSync for the signed file manifest, Client.ini for the
/// ServerInfo address, the login gateway and launch token, and GameCommand for the process.
/// </summary>
public sealed class LaunchFlow
{
    private readonly LauncherConfig _config;
    private readonly HttpClient _http;

    public LaunchFlow(LauncherConfig config, HttpClient http)
    {
        _config = config;
        _http = http;
    }

    /// <summary>A slot's own client folder; null means the primary one.</summary>
    public string? ClientDirOverride { get; init; }

    /// <summary>When set (the default for a real launch), PrepareAsync writes the ServerInfo address into Client.ini.</summary>
    public bool ApplyServerInfoUrl { get; init; } = true;

    /// <summary>When set (the default for a real launch), the configured loader starts the game.</summary>
    public bool RunLoader { get; init; } = true;

    public string ClientDir => Resolve(ClientDirOverride ?? _config.Game.ClientDir);

    public string? ClientFolderFor(int index) =>
        _config.Game.ClientFolders.TryGetValue(index.ToString(), out var folder) && !string.IsNullOrWhiteSpace(folder) ? folder : null;

    public bool IsClientInstalled(string build) => GameInstaller.IsInstalled(ClientDir, Executable(build));

    /// <summary>Installs or patches the client; returns the executable's full path and what was done.</summary>
    public async Task<(string Exe, InstallOutcome Outcome)> EnsureClientAsync(string build,
        IProgress<InstallProgress>? progress, CancellationToken ct)
    {
        var exe = Executable(build);
        var outcome = await new GameInstaller(_http).EnsureAsync(
            _config.Endpoints.VersionManifest ?? throw new InvalidOperationException("No version manifest is configured."),
            build, PlatformInfo.Detect(), ClientDir, exe, progress, ct);
        return (Path.GetFullPath(Path.Combine(ClientDir, exe)), outcome);
    }

    /// <summary>Syncs the client folder to the signed file manifest; repair rehashes every file.</summary>
    public async Task<SyncResult> SyncClientAsync(bool repair, IProgress<InstallProgress>? progress, CancellationToken ct)
    {
        var url = _config.Endpoints.FileManifest ?? throw new InvalidOperationException("No file manifest is configured.");
        var json = await _http.GetByteArrayAsync(url, ct);
        var signature = await _http.GetStringAsync(url + ".sig", ct);
        var manifest = FileManifest.ParseSigned(json, signature,
            _config.Endpoints.ManifestPublicKey ?? throw new InvalidOperationException("No manifest public key is configured."));
        return await new ClientSync(_http).SyncAsync(manifest, ClientDir, repair,
            progress is null ? null : new Relay(p => progress.Report(new InstallProgress(InstallStage.Downloading, p.Bytes, p.BytesTotal))), ct);
    }

    /// <summary>
    /// Ensures the client, brings a linked slot's saves up to date, points Client.ini at the
    /// ServerInfo address, logs in, and builds the game's process.
    /// </summary>
    public async Task<ProcessStartInfo> PrepareAsync(string build, int clientIndex, GameSettings settings,
        IProgress<InstallProgress>? progress, CancellationToken ct = default, Action<string>? log = null)
    {
        var (exe, _) = await EnsureClientAsync(build, progress, ct);
        if (ClientDirOverride != null) SlotPatchSave.Sync(Resolve(_config.Game.ClientDir), ClientDir, log);
        if (ApplyServerInfoUrl && !string.IsNullOrWhiteSpace(_config.ServerInfoUrl))
            ClientIni.SetServerInfoUrl(ClientDir, Uri.TryCreate(_config.ServerInfoUrl, UriKind.Absolute, out var server)
                ? server.Authority : _config.ServerInfoUrl);
        if (_config.Game.IndexExecutableFor(clientIndex) is { } custom)
            exe = Path.GetFullPath(Path.Combine(ClientDir, custom));

        string token = "", instanceId = "";
        var e = _config.Endpoints;
        if (!string.IsNullOrWhiteSpace(e.LoginUrl))
        {
            token = await new GatewayAuthClient(_http, e.LoginUrl).LoginAsync(e.Username, e.Password, ct);
            if (!string.IsNullOrWhiteSpace(e.LaunchTokenUrl))
            {
                using var request = new HttpRequestMessage(HttpMethod.Post, e.LaunchTokenUrl);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                using var response = await _http.SendAsync(request, ct);
                response.EnsureSuccessStatusCode();
                var launch = await response.Content.ReadFromJsonAsync<TokenResponse>(ct) ?? new TokenResponse();
                (token, instanceId) = (launch.LauncherToken, launch.LaunchGameInstanceID);
            }
        }

        var loader = RunLoader && !string.IsNullOrWhiteSpace(_config.Game.Loader) ? Resolve(_config.Game.Loader) : null;
        return GameCommand.Build(exe, token, instanceId, clientIndex, settings, _config.Game.FeatureLevel, _config.Game.Runner, loader);
    }

    private string Executable(string build) => _config.Game.ExecutableFor(build, PlatformId.Current(build));

    private static string Resolve(string folder) =>
        Path.GetFullPath(Path.IsPathRooted(folder) ? folder : Path.Combine(AppContext.BaseDirectory, folder));

    private sealed class Relay(Action<SyncProgress> report) : IProgress<SyncProgress>
    {
        public void Report(SyncProgress value) => report(value);
    }
}
