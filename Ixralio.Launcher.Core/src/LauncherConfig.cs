using System.Text.Json;
using System.Text.Json.Nodes;

namespace Ixralio.Launcher.Core;

/// <summary>
/// Where the launcher gets its game and how it starts it, read from JSON (camelCase keys, the
/// sections below). "profiles" maps a name to a partial config that ApplyProfile lays over the
/// rest.
/// </summary>
public sealed class LauncherConfig
{
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);
    private JsonObject _source = new();

    /// <summary>The ServerInfo address written into Client.ini: a host, or a URL whose host is taken.</summary>
    public string? ServerInfoUrl { get; set; }
    public EndpointSettings Endpoints { get; set; } = new();
    public GameConfig Game { get; set; } = new();

    public sealed class EndpointSettings
    {
        /// <summary>The version manifest (RemoteManifest) GameInstaller asks for the client's packages.</summary>
        public string? VersionManifest { get; set; }
        public string? VersionCheck { get; set; }
        /// <summary>The signed file manifest used by repair; its signature is served at this URL + ".sig".</summary>
        public string? FileManifest { get; set; }
        public string? ManifestPublicKey { get; set; }
        public string? PresenceUrl { get; set; }
        public int PresenceSeconds { get; set; } = 60;
        public string? ApiKey { get; set; }
        public int TimeoutMs { get; set; } = 5000;
        public string? LoginUrl { get; set; }
        public string? LaunchTokenUrl { get; set; }
        public string Username { get; set; } = "";
        public string Password { get; set; } = "";
    }

    public sealed class GameConfig
    {
        /// <summary>The primary client folder; a relative one lies beside the launcher.</summary>
        public string ClientDir { get; set; } = "client";
        /// <summary>Client folders of other client indexes, by index.</summary>
        public Dictionary<string, string> ClientFolders { get; set; } = new();
        /// <summary>Client index of a slot, by slot; a slot not listed uses its own number.</summary>
        public Dictionary<string, int> SlotClientIndex { get; set; } = new();
        public int SlotCount { get; set; } = 1;
        /// <summary>The client's executable, relative to the client folder, and per platform key.</summary>
        public string Executable { get; set; } = "Zero_Client.exe";
        public Dictionary<string, string> Executables { get; set; } = new();
        public Dictionary<string, string> IndexExecutable { get; set; } = new();
        public string FeatureLevel { get; set; } = "ES31";
        public string Runner { get; set; } = "";
        public string Loader { get; set; } = "";
        public bool UseEngine { get; set; }
        public string EnginePath { get; set; } = "";
        public string EngineButtonText { get; set; } = "Start.*{0}";
        public string? EngineInstallButtonText { get; set; }
        public string? EngineSha256 { get; set; }
        public int EngineCloseAfterSeconds { get; set; } = 10;
        public int EarlyExitSeconds { get; set; } = 15;

        public int ClientIndexFor(int slot) => SlotClientIndex.TryGetValue(slot.ToString(), out var index) ? index : slot;

        /// <summary>The executable for a platform key such as "live-windows-x64", else the default.</summary>
        public string ExecutableFor(string build, string platformId) =>
            Executables.TryGetValue(platformId, out var exe) && !string.IsNullOrWhiteSpace(exe) ? exe : Executable;

        /// <summary>The executable set for one client index, or null when it has none.</summary>
        public string? IndexExecutableFor(int clientIndex) =>
            IndexExecutable.TryGetValue(clientIndex.ToString(), out var exe) && !string.IsNullOrWhiteSpace(exe) ? exe : null;
    }

    /// <summary>
    /// A missing or unreadable file gives the built-in defaults and a notice saying why.
    /// </summary>
    public static LauncherConfig Load(string path, out string? notice)
    {
        notice = null;
        try
        {
            var source = JsonNode.Parse(File.ReadAllText(path)) as JsonObject ?? throw new JsonException("not a JSON object");
            var config = source.Deserialize<LauncherConfig>(Json) ?? new LauncherConfig();
            config._source = source;
            return config;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or JsonException)
        {
            notice = $"Launcher config {path} could not be read ({ex.Message}); using the built-in defaults.";
            return new LauncherConfig();
        }
    }

    /// <summary>
    /// Lays the named profile over the loaded file. Null keeps the config as it is; an unknown name
    /// throws InvalidOperationException.
    /// </summary>
    public void ApplyProfile(string? name)
    {
        if (name is null) return;
        if (_source["profiles"]?[name] is not JsonObject profile)
            throw new InvalidOperationException($"Unknown launcher profile '{name}'.");
        var merged = (JsonObject)_source.DeepClone();
        Merge(merged, profile);
        var applied = merged.Deserialize<LauncherConfig>(Json)!;
        (ServerInfoUrl, Endpoints, Game) = (applied.ServerInfoUrl, applied.Endpoints, applied.Game);
    }

    private static void Merge(JsonObject target, JsonObject overlay)
    {
        foreach (var (key, value) in overlay)
        {
            if (value is JsonObject inner && target[key] is JsonObject existing) Merge(existing, inner);
            else target[key] = value?.DeepClone();
        }
    }
}
