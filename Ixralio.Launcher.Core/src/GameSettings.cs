/*
 * Holds the game's display, resolution, graphics and language choices, defaulting to 1280x720 and
 * "en".
 */
namespace Ixralio.Launcher.Core;

public sealed class GameSettings
{
    public DisplayMode Display { get; set; }
    public int ResolutionX { get; set; } = 1280;
    public int ResolutionY { get; set; } = 720;
    public GraphicsApi Graphics { get; set; }
    public string Language { get; set; } = "en";
}
