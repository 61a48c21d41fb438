/*
 * Drives the whole game through the Game harness. The harness launches the game, feeds it scripted
 * input strings such as "click", "pick", "type", "back", "run" and "down"/"up", and can relaunch
 * it on the same data so saved state can be checked. Each test then reads back shown objects,
 * texts and fields. Every test opens its own Game in a using block so it is disposed at the end.
 * Application.systemLanguage and Application.quitCalled are static, so the tests that change them
 * set them back themselves.
 */
using System;
using System.IO;
using System.Reflection;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The jobs beside the screens: options (J10), saved login and options (J53), language (J54),
// reminder (J52), share (J8), rate (J6), quit (J7), reconnect (J55), long press (J56), FPS counter (J57).
public class AroundTests
{
    /// <summary>
    /// Returns the selected index of the named dropdown, so the assertions compare choices as
    /// positions in its list rather than as the values they stand for.
    /// </summary>
    static int Picked(string dropdown)
    {
        return Game.Object(dropdown).GetComponent<Dropdown>().value;
    }

    [Fact]
    public void OptionsAreAppliedSavedAndLoaded()
    {
        using (Game g = new Game())
        {
            // All changes are made in one visit and left by button 2001; after that the main menu
            // is back and the FPS choice at index 1 already shows as a target frame rate of 60.
            g.NewPlayer().Do("click 12", "pick FPS 1", "pick SpeedTrace 7", "pick Volume 3", "toggle FlagSpec off", "click 2001");
            Assert.True(Game.Shown("MenuMain"));
            Assert.False(Game.Shown("MenuOptions"));
            Assert.Equal(60, Application.targetFrameRate);
            // Relaunch starts the game again on the same data, so the frame rate and every choice
            // checked below must come back from what was saved.
            g.Relaunch();
            Assert.Equal(60, Application.targetFrameRate);
            g.Do("click 12");
            Assert.Equal(new[] { 1, 7, 3 }, new[] { Picked("FPS"), Picked("SpeedTrace"), Picked("Volume") });
            Assert.False(Game.Object("FlagSpec").GetComponent<Toggle>().isOn);
        }
    }

    [Fact]
    public void OptionsChangedAskBeforeLeavingAndBadSavedValuesFallBack()
    {
        using (Game g = new Game())
        {
            // Leaving with nothing changed closes the options with no Message at all.
            g.NewPlayer().Do("click 12", "click 2000");
            Assert.True(Game.Shown("MenuMain"));
            Assert.False(Game.Shown("Message"));
            // After a change the same leave button asks first; 104 leaves without saving, so
            // volume keeps its value 6 although index 1 was picked.
            g.Do("click 12", "pick Volume 1", "click 2000");
            Assert.Equal("Leave without saving your changes?", Game.Text("MessageText"));
            g.Do("click 104");
            Assert.True(Game.Shown("MenuMain"));
            Assert.Equal(6, g.Get<int>("volume"));
            // A saved file whose values are out of range (fps 7, trace speed 9, volume 11)
            SaveVars s = new SaveVars(g.data + "/saves", 64);
            s.openSaveLevel("options");
            // keyGame is private and static on TalbeVan, so reflection fetches it; after it come a
            // short 0 and then fps, trace speed, volume and the flag, written with the same
            // SaveVars calls.
            s.saveLong((long)typeof(TalbeVan).GetField("keyGame", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
            s.saveShort(0);
            s.saveInt(7);
            s.saveInt(9);
            s.saveInt(11);
            s.saveBool(true);
            s.close();
            g.Relaunch().Do("click 12");
            // Each out-of-range value falls back: fps to index 0, trace speed to 4, volume to 3,
            // and the flag saved as true still shows off.
            Assert.Equal(new[] { 0, 4, 3 }, new[] { Picked("FPS"), Picked("SpeedTrace"), Picked("Volume") });
            Assert.False(Game.Object("FlagSpec").GetComponent<Toggle>().isOn);
        }
    }

    [Fact]
    public void LoginAndMessageTimeSurviveRestart()
    {
        using (Game g = new Game())
        {
            // A training battle left at once: its result comes as a message with its time
            g.NewPlayer().Training().Do("click 1704", "click 104");
            Assert.True(Game.Shown("MenuResult"));
            // The time and client id read before the relaunch are the values that must come back
            // unchanged.
            ulong time = g.Get<ulong>("messageTime");
            uint id = g.Get<uint>("idClient");
            Assert.NotEqual(0ul, time);
            g.Relaunch();
            // With a saved login the name form is skipped and the main menu opens with the same
            // nickname.
            Assert.False(Game.Shown("NicForm"));
            Assert.True(Game.Shown("MenuMain"));
            Assert.Equal("Bob", Game.Text("Nic"));
            Assert.Equal(id, g.Get<uint>("idClient"));
            Assert.Equal(time, g.Get<ulong>("messageTime"));
        }
    }

    [Fact]
    public void StringsFollowSystemLanguageWithEnglishForEmptyColumn()
    {
        try
        {
            Application.systemLanguage = SystemLanguage.Ukrainian;
            using (Game g = new Game())
            {
                // A Ukrainian system language selects the "ru" column.
                Assert.Equal("ru", g.Get<string>("lang"));
                g.Do("back");
                // The quit question still comes out in English, the fallback for an empty entry in
                // that column.
                Assert.Equal("Quit the game?", Game.Text("MessageText"));
            }
        }
        finally
        {
            // systemLanguage is shared by later tests, so the finally block restores English even
            // when an assert fails.
            Application.systemLanguage = SystemLanguage.English;
        }
    }

    [Fact]
    public void ReminderIsSetAgainEveryHalfHour()
    {
        using (Game g = new Game())
        {
            // At start exactly one reminder is queued, 23 hours ahead.
            NotificationParams n = Assert.Single(NotificationManager.sent);
            Assert.Equal(("Turn-based tactics", "Your bases are waiting for your orders.", TimeSpan.FromHours(23)), (n.Title, n.Message, n.Delay));
            Time.fixedDeltaTime = 1;    // a coarse step: 30 minutes of play in few steps
            // 1790 steps of 1 stay short of the 1800 seconds in half an hour, so the first
            // reminder, Id 1, is still the only one.
            EngineLoop.Frame(1790);
            Assert.Equal(1, Assert.Single(NotificationManager.sent).Id);
            // Twenty more pass 1800, and the list again holds a single reminder, now with Id 2.
            EngineLoop.Frame(20);
            n = Assert.Single(NotificationManager.sent);
            Assert.Equal((2, "Turn-based tactics", TimeSpan.FromHours(23)), (n.Id, n.Title, n.Delay));
        }
    }

    [Fact]
    public void ShareSendsTextAndStoreLink()
    {
        using (Game g = new Game())
        {
            g.NewPlayer().Do("click 11");
            // The same store link the game is expected to put in the text, built from the
            // application identifier.
            string link = "https://play.google.com/store/apps/details?id=" + Application.identifier;
            // AndroidJavaObject.calls records each Java call as text; these check the action, the
            // MIME type and the extra text.
            Assert.Contains("android.content.Intent.Call<AndroidJavaObject>(setAction, android.content.Intent.ACTION_SEND)", AndroidJavaObject.calls);
            Assert.Contains("android.content.Intent.Call<AndroidJavaObject>(setType, text/plain)", AndroidJavaObject.calls);
            Assert.Contains("android.content.Intent.Call<AndroidJavaObject>(putExtra, android.content.Intent.EXTRA_TEXT, I am playing: Turn-based tactics\nJoin me!\n" + link + ")", AndroidJavaObject.calls);
            // ^1 is the last recorded call, so the activity starts only after the intent is
            // filled.
            Assert.Equal("com.unity3d.player.UnityPlayer.currentActivity.Call(startActivity, android.content.Intent)", AndroidJavaObject.calls[^1]);
        }
    }

    [Fact]
    public void RateOpensStorePage()
    {
        using (Game g = new Game())
        {
            g.NewPlayer().Do("click 4");
            // Exactly one URL is opened, the market: page for this app, and the main menu stays.
            Assert.Equal("market://details?id=" + Application.identifier, Assert.Single(Application.openedUrls));
            Assert.True(Game.Shown("MenuMain"));
        }
    }

    [Fact]
    public void QuitAsksOnBackByStateButNotOnItsButtonNorWithoutConnection()
    {
        using (Game g = new Game())
        {
            g.NewPlayer().Do("back");
            Assert.Equal("Quit the game?", Game.Text("MessageText"));
            // 105 closes the question without quitting; the quit button 6 then quits at once.
            g.Do("click 105");
            Assert.False(Game.Shown("Message"));
            Assert.False(Application.quitCalled);
            g.Do("click 6");
            Assert.True(Application.quitCalled);
            // quitCalled stays set between checks, so it is cleared before the battle case.
            Application.quitCalled = false;
            // Inside a battle the question gains a line about the running battle, and 104
            // confirms.
            g.Training().Do("back");
            Assert.Equal("The battle is still going on.\nQuit the game?", Game.Text("MessageText"));
            g.Do("click 104");
            Assert.True(Application.quitCalled);
        }
        using (Game g = new Game(false))
        {
            // Game(false) starts on WaitConnect, where back quits with no question.
            Assert.True(Game.Shown("WaitConnect"));
            g.Do("back");
            Assert.True(Application.quitCalled);
            Assert.False(Game.Shown("Message"));
        }
    }

    [Fact]
    public void LostServerShowsWaitConnectAndRetriesAfterFiveSeconds()
    {
        using (Game g = new Game())
        {
            g.NewPlayer();
            g.server.Stop();
            g.Do("click 10");
            Assert.True(Game.Shown("WaitConnect"));
            // With the server stopped the next request fails, a socket error is logged first in
            // saves/log.txt and WaitConnect is shown.
            Assert.StartsWith("[Socket error", File.ReadAllText(g.data + "/saves/log.txt"));
            g.server.Start();
            // After the server is back, 200 steps are still too few; 50 more bring the retry, and
            // a later request (MenuBases) goes through.
            g.Do("run 200");
            Assert.True(Game.Shown("WaitConnect"));
            g.Do("run 50");
            Assert.False(Game.Shown("WaitConnect"));
            Assert.True(Game.Shown("MenuMain"));
            g.Do("click 1");
            Assert.True(Game.Shown("MenuBases"));
        }
    }

    [Fact]
    public void LostRequestSentAgainTwiceThenGivenUp()
    {
        using (Game g = new Game())
        {
            // The server is stopped before the first login request is made.
            g.server.Stop();
            g.Do("type NicText Bob", "click 100", "run 500");
            Assert.True(Game.Shown("WaitConnect"));
            g.Do("run 250");
            Assert.False(Game.Shown("WaitConnect"));
            // Three socket errors are logged, the request and two resends; then waiting ends and
            // no client id was given.
            Assert.Equal(3, File.ReadAllText(g.data + "/saves/log.txt").Split("[Socket error").Length - 1);
            Assert.Equal(0u, g.Get<uint>("idClient"));
        }
    }

    [Fact]
    public void HeldPlusRepeatsUntilReleased()
    {
        using (Game g = new Game())
        {
            // A store for the items to go to, made ready by skipping time
            g.NewPlayer().Do("click 1", "click 203").Put(6, -180, 40).Do("click 800", "click 200", "click 14", "click 104");
            // Holding 1314 down for 22 steps repeats up to a count of 5.
            g.Do("click 1", "click 207", "down 1314", "run 22");
            Assert.Equal("5", Game.Text("PurchaseGunCount"));
            // After release, 50 more steps add nothing.
            g.Do("up 1314", "run 50");
            Assert.Equal("5", Game.Text("PurchaseGunCount"));
        }
    }

    [Fact]
    public void FpsCounterIsHiddenAndCountsFrames()
    {
        using (Game g = new Game())
        {
            // The counter canvas is hidden by default, yet FPSNow is still updated.
            Assert.False(Game.Shown("CanvasFPS"));
            Assert.Equal("50", Game.Text("FPSNow"));
            // Thirty frames of 0.04 s give 1 / 0.04 = 25.
            for (int i = 0; i < 30; i++) EngineLoop.Frame(0.04f);
            Assert.Equal("25", Game.Text("FPSNow"));
        }
    }
}
