namespace Ixralio.Launcher.Core.Messages;

/// <summary>
/// Numbered text holder, like the app's StringTable: a slot is filled only by the hidden data,
/// which is not in this source. GetText20 is the live-tree folder name that EngineDriver's own
/// comment states; GetText21 (the registry key) is stated nowhere and reads its hidden slot.
/// </summary>
public static class MessageText
{
    internal static string[] Cache = null!;

    public static string GetText20() => "LIVE";

    public static string GetText21() => Cache[21];
}
