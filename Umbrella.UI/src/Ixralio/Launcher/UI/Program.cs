using App.NameTables;
using Avalonia;
using Ixralio.Launcher.UI.Updating;

namespace Ixralio.Launcher.UI;

/// <summary>
/// The start: no arguments opens the window; --launch and --apply-launcher-update run without one
/// and return their exit code; anything else prints the usage and returns 2.
/// </summary>
public static class Program
{
    private const string Usage =
        "Usage: Umbrella.UI [--launch <build> [--dry-run] [--profile <name>] | --apply-launcher-update <job.json>]";

    [STAThread]
    public static int Main(string[] args)
    {
        if (args.Length == 0)
            return AppBuilder.Configure<App>().UsePlatformDetect().StartWithClassicDesktopLifetime(args);
        if (args is ["--apply-launcher-update", var job])
            return LauncherUpdateHandoff.ApplyAsync(job).GetAwaiter().GetResult();
        if (args.Length >= 2 && args[0] == "--launch" && !args[1].StartsWith("--"))
        {
            bool dryRun = false;
            string? profile = null;
            int i = 2;
            for (; i < args.Length; i++)
            {
                if (args[i] == "--dry-run") dryRun = true;
                else if (args[i] == "--profile" && i + 1 < args.Length && profile is null) profile = args[++i];
                else break;
            }
            if (i == args.Length) return StartupRunner.RunLaunchAsync(args[1], dryRun, profile).GetAwaiter().GetResult();
        }
        Console.Error.WriteLine(Usage);
        return 2;
    }
}
