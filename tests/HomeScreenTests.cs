/*
 * Starts the home screen through the host, several times on one data folder where a fact needs
 * counts across app starts. It checks the play button, the start schedules of the rate-us and
 * percent-ad dialogs, the info links, the app-version check, and the music and sound settings kept
 * between starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeScreenTests : HostTest {

    // One start of the app on the data folder: the engine restarts and loads the home screen.
    private static void Start(string dir) {
        Host.Reset(dir, 1);
        Host.LoadScene("HomeScreen");
    }

    private static string ToggleSprites() {
        // The first toggle shows the music state and the second the sound state, as sprite names
        // such as musicOn or soundOff.
        Transform toggles = Host.Find("SettingsToggles").transform;
        return toggles.GetChild(0).GetComponent<Image>().sprite.name + " " + toggles.GetChild(1).GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void PlayWithNoSavedGameOpensSelectPlayers() {
        Start(NewDataDir());
        Assert.Equal("ΠΑΙΞΕ", Host.Find("PlayButtonText").GetComponent<Text>().text);
        // With no saved game, the play button opens player selection and plays the click sound.
        Assert.True(Host.Click("PlayButton"));
        Host.Frame();
        Assert.Equal("SelectPlayers", Host.Scene);
        Assert.Contains("[sound] buttonClick", Host.Lines);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RateUsShowsEverySeventhStartUntilRateIsPressed() {
        string dir = NewDataDir();
        List<int> shown = new List<int>();
        // All 28 starts share one data folder, so the start counter carries over from one start to
        // the next.
        for (int start = 1; start <= 28; start++) {
            Start(dir);
            if (Open("RateUsDialog")) {
                shown.Add(start);
                // Later at 7 lets the dialog come back at 14, and Rate at 14 opens the rate link
                // and stops the dialog, so 21 and 28 show nothing.
                Assert.True(Host.Click(start == 14 ? "RateButton" : "RateLaterButton"));
                Assert.False(Open("RateUsDialog"));
                Assert.Equal(start == 14, Host.Lines.Contains("[url] https://example.com/rate/android"));
            }
        }
        Assert.Equal(new[] { 7, 14 }, shown);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void InfoLinksAndPercentAdDialog() {
        string dir = NewDataDir();
        Start(dir);
        Assert.True(Host.Click("InfoButton"));
        Assert.True(Open("InfoDialog"));
        Host.Click("InfoCloseButton");
        Assert.False(Open("InfoDialog"));
        // Each link button prints its URL, in the order clicked.
        foreach (string button in new[] { "PageButton", "OtherApp1Button", "OtherApp2Button", "OtherApp3Button" }) {
            Assert.True(Host.Click(button));
        }
        Assert.Equal(new[] {
            "[url] https://example.com/page", "[url] https://example.com/app1/android",
            "[url] https://example.com/app2", "[url] https://example.com/app3/android"
        }, Host.Lines.FindAll(line => line.StartsWith("[url]")));

        // The start counter opens the percent-ad dialog on every 5th start.
        List<int> shown = new List<int>();
        // The first start already happened above, so counting begins at 2.
        for (int start = 2; start <= 10; start++) {
            Start(dir);
            if (Open("PercentAdDialog")) {
                shown.Add(start);
                Host.Click("PercentAdCloseButton");
            }
        }
        Assert.Equal(new[] { 5, 10 }, shown);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void VersionCheckRaisesOnFirstRunAndVersionChangeOnly() {
        Start(NewDataDir());
        // The start's own check saved the version it runs.
        Assert.Equal("1.0", PlayerPrefs.GetString(AppUpdateListener.KEY_APP_VERSION));
        AppUpdateListener listener = Host.Find("HomeScreen").GetComponent<AppUpdateListener>();
        List<object> oldVersions = new List<object>();
        // The event's sender is the version saved before the check.
        listener.OnAppUpdated += (sender, e) => oldVersions.Add(sender);
        // The same version raises nothing; 1.1 raises with "1.0" and saves 1.1, so the repeat
        // raises nothing; after DeleteAll nothing is saved, so the last check raises with null.
        listener.CheckIfAppUpdated();
        Host.AppVersion = "1.1";
        listener.CheckIfAppUpdated();
        listener.CheckIfAppUpdated();
        Host.AppVersion = "1.0";
        PlayerPrefs.DeleteAll();
        listener.CheckIfAppUpdated();
        Assert.Equal(new object[] { "1.0", null }, oldVersions);
    }

    [Fact]
    public void SettingsToggleMusicAndSoundAndKeepThemAcrossStarts() {
        string dir = NewDataDir();
        Start(dir);
        Assert.Contains("[sound] music", Host.Lines);
        Host.Click("SettingsButton");
        Assert.Equal("musicOn soundOn", ToggleSprites());
        Host.Click("MusicButton");
        Host.Click("SoundButton");
        Assert.Equal("musicOff soundOff", ToggleSprites());
        // Turning music off sets the Music source's volume to 0.
        Assert.Equal(0, Host.Find("Music").GetComponent<AudioSource>().volume);

        // With sound off no sound is printed, here or in the next scene.
        Host.Lines.Clear();
        Host.Click("SettingsCloseButton");
        Host.Click("PlayButton");
        Host.Frame();
        Assert.Equal("SelectPlayers", Host.Scene);
        Assert.DoesNotContain(Host.Lines, line => line.StartsWith("[sound]"));

        Start(dir);
        // The off settings survive the restart, so the home screen starts without music.
        Assert.DoesNotContain("[sound] music", Host.Lines);
        Host.Click("SettingsButton");
        Assert.Equal("musicOff soundOff", ToggleSprites());
        Host.Click("MusicButton");
        Host.Click("SoundButton");
        Assert.Equal("musicOn soundOn", ToggleSprites());
        Assert.Equal(1, Host.Find("Music").GetComponent<AudioSource>().volume);
        Host.Click("SettingsCloseButton");
        // Closing settings after sound is back on plays the click sound, so it is the last line
        // printed.
        Assert.Equal("[sound] buttonClick", Host.Lines[^1]);
        Assert.Empty(Host.Errors);
    }
}
