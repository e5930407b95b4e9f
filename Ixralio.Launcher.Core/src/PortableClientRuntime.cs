namespace Ixralio.Launcher.Core;

/// <summary>
/// Small fix-ups that let a client folder run wherever it was unpacked.
/// </summary>
public static class PortableClientRuntime
{
    /// <summary>Trims the manifest addresses and key; a blank one counts as not set.</summary>
    public static void NormalizeOfficialManifest(LauncherConfig config)
    {
        var e = config.Endpoints;
        e.VersionManifest = Normalize(e.VersionManifest);
        e.FileManifest = Normalize(e.FileManifest);
        e.ManifestPublicKey = Normalize(e.ManifestPublicKey);
    }

    /// <summary>Creates the folder that holds the executable.</summary>
    public static void EnsureParentPath(string exe) => Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(exe))!);

    /// <summary>Creates the game's working (bin) folder.</summary>
    public static void EnsureParentPathInGameBin(string workingDirectory)
    {
        if (!string.IsNullOrWhiteSpace(workingDirectory)) Directory.CreateDirectory(workingDirectory);
    }

    private static string? Normalize(string? value) => string.IsNullOrWhiteSpace(value) ? null : value.Trim();
}
