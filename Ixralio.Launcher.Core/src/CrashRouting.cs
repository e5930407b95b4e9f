/*
 * Sets both crash-report URL keys in the CrashReportClient section of each known config file under
 * a client directory. Apply goes through the relative paths, and ApplyToFile reads each file,
 * treating a missing one as empty, and passes the text to Rewrite. Only text that Rewrite changed
 * is written back, after a one-time backup. Apply returns how many files changed; I/O and
 * permission failures are logged for that file and skipped.
 */
using System.Text;

namespace Ixralio.Launcher.Core;

// Points Unreal's CrashReportClient at the launcher's URL.
public static class CrashRouting
{
    public const string Section = "CrashReportClient";

    public static readonly string[] Keys = { "DataRouterUrl", "CrashVideoDownloadUrl" };

    public static readonly string[] RelativeFiles =
    {
        Path.Combine("Builds", "Windows", "CrashReportClient", "Config", "DefaultEngine.ini"),
        Path.Combine("Engine", "Programs", "CrashReportClient", "Config", "DefaultEngine.ini"),
    };

    public static int Apply(string clientDir, string url, Action<string>? log = null)
    {
        // A blank URL touches no file and reports zero changes.
        if (string.IsNullOrWhiteSpace(url)) return 0;
        var changed = 0;
        foreach (var relative in RelativeFiles)
        {
            var path = Path.Combine(clientDir, relative);
            try
            {
                if (!ApplyToFile(path, url)) continue;
                changed++;
                log?.Invoke($"CrashReportClient {string.Join(", ", Keys)} → {url}   ({relative})");
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                // A read-only game directory must not abort the launch over this override.
                log?.Invoke($"Не удалось записать {relative}: {e.Message}");
            }
        }
        return changed;
    }

    /// true ⇔ the file changed. No-ops when the value is already right.
    public static bool ApplyToFile(string path, string url)
    {
        var text = File.Exists(path) ? File.ReadAllText(path) : "";
        var updated = Rewrite(text, url);
        if (updated == text) return false;

        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        var backup = path + ".mir4tools.bak";
        // Only the first original is kept: an existing backup is never overwritten, and a new or
        // empty file gets none.
        if (text.Length > 0 && !File.Exists(backup)) File.Copy(path, backup);
        File.WriteAllText(path, updated, new UTF8Encoding(false));
        return true;
    }

    public static string Rewrite(string text, string url)
    {
        // CRLF is kept if the text used it anywhere; a new file gets the platform's line ending.
        var newline = text.Contains("\r\n") || (text.Length == 0 && OperatingSystem.IsWindows()) ? "\r\n" : "\n";
        var lines = text.Split('\n').Select(l => l.TrimEnd('\r')).ToList();
        // Drops the empty piece left after a final newline so the join below does not add a blank
        // line.
        if (lines.Count > 0 && lines[^1] == "") lines.RemoveAt(lines.Count - 1);

        var header = lines.FindIndex(l => l.Trim()
            .Equals($"[{Section}]", StringComparison.OrdinalIgnoreCase));
        if (header < 0)
        {
            if (lines.Count > 0) lines.Add("");
            lines.Add($"[{Section}]");
            header = lines.Count - 1;
        }
        var end = header + 1;
        while (end < lines.Count && !lines[end].TrimStart().StartsWith('[')) end++;

        foreach (var key in Keys)
        {
            var setting = $"{key}={url}";
            // Searches only inside the section, and a matching line is replaced whole. Otherwise
            // the key goes at the section end and end moves, so the next key lands after it. E.g.
            // a section holding only DataRouterUrl=a ends with DataRouterUrl=u and a new
            // CrashVideoDownloadUrl=u below it.
            var at = lines.FindIndex(header + 1, end - header - 1, l => l.TrimStart().StartsWith($"{key}=", StringComparison.OrdinalIgnoreCase));
            if (at >= 0) lines[at] = setting;
            else { lines.Insert(end, setting); end++; }
        }
        return string.Join(newline, lines) + newline;
    }
}
