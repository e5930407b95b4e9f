using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace Ixralio.Launcher.Core;

public sealed record InstallProgress(InstallStage Stage, long Bytes, long Total);

/// <summary>
/// Downloads, verifies, and applies one client package.
/// Verify-then-extract: a package whose SHA-256 doesn't match the manifest is deleted and refused,
/// and a failed extraction never touches the directory the client lives in.
/// </summary>
public sealed class PackageInstaller
{
    private readonly HttpClient http;

    /// <summary>
    /// Written inside the target directory while a staged package is being merged into it,
    /// and removed once the merge has completed.
    /// </summary>
    public const string IncompleteMarker = ".ixralio-install-incomplete";

    public PackageInstaller(HttpClient http) => this.http = http;

    public async Task InstallAsync(PackageInfo pkg, string targetDir,
        IProgress<InstallProgress>? progress = null, CancellationToken ct = default)
    {
        // Checked before downloading, so an entry with no hash costs no traffic; whitespace-only
        // counts as missing.
        if (string.IsNullOrWhiteSpace(pkg.Sha256))
            throw new InvalidDataException("manifest entry has no sha256 — refusing unverified content");

        var zip = Path.Combine(Path.GetTempPath(), $"ixralio-pkg-{Guid.NewGuid():N}.zip");
        // Staging sits beside the target, e.g. C:\Games\Client becomes C:\Games\Client.staging-<32
        // hex>. TrimEnd stops a trailing separator from placing it inside the target.
        var staging = Path.GetFullPath(targetDir).TrimEnd(Path.DirectorySeparatorChar)
                      + $".staging-{Guid.NewGuid():N}";
        try
        {
            await this.DownloadAsync(pkg, zip, progress, ct);
            progress?.Report(new InstallProgress(InstallStage.Verifying, pkg.SizeBytes, pkg.SizeBytes));
            var actual = await Sha256Async(zip, ct);
            // Convert.ToHexString returns uppercase, so a lowercase manifest hash must still
            // match.
            if (!actual.Equals(pkg.Sha256, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException($"sha256 mismatch: manifest {pkg.Sha256}, downloaded {actual}");

            progress?.Report(new InstallProgress(InstallStage.Extracting, pkg.SizeBytes, pkg.SizeBytes));
            Extract(zip, staging);
            SwapInto(staging, targetDir);
            progress?.Report(new InstallProgress(InstallStage.Done, pkg.SizeBytes, pkg.SizeBytes));
        }
        finally
        {
            // Runs on success, mismatch, cancellation or error. Cleanup failures are swallowed so
            // they never replace the original exception.
            TryDelete(zip);
            try
            {
                if (Directory.Exists(staging)) Directory.Delete(staging, recursive: true);
            }
            catch
            {
            }
        }
    }

    private async Task DownloadAsync(PackageInfo pkg, string dest,
        IProgress<InstallProgress>? progress, CancellationToken ct)
    {
        using var response = await this.http.GetAsync(pkg.Url, HttpCompletionOption.ResponseHeadersRead, ct);
        response.EnsureSuccessStatusCode();
        // Content-Length takes priority over the manifest; if neither is known, Total is 0.
        var total = response.Content.Headers.ContentLength ?? pkg.SizeBytes;
        await using var source = await response.Content.ReadAsStreamAsync(ct);
        await using var file = File.Create(dest);
        var buffer = new byte[81920];
        long done = 0;
        int read;
        while ((read = await source.ReadAsync(buffer, ct)) > 0)
        {
            await file.WriteAsync(buffer.AsMemory(0, read), ct);
            done += read;
            progress?.Report(new InstallProgress(InstallStage.Downloading, done, total));
        }
    }

    /// <summary>Zip Slip guard: every entry must resolve beneath the staging root.</summary>
    private static void Extract(string zip, string staging)
    {
        Directory.CreateDirectory(staging);
        // The trailing separator makes the prefix check exact: without it, C:\x.staging-ab2\f
        // would pass against root C:\x.staging-ab. Ordinal comparison is case-sensitive.
        var rootFull = Path.GetFullPath(staging) + Path.DirectorySeparatorChar;
        using var archive = ZipFile.OpenRead(zip);
        foreach (var entry in archive.Entries)
        {
            var dest = Path.GetFullPath(Path.Combine(rootFull, entry.FullName));
            if (!dest.StartsWith(rootFull, StringComparison.Ordinal))
                throw new InvalidDataException($"zip entry escapes install root: {entry.FullName}");
            // A directory entry has an empty Name because its FullName ends in '/'.
            if (string.IsNullOrEmpty(entry.Name))   // directory entry
            {
                Directory.CreateDirectory(dest);
                continue;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(dest)!);
            // A later duplicate entry overwrites an earlier one.
            entry.ExtractToFile(dest, overwrite: true);
        }
    }

    /// <summary>
    /// True when a target directory still carries the marker of a merge that didn't complete.
    /// </summary>
    public static bool IsIncomplete(string targetDir) =>
        File.Exists(Path.Combine(targetDir, IncompleteMarker));

    private static async Task<string> Sha256Async(string path, CancellationToken ct)
    {
        await using var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read,
            bufferSize: 1 << 20, useAsync: true);
        return Convert.ToHexString(await SHA256.HashDataAsync(fs, ct));
    }

    private static void SwapInto(string staging, string targetDir)
    {
        // Mark the target before anything lands in it; the marker only goes once the merge completed.
        Directory.CreateDirectory(targetDir);
        var marker = Path.Combine(targetDir, IncompleteMarker);
        // If MergeInto throws, the marker stays behind and IsIncomplete reports true, with some
        // files already overwritten.
        File.WriteAllText(marker, "");

        MergeInto(staging, targetDir);

        File.Delete(marker);
    }

    /// <summary>
    /// Merge a staged package into an existing client directory, overwriting same-named files.
    /// Files merge individually, so files the package doesn't carry stay in place.
    /// </summary>
    private static void MergeInto(string source, string targetDir)
    {
        // Only files are moved, so directories that are empty in the package never appear in the
        // target.
        foreach (var src in Directory.EnumerateFiles(source, "*", SearchOption.AllDirectories))
        {
            var dst = Path.Combine(targetDir, Path.GetRelativePath(source, src));
            Directory.CreateDirectory(Path.GetDirectoryName(dst)!);
            File.Move(src, dst, overwrite: true);
        }
    }

    private static void TryDelete(string path)
    {
        try
        {
            File.Delete(path);
        }
        catch
        {
        }
    }
}
