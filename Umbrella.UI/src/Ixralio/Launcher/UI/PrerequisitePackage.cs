/*
 * Describes the catalog of runtime installers and the result of checking one of them.
 */
namespace Ixralio.Launcher.UI;

/// <summary>One runtime installer of the embedded catalog, found beside the launcher.</summary>
public sealed class PrerequisitePackage
{
    /// <summary>
    /// Strings start empty and Args as an empty list, so no member is null until a setter assigns
    /// null.
    /// </summary>
    public string Id { get; set; } = "";
    public string RelativePath { get; set; } = "";
    public string Sha256 { get; set; } = "";
    public long SizeBytes { get; set; }
    public string Version { get; set; } = "";
    public string Signer { get; set; } = "";
    public List<string> Args { get; set; } = new();
}

public sealed record PrerequisiteStatus(PrerequisitePackage Package, bool Satisfied, string Detail);

public sealed class PrerequisiteCatalog
{
    public List<PrerequisitePackage> Packages { get; set; } = new();
}
