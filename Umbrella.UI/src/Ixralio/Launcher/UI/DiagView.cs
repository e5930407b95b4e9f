/*
 * Shows a read-only, selectable monospace dump of launcher state, rebuilt from the three
 * constructor delegates each time the page is attached to the visual tree or its button is
 * clicked. Nothing is cached between refreshes, so each one shows what the delegates return at
 * that moment.
 */
using System.Text;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;

namespace Ixralio.Launcher.UI;

/// <summary>
/// Diagnostics page: the diagnostics text, the per-slot report and the running slots, read
/// from the delegates MainWindow hands in, each time the page is shown or refreshed.
/// </summary>
public sealed class DiagView : ScrollViewer
{
    private readonly Func<IReadOnlyDictionary<int, int>> _runningSlots;
    private readonly Func<string> _diagnostics;
    private readonly Func<string> _slotReport;
    private readonly SelectableTextBlock _text = new() { FontFamily = "monospace", FontSize = 11, Foreground = Palette.TextSecondary };

    public DiagView(Func<IReadOnlyDictionary<int, int>> runningSlots, Func<string> diagnostics, Func<string> slotReport)
    {
        _runningSlots = runningSlots;
        _diagnostics = diagnostics;
        _slotReport = slotReport;
        var refresh = Palette.Btn(LanguageManager.Translate(LanguageManager.Refresh), false, 32, 10.5);
        refresh.HorizontalAlignment = HorizontalAlignment.Left;
        refresh.Padding = new Thickness(14, 0);
        refresh.Click += (_, _) => Refresh();
        var stack = new StackPanel { Margin = new Thickness(32, 28), Spacing = 12 };
        stack.Children.Add(Palette.Header("ui.diag.title", "ui.diag.subtitle"));
        stack.Children.Add(refresh);
        stack.Children.Add(Palette.Card(_text));
        Content = stack;
        AttachedToVisualTree += (_, _) => Refresh();
    }

    private void Refresh()
    {
        var text = new StringBuilder();
        try
        {
            text.AppendLine(_diagnostics()).AppendLine();
            text.AppendLine(_slotReport());
            // Slots are sorted by number, so running slots {3: 812, 1: 440} list slot 1 before
            // slot 3.
            foreach (var (slot, pid) in _runningSlots().OrderBy(s => s.Key))
                text.AppendLine($"slot {slot}: pid {pid}");
        }
        catch (Exception ex)
        {
            // A throwing or null delegate stops the remaining sections, but the text built so far
            // is kept and the exception's type and message follow it.
            text.AppendLine(ex.GetType().Name + ": " + ex.Message);
        }
        // Replaces the whole previous text in one assignment.
        _text.Text = text.ToString();
    }
}
