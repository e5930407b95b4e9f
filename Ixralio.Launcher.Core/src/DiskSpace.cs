/*
 * Finds which volume a directory lives on and how much space is free there, after following any
 * symbolic links in its path. On Windows, kernel32 reports the volume root and the bytes available
 * to the caller. Elsewhere, the mount whose root is the longest match for the resolved path wins,
 * chosen with Contains.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace Ixralio.Launcher.Core;

/// Which mount a directory is on, and how much space is free there.
internal static class DiskSpace
{
    internal readonly record struct Volume(string Id, long Available);

    internal static Volume ForDirectory(string directory)
    {
        var path = ResolveLinks(directory);
        if (OperatingSystem.IsWindows())
        {
            // Buffer sized for extended-length Windows paths.
            var volume = new StringBuilder(32768);
            if (!GetVolumePathName(path, volume, volume.Capacity))
                throw new Win32Exception(Marshal.GetLastWin32Error());
            if (!GetDiskFreeSpaceEx(volume.ToString(), out var available, out _, out _))
                throw new Win32Exception(Marshal.GetLastWin32Error());
            // The unsigned count is capped before the cast so it cannot turn negative.
            return new(volume.ToString(), (long)Math.Min(available, long.MaxValue));
        }

        // Drive enumeration runs one call at a time, and First throws when no mount contains the
        // path.
        lock (MountEnumerationLock)
        {
            var mount = DriveInfo.GetDrives()
                .Where(d => Contains(d.RootDirectory.FullName, path))
                .OrderByDescending(d => d.RootDirectory.FullName.Length)
                .First();
            return new(mount.Name, mount.AvailableFreeSpace);
        }
    }

    /// True when `path` names `root` itself or a directory inside it.
    internal static bool Contains(string root, string path)
    {
        root = Path.TrimEndingDirectorySeparator(root);
        // The separator check keeps /mnt/a from containing /mnt/ab, and a root of / contains every
        // absolute path.
        return path.Equals(root, StringComparison.Ordinal)
            || path.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal)
            || (root == Path.DirectorySeparatorChar.ToString() && path.StartsWith(root, StringComparison.Ordinal));
    }

    /// Resolves symlinks even when the leaf does not exist yet.
    private static string ResolveLinks(string directory)
    {
        var full = Path.GetFullPath(directory);
        var current = Path.GetPathRoot(full)!;
        // Each prefix that is a link is replaced by its final target, so later parts are appended
        // to the resolved path. Parts that do not exist yet are kept as written.
        foreach (var part in full[current.Length..].Split(Path.DirectorySeparatorChar, StringSplitOptions.RemoveEmptyEntries))
        {
            current = Path.Combine(current, part);
            var link = new DirectoryInfo(current);
            if (link.LinkTarget != null) current = link.ResolveLinkTarget(returnFinalTarget: true)?.FullName ?? current;
        }
        return current;
    }

    [DllImport("kernel32.dll", EntryPoint = "GetVolumePathNameW", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Unicode)]
    private static extern bool GetVolumePathName(string path, StringBuilder volume, int length);

    [DllImport("kernel32.dll", EntryPoint = "GetDiskFreeSpaceExW", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Unicode)]
    private static extern bool GetDiskFreeSpaceEx(
        string path, out ulong available, out ulong total, out ulong free);

    private static readonly object MountEnumerationLock = new();
}
