/*
 * Replaces an installed launcher by handing the work to a helper copy of itself. Start runs in the
 * current launcher: it refuses while a game process is running, copies the install directory's
 * top-level executables, DLLs and JSON configs into a fresh launcher-<guid> folder in the cache,
 * writes job.json there, and starts that copy with --apply-launcher-update. ApplyAsync runs in the
 * helper: it validates the job, checks installer path and helper identity, waits for the parent to
 * exit, runs the hash-checked installer, then restarts the installed launcher. CleanCache later
 * removes unused helper folders and old hash-named folders. Failures are recorded in
 * updater-error.txt in the cache.
 */
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.RegularExpressions;
using Ixralio.Launcher.Core;

namespace Ixralio.Launcher.UI.Updating;

/// <summary>Parent/helper lifecycle for replacing a self-contained launcher on Windows.</summary>
public static class LauncherUpdateHandoff
{
    public static string CacheRoot => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppBrand.IdentifierFolder, "update-cache");

    public static bool GamesRunning() => Process.GetProcesses().Any(process =>
    {
        // A process whose name cannot be read counts as a running game, so the update is refused.
        using (process) { try { return process.ProcessName.StartsWith("Umbrella.Game." + AppBrand.SafeId, StringComparison.OrdinalIgnoreCase); } catch { return true; } }
    });

    public static void CleanCache()
    {
        if (!Directory.Exists(CacheRoot))
        {
            return;
        }
        var applicationPaths = new List<string>();
        foreach (var process in Process.GetProcessesByName("Umbrella.UI"))
        {
            // If any launcher's main module cannot be read, cleanup stops entirely, since in-use
            // helper folders can no longer be told apart.
            using (process) { try { if (process.MainModule?.FileName is { } path) applicationPaths.Add(path); } catch { return; } }
        }
        foreach (var directory in Directory.EnumerateDirectories(CacheRoot, "launcher-*"))
        {
            // The [9..] slice drops the 9-character "launcher-" prefix, so only names followed by
            // 32 hex digits (Guid format N) qualify, and a folder is kept while any running
            // launcher executable lies inside it.
            if (Guid.TryParseExact(Path.GetFileName(directory)[9..], "N", out _) && !applicationPaths.Any(p => p.StartsWith(directory + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)))
            {
                // Delete failures are ignored so one locked folder does not stop the rest.
                try { Directory.Delete(directory, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            }
        }
        // Folders named by 64 hex digits are ordered newest first; index 0 and 1 survive unless
        // older than 14 days, so with four folders the third and fourth are always removed.
        foreach (var directory in Directory.EnumerateDirectories(CacheRoot).Where(d => Regex.IsMatch(Path.GetFileName(d), "^[0-9a-fA-F]{64}$")).OrderByDescending(Directory.GetLastWriteTimeUtc).Where((d, i) => i >= 2 || Directory.GetLastWriteTimeUtc(d) < DateTime.UtcNow.AddDays(-14)))
        {
            try { Directory.Delete(directory, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }

    public static Process Start(LauncherRelease release, string installer, string installDirectory)
    {
        if (GamesRunning())
        {
            throw new InvalidOperationException("Close IXRALIO before updating Umbrella.");
        }

        var helper = Path.Combine(CacheRoot, "launcher-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(helper);
        foreach (var file in Directory.EnumerateFiles(installDirectory))
        {
            var name = Path.GetFileName(file);
            // Only top-level files are copied; subdirectories are not included in the helper.
            if (name.EndsWith(".runtimeconfig.json", StringComparison.OrdinalIgnoreCase) || name.EndsWith(".deps.json", StringComparison.OrdinalIgnoreCase) || name.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
            {
                File.Copy(file, Path.Combine(helper, name));
            }
        }
        LauncherUpdateJob job;
        using (var parent = Process.GetCurrentProcess())
        {
            // The start time is recorded with the PID so the helper can tell the parent apart from
            // a later process that reuses the same PID.
            job = new LauncherUpdateJob(parent.Id, parent.StartTime.ToUniversalTime().Ticks, Path.GetFullPath(installDirectory), Path.GetFullPath(installer), release.Json, release.Signature);
        }
        var jobFile = Path.Combine(helper, "job.json");
        File.WriteAllText(jobFile, JsonSerializer.Serialize(job));
        // The helper runs from its own folder, so its executable is not one of the
        // install-directory files the installer replaces.
        var info = new ProcessStartInfo(Path.Combine(helper, "Umbrella.UI.exe")) { UseShellExecute = false, WorkingDirectory = helper };
        info.ArgumentList.Add("--apply-launcher-update");
        info.ArgumentList.Add(jobFile);
        return Process.Start(info) ?? throw new IOException("Failed to start update helper.");
    }

    public static async Task<int> ApplyAsync(string jobFile)
    {
        LauncherUpdateJob? job = null;
        var verified = false;
        var installing = false;
        try
        {
            // The job file must sit directly in the helper's own base directory, where Start wrote
            // it.
            if (Path.GetDirectoryName(Path.GetFullPath(jobFile)) != Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)) throw new InvalidDataException("Updater job path is invalid.");
            // The size limit is checked before the file is read.
            if (new FileInfo(jobFile).Length > 64 * 1024) throw new InvalidDataException("Updater job is too large.");
            job = JsonSerializer.Deserialize<LauncherUpdateJob>(await File.ReadAllTextAsync(jobFile)) ?? throw new InvalidDataException("Updater job is empty.");
            // The release is rebuilt from the manifest and signature stored in the job.
            var release = LauncherUpdateClient.Parse(job.ManifestJson, job.Signature, "https://launcher.invalid/");
            Verify(job, release);
            verified = true;
            await WaitForParentAsync(job);
            if (GamesRunning()) throw new InvalidOperationException("Close IXRALIO before updating Umbrella.");
            installing = true;
            await RunThenAsync(() => InstallVerifiedAsync(job, release), () => StartInstalled(job.InstallDirectory));
            return 0;
        }
        catch (Exception exception)
        {
            Directory.CreateDirectory(CacheRoot);
            await File.WriteAllTextAsync(Path.Combine(CacheRoot, "updater-error.txt"), exception.GetType().Name + ": " + exception.Message);
            // A restart happens only when verification passed but installation never began and the
            // parent is gone; after an installer failure no restart is attempted here.
            if (job is not null && IsPartialInstall(verified, installing) && !ParentRunning(job)) StartInstalled(job.InstallDirectory);
            return 1;
        }
    }

    internal static bool IsPartialInstall(bool verified, bool installing) => verified && !installing;

    /// <summary>
    /// The callback runs only if the task completes without throwing; exceptions reach the caller.
    /// </summary>
    internal static async Task RunThenAsync(Func<Task> taskFactory, Action callback)
    {
        await taskFactory();
        callback();
    }

    private static void Verify(LauncherUpdateJob job, LauncherRelease release)
    {
        // The expected installer is CacheRoot/version/first listed file, and the job's path must
        // match it case-insensitively after normalising.
        var installer = Path.Combine(CacheRoot, release.Version, release.Files.Files[0].Path);
        if (!Path.GetFullPath(job.Installer).Equals(installer, StringComparison.OrdinalIgnoreCase)) throw new InvalidDataException("Installer path does not match the signed local update.");
        // Relative paths and UNC paths starting with two backslashes are rejected.
        if (!Path.IsPathFullyQualified(job.InstallDirectory) || job.InstallDirectory.StartsWith(@"\\")) throw new InvalidDataException("Install directory is unsafe.");
        using var running = File.OpenRead(Path.Combine(job.InstallDirectory, "Umbrella.UI.exe"));
        using var helper = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Umbrella.UI.exe"));
        // The helper's executable must hash the same as the installed one, tying the helper to
        // this install.
        if (!SHA256.HashData(running).SequenceEqual(SHA256.HashData(helper))) throw new InvalidDataException("Updater helper does not match running launcher.");
    }

    private static bool ParentRunning(LauncherUpdateJob job)
    {
        try
        {
            using var parent = Process.GetProcessById(job.ParentPid);
            // GetProcessById throws ArgumentException when no process has that PID, which counts
            // as not running.
            return !parent.HasExited && parent.StartTime.ToUniversalTime().Ticks == job.ParentStartedUtcTicks;
        }
        catch (ArgumentException) { return false; }
    }

    private static async Task WaitForParentAsync(LauncherUpdateJob job)
    {
        if (!ParentRunning(job)) return;
        using var parent = Process.GetProcessById(job.ParentPid);
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        // After 60 seconds the wait throws OperationCanceledException; ApplyAsync then logs it,
        // and since the parent is still running it does not restart the launcher.
        await parent.WaitForExitAsync(timeout.Token);
    }

    private static async Task InstallVerifiedAsync(LauncherUpdateJob job, LauncherRelease release)
    {
        var file = release.Files.Files[0];
        await using var installer = new FileStream(job.Installer, FileMode.Open, FileAccess.Read, FileShare.Read);
        // The stream stays open until the installer exits, and FileShare.Read keeps other writers
        // out between this size and hash check and the run.
        if (installer.Length != file.Size || !Convert.ToHexString(await SHA256.HashDataAsync(installer)).Equals(file.Sha256, StringComparison.OrdinalIgnoreCase)) throw new InvalidDataException("Installer SHA-256 does not match the launcher manifest.");
        var startInfo = new ProcessStartInfo(job.Installer) { UseShellExecute = false, WorkingDirectory = job.InstallDirectory };
        foreach (var argument in new[] { "--install", "--quiet", "--whole-update", "--apply-launcher-update-smoke", "--install-dir=" + job.InstallDirectory, "--result-json=" + Path.Combine(CacheRoot, "result.json") }) startInfo.ArgumentList.Add(argument);
        using var process = Process.Start(startInfo) ?? throw new IOException("Failed to start installer.");
        await process.WaitForExitAsync();
        // Exit codes 0 and 3010 are both accepted as success.
        if (process.ExitCode is not 0 and not 3010) throw new IOException("Installer failed with exit code " + process.ExitCode);
    }

    private static void StartInstalled(string installDirectory)
    {
        // A failed restart is appended to the error file instead of thrown, so ApplyAsync still
        // returns 0.
        try { Process.Start(new ProcessStartInfo(Path.Combine(installDirectory, "Umbrella.UI.exe")) { UseShellExecute = false, WorkingDirectory = installDirectory }); }
        catch (Exception exception) { File.AppendAllText(Path.Combine(CacheRoot, "updater-error.txt"), "Launcher was updated but could not be restarted: " + exception.Message); }
    }
}
