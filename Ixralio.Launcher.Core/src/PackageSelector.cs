namespace Ixralio.Launcher.Core;

/// <summary>
/// Выбор пакета из build manifest по списку ключей с проверкой минимальной версии ОС.
/// </summary>
public static class PackageSelector
{
    /// <summary>Первый ключ из keys, который есть в pkgs и проходит фильтр по minOsVersion.</summary>
    public static (string Key, PackageInfo Info)? TryPick(Dictionary<string, PackageInfo> pkgs,
                                                          IReadOnlyList<string> keys, string osVersion)
    {
        // Keys are tried in caller order. The first key present in pkgs that fits the device wins,
        // so a later key is reached only when no earlier one does.
        string? tooNew = null;
        foreach (string k in keys)
            if (pkgs.TryGetValue(k, out var p))
            {
                // A matched package whose minimum OS version is above the device's falls through to
                // the next key; when no later key fits, the first such package's error is thrown. An
                // unparsable or blank version on either side skips the check.
                if (!string.IsNullOrWhiteSpace(p.MinOsVersion) && Version.TryParse(p.MinOsVersion, out var min)
                    && Version.TryParse(Norm(osVersion), out var cur) && cur < min)
                {
                    tooNew ??= $"Данные для {k} требуют iOS {p.MinOsVersion}+ — устройство на {osVersion}.";
                    continue;
                }
                return (k, p);
            }
        return tooNew is null ? null : throw new InvalidOperationException(tooNew);
    }

    /// <summary>Как TryPick, но обязательный пакет: без него — понятная ошибка.</summary>
    public static (string Key, PackageInfo Info) Pick(Dictionary<string, PackageInfo> pkgs,
                                                      IReadOnlyList<string> keys, string osVersion, string what)
        => TryPick(pkgs, keys, osVersion) ?? throw new InvalidOperationException(
               $"Для {what} {string.Join(" или ", keys)} в build manifest нет: {string.Join(", ", pkgs.Keys)}");

    /// <summary>
    /// Version.TryParse needs at least major.minor, so "17" becomes "17.0.0". "17.1" stays as it
    /// is.
    /// </summary>
    private static string Norm(string v) => v.Count(c => c == '.') == 0 ? v + ".0.0" : v;
}
