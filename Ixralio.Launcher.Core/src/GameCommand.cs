using System.Diagnostics;

namespace Ixralio.Launcher.Core;

public static class GameCommand
{
    /// <summary>
    /// Builds the game process. If loaderPath is set (Proton direct model) it runs
    /// that .exe directly; otherwise runner (if any) wraps exePath.
    /// </summary>
    public static ProcessStartInfo Build(string exePath, string token, string instanceId,
        int clientIndex, GameSettings s, string featureLevel, string runner, string? loaderPath = null)
    {
        var psi = new ProcessStartInfo { UseShellExecute = false };
        // Launcher-compatible argument order:
        // featurelevel -> fullscreenmode -> screenwidth -> screenheight ->
        // accesstoken -> instanceid -> clientidx -> graphicsmode -> clocale
        psi.WorkingDirectory = Path.GetDirectoryName(exePath) ?? "";

        // A non-empty loaderPath wins over runner, so the runner is ignored whenever a loader is
        // given.
        if (!string.IsNullOrWhiteSpace(loaderPath))
        {
            psi.FileName = loaderPath; // direct model: the launcher process is the exe itself
        }
        else if (string.IsNullOrWhiteSpace(runner))
        {
            psi.FileName = exePath;
        }
        else
        {
            psi.FileName = runner;
            psi.ArgumentList.Add(exePath);   // runner ⇒ exe is the first argument
        }

        // From here on the order is fixed. It comes after the exe argument that only the runner
        // branch adds.
        psi.ArgumentList.Add($"{LaunchStrings.FeatureLevelPrefix}{featureLevel}");
        // Windowed selects the fullscreen-window mode. Any other value selects true fullscreen.
        psi.ArgumentList.Add(s.Display == DisplayMode.Windowed ? LaunchStrings.FullscreenWindowMode : LaunchStrings.FullscreenMode);
        psi.ArgumentList.Add($"{LaunchStrings.ScreenWidthPrefix}{s.ResolutionX}");
        psi.ArgumentList.Add($"{LaunchStrings.ScreenHeightPrefix}{s.ResolutionY}");
        psi.ArgumentList.Add($"{LaunchStrings.AccessTokenPrefix}{token}");
        psi.ArgumentList.Add($"{LaunchStrings.InstanceIdPrefix}{instanceId}");
        psi.ArgumentList.Add($"{LaunchStrings.ClientIndexPrefix}{clientIndex}");
        // DirectX11 selects high. Every other value falls through to low.
        psi.ArgumentList.Add(s.Graphics == GraphicsApi.DirectX11 ? LaunchStrings.GraphicsHighMode : LaunchStrings.GraphicsLowMode);
        // Normalizing means a blank or unknown language still sends a code from the supported
        // list.
        psi.ArgumentList.Add($"{LaunchStrings.ClocalePrefix}{GameOptions.NormalizeLanguage(s.Language)}");
        return psi;
    }
}
