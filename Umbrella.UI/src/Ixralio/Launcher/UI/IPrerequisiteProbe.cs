using System;
using System.Runtime.Versioning;
using Microsoft.Win32;
 
namespace Ixralio.Launcher.UI;
 
/// <summary>
/// Fonte das probas de sistema usadas pelo diagnóstico de pré-requisitos.
/// </summary>
public interface IPrerequisiteProbe
{
    string SystemDirectory { get; }
    string SysWow64Directory { get; }
    /// <summary>
    /// Null means no release value was reported, so callers must handle its absence.
    /// </summary>
    int? DotNetFourRelease();
    Version? VcRuntimeVersion(bool x64);
    bool FileExists(string path);
}
