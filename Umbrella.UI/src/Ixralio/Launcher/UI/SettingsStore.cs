using System.Text.Json;
using Ixralio.Launcher.Core;

namespace Ixralio.Launcher.UI;

/// <summary>What the launcher remembers between starts.</summary>
public sealed class UserSettings
{
    public Language Language { get; set; }
    public string Build { get; set; } = "live";
    public GameSettings Game { get; set; } = new();
}

/// <summary>
/// Keeps UserSettings as JSON beside the launcher log. With no readable file the UI language is
/// the system's.
/// </summary>
public static class SettingsStore
{
    public static string FilePath => Path.Combine(Log.Dir, "settings.json");

    public static UserSettings Load() => Load(FilePath, LanguageManager.DetectFromSystem);

    internal static UserSettings Load(string path, Func<Language> detect)
    {
        try
        {
            return JsonSerializer.Deserialize<UserSettings>(File.ReadAllText(path)) ?? throw new JsonException();
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or JsonException)
        {
            return new UserSettings { Language = detect() };
        }
    }

    public static void Save(UserSettings settings) => Save(settings, FilePath);

    internal static void Save(UserSettings settings, string path)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, JsonSerializer.Serialize(settings));
    }

    /// <summary>The game's language code for a UI language.</summary>
    public static string LangArg(Language language) => LanguageManager.GameCode(language);
}
