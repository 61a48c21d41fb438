/*
 * Drives base management through the Game harness and checks both the screen and the server-side
 * player record g.state. Its Base, Building and Item types are reached through the extern alias
 * server, which keeps them apart from the game's own TalbeVan.Base. The helpers build common
 * starting points. Ready gives a full set of finished rooms, and Workshop adds staff and a machine
 * gun on top of it. NewBase founds a base in the first empty slot. Due brings every timer on the
 * server down to 1 before skipping time, so work finishes at the next skip. Expected messages are
 * assembled from the game's constString table through Cs, and Touch turns ground positions into
 * screen touches through the current camera.
 */
extern alias server;
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Bases (J14-J17, J19, J20, J23), research (J21) and manufacture (J22) on the player against the server stand-in.
public class BaseTests
{
    /// <summary>
    /// Reads entry n of the game's constString field, so expected messages follow whatever text the
    /// table holds.
    /// </summary>
    static string Cs(Game g, int n)
    {
        return g.Get<string[]>("constString")[n];
    }

    // A new player whose base has finished living quarters, dining room, hospital, showers, laboratory,
    // store and workshop, back at the main menu.
    static Game Ready(Game g)
    {
        g.NewPlayer().Do("click 1", "click 203");
        // Kinds 1 to 7 go in a row at x = 60t - 240, that is -180, -120 and so on up to 180, all
        // at z 40.
        for (int t = 1; t < 8; t++) g.Put(t, 60 * t - 240, 40);
        g.Do("click 800", "click 200");
        Due(g);
        // 104 closes the message about finished buildings that the skip in Due brings up, as J23
        // shows.
        return g.Do("click 104");
    }

    // Everything that takes time is due on the server; skip time (main menu) brings the game to it.
    static void Due(Game g)
    {
        foreach (server::Base b in g.state.bases)
        {
            // Empty base slots are null, the same nulls NewBase looks for, so they are skipped.
            if (b == null) continue;
            // Math.Min keeps a ready of 0 at 0 and brings anything higher down to 1.
            b.buildings.ForEach(o => o.ready = Math.Min(o.ready, 1));
            b.research.ForEach(j => j.ready = 1);
            b.product.ForEach(j => j.ready = 1);
            // An fHidden of 0 is a shown base (J17), so Min leaves shown bases shown and makes any
            // hiding due.
            b.fHidden = Math.Min(b.fHidden, 1);
        }
        g.Do("click 14");
    }

    // Founds a base in the first free slot (buttons 211-214) and puts its centre building; back at the bases view.
    static void NewBase(Game g, string name, int size)
    {
        // Slot i is button 211 + i: with only Alpha in slot 0 the first null is 1, so 212 is
        // pressed. 830 puts the centre building and 800 leaves the build view, as J15 shows.
        g.Do("click " + (211 + Array.IndexOf(g.state.bases, null)), "type BaseNameText " + name, "pick BaseNameSize " + size, "click 102", "click 830", "click 800");
    }

    // The touch on the ground point (x, 0, z) as the camera shows it now.
    static string Touch(float x, float z)
    {
        // OnScreen projects with the camera as it is now, so the string must be made after any
        // menu change or drag that moves it.
        return "touch " + Game.OnScreen(new Vector3(x, 0, z));
    }

    // The touch on building n of the first base.
    static string Touch(Game g, int n)
    {
        server::Building o = g.state.bases[0].buildings[n];
        // Server positions are in hundredths of the ground units Touch takes: a posX of 6000
        // becomes 60.
        return Touch(o.posX / 100f, o.posZ / 100f);
    }

    // Whether the object name under parent is shown.
    static bool Shown(string parent, string name)
    {
        // GameObject.all holds every object. The direct parent's name must match and the object
        // must be active in the hierarchy, so a same-named child elsewhere or a hidden one doesn't
        // count.
        return GameObject.all.Exists(o => o.name == name && o.transform.parent != null && o.transform.parent.gameObject.name == parent && o.activeInHierarchy);
    }

    // Jobs -------------------------------------------------------------------------------------------

    [Fact]
    public void J14_ViewAndSwitchBases()
    {
        using (Game g = new Game())
        {
            g.NewPlayer().Do("click 1");
            Assert.True(Game.Shown("MenuBases"));
            Assert.Equal("Alpha", Game.Text("NameBase"));
            NewBase(g, "Beta", 0);
            // After NewBase the bases view is back; 211 returns to Alpha, whose button shows
            // white.
            g.Do("click 211");
            Assert.Equal("Alpha", Game.Text("NameBase"));
            Assert.Equal(Color.white, Game.Object("ButtonBase1").GetComponent<RawImage>().color);
            // Pressing the shown base again must not touch NameBase or the pole, so nothing of
            // them may appear in g.seen.
            g.Do("click 211");
            Assert.DoesNotContain(g.seen, l => l.Contains("NameBase") || l.Contains("pole"));
            Vector3 cam = Game.Object("Main Camera").transform.position;
            // A drag in the bases view moves the camera.
            g.Do("drag 300 200 200 200");
            Assert.NotEqual(cam, Game.Object("Main Camera").transform.position);
            // Slot 1 selects Beta, and nomBase holds its index 1.
            g.Do("click 212");
            Assert.Equal("Beta", Game.Text("NameBase"));
            Assert.Equal(1, g.Get<byte>("nomBase"));
        }
    }

    [Fact]
    public void J15_FoundBaseWithItsSize()
    {
        using (Game g = new Game())
        {
            // Slot 1 is empty, so its button opens the name form together with a size choice.
            g.NewPlayer().Do("click 1", "click 212");
            Assert.True(Game.Shown("BaseNameForm") && Game.Shown("BaseNameSize"));
            g.Do("type BaseNameText Beta", "pick BaseNameSize 2", "click 102");
            Assert.Equal("Beta", g.state.bases[1].name);
            // Size index 2 is stored as tip 3 on the server and reaches the client's bases as
            // well.
            Assert.Equal(3, g.state.bases[1].tip);
            // Until the centre is put, the build menu offers the put button and no way back.
            Assert.True(Shown("MenuBuild", "MenuBuildButtonPut"));
            Assert.False(Shown("MenuBuild", "ButtonBack"));
            g.Do("click 830");
            // 830 puts kind 0, the centre, and only then ButtonBack appears.
            Assert.Equal(0, g.state.bases[1].buildings[0].tip);
            Assert.True(Shown("MenuBuild", "ButtonBack"));
            g.Do("click 800");
            Assert.True(Game.Shown("MenuBases"));
            Assert.Equal(3, g.Get<TalbeVan.Base[]>("bases")[1].tip);
        }
    }

    [Fact]
    public void J16_RenameBase()
    {
        using (Game g = new Game())
        {
            g.NewPlayer().Do("click 1", "click 215");
            // 215 opens the same form for the shown base, filled with its name and without a size
            // choice.
            Assert.Equal("Alpha", Game.Object("BaseNameInputField").GetComponent<InputField>().text);
            Assert.False(Game.Shown("BaseNameSize"));
            g.Do("type BaseNameText Gamma", "click 102");
            Assert.True(Game.Shown("MenuBases"));
            Assert.Equal("Gamma", Game.Text("NameBase"));
            Assert.Equal("Gamma", g.state.bases[0].name);
        }
    }

    [Fact]
    public void J17_HideAndShowBase()
    {
        using (Game g = new Game())
        {
            g.NewPlayer().Do("click 1", "click 210");
            // 210 asks first, with a message made of Cs 2, the name and Cs 3; 104 confirms.
            Assert.Equal(Cs(g, 2) + "Alpha" + Cs(g, 3), Game.Message());
            g.Do("click 104");
            Assert.Equal("Show", Game.Text("ButtonHiddenText"));
            Assert.True(Shown("ButtonBase1", "Hidden"));
            // A nonzero fHidden on the server marks the base hidden; showing it again asks nothing
            // and sets fHidden back to 0.
            Assert.NotEqual(0u, g.state.bases[0].fHidden);
            g.Do("click 210");
            Assert.Null(Game.Message());
            Assert.Equal("Hide", Game.Text("ButtonHiddenText"));
            Assert.False(Shown("ButtonBase1", "Hidden"));
            Assert.Equal(0u, g.state.bases[0].fHidden);
        }
    }

    [Fact]
    public void J19_BuildEachKind()
    {
        using (Game g = new Game())
        {
            g.NewPlayer().Do("click 1", "click 203");
            // nameOblect gives a name per kind, indexed by the kind number.
            string[] names = g.Get<string[]>("nameOblect");
            for (int t = 1; t <= 21; t++)
            {
                g.Do("click " + (800 + t));
                // Kinds 1 to 8 first show a message starting with their name; higher kinds show
                // image t - 8 in the message instead.
                Assert.True(t <= 8 ? Game.Message().StartsWith(names[t]) : Game.Shown("MessageRawImage" + (t - 8)));
                // Each piece is dragged to its own spot at x = 640 + (t % 7 - 3) * 50, one row per
                // seven kinds at y = 270 + t / 7 * 60. So t = 1 goes to (540, 270), t = 7 to (490,
                // 330) and t = 21 to (490, 450).
                g.Do("click 104", $"drag 640 360 {640 + (t % 7 - 3) * 50} {270 + t / 7 * 60}");
                // Only kind 1 gets the extra 831 press, and it is the one whose posRY ends at 18.
                if (t == 1) g.Do("click 831");
                g.Do("click 830");
            }
            server::Base b = g.state.bases[0];
            // Kinds 0 to 7 land in buildings. Kinds 8 to 21, fourteen of them, land in buildings2,
            // all within 4500 hundredths of the centre.
            Assert.Equal(new byte[] { 0, 1, 2, 3, 4, 5, 6, 7 }, b.buildings.ConvertAll(o => o.tip));
            Assert.Equal(18, b.buildings[1].posRY);
            Assert.Equal(14, b.buildings2.Count);
            Assert.All(b.buildings2, o => Assert.True(Math.Abs(o.posX) < 4500 && Math.Abs(o.posZ) < 4500));
            Assert.Equal(14, g.Get<TalbeVan.Base[]>("bases")[0].countBuildings2);
            Assert.True(Shown("MenuBuild", "MenuBuildButtons"));
        }
    }

    [Fact]
    public void J20_DismantleBuildingAndAbandonBase()
    {
        using (Game g = new Game())
        {
            // Touch(g, 5) is the sixth building: the centre comes first, then Ready's kinds 1 to 7
            // in order.
            Ready(g).Do("click 1", "click 203").Do(Touch(g, 5));      // the laboratory
            Assert.Equal("Laboratory\r\n\r\n" + Cs(g, 82), Game.Message());
            g.Do("click 104");
            Assert.DoesNotContain(g.state.bases[0].buildings, o => o.tip == 5);
            // Removing one of Ready's eight buildings leaves the client's count at 7.
            Assert.Equal(7, g.Get<TalbeVan.Base[]>("bases")[0].countBuildings);
            g.Do("click 800");
            NewBase(g, "Beta", 0);
            // With Beta founded, Alpha is no longer the only base, so touching its centre offers
            // to abandon it (Cs 78, Cs 79).
            g.Do("click 211", "click 203").Do(Touch(0, 0));
            Assert.Equal(Cs(g, 78) + "\r\n" + Cs(g, 79), Game.Message());
            g.Do("click 104");
            // Confirming empties slot 0 and shows Beta.
            Assert.Null(g.state.bases[0]);
            Assert.True(Game.Shown("MenuBases"));
            Assert.Equal("Beta", Game.Text("NameBase"));
        }
    }

    [Fact]
    public void J21_Research()
    {
        using (Game g = new Game())
        {
            Ready(g).Do("click 1", "click 207", "click 1304", "click 1304", "click 1301", "click 204", "click 901");
            Assert.True(Shown("MenuChooseContent", "31"));
            // Choosing item 31 adds Medicine with a count of 1.
            g.Do("click 710 31");
            Assert.Equal("Medicine", Game.Text("MenuResearchItem1"));
            Assert.Equal("1", Game.Text("ResearchCount1"));
            // 902 raises the count to 2.
            g.Do("click 902");
            Assert.Equal("2", Game.Text("ResearchCount1"));
            // While the change is unsent, the confirm panel takes the place of the new-research
            // one.
            Assert.True(Game.Shown("MenuResearchConfirm") && !Game.Shown("MenuResearchNew"));
            g.Do("click 910");
            // 910 sends the change, and the server then holds count 2.
            Assert.Equal(2, g.state.bases[0].research[0].count);
            // The hiding and the research both due: the base is shown again, then the research message
            g.Do("click 900", "click 210", "click 104", "click 200");
            Due(g);
            Assert.Equal("Hide", Game.Text("ButtonHiddenText"));
            Assert.Equal(0u, g.state.bases[0].fHidden);
            Assert.StartsWith(Cs(g, 67), Game.Message());
            // Finished research is removed from the list.
            Assert.Empty(g.state.bases[0].research);
        }
    }

    [Fact]
    public void J22_Manufacture()
    {
        using (Game g = new Game())
        {
            Workshop(g).Do("click 1101");
            Assert.True(Shown("MenuChooseContent", "1"));
            // Two presses on item 1 make an order of two; its message gives the price after Cs 17,
            // here 1000.
            g.Do("click 710 1", "click 710 1");
            Assert.Equal("2x Machine gun m1\r\n\r\n" + Cs(g, 17) + "1000", Game.Message());
            g.Do("click 104");
            Assert.True(Game.Shown("MenuManufacture"));
            Assert.Equal("2x Machine gun m1", Game.Text("MenuManufactureItem1"));
            // The server keeps the ordered kind, 1, in the product list.
            Assert.Equal(1, g.state.bases[0].product[0].tip);
            // A second order, two of item 2, is made; then the menu is left and time skipped.
            g.Do("click 1101", "click 710 2", "click 710 2", "click 104", "click 1100", "click 200");
            Due(g);
            // Due finishes the work, and the message ends with Cs 71.
            Assert.EndsWith(Cs(g, 71), Game.Message());
            g.Do("click 104");
            Due(g);
            Assert.Contains(g.state.bases[0].store, e => e.arm == 256 && e.count == 3);    // the one bought and the batch of two
            Assert.Contains(g.state.bases[0].store, e => e.arm == (512 | 255) && e.count == 2);     // made magazines come full
        }
    }

    // The base of Ready with a scientist, two technicians and a machine gun, in the manufacture menu.
    static Game Workshop(Game g)
    {
        Ready(g).Do("click 1", "click 207", "click 1304", "click 1306", "click 1306", "click 1314", "click 1301", "click 200");
        Due(g);
        // 104 closes the message the skip brings; the base is then opened again in its manufacture
        // menu.
        return g.Do("click 104", "click 1", "click 205");
    }

    [Fact]
    public void J23_ReadyTimers()
    {
        using (Game g = new Game())
        {
            g.NewPlayer().Do("click 1", "click 203");
            // Four kinds go at x = 60t - 180, that is -120, -60, 60 and 120.
            foreach (int t in new[] { 1, 2, 4, 5 }) g.Put(t, 60 * t - 180, 40);
            g.Do("click 800", "click 200");
            Due(g);
            // All finished buildings come in one message, in the order they were put, followed by
            // the base name.
            Assert.Equal(Cs(g, 62) + "\r\nLiving quarters, Dining room, Showers, Laboratory\r\n" + Cs(g, 63) + " Alpha\r\n" + Cs(g, 64), Game.Message());
        }
    }

    // Rules and refusals ------------------------------------------------------------------------------

    // The one empty-name check serves the new game (J3), a new base and a rename (J16) too.
    [Fact]
    public void BaseNameFormRefusesEmptyNameAndCancels()
    {
        using (Game g = new Game())
        {
            // "type" with no text leaves the name empty, and 102 is refused by keeping the form
            // open.
            g.NewPlayer().Do("click 1", "click 212", "type BaseNameText", "click 102");
            Assert.True(Game.Shown("BaseNameForm"));
            // 103 cancels without founding anything.
            g.Do("click 103");
            Assert.True(Game.Shown("MenuBases"));
            Assert.Null(g.state.bases[1]);
        }
    }

    // The funds spent on bases and hiding them until founding, hiding and building are refused.
    [Fact]
    public void NotEnoughFundsToBuildFoundOrHide()
    {
        using (Game g = new Game())
        {
            g.NewPlayer().Do("click 1");            // 1000000 less the centre building (10000)
            NewBase(g, "Beta", 2);                  // a large base (400000) and its centre
            NewBase(g, "Gamma", 2);
            // 1000000 - 10000 - 2 × (400000 + 10000) = 170000.
            Assert.Equal(170000, g.Get<int>("funds"));
            // A medium base with its centre costs 210000, more than the 170000 left, so Cs 0 shows
            // and slot 3 stays empty.
            g.Do("click 214", "type BaseNameText Delta", "pick BaseNameSize 1", "click 102");
            Assert.True(Game.Shown("MenuBases"));
            Assert.Equal(Cs(g, 0), Game.Message()); // a medium one and its centre: 210000
            Assert.Null(g.state.bases[3]);
            g.Do("click 104", "click 211");
            // The first null slot is now 3, so NewBase presses 214.
            NewBase(g, "Delta", 0);
            g.Do("click 210", "click 104", "click 211", "click 210", "click 104");     // 30000 each
            // A small base and two hidings at 30000 leave 0, so the small base with its centre
            // took 110000.
            Assert.Equal(0, g.Get<int>("funds"));
            // With 0 funds, hiding Beta is refused and its fHidden stays 0; building is refused
            // the same way.
            g.Do("click 212", "click 210", "click 104");
            Assert.Equal(Cs(g, 0), Game.Message());
            Assert.Equal(0u, g.state.bases[1].fHidden);
            g.Do("click 104", "click 203", "click 801");
            Assert.Equal(Cs(g, 0), Game.Message());
        }
    }

    [Fact]
    public void PlacementRefusesOverlapOutsideTheBaseAndBack()
    {
        using (Game g = new Game())
        {
            // A piece taken and its message closed starts on the centre building, so the put
            // button is red and 830 places nothing.
            g.NewPlayer().Do("click 1", "click 203", "click 801", "click 104");
            RawImage put = Game.Object("MenuBuildButtonPut").GetComponent<RawImage>();
            Assert.Equal(Color.red, put.color);         // on the centre building
            g.Do("click 830");
            Assert.Single(g.state.bases[0].buildings);
            // Moving it left off the centre turns the button white.
            g.Do("drag 640 360 600 360");
            Assert.Equal(Color.white, put.color);
            g.Do("drag 640 360 1240 360", "click 830");     // beyond the half-width 45 of a small base
            Assert.Single(g.state.bases[0].buildings);
            Assert.True(Shown("MenuBuild", "MenuBuildButtonPut"));
            // Leaving while a piece is still held asks with Cs 160; after 104 the piece is dropped
            // and the build buttons come back.
            g.Do("click 800");
            Assert.Equal(Cs(g, 160), Game.Message());
            g.Do("click 104");
            Assert.True(Shown("MenuBuild", "MenuBuildButtons") && !Shown("MenuBuild", "MenuBuildButtonPut"));
            Assert.Single(g.state.bases[0].buildings);
        }
    }

    [Fact]
    public void BuildingsAndObjectsHaveTheirLimits()
    {
        using (Game g = new Game())
        {
            g.NewPlayer().Do("click 1", "click 203");
            server::Base b = g.state.bases[0];
            // 23 kind-1 buildings, 300 hundredths apart beside the centre, make 24 in all.
            for (int i = 0; i < 23; i++) b.buildings.Add(new server::Building { tip = 1, posX = (short)(i * 300 - 3000), posZ = -3000 });
            // 98 objects of kind 9 sit in rows of ten, x from -3000 to -300 and z from 0 to 2700.
            for (int i = 0; i < 98; i++) b.buildings2.Add(new server::Building { tip = 9, posX = (short)(i % 10 * 300 - 3000), posZ = (short)(i / 10 * 300) });
            g.Put(9, 60, 40);       // 99 objects
            g.Do("click 807");
            // The next building is refused, with the limit 24 between Cs 14 and Cs 15.
            Assert.Equal(Cs(g, 14) + "24" + Cs(g, 15), Game.Message());
            g.Do("click 104");
            g.Put(10, 120, 40);     // 100
            g.Do("click 811");
            // At 100 objects the next one is refused the same way, and none is added.
            Assert.Equal(Cs(g, 14) + "100" + Cs(g, 15), Game.Message());
            Assert.Equal(100, b.buildings2.Count);
        }
    }

    [Fact]
    public void DismantleRefusesTheOnlyBaseAndRoomInUseAndTellsBuildTime()
    {
        using (Game g = new Game())
        {
            Ready(g).Do("click 1", "click 207", "click 1304", "click 1301", "click 203").Do(Touch(0, 0));
            // With Alpha the only base, touching its centre gives Cs 78 and Cs 80 and no cancel
            // button.
            Assert.Equal(Cs(g, 78) + "\r\n" + Cs(g, 80), Game.Message());
            Assert.False(Game.Shown("MessageButtonCancel"));
            g.Do("click 104").Do(Touch(g, 1));      // the living quarters
            // The living quarters in use can't be dismantled (Cs 81).
            Assert.Equal("Living quarters\r\n\r\n" + Cs(g, 81), Game.Message());
            g.Do("click 104");
            // A new living quarters at (0, 100) becomes building index 8 and is still under
            // construction.
            g.Put(1, 0, 100);
            g.Do(Touch(g, 8));                      // under construction
            // Touching it tells its build time, 1, and offers to dismantle it.
            Assert.Equal(Cs(g, 130) + " Living quarters.\n" + Cs(g, 131) + " 1 " + Cs(g, 132) + ".\r\n\r\n" + Cs(g, 82), Game.Message());
            // 105 declines, so all nine buildings stay.
            g.Do("click 105");
            Assert.Equal(9, g.state.bases[0].buildings.Count);
        }
    }

    [Fact]
    public void ResearchNeedsLabPlacesAndScientistsAndRevertsOnBack()
    {
        using (Game g = new Game())
        {
            g.NewPlayer().Do("click 1", "click 203");
            foreach (int t in new[] { 1, 2, 4, 5 }) g.Put(t, 60 * t - 180, 40);
            // The laboratory is put but not finished, so research is refused with Cs 21.
            g.Do("click 800", "click 204", "click 901");     // the laboratory is not finished
            Assert.Equal(Cs(g, 21), Game.Message());
            g.Do("click 104", "click 900", "click 200");
            Due(g);
            g.Do("click 104", "click 1", "click 204", "click 901");
            // Once the laboratory is finished but there are no scientists, research is refused
            // with Cs 22.
            Assert.Equal(Cs(g, 22), Game.Message());
            g.Do("click 104", "click 900", "click 207", "click 1304", "click 1304", "click 1301", "click 204", "click 901", "click 710 31", "click 903");
            Assert.Equal("1", Game.Text("ResearchCount1"));
            // The first 902 raises the count to 2; the second is refused with Cs 22.
            g.Do("click 902", "click 902");
            Assert.Equal(Cs(g, 22), Game.Message());
            Assert.Equal("2", Game.Text("ResearchCount1"));
            g.Do("click 104", "click 900");
            // Leaving unconfirmed asks with Cs 160.
            Assert.Equal(Cs(g, 160), Game.Message());
            g.Do("click 104", "click 204");
            // After 104 the menu shows the server's count of 1 again.
            Assert.Equal("1", Game.Text("ResearchCount1"));
            Assert.Equal(1, g.state.bases[0].research[0].count);
        }
    }

    [Fact]
    public void ResearchFinishedTellsResearchCompleteForEveryKind()
    {
        using (Game g = new Game())
        {
            Ready(g);
            server::Player p = g.state;
            p.technology[28] = p.technology[29] = 1;        // kinds 29 and 30 known, an artefact of kind 26 in store
            // arm keeps the kind shifted left by 8, so 26 << 8 = 6656.
            p.bases[0].store.Add(new server::Item { arm = 26 << 8, count = 1 });
            g.Do("click 1", "click 207", "click 1304", "click 1301", "click 204", "click 901", "click 710 282", "click 900", "click 200");
            Due(g);
            // The message starts with Cs 67, a blank line and Cs 68.
            Assert.StartsWith(Cs(g, 67) + "\r\n\r\n" + Cs(g, 68), Game.Message());
        }
    }

    [Fact]
    public void ManufactureNeedsFundsAndTechniciansAndRevertsOnBack()
    {
        using (Game g = new Game())
        {
            Workshop(g);
            g.state.funds = 500;       // the answer to the first order brings it
            g.Do("click 1101", "click 710 1", "click 710 1", "click 104", "click 1101", "click 710 1", "click 710 1", "click 104");
            // The second identical order finds 500 too little: Cs 0 shows and the server still
            // holds one product.
            Assert.Equal(Cs(g, 0), Game.Message());
            Assert.Single(g.state.bases[0].product);
            g.Do("click 104", "click 1102", "click 1102");
            // The first 1102 raises the count to 2; the second is refused with Cs 24.
            Assert.Equal(Cs(g, 24), Game.Message());
            Assert.Equal("2", Game.Text("ManufactureCount1"));
            g.Do("click 104", "click 1100");
            // Leaving asks with Cs 160.
            Assert.Equal(Cs(g, 160), Game.Message());
            g.Do("click 104", "click 205");
            // After 104 the count is back to 1.
            Assert.Equal("1", Game.Text("ManufactureCount1"));
        }
    }
}
