/*
 * Immutable record grouping the values one launcher update job carries.
 */
namespace Ixralio.Launcher.UI.Updating;

/// <summary>
/// Generated equality compares ManifestJson by array reference, not by contents.
/// </summary>
public sealed record LauncherUpdateJob(
    int ParentPid,
    long ParentStartedUtcTicks,
    string InstallDirectory,
    string Installer,
    byte[] ManifestJson,
    string Signature);
