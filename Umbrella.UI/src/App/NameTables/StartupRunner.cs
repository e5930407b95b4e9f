/*
 * Prepares a game launch from the command line and, unless dryRun is set, starts it. Configuration
 * comes from the file named by IXRALIO_LAUNCHER_CONFIG, or from launcher-builtin.json in the app
 * directory when that variable is unset. The optional profile is applied first, then LaunchFlow
 * builds the process start info. The command line is printed with some arguments masked. Any
 * failure is written to stderr and the method returns 1; success returns 0.
 */
using Ixralio.Launcher.Core;
using Ixralio.Launcher.UI;

namespace App.NameTables;

internal static class StartupRunner
{
    public static async Task<int> RunLaunchAsync(string target, bool dryRun, string? profile = null)
    {
        var configPath = Environment.GetEnvironmentVariable("IXRALIO_LAUNCHER_CONFIG")
                         ?? Path.Combine(AppContext.BaseDirectory, "launcher-builtin.json");
        var config = LauncherConfig.Load(configPath, out var notice);
        try
        {
            // If ApplyProfile throws InvalidOperationException, the run ends with 1 before the
            // manifest is normalized and before any download begins.
            config.ApplyProfile(profile);
        }
        catch (InvalidOperationException exception)
        {
            Console.Error.WriteLine("Error: " + exception.Message);
            return 1;
        }

        PortableClientRuntime.NormalizeOfficialManifest(config);
        if (notice != null) Console.Error.WriteLine(notice);

        try
        {
            var progress = new Progress<InstallProgress>(update => Console.WriteLine(
                $"{update.Stage} {update.Bytes} / {update.Total}"));
            // A dry run turns off only the server-info and loader steps; PrepareAsync still runs
            // and reports progress as stage, bytes and total.
            var flow = new LaunchFlow(config, new System.Net.Http.HttpClient())
            {
                ApplyServerInfoUrl = !dryRun,
                RunLoader = !dryRun,
            };
            var launch = await flow.PrepareAsync(
                target,
                1,
                new GameSettings(),
                progress);

            if (!dryRun)
            {
                PortableClientRuntime.EnsureParentPathInGameBin(launch.WorkingDirectory);
            }

            Console.WriteLine("Launch " + launch.FileName + " "
                + string.Join(' ', launch.ArgumentList.Select(argument => argument.StartsWith("127.0.0.1:")
                    ? "<health-login>:" + (argument.Length - 15) + ":<health-pass>"
                    : argument)));
            if (!dryRun)
            {
                // The process is started without waiting for it, so returning 0 means only that it
                // was launched.
                System.Diagnostics.Process.Start(launch);
            }

            return 0;
        }
        catch (Exception exception)
        {
            Console.Error.WriteLine("Error: " + exception.Message);
            return 1;
        }
    }
}
