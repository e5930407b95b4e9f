/*
 * Defines the states a transfer view can show, from idle through retrying and pausing to failure,
 * and holds fixed web link constants.
 */
using Avalonia.Threading;
 
namespace Ixralio.Launcher.UI;
 
public enum TransferViewState { None, Running, Retrying, Pausing, Paused, Failed }
 
public static class Links
{
    public const string Discord = "https://discord.gg/invite-code";
    public const string Site = "https://game-site.example";
    public const string SiteNews = "https://game-site.example/pt-BR/noticias";
}
