using System.Diagnostics;
using System.Text.Json;

namespace Ixralio.Launcher.Core;

/// <summary>
/// Реестр занятых слотов для нескольких одновременных входов. Файл
/// ApplicationData/Mir4Launcher/slots.json: {"2":12345} — слот 2 занят PID'ом 12345.
/// Занятость проверяется при каждом чтении (процесс существует и не завершён) —
/// мёртвый лаунчер не держит слот навсегда. Межпроцессной атомарности нет.
/// </summary>
public static class SlotState
{
    /// <summary>
    /// Gate serializes Register and Release within this process only. A direct LoadAlive call can
    /// still rewrite the file outside the lock.
    /// </summary>
    static readonly object Gate = new();

    static string FilePath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Mir4Launcher", "slots.json");

    /// <summary>Слоты с ЖИВЫМИ PID; мёртвый сразу вычищается на диск (без него карта
    /// копилась бы «призраками», решая ложное «слот занят»).</summary>
    public static Dictionary<int, int> LoadAlive()
    {
        try
        {
            if (!File.Exists(FilePath)) return new();
            // A JSON literal null gives an empty map. A corrupt or unreadable file falls to the
            // outer catch and returns an empty map.
            var map = JsonSerializer.Deserialize<Dictionary<int, int>>(File.ReadAllText(FilePath)) ?? new();
            var alive = new Dictionary<int, int>();
            foreach ((int slot, int pid) in map)
            {
                // GetProcessById throws for a PID that is not running. A PID reused by an
                // unrelated process still counts as alive.
                try { using var p = Process.GetProcessById(pid); if (!p.HasExited) alive[slot] = pid; }
                catch { /* процесса нет — слот свободен */ }
            }
            // The file is rewritten only when at least one dead entry was dropped.
            if (alive.Count != map.Count) Save(alive);
            return alive;
        }
        catch { return new(); }
    }

    public static void Register(int slot, int pid)
    {
        // An existing entry for the slot is replaced, whoever held it.
        lock (Gate) { var m = LoadAlive(); m[slot] = pid; Save(m); }
    }

    public static void Release(int slot)
    {
        lock (Gate)
        {
            var m = LoadAlive();
            if (m.Remove(slot)) Save(m);   // запись только на изменение
        }
    }

    static void Save(Dictionary<int, int> m)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath)!);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(m));
        }
        catch { /* реестр служебный, ошибка записи не критична */ }
    }
}
