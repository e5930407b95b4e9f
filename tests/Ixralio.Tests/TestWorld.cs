/*
 * Shared fixtures for the launcher tests. Home points the per-user folders into a temp home at
 * module load. FakeHttp records requests and returns canned responses. GameServers writes a
 * launcher config and answers the version manifest, package zips, signed file manifest, login and
 * launch-token routes from its mutable properties. Respond is the single router behind both the
 * in-memory handler and the real HttpListener from Serve, so both paths see identical replies.
 */
using System.IO.Compression;
using System.Net;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Ixralio.Launcher.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixralio.Tests;

/// <summary>
/// Test isolation: the launcher's per-user folders (log, slots, settings, update cache) point
/// into a temp home for the whole run.
/// </summary>
internal static class Home
{
    /// <summary>
    /// A module initializer runs before any test code touches the launcher's folders.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Init()
    {
        var home = Directory.CreateTempSubdirectory("ixralio-home-").FullName;
        // The folders must exist: GetFolderPath answers "" for a missing one.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(home, "config")).FullName);
        // On Linux, .NET resolves the ApplicationData and LocalApplicationData folders from these
        // XDG variables.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(home, "data")).FullName);
    }

    /// <summary>
    /// Every call returns a new, uniquely named folder.
    /// </summary>
    public static string TempDir() => Directory.CreateTempSubdirectory("ixralio-test-").FullName;

    public static void WriteExecutable(string path, byte[] bytes)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllBytes(path, bytes);
        // The user read, write and execute bits let the shell-script loader be started as a
        // program.
        if (!OperatingSystem.IsWindows()) File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
    }

    /// <summary>Waits up to 10 s for a file that a started process writes, then reads it.</summary>
    public static string WaitForText(string path)
    {
        // Polls 100 times at 100 ms, up to 10 s. The extra sleep gives the writer time to finish.
        // If the file never appears, ReadAllText throws.
        for (int i = 0; i < 100 && !File.Exists(path); i++) Thread.Sleep(100);
        Thread.Sleep(100);
        return File.ReadAllText(path);
    }
}

/// <summary>An HttpMessageHandler that answers through a function and records the requests.</summary>
internal sealed class FakeHttp(Func<HttpRequestMessage, HttpResponseMessage> respond) : HttpMessageHandler
{
    public List<HttpRequestMessage> Requests { get; } = new();

    protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
    {
        // The request is recorded before the response is built, so the log includes requests that
        // were answered with errors.
        Requests.Add(request);
        return Task.FromResult(respond(request));
    }

    public static HttpResponseMessage Bytes(byte[] bytes, HttpStatusCode status = HttpStatusCode.OK) =>
        new(status) { Content = new ByteArrayContent(bytes) };

    public static HttpResponseMessage Text(string text, HttpStatusCode status = HttpStatusCode.OK) =>
        new(status) { Content = new StringContent(text) };

    /// <summary>Serves bytes, honouring an open-ended Range with 206.</summary>
    public static HttpResponseMessage Ranged(HttpRequestMessage request, byte[] bytes)
    {
        // Only the first range's start is honoured. For example, "bytes=2-" on "synced" returns
        // "nced" with 206, and no header or no start returns the full body with 200.
        var from = request.Headers.Range?.Ranges.First().From;
        if (from is null) return Bytes(bytes);
        return Bytes(bytes[(int)from.Value..], HttpStatusCode.PartialContent);
    }
}

/// <summary>
/// The game's servers as LaunchFlow sees them: a version manifest with base and patch zips, a
/// signed file manifest, a login gateway and a launch token endpoint.
/// </summary>
internal sealed class GameServers
{
    /// <summary>
    /// Until Serve runs, Origin only appears inside URLs that FakeHttp answers in memory.
    /// </summary>
    public string Origin { get; private set; } = "http://localhost:9";
    /// <summary>
    /// A new P-256 key per instance: its public half goes into the config as PEM, and its private
    /// half signs the file manifest.
    /// </summary>
    public ECDsa ManifestKey { get; } = ECDsa.Create(ECCurve.NamedCurves.nistP256);
    public int Revision { get; set; } = 1;
    public Dictionary<string, string> BaseFiles { get; } = new() { ["Zero_Client.exe"] = "game", ["data/a.txt"] = "one" };
    public Dictionary<string, string> PatchFiles { get; } = new() { ["data/a.txt"] = "two" };
    /// <summary>
    /// The synced content differs from the base content, so a sync right after install always has
    /// one file to download.
    /// </summary>
    public Dictionary<string, string> SyncedFiles { get; } = new() { ["data/a.txt"] = "synced" };
    public string? TamperedSignature { get; set; }
    public FakeHttp Handler { get; }

    public GameServers() => Handler = new FakeHttp(Respond);

    public LauncherConfig Config(string clientDir) => LauncherConfig.Load(ConfigFile(clientDir), out _);

    public string ConfigFile(string clientDir, string loader = "/opt/loader.exe")
    {
        var path = Path.Combine(Home.TempDir(), "launcher.json");
        // The JSON reads Origin at call time, so a config written before Serve points at the
        // in-memory origin.
        File.WriteAllText(path, JsonSerializer.Serialize(new
        {
            serverInfoUrl = Origin + "/",
            endpoints = new
            {
                versionManifest = Origin + "/version",
                fileManifest = Origin + "/files/manifest.json",
                manifestPublicKey = ManifestKey.ExportSubjectPublicKeyInfoPem(),
                loginUrl = Origin + "/login",
                launchTokenUrl = Origin + "/launch-token",
                username = "player",
                password = "secret",
            },
            game = new { clientDir, executable = "Zero_Client.exe", featureLevel = "ES31", loader },
        }));
        return path;
    }

    /// <summary>
    /// Serves the same routes over real HTTP on 127.0.0.1 and a free port, for the program's own
    /// HttpClient; Origin then names that server.
    /// </summary>
    public IDisposable Serve()
    {
        // Port 0 makes the OS pick a free port. The probe is stopped so HttpListener can bind that
        // same port.
        var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Origin = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
        probe.Stop();
        var listener = new HttpListener { Prefixes = { Origin + "/" } };
        listener.Start();
        _ = Task.Run(async () =>
        {
            // Disposing the returned listener stops it, which ends this loop.
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                // The context is rebuilt as an HttpRequestMessage so Respond sees the same shape
                // as in memory. Headers refused as request headers, such as Content-Type, go to
                // the content headers.
                var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), Origin + context.Request.RawUrl)
                { Content = new StreamContent(context.Request.InputStream) };
                foreach (var name in context.Request.Headers.AllKeys)
                    if (!request.Headers.TryAddWithoutValidation(name!, context.Request.Headers[name]))
                        request.Content.Headers.TryAddWithoutValidation(name!, context.Request.Headers[name]);
                using var response = Respond(request);
                // Only the status code and the body are copied to the real response.
                context.Response.StatusCode = (int)response.StatusCode;
                await response.Content.CopyToAsync(context.Response.OutputStream);
                context.Response.Close();
            }
        });
        return listener;
    }

    private HttpResponseMessage Respond(HttpRequestMessage request)
    {
        var path = request.RequestUri!.AbsolutePath;
        // The manifest is rebuilt on every request from SyncedFiles, with uppercase hex SHA-256 of
        // each UTF-8 value. The signature route signs bytes serialized from the same state.
        var manifest = JsonSerializer.SerializeToUtf8Bytes(new FileManifest
        {
            BaseUrl = Origin + "/files/content",
            Files = SyncedFiles.Select(f => new ManifestFile
            {
                Path = f.Key, Size = f.Value.Length, Sha256 = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(f.Value))),
            }).ToList(),
        });
        switch (path)
        {
            case "/version":
                var remote = new RemoteManifest { BuildRevision = Revision };
                // Base and patch are registered under every key PlatformInfo.Detect() reports for
                // "live", so the lookup matches whatever platform runs the test.
                foreach (var key in PlatformInfo.Detect().Keys("live"))
                {
                    remote.BaseInstalls[key] = Package("base", BaseFiles);
                    remote.Patches[key] = Package("patch", PatchFiles);
                }
                return new HttpResponseMessage(HttpStatusCode.OK) { Content = JsonContent.Create(remote) };
            case "/pkg/base": return FakeHttp.Bytes(Zip(BaseFiles));
            case "/pkg/patch": return FakeHttp.Bytes(Zip(PatchFiles));
            case "/files/manifest.json": return FakeHttp.Bytes(manifest);
            case "/files/manifest.json.sig":
                return FakeHttp.Text(TamperedSignature ?? Convert.ToBase64String(
                    ManifestKey.SignData(manifest, HashAlgorithmName.SHA256, DSASignatureFormat.Rfc3279DerSequence)));
            case "/login":
                // Respond is synchronous, so the JSON body is read by blocking on Result.
                var body = request.Content!.ReadFromJsonAsync<JsonElement>().Result;
                return body.GetProperty("password").GetString() == "secret"
                    ? FakeHttp.Text("head.body.sig") : FakeHttp.Text("", HttpStatusCode.Unauthorized);
            case "/launch-token":
                // Only the token that /login returns for the right password unlocks the launch
                // token.
                return request.Headers.Authorization?.Parameter == "head.body.sig"
                    ? FakeHttp.Text("""{"LauncherToken":"LT-1","LaunchGameInstanceID":"inst-9"}""")
                    : FakeHttp.Text("", HttpStatusCode.Unauthorized);
        }
        // The rest of the path is the file key, for example /files/content/data/a.txt gives
        // data/a.txt. An unknown key throws from the dictionary.
        if (path.StartsWith("/files/content/"))
            return FakeHttp.Ranged(request, Encoding.UTF8.GetBytes(SyncedFiles[path["/files/content/".Length..]]));
        return FakeHttp.Text("", HttpStatusCode.NotFound);
    }

    private PackageInfo Package(string name, Dictionary<string, string> files)
    {
        var zip = Zip(files);
        // Hash and size come from a Zip of the same files that /pkg/name serves.
        return new PackageInfo { Url = $"{Origin}/pkg/{name}", Sha256 = Convert.ToHexString(SHA256.HashData(zip)), SizeBytes = zip.Length };
    }

    public static byte[] Zip(IReadOnlyDictionary<string, string> files)
    {
        var stream = new MemoryStream();
        // leaveOpen keeps the stream usable after the archive is disposed, and disposal is what
        // writes the zip's central directory before ToArray.
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, leaveOpen: true))
            foreach (var (name, text) in files)
                using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                    writer.Write(text);
        return stream.ToArray();
    }
}
