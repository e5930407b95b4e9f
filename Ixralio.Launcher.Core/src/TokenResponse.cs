using System.Text.Json.Serialization;

namespace Ixralio.Launcher.Core;

/// <summary>
/// Property names match the server's PascalCase keys. A missing field stays "" rather than null.
/// </summary>
public sealed class TokenResponse
{
    [JsonPropertyName("LauncherToken")]      public string LauncherToken { get; set; } = "";
    [JsonPropertyName("LaunchGameInstanceID")] public string LaunchGameInstanceID { get; set; } = "";
}
