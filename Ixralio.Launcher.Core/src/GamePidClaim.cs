using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Ixralio.Launcher.Core;

/// <summary>
/// Concurrency-safe pid→slot ownership. Launches can run at once, so the
/// check-then-act inside TryClaim is a single atomic ConcurrentDictionary op.
/// </summary>
public static class GamePidClaim {
    const uint PROCESS_QUERY_LIMITED_INFORMATION = 0x1000;

    /// Parent pid via NtQueryInformationProcess (PROCESS_BASIC_INFORMATION
    /// layout); -1 when the query fails (process gone / access denied).
    public static int ParentPid(int pid) {
        var h = OpenProcess(PROCESS_QUERY_LIMITED_INFORMATION, false, pid);
        if (h == IntPtr.Zero) return -1;
        try {
            var info = new ProcessBasicInformation();
            // Class 0 is ProcessBasicInformation and status 0 is success. The parent pid is the
            // one recorded at creation, even if that parent has since exited.
            return NtQueryInformationProcess(h, 0, ref info, Marshal.SizeOf<ProcessBasicInformation>(), out _) == 0
                ? (int)info.InheritedFromUniqueProcessId : -1;
        } finally { CloseHandle(h); }
    }

    static readonly ConcurrentDictionary<int, int> owner = new();

    /// <summary>
    /// Claims a new game pid (one not in <paramref name="before"/>) for this slot,
    /// in ascending pid order:
    ///   1. a pid equal to startedPid or whose parent is startedPid;
    ///   2. otherwise, only when allowAnyUnclaimed, any pid not yet claimed.
    /// Returns -1 when nothing could be claimed.
    /// </summary>
    public static int TryClaim(int slot, int startedPid, ISet<int> before, bool allowAnyUnclaimed) {
        // Ascending pid order makes concurrent callers try candidates in the same sequence.
        // StartsWith also accepts longer names beginning with Zero_Client.
        var candidates = Process.GetProcesses()
            .Where(p => p.ProcessName.StartsWith("Zero_Client", StringComparison.OrdinalIgnoreCase) && !before.Contains(p.Id))
            .Select(p => p.Id)
            .OrderBy(id => id)
            .ToList();
        foreach (var c in candidates)
            if ((c == startedPid || ParentPid(c) == startedPid) && owner.TryAdd(c, slot)) return c;
        if (!allowAnyUnclaimed) return -1;
        // This fallback ignores parentage; pids held by any slot are skipped.
        foreach (var c in candidates) if (owner.TryAdd(c, slot)) return c;
        return -1;
    }

    /// <summary>
    /// Releasing a pid that was never claimed does nothing.
    /// </summary>
    public static void Release(int pid) => owner.TryRemove(pid, out _);

    [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
    static extern IntPtr OpenProcess(uint access, bool inheritHandle, int pid);

    [System.Runtime.InteropServices.DllImport("kernel32.dll")]
    static extern bool CloseHandle(IntPtr h);

    [System.Runtime.InteropServices.DllImport("ntdll.dll")]
    static extern int NtQueryInformationProcess(IntPtr h, int cls, ref ProcessBasicInformation info, int len, out int ret);

    // PROCESS_BASIC_INFORMATION layout.
    struct ProcessBasicInformation {
        public IntPtr Reserved1, PebBaseAddress, Reserved2, Reserved3,
                      UniqueProcessId, InheritedFromUniqueProcessId;
    }
}
