/*
 * Defines the launcher's shared colours and the factories that build its common controls. Each
 * brush is a single instance, made when the class is first used and shared by every control that
 * sets it. The factories return a new control on every call. Header and Section build their lines
 * through Loc, which builds on Text, so their titles follow language changes while Btn content and
 * Text strings stay as given.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;

namespace Ixralio.Launcher.UI;

/// <summary>
/// The launcher's brushes and the small control factories every page builds from.
/// </summary>
public static class Palette
{
    public static readonly IBrush Accent = new SolidColorBrush(Color.FromRgb(0xC8, 0x10, 0x2E));
    /// <summary>
    /// Same red as Accent at alpha 0x40, 64 of 255 or about 25% opacity.
    /// </summary>
    public static readonly IBrush AccentSoft = new SolidColorBrush(Color.FromArgb(0x40, 0xC8, 0x10, 0x2E));
    public static readonly IBrush BgWindow = new SolidColorBrush(Color.FromRgb(0x0B, 0x0A, 0x0D));
    public static readonly IBrush BgSidebar = new SolidColorBrush(Color.FromRgb(0x12, 0x10, 0x14));
    /// <summary>
    /// BgSidebar's colour at alpha 0xB0, 176 of 255 or about 69% opacity, so what lies behind the
    /// sidebar shows through.
    /// </summary>
    public static readonly IBrush SidebarGlass = new SolidColorBrush(Color.FromArgb(0xB0, 0x12, 0x10, 0x14));
    public static readonly IBrush BgContent = new SolidColorBrush(Color.FromRgb(0x16, 0x14, 0x19));
    /// <summary>
    /// Also the default fill of Card and of non-primary buttons, so such a button inside a default
    /// Card has the same colour as the card.
    /// </summary>
    public static readonly IBrush BgInput = new SolidColorBrush(Color.FromRgb(0x24, 0x21, 0x28));
    public static readonly IBrush Gold = new SolidColorBrush(Color.FromRgb(0xD9, 0xB5, 0x6C));
    public static readonly IBrush Success = new SolidColorBrush(Color.FromRgb(0x4C, 0xC3, 0x6E));
    /// <summary>
    /// Gold's colour at the same 0x40 alpha as AccentSoft.
    /// </summary>
    public static readonly IBrush WarningSoft = new SolidColorBrush(Color.FromArgb(0x40, 0xD9, 0xB5, 0x6C));
    public static readonly IBrush TextPrimary = new SolidColorBrush(Color.FromRgb(0xF2, 0xEE, 0xE8));
    public static readonly IBrush TextSecondary = new SolidColorBrush(Color.FromRgb(0xA8, 0xA2, 0x9A));
    public static readonly IBrush TextMuted = new SolidColorBrush(Color.FromRgb(0x6E, 0x69, 0x63));
    public static readonly IBrush Transparent = Brushes.Transparent;

    /// <summary>Shows text as given.</summary>
    public static TextBlock Text(string text, double size, IBrush? brush = null, bool bold = false, Thickness? margin = null)
        => new()
        {
            Text = text,
            FontSize = size,
            Foreground = brush ?? TextPrimary,
            FontWeight = bold ? FontWeight.Bold : FontWeight.Normal,
            Margin = margin ?? default,
            TextWrapping = TextWrapping.Wrap,
        };

    /// <summary>
    /// key is a translation key: the text is translated now and again on every LanguageChanged.
    /// </summary>
    public static TextBlock Loc(string key, double size, IBrush? brush = null, bool bold = false, Thickness? margin = null)
    {
        var block = Text(LanguageManager.Translate(key), size, brush, bold, margin);
        // Each call adds one handler to the static event, capturing key and block, and none is
        // removed here. The handler sets the block's Text, so the event must be raised where the
        // UI may be changed.
        LanguageManager.LanguageChanged += (_, _) => block.Text = LanguageManager.Translate(key);
        return block;
    }

    /// <summary>A flat button; the primary one is filled with the accent colour.</summary>
    public static Button Btn(string content, bool primary, double height, double fontSize) => new()
    {
        Content = content,
        Height = height,
        FontSize = fontSize,
        HorizontalAlignment = HorizontalAlignment.Stretch,
        HorizontalContentAlignment = HorizontalAlignment.Center,
        VerticalContentAlignment = VerticalAlignment.Center,
        Background = primary ? Accent : BgInput,
        Foreground = TextPrimary,
        BorderThickness = new Thickness(0),
        CornerRadius = new CornerRadius(3),
    };

    /// <summary>
    /// A null background or padding falls back to BgInput and 16 on every side.
    /// </summary>
    public static Border Card(Control child, IBrush? background = null, Thickness? padding = null) => new()
    {
        Child = child,
        Background = background ?? BgInput,
        Padding = padding ?? new Thickness(16),
        CornerRadius = new CornerRadius(4),
    };

    /// <summary>A page title and its subtitle, both translation keys.</summary>
    public static Control Header(string title, string sub) => new StackPanel
    {
        Spacing = 4,
        Margin = new Thickness(0, 0, 0, 8),
        Children = { Loc(title, 22, TextPrimary, true), Loc(sub, 11, TextSecondary) },
    };

    /// <summary>A card holding a titled block: title and sub are translation keys.</summary>
    public static Control Section(string title, string sub, Control content) => Card(new StackPanel
    {
        Spacing = 6,
        Children = { Loc(title, 13, TextPrimary, true), Loc(sub, 10, TextMuted), content },
    });
}
