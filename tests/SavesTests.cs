/*
 * Checks what lasts from one engine start to the next: values set in one TestEngine.Boot are read
 * back by the following one, an old common save is migrated and rewritten with the current
 * version, and an encrypted world config cached in the data folder replaces the built-in one only
 * when its ConfigVersion is newer.
 */
using System.IO;
using Kernel.ServiceLocator;
using Newtonsoft.Json.Linq;
using Services.Data;
using Types;
using Utilities;
using Xunit;

public class SavesTests
{
    [Fact]
    public void SavesAreWrittenAndReadBackOnTheNextStart()
    {
        TestEngine.FreshDataFolder();
        TestEngine.Boot();
        Locator.Resolve<ICommonDataProvider>().GoldAccrual(120, GoldAccrualType.Purchase);
        Locator.Resolve<ISettingsDataProvider>().IsMusicEnabled = false;

        // Booting again reads the saves back from the data folder.
        TestEngine.Boot();

        Assert.Equal(120, Locator.Resolve<ICommonDataProvider>().Gold);
        Assert.False(Locator.Resolve<ISettingsDataProvider>().IsMusicEnabled);
        // Loading the music setting off also mutes the audio playlists.
        Assert.True(DarkTonic.MasterAudio.MasterAudio.PlaylistsMuted);
    }

    [Fact]
    public void AnOldSaveIsMigratedAndWrittenWithTheCurrentVersion()
    {
        TestEngine.FreshDataFolder();
        TestEngine.Boot();
        var saves = Locator.Resolve<IPlayerSaves>();
        var common = Path.Combine(saves.SavesFolderPath, "common.json");
        // A version 1 common save, overwriting the one the boot wrote.
        File.WriteAllText(common, "{\"Version\":1,\"Gold\":70,\"Lives\":2}");

        saves.LoadCommon();

        Assert.Equal(Consts.App.SavesVersion, saves.Data.Common.Version);
        // The migrated save is written back to the file as well as held in memory.
        Assert.Equal(Consts.App.SavesVersion, (int)JObject.Parse(File.ReadAllText(common))["Version"]);
    }

    [Fact]
    public void ANewerCachedWorldConfigWinsOverTheBuildAndAnOlderOneDoesNot()
    {
        var folder = TestEngine.FreshDataFolder();
        var world = JObject.Parse(File.ReadAllText(Path.Combine(UnityEngine.Resources.Root, "Data/World.json")));
        var buildVersion = (int)world["ConfigVersion"];
        var buildSegments = ((JArray)world["City"]["Paris"]["Segments"]).Count;
        ((JArray)world["City"]["Paris"]["Segments"]).Add(world["City"]["Paris"]["Segments"][0]);
        Directory.CreateDirectory(Path.Combine(folder, "Configs"));
        var cached = Path.Combine(folder, "Configs/World.cfg");

        world["ConfigVersion"] = buildVersion + 1;
        // The cached config is written encrypted, and the next boot reads it from there.
        File.WriteAllBytes(cached, CryptoUtility.Encrypt(world.ToString(), "CONFIG_ENCRYPTION_KEY_PLACEHOLDER"));
        TestEngine.Boot();
        Assert.Equal(buildVersion + 1, Locator.Resolve<IDataService>().ConfigVersion);
        Assert.Equal(buildSegments + 1, Locator.Resolve<IDataService>().Segments.Count);

        world["ConfigVersion"] = buildVersion - 1;
        File.WriteAllBytes(cached, CryptoUtility.Encrypt(world.ToString(), "CONFIG_ENCRYPTION_KEY_PLACEHOLDER"));
        TestEngine.Boot();
        // An older cached version is passed over, so the build's segment count comes back.
        Assert.Equal(buildSegments, Locator.Resolve<IDataService>().Segments.Count);
    }
}
