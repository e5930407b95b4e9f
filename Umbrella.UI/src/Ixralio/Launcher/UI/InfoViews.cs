/*
 * Builds three scrolling pages, each a Palette header followed by cards or link buttons, with all
 * text taken from StringTable accessors. Link buttons open their URL through the shell and
 * re-translate their caption whenever LanguageManager raises LanguageChanged.
 */
using App.Text;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using System.Diagnostics;

namespace Ixralio.Launcher.UI;

/// <summary>News / Community / About.</summary>
public static class InfoViews
{
    private static void Open(string url)
    {
        // Shell execution hands the URL to the system's default handler. Any exception is caught
        // and dropped, so a link that cannot open does nothing visible.
        try { Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }); }
        catch { }
    }

    /// <summary>
    /// The header comes first, then the items in argument order, all inside one scrollable stack.
    /// </summary>
    private static ScrollViewer WrapScroll(string title, string sub, params Control[] items)
    {
        var sp = new StackPanel { Margin = new Thickness(32, 28), Spacing = 12 };
        sp.Children.Add(Palette.Header(title, sub));
        foreach (var it in items) sp.Children.Add(it);
        return new ScrollViewer { Content = sp };
    }

    /// <summary>
    /// Three numbered cards, 1 to 3, followed by one non-primary link button.
    /// </summary>
    public static Control News() => WrapScroll(StringTable.GetString107(), StringTable.GetString108(),
        CreateNumberedCard(1),
        CreateNumberedCard(2),
        CreateNumberedCard(3),
        LinkButton(StringTable.GetString109(), StringTable.GetString110(), false));

    public static Control Community()
    {
        var cards = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 10,
            Margin = new Thickness(0, 6, 0, 0),
            Children =
            {
                LinkButton(StringTable.GetString111(), StringTable.GetString112(), true),
                LinkButton(StringTable.GetString113(), StringTable.GetString114(), false),
            }
        };
        var inner = new StackPanel { Spacing = 6 };
        inner.Children.Add(Palette.Loc(StringTable.GetString115(), 10, Palette.TextSecondary, false, default));
        inner.Children.Add(cards);
        return WrapScroll(StringTable.GetString116(), StringTable.GetString117(), Palette.Card(inner));
    }

    private static Button LinkButton(string label, string url, bool primary)
    {
        var b = Palette.Btn(LanguageManager.Translate(label), primary, 38, 10);
        b.HorizontalAlignment = HorizontalAlignment.Left;
        b.Padding = new Thickness(18, 0);
        b.Click += (_, _) => Open(url);
        // The handler captures the untranslated label rather than the caption, so each language
        // change translates it afresh.
        LanguageManager.LanguageChanged += (_, _) => b.Content = LanguageManager.Translate(label);
        return b;
    }

    public static Control About()
    {
        return WrapScroll(StringTable.GetString118(), StringTable.GetString119(),
            Palette.Section(StringTable.GetString120(), StringTable.GetString121(),
                Palette.Loc(StringTable.GetString122(), 10)));
    }

    internal static Control CreateNumberedCard(int number)
    {
        // Each line puts the number between a shared prefix and its own suffix; for number 2, the
        // first line reads GetString123 + "2" + GetString124.
        var sp = new StackPanel { Spacing = 4, Children =
        {
            Palette.Loc(StringTable.GetString123() + number + StringTable.GetString124(), 9, Palette.Accent, true),
            Palette.Loc(StringTable.GetString123() + number + StringTable.GetString125(), 12, null, true),
            Palette.Loc(StringTable.GetString123() + number + StringTable.GetString126(), 10, Palette.TextSecondary),
        }};
        return Palette.Card(sp);
    }
}
