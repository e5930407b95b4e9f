using System.Net.Http.Json;
using System.Text.Json.Serialization;

namespace Ixralio.Launcher.Core;

/// <summary>
/// Счётчик «сейчас играют»: лаунчер шлёт POST {machineId, version, build, nick}
/// и получает число активных игроков (online). Ошибки не всплывают — вместо них null.
/// </summary>
public sealed class Presence
{
    /// <summary>machineId = первые 24 hex-символа sha256(machineName + userName)
    /// в нижнем регистре; при ошибке — "unknown".</summary>
    public static string MachineId()
    {
        try
        {
            // The "|presence" suffix is part of the hashed input, so the ID changes if the machine
            // name or user name changes.
            string raw = Environment.MachineName + "|" + Environment.UserName + "|presence";
            // The 32-byte hash gives 64 upper-case hex chars. The first 24 are kept and
            // lower-cased.
            return Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(
                       System.Text.Encoding.UTF8.GetBytes(raw)))[..24].ToLowerInvariant();
        }
        catch { return "unknown"; }
    }

    /// <summary>
    /// Lower-case property names are serialized as the JSON keys: machineId, version, build, nick.
    /// </summary>
    public sealed record Beat(string machineId, string version, string build, string? nick);
    public sealed record Reply(int online, int total);

    /// <summary>Возвращает число игроков онлайн; null — при неуспешном ответе или
    /// любой ошибке.</summary>
    public static async Task<int?> BeatAsync(HttpClient http, string url, string? apiKey,
                                             string build, string? nick, CancellationToken ct)
    {
        try
        {
            using var req = new HttpRequestMessage(HttpMethod.Post, url)
            {
                Content = JsonContent.Create(new Beat(MachineId(), "1.0.1", build, nick)),
            };
            if (!string.IsNullOrWhiteSpace(apiKey))
                req.Headers.TryAddWithoutValidation("X-Api-Key", apiKey);
            using var resp = await http.SendAsync(req, ct);
            // A non-success status, an empty or null body, and any exception all give null, never
            // a thrown error.
            return resp.IsSuccessStatusCode ? (await resp.Content.ReadFromJsonAsync<Reply>(ct))?.online : null;
        }
        catch { return null; }
    }
}
