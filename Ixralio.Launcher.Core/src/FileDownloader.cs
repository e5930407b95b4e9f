using System.IO;
using System.Net;
using System.Net.Http.Headers;
using System.Security.Cryptography;

namespace Ixralio.Launcher.Core;

/// <summary>
/// Downloads a file with HTTP Range resume support, computing a running SHA-256.
/// Resumes from a <c>.part</c> file; verifies the final hash before the atomic move.
/// </summary>
public sealed class FileDownloader
{
    private readonly HttpClient _http;

    public FileDownloader(HttpClient http) => _http = http;

    /// <summary>Resumes <paramref name="dest"/> from an existing partial download when the server honours Range, else downloads it from zero.</summary>
    public Task DownloadAsync(string url, string dest, long size, string sha256,
        Action<long>? onBytes = null, CancellationToken ct = default)
        => DownloadAsync(url, dest, size, sha256, onBytes, ct, openPartial: null);

    /// <param name="openPartial">Optional factory for the partial-file stream. Defaults to a plain
    /// FileStream when null.</param>
    internal async Task DownloadAsync(string url, string dest, long size, string sha256,
        Action<long>? onBytes, CancellationToken ct,
        Func<string, FileMode, Stream>? openPartial)
    {
        // The null-forgiving operator assumes dest includes a directory part.
        Directory.CreateDirectory(Path.GetDirectoryName(dest)!);
        string tmp = dest + ".part";
        using var sha = IncrementalHash.CreateHash(HashAlgorithmName.SHA256);
        // The hash now covers the partial file's bytes, and existing equals that file's length.
        long existing = await RehashAsync(tmp, size, sha, ct); // resume prefix, already hashed
        onBytes?.Invoke(existing);

        // When existing equals size, no request is sent and the partial goes straight to
        // verification.
        if (existing < size) // a complete partial skips straight to verification
        {
            using var req = new HttpRequestMessage(HttpMethod.Get, url);
            // An open-ended range asks for everything from byte existing to the end.
            if (existing > 0) req.Headers.Range = new RangeHeaderValue(existing, null);
            // Headers-only completion lets the body stream to disk instead of being buffered in
            // memory.
            using var resp = await _http.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, ct);
            resp.EnsureSuccessStatusCode();
            if (existing > 0 && resp.StatusCode != HttpStatusCode.PartialContent) // server ignored Range
            {
                // Roll back the rehashed prefix counted above; otherwise running-position
                // progress double-counts `existing` and can never reach 100%.
                sha.GetHashAndReset();
                File.Delete(tmp);
                onBytes?.Invoke(-existing);
                existing = 0;
            }
            await CopyStreamAsync(resp, tmp, existing, size, sha, onBytes, ct, openPartial);
        }

        // A zero-byte entry never sends a request, so an empty .part is created for the length
        // check and the move.
        if (size == 0 && !File.Exists(tmp)) await File.WriteAllBytesAsync(tmp, Array.Empty<byte>(), ct);
        string got = Convert.ToHexString(sha.GetHashAndReset());
        // ToHexString returns uppercase, so the comparison ignores case.
        if (new FileInfo(tmp).Length != size || !got.Equals(sha256, StringComparison.OrdinalIgnoreCase))
        {
            File.Delete(tmp);
            throw new InvalidDataException($"{Path.GetFileName(dest)} failed verification (expected {sha256}, got {got}).");
        }
        // The destination is replaced only after size and hash both match.
        File.Move(tmp, dest, overwrite: true);
    }

    private static async Task CopyStreamAsync(HttpResponseMessage resp, string tmp, long start, long size, IncrementalHash sha,
        Action<long>? onBytes, CancellationToken ct, Func<string, FileMode, Stream>? openPartial)
    {
        using var net = await resp.Content.ReadAsStreamAsync(ct);
        // Append keeps the resumed prefix; Create truncates any leftover file when starting from
        // zero.
        await using var outFs = openPartial?.Invoke(tmp, start > 0 ? FileMode.Append : FileMode.Create)
            ?? new FileStream(tmp, start > 0 ? FileMode.Append : FileMode.Create, FileAccess.Write);
        var buf = new byte[64 * 1024];
        long pos = start;
        int n;
        while ((n = await net.ReadAsync(buf, ct)) > 0)
        {
            pos += n;
            // The check runs before the write, so no byte past size reaches the partial file.
            if (pos > size) throw new InvalidDataException("File is larger than the manifest entry (corrupt or still propagating).");
            await outFs.WriteAsync(buf.AsMemory(0, n), ct);
            sha.AppendData(buf, 0, n);
            onBytes?.Invoke(n);
        }
        // A short body keeps the .part file, so a retry resumes from pos.
        if (pos < size)
            throw new HttpIOException(HttpRequestError.ResponseEnded,
                $"Download ended early ({pos} of {size} bytes) — CDN may still be propagating, retry.");
    }

    private static async Task<long> RehashAsync(string tmp, long size, IncrementalHash sha, CancellationToken ct)
    {
        if (!File.Exists(tmp)) return 0;
        // A partial larger than the entry cannot be a prefix of it, so it is discarded.
        if (new FileInfo(tmp).Length > size) { File.Delete(tmp); return 0; } // stale larger than entry
        await using var rf = File.OpenRead(tmp);
        var b = new byte[64 * 1024];
        long n = 0;
        int r;
        while ((r = await rf.ReadAsync(b, ct)) > 0) { sha.AppendData(b, 0, r); n += r; }
        return n;
    }
}
