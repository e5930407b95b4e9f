using Avalonia;
using Avalonia.Controls;
using Ixralio.Launcher.Core;

namespace Ixralio.Launcher.UI;

/// <summary>
/// Settings page: UI language (each start hands the game the matching code), resolution, display
/// mode and graphics API. Every change is saved at once.
/// </summary>
public sealed class SettingsView : ScrollViewer
{
    private readonly UserSettings _settings;
    private readonly StackPanel _stack = new() { Margin = new Thickness(32, 28), Spacing = 12 };

    public SettingsView(UserSettings settings)
    {
        _settings = settings;
        _stack.Children.Add(Palette.Header("ui.settings.title", "ui.settings.subtitle"));
        var languages = Enum.GetValues<Language>().ToList();
        Row("ui.settings.ui-language",
            languages.Select(l => GameOptions.Languages.FirstOrDefault(x => x.Code == LanguageManager.GameCode(l))?.NativeName ?? l.ToString()),
            languages.IndexOf(LanguageManager.Current),
            i => { settings.Language = languages[i]; LanguageManager.Current = languages[i]; });
        Row("ui.settings.resolution", GameOptions.Resolutions.Select(r => $"{r.W} × {r.H}"),
            GameOptions.Resolutions.ToList().IndexOf((settings.Game.ResolutionX, settings.Game.ResolutionY)),
            i => (settings.Game.ResolutionX, settings.Game.ResolutionY) = GameOptions.Resolutions[i]);
        Row("ui.settings.display-mode", Enum.GetNames<DisplayMode>(), (int)settings.Game.Display,
            i => settings.Game.Display = (DisplayMode)i);
        Row("ui.settings.graphics", Enum.GetNames<GraphicsApi>(), (int)settings.Game.Graphics,
            i => settings.Game.Graphics = (GraphicsApi)i);
        Content = _stack;
    }

    private void Row(string key, IEnumerable<string> items, int selected, Action<int> apply)
    {
        var box = new ComboBox { ItemsSource = items.ToList(), SelectedIndex = selected, MinWidth = 260 };
        box.SelectionChanged += (_, _) =>
        {
            if (box.SelectedIndex < 0) return;
            apply(box.SelectedIndex);
            SettingsStore.Save(_settings);
        };
        _stack.Children.Add(Palette.Section(key, "", box));
    }
}
