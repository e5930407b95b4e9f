using System;
using System.IO;
using System.Text;

namespace Ixralio.Launcher.Core;

/// <summary>
/// Minimal append-only launcher log under %APPDATA%.
/// Without a log every failure below is invisible and indistinguishable ("it just crashes").
/// Rotation at 5 MB is deliberately small: this is a diagnostic tail, not an archive.
/// Log methods must never throw — telemetry that crashes the thing it observes helps nobody.
/// </summary>
public static class Log
{
    private static readonly object Gate = new();
    private static string? FilePath;

    public static string Dir => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ixralio", "Launcher");

    public static void Init(string context)
    {
        try
        {
            Directory.CreateDirectory(Dir);
            FilePath = Path.Combine(Dir, "launcher.log");
            var fi = new FileInfo(FilePath);
            // Rotation keeps only one older file: launcher.log.1 is replaced, so earlier history
            // is lost. Size is checked only here, so one long session can grow past 5 MB.
            if (fi.Exists && fi.Length > 5 * 1024 * 1024)
            {
                var old = Path.Combine(Dir, "launcher.log.1");
                try
                {
                    // Separate catches let a failed delete still attempt the move. If the move
                    // fails, logging keeps appending to the oversized file.
                    File.Delete(old);
                }
                catch
                {
                }
                try
                {
                    File.Move(FilePath, old);
                }
                catch
                {
                }
            }
        }
        catch
        {
            FilePath = null; // logging unavailable — the app still has to run
        }

        // This runs even when FilePath is null; Write then silently drops the line.
        Info($"{context} started pid={Environment.ProcessId} net={Environment.Version} os={Environment.OSVersion}");
    }

    public static void Info(string msg) => Write("INFO", msg);

    public static void Warn(string msg) => Write("WARN", msg);

    public static void Error(string msg, Exception? ex = null) =>
        Write("ERROR", ex is null ? msg : $"{msg}: {ex.GetType().Name}: {ex.Message}\n{ex}");

    private static void Write(string level, string msg)
    {
        try
        {
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] t{Environment.CurrentManagedThreadId} {msg}";
            if (FilePath is null) return;
            // Gate only serialises appends from threads of this process.
            lock (Gate)
                File.AppendAllText(FilePath, line + Environment.NewLine, Encoding.UTF8);
        }
        catch
        {
        }
    }
}
