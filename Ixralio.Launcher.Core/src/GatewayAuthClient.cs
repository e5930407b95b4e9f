/*
 * Posts a username and password as JSON to a login endpoint and returns the trimmed response body
 * as a token, turning specific HTTP statuses into distinct exceptions.
 */
using System.Net.Http.Json;

namespace Ixralio.Launcher.Core;

public sealed class GatewayAuthClient
{
    private readonly HttpClient _http;
    private readonly Uri _endpoint;

    public GatewayAuthClient(HttpClient http, string loginUrl)
    {
        _http = http;
        _endpoint = new Uri(loginUrl);
        if (_endpoint.Scheme != Uri.UriSchemeHttps && !_endpoint.IsLoopback)
            throw new InvalidOperationException(LaunchStrings.InsecureGatewayUrl);
    }

    public async Task<string> LoginAsync(
        string username, string password, CancellationToken ct = default)
    {
        using var response = await _http.PostAsJsonAsync(
            _endpoint, new { username, password }, ct);
        // Both 400 and 401 are reported as bad credentials; other failures reach
        // EnsureSuccessStatusCode.
        if (response.StatusCode is System.Net.HttpStatusCode.BadRequest
            or System.Net.HttpStatusCode.Unauthorized)
            throw new UnauthorizedAccessException(LaunchStrings.InvalidUsernameOrPassword);
        if (response.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
            throw new InvalidOperationException(LaunchStrings.TooManyLoginAttempts);
        response.EnsureSuccessStatusCode();
        var token = (await response.Content.ReadAsStringAsync(ct)).Trim();
        // Only the shape is checked: exactly two dots, giving three segments.
        if (token.Count(c => c == '.') != 2)
            throw new InvalidDataException(LaunchStrings.MalformedGatewayToken);
        return token;
    }
}
