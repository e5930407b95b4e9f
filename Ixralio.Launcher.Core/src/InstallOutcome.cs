/*
 * Enums naming an install's three possible results and its five stages.
 */
namespace Ixralio.Launcher.Core;

public enum InstallOutcome
{
    AlreadyInstalled,
    Installed,
    Updated,
}

public enum InstallStage
{
    Downloading,
    Verifying,
    Extracting,
    Done,
    Cleanup,
}
