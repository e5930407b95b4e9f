/*
 * Immutable records carrying file and byte counts for sync progress and sync results.
 */
namespace Ixralio.Launcher.Core;

public sealed record SyncProgress(int FilesDone, int FilesTotal, long Bytes, long BytesTotal);
public sealed record SyncResult(int Checked, int Downloaded, long BytesDownloaded);
