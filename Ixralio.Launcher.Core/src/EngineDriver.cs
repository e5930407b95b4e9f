using System.Diagnostics;
using System.Text.RegularExpressions;
using FlaUI.Core;
using FlaUI.Core.Conditions;
using FlaUI.UIA3;

namespace Ixralio.Launcher.Core;

// Drives the downloaded MyGamePatch engine for account slots: we only CLICK "Start Game"
// through UI Automation (Invoke by button text) and then pick up the game process the
// engine starts.
public static class EngineDriver {
    public static HashSet<int> SnapshotGamePids() =>
        new(Process.GetProcessesByName("Zero_Client").Select(p => p.Id));

    // Start the engine if not running; return its process.
    // Verifies the exe's SHA-256 against the expected hash BEFORE launching;
    // a null hash skips verification.
    public static Process EnsureEngine(string engineExe, Action<string> status, string? expectedSha256 = null) {
        var path = Path.GetFullPath(engineExe);
        if (!File.Exists(path)) throw new FileNotFoundException("MyGamePatch engine missing (" + path + ") — run Setup first");
        if (!string.IsNullOrWhiteSpace(expectedSha256)) {
            using var sha = System.Security.Cryptography.SHA256.Create();
            using var fs = File.OpenRead(path);
            var actual = Convert.ToHexString(sha.ComputeHash(fs));
            Log.Info($"MyGamePatch engine sha256 {actual[..16]}...");
            if (!actual.Equals(expectedSha256, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException($"MyGamePatch engine hash mismatch (expected {expectedSha256}, got {actual}) — NOT launching." + " Run Setup to re-download.");
        }
        var existing = Process.GetProcessesByName("MyGamePatch").FirstOrDefault(p => {
            // If the module path can't be read, the process counts as a match. A MyGamePatch we
            // cannot inspect is reused rather than started a second time.
            try { return string.Equals(p.MainModule?.FileName, path, StringComparison.OrdinalIgnoreCase); } catch { return true; }
        });
        if (existing != null) { Log.Info($"MyGamePatch engine already running pid={existing.Id}"); return existing; }
        status("Launching MyGamePatch…");
        Process? p;
        // Starts the exe directly first. On a Win32Exception (for example, an exe that needs
        // elevation) it retries through the shell.
        try { p = Process.Start(BuildStartInfo(path, false)) ?? throw new InvalidOperationException("start returned null"); }
        catch (System.ComponentModel.Win32Exception) { p = Process.Start(BuildStartInfo(path, true)) ?? throw new InvalidOperationException("start returned null"); }
        PositionEngineWindow(p); WatchKeepUnderLauncher(p);
        return p;
    }

    // Reapply the tool-window style and position every 3 seconds while the engine runs.
    private static void WatchKeepUnderLauncher(Process engine) {
        Task.Run(async () => {
            while (!engine.HasExited) {
                // The delay comes first, so the watcher's first reposition is 3 s after launch.
                await Task.Delay(3000);
                try {
                    if (!engine.HasExited) PositionEngineWindow(engine);
                } catch { }
            }
        });
    }

    // Mark the engine window as a TOOLWINDOW (no taskbar/Alt+Tab entry) and park it
    // beyond the bottom-right corner of the primary screen.
    internal static void PositionEngineWindow(Process engine) {
        try {
            engine.Refresh();
            var h = engine.MainWindowHandle;
            // There is no main window yet, so nothing is done; callers try again on their next
            // pass.
            if (h == IntPtr.Zero) return;
            var ex = NativeWindowMethods.GetWindowLongPtr(h, NativeWindowMethods.GwlExStyle).ToInt64();
            // OR keeps the existing extended styles and only adds the tool-window bit.
            NativeWindowMethods.SetWindowLongPtr(h, NativeWindowMethods.GwlExStyle, new IntPtr(ex | NativeWindowMethods.WsExToolWindow));
            var sw = NativeWindowMethods.GetSystemMetrics(0);
            var sh = NativeWindowMethods.GetSystemMetrics(1);
            // Metrics 0 and 1 are the primary screen's width and height. On 1920×1080 the window
            // goes to (2120, 1280), fully off-screen but still present for UI Automation.
            NativeWindowMethods.MoveWindow(h, sw + 200, sh + 200, 1300, 800, true);
        } catch { }
    }

    // Close the engine after the given delay (at least 3 seconds). Only ever kills the
    // exact process returned by EnsureEngine(); if the engine already exited, this is a no-op.
    public static void ScheduleEngineClose(Process engine, int delaySeconds) {
        // Zero, 1 and 2 are raised to 3 s.
        if (delaySeconds < 0) return; // negative = keep open.
        Task.Run(async () => {
            try {
                await Task.Delay(TimeSpan.FromSeconds(Math.Max(3, delaySeconds)));
                // If the engine exits between the check and Kill, the exception is swallowed.
                if (!engine.HasExited) engine.Kill();
            } catch { }
        });
    }

    // Returns the first Zero_Client pid that was not in the baseline taken before
    // Start Game was clicked.
    public static async Task<int> StartSlotAsync(
        string engineExe, int slot, string buttonTextTemplate, Action<string> status,
        CancellationToken ct = default, string? expectedSha256 = null,
        string? installButtonTextTemplate = null, int engineCloseAfterSeconds = 10) {
        var engine = EnsureEngine(engineExe, status, expectedSha256);
        // The baseline is taken before the click, so a Zero_Client already running for another
        // slot is never taken as this slot's.
        var before = SnapshotGamePids();
        Log.Info($"slot {slot}: engine pid={engine.Id}, baseline Zero_Client pid(s): {string.Join(",", before)}");
        // The slot number fills {0}, so "Start.*{0}" becomes the regex "Start.*3" for slot 3.
        // Literal braces in the template must be doubled, or string.Format throws.
        var rx = new Regex(string.Format(buttonTextTemplate, slot), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        // The install template gets no slot substitution and is used as the regex it is.
        Regex? installRx = string.IsNullOrWhiteSpace(installButtonTextTemplate) ? null : new Regex(installButtonTextTemplate, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        status($"slot {slot}: clicking Start Game in the MyGamePatch window…");
        // ClickStart blocks on Thread.Sleep, so it runs on a pool thread.
        if (!await Task.Run(() => ClickStart(engine, rx, installRx, status, ct), ct)) {
            Log.Error("slot " + slot + ": Start Game button not found in the MyGamePatch window", null);
            throw new TimeoutException("Start Game button not found in the MyGamePatch window");
        }
        Log.Info($"slot {slot}: clicked Start Game");
        status("Waiting for the game to start…");

        // 120 polls × 500 ms gives about 60 s. Cancellation makes Task.Delay throw
        // OperationCanceledException instead of the TimeoutException below.
        for (int i = 0; i < 120 && !ct.IsCancellationRequested; i++) {
            await Task.Delay(500, ct);
            var now = SnapshotGamePids();
            var fresh = now.Except(before).ToList();
            // Pid order in a HashSet is unspecified, so with several new pids fresh[0] need not be
            // the lowest. The engine close is scheduled only here; on timeout or cancellation the
            // engine stays open.
            if (fresh.Count > 0) { Log.Info($"slot {slot}: new Zero_Client pid(s): {string.Join(",", fresh)}"); CenterGameWindows(fresh[0]); ScheduleEngineClose(engine, engineCloseAfterSeconds); return fresh[0]; }
        }
        Log.Error($"slot {slot}: no new Zero_Client pid appeared after clicking Start Game (engine pid {engine.Id})", null);
        throw new TimeoutException("Clicked Start Game but no new game process appeared");
    }

    // Poll the engine window (up to 90 attempts, 1s apart) and invoke the first button whose
    // text matches the template.
    static bool ClickStart(Process engine, Regex textTemplate, Regex? installTemplate, Action<string> status, CancellationToken ct) {
        using var automation = new UIA3Automation();
        using var app = Application.Attach(engine.Id);
        bool installClicked = false;
        // 90 attempts with a 1 s sleep each, plus search time, is at least 90 s. Cancellation is
        // seen only between attempts.
        for (int att = 0; att < 90 && !ct.IsCancellationRequested; att++) {
            try {
                var win = app.GetMainWindow(automation);
                // Re-parks the window on every attempt, because it may appear or move while
                // polling.
                PositionEngineWindow(engine);
                if (win == null) { Thread.Sleep(1000); continue; }
                var cf = new ConditionFactory(automation.PropertyLibrary);
                var buttons = win.FindAllDescendants(cf.ByControlType(FlaUI.Core.Definitions.ControlType.Button));
                foreach (var b in buttons) {
                    var btnTexts = b.FindAllDescendants(cf.ByControlType(FlaUI.Core.Definitions.ControlType.Text));
                    // The label is the Name of the button's Text children joined by spaces. A
                    // label held only in the button's own Name never matches Start; the install
                    // check also looks there.
                    var bt = string.Join(" ", btnTexts.Select(t => t.Properties.Name.Value ?? ""));
                    if (textTemplate.IsMatch(bt)) {
                        // Uses the Invoke pattern first and falls back to a mouse click when it is
                        // missing or fails.
                        try { b.Patterns.Invoke.Pattern.Invoke(); } catch { b.Click(); }
                        return true;
                    }
                }
                // A pending client update shows an Install button instead; click it
                // once, then keep polling until Start becomes available again.
                if (installTemplate != null && !installClicked) foreach (var b in buttons) {
                    var btnTexts = b.FindAllDescendants(cf.ByControlType(FlaUI.Core.Definitions.ControlType.Text));
                    var bt = string.Join(" ", btnTexts.Select(t => t.Properties.Name.Value ?? "")).Trim();
                    if (!installTemplate.IsMatch(bt) && !installTemplate.IsMatch(b.Properties.Name.Value ?? "")) continue;
                    try { b.Patterns.Invoke.Pattern.Invoke(); } catch { b.Click(); }
                    installClicked = true; status("Resuming/installing the game update…"); break;
                }
            } catch { }
            Thread.Sleep(1000);
        }
        return false;
    }

    // Center every visible window of this pid at 1280×720 on the primary screen,
    // retrying once a second (attempts × 1s) until at least one was moved.
    public static void CenterGameWindows(int pid, int attempts = 60) {
        // Fire-and-forget: the caller returns without waiting for the window.
        Task.Run(() => {
            for (int i = 0; i < attempts; i++) {
                int moved = 0;
                NativeWindowMethods.EnumWindows((h, l) => {
                    if (NativeWindowMethods.GetWindowThreadProcessId(h, out var windowPid) != 0 && (int)windowPid == pid && NativeWindowMethods.IsWindowVisible(h)) {
                        int sw = NativeWindowMethods.GetSystemMetrics(0), sh = NativeWindowMethods.GetSystemMetrics(1); // 0=width,1=height
                        // For 1920×1080 the top-left corner is (320, 180). Screens smaller than
                        // 1280×720 clamp it to 0.
                        NativeWindowMethods.MoveWindow(h, Math.Max(0, (sw - 1280) / 2), Math.Max(0, (sh - 720) / 2), 1280, 720, true);
                        moved++;
                    }
                    // Returning true continues enumeration, so every visible window of the pid is
                    // moved.
                    return true;
                }, IntPtr.Zero);
                if (moved > 0) { Log.Info($"game pid {pid}: centered {moved} window(s)"); return; }
                Thread.Sleep(1000);
            }
            Log.Warn($"game pid {pid}: no visible window appeared to center after {attempts}s");
        });
    }

    public static bool IsGameAlive(int pid) {
        // Any failure, including a pid that no longer exists, reads as not alive.
        try { using var p = Process.GetProcessById(pid); return !p.HasExited; }
        catch { return false; }
    }

    public static void EnsureRegistry(string gameExePath) {
        try {
            // S_GAME_PATH = the parent of the nearest ancestor directory (up to six levels)
            // holding the live tree; falls back to two levels above the exe.
            // S_EXE = the exe itself.
            var exeDir = Path.GetDirectoryName(gameExePath);
            string? liveRoot = null;
            // Checks the exe's own directory plus up to five ancestors, six names in all.
            for (int i = 0; i < 6 && liveRoot == null; i++) {      // install root = dir with the LIVE tree
                if (Path.GetFileName(exeDir).Equals(Messages.MessageText.GetText20(), StringComparison.OrdinalIgnoreCase)) liveRoot = exeDir;
                else { var up = Path.GetDirectoryName(exeDir); if (up == null) break; exeDir = up; }
            }
            var gameRoot = liveRoot != null ? Path.GetDirectoryName(liveRoot) : Path.GetDirectoryName(Path.GetDirectoryName(gameExePath));
            using var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Messages.MessageText.GetText21());
            // If gameRoot is null (exe close to a drive root), GetFullPath throws and neither
            // value is written.
            k.SetValue("S_GAME_PATH", Path.GetFullPath(gameRoot!));
            k.SetValue("S_EXE", Path.GetFullPath(gameExePath));
        } catch { }
    }

    /// <summary>
    /// The engine runs in its own folder rather than the caller's current directory.
    /// </summary>
    internal static ProcessStartInfo BuildStartInfo(string path, bool shellExecute) => new(path) {
        UseShellExecute = shellExecute,
        WindowStyle = ProcessWindowStyle.Minimized,
        WorkingDirectory = Path.GetDirectoryName(path) ?? "."
    };

    static class NativeWindowMethods {
        internal const int GwlExStyle = -20;
        internal const long WsExToolWindow = 0x80;
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetWindowLongPtrW")] internal static extern IntPtr GetWindowLongPtr(IntPtr h, int i);
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetWindowLongPtrW")] internal static extern IntPtr SetWindowLongPtr(IntPtr h, int i, IntPtr v);
        [System.Runtime.InteropServices.DllImport("user32.dll")] internal static extern bool MoveWindow(IntPtr h, int x, int y, int w, int hgt, bool repaint);
        [System.Runtime.InteropServices.DllImport("user32.dll")] internal static extern int GetSystemMetrics(int n);
        [System.Runtime.InteropServices.DllImport("user32.dll")] internal static extern bool EnumWindows(EnumWindowsProc f, IntPtr l);
        [System.Runtime.InteropServices.DllImport("user32.dll")] internal static extern uint GetWindowThreadProcessId(IntPtr h, out uint pid);
        [System.Runtime.InteropServices.DllImport("user32.dll")] internal static extern bool IsWindowVisible(IntPtr h);
        internal delegate bool EnumWindowsProc(IntPtr h, IntPtr l);
    }
}
