/*
 * Hosts the launcher's main window. A sidebar of six navigation buttons switches pages in a
 * cross-fading pager, and the home page raises events that drive game start, client repair,
 * launcher self-update, and pausing, resuming or retrying transfers. Start, repair and update
 * share guard state: `transferCts` is non-null while a download runs, `selfUpdating` covers a
 * launcher update and `gameOperationBusy` covers a prerequisite install, so only one of these runs
 * at a time. Every download goes through `RunTransferAsync`, which records a resume delegate and a
 * transfer id so that progress reports from stale transfers are dropped. `slotPids` maps game
 * slots to process ids. It is restored from `SlotState` at startup, updated only on the UI thread,
 * and cleared by background watchers when a process ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using App.Text;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Platform;
using Avalonia.Reactive;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Ixralio.Launcher.Core;
using Ixralio.Launcher.UI.Updating;

namespace Ixralio.Launcher.UI;

public partial class MainWindow : Window
{
    /// <summary>
    /// Shared client used by every `LaunchFlow` and by the presence heartbeat. Its 30-minute
    /// timeout leaves room for large client downloads.
    /// </summary>
    private HttpClient httpClient;
    /// <summary>
    /// Non-null only while `RunTransferAsync` is running. Start, repair and update check it to
    /// refuse a second transfer, and `PauseTransfer` cancels through it.
    /// </summary>
    private CancellationTokenSource? transferCts;
    /// <summary>
    /// Delegate that restarts the last transfer from the top. It is set when a transfer begins,
    /// cleared on success, and taken by `ResumeTransferAsync`. While it is non-null, the paused or
    /// failed message for that transfer is on screen.
    /// </summary>
    private Func<Task>? transferResume;
    /// <summary>
    /// Set by `PauseTransfer` before it cancels, so the resulting cancellation is shown as a pause
    /// rather than a failure.
    /// </summary>
    private bool transferPausing;
    /// <summary>
    /// True between a retry notice and the next attempt. `IsTransferCurrent` drops progress reports
    /// during that gap.
    /// </summary>
    private bool transferRetrying;
    /// <summary>
    /// Incremented once per transfer. Progress reporters are tagged with the value it will take
    /// next, and reports are accepted only while the tags match.
    /// </summary>
    private long transferId;
    /// <summary>
    /// Set for the whole run of `UpdateAppAsync`. The poller checks it and skips update checks
    /// while a self-update is in progress.
    /// </summary>
    private bool selfUpdating;
    /// <summary>
    /// Makes `StartUpdatePolling` start the poll loop at most once.
    /// </summary>
    private bool updatePollStarted;

    /// <summary>
    /// Set only while `TryPreparePlayAsync` checks or installs runtime prerequisites, which blocks
    /// repair, update and other starts during that time.
    /// </summary>
    private bool gameOperationBusy;

    private readonly LauncherConfig config;
    private readonly UserSettings settings = SettingsStore.Load();
    private readonly HomeView home;
    private readonly Control[] views;
    /// <summary>
    /// The three navigation arrays have six entries, parallel to `views`. `BuildSidebar` fills
    /// them, and `NavTo` restyles them by index.
    /// </summary>
    private readonly Button[] navButtons = new Button[6];
    private readonly TextBlock[] navGlyphs = new TextBlock[6];
    private readonly TextBlock[] navLabels = new TextBlock[6];
    private readonly Border sidebar;
    private readonly TextBlock versionLine = Palette.Text(StringTable.GetString15(), 9, Palette.TextMuted);
    /// <summary>
    /// Every page switch in `NavTo` goes through this control, so each page change cross-fades over
    /// 180 ms.
    /// </summary>
    private readonly TransitioningContentControl pager = new()
    {
        PageTransition = new CrossFade(TimeSpan.FromMilliseconds(180)),
    };
    /// <summary>
    /// Overwritten in the constructor from the installed-client check. `StartAsync` reads it to
    /// decide between installing and launching.
    /// </summary>
    private bool gameInstalled = true;
    /// <summary>
    /// Slot number to the process id being watched for that slot. It is written at launch, when a
    /// game pid is claimed and at startup, and removed by `WatchSlot` and `Kill`.
    /// </summary>
    private readonly Dictionary<int, int> slotPids = new();

    /// <summary>
    /// Platform tag computed once per process and appended to the sidebar version line.
    /// </summary>
    private static readonly string RidTag = PlatformInfo.Detect().ToString();
    /// <summary>
    /// Cancelled when the window closes. Every transfer token is linked to it, and the update poll
    /// loop stops on it.
    /// </summary>
    private readonly CancellationTokenSource lifetimeCts = new();

    /// <summary>
    /// Loads settings and configuration, builds the pages and sidebar, wires the home page events,
    /// and reattaches to games still running from an earlier session.
    /// </summary>
    public MainWindow()
    {
        InitializeComponent();
        Log.Init(StringTable.GetString1470());
        LanguageManager.Current = settings.Language;
        // An environment variable can point at another config file; without it the file next to
        // the executable is used.
        string configPath = Environment.GetEnvironmentVariable(StringTable.GetCachedString1471())
            ?? Path.Combine(AppContext.BaseDirectory, StringTable.GetCachedString1472());
        // Load and profile errors are kept in `configError` rather than thrown. They are shown on
        // the home status once `home` exists.
        config = LauncherConfig.Load(configPath, out string? configError);
        try
        {
            config.ApplyProfile(null);
        }
        catch (InvalidOperationException ex)
        {
            configError = ex.Message;
        }
        // The config is normalized before `home` is sized from `Game.SlotCount` and before any
        // `LaunchFlow` reads it.
        PortableClientRuntime.NormalizeOfficialManifest(config);
        httpClient = new HttpClient(new HttpClientHandler()) { Timeout = TimeSpan.FromMinutes(30) };
        home = new HomeView(config.Game.SlotCount);
        try
        {
            // A missing or unreadable icon asset leaves the default icon; the error is ignored.
            Icon = new WindowIcon(AssetLoader.Open(new Uri(StringTable.GetCachedString1473())));
        }
        catch { }
        // Page order must match the sidebar button order and the accelerator keys 1–6: home is
        // index 0 and About is index 5.
        views =
        [
            home, InfoViews.News(), InfoViews.Community(), new SettingsView(settings),
            new DiagView(RunningSlots, BuildDiagnostics, BuildSlotReport), InfoViews.About(),
        ];
        Closed += Window_Closed;
        home.UpdateClicked += OnUpdateClicked;
        home.RepairClicked += OnRepairClicked;
        // Repair is offered only when both a file manifest URL and its public key are configured.
        home.SetRepairAvailable(!string.IsNullOrWhiteSpace(config.Endpoints.FileManifest)
            && !string.IsNullOrWhiteSpace(config.Endpoints.ManifestPublicKey));
        home.TransferPauseClicked += PauseTransfer;
        home.TransferResumeClicked += OnTransferResumeClicked;
        home.TransferRetryClicked += OnTransferRetryClicked;
        home.StartClicked += OnStartClicked;
        home.KillClicked += Kill;
        home.LogsClicked += OpenLogFolder;
        // This installed check picks the branch in `StartAsync`. When it reports false, the first
        // start click downloads the client instead of launching it.
        gameInstalled = new LaunchFlow(config, httpClient).IsClientInstalled(settings.Build);
        home.SetGameInstalled(gameInstalled);
        // Slots recorded as alive in a previous session are shown as running again and watched
        // until their processes end.
        foreach ((int slot, int pid) in SlotState.LoadAlive())
        {
            slotPids[slot] = pid;
            home.SetRunning(slot, true);
            WatchSlot(slot, pid);
        }
        // The root grid places the sidebar in column 0 and the content border in column 1.
        var root = new Grid { ColumnDefinitions = new ColumnDefinitions(StringTable.GetCachedString1474()) };
        root.Children.Add(sidebar = BuildSidebar());
        var contentBorder = new Border { Background = Palette.BgContent, Child = pager };
        Grid.SetColumn(contentBorder, 1);
        root.Children.Add(contentBorder);
        Content = root;
        RefreshVersionLine();
        LanguageManager.LanguageChanged += OnLanguageChanged;
        // This must come after `BuildSidebar`, because `NavTo` styles `navButtons`, which are null
        // until the sidebar is built.
        NavTo(0);
        if (configError != null)
            home.SetStatus(configError, -1);
        // Each change in the platform's actual transparency switches the window and sidebar
        // between glass and opaque brushes.
        this.GetObservable(ActualTransparencyLevelProperty)
            .Subscribe(new AnonymousObserver<WindowTransparencyLevel>(OnTransparencyChanged));
        KeyDown += Window_KeyDown;
        // Started without awaiting. The heartbeat loop runs for the rest of the process.
        _ = ReportPresenceAsync();
        // Two handlers run on open: one checks the server and cleans the update cache, the other
        // starts launcher update polling.
        Opened += OnOpened;
        Opened += OnOpenedStartPolling;
        PointerPressed += OnPointerPressed;
    }

    /// <summary>
    /// Hands the live dictionary to the diagnostics view, so each report reflects the current
    /// slots.
    /// </summary>
    private IReadOnlyDictionary<int, int> RunningSlots() => slotPids;

    private void Window_Closed(object? sender, EventArgs e) => lifetimeCts.Cancel();

    /// <summary>
    /// Cmd on macOS and Ctrl elsewhere, with no other modifier, plus digit 1–6 selects a page. For
    /// example, Ctrl+3 gives `Key.D3 - Key.D1` = 2, the Community page.
    /// </summary>
    private void Window_KeyDown(object? sender, KeyEventArgs e)
    {
        var accel = OperatingSystem.IsMacOS() ? KeyModifiers.Meta : KeyModifiers.Control;
        if (e.KeyModifiers == accel && e.Key >= Key.D1 && e.Key <= Key.D6)
        { NavTo(e.Key - Key.D1); e.Handled = true; }
    }

    /// <summary>
    /// Shows a pending status key, then one key for a successful response and another for a
    /// non-success response, a timeout or any other error.
    /// </summary>
    private async Task CheckServerAsync()
    {
        home.SetStatusKey("username");
        try
        {
            // The timeout is at least one second. For example, a configured `TimeoutMs` of 300
            // still waits 1000 ms.
            using var timeout = new CancellationTokenSource(TimeSpan.FromMilliseconds(Math.Max(1000, config.Endpoints.TimeoutMs)));
            // The version-check endpoint is preferred; the server info URL is the fallback. With
            // neither configured, the success key is shown without a request.
            string? url = config.Endpoints.VersionCheck ?? config.ServerInfoUrl;
            if (string.IsNullOrWhiteSpace(url)) { home.SetStatusKey("menu_quit"); return; }
            using HttpResponseMessage response = await httpClient.GetAsync(url, timeout.Token);
            home.SetStatusKey(response.IsSuccessStatusCode ? "menu_quit" : "menu_exit");
        }
        catch { home.SetStatusKey("menu_exit"); }
    }

    /// <summary>
    /// Builds the sidebar: a header, six navigation buttons, and a footer holding the version line,
    /// placed as two overlapping stacks in one grid cell.
    /// </summary>
    private Border BuildSidebar()
    {
        // `texts` and `glyphs` are parallel arrays of six, one per page. The loop fills the three
        // navigation arrays at the same indices.
        string[] texts = ["menu_top_game_exec", "menu_quit", "menu_exit", "menu_settings", "menu_ic_craft_partial_refund", "menu_ignore_list"];
        string[] glyphs = ["⌂", "▤", "◉", "⚙", "✖", "☰"];
        var stack = new StackPanel { Margin = new Thickness(14, 44, 14, 0), Spacing = 4 };
        stack.Children.Add(Palette.Loc("descriptor_campfire_auto", 15, null, true, new Thickness(10, 0, 0, 2)));
        stack.Children.Add(Palette.Loc("recover_gold", 8, Palette.TextMuted, true, new Thickness(10, 0, 0, 28)));
        for (int i = 0; i < texts.Length; i++)
        {
            // Copies the loop counter so that each click handler captures its own index, not the
            // final value of `i`.
            int index = i;
            navGlyphs[i] = Palette.Text(glyphs[i], 12, Palette.TextSecondary);
            navLabels[i] = Palette.Loc(texts[i], 10, Palette.TextSecondary, true);
            var content = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 12 };
            content.Children.Add(navGlyphs[i]); content.Children.Add(navLabels[i]);
            var button = new Button
            {
                Content = content,
                Padding = new Thickness(14, 11), HorizontalAlignment = HorizontalAlignment.Stretch,
                HorizontalContentAlignment = HorizontalAlignment.Left,
                CornerRadius = new CornerRadius(3),
                Background = Palette.Transparent, BorderThickness = new Thickness(0),
                Cursor = new Cursor(StandardCursorType.Hand),
            };
            button.Transitions = new Transitions { new BrushTransition { Property = Button.BackgroundProperty, Duration = TimeSpan.FromMilliseconds(150) } };
            navButtons[i] = button;
            // The screen-reader name is translated once here and is not updated by
            // `OnLanguageChanged`.
            AutomationProperties.SetName(button, LanguageManager.Translate(texts[i]));
            button.Click += (_, _) => NavTo(index);
            stack.Children.Add(button);
        }
        // The footer is bottom-aligned in the same grid cell as the navigation stack, so it sits
        // under the buttons without a row definition.
        var footerStack = new StackPanel
        {
            Margin = new Thickness(24, 0, 20, 18),
            VerticalAlignment = VerticalAlignment.Bottom, Spacing = 3,
        };
        footerStack.Children.Add(versionLine);
        footerStack.Children.Add(Palette.Loc("ignore_user", 8, Palette.TextMuted, false));
        var sideBorder = new Border { Background = Palette.SidebarGlass };
        var sideGrid = new Grid();
        sideGrid.Children.Add(stack); sideGrid.Children.Add(footerStack);
        sideBorder.Child = sideGrid;
        return sideBorder;
    }

    /// <summary>
    /// Builds the diagnostics text from launcher version, process bitness, build, client version,
    /// client folder, engine mode and path, install state, slot count, presence URL and log folder.
    /// It creates a fresh `LaunchFlow` only to read `ClientDir`.
    /// </summary>
    private string BuildDiagnostics() =>
        $"{StringTable.GetCachedString1482()}{LauncherVersion}{StringTable.GetCachedString1483()}"
        + $"{(Environment.Is64BitProcess ? StringTable.GetCachedString1485() : StringTable.GetCachedString1484())}"
        + $"{StringTable.GetCachedString1486()}{settings.Build}{StringTable.GetCachedString1487()}"
        + $"{StringTable.GetCachedString1488()}{ReadClientVersion()}{StringTable.GetCachedString1487()}"
        + $"{StringTable.GetCachedString1489()}{new LaunchFlow(config, httpClient).ClientDir}{StringTable.GetCachedString1487()}"
        + $"{StringTable.GetCachedString1490()}{(config.Game.UseEngine ? StringTable.GetCachedString1492() : StringTable.GetCachedString1491())}"
        + $"{StringTable.GetCachedString1493()}{config.Game.EnginePath}{StringTable.GetCachedString1487()}"
        + $"{StringTable.GetCachedString1494()}{gameInstalled}{StringTable.GetCachedString1495()}{config.Game.SlotCount}"
        + $"{StringTable.GetCachedString1496()}{config.Endpoints.PresenceUrl ?? StringTable.GetCachedString1497()}{StringTable.GetCachedString1487()}"
        + $"{StringTable.GetCachedString1498()}{Log.Dir}";

    /// <summary>
    /// For each slot from 1 to `SlotCount`, reports the client index, the folder, whether the
    /// executable, a sidecar file beside it and a subfolder exist, and the tail of that client's
    /// log.
    /// </summary>
    private string BuildSlotReport()
    {
        var report = new StringBuilder();
        var flow = new LaunchFlow(config, httpClient);
        for (int slot = 1; slot <= config.Game.SlotCount; slot++)
        {
            int clientIndex = config.Game.ClientIndexFor(slot);
            // Resolves the folder for this slot's client index through a `LaunchFlow` whose folder
            // override points at that index.
            string clientDir = new LaunchFlow(config, httpClient) { ClientDirOverride = flow.ClientFolderFor(clientIndex) }.ClientDir;
            // A per-index executable from the config wins. Otherwise the build and platform
            // default is used, with its forward slashes turned into the local separator.
            string executable = config.Game.IndexExecutableFor(clientIndex)
                ?? config.Game.ExecutableFor(settings.Build, PlatformId.Current(settings.Build));
            string exePath = Path.Combine(clientDir, executable.Replace('/', Path.DirectorySeparatorChar));
            string sidecar = Path.Combine(Path.GetDirectoryName(exePath) ?? clientDir, StringTable.GetCachedString1499());
            string logPath = Path.Combine(clientDir, StringTable.GetCachedString1500(), StringTable.GetCachedString1501(),
                StringTable.GetCachedString1502(), StringTable.LoadString560(), StringTable.GetCachedString1503());
            report.AppendLine($"{StringTable.GetCachedString1504()}{slot}{StringTable.GetCachedString1505()}{clientIndex}"
                + $"{StringTable.GetCachedString1506()}{(File.Exists(exePath) ? StringTable.GetCachedString1508() : StringTable.GetCachedString1507())}"
                + $"{StringTable.GetCachedString1509()}{(File.Exists(sidecar) ? StringTable.GetCachedString1511() : StringTable.GetCachedString1510())}"
                + $"{StringTable.GetString88()}{(Directory.Exists(Path.Combine(clientDir, StringTable.GetCachedString1500(), StringTable.GetCachedString1501())) ? StringTable.GetCachedString1513() : StringTable.GetCachedString1512())}");
            report.AppendLine($"{StringTable.GetCachedString1514()}{clientDir}");
            if (File.Exists(logPath))
            {
                try
                {
                    string[] lines = File.ReadAllLines(logPath);
                    // Keeps only the last three lines. A 10-line log skips 7; a log shorter than
                    // three lines is shown whole because the skip count is clamped at 0.
                    foreach (string line in lines.Skip(Math.Max(0, lines.Length - 3)))
                        report.AppendLine(StringTable.GetCachedString1515() + line);
                }
                catch
                {
                    // A log that exists but cannot be read adds a marker line instead of stopping
                    // the report for the remaining slots.
                    report.AppendLine(StringTable.GetCachedString1516());
                }
            }
            else
            {
                report.AppendLine(StringTable.GetCachedString1517());
            }
        }
        return report.ToString();
    }

    /// <summary>
    /// Reads the client's ini as key=value lines and builds a dotted version from three keys,
    /// appending a build value when present. Any failure returns a fixed fallback string.
    /// </summary>
    private string ReadClientVersion()
    {
        try
        {
            string iniPath = ClientIni.Find(new LaunchFlow(config, httpClient).ClientDir)
                ?? throw new FileNotFoundException(StringTable.GetCachedString1518());
            // Keys are matched without regard to case. The value keeps everything after the first
            // '=', so "a=b=c" maps "a" to "b=c". Two keys that differ only in case make
            // `ToDictionary` throw, which ends in the fallback.
            Dictionary<string, string> values = File.ReadAllLines(iniPath)
                .Where(line => line.Contains('='))
                .ToDictionary(line => line.Split('=')[0].Trim(), line => line.Split('=', 2)[1].Trim(), StringComparer.OrdinalIgnoreCase);
            // A missing part is filled with a placeholder, so the result always has three
            // dot-separated parts.
            string version = string.Join('.',
                new[] { StringTable.GetCachedString1519(), StringTable.GetCachedString1520(), StringTable.GetCachedString1521() }
                    .Select(key => values.TryGetValue(key, out string? value) ? value : StringTable.GetCachedString1641()));
            return values.TryGetValue(StringTable.GetCachedString1522(), out string? build)
                ? version + StringTable.GetCachedString1523() + build + StringTable.GetCachedString1524()
                : version;
        }
        catch
        {
            return StringTable.GetCachedString1525();
        }
    }

    /// <summary>
    /// Called again after a language change, a repair and a launch, because the text depends on
    /// both the translation and the client ini.
    /// </summary>
    private void RefreshVersionLine()
    {
        versionLine.Text = string.Format(LanguageManager.Translate(StringTable.GetString143()), ReadClientVersion())
            + StringTable.GetCachedString1526() + RidTag;
    }

    /// <summary>
    /// Performs no bounds check; callers pass 0–5. The selected button gets the accent background
    /// and the others are reset.
    /// </summary>
    private void NavTo(int index)
    {
        pager.Content = views[index];
        for (int i = 0; i < navButtons.Length; i++)
        {
            bool current = i == index;
            navButtons[i].Background = current ? Palette.AccentSoft : Palette.Transparent;
            navLabels[i].Foreground = current ? Palette.TextPrimary : Palette.TextSecondary;
            navGlyphs[i].Foreground = current ? Palette.Accent : Palette.TextSecondary;
        }
    }

    /// <summary>
    /// Sends a heartbeat every `PresenceSeconds`, at least 20 seconds, and shows the returned
    /// online count when there is one. With no presence URL it returns at once.
    /// </summary>
    private async Task ReportPresenceAsync()
    {
        string? endpoint = config.Endpoints.PresenceUrl;
        if (string.IsNullOrWhiteSpace(endpoint)) return;
        TimeSpan interval = TimeSpan.FromSeconds(Math.Max(20, config.Endpoints.PresenceSeconds));
        while (true)
        {
            try
            {
                // Called with `CancellationToken.None`, and the loop has no exit, so the heartbeat
                // continues until the process ends.
                int? users = await Presence.BeatAsync(httpClient, endpoint, config.Endpoints.ApiKey, settings.Build,
                    null, CancellationToken.None);
                Log.Info(StringTable.GetCachedString1669() + (users?.ToString() ?? StringTable.GetCachedString1670()));
                if (users.HasValue)
                    Dispatcher.UIThread.Post(() => home.SetOnline(users.Value));
            }
            catch { /* 원격 실패는 백그라운드에서 조용히 무시: 런처 본체에 무영향. */ }
            await Task.Delay(interval);
        }
    }

    /// <summary>
    /// Marks the slot as running in the status, then polls the pid every two seconds on the thread
    /// pool until it is gone.
    /// </summary>
    private void WatchSlot(int slot, int pid)
    {
        home.SetStatus(string.Format(LanguageManager.Translate(StringTable.LoadString492()), slot), -1);
        Task.Run(async () =>
        {
            while (EngineDriver.IsGameAlive(pid))
                await Task.Delay(2000);
            // The pid claim is released from the pool thread. The dictionary and persisted slot
            // are cleared on the UI thread, which keeps `slotPids` writes on one thread.
            GamePidClaim.Release(pid);
            Dispatcher.UIThread.Post(() =>
            {
                slotPids.Remove(slot);
                SlotState.Release(slot);
                home.SetRunning(slot, false);
                home.SetStatus(string.Format(LanguageManager.Translate(StringTable.LoadString494()), slot), -1);
            });
        });
    }

    /// <summary>
    /// Returns false both when the process has exited and when the pid cannot be opened, because
    /// `GetProcessById` throws for an unknown id.
    /// </summary>
    internal static bool IsProcessAlive(int pid)
    {
        try
        {
            using Process process = Process.GetProcessById(pid);
            return !process.HasExited;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Ensures required runtime packages are installed before a start on Windows; other platforms
    /// skip this and get true. Returns false when the start must stop.
    /// </summary>
    private async Task<bool> TryPreparePlayAsync()
    {
        if (!OperatingSystem.IsWindows()) return true;
        gameOperationBusy = true;
        try
        {
            // A pending restart from an earlier install blocks every start until the machine
            // restarts.
            if (GamePrerequisites.IsRestartPending(AppContext.BaseDirectory))
            {
                home.SetStatus(LanguageManager.Translate("ui.window_start.toast.restart_required"));
                return false;
            }
            var required = GamePrerequisites.LoadEmbedded(typeof(MainWindow).Assembly);
            var probe = new WindowsPrerequisiteProbe();
            var missing = CheckMissing(required, probe);
            if (missing.Count == 0) return true;
            // Installing needs all games closed, so a running game stops the start before any
            // installer runs.
            if (LauncherUpdateHandoff.GamesRunning())
            { home.SetStatus(LanguageManager.Translate("ui.launch.toast.close-game-first")); return false; }
            foreach (var package in missing)
            {
                home.SetStatus(string.Format(LanguageManager.Translate("ui.launch.toast.installing-runtime"), package.Id));
                int code = await InstallPrerequisiteAsync(package, probe);
                // Exit code 3010 writes a marker file next to the launcher and stops the start
                // with a restart-required message; no later packages are installed in this pass.
                if (code == 3010)
                {
                    File.WriteAllText(Path.Combine(AppContext.BaseDirectory, StringTable.GetString59()),
                        StringTable.GetCachedString1651());
                    home.SetStatus(LanguageManager.Translate("ui.window_start.toast.restart_required"));
                    return false;
                }
            }
            // Re-checks after installing, so an installer that reports success but leaves a
            // package missing still fails the start.
            if (CheckMissing(required, probe).Count != 0)
                throw new InvalidOperationException(StringTable.GetCachedString1652());
            return true;
        }
        catch (Exception ex)
        {
            Log.Warn(StringTable.GetCachedString1653() + ex.Message);
            home.SetStatus(LanguageManager.Translate("ui.launch.toast.prereq-failed"));
            return false;
        }
        finally { gameOperationBusy = false; }
    }

    /// <summary>
    /// Returns the packages whose check is not satisfied, in the order that
    /// `GamePrerequisites.Check` reports them.
    /// </summary>
    private static List<PrerequisitePackage> CheckMissing(
        IReadOnlyList<PrerequisitePackage> required, IPrerequisiteProbe probe) =>
        GamePrerequisites.Check(required, probe).Where(m => !m.Satisfied).Select(m => m.Package).ToList();

    /// <summary>
    /// Installs one package and returns the installer's exit code, which lets the caller detect
    /// 3010.
    /// </summary>
    private async Task<int> InstallPrerequisiteAsync(PrerequisitePackage package, IPrerequisiteProbe probe)
    {
        // The verified installer file stays open for the whole install and is disposed only in the
        // `finally`, after the process has exited.
        var file = await GamePrerequisites.OpenVerifiedAsync(
            Path.Combine(AppContext.BaseDirectory, package.RelativePath), package,
            GamePrerequisites.WindowsSigner);
        try
        {
            // Only the two VC runtime ids have an installed-version probe; any other id gets null
            // and a plain install.
            var installed = package.Id switch
            {
                "vc2022.x64" => probe.VcRuntimeVersion(true),
                "vc2022.x86" => probe.VcRuntimeVersion(false),
                _ => null
            };
            // An installed version newer than the packaged one throws rather than downgrading. An
            // equal version runs the installer in repair mode.
            if (installed is not null && installed > Version.Parse(package.Version))
                throw new InvalidOperationException(StringTable.GetCachedString1654());
            bool repair = installed == Version.Parse(package.Version);
            // The helper is told whether the launcher is running without administrator rights.
            var startInfo = GamePrerequisites.InstallStartInfo(
                package, AppContext.BaseDirectory, !IsAdministrator(), repair);
            using var process = Process.Start(startInfo)
                ?? throw new IOException(StringTable.GetCachedString1655() + package.Id + StringTable.GetCachedString1622());
            await process.WaitForExitAsync();
            if (!GamePrerequisites.IsSuccessExit(process.ExitCode))
                throw new IOException(package.Id + StringTable.GetCachedString1656()
                    + process.ExitCode + StringTable.GetCachedString1622());
            return process.ExitCode;
        }
        finally { await file.DisposeAsync(); }
    }

    /// <summary>
    /// Uses Windows identity APIs; it is reached only from the Windows-only prerequisite path.
    /// </summary>
    private static bool IsAdministrator()
    {
        WindowsIdentity identity = WindowsIdentity.GetCurrent();
        return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
    }

    /// <summary>
    /// Re-syncs the whole client with the `true` flag through `RunTransferAsync`. It is refused
    /// while another operation or transfer runs, or while any game is running.
    /// </summary>
    private async Task RepairAsync()
    {
        if (selfUpdating || gameOperationBusy || transferCts is not null) return;
        if (home.HasActiveSlots || LauncherUpdateHandoff.GamesRunning())
        { home.SetStatusKey(StringTable.CachedString938()); return; }
        var flow = new LaunchFlow(config, httpClient);
        try
        {
            var progress = CreateInstallProgress();
            // Passing `RepairAsync` as the resume delegate means resume or retry restarts the
            // repair from the beginning.
            SyncResult result = await RunTransferAsync(ct => flow.SyncClientAsync(true, progress, ct),
                StringTable.GetCachedString1671(), RepairAsync);
            Log.Info($"{StringTable.GetCachedString1672()}{result.Downloaded}{StringTable.GetCachedString1673()}{result.BytesDownloaded}{StringTable.GetCachedString1674()}");
            RefreshVersionLine();
            home.SetStatus(LanguageManager.Translate(StringTable.CachedString925()), 100);
        }
        catch (OperationCanceledException) when (lifetimeCts.IsCancellationRequested || transferPausing) { }
        catch (Exception ex)
        {
            Log.Warn(StringTable.GetCachedString1675() + ex.Message);
        }
    }

    private bool TransferErrorPresented => transferResume != null;

    /// <summary>
    /// Order matters: data and signature errors are checked first, then transient errors, then
    /// file-system errors. An IOException that `TransferRetry.IsTransient` accepts gets the
    /// transient message.
    /// </summary>
    private static string DescribeTransferError(Exception ex)
    {
        if (ex is InvalidDataException or CryptographicException)
            return StringTable.CachedString848();
        if (TransferRetry.IsTransient(ex))
            return StringTable.CachedString835();
        if (ex is IOException or UnauthorizedAccessException)
            return StringTable.CachedString874();
        return StringTable.CachedString887();
    }

    /// <summary>
    /// Sets the pausing flag before cancelling, so the catch in `RunTransferAsync` shows "paused"
    /// rather than a failure. Extra clicks while pausing, or with no transfer, do nothing.
    /// </summary>
    private void PauseTransfer()
    {
        if (transferCts == null || transferPausing) return;
        transferPausing = true;
        Log.Info(StringTable.GetCachedString1528());
        home.SetTransferState(TransferViewState.Pausing);
        home.SetStatus(LanguageManager.Translate(StringTable.GetString100()), -1);
        transferCts.Cancel();
    }

    /// <summary>
    /// Runs only when no transfer is active and a resume delegate exists. It clears the delegate
    /// before calling it, so a double click cannot start the same transfer twice.
    /// </summary>
    private async Task ResumeTransferAsync()
    {
        if (transferCts != null || transferResume == null) return;
        Func<Task> resume = transferResume;
        transferResume = null;
        home.SetTransferState(TransferViewState.None);
        await resume();
    }

    /// <summary>
    /// A progress report counts only for the newest transfer, and only while that transfer is
    /// running, not pausing, not between retries, and the window is open.
    /// </summary>
    private bool IsTransferCurrent(long id) =>
        id == transferId && transferCts != null && !transferPausing && !transferRetrying && !lifetimeCts.IsCancellationRequested;

    /// <summary>
    /// Must be created just before `RunTransferAsync`, which increments `transferId`. For example,
    /// with `transferId` at 4 this reporter is tagged 5, the transfer sets `transferId` to 5, and
    /// reports from a transfer tagged 4 are dropped.
    /// </summary>
    private IProgress<InstallProgress> CreateInstallProgress()
    {
        long id = transferId + 1;
        return new Progress<InstallProgress>(p =>
        {
            if (!IsTransferCurrent(id)) return;
            // The verify and cleanup stages show the checking message instead of byte counts.
            if (p.Stage == InstallStage.Verifying || p.Stage == InstallStage.Cleanup)
            {
                home.SetTransferChecking(LanguageManager.Translate(StringTable.CachedString809()));
                return;
            }
            ReportTransfer(id, p.Bytes, p.Total);
        });
    }

    /// <summary>
    /// Same tagging as `CreateInstallProgress`, for the self-update download. Every report goes
    /// through `ReportTransfer`.
    /// </summary>
    private IProgress<SyncProgress> CreateSyncProgress()
    {
        long id = transferId + 1;
        return new Progress<SyncProgress>(p => ReportTransfer(id, p.Bytes, p.BytesTotal));
    }

    /// <summary>
    /// Turns a byte count into status text and percent. An unknown or zero total shows a finished
    /// message at 100%. Zero bytes shows the checking message. Otherwise it shows megabytes:
    /// 25,000,000 of 100,000,000 bytes gives 25.
    /// </summary>
    private void ReportTransfer(long id, long bytes, long total)
    {
        if (!IsTransferCurrent(id)) return;
        home.SetTransferState(TransferViewState.Running);
        if (total <= 0)
        {
            home.SetStatus(LanguageManager.Translate(StringTable.CachedString900()), 100);
            return;
        }
        if (bytes <= 0)
        {
            home.SetTransferChecking(LanguageManager.Translate(StringTable.CachedString809()));
            return;
        }
        home.SetStatus(string.Format(LanguageManager.Translate(StringTable.CachedString822()),
                (bytes / 1e6).ToString(StringTable.GetCachedString1529()),
                (total / 1e6).ToString(StringTable.GetCachedString1529())),
            Math.Clamp(100d * bytes / total, 0, 100));
    }

    /// <summary>
    /// Runs one download with retries. It marks the transfer active, stores the resume delegate and
    /// shows the state on the home page. A failure message is shown before rethrowing, so callers
    /// only log.
    /// </summary>
    private async Task<T> RunTransferAsync<T>(Func<CancellationToken, Task<T>> operation, string label, Func<Task> resume)
    {
        // At most one transfer at a time; a second call throws instead of replacing the token of
        // the running one.
        if (transferCts != null)
            throw new InvalidOperationException(StringTable.GetCachedString1676());
        // Linked to `lifetimeCts`, so closing the window cancels the transfer as well as a pause
        // does.
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(lifetimeCts.Token);
        try
        {
            transferCts = cts;
            transferResume = resume;
            transferPausing = false;
            transferRetrying = false;
            transferId++;
            home.SetTransferState(TransferViewState.Running);
            home.SetTransferChecking(LanguageManager.Translate(StringTable.CachedString809()));
            try
            {
                T result = await TransferRetry.RunAsync(
                    () =>
                    {
                        // Each new attempt clears the retrying flag, so progress from that attempt
                        // is shown again.
                        transferRetrying = false;
                        return operation(cts.Token);
                    },
                    attempt =>
                    {
                        // The attempt callback shows a retrying notice numbered `attempt + 1`.
                        transferRetrying = true;
                        Log.Warn($"{StringTable.GetCachedString1647()}{label}{StringTable.GetCachedString1648()}{attempt + 1}{StringTable.GetCachedString1649()}");
                        home.SetTransferState(TransferViewState.Retrying);
                        home.SetStatus(string.Format(LanguageManager.Translate(StringTable.CachedString1003()), attempt + 1), -1);
                    },
                    cts.Token, null);
                // Success clears the resume delegate, leaving no paused or failed state to resume.
                transferResume = null;
                home.SetTransferState(TransferViewState.None);
                return result;
            }
            catch (Exception ex)
            {
                // No message is shown when the window is closing. Otherwise a pause shows
                // "paused", and a failure carrying done and expected byte counts in `ex.Data`
                // shows how far the download got.
                if (!lifetimeCts.IsCancellationRequested)
                {
                    home.SetTransferState(transferPausing ? TransferViewState.Paused : TransferViewState.Failed);
                    string message;
                    if (!transferPausing
                        && ex.Data[StringTable.GetCachedString1677()] is long done
                        && ex.Data[StringTable.GetCachedString1678()] is long expected)
                    {
                        message = string.Format(LanguageManager.Translate(StringTable.CachedString861()),
                            (done / 1e6).ToString(StringTable.GetCachedString1529()),
                            (expected / 1e6).ToString(StringTable.GetCachedString1529()));
                    }
                    else
                    {
                        message = LanguageManager.Translate(transferPausing ? StringTable.GetString103() : DescribeTransferError(ex));
                    }
                    home.SetStatus(message, -1);
                }
                throw;
            }
        }
        finally
        {
            // Only `transferCts` is cleared. The resume delegate stays, so a paused or failed
            // transfer can still be resumed.
            transferCts = null;
        }
    }

    /// <summary>
    /// Drops everything from the first '+', so "1.4.2+abc" reads as "1.4.2".
    /// </summary>
    private static string LauncherVersion =>
        typeof(MainWindow).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()!
            .InformationalVersion.Split('+')[0];

    /// <summary>
    /// Clears the self-update cache. If a marker file sits in the cache root, its text is logged,
    /// the file is deleted, and an update-failed status is shown once.
    /// </summary>
    private void CleanUpdateCache()
    {
        try
        {
            LauncherUpdateHandoff.CleanCache();
            string marker = Path.Combine(LauncherUpdateHandoff.CacheRoot, StringTable.GetCachedString1530());
            if (!File.Exists(marker)) return;
            Log.Warn(StringTable.GetCachedString1531() + File.ReadAllText(marker));
            File.Delete(marker);
            home.SetStatus(LanguageManager.Translate("ui.self_update.toast.failed"), -1);
        }
        catch (Exception ex)
        {
            Log.Warn(StringTable.GetCachedString1532() + ex.Message);
        }
    }

    /// <summary>
    /// Checks for a newer launcher, downloads it through `RunTransferAsync`, starts the handoff and
    /// shuts the app down. It runs only on Windows and only when no game is running.
    /// </summary>
    private async Task UpdateAppAsync()
    {
        if (selfUpdating || gameOperationBusy || transferCts is not null) return;
        if (!OperatingSystem.IsWindows())
        { home.SetStatus(LanguageManager.Translate("ui.update.toast.unsupported")); return; }
        if (home.HasActiveSlots || LauncherUpdateHandoff.GamesRunning())
        { home.SetStatus(LanguageManager.Translate("ui.self_update.toast.busy")); return; }
        selfUpdating = true;
        home.SetUpdating(true);
        try
        {
            // Uses its own client with automatic redirects turned off, separate from the shared
            // game download client.
            using var updateHttp = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false })
            { Timeout = TimeSpan.FromMinutes(30) };
            var updater = new LauncherUpdateClient(updateHttp, "Ixralio.Updater/1.0");
            home.SetStatus(LanguageManager.Translate("ui.self_update.toast.checking"));
            LauncherRelease? release = await updater.CheckAsync(LauncherVersion, lifetimeCts.Token);
            if (release is null)
            { home.SetStatus(string.Format(LanguageManager.Translate("ui.self_update.toast.uptodate"), LauncherVersion)); return; }
            var progress = CreateSyncProgress();
            // Passing `UpdateAppAsync` as the resume delegate means resume or retry repeats the
            // check and the download.
            string extractedSelfUpdate = await RunTransferAsync(ct => updater.DownloadAsync(
                release, LauncherUpdateHandoff.CacheRoot, progress, ct), StringTable.GetCachedString1586(), UpdateAppAsync);
            // Re-checks for games after the download, because one may have started while it ran.
            if (home.HasActiveSlots || LauncherUpdateHandoff.GamesRunning())
            { home.SetStatus(LanguageManager.Translate("ui.self_update.toast.busy")); return; }
            home.SetStatus(LanguageManager.Translate("ui.self_update.toast.applying"));
            // The handoff is started before shutdown, so the update is applied after this process
            // exits.
            using var handoff = LauncherUpdateHandoff.Start(release, extractedSelfUpdate, AppContext.BaseDirectory);
            (Avalonia.Application.Current?.ApplicationLifetime as Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime)?.Shutdown();
        }
        catch (OperationCanceledException)
        {
            // A cancellation shows the generic failure unless `RunTransferAsync` already showed a
            // paused or failed message, or the window is closing.
            if (!TransferErrorPresented && !lifetimeCts.IsCancellationRequested)
                home.SetStatus(LanguageManager.Translate("ui.self_update.toast.failed"));
        }
        catch (Exception ex)
        {
            Log.Warn(StringTable.GetCachedString1680() + ex.Message);
            if (!TransferErrorPresented) home.SetStatus(LanguageManager.Translate("ui.self_update.toast.failed"));
        }
        finally { selfUpdating = false; home.SetUpdating(false); }
    }

    /// <summary>
    /// Starts the background update check on Windows, at most once per window.
    /// </summary>
    private void StartUpdatePolling()
    {
        if (updatePollStarted || !OperatingSystem.IsWindows()) return;
        updatePollStarted = true;
        _ = PollLauncherUpdatesAsync();
    }

    /// <summary>
    /// Checks every 30 minutes with a 25-second request timeout on its own client. Checks are
    /// skipped during a self-update, and the loop ends when the window closes.
    /// </summary>
    private async Task PollLauncherUpdatesAsync()
    {
        TimeSpan interval = TimeSpan.FromMinutes(30);
        using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false })
        { Timeout = TimeSpan.FromSeconds(25) };
        var updater = new LauncherUpdateClient(http, "Ixralio.Updater/1.0");
        CancellationToken token = lifetimeCts.Token;
        try
        {
            while (!token.IsCancellationRequested)
            {
                if (!selfUpdating)
                    await RunLauncherUpdateCheckAsync(updater, token);
                await Task.Delay(interval, token);
            }
        }
        catch (OperationCanceledException) when (token.IsCancellationRequested) { }
    }

    /// <summary>
    /// A null release clears the available-version indicator. Errors other than close-time
    /// cancellation are only logged, so a failed check does not stop the poll loop.
    /// </summary>
    private async Task RunLauncherUpdateCheckAsync(LauncherUpdateClient updater, CancellationToken token)
    {
        try
        {
            var release = await updater.CheckAsync(LauncherVersion, token);
            if (!token.IsCancellationRequested && !selfUpdating)
                home.SetAvailableLauncherVersion(release?.Version);
        }
        catch (OperationCanceledException) when (token.IsCancellationRequested) { }
        catch (Exception ex) { Log.Warn(StringTable.GetCachedString1650() + ex.Message); }
    }

    /// <summary>
    /// These handlers bridge the home page's void events to the async methods. Resume and retry
    /// share the same path.
    /// </summary>
    private async void OnUpdateClicked() => await UpdateAppAsync();

    private async void OnRepairClicked() => await RepairAsync();

    private async void OnTransferResumeClicked() => await ResumeTransferAsync();

    private async void OnTransferRetryClicked() => await ResumeTransferAsync();

    private async void OnStartClicked(int slot) => await StartAsync(slot);

    /// <summary>
    /// Starts a game slot. It cancels a stale pid if needed, runs prerequisites, then either
    /// installs the client (without launching) or launches through the engine or directly,
    /// registering the process for watching.
    /// </summary>
    private async Task StartAsync(int slot)
    {
        if (selfUpdating || gameOperationBusy || transferCts is not null) return;
        // A recorded pid that is still alive blocks the start. A dead one is logged and cleared so
        // the slot can start again.
        if (slotPids.TryGetValue(slot, out int stalePid))
        {
            if (IsProcessAlive(stalePid))
            {
                home.SetStatus(string.Format(LanguageManager.Translate("ui.launch.status.slot-already-running"), slot, stalePid));
                return;
            }
            Log.Warn($"{StringTable.GetCachedString1533()}{slot}{StringTable.GetString26()}{stalePid}{StringTable.GetCachedString1657()}");
            slotPids.Remove(slot);
            home.SetRunning(slot, false);
        }
        // The slot is marked running before the slow steps, and every failure path sets it back to
        // false.
        home.SetRunning(slot, true);
        try
        {
            if (!await TryPreparePlayAsync())
            { home.SetRunning(slot, false); return; }
            var progress = CreateInstallProgress();
            home.SetStatus(LanguageManager.Translate("ui.launch.status.preparing-engine"));
            // The game language is copied from the launcher language before `PrepareAsync` reads
            // `settings.Game`.
            settings.Game.Language = SettingsStore.LangArg(settings.Language);
            int clientIndex = config.Game.ClientIndexFor(slot);
            Log.Info($"{StringTable.GetCachedString1533()}{slot}{StringTable.GetCachedString1658()}{gameInstalled}"
                + $"{StringTable.GetCachedString1659()}{config.Game.UseEngine}{StringTable.GetCachedString1660()}{clientIndex}"
                + $"{StringTable.GetCachedString1661()}{settings.Build}");
            // With no client installed, this click only downloads it. The slot is then marked not
            // running, and a later click launches.
            if (!gameInstalled)
            {
                home.SetStatus(LanguageManager.Translate("ui.launch.prepare.progress"), 0);
                Log.Info(StringTable.GetCachedString1662());
                var flowInstall = new LaunchFlow(config, httpClient);
                // Each branch passes `() => StartAsync(slot)` as the resume delegate, so resuming
                // repeats the whole start for this slot.
                await RunTransferAsync(ct => flowInstall.EnsureClientAsync(settings.Build, progress, ct), StringTable.GetCachedString1663(), () => StartAsync(slot));
                gameInstalled = true;
                home.SetGameInstalled(true);
                home.SetStatus(LanguageManager.Translate("ui.launch.status.cold-ready"), 100);
                home.SetRunning(slot, false);
            }
            else if (config.Game.UseEngine && OperatingSystem.IsWindows())
            {
                // Engine mode runs only on Windows. It uses the per-index client folder and gets
                // the game pid back from `EngineDriver.StartSlotAsync`.
                var flowEngine = new LaunchFlow(config, httpClient)
                { ClientDirOverride = new LaunchFlow(config, httpClient).ClientFolderFor(clientIndex) };
                (string execFull, _) = await RunTransferAsync(ct => flowEngine.EnsureClientAsync(settings.Build, progress, ct), StringTable.GetCachedString1663(), () => StartAsync(slot));
                CrashRoutingUi.Apply(flowEngine.ClientDir, CrashRoutingUi.ResolveUrl(), Log.Info);
                PortableClientRuntime.EnsureParentPath(execFull);
                Log.Info(StringTable.GetCachedString1664() + execFull);
                EngineDriver.EnsureRegistry(execFull);
                Log.Info(StringTable.GetCachedString1665());
                int enginePid = await EngineDriver.StartSlotAsync(
                    config.Game.EnginePath, slot, config.Game.EngineButtonText,
                    msg => Dispatcher.UIThread.Post(() => home.SetStatus(msg)), default, config.Game.EngineSha256,
                    config.Game.EngineInstallButtonText, config.Game.EngineCloseAfterSeconds);
                slotPids[slot] = enginePid;
                SlotState.Register(slot, enginePid);
                WatchSlot(slot, enginePid);
                RefreshVersionLine();
                home.SetStatus(LanguageManager.Translate("ui.launch.toast.launched"), 100);
            }
            else
            {
                var flow = new LaunchFlow(config, httpClient)
                { ClientDirOverride = new LaunchFlow(config, httpClient).ClientFolderFor(clientIndex) };
                ProcessStartInfo start = await RunTransferAsync(ct => flow.PrepareAsync(settings.Build, clientIndex, settings.Game, progress, ct, null), StringTable.GetCachedString1663(), () => StartAsync(slot));
                CrashRoutingUi.Apply(flow.ClientDir, CrashRoutingUi.ResolveUrl(), Log.Info);
                PortableClientRuntime.EnsureParentPathInGameBin(start.WorkingDirectory);
                // Snapshot of matching process ids taken before the start, so the claim step can
                // tell a newly started process from an earlier one.
                var backgroundBefore = Process.GetProcesses()
                    .Where(p => p.ProcessName.StartsWith(StringTable.GetCachedString1640(), StringComparison.OrdinalIgnoreCase))
                    .Select(p => p.Id).ToHashSet();
                Process process = Process.Start(start) ?? throw new InvalidOperationException(LanguageManager.Translate("ui.launch.toast.start-failed"));
                int launcherPid = process.Id;
                // The started process may not be the game itself, so the real game pid is claimed
                // in the background and registered when found.
                Task.Run(() => ClaimGamePidAsync(slot, launcherPid, backgroundBefore));
                process.EnableRaisingEvents = true;
                DateTime startedUtc = DateTime.UtcNow;
                // Exit is handled on the UI thread and is used to spot processes that quit early.
                process.Exited += (_, _) => Dispatcher.UIThread.Post(() => HandleLauncherExit(slot, startedUtc));
                RefreshVersionLine();
                home.SetStatus(LanguageManager.Translate("ui.launch.toast.launched"), 100);
            }
        }
        catch (OperationCanceledException) when (transferPausing || lifetimeCts.IsCancellationRequested)
        { home.SetRunning(slot, false); }
        catch (Exception ex)
        {
            Log.Error($"{StringTable.GetCachedString1533()}{slot}{StringTable.GetCachedString1666()}", ex);
            if (!TransferErrorPresented)
            {
                home.SetStatus($"{LanguageManager.Translate("ui.launch.toast.load-failed")}{StringTable.GetCachedString1667()}{ex.GetType().Name}{StringTable.GetCachedString1668()}{ex.Message}");
            }
            home.SetRunning(slot, false);
        }
    }

    /// <summary>
    /// Tries up to 120 times, 500 ms apart (about one minute), to claim a game pid for the slot.
    /// From attempt 40 (about 20 seconds) the last argument to `TryClaim` becomes true.
    /// </summary>
    private async Task ClaimGamePidAsync(int slot, int launcherPid, HashSet<int> existingPids)
    {
        for (int attempt = 0; attempt < 120; attempt++)
        {
            await Task.Delay(500);
            int pid = GamePidClaim.TryClaim(slot, launcherPid, existingPids, attempt >= 40);
            if (pid >= 0)
            {
                // The claim is registered and watched on the UI thread, keeping `slotPids` changes
                // there. If nothing is claimed, only a warning is logged.
                Dispatcher.UIThread.Post(() =>
                {
                    slotPids[slot] = pid;
                    SlotState.Register(slot, pid);
                    Log.Info($"{StringTable.GetCachedString1533()}{slot}{StringTable.GetCachedString1645()}{pid}{StringTable.GetCachedString1646()}{launcherPid}{StringTable.GetCachedString1524()}");
                    WatchSlot(slot, pid);
                });
                return;
            }
        }
        Log.Warn($"{StringTable.GetCachedString1533()}{slot}{StringTable.GetCachedString1709()}{launcherPid}{StringTable.GetCachedString1710()}");
    }

    /// <summary>
    /// Clears the running flag when the started process exits. Exiting within `EarlyExitSeconds`
    /// also logs and shows a warning: with 10 seconds, an exit at 3.2 s warns.
    /// </summary>
    private void HandleLauncherExit(int slot, DateTime startedUtc)
    {
        home.SetRunning(slot, false);
        if (DateTime.UtcNow - startedUtc < TimeSpan.FromSeconds(config.Game.EarlyExitSeconds))
        {
            Log.Warn($"{StringTable.GetCachedString1533()}{slot}{StringTable.GetCachedString1642()}"
                + $"{(DateTime.UtcNow - startedUtc).TotalSeconds.ToString(StringTable.GetCachedString1643())}{StringTable.GetCachedString1644()}");
            home.SetStatus(LanguageManager.Translate(StringTable.LoadString558()), -1);
        }
    }

    /// <summary>
    /// Kills the recorded process and its whole tree. A failed kill is logged, and the slot is
    /// still removed from both the dictionary and the persisted state.
    /// </summary>
    private void Kill(int slot)
    {
        if (slotPids.TryGetValue(slot, out int pid))
        {
            try
            {
                using var p = Process.GetProcessById(pid);
                Log.Info($"{StringTable.GetCachedString1533()}{slot}{StringTable.GetCachedString1534()}{pid}{StringTable.GetCachedString1535()}");
                p.Kill(entireProcessTree: true);
            }
            catch (Exception ex)
            {
                Log.Warn($"{StringTable.GetCachedString1533()}{slot}{StringTable.GetCachedString1536()}{pid}{StringTable.GetCachedString1537()}{ex.Message}");
            }
            slotPids.Remove(slot);
            SlotState.Release(slot);
        }
        // The persisted slot and the running flag are cleared even when the dictionary has no pid
        // for the slot.
        SlotState.Release(slot);
        home.SetRunning(slot, false);
    }

    /// <summary>
    /// Shell execution on a folder path opens it in the system file browser; failures are only
    /// logged.
    /// </summary>
    private static void OpenLogFolder()
    {
        try
        {
            Process.Start(new ProcessStartInfo { FileName = Log.Dir, UseShellExecute = true });
        }
        catch (Exception ex)
        {
            Log.Warn(StringTable.GetCachedString1639() + ex.Message);
        }
    }

    private void OnLanguageChanged(object? sender, EventArgs e) => RefreshVersionLine();

    /// <summary>
    /// Any level other than None or Transparent counts as glass and gets see-through brushes;
    /// otherwise opaque brushes are used.
    /// </summary>
    private void OnTransparencyChanged(WindowTransparencyLevel level)
    {
        bool glass = level != WindowTransparencyLevel.None && level != WindowTransparencyLevel.Transparent;
        Background = glass ? Palette.Transparent : Palette.BgWindow;
        sidebar.Background = glass ? Palette.SidebarGlass : Palette.BgSidebar;
    }

    /// <summary>
    /// The server check runs first, so an update-failed status from the cache cleanup is not
    /// overwritten by the server status.
    /// </summary>
    private async void OnOpened(object? sender, EventArgs e)
    {
        await CheckServerAsync();
        CleanUpdateCache();
    }

    private void OnOpenedStartPolling(object? sender, EventArgs e) => StartUpdatePolling();

    /// <summary>
    /// Lets the window be dragged by a left press in the top 48 pixels. Presses on a button,
    /// slider, text box or list box, or inside one, are ignored.
    /// </summary>
    private void OnPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        if (!e.GetCurrentPoint(this).Properties.IsLeftButtonPressed) return;
        if (e.GetPosition(this).Y >= 48) return;
        // Walks up the visual tree from the pressed element, so a press on a button's inner text
        // still counts as the button.
        for (Visual? v = e.Source as Visual; v != null; v = v.GetVisualParent())
        {
            if (v is Button or Slider or TextBox or ListBox) return;
        }
        try
        {
            // A failure to start the move-drag is ignored, leaving the press with no effect.
            BeginMoveDrag(e);
        }
        catch { }
    }
}
