namespace Ixralio.Launcher.UI;

/// <summary>The launcher's names on disk and in process names.</summary>
public static class AppBrand
{
    /// <summary>Folder under the local application data that holds the update cache.</summary>
    public const string IdentifierFolder = "Ixralio";

    /// <summary>The brand part of the game's process name.</summary>
    public const string SafeId = "Ixralio";
}
