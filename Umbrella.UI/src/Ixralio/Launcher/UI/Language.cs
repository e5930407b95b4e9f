/*
 * Lists the twelve selectable languages; Portuguese is the default zero value.
 */
namespace Ixralio.Launcher.UI;
 
public enum Language
{
    Portuguese, English, Chinese,
    ChineseTraditional, Japanese, Korean, Thai,
    Indonesian, Vietnamese, German, Spanish, Russian,
}
