/*
 * Checks what the program does at start-up. Each test points the engine at a fresh data folder and
 * boots it with TestEngine.Boot, which returns the scene that was asked for. It then reads the
 * results back through Locator. Calling Boot a second time on the same folder starts again from
 * the saved state. This lets a test change that state through a resolved service, then see how the
 * next start reacts: which scene it picks, whether the update dialog opens, and which
 * notifications it schedules.
 */
using System.IO;
using Assets.SimpleAndroidNotifications;
using Kernel.Core;
using Kernel.ServiceLocator;
using Services.Data;
using Services.GameCore;
using Services.IAP;
using UI.Forms;
using UI.Forms.Contents;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewPlayerBootsThroughTheKernelIntoTheFirstLevel()
    {
        TestEngine.FreshDataFolder();

        // A new player with nothing saved is sent straight into the game scene, not the map.
        Assert.Equal(Scenes.Game, TestEngine.Boot());

        var data = Locator.Resolve<IDataService>();
        Assert.True(KernelApplication.IsLoaded);
        Assert.True(data.IsLoaded);
        Assert.NotEmpty(data.Segments[0].Levels);
        Assert.NotNull(Locator.Resolve<IIAPService>().GetProduct(data.IAPsData.IAPs[0].Id));
        var saves = Locator.Resolve<IPlayerSaves>();
        // The first start must have written common.json into the folder that the saves service
        // reports.
        Assert.True(File.Exists(Path.Combine(saves.SavesFolderPath, "common.json")));
        // A fresh save starts with 5 lives.
        Assert.Equal(5, Locator.Resolve<ICommonDataProvider>().Lives);
    }

    [Fact]
    public void PlayerWithTheFirstLevelCompletedStartsOnTheMap()
    {
        TestEngine.FreshDataFolder();
        TestEngine.Boot();
        // The folder is not refreshed before the second boot, so this completed level 0 of segment
        // 0 is read back and changes the chosen scene to the map.
        Locator.Resolve<IMapDataProvider>().CompleteLevel(0, 0);

        Assert.Equal(Scenes.Map, TestEngine.Boot());
    }

    [Fact]
    public void DisabledVersionAsksForNoScene()
    {
        TestEngine.FreshDataFolder();
        TestEngine.Boot();
        // The flag set here is still false after the next boot, and that boot then asks for no
        // scene even though the kernel counts as loaded.
        Locator.Resolve<IGameInstance>().VersionEnabled = false;

        Assert.Null(TestEngine.Boot());
        Assert.True(KernelApplication.IsLoaded);
        Assert.False(Locator.Resolve<IGameInstance>().VersionEnabled);
        var update = UnityEngine.Object.FindObjectOfType<FormContentGameUpdate>();
        Assert.True(update.GetComponentInParent<FormDialogSimple>().IsOpen);

        // The stand-in's OpenURL writes the address to the log.
        Assert.Contains("OpenURL: " + Consts.App.StoreURL, TestEngine.Log(update.UpdateClickedExecute));
    }

    [Fact]
    public void EachStartLeavesOneComeBackNotificationForADayLater()
    {
        TestEngine.FreshDataFolder();
        TestEngine.Boot();
        // Assert.Single returns the one scheduled notification, which is kept to compare with the
        // one left after the second start.
        var first = Assert.Single(NotificationManager.Scheduled);
        TestEngine.Boot();

        var notification = Assert.Single(NotificationManager.Scheduled);
        // The second start replaced the notification with a new object rather than adding one. Its
        // delay of 1440 minutes is 24 hours.
        Assert.NotSame(first, notification);
        Assert.Equal((1440d, "Your boutique is waiting"), (notification.Delay.TotalMinutes, notification.Title));
    }
}
