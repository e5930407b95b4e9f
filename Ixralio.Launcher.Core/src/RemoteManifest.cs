using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Ixralio.Launcher.Core;

/// <summary>
/// The wire schema of the remote manifest: per package, a download plus its SHA-256.
/// </summary>
public sealed class RemoteManifest
{
    [JsonPropertyName("buildRevision")]
    public int BuildRevision { get; set; }

    /// <summary>
    /// When the property is absent from the JSON, the initializer leaves an empty dictionary rather
    /// than null.
    /// </summary>
    [JsonPropertyName("baseInstalls")]
    public Dictionary<string, PackageInfo> BaseInstalls { get; set; } = new();

    [JsonPropertyName("patches")]
    public Dictionary<string, PackageInfo> Patches { get; set; } = new();
}
