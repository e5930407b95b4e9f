using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Ixralio.Launcher.Core;

// Syncs a local client directory to the generated manifest. A local per-file cache
// stamped with size + mtime skips files without rehashing, and the cache itself is
// written through a temp file and an overwriting move so it is never left half-written.
public sealed class ClientSync
{
    public const string StateFile = ".mir4sync.json";

    private readonly FileDownloader _downloader;

    internal Func<string, DiskSpace.Volume> SpaceProbe { get; init; } = DiskSpace.ForDirectory;
    internal Func<string, FileMode, Stream>? OpenPartial { get; init; }
    internal Action<string, IDictionary<string, Stamp>>? WriteState { get; init; }

    /// <summary>
    /// This count is used only when every volume can hold its whole demand. Otherwise downloads run
    /// one at a time.
    /// </summary>
    public int Parallelism { get; init; } = 4;

    public ClientSync(HttpClient http) => _downloader = new FileDownloader(http);

    public async Task<SyncResult> SyncAsync(FileManifest manifest, string clientDir,
        bool repair = false, IProgress<SyncProgress>? progress = null, CancellationToken ct = default)
    {
        manifest.Validate();
        Directory.CreateDirectory(clientDir);
        // The trailing separator keeps the prefix test in LocalPath from approving a sibling
        // folder: with root "C:\Game\", the path "C:\GameX\a" is rejected.
        String root = Path.GetFullPath(clientDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

        // -Repair discards the cache rather than trusting it, so one that has itself
        // gone bad is self-correcting; parked .part data is kept either way.
        Dictionary<string, Stamp> cache = repair ? [] : LoadState(clientDir);
        // State is rebuilt from scratch, so entries for files no longer in the manifest drop out.
        // It is concurrent because Fetch writes to it from parallel workers.
        var state = new ConcurrentDictionary<string, Stamp>();

        // Cheap pass: stat against the cache; only unknown-or-changed files pay for hashing.
        var todo = new ConcurrentBag<ManifestFile>();
        foreach (ManifestFile f in manifest.Files) {
            String local = LocalPath(root, f);
            if (await IsCurrentAsync(local, f, cache.GetValueOrDefault(f.Path), ct)) {
                state[f.Path] = Stamp.Of(local, f.Sha256);
            } else {
                todo.Add(f);
            }
        }

        int threads = CheckSpace(root, todo);

        long downloadedBytes = 0;
        int downloadedFiles = 0;
        int needed = todo.Count;
        // The sum is taken in BigInteger so huge manifest sizes cannot overflow, then clamped. Two
        // files of long.MaxValue bytes each report a total of long.MaxValue instead of wrapping
        // negative.
        long total = (long)BigInteger.Min(todo.Aggregate(BigInteger.Zero, (sum, f) => sum + f.Size), long.MaxValue);
        progress?.Report(new SyncProgress(0, needed, 0, total));

        // Byte counts arrive from concurrent downloads, so they are added atomically.
        Action<long> accumulate = n => progress?.Report(new SyncProgress(downloadedFiles, needed,
            Interlocked.Add(ref downloadedBytes, n), total));

        async ValueTask Fetch(ManifestFile f, CancellationToken token)
        {
            String local = LocalPath(root, f);
            await _downloader.DownloadAsync(manifest.UrlFor(f), local, f.Size, f.Sha256,
                accumulate, token, OpenPartial);
            state[f.Path] = Stamp.Of(local, f.Sha256);
            progress?.Report(new SyncProgress(Interlocked.Increment(ref downloadedFiles), needed,
                Interlocked.Read(ref downloadedBytes), total));
        }

        try {
            // State is saved only after every fetch succeeds. Cancellation or any failure leaves
            // the previous state file as it was.
            await Parallel.ForEachAsync(todo,
                new ParallelOptions { MaxDegreeOfParallelism = threads, CancellationToken = ct }, Fetch);
            (WriteState ?? SaveState)(clientDir, state);
        } catch (IOException error) when (IsDiskFull(error)) {
            // Files without a state entry are the ones that never finished downloading.
            throw SpaceError(root, todo.Where(f => !state.ContainsKey(f.Path)), state, error);
        }

        return new SyncResult(manifest.Files.Count, needed, total);
    }

    // Recognises "out of space" by the platform's error code.
    internal static bool IsDiskFull(IOException error)
    {
        if (!OperatingSystem.IsWindows()) return error.HResult == 28; // ENOSPC
        // HResult is a negative int for 0x8007xxxx codes, so it is reinterpreted as unsigned
        // before comparing.
        uint code = unchecked((uint)error.HResult);
        return code is 0x80070027 or 0x80070070; // HANDLE_DISK_FULL, ERROR_DISK_FULL
    }

    // Fail once, before touching anything, if the files still to download cannot
    // fit - rather than many spread across the transfer. Requirements are judged
    // per volume, with partial data and the copies being replaced netted off.
    private int CheckSpace(string root, IEnumerable<ManifestFile> todo)
    {
        bool oversized = false;
        (long Need, BigInteger Demand, BigInteger Held, long Space, int Count)[] units;
        try {
            units = SpaceRequirements(root, todo).ToArray();
        } catch (Exception probe) when (probe is IOException or UnauthorizedAccessException or Win32Exception) {
            // A volume that cannot be measured is no reason to refuse; download one file at a time.
            return 1;
        }

        foreach ((long need, BigInteger demand, BigInteger current, long available, int count) in units) {
            // Copies being replaced are credited against the demand, floored at zero. For example,
            // 10 GB to fetch over 8 GB of old copies needs only 2 GB free.
            BigInteger net = BigInteger.Max(BigInteger.Zero, demand - current);
            if (count == 1) net = BigInteger.Max(net, need); // a lone file is never netted below its own need
            if (net > available) throw NewSpaceError((long)BigInteger.Min(net, long.MaxValue), available);
            // The volume passes the netted check, but it still cannot hold every new file next to
            // every old copy at once, so the caller drops to one download at a time.
            if (demand > available) oversized = true;
        }

        // A volume that cannot hold the whole demand at once is served one file at a time.
        return !oversized
            ? Parallelism
            : 1;
    }

    // Reached only from a write that already failed, so nothing here waits for space:
    // it finds the volume with the least headroom left by the files that never finished,
    // and turns that into the error the caller acts on.
    private IOException SpaceError(string root, IEnumerable<ManifestFile> todo,
        IDictionary<string, Stamp> state, Exception cause)
    {
        try {
            (long Need, BigInteger Demand, BigInteger Held, long Space, int Count)[] units = SpaceRequirements(root, todo)
                .OrderByDescending(u => u.Need - u.Space).ToArray();

            if (units.Length == 0) {
                // Nothing was left to fetch, so it was the state file that did not fit.
                long stateBytes = Encoding.UTF8.GetByteCount(JsonSerializer.Serialize(state));
                DiskSpace.Volume volume = SpaceProbe(root);
                return NewSpaceError(stateBytes, volume.Available, cause);
            }

            return NewSpaceError(units[0].Need, units[0].Space, cause);
        } catch (Exception probeError) when (probeError is IOException or UnauthorizedAccessException or Win32Exception) {
            // If probing fails while reporting, a plain write failure is still thrown, with the
            // original error kept as its cause.
            return new IOException(LauncherMessages.FileWriteFailed, cause);
        }
    }

    // Carries the exact figures in both the message and Data, so a caller can report them
    // without parsing the string back apart.
    private static IOException NewSpaceError(long required, long available, Exception? cause = null)
    {
        return new IOException(
            $"{LauncherMessages.NotEnoughSpace}{required}{LauncherMessages.BytesNeededAnd}{available}{LauncherMessages.BytesFree}",
            cause)
        {
            Data = { [LauncherMessages.RequiredBytesKey] = required, [LauncherMessages.AvailableBytesKey] = available },
        };
    }

    // Still to fetch, grouped by volume: the largest single need, the total demand net of
    // partial data, the bytes held by the copies being replaced, the free space, and the
    // number of files. Directories that do not yet exist are measured against their
    // nearest existing ancestor, and each directory is probed at most once.
    private IEnumerable<(long Need, BigInteger Demand, BigInteger Held, long Space, int Count)> SpaceRequirements(
        string root, IEnumerable<ManifestFile> todo)
    {
        var volumes = new Dictionary<string, (long Need, BigInteger Demand, BigInteger Held, long Space, int Count)>(
            OperatingSystem.IsWindows() ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
        var seen = new Dictionary<string, DiskSpace.Volume>(
            OperatingSystem.IsWindows() ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
        foreach (ManifestFile f in todo) {
            String local = LocalPath(root, f);
            String parent = Path.GetDirectoryName(local)!;
            while (!Directory.Exists(parent)) parent = Path.GetDirectoryName(parent) ?? root;
            if (!seen.TryGetValue(parent, out DiskSpace.Volume volume)) seen[parent] = volume = SpaceProbe(parent);

            String part = local + ".part";
            long held = File.Exists(part) ? new FileInfo(part).Length : 0;
            if (held > f.Size) held = 0; // leftover of a different, larger file
            long net = f.Size - held;

            (long need, BigInteger demand, BigInteger current, _, int count) =
                volumes.GetValueOrDefault(volume.Id);
            long existing = File.Exists(local) ? new FileInfo(local).Length : 0;
            volumes[volume.Id] = (
                Math.Max(need, net),
                demand + net,
                current + existing,
                volume.Available,
                count + 1);
        }

        return volumes.Values;
    }

    // Defence against a hostile or corrupt manifest ("../../Windows/..."). Comparison is
    // ordinal: folding letter case here would wrongly approve destinations on a
    // case-sensitive host.
    private static string LocalPath(string root, ManifestFile f)
    {
        String local = Path.GetFullPath(Path.Combine(root, f.Path.Replace('/', Path.DirectorySeparatorChar)));
        if (!local.StartsWith(root, StringComparison.Ordinal))
            throw new InvalidDataException(LauncherMessages.PathEscapesClient + f.Path);
        return local;
    }

    // A file counts as current when its cached stamp still matches the file on disk,
    // or when the file hashes to the manifest value (first run, or cache loss).
    private static async Task<bool> IsCurrentAsync(string local, ManifestFile f, Stamp? cached, CancellationToken ct)
    {
        var info = new FileInfo(local);
        // A missing file or a wrong length can never match, so neither is hashed.
        if (!info.Exists || info.Length != f.Size) return false;
        if (cached is not null && cached.Matches(info, f.Sha256)) return true;

        await using var stream = info.OpenRead();
        byte[] hash = await SHA256.HashDataAsync(stream, ct);
        // ToHexString yields uppercase, so the comparison ignores case to accept a lowercase
        // manifest hash.
        return Convert.ToHexString(hash).Equals(f.Sha256, StringComparison.OrdinalIgnoreCase);
    }

    // A corrupt state file is not an error - the next run just rehashes instead of trusting a guess.
    private static Dictionary<string, Stamp> LoadState(string dir)
    {
        try {
            String path = Path.Combine(dir, StateFile);
            // Deserialize returns null for a JSON "null" document. Only JsonException is absorbed;
            // read errors still propagate.
            return !File.Exists(path) ? new Dictionary<string, Stamp>()
                : JsonSerializer.Deserialize<Dictionary<string, Stamp>>(File.ReadAllText(path))
                  ?? new Dictionary<string, Stamp>();
        } catch (JsonException) {
            return new Dictionary<string, Stamp>();
        }
    }

    // Temp file plus an overwriting move: File.Move does not overwrite on every platform,
    // and the state file must never be left half-written.
    private static void SaveState(string dir, IDictionary<string, Stamp> state)
    {
        String path = Path.Combine(dir, StateFile);
        // A fresh GUID per save, together with CreateNew, keeps two saves from sharing one temp
        // file.
        String temp = path + LauncherMessages.PendingInfix + Guid.NewGuid().ToString(LauncherMessages.TempGuidFormat) + LauncherMessages.PendingSuffix;
        try {
            using (var output = new FileStream(temp, FileMode.CreateNew, FileAccess.Write, FileShare.None))
            using (var writer = new StreamWriter(output))
                writer.Write(JsonSerializer.Serialize(state));
            File.Move(temp, path, overwrite: true);
        } finally {
            // After a successful move the temp file is already gone and this does nothing. After a
            // failure it removes the leftover.
            try { File.Delete(temp); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }

    // What was known about a file when it was last verified: length, last write time and hash.
    public sealed record Stamp(long Size, long MtimeTicks, string Sha256)
    {
        public static Stamp Of(string path, string sha)
        {
            var info = new FileInfo(path);
            // The hash is stored uppercase so the state file holds one consistent form.
            return new Stamp(info.Length, info.LastWriteTimeUtc.Ticks, sha.ToUpperInvariant());
        }

        /// <summary>
        /// Any change to the write time, even to the same content, fails the match and forces a
        /// rehash.
        /// </summary>
        public bool Matches(FileInfo fi, string sha) =>
            Size == fi.Length
            && MtimeTicks == fi.LastWriteTimeUtc.Ticks
            && Sha256.Equals(sha, StringComparison.OrdinalIgnoreCase);
    }
}
