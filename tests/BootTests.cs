/*
 * Two xUnit tests drive the game through a GameHost on a fresh state folder, moving time forward
 * with Wait and sending keys, clicks and typed text. The first follows a new device to
 * TutorialScene. The second finishes the tutorial, then restarts on the same folder and device id
 * and expects the saved name back and IntroScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Jobs 1 and 2: start and sign in, the tutorial.
public class BootTests
{
    [Fact]
    public void NewDeviceSignsInLoadsTheDataAndGoesToTheTutorial()
    {
        GameHost host = TestGame.Start(TestGame.NewStateFolder(), "new-device");
        host.Wait(3);

        Assert.True(BackendManager.ProfileIsReady);
        Assert.True(GlobalAppData.instance.IsPrepared);
        Assert.True(GlobalAppData.instance.unitsDictionary.ContainsKey("ud_0_01"));
        Assert.True(GlobalAppData.instance.upgrades[0].MaxLevel > 0);
        Assert.NotEmpty(GlobalAppData.instance.playerProfile.hands);

        host.Key(KeyCode.Space);
        host.Wait(0.5f);
        Assert.Equal("TutorialScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TutorialSavesALegalNameAndAKnownDeviceGoesToTheMenu()
    {
        string state = TestGame.NewStateFolder();
        GameHost host = TestGame.Start(state, "tutorial-device");
        host.Wait(3);
        host.Key(KeyCode.Space);
        host.Wait(0.5f);
        host.Click("Next");
        host.Click("Next");

        // An empty name, and a name with a space and an exclamation mark, must both leave Confirm
        // returning false.
        host.Type("Name", "");
        Assert.False(host.Click("Confirm"));
        host.Type("Name", "Bad Name!");
        Assert.False(host.Click("Confirm"));

        host.Type("Name", "Commander7");
        Assert.True(host.Click("Confirm"));
        host.Wait(0.5f);
        Assert.Equal("IntroScene", SceneManager.GetActiveScene().name);

        // Same folder and device id as above, so this start must find the profile stored by the
        // tutorial.
        host = TestGame.Start(state, "tutorial-device");
        host.Wait(3);
        Assert.Equal("Commander7", GlobalAppData.instance.playerProfile.username);
        host.Key(KeyCode.Space);
        host.Wait(0.5f);
        Assert.Equal("IntroScene", SceneManager.GetActiveScene().name);
    }
}
