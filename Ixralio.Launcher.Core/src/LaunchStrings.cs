/*
 * Holds the fixed text the launcher uses to build the game's command line, choose its language and
 * report install and login errors. Every member is a public const, so other assemblies compile
 * these values into themselves, and changing one needs those assemblies rebuilt before it takes
 * effect.
 */
namespace Ixralio.Launcher.Core;

/// <summary>
/// Fixed strings of the install and launch path: the game's argument prefixes and modes, the
/// language codes and native names, platform and package values, and the error messages.
/// </summary>
public static class LaunchStrings
{
    // Game arguments, in GameCommand's order.
    public const string FeatureLevelPrefix = "-featurelevel=";
    /// <summary>
    /// Unlike the prefixes, the two fullscreen values and the two graphics values are whole
    /// arguments, passed with nothing appended.
    /// </summary>
    public const string FullscreenWindowMode = "-fullscreenmode=window";
    public const string FullscreenMode = "-fullscreenmode=fullscreen";
    /// <summary>
    /// Each prefix ends in '=' and takes its value with no space: ScreenWidthPrefix followed by
    /// 1920 gives -screenwidth=1920.
    /// </summary>
    public const string ScreenWidthPrefix = "-screenwidth=";
    public const string ScreenHeightPrefix = "-screenheight=";
    public const string AccessTokenPrefix = "-accesstoken=";
    public const string InstanceIdPrefix = "-instanceid=";
    public const string ClientIndexPrefix = "-clientidx=";
    public const string GraphicsHighMode = "-graphicsmode=high";
    public const string GraphicsLowMode = "-graphicsmode=low";
    public const string ClocalePrefix = "-clocale=";

    // Game languages: the code the client takes and the name shown in its own language.
    public const string DefaultLanguageCode = "en";
    /// <summary>
    /// Each name is written in its own language, so it reads the same whatever language is active.
    /// </summary>
    public const string EnglishLanguageName = "English";
    public const string KoreanLanguageCode = "ko";
    public const string KoreanLanguageName = "한국어";
    /// <summary>
    /// The two Chinese codes carry a region part, so the codes are not all two letters long.
    /// </summary>
    public const string SimplifiedChineseLanguageCode = "zh-CN";
    public const string SimplifiedChineseLanguageName = "简体中文";
    public const string TraditionalChineseLanguageCode = "zh-TW";
    public const string GermanLanguageCode = "de";
    public const string GermanLanguageName = "Deutsch";
    public const string ItalianLanguageCode = "it";
    public const string ItalianLanguageName = "Italiano";
    public const string JapaneseLanguageCode = "ja";
    public const string JapaneseLanguageName = "日本語";
    public const string SpanishLanguageCode = "es";
    public const string SpanishLanguageName = "Español";
    public const string PortugueseLanguageCode = "pt";
    public const string PortugueseLanguageName = "Português";
    public const string ThaiLanguageCode = "th";
    public const string ThaiLanguageName = "ไทย";
    public const string TurkishLanguageCode = "tr";
    public const string TurkishLanguageName = "Türkçe";
    public const string IndonesianLanguageCode = "id";
    public const string IndonesianLanguageName = "Bahasa Indonesia";
    public const string FrenchLanguageCode = "fr";
    public const string FrenchLanguageName = "Français";

    // Platform and package values.
    public const string OsVersionWindows = "10.0.0";
    /// <summary>
    /// Cyrillic text, unlike the other values in this class.
    /// </summary>
    public const string KindInstallation = "установки";

    // Errors.
    public const string InsecureGatewayUrl = "The login gateway must use HTTPS unless it is on this machine.";
    /// <summary>
    /// These messages are plain English text, not translation keys.
    /// </summary>
    public const string InvalidUsernameOrPassword = "Invalid username or password.";
    public const string TooManyLoginAttempts = "Too many login attempts; try again later.";
    public const string MalformedGatewayToken = "The login gateway returned a malformed token.";
    public const string InvalidManifestResponse = "The version manifest response is empty.";
}
