extern alias server;
using System;
using Xunit;

// Issue 8: training and hints (J31), helicopter mission (J32), NPC battle (J33), load and deployment (J34),
// end turn (J47), retreat (J49), the opponents' turn (J50), the result (J51).
public class BattleTests
{
    // A new player whose soldier (armed with a loaded machine gun when armed) crews a light helicopter
    // of base 0, with fuel items in the store; at the main menu.
    static Game Crew(int fuel, bool armed)
    {
        Game g = new Game().NewPlayer();
        server::Player p = g.state;
        server::Base b = p.bases[0];
        b.helicopters[0] = 1 << 14 | 1;
        server::Soldier s = new server::Soldier { idSoldier = 1, idBase = b.idBase, nomerHelicopter = 0, timeMax = 100, energyMax = 100, healthMax = 100 };
        if (armed) s.arm[0] = 256 | 255;
        p.soldiers.Add(s);
        if (fuel > 0) b.store.Add(new server::Item { arm = 31 << 8, count = (ushort)fuel });
        g.Relaunch();
        return g;
    }

    static TalbeVan.Soldier[] Side(Game g, string side)
    {
        return g.Get<TalbeVan.Soldier[]>(side);
    }

    // End of the step (given: checks right after it), then the opponents' step played by the client until
    // the player's step or the end.
    static void EndTurn(Game g, Action given = null)
    {
        g.Do("click 1706");
        if (given != null) given();
        g.RunUntil(() => g.Get<byte>("stepInBattle") == 1 || g.Get<byte>("state") == 0, 40000);
        g.Do("run 100");                                    // a hit's flash ends, then the result is asked
    }

    // J31
    [Fact]
    public void TrainingWithHintsHasTheTutorialsLayout()
    {
        using (Game g = new Game())
        {
            g.NewPlayer().Do("click 2", "click 301");
            Assert.Equal("A training battle against a weak enemy. You may want to read the encyclopedia first (Cancel). Start the training?", Game.Text("MessageText"));
            g.Do("click 104");
            Assert.Equal("Show hints during the training battle?", Game.Text("MessageText"));
            g.Do("click 104");
            Assert.Equal("Training battle. Your squad has landed near the enemy. Double-tap the ground to move the selected soldier.", Game.Text("MessageText"));
            Assert.True(Game.Shown("MenuInBattle") && Game.Shown("MenuHand"));
            Assert.Equal(2, g.Get<int>("helpI"));
            Assert.Equal(new short[] { -2900, -1300 }, new[] { Side(g, "soldierBattle")[1].posX, Side(g, "soldierBattle")[1].posZ });
            Assert.Equal(new short[] { 3800, 3300 }, new[] { Side(g, "soldierAlien")[3].posX, Side(g, "soldierAlien")[3].posZ });
            Assert.Equal(4, Array.FindAll(Side(g, "soldierAlien"), s => s.idBase != 0).Length);
        }
    }

    // J32
    [Fact]
    public void HelicopterMissionNeedsFuel()
    {
        using (Game g = Crew(0, false))
        {
            g.Do("click 2", "click 302", "click 710 0");
            Assert.Equal("Not enough fuel in the store for this helicopter.", Game.Text("MessageText"));
            Assert.True(Game.Shown("MenuMain"));
            Assert.Null(g.state.battle);
        }
        using (Game g = Crew(1, false))
        {
            g.Do("click 2", "click 302", "click 710 0");
            Assert.Equal(2, g.Get<byte>("state"));
            Assert.True(Game.Shown("MenuInBattle"));
            Assert.Equal(1, Side(g, "soldierBattle")[0].idSoldier);
            Assert.Equal("Aaron Acker", Game.Text("MenuInBattleHeader"));
            Assert.Single(Array.FindAll(Side(g, "soldierAlien"), a => a.idBase != 0));
        }
    }

    // J33: the search shows until its stop, or until a poll (every 5 s) finds the opponent
    [Fact]
    public void NpcBattleNeedsACrewAndASearch()
    {
        using (Game g = new Game())
        {
            g.NewPlayer().Do("click 2", "click 303");
            Assert.Equal("No helicopter at a visible base has soldiers on board.", Game.Text("MessageText"));
            Assert.True(Game.Shown("MenuBases"));
        }
        using (Game g = Crew(0, false))
        {
            g.Do("click 2", "click 303");
            Assert.Equal("Searching for an opponent...", Game.Text("MenuSearchHeader"));
            Assert.True(Game.Shown("MenuSearch"));
            g.Do("click 2100", "run 300");
            Assert.True(Game.Shown("MenuMain"));
            Assert.Null(g.state.battle);
            g.Do("click 2", "click 303", "run 300");
            Assert.False(Game.Shown("MenuSearch"));
            Assert.True(Game.Shown("MenuInBattle"));
            Assert.Equal(2, g.Get<byte>("state"));
        }
    }

    // J34
    [Fact]
    public void UnitsAreDeployedReportedAndKeptOnRelaunch()
    {
        using (Game g = new Game().NewPlayer().Training())
        {
            TalbeVan.Soldier[] own = Side(g, "soldierBattle"), aliens = Side(g, "soldierAlien");
            server::Battle b = g.state.battle;
            for (int i = 0; i < 4; i++)
            {
                Assert.InRange(own[i].posX, -1400, 1400);
                Assert.InRange(own[i].posZ, -1400, 1400);
                Assert.True(Math.Abs(aliens[i].posX) >= 3000 || Math.Abs(aliens[i].posZ) >= 3000);
                Assert.Equal(own[i].GO.transform.position.x, own[i].posX / 100f, 3);
                Assert.Equal(new[] { own[i].posX, own[i].posZ, aliens[i].posX }, new[] { b.own[i].posX, b.own[i].posZ, b.aliens[i].posX });
            }
            short x = own[2].posX, z = own[2].posZ;
            g.Relaunch();
            own = Side(g, "soldierBattle");
            Assert.True(Game.Shown("MenuInBattle"));
            Assert.Equal(new[] { x, z }, new[] { own[2].posX, own[2].posZ });
            b.state = 8;                                        // on an attacked base an opponents' tank wears their colours
            b.aliens[0].shield = 25;
            g.Relaunch();
            Assert.Same(g.Get<UnityEngine.Material[,]>("matTank")[1, 0], Side(g, "soldierAlien")[0].GO.GetComponent<UnityEngine.MeshRenderer>().material);
        }
    }

    // J47 (its refusal in the tutorial: BattleActionTests.TheTutorialTakesOnlyItsStepsAction), J50
    [Fact]
    public void OpponentsPlayTheirStepAndGiveItBack()
    {
        using (Game g = new Game().NewPlayer().Training())
        {
            EndTurn(g, () =>
            {
                Assert.Equal(0, g.state.battle.step);
                Assert.False(Game.Shown("MenuInBattle"));
                Assert.False(Game.Shown("rings"));
            });
            Assert.Equal(1, g.Get<byte>("stepInBattle"));
            Assert.True(Game.Shown("MenuInBattle"));
            server::Battle b = g.state.battle;
            Assert.Equal(1, b.step);
            Assert.All(b.aliens, a => Assert.True(a.time < 100 || a.Down));   // they acted: reloaded, shot, moved
            Assert.All(b.aliens, a => Assert.NotEqual(256, a.arm[0]));  // the magazine is in
            Assert.All(Side(g, "soldierBattle"), s => Assert.True(s.idBase == 0 || s.time == 100));
        }
        using (Game g = Crew(1, false))                                 // state 16: the civilians walk after the aliens
        {
            g.Do("click 2", "click 304", "click 710 0");
            Array.Clear(g.state.battle.aliens[0].arm);                  // unarmed: the squad's one soldier stays up
            g.Relaunch();
            server::Unit c = g.state.battle.civilians[0];
            short x = c.posX, z = c.posZ;
            Assert.Equal(new[] { x, z }, new[] { Side(g, "soldierNeutral")[0].posX, Side(g, "soldierNeutral")[0].posZ });
            EndTurn(g);
            Assert.Equal(1, g.Get<byte>("stepInBattle"));
            Assert.NotEqual(new[] { x, z }, new[] { c.posX, c.posZ });
            Assert.Equal(new[] { c.posX, c.posZ }, new[] { Side(g, "soldierNeutral")[0].posX, Side(g, "soldierNeutral")[0].posZ });
        }
    }

    // J46, J43: a mission's opponent struck down leaves what it carried in turn (a laser pistol, its
    // cell, a smoke bomb, armour); the smoke bomb picked up and thrown; the victory stores the rest
    [Fact]
    public void OpponentsItemIsPickedUpAndUsedAndTheRestStored()
    {
        using (Game g = Crew(1, false))
        {
            g.state.soldiers.Add(new server::Soldier { idSoldier = 2, idBase = g.state.bases[0].idBase, nomerHelicopter = 0, timeMax = 100, energyMax = 100, healthMax = 100 });
            g.Do("click 2", "click 302", "click 710 0");
            Array.Fill(g.state.technology, (byte)255);                  // the fire options show
            server::Unit u = g.state.battle.own[0], a = g.state.battle.aliens[1];
            u.posX = u.posZ = a.posX = 500;
            a.posZ = 600;
            u.posRY = 0;
            u.arm[0] = 11 << 8;                                         // a stun baton
            a.health = 50;
            g.Relaunch();
            g.Do("click 1701", "click 710 0", "click 1705", "event ShockerEnd");
            g.RunUntil(() => g.Get<ushort>("stateMenu0") == 0, 5000);
            g.Do("click 1707");
            Assert.Equal(new[] { "Laser pistol m1  amm 0", "Smoke bomb m1" }, new[] { Game.Choice(0), Game.Choice(2) });
            g.Do("click 710 2");
            g.state.battle.aliens[0].health = 100;                      // the other one down too: the next action wins
            g.Do("click 1701", "click 710 4", "click 710 3", "click 104");
            Assert.Equal(new[] { 10, 0 }, new int[] { u.time, u.arm[3] });
            Assert.Equal("Victory", Game.Text("ResultHeader"));
            Assert.Equal(new[] { 31 << 8, 3 << 8, 4 << 8 | 255, 14 << 8 }, g.state.bases[0].store.ConvertAll(e => (int)e.arm));
        }
    }

    // J49
    [Fact]
    public void RetreatEndsTheBattle()
    {
        using (Game g = new Game().NewPlayer().Training())
        {
            g.Do("click 1707", "click 1704");
            Assert.False(Game.Shown("Message"));                     // not while the chooser is open
            g.Do("click 106", "click 1704");
            Assert.Equal("Leave the battle? All your soldiers will fly back.", Game.Text("MessageText"));
            g.Do("click 104", "run 10");
            Assert.True(Game.Shown("MenuResult"));
            Assert.Equal("Defeat", Game.Text("ResultHeader"));
            Assert.Equal("Your squad retreated.", Game.Text("Result11Text"));
            Assert.Equal(0, g.Get<byte>("state"));
            Assert.Null(g.state.battle);
        }
    }

    // J51
    [Fact]
    public void LastUnitDownShowsTheResultAndTheMainMenuFollows()
    {
        using (Game g = Crew(1, true))
        {
            g.Do("click 2", "click 302", "click 710 0");
            server::Battle b = g.state.battle;
            b.own[0].health = 99;                               // one hit more and it is down
            b.aliens[0].healthMax = 255;                        // the alien falls to six hits, and its machine gun fires at
            g.Relaunch();                                       // most four bullets a step: its own ricochets can't down it
            for (int n = 0; n < 40 && g.Get<byte>("state") != 0; n++)  // until a shot finds the soldier
            {
                b.aliens[0].health = 0;                         // healed before each step
                EndTurn(g);
            }
            Assert.Empty(g.state.soldiers);                     // a fallen soldier stays on the field
            Assert.True(Game.Shown("MenuResult"));
            Assert.Equal("Defeat", Game.Text("ResultHeader"));
            Assert.False(Game.Shown("Result11Text"));
            g.Do("click 1800");
            Assert.True(Game.Shown("MenuMain"));
            Assert.Empty(Array.FindAll(g.Get<TalbeVan.Soldier[]>("soldiers"), s => s.idBase != 0));
        }
    }
}
