using System.Runtime.InteropServices;

namespace Ixralio.Launcher.Core;

/// <summary>
/// Информация об ОС и архитектуре. На macOS версия ядра Darwin переводится
/// в маркетинговый номер: пользователь видит нормальный номер версии, а не сырое
/// ядро Darwin.
/// </summary>
public sealed record PlatformInfo(string Os, string Arch, string OsVersion)
{
    public static PlatformInfo Detect()
    {
        string os = OperatingSystem.IsWindows() ? "windows"
                  : OperatingSystem.IsMacOS()   ? "macos"
                  : "ios";
        string arch = RuntimeInformation.OSArchitecture == Architecture.Arm64 ? "arm64" : "x64";
        return new PlatformInfo(os, arch, DetectOsVersion(os));
    }

    private static string DetectOsVersion(string os)
    {
        var v = Environment.OSVersion.Version;
        // Version.Build is -1 when undefined, so it is clamped to 0. For example, 10.0 gives
        // "10.0.0".
        if (os != "macos") return $"{v.Major}.{v.Minor}.{Math.Max(v.Build, 0)}";
        return MacOsFromDarwin(v);
    }

    /// <summary>macOS marketing version из версии ядра Darwin (pure — тестируется).
    /// До Darwin 20 это 10.x (macOS 10.15 = Darwin 19); с macOS 11 Apple убрал десятку
    /// из маркетинга, но в версии ядра она осталась: Darwin 20 = 11.0, 24 = 15.x,
    /// 25 = 26.x (macOS Tahoe) — отсюда +1 к major выше Darwin 20.</summary>
    public static string MacOsFromDarwin(Version d) => d.Major switch
    {
        < 20 => $"10.{d.Major - 4}",   // 17 → 10.13
        < 25 => $"{d.Major - 9}.{d.Minor}",   // 20 → 11.0, 24 → 15.x
        _    => $"{d.Major + 1}.{d.Minor}",   // 25 → 26.x
    };

    public string Rid => $"{Os}-{Arch}";

    /// <summary>
    /// Order matters because PackageSelector takes the first key found. On non-iOS arm64 the exact
    /// key comes first, then the "arm64plain" fallback.
    /// </summary>
    public IReadOnlyList<string> Keys(string build)
        => Arch == "arm64" && Os != "ios"
            ? new[] { $"{build}-{Rid}", $"{build}-{Os}-arm64plain" }   // точный, потом «чистый» arm64
            : new[] { $"{build}-{Rid}" };

    /// <summary>
    /// Only build and OsVersion are URL-escaped. Os and Arch are inserted as they are.
    /// </summary>
    public string Query(string build)
        => $"build={Uri.EscapeDataString(build)}&os={Os}&arch={Arch}&osVersion={Uri.EscapeDataString(OsVersion)}";

    public override string ToString() => Os switch
    {
        "macos"   => $"macOS {OsVersion} ({Arch})",
        "windows" => $"Windows {OsVersion} ({Arch})",
        _         => $"iOS {OsVersion} ({Arch})",
    };
}
