/*
 * Describes the list of game files and checks it before use. ParseSigned verifies the signature
 * over the raw JSON bytes first, then deserializes them and runs Validate, so the path and hash
 * rules only ever see signed content. UrlFor then builds each file's download address from
 * BaseUrl.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Ixralio.Launcher.Core;

public sealed class ManifestFile
{
    [JsonPropertyName("path")] public string Path { get; set; } = "";   // forward slashes, relative to game root
    [JsonPropertyName("size")] public long Size { get; set; }
    [JsonPropertyName("sha256")] public string Sha256 { get; set; } = ""; // hex digest
}

public sealed class FileManifest
{
    [JsonPropertyName("revision")] public int Revision { get; set; }
    [JsonPropertyName("baseUrl")] public string BaseUrl { get; set; } = ""; // files served from {baseUrl}/{urlEncoded path}
    [JsonPropertyName("files")] public List<ManifestFile> Files { get; set; } = new();

    public static FileManifest ParseSigned(byte[] json, string signatureBase64, string publicKeyPem)
    {
        using var ecdsa = ECDsa.Create();
        ecdsa.ImportFromPem(publicKeyPem);
        var sig = Convert.FromBase64String(signatureBase64.Trim());
        // The signature covers the exact bytes received, so it is checked before parsing. A
        // DER-encoded signature is expected.
        if (!ecdsa.VerifyData(json, sig, HashAlgorithmName.SHA256, DSASignatureFormat.Rfc3279DerSequence))
            throw new InvalidDataException("Manifest signature check failed — refusing to trust it.");
        var m = JsonSerializer.Deserialize<FileManifest>(json) ?? throw new InvalidDataException("Manifest is empty.");
        m.Validate();
        return m;
    }

    /// <summary>Reject paths that could escape the game root or smuggle special filenames through the verify/repair pass.</summary>
    public void Validate()
    {
        // Comparison ignores case, so "Data/A.bin" and "data/a.bin" count as duplicates.
        var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var f in Files)
        {
            // Backslashes are turned into forward slashes first, so "a\..\b" is rejected like
            // "a/../b".
            string p = f.Path.Replace('\\', '/');
            // An empty segment rejects "a//b" and a trailing slash. The ':' check rejects
            // drive-qualified names such as "C:x".
            if (p.Length == 0 || p.StartsWith('/') || p.Contains(':') || p.Split('/').Any(s => s is ".." or "." or ""))
                throw new InvalidDataException("Manifest contains an unsafe path: " + f.Path);
            if (!seen.Add(p)) throw new InvalidDataException("Manifest contains duplicate path: " + f.Path);
            // Sixty-four hex characters are exactly one 32-byte SHA-256 digest.
            if (f.Size < 0 || f.Sha256.Length != 64 || !f.Sha256.All(Uri.IsHexDigit))
                throw new InvalidDataException("Manifest entry malformed: " + f.Path);
        }
    }

    /// <summary>Escapes each path segment separately so the '/' separators are kept.</summary>
    public string UrlFor(ManifestFile f) => BaseUrl.TrimEnd('/') + '/' + string.Join('/',
        f.Path.Replace('\\', '/').Split('/').Select(Uri.EscapeDataString));
}
