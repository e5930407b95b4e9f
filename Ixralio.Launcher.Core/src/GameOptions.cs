using System.Collections.Generic;

namespace Ixralio.Launcher.Core;

public sealed record GameLanguage(string Code, string NativeName);

public static class GameOptions
{
    /// <summary>
    /// The first entry's code is the fallback used by NormalizeLanguage.
    /// </summary>
    public static readonly IReadOnlyList<GameLanguage> Languages = new[]
    {
        new GameLanguage(Downloads.DefaultLanguageCode,  Downloads.EnglishLanguageName),
        new GameLanguage(Downloads.KoreanLanguageCode,   Downloads.KoreanLanguageName),
        new GameLanguage(Downloads.SimplifiedChineseLanguageCode, Downloads.SimplifiedChineseLanguageName),
        new GameLanguage(Downloads.GermanLanguageCode,   Downloads.GermanLanguageName),
        new GameLanguage(Downloads.ItalianLanguageCode,  Downloads.ItalianLanguageName),
        new GameLanguage(Downloads.JapaneseLanguageCode, Downloads.JapaneseLanguageName),
        new GameLanguage(Downloads.SpanishLanguageCode,  Downloads.SpanishLanguageName),
        new GameLanguage(Downloads.PortugueseLanguageCode, Downloads.PortugueseLanguageName),
        new GameLanguage(Downloads.ThaiLanguageCode,     Downloads.ThaiLanguageName),
        new GameLanguage(Downloads.TurkishLanguageCode,  Downloads.TurkishLanguageName),
        new GameLanguage(Downloads.IndonesianLanguageCode, Downloads.IndonesianLanguageName),
        new GameLanguage(Downloads.FrenchLanguageCode,   Downloads.FrenchLanguageName),
    };

    /// <summary>
    /// Only these width and height pairs are offered.
    /// </summary>
    public static readonly IReadOnlyList<(int W, int H)> Resolutions =
        new[] { (1280, 720), (1366, 768), (1440, 720), (1600, 900), (1680, 1050), (1920, 1080) };

    /// <summary>
    /// Always returns a code present in Languages. Matching ignores case but returns the list's own
    /// casing.
    /// </summary>
    public static string NormalizeLanguage(string? code)
    {
        if (string.IsNullOrWhiteSpace(code)) return Downloads.DefaultLanguageCode;
        // Traditional Chinese has no entry of its own and is mapped to Simplified Chinese.
        if (code.Equals(Downloads.TraditionalChineseLanguageCode, StringComparison.OrdinalIgnoreCase))
            return Downloads.SimplifiedChineseLanguageCode;
        return Languages.FirstOrDefault(l => l.Code.Equals(code, StringComparison.OrdinalIgnoreCase))?.Code
               ?? Downloads.DefaultLanguageCode;
    }
}
