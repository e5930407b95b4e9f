namespace Ixralio.Launcher.Core;

/// <summary>
/// Messages and names used by ClientSync. The disk-full message is built as
/// DiskFull1 + required + DiskFull2 + available + DiskFull3, and DiskFull4 and DiskFull5 are
/// the Data keys that carry the same two figures. The state file's temp copy is named
/// path + PendingInfix + a Guid in the Staged format + PendingSuffix.
/// </summary>
public static class LauncherMessages
{
    public const string DiskFull1 = "Not enough disk space: ";
    public const string DiskFull2 = " bytes are needed and ";
    public const string DiskFull3 = " bytes are free.";
    public const string DiskFull4 = "RequiredBytes";
    public const string DiskFull5 = "AvailableBytes";
    public const string Unsafe1 = "Manifest path escapes the client folder: ";
    public const string FileWriteFailed = "Could not write the client files.";
    public const string PendingInfix = ".";
    public const string Staged = "N";
    public const string PendingSuffix = ".tmp";
}
