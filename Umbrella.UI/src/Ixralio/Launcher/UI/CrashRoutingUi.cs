using Ixralio.Launcher.Core;

namespace Ixralio.Launcher.UI;

/// <summary>
/// Points the client's crash reporter at the URL set in IXRALIO_CRASH_ROUTING_URL. With none set,
/// CrashRouting touches nothing.
/// </summary>
public static class CrashRoutingUi
{
    public const string UrlVariable = "IXRALIO_CRASH_ROUTING_URL";

    public static string ResolveUrl() => Environment.GetEnvironmentVariable(UrlVariable)?.Trim() ?? "";

    public static int Apply(string clientDir, string url, Action<string> log) => CrashRouting.Apply(clientDir, url, log);
}
