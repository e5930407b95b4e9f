/*
 * Fills four static tables once, each entry being one StringTable accessor for the key and one for
 * the text. C# runs these field initializers in the order written, ChineseTraditional first and
 * Thai last, so an accessor that throws also stops every table after it from being built. The
 * initializer uses the indexer form, which assigns instead of adding. If two key accessors ever
 * return equal strings, the later entry silently replaces the earlier one instead of throwing.
 * Several keys, such as GetString107, GetString116 and GetString118 to GetString122, are the same
 * accessors InfoViews passes as page titles and labels.
 */
using App.Text;

namespace App.NameTables;

/// <summary>
/// Label tables, each mapping the same source strings to one language's text: this file holds the
/// Traditional Chinese, Japanese, Korean and Thai ones, the class's other files the rest. Nothing
/// here picks a table. All of them hold the same 77 keys in the same order, so a key added to one
/// must be added to all, or it is absent from the others. Keys are the strings StringTable returns,
/// matched with the default ordinal, case-sensitive comparer. readonly stops only reassignment of
/// the fields; the dictionaries' contents can still be changed. All of them are built when the
/// class is first used. An exception from any StringTable call here surfaces as a
/// TypeInitializationException on that access and every later one.
/// </summary>
internal static partial class Translations
{
    /// <summary>
    /// Three pairs of keys share one value here: GetString107 and GetString133 both map to
    /// GetString134, GetString116 and GetString135 to GetString136, and GetString137 and
    /// GetString199 to GetString138. The same key pairs also share a value within Japanese, Korean
    /// and Thai. If a key accessor returns null, the indexer throws ArgumentNullException during
    /// class initialization; a null value is stored as is.
    /// </summary>
    public static readonly System.Collections.Generic.Dictionary<string, string> ChineseTraditional = new()
    {
        [StringTable.GetString127()] = StringTable.GetString128(), [StringTable.GetString70()] = StringTable.GetString129(), [StringTable.GetString69()] = StringTable.GetString130(),
        [StringTable.GetString131()] = StringTable.GetString132(), [StringTable.GetString133()] = StringTable.GetString134(), [StringTable.GetString135()] = StringTable.GetString136(),
        [StringTable.GetString137()] = StringTable.GetString138(), [StringTable.GetString139()] = StringTable.GetString140(), [StringTable.GetString141()] = StringTable.GetString142(),
        [StringTable.GetString143()] = StringTable.GetString144(), [StringTable.GetString145()] = StringTable.GetString146(), [StringTable.GetString147()] = StringTable.GetString148(),
        [StringTable.GetString78()] = StringTable.GetString149(), [StringTable.GetString89()] = StringTable.GetString150(), [StringTable.GetString151()] = StringTable.GetString152(),
        [StringTable.GetString153()] = StringTable.GetString154(), [StringTable.GetString74()] = StringTable.GetString155(), [StringTable.GetString156()] = StringTable.GetString157(),
        [StringTable.GetString71()] = StringTable.GetString158(), [StringTable.GetString159()] = StringTable.GetString160(), [StringTable.GetString161()] = StringTable.GetString162(),
        [StringTable.GetString163()] = StringTable.GetString164(), [StringTable.GetString165()] = StringTable.GetString166(), [StringTable.GetString167()] = StringTable.GetString168(),
        [StringTable.GetString169()] = StringTable.GetString170(), [StringTable.GetString171()] = StringTable.GetString172(), [StringTable.GetString173()] = StringTable.GetString174(),
        [StringTable.GetString107()] = StringTable.GetString134(), [StringTable.GetString108()] = StringTable.GetString175(), [StringTable.GetString176()] = StringTable.GetString177(),
        [StringTable.GetString178()] = StringTable.GetString179(), [StringTable.GetString180()] = StringTable.GetString181(), [StringTable.GetString182()] = StringTable.GetString183(),
        [StringTable.GetString184()] = StringTable.GetString185(), [StringTable.GetString186()] = StringTable.GetString187(), [StringTable.GetString188()] = StringTable.GetString189(),
        [StringTable.GetString190()] = StringTable.GetString191(), [StringTable.GetString192()] = StringTable.GetString193(), [StringTable.GetString116()] = StringTable.GetString136(),
        [StringTable.GetString117()] = StringTable.GetString194(), [StringTable.GetString115()] = StringTable.GetString195(), [StringTable.GetString109()] = StringTable.GetString196(),
        [StringTable.GetString111()] = StringTable.GetString197(), [StringTable.GetString113()] = StringTable.GetString198(), [StringTable.GetString199()] = StringTable.GetString138(),
        [StringTable.GetString200()] = StringTable.GetString201(), [StringTable.GetString202()] = StringTable.GetString203(), [StringTable.GetString204()] = StringTable.GetString205(),
        [StringTable.GetString206()] = StringTable.GetString207(), [StringTable.GetString208()] = StringTable.GetString209(), [StringTable.GetString210()] = StringTable.GetString211(),
        [StringTable.GetString212()] = StringTable.GetString213(), [StringTable.GetString214()] = StringTable.GetString215(), [StringTable.GetString216()] = StringTable.GetString217(),
        [StringTable.GetString218()] = StringTable.GetString219(), [StringTable.GetString220()] = StringTable.GetString221(), [StringTable.GetString222()] = StringTable.GetString223(),
        [StringTable.GetString224()] = StringTable.GetString225(), [StringTable.GetString226()] = StringTable.GetString227(), [StringTable.GetString228()] = StringTable.GetString229(),
        [StringTable.GetString230()] = StringTable.GetString231(), [StringTable.GetString232()] = StringTable.GetString233(), [StringTable.GetString234()] = StringTable.GetString235(),
        [StringTable.GetString236()] = StringTable.GetString237(), [StringTable.GetString238()] = StringTable.GetString239(), [StringTable.GetString240()] = StringTable.GetString241(),
        [StringTable.GetString242()] = StringTable.GetString243(), [StringTable.GetString244()] = StringTable.GetString245(), [StringTable.GetString246()] = StringTable.GetString247(),
        [StringTable.GetString248()] = StringTable.GetString249(), [StringTable.GetString118()] = StringTable.GetString250(), [StringTable.GetString119()] = StringTable.GetString251(),
        [StringTable.GetString120()] = StringTable.GetString252(), [StringTable.GetString121()] = StringTable.GetString253(), [StringTable.GetString122()] = StringTable.GetString254(),
        [StringTable.GetString255()] = StringTable.GetString256(), [StringTable.GetString257()] = StringTable.GetString258()
    };

    /// <summary>
    /// Same keys as ChineseTraditional. Six values are identical to ChineseTraditional, so those labels read
    /// the same in both: GetString70 to GetString129, GetString137 and GetString199 to
    /// GetString138, GetString143 to GetString144, GetString145 to GetString146, and GetString169
    /// to GetString170. Within this table, GetString107 and GetString133 share GetString262, and
    /// GetString116 and GetString135 share GetString263.
    /// </summary>
    public static readonly System.Collections.Generic.Dictionary<string, string> Japanese = new()
    {
        [StringTable.GetString127()] = StringTable.GetString259(), [StringTable.GetString70()] = StringTable.GetString129(), [StringTable.GetString69()] = StringTable.GetString260(),
        [StringTable.GetString131()] = StringTable.GetString261(), [StringTable.GetString133()] = StringTable.GetString262(), [StringTable.GetString135()] = StringTable.GetString263(),
        [StringTable.GetString137()] = StringTable.GetString138(), [StringTable.GetString139()] = StringTable.GetString264(), [StringTable.GetString141()] = StringTable.GetString265(),
        [StringTable.GetString143()] = StringTable.GetString144(), [StringTable.GetString145()] = StringTable.GetString146(), [StringTable.GetString147()] = StringTable.GetString266(),
        [StringTable.GetString78()] = StringTable.GetString267(), [StringTable.GetString89()] = StringTable.GetString268(), [StringTable.GetString151()] = StringTable.GetString269(),
        [StringTable.GetString153()] = StringTable.GetString270(), [StringTable.GetString74()] = StringTable.GetString271(), [StringTable.GetString156()] = StringTable.GetString272(),
        [StringTable.GetString71()] = StringTable.GetString273(), [StringTable.GetString159()] = StringTable.GetString274(), [StringTable.GetString161()] = StringTable.GetString275(),
        [StringTable.GetString163()] = StringTable.GetString276(), [StringTable.GetString165()] = StringTable.GetString277(), [StringTable.GetString167()] = StringTable.GetString278(),
        [StringTable.GetString169()] = StringTable.GetString170(), [StringTable.GetString171()] = StringTable.GetString279(), [StringTable.GetString173()] = StringTable.GetString280(),
        [StringTable.GetString107()] = StringTable.GetString262(), [StringTable.GetString108()] = StringTable.GetString281(), [StringTable.GetString176()] = StringTable.GetString282(),
        [StringTable.GetString178()] = StringTable.GetString283(), [StringTable.GetString180()] = StringTable.GetString284(), [StringTable.GetString182()] = StringTable.GetString285(),
        [StringTable.GetString184()] = StringTable.GetString286(), [StringTable.GetString186()] = StringTable.GetString287(), [StringTable.GetString188()] = StringTable.GetString288(),
        [StringTable.GetString190()] = StringTable.GetString289(), [StringTable.GetString192()] = StringTable.GetString290(), [StringTable.GetString116()] = StringTable.GetString263(),
        [StringTable.GetString117()] = StringTable.GetString291(), [StringTable.GetString115()] = StringTable.GetString292(), [StringTable.GetString109()] = StringTable.GetString293(),
        [StringTable.GetString111()] = StringTable.GetString294(), [StringTable.GetString113()] = StringTable.GetString295(), [StringTable.GetString199()] = StringTable.GetString138(),
        [StringTable.GetString200()] = StringTable.GetString296(), [StringTable.GetString202()] = StringTable.GetString297(), [StringTable.GetString204()] = StringTable.GetString298(),
        [StringTable.GetString206()] = StringTable.GetString299(), [StringTable.GetString208()] = StringTable.GetString300(), [StringTable.GetString210()] = StringTable.GetString301(),
        [StringTable.GetString212()] = StringTable.GetString302(), [StringTable.GetString214()] = StringTable.GetString303(), [StringTable.GetString216()] = StringTable.GetString304(),
        [StringTable.GetString218()] = StringTable.GetString305(), [StringTable.GetString220()] = StringTable.GetString306(), [StringTable.GetString222()] = StringTable.GetString307(),
        [StringTable.GetString224()] = StringTable.GetString308(), [StringTable.GetString226()] = StringTable.GetString309(), [StringTable.GetString228()] = StringTable.GetString310(),
        [StringTable.GetString230()] = StringTable.GetString311(), [StringTable.GetString232()] = StringTable.GetString312(), [StringTable.GetString234()] = StringTable.GetString313(),
        [StringTable.GetString236()] = StringTable.GetString314(), [StringTable.GetString238()] = StringTable.GetString315(), [StringTable.GetString240()] = StringTable.GetString316(),
        [StringTable.GetString242()] = StringTable.GetString317(), [StringTable.GetString244()] = StringTable.GetString318(), [StringTable.GetString246()] = StringTable.GetString319(),
        [StringTable.GetString248()] = StringTable.GetString320(), [StringTable.GetString118()] = StringTable.GetString321(), [StringTable.GetString119()] = StringTable.GetString322(),
        [StringTable.GetString120()] = StringTable.GetString323(), [StringTable.GetString121()] = StringTable.GetString324(), [StringTable.GetString122()] = StringTable.GetString325(),
        [StringTable.GetString255()] = StringTable.GetString326(), [StringTable.GetString257()] = StringTable.GetString327()
    };

    /// <summary>
    /// Same keys again. GetString70, GetString143 and GetString145 keep the values used in both
    /// earlier tables. GetString141 maps to GetString265, as in Japanese. GetString107 and
    /// GetString133 share GetString331, GetString116 and GetString135 share GetString332, and
    /// GetString137 and GetString199 share GetString333. From the GetString218 key onward, values
    /// come from LoadString accessors while the keys still come from GetString accessors.
    /// </summary>
    public static readonly System.Collections.Generic.Dictionary<string, string> Korean = new()
    {
        [StringTable.GetString127()] = StringTable.GetString328(), [StringTable.GetString70()] = StringTable.GetString129(), [StringTable.GetString69()] = StringTable.GetString329(),
        [StringTable.GetString131()] = StringTable.GetString330(), [StringTable.GetString133()] = StringTable.GetString331(), [StringTable.GetString135()] = StringTable.GetString332(),
        [StringTable.GetString137()] = StringTable.GetString333(), [StringTable.GetString139()] = StringTable.GetString334(), [StringTable.GetString141()] = StringTable.GetString265(),
        [StringTable.GetString143()] = StringTable.GetString144(), [StringTable.GetString145()] = StringTable.GetString146(), [StringTable.GetString147()] = StringTable.GetString335(),
        [StringTable.GetString78()] = StringTable.GetString336(), [StringTable.GetString89()] = StringTable.GetString337(), [StringTable.GetString151()] = StringTable.GetString338(),
        [StringTable.GetString153()] = StringTable.GetString339(), [StringTable.GetString74()] = StringTable.GetString340(), [StringTable.GetString156()] = StringTable.GetString341(),
        [StringTable.GetString71()] = StringTable.GetString342(), [StringTable.GetString159()] = StringTable.GetString343(), [StringTable.GetString161()] = StringTable.GetString344(),
        [StringTable.GetString163()] = StringTable.GetString345(), [StringTable.GetString165()] = StringTable.GetString346(), [StringTable.GetString167()] = StringTable.GetString347(),
        [StringTable.GetString169()] = StringTable.GetString348(), [StringTable.GetString171()] = StringTable.GetString349(), [StringTable.GetString173()] = StringTable.GetString350(),
        [StringTable.GetString107()] = StringTable.GetString331(), [StringTable.GetString108()] = StringTable.GetString351(), [StringTable.GetString176()] = StringTable.GetString352(),
        [StringTable.GetString178()] = StringTable.GetString353(), [StringTable.GetString180()] = StringTable.GetString354(), [StringTable.GetString182()] = StringTable.GetString355(),
        [StringTable.GetString184()] = StringTable.GetString356(), [StringTable.GetString186()] = StringTable.GetString357(), [StringTable.GetString188()] = StringTable.GetString358(),
        [StringTable.GetString190()] = StringTable.GetString359(), [StringTable.GetString192()] = StringTable.GetString360(), [StringTable.GetString116()] = StringTable.GetString332(),
        [StringTable.GetString117()] = StringTable.GetString361(), [StringTable.GetString115()] = StringTable.GetString362(), [StringTable.GetString109()] = StringTable.GetString363(),
        [StringTable.GetString111()] = StringTable.GetString364(), [StringTable.GetString113()] = StringTable.GetString365(), [StringTable.GetString199()] = StringTable.GetString333(),
        [StringTable.GetString200()] = StringTable.GetString366(), [StringTable.GetString202()] = StringTable.GetString367(), [StringTable.GetString204()] = StringTable.GetString368(),
        [StringTable.GetString206()] = StringTable.GetString369(), [StringTable.GetString208()] = StringTable.GetString370(), [StringTable.GetString210()] = StringTable.GetString371(),
        [StringTable.GetString212()] = StringTable.GetString372(), [StringTable.GetString214()] = StringTable.GetString373(), [StringTable.GetString216()] = StringTable.GetString374(),
        [StringTable.GetString218()] = StringTable.LoadString375(), [StringTable.GetString220()] = StringTable.LoadString376(), [StringTable.GetString222()] = StringTable.LoadString377(),
        [StringTable.GetString224()] = StringTable.LoadString378(), [StringTable.GetString226()] = StringTable.LoadString379(), [StringTable.GetString228()] = StringTable.LoadString380(),
        [StringTable.GetString230()] = StringTable.LoadString381(), [StringTable.GetString232()] = StringTable.LoadString382(), [StringTable.GetString234()] = StringTable.LoadString383(),
        [StringTable.GetString236()] = StringTable.LoadString384(), [StringTable.GetString238()] = StringTable.LoadString385(), [StringTable.GetString240()] = StringTable.LoadString386(),
        [StringTable.GetString242()] = StringTable.LoadString387(), [StringTable.GetString244()] = StringTable.LoadString388(), [StringTable.GetString246()] = StringTable.LoadString389(),
        [StringTable.GetString248()] = StringTable.LoadString390(), [StringTable.GetString118()] = StringTable.LoadString391(), [StringTable.GetString119()] = StringTable.LoadString392(),
        [StringTable.GetString120()] = StringTable.LoadString393(), [StringTable.GetString121()] = StringTable.LoadString394(), [StringTable.GetString122()] = StringTable.LoadString395(),
        [StringTable.GetString255()] = StringTable.LoadString396(), [StringTable.GetString257()] = StringTable.LoadString397()
    };

    /// <summary>
    /// Same keys again. GetString70, GetString143 and GetString145 map to the same value in all
    /// four tables of this file, so editing those texts changes every language at once. GetString107 and
    /// GetString133 share LoadString401, GetString116 and GetString135 share LoadString402, and
    /// GetString137 and GetString199 share LoadString403.
    /// </summary>
    public static readonly System.Collections.Generic.Dictionary<string, string> Thai = new()
    {
        [StringTable.GetString127()] = StringTable.LoadString398(), [StringTable.GetString70()] = StringTable.GetString129(), [StringTable.GetString69()] = StringTable.LoadString399(),
        [StringTable.GetString131()] = StringTable.LoadString400(), [StringTable.GetString133()] = StringTable.LoadString401(), [StringTable.GetString135()] = StringTable.LoadString402(),
        [StringTable.GetString137()] = StringTable.LoadString403(), [StringTable.GetString139()] = StringTable.LoadString404(), [StringTable.GetString141()] = StringTable.LoadString405(),
        [StringTable.GetString143()] = StringTable.GetString144(), [StringTable.GetString145()] = StringTable.GetString146(), [StringTable.GetString147()] = StringTable.LoadString406(),
        [StringTable.GetString78()] = StringTable.LoadString407(), [StringTable.GetString89()] = StringTable.LoadString408(), [StringTable.GetString151()] = StringTable.LoadString409(),
        [StringTable.GetString153()] = StringTable.LoadString410(), [StringTable.GetString74()] = StringTable.LoadString411(), [StringTable.GetString156()] = StringTable.LoadString412(),
        [StringTable.GetString71()] = StringTable.LoadString413(), [StringTable.GetString159()] = StringTable.LoadString414(), [StringTable.GetString161()] = StringTable.LoadString415(),
        [StringTable.GetString163()] = StringTable.LoadString416(), [StringTable.GetString165()] = StringTable.LoadString417(), [StringTable.GetString167()] = StringTable.LoadString418(),
        [StringTable.GetString169()] = StringTable.LoadString419(), [StringTable.GetString171()] = StringTable.LoadString420(), [StringTable.GetString173()] = StringTable.LoadString421(),
        [StringTable.GetString107()] = StringTable.LoadString401(), [StringTable.GetString108()] = StringTable.LoadString422(), [StringTable.GetString176()] = StringTable.LoadString423(),
        [StringTable.GetString178()] = StringTable.LoadString424(), [StringTable.GetString180()] = StringTable.LoadString425(), [StringTable.GetString182()] = StringTable.LoadString426(),
        [StringTable.GetString184()] = StringTable.LoadString427(), [StringTable.GetString186()] = StringTable.LoadString428(), [StringTable.GetString188()] = StringTable.LoadString429(),
        [StringTable.GetString190()] = StringTable.LoadString430(), [StringTable.GetString192()] = StringTable.LoadString431(), [StringTable.GetString116()] = StringTable.LoadString402(),
        [StringTable.GetString117()] = StringTable.LoadString432(), [StringTable.GetString115()] = StringTable.LoadString433(), [StringTable.GetString109()] = StringTable.LoadString434(),
        [StringTable.GetString111()] = StringTable.LoadString435(), [StringTable.GetString113()] = StringTable.LoadString436(), [StringTable.GetString199()] = StringTable.LoadString403(),
        [StringTable.GetString200()] = StringTable.LoadString437(), [StringTable.GetString202()] = StringTable.LoadString438(), [StringTable.GetString204()] = StringTable.LoadString439(),
        [StringTable.GetString206()] = StringTable.LoadString440(), [StringTable.GetString208()] = StringTable.LoadString441(), [StringTable.GetString210()] = StringTable.LoadString442(),
        [StringTable.GetString212()] = StringTable.LoadString443(), [StringTable.GetString214()] = StringTable.LoadString444(), [StringTable.GetString216()] = StringTable.LoadString445(),
        [StringTable.GetString218()] = StringTable.LoadString446(), [StringTable.GetString220()] = StringTable.LoadString447(), [StringTable.GetString222()] = StringTable.LoadString448(),
        [StringTable.GetString224()] = StringTable.LoadString449(), [StringTable.GetString226()] = StringTable.LoadString450(), [StringTable.GetString228()] = StringTable.LoadString451(),
        [StringTable.GetString230()] = StringTable.LoadString452(), [StringTable.GetString232()] = StringTable.LoadString453(), [StringTable.GetString234()] = StringTable.LoadString454(),
        [StringTable.GetString236()] = StringTable.LoadString455(), [StringTable.GetString238()] = StringTable.LoadString456(), [StringTable.GetString240()] = StringTable.LoadString457(),
        [StringTable.GetString242()] = StringTable.LoadString458(), [StringTable.GetString244()] = StringTable.LoadString459(), [StringTable.GetString246()] = StringTable.LoadString460(),
        [StringTable.GetString248()] = StringTable.LoadString461(), [StringTable.GetString118()] = StringTable.LoadString462(), [StringTable.GetString119()] = StringTable.LoadString463(),
        [StringTable.GetString120()] = StringTable.LoadString464(), [StringTable.GetString121()] = StringTable.LoadString465(), [StringTable.GetString122()] = StringTable.LoadString466(),
        [StringTable.GetString255()] = StringTable.LoadString467(), [StringTable.GetString257()] = StringTable.LoadString468()
    };
}
