/*
 * Builds the launcher's home page as a grid with a hero banner above a card that holds a
 * launcher-update notice, a status line with percentage, a progress bar, transfer
 * pause/resume/retry controls, refresh/repair/logs buttons and a grid of launch-slot buttons.
 * Callers push state in through the Set* methods, and each stores a field. Most then call Redraw,
 * which rewrites every translated label and recomputes enabled and visible flags from the combined
 * state: update check, transfer state, installation and running slots. Clicks leave only as
 * events. The progress bar and percentage text are changed directly by SetStatus, SetRunning,
 * SetTransferState and SetTransferChecking, not by Redraw, so their look depends on call order.
 */
namespace Ixralio.Launcher.UI;

using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Media;

/// <summary>The main page: hero banner and action card.</summary>
public sealed class HomeView : Grid
{
    /// <summary>Number of game windows the user can launch at once.</summary>
    public int Slots { get; }

    /// <summary>
    /// Both slot events carry the 1-based slot number, not the array index.
    /// </summary>
    public event Action<int>? StartClicked;
    public event Action<int>? KillClicked;
    public event Action? LogsClicked;
    public event Action? UpdateClicked;
    public event Action? RepairClicked;

    /// <summary>Creates the home page with the given number of launch slots.</summary>
    public HomeView(int slots = 6)
    {
        // Clamping keeps the arrays and slot grid non-empty and bounded, so 0 becomes 1 and 15
        // becomes 10.
        Slots = Math.Clamp(slots, 1, 10);
        // Both arrays must exist before BuildActionCard fills _slotButtons and before Redraw
        // indexes them.
        _slotButtons = new Button[Slots];
        _runningSlots = new bool[Slots];
        Margin = new Thickness(32, 36, 32, 24);
        // The star row 0 holds the hero, row 1 stays empty, and the action card goes in row 2.
        RowDefinitions = new RowDefinitions("*,Auto,Auto");

        Children.Add(BuildHero());
        var bottom = BuildActionCard();
        Grid.SetRow(bottom, 2);
        Children.Add(bottom);

        // Every text is built from translation keys, so a language change re-runs Redraw to
        // redraw them all.
        LanguageManager.LanguageChanged += (_, _) => Redraw();
        // The first Redraw fills the contents of buttons and texts, which start as empty strings.
        Redraw();
    }

    private static Control BuildHero() => new HeroBanner();

    private Control BuildActionCard()
    {
        var actionCard = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto")
        };

        // Field initializers have already run, so these controls exist before the constructor body
        // reaches this method.
        _statusText.TextWrapping = TextWrapping.Wrap;
        _statusText.Margin = new Thickness(14, 0, 0, 0);
        _statusText.VerticalAlignment = VerticalAlignment.Center;
        Grid.SetColumn(_statusText, 1);
        // _percentText gets no column and so sits in column 0, left of the status text.
        actionCard.Children.Add(_percentText);
        actionCard.Children.Add(_statusText);

        _onlineText.VerticalAlignment = VerticalAlignment.Center;
        Grid.SetColumn(_onlineText, 2);
        actionCard.Children.Add(_onlineText);

        // There are at most three columns, and the row count is rounded up: 6 slots gives 3
        // columns by 2 rows, 4 slots gives 3 by (4+2)/3 = 2, and 2 slots gives 2 by 1.
        var slotGrid = new UniformGrid { Columns = Math.Min(3, Slots), Rows = (Slots + 2) / 3 };

        for (var i = 0; i < Slots; i++)
        {
            // A fresh copy on each iteration gives each click handler its own slot number instead
            // of the shared loop variable.
            var slot = i + 1;
            var slotButton = _slotButtons[i] = Palette.Btn("", slot == 1, 46, 10.5);
            slotButton.Margin = new Thickness(0, 0, 10, 10);
            slotButton.Click += (_, _) =>
            {
                // The running flag is read at click time, so the same button starts an idle slot
                // and kills a running one.
                if (_runningSlots[slot - 1]) KillClicked?.Invoke(slot);
                else StartClicked?.Invoke(slot);
            };
            slotGrid.Children.Add(slotButton);
        }

        // _logsButton is only created here, so Redraw, which sets its content, must not run before
        // BuildActionCard; the constructor keeps that order.
        _logsButton = new Button
        {
            Padding = new Thickness(10, 4),
            FontSize = 10,
            HorizontalAlignment = HorizontalAlignment.Right,
            Background = Palette.BgInput,
            Foreground = Palette.TextSecondary,
            CornerRadius = new CornerRadius(2),
            BorderThickness = new Thickness(0)
        };
        _logsButton.Click += (_, _) => LogsClicked?.Invoke();

        var stack = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto") };
        // This header row puts the label in the star column and the repair, refresh and logs
        // buttons in the auto column on the right.
        stack.Children.Add(Palette.Loc(LanguageManager.Slots, 12, null, true));
        var topActions = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8 };
        AutomationProperties.SetAutomationId(_updateButton, "btn-update");
        _updateButton.Padding = new Thickness(10, 4);
        _updateButton.FontSize = 10;
        _updateButton.Click += (_, _) => UpdateClicked?.Invoke();
        AutomationProperties.SetAutomationId(_repairButton, "btn-repair");
        // Repair copies the refresh button's padding and font size so the two match.
        _repairButton.Padding = _updateButton.Padding;
        _repairButton.FontSize = _updateButton.FontSize;
        _repairButton.Click += (_, _) => RepairClicked?.Invoke();
        topActions.Children.Add(_repairButton);
        topActions.Children.Add(_updateButton);
        topActions.Children.Add(_logsButton);
        Grid.SetColumn(topActions, 1);
        stack.Children.Add(topActions);

        // Children stack top to bottom in the order they are added.
        var inner = new StackPanel { Spacing = 12 };
        // This call assigns _launcherUpdateCard, and UpdateLauncherUpdateCard does nothing until
        // it has run.
        inner.Children.Add(BuildLauncherUpdateCard());
        inner.Children.Add(actionCard);
        inner.Children.Add(_progress);
        inner.Children.Add(BuildTransferToolbar());
        inner.Children.Add(stack);
        inner.Children.Add(slotGrid);

        return Palette.Card(inner, null, new Thickness(22, 16, 12, 8));
    }

    private void Redraw()
    {
        _updateButton.Content = LanguageManager.Translate(_updateRunning ? LanguageManager.RefreshingInfo : LanguageManager.Refresh);
        // Refresh is blocked during a check or while TransferInProgress holds; Paused and Failed
        // do not count, so refreshing is allowed then.
        _updateButton.IsEnabled = !_updateRunning && !TransferInProgress;
        _repairButton.Content = LanguageManager.Translate(LanguageManager.Repair);
        _logsButton.Content = $"📋 {LanguageManager.Translate(LanguageManager.Logs)}";
        _onlineText.Text = _online is int n ? string.Format(LanguageManager.Translate(LanguageManager.OnlinePlayers), n) : "";
        // Repair shows only when the game is installed and repair is available, and it is enabled
        // only with no check and a transfer state of None, which is stricter than the rule for
        // refresh.
        _repairButton.IsVisible = _gameInstalled && _repairAvailable;
        _repairButton.IsEnabled = !_updateRunning && _transferState == TransferViewState.None;
        UpdateTransferButtons();
        UpdateLauncherUpdateCard();
        // A non-empty key wins and is re-translated on every Redraw, while SetStatus and
        // SetTransferChecking clear the key so their literal text survives later redraws.
        _statusText.Text = _statusKey != "" ? LanguageManager.Translate(_statusKey) : _status;
        for (var i = 0; i < Slots; i++)
        {
            var slot = i + 1;
            // When the game is not installed, every idle slot reads ready-to-install and only slot
            // 1 is clickable, and only when no check or transfer is active; a running slot stays
            // clickable and shows the running label.
            if (!_gameInstalled)
            {
                _slotButtons[i].Content = $"🔒  {LanguageManager.Translate(LanguageManager.ReadyToInstall)}";
                _slotButtons[i].IsEnabled = _runningSlots[i] || (!_updateRunning && _transferState == TransferViewState.None && slot == 1);
                if (_runningSlots[i])
                {
                    _slotButtons[i].Content = $"● {LanguageManager.Translate(LanguageManager.Running)}  •  {LanguageManager.Translate(LanguageManager.Slots)} #{slot}";
                }
            }
            else
            {
                _slotButtons[i].Content = _runningSlots[i]
                    ? $"● {LanguageManager.Translate(LanguageManager.Running)}  •  {LanguageManager.Translate(LanguageManager.Slots)} #{slot}"
                    : $"▶  {LanguageManager.Translate(LanguageManager.StartSlot)}  •  {LanguageManager.Translate(LanguageManager.Slots)} #{slot}";
                // When the game is installed, idle slots need no check and a None transfer state,
                // and running slots stay enabled so they can be killed.
                _slotButtons[i].IsEnabled = (!_updateRunning && _transferState == TransferViewState.None) || _runningSlots[i];
            }
        }
    }

    /// <summary>
    /// Starting with the HomeReady key makes the first Redraw show translated ready text.
    /// </summary>
    private string _statusKey = LanguageManager.HomeReady;
    private bool _updateRunning;

    /// <summary>Live status text and download percentage shown on the page.</summary>
    public void SetStatus(string text, double percent = -1)
    {
        // Clearing the key keeps this literal text in place through later Redraw calls.
        _statusKey = "";
        _status = text;
        _statusText.Text = text;
        // A non-negative percent makes the bar determinate; 42.7 fills the bar to 42.7 and shows
        // "42%" through the truncating cast, and that text is saved for SetTransferState to
        // restore.
        if (percent >= 0)
        {
            _progress.IsIndeterminate = false;
            _progress.Value = percent;
            _percentText.Text = $"{(int)percent}%";
            _idleTransferStatus = _percentText.Text;
        }
        else if (AnyRunning)
        {
            // A negative percent with a running game starts the sweep unless the transfer is
            // paused or failed, which keep their frozen numeric fill; with no running slot, the
            // bar is left untouched.
            if (_transferState is not (TransferViewState.Paused or TransferViewState.Failed))
            {
                _progress.IsIndeterminate = true;
                _percentText.Text = LanguageManager.StatusSyncingUpdates;
            }
        }
    }

    /// <summary>True while any slot's game is running.</summary>
    public bool HasActiveSlots => AnyRunning;

    /// <summary>Swaps the action button between "Update" and "Checking for updates…" while a check runs.</summary>
    public void SetUpdating(bool value)
    {
        // This also refreshes the repair, resume, retry and launcher-update buttons, which all
        // depend on the check flag.
        _updateRunning = value;
        Redraw();
    }

    /// <summary>
    /// True when at least one entry of _runningSlots is set.
    /// </summary>
    private bool AnyRunning => _runningSlots.Any(r => r);

    public void SetOnline(int? online)
    {
        _online = online;
        Redraw();
    }

    public void SetGameInstalled(bool installed)
    {
        _gameInstalled = installed;
        Redraw();
    }

    public void SetRepairAvailable(bool available)
    {
        _repairAvailable = available;
        Redraw();
    }

    public void SetStatusKey(string key)
    {
        // The key is translated again on each Redraw, including the one a language change
        // triggers.
        _statusKey = key;
        Redraw();
    }

    public void SetRunning(int slot, bool running)
    {
        // The slot is 1-based; 0 or a value above Slots throws IndexOutOfRangeException.
        _runningSlots[slot - 1] = running;
        _slotButtons[slot - 1].IsEnabled = !running;
        Redraw();
        if (_transferState != TransferViewState.None)
        {
            // Pause/Failed fill must stay NUMERIC while a queued-verify slot
            // opens the game, or the bar would restart as an indeterminate
            // sweep mid-stall and mask the pause it still represents.
            return;
        }
        // Slot 1's finish must not wipe slot 2's progress —
        // only fall back to idle when nothing else is working.
        if (!AnyRunning)
        {
            // With nothing running, a bar at 100 keeps its full fill and text, and a partial bar
            // resets to 0 with empty text.
            _progress.IsIndeterminate = false;
            if (_progress.Value < 100)
            {
                _progress.Value = 0;
                _percentText.Text = "";
            }
        }
        else if (_progress.Value <= 0 || _progress.Value >= 100)
        {
            // Some slot is still running and the bar shows no partial progress, so it sweeps; a
            // bar at 55, for example, keeps its numeric fill.
            _progress.IsIndeterminate = true;
            _percentText.Text = LanguageManager.StatusSyncingUpdates;
        }
    }

    // ── transfer (sync) controls ───────────────────────────────

    public event Action? TransferPauseClicked;
    public event Action? TransferResumeClicked;
    public event Action? TransferRetryClicked;

    /// <summary>True while a transfer is running, retrying or pausing.</summary>
    public bool TransferInProgress => _transferState is TransferViewState.Running or TransferViewState.Retrying
        or TransferViewState.Pausing;

    private Control BuildTransferToolbar()
    {
        // Only one of the three controls is visible at a time (Pause while
        // busy, Resume while paused, Retry while failed).
        AutomationProperties.SetAutomationId(_transferPause, "btn-pause");
        AutomationProperties.SetAutomationId(_transferResume, "btn-resume");
        AutomationProperties.SetAutomationId(_transferRetry, "btn-retry");
        _transferPause.Click += (_, _) => TransferPauseClicked?.Invoke();
        _transferResume.Click += (_, _) => TransferResumeClicked?.Invoke();
        _transferRetry.Click += (_, _) => TransferRetryClicked?.Invoke();
        // All three buttons share padding and font size.
        foreach (var button in new[] { _transferPause, _transferResume, _transferRetry })
        {
            button.Padding = new Thickness(12, 6);
            button.FontSize = 11;
        }

        var row = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8 };
        row.Children.Add(_transferPause);
        row.Children.Add(_transferResume);
        row.Children.Add(_transferRetry);
        return row;
    }

    private void UpdateTransferButtons()
    {
        // While Pausing, the pause button stays visible with the Pausing label, but the next lines
        // disable it.
        _transferPause.Content = LanguageManager.Translate(_transferState == TransferViewState.Pausing ? LanguageManager.Pausing : LanguageManager.Pause);
        _transferResume.Content = LanguageManager.Translate(LanguageManager.Resume);
        _transferRetry.Content = LanguageManager.Translate(LanguageManager.Retry);
        _transferPause.IsVisible = TransferInProgress;
        _transferPause.IsEnabled = _transferState is TransferViewState.Running or TransferViewState.Retrying;
        _transferResume.IsVisible = _transferState == TransferViewState.Paused;
        _transferRetry.IsVisible = _transferState == TransferViewState.Failed;
        // Resume and Retry are disabled during an update check.
        _transferResume.IsEnabled = _transferRetry.IsEnabled = !_updateRunning;
    }

    private TransferViewState _transferState = TransferViewState.None;
    /// <summary>
    /// Holds the last numeric percent text from SetStatus; it stays "" until one arrives.
    /// </summary>
    private string _idleTransferStatus = "";

    /// <summary>Flips the visible sync controls.</summary>
    public void SetTransferState(TransferViewState state)
    {
        // Repeating the current state does nothing: no status key change and no Redraw.
        if (_transferState == state) return;
        // For states other than Pausing and Paused, the current status key is kept.
        _transferState = state;
        if (state is TransferViewState.Paused or TransferViewState.Failed)
        {
            // Stop the indeterminate animation so the bar visibly freezes at
            // its last value — better than spinning as if work was happening.
            _progress.IsIndeterminate = false;
            // An empty value means no percent was ever reported, so the current percent text is
            // left as is.
            if (_idleTransferStatus != "")
            {
                _percentText.Text = _idleTransferStatus;
            }
        }
        if (state == TransferViewState.Pausing)
        {
            _statusKey = LanguageManager.Pausing;
        }
        if (state == TransferViewState.Paused)
        {
            _statusKey = LanguageManager.HomePaused;
        }
        Redraw();
    }

    /// <summary>Shows a verifying status with a spinning progress bar.</summary>
    public void SetTransferChecking(string text)
    {
        // No Redraw runs here, so buttons keep their current states and only the status, bar and
        // percent text change.
        _statusKey = "";
        _status = text;
        _statusText.Text = text;
        _progress.IsIndeterminate = true;
        _percentText.Text = LanguageManager.StatusSyncingUpdates;
    }

    private Control BuildLauncherUpdateCard()
    {
        var grid = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto") };
        _launcherUpdateText.VerticalAlignment = VerticalAlignment.Center;
        _launcherUpdateText.Margin = new Thickness(0, 0, 12, 0);
        grid.Children.Add(_launcherUpdateText);
        AutomationProperties.SetAutomationId(_launcherUpdateButton, "btn-launcher-update");
        // The launcher-update button raises the same UpdateClicked event as refresh.
        _launcherUpdateButton.Click += (_, _) => UpdateClicked?.Invoke();
        Grid.SetColumn(_launcherUpdateButton, 1);
        grid.Children.Add(_launcherUpdateButton);

        _launcherUpdateCard = Palette.Card(grid, Palette.WarningSoft, new Thickness(12));
        AutomationProperties.SetAutomationId(_launcherUpdateCard, "launcher-update-available");
        // The card stays hidden until SetAvailableLauncherVersion supplies a non-null version.
        _launcherUpdateCard.IsVisible = false;
        return _launcherUpdateCard;
    }

    /// <summary>Shows the available launcher version. Null clears the card.</summary>
    public void SetAvailableLauncherVersion(string? version)
    {
        _availableLauncherVersion = version;
        UpdateLauncherUpdateCard();
    }

    private void UpdateLauncherUpdateCard()
    {
        // The method returns early while the card has not been built.
        if (_launcherUpdateCard is null) return;
        _launcherUpdateCard.IsVisible = _availableLauncherVersion is not null;
        _launcherUpdateText.Text = _availableLauncherVersion is null
            ? ""
            : string.Format(LanguageManager.Translate(LanguageManager.LauncherUpdateAvailable), _availableLauncherVersion);
        // Label and enabled rule mirror the refresh button in Redraw.
        _launcherUpdateButton.Content = LanguageManager.Translate(_updateRunning ? LanguageManager.RefreshingInfo : LanguageManager.Refresh);
        _launcherUpdateButton.IsEnabled = !_updateRunning && !TransferInProgress;
    }

    private readonly Button _updateButton = Palette.Btn("", false, 46, 10.5);
    private readonly Button _repairButton = Palette.Btn("", false, 46, 10.5);
    /// <summary>
    /// Null-forgiving because BuildActionCard assigns it during construction.
    /// </summary>
    private Button _logsButton = null!;
    /// <summary>
    /// Null means no count, which Redraw shows as empty text.
    /// </summary>
    private int? _online;
    private bool _repairAvailable;
    private readonly TextBlock _percentText = Palette.Text("", 22, Palette.Accent, true, null);
    private readonly TextBlock _statusText = Palette.Text("", 10, Palette.TextSecondary, false, null);
    private readonly TextBlock _onlineText = Palette.Text("", 10, Palette.Success, true, null);
    private readonly ProgressBar _progress = new ProgressBar
    {
        Minimum = 0,
        Maximum = 100,
        Height = 6,
        Foreground = Palette.Accent,
        Background = Palette.BgInput,
        CornerRadius = new CornerRadius(3)
    };
    private readonly Button[] _slotButtons;
    private readonly bool[] _runningSlots;
    /// <summary>
    /// Defaults to installed, so slots start as start buttons.
    /// </summary>
    private bool _gameInstalled = true;
    private string _status = "";
    private readonly Button _transferPause = Palette.Btn("", false, 46, 10.5);
    private readonly Button _transferResume = Palette.Btn("", false, 46, 10.5);
    private readonly Button _transferRetry = Palette.Btn("", false, 46, 10.5);
    private readonly TextBlock _launcherUpdateText = Palette.Text("", 11, Palette.TextPrimary, false, null);
    private readonly Button _launcherUpdateButton = Palette.Btn("", false, 36, 10.5);
    private Border? _launcherUpdateCard;
    private string? _availableLauncherVersion;
}
