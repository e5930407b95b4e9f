/*
 * Keeps one string dictionary per Language and a process-wide current language, and turns UI keys
 * into text in that language. The field initializers create GameCodes and Table. Table holds three
 * inline dictionaries and takes the rest from Translations. The static constructor then runs
 * BuildTable, whose Build calls add each further key to every language's dictionary in one step.
 * Translate looks a key up in the current language, then in English, and otherwise returns the key
 * itself. Setting Current raises LanguageChanged, and GameCodes links each Language to culture
 * detection, the game's option list, the display order and native names.
 */
using System.Globalization;
using App.NameTables;
using App.Text;
using Ixralio.Launcher.Core;

namespace Ixralio.Launcher.UI;

/// <summary>
/// UI string table plus the process-wide language switch.
/// </summary>
public static class LanguageManager
{
    /// <summary>
    /// Raised synchronously inside the Current setter, on whichever thread assigns it, with a null
    /// sender and EventArgs.Empty. It fires only when the value actually changes, and only after
    /// the new value has been stored.
    /// </summary>
    public static event EventHandler? LanguageChanged;

    // Keys that HomeView reads. Pausing and HomePaused are the keys MainWindow shows for the same
    // states; StatusSyncingUpdates is shown as it is.
    public const string Logs = "ui.home.logs";
    /// <summary>
    /// These constants are raw keys, not display text, and must be passed through Translate.
    /// Translate never throws for a key that is missing from its tables; it returns the key
    /// unchanged. A misspelled key therefore shows up on screen as the key string rather than
    /// failing.
    /// </summary>
    public const string Slots = "ui.home.slots";
    public const string Refresh = "ui.home.refresh";
    public const string RefreshingInfo = "ui.home.refreshing";
    public const string Repair = "ui.home.repair";
    public const string ReadyToInstall = "ui.home.ready-to-install";
    public const string Running = "ui.home.running";
    public const string StartSlot = "ui.home.start-slot";
    public const string HomeReady = "ui.home.status.ready";
    /// <summary>
    /// Unlike the constants around it, this key is read from StringTable on every access. It is the
    /// same getter that BuildSharedRows passes as a key, so Translate(HomePaused) finds the twelve
    /// texts registered there.
    /// </summary>
    public static string HomePaused => StringTable.GetString103();
    public const string StatusSyncingUpdates = "…";
    public const string OnlinePlayers = "ui.home.online-players";
    public const string Pause = "ui.home.pause";
    /// <summary>
    /// Same pattern as HomePaused: the key comes from the getter that BuildSharedRows registers as
    /// a key. It therefore resolves only after the static constructor has run, and that happens
    /// before any member of the class can be used.
    /// </summary>
    public static string Pausing => StringTable.GetString100();
    public const string Resume = "ui.home.resume";
    public const string Retry = "ui.home.retry";
    public const string LauncherUpdateAvailable = "ui.home.launcher-update-available";

    /// <summary>
    /// Starts as Portuguese. Nothing in this class calls DetectFromSystem on its own, so the UI
    /// stays Portuguese until a caller assigns Current. Translate reads this field directly rather
    /// than through the property.
    /// </summary>
    private static Language _current = Language.Portuguese;

    /// <summary>
    /// The single switch for the whole process. Every Translate call, from any caller, reads the
    /// same field, so one assignment changes every lookup made after it.
    /// </summary>
    public static Language Current
    {
        get => _current;
        set
        {
            // Assigning the language already in effect returns here. No event is raised and
            // subscribers see nothing.
            if (_current == value) return;
            // Stored before the event is raised. Handlers that read Current or call Translate from
            // inside LanguageChanged therefore already get the new language.
            _current = value;
            // The null-conditional call skips raising when nobody is subscribed. The sender is
            // null because there is no instance to pass.
            LanguageChanged?.Invoke(null, EventArgs.Empty);
        }
    }

    /// <summary>Language matching the system culture, falling back to Portuguese.</summary>
    public static Language DetectFromSystem()
    {
        // Any exception from reading CurrentUICulture or from the mapping is caught and turned
        // into Portuguese. That is the same default DetectFromCulture returns for a culture it
        // cannot match, so callers always get a usable Language.
        try { return DetectFromCulture(CultureInfo.CurrentUICulture); }
        catch { return Language.Portuguese; }
    }

    /// <summary>
    /// Lowercases the culture's two-letter language name and tests it first against the Chinese
    /// code, then against each value in GameCodes. A language is returned only when its game code
    /// equals that lowercased name exactly. Any culture that matches neither test falls through to
    /// Portuguese.
    /// </summary>
    internal static Language DetectFromCulture(CultureInfo culture)
    {
        // One two-letter code covers both Chinese scripts: the culture name decides which one.
        var two = culture.TwoLetterISOLanguageName.ToLowerInvariant();
        // This test runs before the GameCodes loop and returns in both branches. A culture with
        // this language code is therefore settled by IsTraditionalChinese, never by the loop, even
        // though both Chinese languages also have GameCodes entries.
        if (two == StringTable.LoadString746())
            return IsTraditionalChinese(culture) ? Language.ChineseTraditional : Language.Chinese;

        // Walks the dictionary's pairs and stops at the first code equal to the two-letter name.
        // If two languages shared a code, whichever the enumeration reached first would win.
        foreach (var (lang, code) in GameCodes)
            if (code == two) return lang;
        // Unmatched cultures get Portuguese, not English. GameCode, by contrast, falls back to the
        // English code when a language has no entry.
        return Language.Portuguese;
    }

    /// <summary>Game client code of a language, or the English code when it has none.</summary>
    public static string GameCode(Language l) =>
        GameCodes.TryGetValue(l, out var code) ? code : StringTable.LoadString469();

    /// <summary>Languages in the order the game options list them.</summary>
    public static IReadOnlyList<Language> DisplayOrder =>
        GameOptions.Languages.Select(l => GameCodes.First(p => p.Value == l.Code).Key).ToList();

    /// <summary>
    /// Maps each Language to the code used by the game client and by GameOptions.Languages.
    /// GameCode reads it by key; DetectFromCulture, DisplayOrder and DisplayName search it by
    /// value. DisplayOrder walks GameOptions.Languages in order and, for each option, takes the
    /// first Language whose code equals the option's Code, building a new list on every read. Its
    /// First call throws InvalidOperationException if an option has no matching code here.
    /// DisplayName likewise throws if no option carries the code that GameCode returns for the
    /// language.
    /// </summary>
    private static readonly Dictionary<Language, string> GameCodes = new()
    {
        [Language.English] = StringTable.LoadString469(),
        [Language.ChineseTraditional] = StringTable.LoadString470(),
        [Language.Chinese] = StringTable.LoadString471(),
        [Language.Japanese] = StringTable.LoadString472(),
        [Language.Korean] = StringTable.LoadString473(),
        [Language.Thai] = StringTable.LoadString474(),
        [Language.Indonesian] = StringTable.LoadString475(),
        [Language.Vietnamese] = StringTable.LoadString476(),
        [Language.German] = StringTable.LoadString477(),
        [Language.Spanish] = StringTable.LoadString478(),
        [Language.Portuguese] = StringTable.LoadString479(),
        [Language.Russian] = StringTable.LoadString480(),
    };

    /// <summary>
    /// Every Language value needs an entry here, because Build indexes Table[l] for each one. A
    /// missing entry throws KeyNotFoundException during type initialization. The inline tables hold
    /// only the keys listed here; BuildTable adds the rest from the static constructor, which runs
    /// after this initializer. Build's Add calls also go into the dictionaries taken from
    /// Translations.
    /// </summary>
    private static readonly Dictionary<Language, Dictionary<string, string>> Table = new()
    {
        [Language.Portuguese] = new Dictionary<string, string>
        {
            [StringTable.GetString127()] = StringTable.LoadString398(),
            [StringTable.GetString70()] = StringTable.GetString129(),
            [StringTable.GetString69()] = StringTable.LoadString399(),
            [StringTable.GetString131()] = StringTable.LoadString481(),
            [StringTable.GetString133()] = StringTable.LoadString482(),
            [StringTable.GetString135()] = StringTable.LoadString483(),
            [StringTable.GetString137()] = StringTable.LoadString484(),
            [StringTable.GetString139()] = StringTable.LoadString485(),
            [StringTable.GetString141()] = StringTable.LoadString486(),
            [StringTable.GetString143()] = StringTable.GetString144(),
            [StringTable.GetString145()] = StringTable.GetString146(),
            [StringTable.GetString147()] = StringTable.LoadString487(),
            [StringTable.GetString78()] = StringTable.LoadString488(),
            [StringTable.GetString89()] = StringTable.LoadString489(),
            [StringTable.GetString85()] = StringTable.LoadString490(),
            [StringTable.GetString92()] = StringTable.LoadString491(),
            [StringTable.LoadString492()] = StringTable.LoadString493(),
            [StringTable.LoadString494()] = StringTable.LoadString495(),
            [StringTable.GetString151()] = StringTable.LoadString496(),
            [StringTable.GetString153()] = StringTable.LoadString497(),
            [StringTable.GetString74()] = StringTable.LoadString498(),
            [StringTable.GetString95()] = StringTable.LoadString499(),
            [StringTable.LoadString500()] = StringTable.LoadString501(),
            [StringTable.GetString3()] = StringTable.LoadString502(),
            [StringTable.GetString4()] = StringTable.LoadString503(),
            [StringTable.LoadString504()] = StringTable.LoadString505(),
            [StringTable.GetString6()] = StringTable.LoadString506(),
            [StringTable.GetString8()] = StringTable.LoadString507(),
            [StringTable.GetString9()] = StringTable.LoadString508(),
            [StringTable.GetString10()] = StringTable.LoadString509(),
            [StringTable.GetString11()] = StringTable.LoadString510(),
            [StringTable.GetString12()] = StringTable.LoadString511(),
            [StringTable.GetString5()] = StringTable.LoadString512(),
            [StringTable.GetString7()] = StringTable.LoadString513(),
            [StringTable.GetString13()] = StringTable.LoadString514(),
            [StringTable.GetString156()] = StringTable.LoadString515(),
            [StringTable.GetString71()] = StringTable.LoadString516(),
            [StringTable.GetString159()] = StringTable.LoadString517(),
            [StringTable.GetString161()] = StringTable.LoadString518(),
            [StringTable.GetString163()] = StringTable.LoadString519(),
            [StringTable.GetString165()] = StringTable.LoadString520(),
            [StringTable.GetString167()] = StringTable.LoadString521(),
            [StringTable.GetString169()] = StringTable.LoadString522(),
            [StringTable.GetString171()] = StringTable.LoadString523(),
            [StringTable.GetString173()] = StringTable.LoadString524(),
            [StringTable.GetString107()] = StringTable.LoadString482(),
            [StringTable.GetString108()] = StringTable.LoadString525(),
            [StringTable.GetString176()] = StringTable.LoadString526(),
            [StringTable.GetString178()] = StringTable.LoadString527(),
            [StringTable.GetString180()] = StringTable.LoadString528(),
            [StringTable.GetString182()] = StringTable.LoadString529(),
            [StringTable.GetString184()] = StringTable.LoadString530(),
            [StringTable.GetString186()] = StringTable.LoadString531(),
            [StringTable.GetString188()] = StringTable.LoadString532(),
            [StringTable.GetString190()] = StringTable.LoadString533(),
            [StringTable.GetString192()] = StringTable.LoadString534(),
            [StringTable.GetString116()] = StringTable.LoadString483(),
            [StringTable.GetString117()] = StringTable.LoadString535(),
            [StringTable.GetString115()] = StringTable.LoadString536(),
            [StringTable.GetString109()] = StringTable.LoadString537(),
            [StringTable.GetString111()] = StringTable.LoadString538(),
            [StringTable.GetString113()] = StringTable.LoadString539(),
            [StringTable.GetString199()] = StringTable.LoadString484(),
            [StringTable.GetString200()] = StringTable.LoadString540(),
            [StringTable.GetString202()] = StringTable.LoadString541(),
            [StringTable.GetString204()] = StringTable.LoadString542(),
            [StringTable.GetString206()] = StringTable.LoadString543(),
            [StringTable.GetString208()] = StringTable.LoadString544(),
            [StringTable.GetString210()] = StringTable.LoadString545(),
            [StringTable.GetString212()] = StringTable.LoadString546(),
            [StringTable.GetString214()] = StringTable.LoadString547(),
            [StringTable.GetString216()] = StringTable.LoadString548(),
            [StringTable.GetString218()] = StringTable.LoadString549(),
            [StringTable.GetString220()] = StringTable.LoadString550(),
            [StringTable.GetString222()] = StringTable.LoadString551(),
            [StringTable.GetString224()] = StringTable.LoadString552(),
            [StringTable.GetString226()] = StringTable.LoadString553(),
            [StringTable.GetString228()] = StringTable.LoadString554(),
            [StringTable.GetString230()] = StringTable.LoadString555(),
            [StringTable.LoadString556()] = StringTable.LoadString557(),
            [StringTable.LoadString558()] = StringTable.LoadString559(),
            [StringTable.GetString22()] = StringTable.LoadString560(),
            [StringTable.GetString87()] = StringTable.LoadString561(),
            [StringTable.LoadString562()] = StringTable.LoadString563(),
            [StringTable.LoadString564()] = StringTable.LoadString565(),
            [StringTable.GetString18()] = StringTable.LoadString566(),
            [StringTable.GetString20()] = StringTable.LoadString522(),
            [StringTable.LoadString567()] = StringTable.LoadString568(),
            [StringTable.GetString232()] = StringTable.LoadString569(),
            [StringTable.GetString234()] = StringTable.LoadString570(),
            [StringTable.GetString236()] = StringTable.LoadString571(),
            [StringTable.GetString238()] = StringTable.LoadString572(),
            [StringTable.GetString240()] = StringTable.LoadString573(),
            [StringTable.GetString242()] = StringTable.LoadString574(),
            [StringTable.GetString244()] = StringTable.LoadString575(),
            [StringTable.GetString246()] = StringTable.LoadString576(),
            [StringTable.GetString248()] = StringTable.LoadString577(),
            [StringTable.GetString118()] = StringTable.LoadString578(),
            [StringTable.GetString119()] = StringTable.LoadString579(),
            [StringTable.GetString120()] = StringTable.LoadString580(),
            [StringTable.GetString121()] = StringTable.LoadString581(),
            [StringTable.GetString122()] = StringTable.LoadString582(),
            [StringTable.GetString255()] = StringTable.LoadString583(),
            [StringTable.GetString257()] = StringTable.LoadString584(),
        },
        [Language.English] = new Dictionary<string, string>
        {
            [StringTable.GetString127()] = StringTable.LoadString398(),
            [StringTable.GetString70()] = StringTable.GetString129(),
            [StringTable.GetString69()] = StringTable.LoadString399(),
            [StringTable.GetString131()] = StringTable.LoadString585(),
            [StringTable.GetString133()] = StringTable.LoadString586(),
            [StringTable.GetString135()] = StringTable.LoadString483(),
            [StringTable.GetString137()] = StringTable.LoadString587(),
            [StringTable.GetString139()] = StringTable.LoadString588(),
            [StringTable.GetString141()] = StringTable.GetString265(),
            [StringTable.GetString143()] = StringTable.GetString144(),
            [StringTable.GetString145()] = StringTable.GetString146(),
            [StringTable.GetString147()] = StringTable.LoadString589(),
            [StringTable.GetString78()] = StringTable.LoadString590(),
            [StringTable.GetString89()] = StringTable.LoadString591(),
            [StringTable.GetString85()] = StringTable.LoadString592(),
            [StringTable.GetString92()] = StringTable.LoadString593(),
            [StringTable.LoadString492()] = StringTable.LoadString594(),
            [StringTable.LoadString494()] = StringTable.LoadString595(),
            [StringTable.GetString151()] = StringTable.LoadString596(),
            [StringTable.GetString153()] = StringTable.LoadString597(),
            [StringTable.GetString74()] = StringTable.LoadString598(),
            [StringTable.GetString95()] = StringTable.LoadString599(),
            [StringTable.LoadString500()] = StringTable.LoadString600(),
            [StringTable.GetString3()] = StringTable.LoadString601(),
            [StringTable.GetString4()] = StringTable.LoadString602(),
            [StringTable.LoadString504()] = StringTable.LoadString603(),
            [StringTable.GetString6()] = StringTable.LoadString604(),
            [StringTable.GetString8()] = StringTable.LoadString605(),
            [StringTable.GetString9()] = StringTable.LoadString606(),
            [StringTable.GetString10()] = StringTable.LoadString607(),
            [StringTable.GetString11()] = StringTable.LoadString608(),
            [StringTable.GetString12()] = StringTable.LoadString609(),
            [StringTable.GetString5()] = StringTable.LoadString610(),
            [StringTable.GetString7()] = StringTable.LoadString611(),
            [StringTable.GetString13()] = StringTable.LoadString612(),
            [StringTable.GetString156()] = StringTable.LoadString613(),
            [StringTable.GetString71()] = StringTable.LoadString614(),
            [StringTable.GetString159()] = StringTable.LoadString615(),
            [StringTable.GetString161()] = StringTable.LoadString616(),
            [StringTable.GetString163()] = StringTable.LoadString617(),
            [StringTable.GetString165()] = StringTable.LoadString618(),
            [StringTable.GetString167()] = StringTable.LoadString619(),
            [StringTable.GetString169()] = StringTable.LoadString620(),
            [StringTable.GetString171()] = StringTable.LoadString621(),
            [StringTable.GetString173()] = StringTable.LoadString622(),
            [StringTable.GetString107()] = StringTable.LoadString586(),
            [StringTable.GetString108()] = StringTable.LoadString623(),
            [StringTable.GetString176()] = StringTable.LoadString624(),
            [StringTable.GetString178()] = StringTable.LoadString625(),
            [StringTable.GetString180()] = StringTable.LoadString626(),
            [StringTable.GetString182()] = StringTable.LoadString529(),
            [StringTable.GetString184()] = StringTable.LoadString627(),
            [StringTable.GetString186()] = StringTable.LoadString628(),
            [StringTable.GetString188()] = StringTable.LoadString629(),
            [StringTable.GetString190()] = StringTable.LoadString630(),
            [StringTable.GetString192()] = StringTable.LoadString631(),
            [StringTable.GetString116()] = StringTable.LoadString483(),
            [StringTable.GetString117()] = StringTable.LoadString632(),
            [StringTable.GetString115()] = StringTable.LoadString633(),
            [StringTable.GetString109()] = StringTable.LoadString634(),
            [StringTable.GetString111()] = StringTable.LoadString635(),
            [StringTable.GetString113()] = StringTable.LoadString636(),
            [StringTable.GetString199()] = StringTable.LoadString587(),
            [StringTable.GetString200()] = StringTable.LoadString637(),
            [StringTable.GetString202()] = StringTable.LoadString638(),
            [StringTable.GetString204()] = StringTable.LoadString639(),
            [StringTable.GetString206()] = StringTable.LoadString640(),
            [StringTable.GetString208()] = StringTable.LoadString641(),
            [StringTable.GetString210()] = StringTable.LoadString642(),
            [StringTable.GetString212()] = StringTable.LoadString643(),
            [StringTable.GetString214()] = StringTable.LoadString644(),
            [StringTable.GetString216()] = StringTable.LoadString645(),
            [StringTable.GetString218()] = StringTable.LoadString646(),
            [StringTable.GetString220()] = StringTable.LoadString647(),
            [StringTable.GetString222()] = StringTable.LoadString648(),
            [StringTable.GetString224()] = StringTable.LoadString649(),
            [StringTable.GetString226()] = StringTable.LoadString650(),
            [StringTable.GetString228()] = StringTable.LoadString651(),
            [StringTable.GetString230()] = StringTable.LoadString652(),
            [StringTable.LoadString556()] = StringTable.LoadString653(),
            [StringTable.LoadString558()] = StringTable.LoadString654(),
            [StringTable.GetString22()] = StringTable.LoadString560(),
            [StringTable.GetString87()] = StringTable.LoadString655(),
            [StringTable.LoadString562()] = StringTable.LoadString656(),
            [StringTable.LoadString564()] = StringTable.LoadString657(),
            [StringTable.GetString18()] = StringTable.LoadString658(),
            [StringTable.GetString20()] = StringTable.LoadString659(),
            [StringTable.LoadString567()] = StringTable.LoadString660(),
            [StringTable.GetString232()] = StringTable.LoadString661(),
            [StringTable.GetString234()] = StringTable.LoadString662(),
            [StringTable.GetString236()] = StringTable.LoadString663(),
            [StringTable.GetString238()] = StringTable.LoadString664(),
            [StringTable.GetString240()] = StringTable.LoadString665(),
            [StringTable.GetString242()] = StringTable.LoadString666(),
            [StringTable.GetString244()] = StringTable.LoadString667(),
            [StringTable.GetString246()] = StringTable.LoadString668(),
            [StringTable.GetString248()] = StringTable.LoadString669(),
            [StringTable.GetString118()] = StringTable.LoadString670(),
            [StringTable.GetString119()] = StringTable.LoadString671(),
            [StringTable.GetString120()] = StringTable.LoadString672(),
            [StringTable.GetString121()] = StringTable.LoadString673(),
            [StringTable.GetString122()] = StringTable.LoadString674(),
            [StringTable.GetString255()] = StringTable.LoadString675(),
            [StringTable.GetString257()] = StringTable.LoadString676(),
        },
        [Language.Chinese] = new Dictionary<string, string>
        {
            [StringTable.GetString127()] = StringTable.LoadString677(),
            [StringTable.GetString70()] = StringTable.GetString129(),
            [StringTable.GetString69()] = StringTable.LoadString678(),
            [StringTable.GetString131()] = StringTable.LoadString679(),
            [StringTable.GetString133()] = StringTable.LoadString680(),
            [StringTable.GetString135()] = StringTable.LoadString681(),
            [StringTable.GetString137()] = StringTable.LoadString682(),
            [StringTable.GetString139()] = StringTable.LoadString683(),
            [StringTable.GetString141()] = StringTable.LoadString684(),
            [StringTable.GetString143()] = StringTable.LoadString685(),
            [StringTable.GetString145()] = StringTable.LoadString686(),
            [StringTable.GetString147()] = StringTable.LoadString687(),
            [StringTable.GetString78()] = StringTable.LoadString688(),
            [StringTable.GetString89()] = StringTable.LoadString689(),
            [StringTable.GetString151()] = StringTable.LoadString690(),
            [StringTable.GetString153()] = StringTable.LoadString691(),
            [StringTable.GetString74()] = StringTable.LoadString692(),
            [StringTable.GetString156()] = StringTable.LoadString693(),
            [StringTable.GetString71()] = StringTable.LoadString694(),
            [StringTable.GetString159()] = StringTable.LoadString695(),
            [StringTable.GetString161()] = StringTable.GetString162(),
            [StringTable.GetString163()] = StringTable.LoadString696(),
            [StringTable.GetString165()] = StringTable.GetString166(),
            [StringTable.GetString167()] = StringTable.LoadString697(),
            [StringTable.GetString169()] = StringTable.GetString170(),
            [StringTable.GetString171()] = StringTable.LoadString698(),
            [StringTable.GetString173()] = StringTable.LoadString699(),
            [StringTable.GetString107()] = StringTable.LoadString680(),
            [StringTable.GetString108()] = StringTable.LoadString700(),
            [StringTable.GetString176()] = StringTable.LoadString701(),
            [StringTable.GetString178()] = StringTable.LoadString702(),
            [StringTable.GetString180()] = StringTable.LoadString703(),
            [StringTable.GetString182()] = StringTable.LoadString704(),
            [StringTable.GetString184()] = StringTable.LoadString705(),
            [StringTable.GetString186()] = StringTable.LoadString706(),
            [StringTable.GetString188()] = StringTable.LoadString707(),
            [StringTable.GetString190()] = StringTable.LoadString708(),
            [StringTable.GetString192()] = StringTable.LoadString709(),
            [StringTable.GetString116()] = StringTable.LoadString681(),
            [StringTable.GetString117()] = StringTable.LoadString710(),
            [StringTable.GetString115()] = StringTable.LoadString711(),
            [StringTable.GetString109()] = StringTable.LoadString712(),
            [StringTable.GetString111()] = StringTable.GetString197(),
            [StringTable.GetString113()] = StringTable.LoadString713(),
            [StringTable.GetString199()] = StringTable.LoadString682(),
            [StringTable.GetString200()] = StringTable.LoadString714(),
            [StringTable.GetString202()] = StringTable.LoadString715(),
            [StringTable.GetString204()] = StringTable.LoadString716(),
            [StringTable.GetString206()] = StringTable.LoadString717(),
            [StringTable.GetString208()] = StringTable.LoadString718(),
            [StringTable.GetString210()] = StringTable.LoadString719(),
            [StringTable.GetString212()] = StringTable.LoadString720(),
            [StringTable.GetString214()] = StringTable.LoadString721(),
            [StringTable.GetString216()] = StringTable.LoadString722(),
            [StringTable.GetString218()] = StringTable.LoadString723(),
            [StringTable.GetString220()] = StringTable.LoadString724(),
            [StringTable.GetString222()] = StringTable.LoadString725(),
            [StringTable.GetString224()] = StringTable.LoadString726(),
            [StringTable.GetString226()] = StringTable.LoadString727(),
            [StringTable.GetString228()] = StringTable.LoadString728(),
            [StringTable.GetString230()] = StringTable.LoadString729(),
            [StringTable.GetString232()] = StringTable.LoadString730(),
            [StringTable.GetString234()] = StringTable.LoadString731(),
            [StringTable.GetString236()] = StringTable.LoadString732(),
            [StringTable.GetString238()] = StringTable.LoadString733(),
            [StringTable.GetString240()] = StringTable.LoadString734(),
            [StringTable.GetString242()] = StringTable.LoadString735(),
            [StringTable.GetString244()] = StringTable.LoadString736(),
            [StringTable.GetString246()] = StringTable.LoadString737(),
            [StringTable.GetString248()] = StringTable.LoadString738(),
            [StringTable.GetString118()] = StringTable.LoadString739(),
            [StringTable.GetString119()] = StringTable.LoadString740(),
            [StringTable.GetString120()] = StringTable.LoadString741(),
            [StringTable.GetString121()] = StringTable.LoadString742(),
            [StringTable.GetString122()] = StringTable.LoadString743(),
            [StringTable.GetString255()] = StringTable.LoadString744(),
            [StringTable.GetString257()] = StringTable.LoadString745(),
        },
        [Language.ChineseTraditional] = Translations.ChineseTraditional,
        [Language.Japanese] = Translations.Japanese,
        [Language.Korean] = Translations.Korean,
        [Language.Thai] = Translations.Thai,
        [Language.Indonesian] = Translations.Indonesian,
        [Language.Vietnamese] = Translations.Vietnamese,
        [Language.German] = Translations.German,
        [Language.Spanish] = Translations.Spanish,
        [Language.Russian] = Translations.Russian,
    };

    /// <summary>
    /// Decides the script from the full culture name. A hit on the one substring test or on any of
    /// the three suffix tests selects traditional. Any other name, including a neutral culture that
    /// carries none of these parts, makes DetectFromCulture return simplified Chinese.
    /// </summary>
    private static bool IsTraditionalChinese(CultureInfo culture)
    {
        // Name is the full culture tag, such as language-region or language-script-region, not the
        // two-letter code tested earlier. Only this longer form can carry the script or region
        // parts that the tests look for.
        var name = culture.Name;
        // Contains and EndsWith with a plain string argument are case-sensitive, so a name whose
        // parts differ in letter case from the StringTable values is treated as simplified.
        return name.Contains(StringTable.LoadString747())
               || name.EndsWith(StringTable.LoadString748())
               || name.EndsWith(StringTable.CachedString749())
               || name.EndsWith(StringTable.CachedString750());
    }

    /// <summary>
    /// Three-step lookup: current language, then English, then the key itself. An unknown key never
    /// throws. A null key does throw, with ArgumentNullException from the first TryGetValue,
    /// because Dictionary rejects null keys.
    /// </summary>
    public static string Translate(string key)
    {
        // Once type initialization has finished, Table has a dictionary for every Language,
        // because Build would otherwise have thrown while indexing it. This first test therefore
        // misses only for a value outside the enum, such as a cast integer, or for a key that
        // table lacks.
        if (Table.TryGetValue(_current, out var strings) && strings.TryGetValue(key, out var value))
            return value;
        // English is the fallback for keys the current table lacks. The inline Chinese table omits
        // several keys that Portuguese and English carry, for example those from GetString85,
        // GetString92, GetString3 through GetString13, GetString18 and GetString20. With Chinese
        // current, Translate on the GetString85 key misses in step one and returns the English
        // text here.
        if (Table.TryGetValue(Language.English, out var en) && en.TryGetValue(key, out var fallback))
            return fallback;
        // Reached only when neither the current table nor the English table has the key. The
        // caller receives the key unchanged, so whatever it displays is the key string itself.
        return key;
    }

    /// <summary>Native name for the language switcher regardless of the current UI language.</summary>
    public static string DisplayName(Language l) => GameOptions.Languages.First(x => x.Code == GameCode(l)).NativeName;

    /// <summary>
    /// Adds a single key, the one from GetString106, through the same Build path as every later
    /// row. It runs first in BuildTable, so a failure here stops initialization before any other
    /// built key exists.
    /// </summary>
    private static void BuildLeadingRow()
    {
        // Each call passes the key and then twelve texts, one per Language value from 0 to 11.
        // Build indexes the texts by numeric value, so a call with fewer texts than the highest
        // Language value needs would throw IndexOutOfRangeException. Extra texts are never read.
        Build(StringTable.GetString106(),
            StringTable.GetString1128(), StringTable.GetString1129(), StringTable.GetString1130(), StringTable.GetString1131(),
            StringTable.GetString1132(), StringTable.GetString1133(), StringTable.GetString1134(), StringTable.GetString1135(),
            StringTable.GetString1136(), StringTable.GetString1137(), StringTable.GetString1138(), StringTable.GetString1139());
    }

    /// <summary>
    /// Registers thirteen keys, each with twelve texts. Among them are the keys behind Pausing
    /// (GetString100) and HomePaused (GetString103), which those properties rely on being present
    /// in every table once initialization completes.
    /// </summary>
    private static void BuildSharedRows()
    {
        // The first and eleventh texts are both CachedString751. The two languages at numeric
        // values 0 and 10 therefore show identical text for this key.
        Build(StringTable.GetString99(),
            StringTable.CachedString751(), StringTable.CachedString752(), StringTable.CachedString753(), StringTable.CachedString754(),
            StringTable.CachedString755(), StringTable.CachedString756(), StringTable.CachedString757(), StringTable.CachedString758(),
            StringTable.CachedString759(), StringTable.CachedString760(), StringTable.CachedString751(), StringTable.CachedString761());
        Build(StringTable.GetString101(),
            StringTable.CachedString762(), StringTable.CachedString763(), StringTable.CachedString764(), StringTable.CachedString765(),
            StringTable.CachedString766(), StringTable.CachedString767(), StringTable.CachedString768(), StringTable.CachedString769(),
            StringTable.CachedString770(), StringTable.CachedString771(), StringTable.CachedString772(), StringTable.CachedString773());
        Build(StringTable.GetString102(),
            StringTable.CachedString774(), StringTable.CachedString775(), StringTable.CachedString776(), StringTable.CachedString777(),
            StringTable.CachedString778(), StringTable.CachedString779(), StringTable.CachedString780(), StringTable.CachedString781(),
            StringTable.CachedString782(), StringTable.CachedString783(), StringTable.CachedString784(), StringTable.CachedString785());
        // The texts at positions 0 and 10 are both CachedString786, so those two languages share
        // one text for the Pausing key.
        Build(StringTable.GetString100(),
            StringTable.CachedString786(), StringTable.CachedString787(), StringTable.CachedString788(), StringTable.CachedString789(),
            StringTable.CachedString790(), StringTable.CachedString791(), StringTable.CachedString792(), StringTable.CachedString793(),
            StringTable.CachedString794(), StringTable.CachedString795(), StringTable.CachedString786(), StringTable.CachedString796());
        Build(StringTable.GetString103(),
            StringTable.CachedString797(), StringTable.CachedString798(), StringTable.CachedString799(), StringTable.CachedString800(),
            StringTable.CachedString801(), StringTable.CachedString802(), StringTable.CachedString803(), StringTable.CachedString804(),
            StringTable.CachedString805(), StringTable.CachedString806(), StringTable.CachedString807(), StringTable.CachedString808());
        Build(StringTable.CachedString809(),
            StringTable.CachedString810(), StringTable.CachedString811(), StringTable.CachedString812(), StringTable.CachedString813(),
            StringTable.CachedString814(), StringTable.CachedString815(), StringTable.CachedString816(), StringTable.CachedString817(),
            StringTable.CachedString818(), StringTable.CachedString819(), StringTable.CachedString820(), StringTable.CachedString821());
        Build(StringTable.CachedString822(),
            StringTable.CachedString823(), StringTable.CachedString824(), StringTable.CachedString825(), StringTable.CachedString826(),
            StringTable.CachedString827(), StringTable.CachedString828(), StringTable.CachedString829(), StringTable.CachedString830(),
            StringTable.CachedString831(), StringTable.CachedString832(), StringTable.CachedString833(), StringTable.CachedString834());
        Build(StringTable.CachedString835(),
            StringTable.CachedString836(), StringTable.CachedString837(), StringTable.CachedString838(), StringTable.CachedString839(),
            StringTable.CachedString840(), StringTable.CachedString841(), StringTable.CachedString842(), StringTable.CachedString843(),
            StringTable.CachedString844(), StringTable.CachedString845(), StringTable.CachedString846(), StringTable.CachedString847());
        Build(StringTable.CachedString848(),
            StringTable.CachedString849(), StringTable.CachedString850(), StringTable.CachedString851(), StringTable.CachedString852(),
            StringTable.CachedString853(), StringTable.CachedString854(), StringTable.CachedString855(), StringTable.CachedString856(),
            StringTable.CachedString857(), StringTable.CachedString858(), StringTable.CachedString859(), StringTable.CachedString860());
        Build(StringTable.CachedString861(),
            StringTable.CachedString862(), StringTable.CachedString863(), StringTable.CachedString864(), StringTable.CachedString865(),
            StringTable.CachedString866(), StringTable.CachedString867(), StringTable.CachedString868(), StringTable.CachedString869(),
            StringTable.CachedString870(), StringTable.CachedString871(), StringTable.CachedString872(), StringTable.CachedString873());
        Build(StringTable.CachedString874(),
            StringTable.CachedString875(), StringTable.CachedString876(), StringTable.CachedString877(), StringTable.CachedString878(),
            StringTable.CachedString879(), StringTable.CachedString880(), StringTable.CachedString881(), StringTable.CachedString882(),
            StringTable.CachedString883(), StringTable.CachedString884(), StringTable.CachedString885(), StringTable.CachedString886());
        Build(StringTable.CachedString887(),
            StringTable.CachedString888(), StringTable.CachedString889(), StringTable.CachedString890(), StringTable.CachedString891(),
            StringTable.CachedString892(), StringTable.CachedString893(), StringTable.CachedString894(), StringTable.CachedString895(),
            StringTable.CachedString896(), StringTable.CachedString897(), StringTable.CachedString898(), StringTable.CachedString899());
        Build(StringTable.CachedString900(),
            StringTable.CachedString901(), StringTable.CachedString902(), StringTable.CachedString903(), StringTable.CachedString904(),
            StringTable.CachedString905(), StringTable.CachedString906(), StringTable.CachedString907(), StringTable.CachedString908(),
            StringTable.CachedString909(), StringTable.CachedString910(), StringTable.CachedString911(), StringTable.CachedString912());
    }

    /// <summary>
    /// Runs the leading row, then the thirteen shared rows, then seventeen more keys, all through
    /// Build. Every key has to be new to all tables, including the inline ones and those from
    /// Translations. If any Add throws, the static constructor stops with the earlier keys already
    /// added, and the type cannot be used afterwards.
    /// </summary>
    private static void BuildTable()
    {
        BuildLeadingRow();
        BuildSharedRows();

        Build(StringTable.GetString83(),
            StringTable.CachedString913(), StringTable.CachedString914(), StringTable.CachedString915(), StringTable.CachedString916(),
            StringTable.CachedString917(), StringTable.CachedString918(), StringTable.CachedString919(), StringTable.CachedString920(),
            StringTable.CachedString921(), StringTable.CachedString922(), StringTable.CachedString923(), StringTable.CachedString924());
        Build(StringTable.CachedString925(),
            StringTable.CachedString926(), StringTable.CachedString927(), StringTable.CachedString928(), StringTable.CachedString929(),
            StringTable.CachedString930(), StringTable.CachedString931(), StringTable.CachedString932(), StringTable.CachedString933(),
            StringTable.CachedString934(), StringTable.CachedString935(), StringTable.CachedString936(), StringTable.CachedString937());
        Build(StringTable.CachedString938(),
            StringTable.CachedString939(), StringTable.CachedString940(), StringTable.CachedString941(), StringTable.CachedString942(),
            StringTable.CachedString943(), StringTable.CachedString944(), StringTable.CachedString945(), StringTable.CachedString946(),
            StringTable.CachedString947(), StringTable.CachedString948(), StringTable.CachedString949(), StringTable.CachedString950());
        Build(StringTable.CachedString951(),
            StringTable.CachedString952(), StringTable.CachedString953(), StringTable.CachedString954(), StringTable.CachedString955(),
            StringTable.CachedString956(), StringTable.CachedString957(), StringTable.CachedString958(), StringTable.CachedString959(),
            StringTable.CachedString960(), StringTable.CachedString961(), StringTable.CachedString962(), StringTable.CachedString963());
        Build(StringTable.CachedString964(),
            StringTable.CachedString965(), StringTable.CachedString966(), StringTable.CachedString967(), StringTable.CachedString968(),
            StringTable.CachedString969(), StringTable.CachedString970(), StringTable.CachedString971(), StringTable.CachedString972(),
            StringTable.CachedString973(), StringTable.CachedString974(), StringTable.CachedString975(), StringTable.CachedString976());
        Build(StringTable.CachedString977(),
            StringTable.CachedString978(), StringTable.CachedString979(), StringTable.CachedString980(), StringTable.CachedString981(),
            StringTable.CachedString982(), StringTable.CachedString983(), StringTable.CachedString984(), StringTable.CachedString985(),
            StringTable.CachedString986(), StringTable.CachedString987(), StringTable.CachedString988(), StringTable.CachedString989());
        Build(StringTable.CachedString990(),
            StringTable.CachedString991(), StringTable.CachedString992(), StringTable.CachedString993(), StringTable.CachedString994(),
            StringTable.CachedString995(), StringTable.CachedString996(), StringTable.CachedString997(), StringTable.CachedString998(),
            StringTable.CachedString999(), StringTable.CachedString1000(), StringTable.CachedString1001(), StringTable.CachedString1002());
        Build(StringTable.CachedString1003(),
            StringTable.CachedString1004(), StringTable.CachedString1005(), StringTable.CachedString1006(), StringTable.CachedString1007(),
            StringTable.CachedString1008(), StringTable.CachedString1009(), StringTable.CachedString1010(), StringTable.CachedString1011(),
            StringTable.CachedString1012(), StringTable.CachedString1013(), StringTable.CachedString1014(), StringTable.CachedString1015());
        Build(StringTable.GetString81(),
            StringTable.CachedString1016(), StringTable.CachedString1017(), StringTable.CachedString1018(), StringTable.CachedString1019(),
            StringTable.CachedString1020(), StringTable.CachedString1021(), StringTable.CachedString1022(), StringTable.CachedString1023(),
            StringTable.CachedString1024(), StringTable.CachedString1025(), StringTable.CachedString1026(), StringTable.CachedString1027());
        // The texts at positions 2 and 3 are both CachedString1030, so the Language values 2 and 3
        // get the same text for this key.
        Build(StringTable.GetString82(),
            StringTable.CachedString1028(), StringTable.CachedString1029(), StringTable.CachedString1030(), StringTable.CachedString1030(),
            StringTable.CachedString1031(), StringTable.CachedString1032(), StringTable.CachedString1033(), StringTable.CachedString1034(),
            StringTable.CachedString1035(), StringTable.CachedString1036(), StringTable.CachedString1037(), StringTable.CachedString1038());
        Build(StringTable.CachedString1039(),
            StringTable.CachedString1040(), StringTable.CachedString1041(), StringTable.CachedString1042(), StringTable.CachedString1043(),
            StringTable.CachedString1044(), StringTable.CachedString1045(), StringTable.CachedString1046(), StringTable.CachedString1047(),
            StringTable.CachedString1048(), StringTable.CachedString1049(), StringTable.CachedString1050(), StringTable.CachedString1051());
        Build(StringTable.CachedString1052(),
            StringTable.CachedString1053(), StringTable.CachedString1054(), StringTable.CachedString1055(), StringTable.CachedString1056(),
            StringTable.CachedString1057(), StringTable.CachedString1058(), StringTable.CachedString1059(), StringTable.CachedString1060(),
            StringTable.CachedString1061(), StringTable.CachedString1062(), StringTable.CachedString1063(), StringTable.CachedString1064());
        // The texts at positions 5 and 6 come from GetString340 and LoadString411, not from the
        // CachedString run the other positions use. Build treats them the same as any other text.
        Build(StringTable.CachedString1065(),
            StringTable.CachedString1066(), StringTable.CachedString1067(), StringTable.CachedString1068(), StringTable.CachedString1069(),
            StringTable.CachedString1070(), StringTable.GetString340(), StringTable.LoadString411(), StringTable.CachedString1071(),
            StringTable.CachedString1072(), StringTable.CachedString1073(), StringTable.CachedString1074(), StringTable.CachedString1075());
        Build(StringTable.CachedString1076(),
            StringTable.CachedString1077(), StringTable.CachedString1078(), StringTable.CachedString1079(), StringTable.CachedString1080(),
            StringTable.CachedString1081(), StringTable.CachedString1082(), StringTable.CachedString1083(), StringTable.CachedString1084(),
            StringTable.CachedString1085(), StringTable.CachedString1086(), StringTable.CachedString1087(), StringTable.CachedString1088());
        Build(StringTable.CachedString1089(),
            StringTable.CachedString1090(), StringTable.CachedString1091(), StringTable.CachedString1092(), StringTable.CachedString1093(),
            StringTable.CachedString1094(), StringTable.CachedString1095(), StringTable.CachedString1096(), StringTable.CachedString1097(),
            StringTable.CachedString1098(), StringTable.CachedString1099(), StringTable.CachedString1100(), StringTable.CachedString1101());
        Build(StringTable.CachedString1102(),
            StringTable.CachedString1103(), StringTable.CachedString1104(), StringTable.CachedString1105(), StringTable.CachedString1106(),
            StringTable.CachedString1107(), StringTable.CachedString1108(), StringTable.CachedString1109(), StringTable.CachedString1110(),
            StringTable.CachedString1111(), StringTable.CachedString1112(), StringTable.CachedString1113(), StringTable.CachedString1114());
        Build(StringTable.CachedString1115(),
            StringTable.CachedString1116(), StringTable.GetString1117(), StringTable.GetString1118(), StringTable.GetString1119(),
            StringTable.GetString1120(), StringTable.GetString1121(), StringTable.GetString1122(), StringTable.GetString1123(),
            StringTable.GetString1124(), StringTable.GetString1125(), StringTable.GetString1126(), StringTable.GetString1127());
    }

    /// <summary>Registers one key in every language's table; the texts follow the declaration order of <see cref="Language"/>.</summary>
    private static void Build(string en, params string[] t)
    {
        // Each language receives t[(int)l], so the text a language gets depends on its numeric
        // value, not on the order Enum.GetValues yields. For example, the Language whose value is
        // 3 receives the fourth text after the key. Add throws ArgumentException if the key
        // already exists in a table. Languages handled earlier in this loop keep the key, so a
        // failed call can leave tables out of step with one another.
        foreach (Language l in Enum.GetValues<Language>())
            Table[l].Add(en, t[(int)l]);
    }

    /// <summary>
    /// Runs once, after every static field initializer above, so GameCodes and Table already exist
    /// when BuildTable starts. Because an explicit static constructor is declared, the runtime
    /// initializes the type on first access to any static member. If BuildTable throws, that first
    /// access fails with TypeInitializationException, and so does every later access to the class.
    /// </summary>
    static LanguageManager()
    {
        BuildTable();
    }
}
