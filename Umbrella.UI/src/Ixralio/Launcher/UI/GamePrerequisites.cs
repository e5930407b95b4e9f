/*
 * Checks and installs the Windows runtime prerequisites the game needs. GamePrerequisites parses
 * and validates a prerequisite catalog embedded in the assembly. It checks each package through an
 * IPrerequisiteProbe, which reports registry versions and whether runtime files exist. It opens an
 * installer only after its size, SHA-256 and signer name all match the catalog. It also builds the
 * installer command line and tracks a marker file that records a pending restart.
 * WindowsPrerequisiteProbe answers the probe questions from the local registry and system folders.
 */
using System.Diagnostics;
using System.IO;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;

namespace Ixralio.Launcher.UI;

public static class GamePrerequisites
{
    public const string CatalogResourceName = "Ixralio.Launcher.UI.prerequisites.json";
    public const int MinDotNetFourRelease = 378389;
    private static readonly string[] KnownIds = { "dotnet4.5", "vc2022.x64", "vc2022.x86", "directx9" };
    private static readonly string[] VcFiles =
    {
        "vcruntime140.dll", "msvcp140.dll", "vcruntime140_1.dll",
    };
    private static readonly string[] VcFilesX86 = { "vcruntime140.dll", "msvcp140.dll" };
    private static readonly string[] DirectXFiles =
    {
        "d3d9.dll", "d3dx9_43.dll", "d3dcompiler_43.dll", "xapofx1_5.dll", "XAudio2_7.dll",
    };
    public const string RestartMarker = "prerequisites.restart-required";

    public static IReadOnlyList<PrerequisitePackage> LoadEmbedded(System.Reflection.Assembly assembly)
    {
        using var stream = assembly.GetManifestResourceStream(CatalogResourceName)
            ?? throw new InvalidDataException("Embedded prerequisite catalog is missing.");
        using var reader = new StreamReader(stream);
        var packages = Parse(reader.ReadToEnd());
        // The catalog must hold exactly the four known ids; an extra id or a missing one is
        // rejected, even when every entry is valid.
        if (!packages.Select(package => package.Id).ToHashSet(StringComparer.Ordinal).SetEquals(KnownIds))
        {
            throw new InvalidDataException("Embedded prerequisite catalog package set is invalid.");
        }
        return packages;
    }

    public static IReadOnlyList<PrerequisitePackage> Parse(string json)
    {
        var catalog = JsonSerializer.Deserialize<PrerequisiteCatalog>(json, new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
        }) ?? throw new InvalidDataException("Prerequisite catalog is empty.");
        // This set is shared across all Validate calls so that a repeated id fails the second time
        // ids.Add is called.
        var ids = new HashSet<string>(StringComparer.Ordinal);
        if (catalog.Packages.Count == 0)
        {
            throw new InvalidDataException("Prerequisite catalog is empty.");
        }
        foreach (var package in catalog.Packages)
        {
            Validate(package, ids);
        }
        return catalog.Packages;
    }

    private static void Validate(PrerequisitePackage package, HashSet<string> ids)
    {
        var knownId = KnownIds.Contains(package.Id);
        var hash = package.Sha256.Length == 64 && package.Sha256.All(Uri.IsHexDigit);
        // A relative path must be non-empty and must use only forward slashes. Every segment must
        // be a real name, so "vc/setup.exe" passes, while "vc//setup.exe", "./setup.exe",
        // "../setup.exe" and "C:setup.exe" all fail.
        var relativePath = package.RelativePath.Length > 0
            && !Path.IsPathRooted(package.RelativePath)
            && !package.RelativePath.Contains(':')
            && !package.RelativePath.Contains('\\')
            && package.RelativePath.Split('/').All(part => part.Length > 0 && part != "." && part != "..");
        var versionValid = Version.TryParse(package.Version, out _);
        // Every rule is checked before the single throw, so the error names the entry's id but not
        // which rule it broke.
        if (!knownId || !ids.Add(package.Id) || !hash || !relativePath || package.SizeBytes <= 0
            || !versionValid || package.Signer.Length == 0)
        {
            throw new InvalidDataException($"Prerequisite catalog entry is invalid: {package.Id}");
        }
    }

    public static IReadOnlyList<PrerequisiteStatus> Check(
        IEnumerable<PrerequisitePackage> packages, IPrerequisiteProbe probe)
        => packages.Select(package => Check(package, probe)).ToList();

    private static PrerequisiteStatus Check(PrerequisitePackage package, IPrerequisiteProbe probe)
        => package.Id switch
        {
            "dotnet4.5" => DotNetStatus(package, probe.DotNetFourRelease()),
            "vc2022.x64" => VcStatus(package, probe.VcRuntimeVersion(true),
                probe.SystemDirectory, VcFiles, probe),
            "vc2022.x86" => VcStatus(package, probe.VcRuntimeVersion(false),
                probe.SysWow64Directory, VcFilesX86, probe),
            "directx9" => DirectXStatus(package, probe, probe.SystemDirectory, DirectXFiles, "DirectX 9.0c"),
            _ => throw new InvalidOperationException($"Unknown prerequisite: {package.Id}"),
        };

    /// <summary>
    /// A missing release value (null) fails the pattern exactly like a release below the minimum,
    /// and both are reported as .NET Framework 4.5 missing.
    /// </summary>
    private static PrerequisiteStatus DotNetStatus(PrerequisitePackage package, int? release)
        => release is >= MinDotNetFourRelease
            ? new PrerequisiteStatus(package, true, $".NET Framework release {release}")
            : new PrerequisiteStatus(package, false, ".NET Framework 4.5 is missing");

    private static PrerequisiteStatus VcStatus(
        PrerequisitePackage package, Version? installed, string directory, string[] files, IPrerequisiteProbe probe)
    {
        // A registry version at or above the catalog version is not sufficient on its own; the
        // runtime DLLs must also exist in the matching system folder.
        if (installed is null || installed.CompareTo(Version.Parse(package.Version)) < 0)
        {
            return new PrerequisiteStatus(package, false, $"{package.Id} is below {package.Version}");
        }
        return DirectXStatus(package, probe, directory, files, "Visual C++ runtime");
    }

    private static PrerequisiteStatus DirectXStatus(
        PrerequisitePackage package, IPrerequisiteProbe probe, string directory,
        string[] files, string detail)
    {
        // The status message lists every missing file, not only the first, for example "DirectX
        // 9.0c is missing d3dx9_43.dll, XAudio2_7.dll".
        var missing = files.Where(file => !probe.FileExists(Path.Combine(directory, file))).ToArray();
        return missing.Length == 0
            ? new PrerequisiteStatus(package, true, $"{detail} with required runtime files")
            : new PrerequisiteStatus(package, false,
                $"{detail} is missing {string.Join(", ", missing)}");
    }

    public static async Task<FileStream> OpenVerifiedAsync(
        string path, PrerequisitePackage p, Func<string, string?> signerOf)
    {
        // Opening with FileShare.Read lets other readers in but blocks writers while the stream
        // stays open. On success the caller owns the returned stream, and hashing has left its
        // position at the end.
        var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        try
        {
            if (file.Length != p.SizeBytes)
            {
                throw new InvalidDataException(p.Id + " size changed during verification.");
            }
            var hash = await SHA256.HashDataAsync(file);
            // Convert.ToHexString produces uppercase hex, so the catalog hash can be written in
            // either case.
            if (!Convert.ToHexString(hash).Equals(p.Sha256, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException(p.Id + " hash mismatch.");
            }
            if (!SignerMatches(signerOf(path), p.Signer))
            {
                throw new InvalidDataException(p.Id + " signer mismatch.");
            }
            return file;
        }
        catch (Exception)
        {
            await file.DisposeAsync();
            throw;
        }
    }

    public static bool SignerMatches(string? subject, string expected)
    {
        if (subject == null)
        {
            return false;
        }
        try
        {
            // The subject is decoded one attribute per line and searched for a CN attribute.
            // Comparison keeps only letters and digits in lowercase, so "CN=Some Signer, Ltd."
            // matches an expected value of "some signer ltd". A subject that cannot be parsed
            // counts as no match.
            return new X500DistinguishedName(subject)
                .Decode(X500DistinguishedNameFlags.UseNewLines)
                .Split('\n', StringSplitOptions.None)
                .Select(line => line.Trim().Split('=', 2, StringSplitOptions.None))
                .Any(parts => parts.Length == 2
                    && parts[0] is "CN" or "CN OID.2.5.4.3"
                    && Normalize(parts[1]) == Normalize(expected));
        }
        catch (CryptographicException)
        {
            return false;
        }
    }

    private static string Normalize(string value)
        => new string(value.Where(char.IsLetterOrDigit).ToArray()).ToLowerInvariant();

    public static ProcessStartInfo InstallStartInfo(PrerequisitePackage p, string baseDirectory, bool elevate, bool repair = false)
    {
        var path = Path.Combine(baseDirectory, p.RelativePath);
        // Elevation needs the shell to run the installer with the runas verb; without elevation
        // the file is started directly.
        var info = !elevate
            ? new ProcessStartInfo(path) { UseShellExecute = false }
            : new ProcessStartInfo(path) { UseShellExecute = true, Verb = "runas" };
        foreach (var arg in p.Args)
        {
            // In repair mode "/install" is swapped for "/repair", so arguments ["/install",
            // "/quiet"] become ["/repair", "/quiet"]. If there is no "/install", "/repair" is
            // appended at the end.
            info.ArgumentList.Add(repair && arg == "/install" ? "/repair" : arg);
        }
        if (repair && !p.Args.Contains("/install")) info.ArgumentList.Add("/repair");
        return info;
    }

    /// <summary>
    /// Exit codes 0 and 3010 count as success; any other code is a failure.
    /// </summary>
    public static bool IsSuccessExit(int code) => code is 0 or 3010;

    public static bool IsRestartPending(string directory)
    {
        var marker = Path.Combine(directory, RestartMarker);
        if (!File.Exists(marker)) return false;
        // The boot time is estimated by subtracting the system uptime from the current UTC time. A
        // marker written after that time, allowing 2 seconds of slack, means no restart has
        // happened since it was written. An older marker predates the current boot, so it is
        // deleted.
        var bootedAt = DateTime.UtcNow.AddMilliseconds(-Environment.TickCount64);
        if (File.GetLastWriteTimeUtc(marker) >= bootedAt.AddSeconds(-2)) return true;
        File.Delete(marker);
        return false;
    }

    [SupportedOSPlatform("windows")]
    public static string? WindowsSigner(string path)
    {
        // A file with no readable Authenticode signature gives null, and SignerMatches treats null
        // as a mismatch.
        try { return X509Certificate.CreateFromSignedFile(path).Subject; }
        catch (CryptographicException) { return null; }
    }
}

[SupportedOSPlatform("windows")]
public sealed class WindowsPrerequisiteProbe : IPrerequisiteProbe
{
    private const string DotNetFourKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";

    private static readonly Microsoft.Win32.RegistryView[] Views =
    {
        Microsoft.Win32.RegistryView.Registry64, Microsoft.Win32.RegistryView.Registry32,
    };

    public string SystemDirectory => Environment.GetFolderPath(Environment.SpecialFolder.System);
    public string SysWow64Directory
        => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "SysWOW64");

    /// <summary>
    /// Both registry views are read, and the highest DWORD release wins; Max skips nulls and
    /// returns null only when neither view has the value.
    /// </summary>
    public int? DotNetFourRelease()
        => Views.Select(view => Read(view, DotNetFourKey, "Release") as int?)
            .Max();

    public Version? VcRuntimeVersion(bool x64)
        => Views.Select(view => Read(view,
            x64 ? @"Microsoft\VisualStudio\14.0\VC\Runtimes\x64"
                : @"Microsoft\VisualStudio\14.0\VC\Runtimes\x86"))
            .OfType<Version>()
            .OrderByDescending(version => version)
            .FirstOrDefault();

    /// <summary>
    /// A runtime counts only when its Installed value is the DWORD 1. The Version string may start
    /// with v or V, so "v14.38.33135.00" parses to 14.38.33135.0.
    /// </summary>
    private static Version? Read(Microsoft.Win32.RegistryView view, string key)
    {
        var path = @"SOFTWARE\" + key;
        if (Read(view, path, "Installed") as int? != 1) return null;
        return Version.TryParse((Read(view, path, "Version") as string)?.TrimStart('v', 'V'), out var version)
            ? version : null;
    }

    /// <summary>
    /// The hive is opened and disposed on every call, so each value read is a separate registry
    /// lookup. A missing key gives null rather than an exception.
    /// </summary>
    private static object? Read(Microsoft.Win32.RegistryView view, string key, string name)
    {
        using var hive = Microsoft.Win32.RegistryKey.OpenBaseKey(
            Microsoft.Win32.RegistryHive.LocalMachine, view);
        using var subKey = hive.OpenSubKey(key);
        return subKey?.GetValue(name);
    }

    public bool FileExists(string path) => File.Exists(path);
}
