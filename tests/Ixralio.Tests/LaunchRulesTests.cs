/*
 * Unit tests for the login gateway, GameCommand's argument list, the presence heartbeat, the slot
 * registry and log rotation. HTTP is faked with FakeHttp handlers that return a fixed status and
 * body. SlotState and Log write under the temp home that Home.Init sets up.
 */
using System.Net;
using Ixralio.Launcher.Core;
using Xunit;

namespace Ixralio.Tests;

/// <summary>The gateway, the game's argument list, presence, the slot registry and the log.</summary>
public class LaunchRulesTests
{
    /// <summary>
    /// Every request gets the same body and status. The plain-http URL is on localhost, which the
    /// constructor accepts, unlike the remote host below.
    /// </summary>
    private static GatewayAuthClient Gateway(HttpStatusCode status, string body = "") =>
        new(new HttpClient(new FakeHttp(_ => FakeHttp.Text(body, status))), "http://localhost/login");

    [Fact]
    public async Task TheGatewayMapsEachRefusalToItsMessage()
    {
        // Each refusal maps to its own exception type: 400 to UnauthorizedAccessException, 429 to
        // InvalidOperationException, a 200 body with only two dot-separated parts to
        // InvalidDataException, and 500 to HttpRequestException.
        var bad = await Assert.ThrowsAsync<UnauthorizedAccessException>(() => Gateway(HttpStatusCode.BadRequest).LoginAsync("u", "p"));
        var busy = await Assert.ThrowsAsync<InvalidOperationException>(() => Gateway(HttpStatusCode.TooManyRequests).LoginAsync("u", "p"));
        await Assert.ThrowsAsync<InvalidDataException>(() => Gateway(HttpStatusCode.OK, "a.b").LoginAsync("u", "p"));
        await Assert.ThrowsAsync<HttpRequestException>(() => Gateway(HttpStatusCode.InternalServerError).LoginAsync("u", "p"));

        Assert.Equal(LaunchStrings.InvalidUsernameOrPassword, bad.Message);
        Assert.Equal(LaunchStrings.TooManyLoginAttempts, busy.Message);
        // Surrounding whitespace is trimmed before a three-part token is returned.
        Assert.Equal("a.b.c", await Gateway(HttpStatusCode.OK, " a.b.c\n").LoginAsync("u", "p"));
    }

    [Fact]
    public void PlainHttpIsAcceptedOnlyOnThisMachine()
    {
        // A non-local http URL is refused as soon as the client is constructed.
        Assert.Throws<InvalidOperationException>(() => new GatewayAuthClient(new HttpClient(), "http://login.example.test/"));
        _ = new GatewayAuthClient(new HttpClient(), "https://login.example.test/");
    }

    [Fact]
    public void ARunnerTakesTheExeAsItsFirstArgumentAndALoaderReplacesBoth()
    {
        var settings = new GameSettings { Display = DisplayMode.Fullscreen, Graphics = GraphicsApi.OpenGL, Language = "xx" };

        // The runner "wine" becomes the FileName, the exe moves to the first argument, and the
        // working directory is the exe's folder.
        var runner = GameCommand.Build("/g/game.exe", "t", "i", 3, settings, "SM5", "wine");
        var loader = GameCommand.Build("/g/game.exe", "t", "i", 3, settings, "SM5", "wine", "/g/loader.exe");

        Assert.Equal(("wine", "/g/game.exe", "/g"), (runner.FileName, runner.ArgumentList[0], runner.WorkingDirectory));
        // The exe at index 0 shifts every flag one place. Fullscreen maps to fullscreen, OpenGL to
        // graphicsmode=low, and the unknown language "xx" falls back to en.
        Assert.Equal(new[] { "-fullscreenmode=fullscreen", "-graphicsmode=low", "-clocale=en" },
            new[] { runner.ArgumentList[2], runner.ArgumentList[8], runner.ArgumentList[9] });
        // With a loader, the loader becomes the FileName and -featurelevel is the first argument,
        // so neither the runner nor the exe path is passed.
        Assert.Equal(("/g/loader.exe", "-featurelevel=SM5"), (loader.FileName, loader.ArgumentList[0]));
    }

    [Fact]
    public async Task PresenceReturnsTheOnlineCountAndNullOnAnyFailure()
    {
        var handler = new FakeHttp(_ => FakeHttp.Text("""{"online":7,"total":9}"""));

        // The online count (7) is returned, not the total (9), and the key is sent in the
        // X-Api-Key header.
        Assert.Equal(7, await Presence.BeatAsync(new HttpClient(handler), "http://localhost/p", "key", "live", null, default));
        Assert.Equal("key", handler.Requests.Single().Headers.GetValues("X-Api-Key").Single());
        // A 502 reply and a thrown HttpRequestException both give null rather than an exception.
        Assert.Null(await Presence.BeatAsync(new HttpClient(new FakeHttp(_ => FakeHttp.Text("", HttpStatusCode.BadGateway))), "http://localhost/p", null, "live", null, default));
        Assert.Null(await Presence.BeatAsync(new HttpClient(new FakeHttp(_ => throw new HttpRequestException())), "http://localhost/p", null, "live", null, default));
        Assert.Matches("^[0-9a-f]{24}$", Presence.MachineId());
    }

    [Fact]
    public void SlotsOfLiveProcessesAreKeptAndDeadOnesDropped()
    {
        // The process exits at once, so after WaitForExit its id names a dead process.
        using var dead = System.Diagnostics.Process.Start("true")!;
        dead.WaitForExit();
        SlotState.Register(1, Environment.ProcessId);
        SlotState.Register(2, dead.Id);

        Assert.Equal(new Dictionary<int, int> { [1] = Environment.ProcessId }, SlotState.LoadAlive());
        SlotState.Release(1);
        Assert.Empty(SlotState.LoadAlive());
    }

    [Fact]
    public void TheLogRotatesPastFiveMegabytes()
    {
        Directory.CreateDirectory(Log.Dir);
        var path = Path.Combine(Log.Dir, "launcher.log");
        // 5 * 1024 * 1024 + 1 is 5,242,881 bytes, one byte past the limit, so Init should move the
        // file aside.
        File.WriteAllBytes(path, new byte[5 * 1024 * 1024 + 1]);

        Log.Init("test");
        Log.Info("hello");

        // The oversized log is moved whole to .1, and the new launcher.log holds only the new INFO
        // line.
        Assert.Equal(5 * 1024 * 1024 + 1, new FileInfo(path + ".1").Length);
        Assert.Contains("[INFO]", File.ReadAllText(path));
        Assert.Contains("hello", File.ReadAllText(path));
    }
}
