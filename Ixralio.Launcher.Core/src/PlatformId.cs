using System.Runtime.InteropServices;

namespace Ixralio.Launcher.Core;

/// <summary>
/// Вычисление build-os-arch ключа прямо из RuntimeInformation — без обращения
/// к лаунчеру. Та же схема, что у PlatformInfo.Keys.
/// </summary>
public static class PlatformId
{
    /// <summary>
    /// Same mapping as PlatformInfo.Detect. Any OS that is neither Windows nor macOS yields "ios".
    /// </summary>
    public static string Current(string build)
    {
        string os = OperatingSystem.IsWindows() ? "windows"
                  : OperatingSystem.IsMacOS()   ? "macos"
                  : "ios";
        // Every architecture except Arm64, including x86, maps to "x64".
        string arch = RuntimeInformation.OSArchitecture == Architecture.Arm64 ? "arm64" : "x64";
        return $"{build}-{os}-{arch}";
    }
}
