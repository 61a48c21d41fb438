extern alias server;
using System;
using System.IO;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

// Issue 7: main menu (J5), top list (J9), encyclopedia (J11), skip time (J12), sponsors (J13), restart (J3).
public class MenuTests
{
    // J5
    [Fact]
    public void MainMenuShowsCountersAndLeadsToEachScreen()
    {
        using (Game g = new Game())
        {
            g.NewPlayer();
            Assert.Equal("Bob", Game.Text("Nic"));
            Assert.Equal("Recruit", Game.Text("Level"));
            Assert.Equal("v 1.0", Game.Text("Version"));
            string[,] screens = { { "1", "MenuBases", "200" }, { "2", "MenuBattle", "300" }, { "3", "MenuSponsors", "1900" },
                { "5", "MenuRestart", "500" }, { "10", "MenuTop", "2400" }, { "12", "MenuOptions", "2000" } };
            for (int i = 0; i < screens.GetLength(0); i++)
            {
                g.Do("click " + screens[i, 0]);
                Assert.True(Game.Shown(screens[i, 1]));
                Assert.False(Game.Shown("MenuMain"));
                g.Do("click " + screens[i, 2]);
                Assert.False(Game.Shown(screens[i, 1]));
                Assert.True(Game.Shown("MenuMain"));
            }
        }
    }

    // J9: the rank is the bit length of the level (5 = 101b: the third rank up).
    [Fact]
    public void TopListShowsRankAndNick()
    {
        using (Game g = new Game())
        {
            g.NewPlayer();
            g.state.level = 5;
            g.Do("click 10");
            Assert.True(Game.Shown("MenuTop"));
            Assert.Equal("Lance Corporal Bob", Game.Text("TextTop0"));
            Assert.True(Game.Shown("TextTopN0"));
            Assert.False(Game.Shown("TextTopN1"));
            g.Do("click 2400");
            Assert.True(Game.Shown("MenuMain"));
        }
    }

    // J11: chapter, topic, page; no known/ picture here, so the picture box shrinks to nothing.
    [Fact]
    public void EncyclopediaShowsPageAndGoesBack()
    {
        using (Game g = new Game())
        {
            g.NewPlayer().Do("click 13");
            Assert.Equal("Buildings", Game.Choice(1));
            g.Do("click 710 1");
            Assert.Equal("Dining room", Game.Choice(2));
            g.Do("click 710 2");
            Assert.True(Game.Shown("MenuInfo"));
            Assert.False(Game.Shown("MenuChoose"));
            Assert.Equal("Dining room", Game.Text("InfoHeader"));
            Assert.Equal("Each dining room serves 16 people.", Game.Text("InfoText"));
            Assert.Equal(0, Game.Object("InfoRawImage").GetComponent<LayoutElement>().minWidth);
            g.Do("click 2300");
            Assert.False(Game.Shown("MenuInfo"));
            Assert.Equal("Dining room", Game.Choice(2));
            g.Do("click 106");
            Assert.Equal("Buildings", Game.Choice(1));
            g.Do("click 106");
            Assert.False(Game.Shown("MenuChoose"));
            Assert.True(Game.Shown("MenuMain"));
        }
    }

    // J11: the arms chapter lists researched kinds only; a page has one line a researched mark,
    // up to the first mark not researched.
    [Fact]
    public void ArmsChapterFollowsTechnology()
    {
        using (Game g = new Game())
        {
            g.NewPlayer();
            g.state.technology[0] = 5;      // machine gun m1 and m3
            g.state.technology[30] = 1;     // kind 31, named by a fixed string
            g.state.technology[1] = 0;      // its magazine unknown
            g.Relaunch();
            g.Do("click 13", "click 710 4");
            Assert.Equal("Machine gun", Game.Choice(1));
            Assert.Null(Game.Choice(2));
            Assert.Equal(g.Get<string[]>("constString")[83], Game.Choice(31));
            g.Do("click 710 1");
            Assert.Equal("Machine gun", Game.Text("InfoHeader"));
            Assert.EndsWith("Damage by mark:\n      m1  45\n", Game.Text("InfoText"));
        }
    }

    // J11: a picture common to all languages shows at half size, one for the language at 756 wide
    // with its aspect kept.
    [Fact]
    public void PagePictureSizeByItsKind()
    {
        string known = Path.Combine(AppContext.BaseDirectory, "Resources", "known");
        string common = Path.Combine(known, "0_1.txt"), en = Path.Combine(known, "0_2.en.txt");
        Directory.CreateDirectory(known);
        try
        {
            File.WriteAllBytes(common, Png(100, 60));
            File.WriteAllBytes(en, Png(1000, 500));
            using (Game g = new Game())
            {
                LayoutElement box;
                g.NewPlayer().Do("click 13", "click 710 0", "click 710 1");
                box = Game.Object("InfoRawImage").GetComponent<LayoutElement>();
                Assert.Equal(50, box.minWidth);
                Assert.Equal(30, box.minHeight);
                g.Do("click 2300", "click 710 2");
                Assert.Equal(756, box.minWidth);
                Assert.Equal(378, box.minHeight);
                Assert.True(Game.Shown("MenuInfo"));
            }
        }
        finally
        {
            File.Delete(common);
            File.Delete(en);
            if (Directory.GetFileSystemEntries(known).Length == 0) Directory.Delete(known);
        }
    }

    // A blank PNG: its header with the size.
    static byte[] Png(int w, int h)
    {
        byte[] b = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R',
            0, 0, (byte)(w >> 8), (byte)w, 0, 0, (byte)(h >> 8), (byte)h, 8, 6, 0, 0, 0 };
        return b;
    }

    // J12: the next event is the centre building (ready 5 s after it was put); the skip goes there
    // at once (no ad), and the finished building is reported.
    [Fact]
    public void SkipTimeGoesToNextEvent()
    {
        using (Game g = new Game())
        {
            g.NewPlayer();
            uint ready = g.state.bases[0].buildings[0].ready;
            g.Do("click 14");
            Assert.InRange(g.Get<uint>("timeGame"), ready, ready + 1);     // the answer's time, in whole seconds
            Assert.True(Game.Shown("Message"));
            Assert.Equal("The work on\r\n\r\nat base Alpha\r\nis finished.", Game.Text("MessageText"));
            Assert.Equal(0u, g.state.bases[0].buildings[0].ready);
            Assert.True(Game.Shown("MenuMain"));
        }
    }

    // J12, J5, J4: with nothing pending the skip is one month (75*720 s); the main menu's time follows the
    // answer, which has the client fetch the month's report: the contributions paid in it, one more on offer.
    [Fact]
    public void SkipTimeWithNothingPendingIsOneMonth()
    {
        using (Game g = new Game())
        {
            g.NewPlayer().Do("click 14", "click 104");
            uint now = g.Get<uint>("timeGame");
            g.state.monthSum = 2250;
            g.Do("click 14");
            Assert.InRange(g.Get<uint>("timeGame"), now + 75 * 720, now + 75 * 720 + 1);
            Assert.Equal("1mo 0d 0h", Game.Text("Time"));
            Assert.Equal("Monthly report\r\n\r\nMonth 1     Rating 0\r\nSponsor funding: +2250", Game.Message());
            Assert.Equal(1, g.Get<int>("sponsorCount"));
        }
    }

    // J13: no sponsors due, no panel; counts and costs of helicopters, staff and finished buildings,
    // the rank's share; with sponsors due and no ad ready, the pay panel shows instead of the ad (no reward).
    [Fact]
    public void BudgetCountsStateAndNoAdMeansNoReward()
    {
        using (Game g = new Game())
        {
            g.NewPlayer().Do("click 3");
            Assert.True(Game.Shown("MenuSponsors"));
            Assert.False(Game.Shown("MenuGetSponsors"));
            Assert.False(Game.Shown("MenuPaySponsors"));
            server::Player p = g.state;
            p.bases[0].buildings[0].ready = 0;
            p.bases[0].helicopters[0] = 2 << 14 | 1;
            p.bases[0].countScientists = 3;
            p.level = 4;
            p.sponsorSum = 500;
            p.sponsorCount = 2;
            g.Relaunch();
            g.Do("click 3");
            Assert.Equal("1", Game.Text("MenuBudgetQuantity1"));
            Assert.Equal("200000", Game.Text("MenuBudgetPrice1"));
            Assert.Equal("3", Game.Text("MenuBudgetQuantity4"));
            Assert.Equal("30000", Game.Text("MenuBudgetPrice4"));
            Assert.Equal("11000", Game.Text("MenuBudgetPrice6"));
            Assert.Equal("241000", Game.Text("MenuBudgetPrice7"));
            Assert.Equal("500", Game.Text("MenuBudgetPrice8"));
            Assert.Equal("3375", Game.Text("MenuBudgetPrice9"));
            Assert.False(Game.Shown("MenuGetSponsors"));
            Assert.True(Game.Shown("MenuPaySponsors"));
            Assert.Equal(0, g.Get<int>("tipAds"));
            Assert.Equal(990000, g.Get<int>("funds"));
        }
    }

    // J13: an ad watched to its end takes one contribution off the offer and pays the rank's share.
    [Fact]
    public void AdWatchedPaysAContribution()
    {
        using (Game g = new Game())
        {
            g.NewPlayer();
            g.state.sponsorCount = 2;
            int funds = g.state.funds;
            g.Relaunch();
            Advertisement.Ready();
            g.Do("click 3");
            Assert.True(Game.Shown("MenuGetSponsors"));
            g.Do("click 1901");
            Assert.Equal("Watch a short video to meet the sponsors?", Game.Message());
            g.Do("click 104");
            Assert.Equal("The sponsors paid you:\r\n\r\n1000", Game.Message());
            Assert.Equal(funds + 1000, g.Get<int>("funds"));
            Assert.Equal(1, g.state.sponsorCount);
            Assert.True(Game.Shown("MenuPaySponsors"));     // the one ad is spent
        }
    }

    // J3: restart asks for a new first base and starts again with it.
    [Fact]
    public void RestartStartsNewGame()
    {
        using (Game g = new Game())
        {
            g.NewPlayer();
            uint old = g.state.bases[0].idBase;
            g.Do("click 5", "click 501");
            Assert.True(Game.Shown("BaseNameForm"));
            Assert.False(Game.Shown("BaseNameSize"));
            g.Do("type BaseNameText Beta", "click 102");
            Assert.True(Game.Shown("MenuBuild"));
            Assert.False(Game.Shown("MenuBuild/ButtonBack"));
            Assert.Equal("Beta", Game.Text("NameBase"));
            Assert.Equal("Beta", g.state.bases[0].name);
            Assert.NotEqual(old, g.Get<TalbeVan.Base[]>("bases")[0].idBase);
        }
    }
}
