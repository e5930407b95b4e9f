/*
 * Supplies the fixed language and resolution choices and maps any stored language code onto one of
 * the listed languages. GameCommand uses NormalizeLanguage to build the locale argument, so every
 * code passed to the game is one of the entries in Languages.
 */
using System.Collections.Generic;

namespace Ixralio.Launcher.Core;

public sealed record GameLanguage(string Code, string NativeName);

public static class GameOptions
{
    /// <summary>
    /// The default code is itself an entry here, so every fallback in NormalizeLanguage still
    /// returns a listed code.
    /// </summary>
    public static readonly IReadOnlyList<GameLanguage> Languages = new[]
    {
        new GameLanguage(LaunchStrings.DefaultLanguageCode,  LaunchStrings.EnglishLanguageName),
        new GameLanguage(LaunchStrings.KoreanLanguageCode,   LaunchStrings.KoreanLanguageName),
        new GameLanguage(LaunchStrings.SimplifiedChineseLanguageCode, LaunchStrings.SimplifiedChineseLanguageName),
        new GameLanguage(LaunchStrings.GermanLanguageCode,   LaunchStrings.GermanLanguageName),
        new GameLanguage(LaunchStrings.ItalianLanguageCode,  LaunchStrings.ItalianLanguageName),
        new GameLanguage(LaunchStrings.JapaneseLanguageCode, LaunchStrings.JapaneseLanguageName),
        new GameLanguage(LaunchStrings.SpanishLanguageCode,  LaunchStrings.SpanishLanguageName),
        new GameLanguage(LaunchStrings.PortugueseLanguageCode, LaunchStrings.PortugueseLanguageName),
        new GameLanguage(LaunchStrings.ThaiLanguageCode,     LaunchStrings.ThaiLanguageName),
        new GameLanguage(LaunchStrings.TurkishLanguageCode,  LaunchStrings.TurkishLanguageName),
        new GameLanguage(LaunchStrings.IndonesianLanguageCode, LaunchStrings.IndonesianLanguageName),
        new GameLanguage(LaunchStrings.FrenchLanguageCode,   LaunchStrings.FrenchLanguageName),
    };

    /// <summary>
    /// Width and height pairs, ordered from smallest to largest width.
    /// </summary>
    public static readonly IReadOnlyList<(int W, int H)> Resolutions =
        new[] { (1280, 720), (1366, 768), (1440, 720), (1600, 900), (1680, 1050), (1920, 1080) };

    public static string NormalizeLanguage(string? code)
    {
        if (string.IsNullOrWhiteSpace(code)) return LaunchStrings.DefaultLanguageCode;
        // The Traditional Chinese code is not in the list, so it is sent to Simplified Chinese
        // before the lookup.
        if (code.Equals(LaunchStrings.TraditionalChineseLanguageCode, StringComparison.OrdinalIgnoreCase))
            return LaunchStrings.SimplifiedChineseLanguageCode;
        // Matching ignores case but returns the list's own spelling; a code that is not listed
        // falls back to the default.
        return Languages.FirstOrDefault(l => l.Code.Equals(code, StringComparison.OrdinalIgnoreCase))?.Code
               ?? LaunchStrings.DefaultLanguageCode;
    }
}
