using System.Text.Json.Serialization;

namespace Ixralio.Launcher.Core;

/// <summary>One version of one package: where to fetch it, and how to verify it.</summary>
public sealed class PackageInfo
{
    [JsonPropertyName("url")]
    public string Url { get; set; } = "";

    /// <summary>Hex SHA-256 of the zip this entry points at.</summary>
    [JsonPropertyName("sha256")]
    public string Sha256 { get; set; } = "";

    /// <summary>
    /// Used as the download total when the response has no Content-Length. Also reported as both
    /// values in the Verifying, Extracting and Done progress stages.
    /// </summary>
    [JsonPropertyName("sizeBytes")]
    public long SizeBytes { get; set; }

    /// <summary>Minimum host OS version.</summary>
    [JsonPropertyName("minOsVersion")]
    public string MinOsVersion { get; set; } = "";
}
