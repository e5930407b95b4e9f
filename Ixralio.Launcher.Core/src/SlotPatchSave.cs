namespace Ixralio.Launcher.Core;

/// <summary>
/// Синхронизация сейвов в слот второго входа, у которого Patches — junction/
/// reparse-point на основную копию клиента.
/// </summary>
public static class SlotPatchSave
{
    const string SaveRel = "MirMobile/SaveData/Saved/SaveGames";
    const string PatchRel = "MirMobile/Patches";

    /// <summary>Односторонняя догрузка *.sav: файлы из основной копии, которых нет
    /// в слоте либо которые в основной свежее (LastWriteTimeUtc); прежний сейв слота
    /// сохраняется в .premigrate. Возвращает число скопированных; исключения
    /// уходят в лог.</summary>
    public static int Sync(string primaryClientDir, string slotClientDir, Action<string>? log = null)
    {
        try
        {
            // Copying happens only when the slot's Patches resolves to the primary's Patches. The
            // same directory, or an independent copy, returns 0.
            if (SamePath(primaryClientDir, slotClientDir) || !SharesPatches(primaryClientDir, slotClientDir))
                return 0;                                      // тот же клиент или отдельная копия — синхронизировать нечего
            string src = Path.Combine(primaryClientDir, SaveRel);
            if (!Directory.Exists(src)) return 0;
            string dst = Path.Combine(slotClientDir, SaveRel);
            Directory.CreateDirectory(dst);
            int n = 0;
            foreach (string f in Directory.GetFiles(src, "*.sav"))
            {
                string to = Path.Combine(dst, Path.GetFileName(f));
                // Equal timestamps count as up to date. A slot file that is newer than the primary
                // is never overwritten.
                if (File.Exists(to) && File.GetLastWriteTimeUtc(to) >= File.GetLastWriteTimeUtc(f))
                    continue; // слот не старше основной → не трогаем
                if (File.Exists(to))
                    File.Copy(to, to + ".premigrate", true); // резервная копия сейва слота
                File.Copy(f, to, true);
                n++;
                log?.Invoke("saves: обновлён → " + to);
            }
            return n;
        }
        catch (Exception ex)
        {
            // Files copied before the exception stay copied, yet 0 is returned.
            log?.Invoke("saves: sync НЕ вышел: " + ex.Message);
            return 0;
        }
    }

    /// <summary>Patches слота — reparse-point (симлинк в Unix или junction в Windows)
    /// на Patches основной копии?</summary>
    public static bool SharesPatches(string primaryClientDir, string slotClientDir)
    {
        var info = new DirectoryInfo(Path.Combine(slotClientDir, PatchRel));
        // A missing Patches directory, or a plain directory that is not a link, means nothing is
        // shared.
        if (!info.Exists || !info.Attributes.HasFlag(FileAttributes.ReparsePoint)) return false;
        // returnFinalTarget follows chained links to the last target before comparing.
        string? target = info.ResolveLinkTarget(returnFinalTarget: true)?.FullName;
        return target != null && SamePath(target, Path.Combine(primaryClientDir, PatchRel));
    }

    /// <summary>
    /// Trailing separators are ignored. The comparison is case-insensitive on Windows only.
    /// </summary>
    static bool SamePath(string a, string b)
        => string.Equals(Path.GetFullPath(a).TrimEnd('/', '\\'), Path.GetFullPath(b).TrimEnd('/', '\\'),
                         OperatingSystem.IsWindows() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
}
