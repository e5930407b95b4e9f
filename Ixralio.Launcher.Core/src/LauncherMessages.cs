namespace Ixralio.Launcher.Core;

/// <summary>
/// Messages and names used by ClientSync. The disk-full message is built as
/// NotEnoughSpace + required + BytesNeededAnd + available + BytesFree, and RequiredBytesKey and
/// AvailableBytesKey are the Data keys that carry the same two figures. The state file's temp copy
/// is named path + PendingInfix + a Guid in the TempGuidFormat format + PendingSuffix.
/// </summary>
public static class LauncherMessages
{
    public const string NotEnoughSpace = "Not enough disk space: ";
    public const string BytesNeededAnd = " bytes are needed and ";
    public const string BytesFree = " bytes are free.";
    public const string RequiredBytesKey = "RequiredBytes";
    public const string AvailableBytesKey = "AvailableBytes";
    public const string PathEscapesClient = "Manifest path escapes the client folder: ";
    public const string FileWriteFailed = "Could not write the client files.";
    public const string PendingInfix = ".";
    public const string TempGuidFormat = "N";
    public const string PendingSuffix = ".tmp";
}
