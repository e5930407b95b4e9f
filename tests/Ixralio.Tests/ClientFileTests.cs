using Ixralio.Launcher.Core;
using Xunit;

namespace Ixralio.Tests;

/// <summary>Client.ini, crash routing and slot saves: the client-folder rewrites.</summary>
public class ClientFileTests
{
    [Fact]
    public void TheServerInfoUrlIsWrittenOnceWithOneBackup()
    {
        var client = Home.TempDir();
        var ini = Path.Combine(client, "Client.ini");
        File.WriteAllText(ini, "[Client]\r\nServerInfo.Url=old\r\nRevision=3\r\n");

        Assert.True(ClientIni.SetServerInfoUrl(client, "patch.test"));
        File.WriteAllText(ini + ".back", "first backup");
        Assert.False(ClientIni.SetServerInfoUrl(client, "patch.test"));
        Assert.True(ClientIni.SetServerInfoUrl(client, "other.test"));

        Assert.Equal("[Client]\r\nServerInfo.Url=https://other.test/globalpatch/v2/serverfile/\r\nRevision=3\r\n", File.ReadAllText(ini));
        Assert.Equal("first backup", File.ReadAllText(ini + ".back"));
        Assert.False(ClientIni.SetServerInfoUrl(Home.TempDir(), "patch.test"));
    }

    [Fact]
    public void TheRevisionPrefersTheNestedIniAndKeepsItsLineEndings()
    {
        var client = Home.TempDir();
        Assert.Equal(-1, ClientIni.ReadRevision(client));
        Directory.CreateDirectory(Path.Combine(client, "select"));
        File.WriteAllText(Path.Combine(client, "Client.ini"), "Revision=1\n");
        File.WriteAllText(Path.Combine(client, "select", "Client.ini"), "[A]\r\nx=$1\r\n");

        ClientIni.WriteRevision(client, 7);

        Assert.Equal("[A]\r\nx=$1\r\nRevision=7\r\n", File.ReadAllText(Path.Combine(client, "select", "Client.ini")));
        Assert.Equal(7, ClientIni.ReadRevision(client));
    }

    [Fact]
    public void CrashRoutingRewritesOnlyItsSectionAndIsIdempotent()
    {
        const string text = "[Other]\nDataRouterUrl=keep\n[CrashReportClient]\nDataRouterUrl=old\n[Tail]\nx=1\n";

        var once = CrashRouting.Rewrite(text, "u");

        Assert.Equal("[Other]\nDataRouterUrl=keep\n[CrashReportClient]\nDataRouterUrl=u\nCrashVideoDownloadUrl=u\n[Tail]\nx=1\n", once);
        Assert.Equal(once, CrashRouting.Rewrite(once, "u"));
        Assert.Equal(0, CrashRouting.Apply(Home.TempDir(), " "));
    }

    [Fact]
    public void CrashRoutingCreatesBothConfigFilesThenLeavesThem()
    {
        var client = Home.TempDir();

        Assert.Equal(2, CrashRouting.Apply(client, "https://crash.test"));
        Assert.Equal(0, CrashRouting.Apply(client, "https://crash.test"));
        Assert.Contains("DataRouterUrl=https://crash.test", File.ReadAllText(Path.Combine(client, CrashRouting.RelativeFiles[0])));
    }

    [Fact]
    public void SavesSyncIntoASlotWhosePatchesLinkToThePrimary()
    {
        var root = Home.TempDir();
        string primary = Path.Combine(root, "primary"), slot = Path.Combine(root, "slot"), copy = Path.Combine(root, "copy");
        var saves = Path.Combine(primary, "MirMobile", "SaveData", "Saved", "SaveGames");
        Directory.CreateDirectory(saves);
        Directory.CreateDirectory(Path.Combine(primary, "MirMobile", "Patches"));
        File.WriteAllText(Path.Combine(saves, "a.sav"), "new");
        Directory.CreateDirectory(Path.Combine(slot, "MirMobile"));
        Directory.CreateSymbolicLink(Path.Combine(slot, "MirMobile", "Patches"), Path.Combine(primary, "MirMobile", "Patches"));
        var slotSave = Path.Combine(slot, "MirMobile", "SaveData", "Saved", "SaveGames", "a.sav");
        Directory.CreateDirectory(Path.GetDirectoryName(slotSave)!);
        File.WriteAllText(slotSave, "old");
        File.SetLastWriteTimeUtc(slotSave, DateTime.UtcNow.AddHours(-1));
        Directory.CreateDirectory(Path.Combine(copy, "MirMobile", "Patches"));

        Assert.Equal(1, SlotPatchSave.Sync(primary, slot));
        Assert.Equal(("new", "old"), (File.ReadAllText(slotSave), File.ReadAllText(slotSave + ".premigrate")));
        Assert.Equal(0, SlotPatchSave.Sync(primary, slot));
        Assert.Equal(0, SlotPatchSave.Sync(primary, copy));
        Assert.Equal(0, SlotPatchSave.Sync(primary, primary));
    }
}
