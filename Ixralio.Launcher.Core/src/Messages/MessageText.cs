namespace Ixralio.Launcher.Core.Messages;

/// <summary>
/// Numbered text holder, like the app's StringTable: each slot is filled only by the hidden data,
/// which is not in this source, so every getter reads its hidden slot and no text is given here.
/// </summary>
public static class MessageText
{
    internal static string[] Cache = null!;

    public static string GetText20() => Cache[20];

    public static string GetText21() => Cache[21];
}
