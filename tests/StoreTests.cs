extern alias server;
using System;
using System.Linq;
using Xunit;

// Purchase, sale and transfer (J24-J26); soldiers, their equipment, hospital and helicopter crews (J27-J30).
public class StoreTests
{
    // Build buttons 800 + type: 1 living, 2 dining, 3 hospital, 4 showers, 5 laboratory, 6 store, 8 helipad.
    // A new player whose first base has these buildings finished (skip time), at the bases menu.
    static Game Built(params int[] types)
    {
        Game g = new Game().NewPlayer().Do("click 1");
        Build(g, types);
        return g;
    }

    static void Build(Game g, params int[] types)
    {
        g.Do("click 203");
        // Counts both building counters of the shown base, so the new buildings go after every one
        // already there.
        TalbeVan.Base b = Bases(g)[g.Get<byte>("nomBase")];
        int k = b.countBuildings + b.countBuildings2;      // each put beside the others
        foreach (int t in types)
        {
            // Seven places to a row, 60 pixels apart, starting 180 left of the centre: k = 0 drags
            // by (-180, 40), k = 6 by (180, 40) and k = 7 by (-180, 100).
            g.Put(t, 60 * (k % 7) - 180, 40 + 60 * (k / 7));
            k++;
        }
        // These clicks leave the build menu for the main menu, where Skip presses its skip time
        // button.
        g.Do("click 800", "click 200");
        Skip(g);
    }

    // Skips time (main menu) until the buildings and research under way are done, then shows the bases.
    static void Skip(Game g)
    {
        // At most six skips; the loop ends early once no base has an unfinished building or
        // research under way.
        for (int i = 0; i < 6 && Array.Exists(Bases(g), b => b.fNotReady || b.countResearch > 0); i++)
        {
            g.Do("click 14");
            // A skip can bring messages, such as a finished building's report, which must be
            // closed before the next click.
            Ok(g);
        }
        g.Do("click 1");
    }

    // Closes the messages shown, answering OK.
    static void Ok(Game g)
    {
        // Presses OK up to six times while a message shows.
        for (int i = 0; i < 6 && Game.Shown("Message"); i++) g.Do("click 104");
    }

    // A purchase of these + buttons, sent.
    static void Buy(Game g, params int[] buttons)
    {
        g.Do("click 207");
        foreach (int b in buttons) g.Do("click " + b);
        // 1301 sends the purchase and returns to the bases menu, whereas 1300 leaves and asks for
        // confirmation if anything was chosen.
        g.Do("click 1301");
    }

    // Research of these codes (256 + item type for a stored item, which it uses up; 31 medicine), finished by skipping time.
    static void Research(Game g, params int[] codes)
    {
        g.Do("click 204");
        // Each code needs its own 901 followed by a chooser pick with 710; with no codes, Research
        // only opens and closes the menu and then skips time.
        foreach (int c in codes) g.Do("click 901", "click 710 " + c);
        g.Do("click 900", "click 200");
        Skip(g);
    }

    static TalbeVan.Base[] Bases(Game g)
    {
        // The client's own copy, as the last answer set it; g.state is the server's.
        return g.Get<TalbeVan.Base[]>("bases");
    }

    static TalbeVan.Soldier[] Soldiers(Game g)
    {
        return g.Get<TalbeVan.Soldier[]>("soldiers");
    }

    // J24, and the base info's counts (J18)
    [Fact]
    public void PurchaseHiresStaffAndBuysHelicopterAndItems()
    {
        using (Game g = Built(1, 2, 4, 6, 8))
        {
            // 1302, 1304 and 1306 hire a soldier, a scientist and a technician, as their count
            // fields in the later tests show, and 1308 buys a helicopter.
            g.Do("click 207", "click 1302", "click 1304", "click 1306", "click 1308", "click 1314", "click 1322");
            Assert.Equal("Funds: 940000", Game.Text("TextPurchaseFunds"));
            Assert.Equal("Purchase total: 132000", Game.Text("TextPurchaseSum"));
            g.Do("click 1301");
            Assert.Equal(940000 - 132000, g.Get<int>("funds"));
            Assert.True(Game.Shown("MenuBases"));
            g.Do("click 201");
            // Each reads used against room: 3:4 is three people in one living quarters of 4, and
            // 1:1 is one helicopter on one helipad.
            Assert.Equal("3:4", Game.Text("TextLiving/TextInfo"));
            Assert.Equal("1:1", Game.Text("TextHelipad/TextInfo"));
            Assert.Equal("2:64", Game.Text("TextStores/TextInfo"));
        }
    }

    // J25
    [Fact]
    public void SaleTakesTheMarkedRows()
    {
        using (Game g = Built(1, 2, 4, 6))
        {
            Buy(g, 1302, 1314, 1316);
            g.Do("click 208");
            Assert.Equal("Machine gun m1", Game.Text("MenuSellContent/262144"));
            // Rows 0, 3 and 4 are marked; the base and the server's soldier list then come out
            // empty, so these rows cover the soldier and both items.
            g.Do("click 1402 0", "click 1402 3", "click 1402 4");
            Assert.Equal("Sale total: 1000", Game.Text("TextSellSum"));
            g.Do("click 1401");
            Assert.True(Game.Shown("MenuBases"));
            Assert.Equal(0, Bases(g)[0].countSoldiers + Bases(g)[0].countStore);
            Assert.Empty(g.state.soldiers);
        }
    }

    // J26
    [Fact]
    public void TransferMovesRowsToTheOtherBase()
    {
        using (Game g = Built(1, 2, 4, 6))
        {
            Buy(g, 1302, 1314);
            // The second base starts with its centre building only, and Build(g, 6) gives it the
            // store the transferred gun needs.
            g.Do("click 212", "type BaseNameText Beta", "click 102", "click 830", "click 800");
            Build(g, 6);
            g.Do("click 211", "click 209", "click 710 1");
            Assert.True(Game.Shown("MenuTransfer"));
            Assert.Equal("Machine gun m1", Game.Text("MenuTransferContent/262144"));
            g.Do("click 1602 3");
            Assert.Equal("Transfer cost: 100", Game.Text("TextTransferSum"));
            g.Do("click 1601");
            Assert.True(Game.Shown("MenuBases"));
            Assert.Equal(0, Bases(g)[0].countStore);
            // arm keeps the item type above the low eight bits, so 256 is type 1, the machine gun,
            // with a zero low byte.
            Assert.Equal(256, g.state.bases[1].store[0].arm);
        }
    }

    // J27
    [Fact]
    public void SoldierListsLeadToTheSoldierPage()
    {
        using (Game g = Built(1, 2, 4, 8))
        {
            Buy(g, 1302, 1302, 1308);
            g.Do("click 202");
            // No one has boarded yet, so the helicopter entry reads 0+0; entry 100 lists the
            // soldiers outside any helicopter, as nomerHelicopter 100 marks in the crew test.
            Assert.Equal("Light helicopter 1  (0+0)", Game.Choice(0));
            g.Do("click 710 100");
            Assert.True(Game.Shown("MenuSoldiers"));
            string first = Game.Text("MenuSoldiersContent/MenuSoldiersSoldier(Clone)/0/MenuSoldiersButtonNameText");
            string second = Game.Text("MenuSoldiersContent/MenuSoldiersSoldier(Clone)/1/MenuSoldiersButtonNameText");
            g.Do("click 701 0");
            Assert.True(Game.Shown("MenuSoldier"));
            Assert.Equal(first, Game.Text("MenuSoldierHeader"));
            Assert.Equal("No helicopter", Game.Text("MenuSoldierHelicopter/TextInfo"));
            // 1511 steps to the next soldier of the list the page was opened from, and 1500 goes
            // back to that list.
            g.Do("click 1511");
            Assert.Equal(second, Game.Text("MenuSoldierHeader"));
            g.Do("click 1500");
            Assert.True(Game.Shown("MenuSoldiers"));
            g.Do("click 700");
            Assert.True(Game.Shown("MenuBases"));
        }
    }

    // J28
    [Fact]
    public void SoldierTakesWeaponAmmunitionMedkitAndSmoke()
    {
        using (Game g = Built(1, 2, 4, 5, 6))
        {
            // Armour is neither bought nor made from the start: the server's store gets two, the purchase answer brings
            // them. The research takes one.
            g.state.bases[0].store.Add(new server::Item { arm = 13 << 8, count = 2 });
            Buy(g, 1302, 1304, 1304, 1304, 1314, 1316, 1316, 1322, 1324);
            // After this research one of the two armours remains, and the chooser lists it as
            // entry 13, under its type.
            Research(g, 269);
            g.Do("click 202", "click 710 100", "click 701 0");
            Assert.True(Game.Shown("MenuSoldierContent/256"));
            g.Do("click 1514");
            Assert.Equal("Light armour (store) m1", Game.Choice(13));
            g.Do("click 710 13");
            Assert.Equal("Light armour m1", Game.Text("MenuSoldierButtonShield/MenuSoldierButtonShieldText"));
            // 1510 256 takes the gun, 1502 ammunition, 1520 a medkit and 1540 smoke; read by type,
            // they sit in slots 0, 3, 4 and 5.
            g.Do("click 1510 256", "click 1502", "click 1520", "click 1540");
            Assert.Equal("Machine gun m1", Game.Text("MenuSoldierArm0/Text"));
            Assert.Equal("1", Game.Text("MenuSoldierAmm0/Text"));
            Assert.Equal("1", Game.Text("MenuSoldierMedi0/Text"));
            Assert.Equal("1", Game.Text("MenuSoldierSmoke0/Text"));
            Assert.Equal(new[] { 1, 0, 0, 2, 23, 24, 0, 0, 0, 0, 0, 0 }, Soldiers(g)[0].arm.Select(a => a >> 8));
            // Giving the weapon back with 1501 empties slot 0 and also the ammunition in slot 3,
            // while the medkit and smoke stay.
            g.Do("click 1501");
            Assert.False(Game.Shown("MenuSoldierArm0"));
            Assert.Equal(new[] { 0, 0, 0, 0, 23, 24, 0, 0, 0, 0, 0, 0 }, Soldiers(g)[0].arm.Select(a => a >> 8));
        }
    }

    // J29
    [Fact]
    public void HospitalTakesASoldierAndGivesHimBack()
    {
        using (Game g = Built(1, 2, 3, 4, 5))
        {
            Buy(g, 1302, 1304);
            g.Do("click 202", "click 710 100", "click 701 0");
            Assert.False(Game.Shown("ButtonSoldierToHospital"));
            g.Do("click 1500", "click 700");
            Research(g, 31);
            g.Do("click 202", "click 710 100", "click 701 0");
            string name = Game.Text("MenuSoldierHeader");
            g.Do("click 1513");
            Assert.Equal("Send " + name + " to the hospital?", Game.Message());
            g.Do("click 104");
            Assert.True(Game.Shown("MenuSoldiers"));
            Assert.Equal(name, Game.Text("MenuSoldiersContent/MenuSoldiersWounded(Clone)"));
            // A nonzero ready marks the stay; the next skip reaches it, reports the soldier by
            // name and sets ready back to 0.
            Assert.NotEqual(0u, Soldiers(g)[0].ready);
            g.Do("click 700", "click 200", "click 14");
            Assert.Contains(name, Game.Message());
            Assert.Equal(0u, Soldiers(g)[0].ready);
        }
    }

    // J30
    [Fact]
    public void CrewBoardsAndLeavesTheHelicopter()
    {
        using (Game g = Built(1, 2, 4, 8))
        {
            Buy(g, 1302, 1302, 1308);
            g.Do("click 202", "click 710 0");
            Assert.Equal("Light helicopter 1", Game.Text("MenuHelicopter/Header"));
            g.Do("click 2203 1");
            // Boarding moves one place from free to used: 7 free and 1 used, out of 8 in all.
            Assert.Equal("Free places: 7+0", Game.Text("MenuHelicopterAvailableText"));
            Assert.Equal("Used places: 1+0", Game.Text("MenuHelicopterUsedText"));
            // A crew member's nomerHelicopter is the helicopter's index, 0 here.
            Assert.Equal(0, Soldiers(g)[1].nomerHelicopter);
            g.Do("click 2203 1");
            Assert.Equal("Used places: 0+0", Game.Text("MenuHelicopterUsedText"));
            Assert.Equal(100, Soldiers(g)[1].nomerHelicopter);
            Assert.Equal(100, g.state.soldiers[1].nomerHelicopter);
        }
    }

    [Fact]
    public void PurchaseRefusesWhatTheBaseHasNoRoomFor()
    {
        using (Game g = Built())
        {
            // Only the centre building exists, so the first soldier and the first helicopter are
            // both refused; each message needs 104 before the next click.
            g.Do("click 207", "click 1302");
            Assert.Equal("Not enough living quarters. Each holds 4 people.", Game.Message());
            g.Do("click 104", "click 1308");
            Assert.Equal("Not enough helipads. Each helipad holds one helicopter.", Game.Message());
            // Pressing 1303 and 1321 with nothing chosen leaves the total at 0, so 1300 then
            // leaves without asking.
            g.Do("click 104", "click 1303", "click 1321");
            Assert.Equal("Purchase total: 0", Game.Text("TextPurchaseSum"));
            g.Do("click 1300");
            Assert.True(Game.Shown("MenuBases"));
            Build(g, 1);
            g.Do("click 207", "click 1304");
            Assert.Equal("Not enough dining rooms. Each serves 16 people.", Game.Message());
            g.Do("click 104", "click 1300");
            Build(g, 2);
            g.Do("click 207", "click 1306");
            Assert.Equal("Not enough showers. Each serves 30 people.", Game.Message());
            g.Do("click 104", "click 1300");
            Build(g, 4, 6);
            g.Do("click 207");
            // 64 fuel fill one store of 64 places; the 65th is refused.
            for (int i = 0; i < 64; i++) g.Do("click 1320");
            g.Do("click 1320");
            Assert.Equal("Not enough room in the store.", Game.Message());
            // One living quarters holds 4 people, so the fifth technician is refused and the count
            // stays at 4.
            g.Do("click 104", "click 1306", "click 1306", "click 1306", "click 1306", "click 1306");
            Assert.Equal("Not enough living quarters. Each holds 4 people.", Game.Message());
            g.Do("click 104");
            Assert.Equal("64", Game.Text("PurchaseFuelCount"));
            Assert.Equal("4", Game.Text("PurchaseTechnicianCount"));
            g.Do("click 1300");
            Assert.Equal("Leave without saving your changes?", Game.Message());
            // Leaving with 104 drops the purchase, so the server still has no technicians.
            g.Do("click 104");
            Assert.True(Game.Shown("MenuBases"));
            Assert.Equal(0, g.state.bases[0].countTechnicians);
        }
    }

    [Fact]
    public void PurchaseKeepsTheSoldierCapAndTheFunds()
    {
        // Six living quarters, two dining rooms and showers give room for more than 20 soldiers,
        // so only the base's own cap refuses the 21st.
        using (Game g = Built(1, 1, 1, 1, 1, 1, 2, 2, 4))
        {
            g.Do("click 207");
            for (int i = 0; i < 20; i++) g.Do("click 1302");
            g.Do("click 1302");
            Assert.Equal("A base can hold at most 20 soldiers.", Game.Message());
            g.Do("click 104");
            Assert.Equal("20", Game.Text("PurchaseSoldiersCount"));
            g.state.funds = 215000;                 // 15000 after the soldiers
            g.Do("click 1301", "click 207");
            Assert.Equal("Funds: 15000", Game.Text("TextPurchaseFunds"));
            // The first scientist is taken and the second refused, so one scientist costs no more
            // than 15000 and two cost more.
            g.Do("click 1304", "click 1304");
            Assert.Equal("Not enough funds.", Game.Message());
            g.Do("click 104");
            Assert.Equal("1", Game.Text("PurchaseScientistCount"));
            Assert.Equal(20, Bases(g)[0].countSoldiers);
        }
    }

    [Fact]
    public void SaleKeepsACrewedHelicopterAndBusyScientists()
    {
        using (Game g = Built(1, 2, 4, 5, 8))
        {
            Buy(g, 1302, 1304, 1304, 1308);
            // Research 31 is started but not skipped to its end, so the scientists are busy while
            // the sale menu is open.
            g.Do("click 204", "click 901", "click 710 31", "click 900");
            // Soldier 0 boards helicopter 0 before the sale menu opens, so row 3 meets a crewed
            // helicopter.
            g.Do("click 202", "click 710 0", "click 2203 0", "click 2200", "click 208");
            Assert.Equal("1", Game.Text("MenuSellContent/65536/SellCount"));
            g.Do("click 1402 3");
            Assert.Equal("This helicopter still has a crew. Take the crew off first.", Game.Message());
            g.Do("click 104", "click 1402 1", "click 1402 1");
            Assert.Equal("0", Game.Text("MenuSellContent/65536/SellCount"));
            Assert.Equal("1", Game.Text("MenuSellContent/196608/SellCount"));
            g.Do("click 1400");
            Assert.Equal("Leave without saving your changes?", Game.Message());
            g.Do("click 104");
            Assert.True(Game.Shown("MenuBases"));
            Assert.Equal(2, g.state.bases[0].countScientists);
        }
    }

    [Fact]
    public void TransferRefusesWhatTheOtherBaseCannotTake()
    {
        using (Game g = Built(1, 2, 4, 6, 8))
        {
            // Row 0 is the soldier, row 3 the helicopter and row 4 the gun, as the refusal message
            // each one gets at the bare second base shows.
            Buy(g, 1302, 1308, 1314);
            g.Do("click 209");
            Assert.Equal("You need a second base to transfer anything.", Game.Message());
            g.Do("click 104", "click 212", "type BaseNameText Beta", "click 102", "click 830", "click 800");
            g.Do("click 211", "click 209", "click 710 1", "click 1602 0");
            Assert.Equal("Not enough living quarters. Each holds 4 people.", Game.Message());
            g.Do("click 104", "click 1602 3");
            Assert.Equal("Not enough helipads. Each helipad holds one helicopter.", Game.Message());
            g.Do("click 104", "click 1602 4");
            Assert.Equal("Not enough room in the store.", Game.Message());
            g.Do("click 104", "click 1600");
            Assert.True(Game.Shown("MenuBases"));
            // Soldier 0 boards the helicopter and the base then gets every building kind, leaving
            // the crew as the only reason to refuse row 3.
            g.Do("click 202", "click 710 0", "click 2203 0", "click 2200", "click 212");
            Build(g, 1, 2, 4, 6, 8);
            g.Do("click 211", "click 209", "click 710 1", "click 1602 3");
            Assert.Equal("This helicopter still has a crew. Take the crew off first.", Game.Message());
            g.Do("click 104", "click 1600");
            g.state.funds = 2000;                   // 1000 after the magazine
            Buy(g, 1316);
            // With 1000 left, row 4 brings the cost to 100 and row 0 is refused for funds, so the
            // cost stays at 100.
            g.Do("click 209", "click 710 1", "click 1602 4", "click 1602 0");
            Assert.Equal("Not enough funds.", Game.Message());
            g.Do("click 104");
            Assert.Equal("Transfer cost: 100", Game.Text("TextTransferSum"));
            g.Do("click 1600");
            Assert.Equal("Leave without saving your changes?", Game.Message());
            g.Do("click 104");
            Assert.True(Game.Shown("MenuBases"));
            Assert.Empty(g.state.bases[1].store);
        }
    }

    [Fact]
    public void SoldierRefusesFullHandsFullBeltAndAFullStore()
    {
        using (Game g = Built(1, 2, 4, 5, 6))
        {
            // The low byte of arm holds the medkit's charges: 23 << 8 | 4 is a medkit with 4
            // charges, as the return question reads.
            g.state.bases[0].store.Add(new server::Item { arm = 23 << 8 | 4, count = 1 });     // a used medkit
            Buy(g, 1302, 1304, 1304, 1314, 1314, 1314, 1314, 1316, 1316, 1316, 1316, 1316, 1316, 1316, 1316);
            Research(g);
            g.Do("click 202", "click 710 100", "click 701 0", "click 1520", "click 1530");
            Assert.Equal("This medkit has 4 of 10 charges left. Return it to the store?", Game.Message());
            // 105 answers no and keeps the medkit; 104 answers yes and returns it to the store.
            g.Do("click 105");
            Assert.Equal("1", Game.Text("MenuSoldierMedi0/Text"));
            g.Do("click 1530", "click 104");
            Assert.Equal("0", Game.Text("MenuSoldierMedi0/Text"));
            // Three guns are taken and the fourth finds no free slot.
            g.Do("click 1510 256", "click 1510 256", "click 1510 256", "click 1510 256");
            Assert.Equal("The soldier has no free slot.", Game.Message());
            g.Do("click 104", "click 1541");
            Assert.Null(Game.Message());
            g.Do("click 1520");
            // With the medkit back on, eight ammunition fit and the ninth has no slot.
            for (int i = 0; i < 8; i++) g.Do("click 1502");
            Assert.Equal("8", Game.Text("MenuSoldierAmm0/Text"));
            Assert.Equal("1", Game.Text("MenuSoldierMedi0/Text"));
            g.Do("click 1502");
            Assert.Equal("The soldier has no free slot.", Game.Message());
            g.Do("click 104", "click 1500", "click 700");
            // 64 fuel fill the store, so the gun given back with 1501 has nowhere to go and slot 0
            // keeps type 1.
            Buy(g, Enumerable.Repeat(1320, 64).ToArray());
            g.Do("click 202", "click 710 100", "click 701 0", "click 1501");
            Assert.Equal("Not enough room in the store.", Game.Message());
            g.Do("click 104");
            Assert.Equal(256, Soldiers(g)[0].arm[0]);
        }
    }

    [Fact]
    public void NextAndPreviousSkipOtherCrewsAndWoundedAndTheHospitalFills()
    {
        using (Game g = Built(1, 2, 3, 4, 5, 8))
        {
            Buy(g, 1302, 1302, 1302, 1304, 1308);
            Research(g, 31);
            string[] name = new string[3];
            g.Do("click 202", "click 710 100");
            for (int i = 0; i < 3; i++) name[i] = Game.Text("MenuSoldiersContent/MenuSoldiersSoldier(Clone)/" + i + "/MenuSoldiersButtonNameText");
            // Soldiers 0 and 2 board helicopter 0 and the page opens on soldier 0 from its crew;
            // next then goes to soldier 2 and back to soldier 0, passing over soldier 1.
            g.Do("click 700", "click 202", "click 710 0", "click 2203 0", "click 2203 2", "click 701 0", "click 1511");
            Assert.Equal(name[2], Game.Text("MenuSoldierHeader"));
            g.Do("click 1511");
            Assert.Equal(name[0], Game.Text("MenuSoldierHeader"));
            // Sent to the hospital, soldier 0 leaves the crew and the page returns to the
            // helicopter, now with one place used.
            g.Do("click 1513", "click 104");
            Assert.True(Game.Shown("MenuHelicopter"));
            Assert.Equal("Used places: 1+0", Game.Text("MenuHelicopterUsedText"));
            g.Do("click 2200", "click 202", "click 710 100", "click 701 1", "click 1512");
            Assert.Equal(name[2], Game.Text("MenuSoldierHeader"));
            g.Do("click 1511");
            Assert.Equal(name[1], Game.Text("MenuSoldierHeader"));
            // The armour chooser left open over the list: the list's buttons wait for it to close.
            g.Do("click 1514", "click 1500", "click 701 0", "click 700");
            Assert.True(Game.Shown("MenuSoldiers") && Game.Shown("MenuChoose"));
            Assert.False(Game.Shown("MenuSoldier"));
            // Soldier 1 goes to the hospital after soldier 0, and soldier 2 is then refused and
            // keeps ready 0.
            g.Do("click 106", "click 701 1", "click 1513", "click 104", "click 701 2", "click 1513");
            Assert.Equal("The hospital is full.", Game.Message());
            g.Do("click 104");
            Assert.Equal(0u, Soldiers(g)[2].ready);
        }
    }

    [Fact]
    public void HelicopterTakesCrewAndVehiclesUpToItsPlaces()
    {
        using (Game g = Built(1, 1, 1, 2, 4, 6, 8, 8))
        {
            // A stored item of type 25 is a vehicle: loaded with 2203 1000, it becomes an entry in
            // the soldier list with shield 25, and taking it off returns it to the store.
            g.state.bases[0].store.Add(new server::Item { arm = 25 << 8, count = 2 });
            Buy(g, 1302, 1302, 1302, 1302, 1302, 1302, 1302, 1302, 1302, 1308, 1310);
            g.Do("click 202", "click 710 0");
            for (int i = 0; i < 8; i++) g.Do("click 2203 " + i);
            Assert.Equal("Free places: 0+0", Game.Text("MenuHelicopterAvailableText"));
            g.Do("click 2203 8");
            Assert.Equal("There is no room for it in this helicopter.", Game.Message());
            g.Do("click 104", "click 2200", "click 202", "click 710 1", "click 2203 1000");
            Assert.Equal("Free places: 16+0", Game.Text("MenuHelicopterAvailableText"));
            Assert.Equal(1, Bases(g)[0].store[0].count);
            int v = Array.FindIndex(Soldiers(g), s => s.shield == 25);
            Assert.Equal(1, Soldiers(g)[v].nomerHelicopter);
            g.Do("click 2203 1000");
            Assert.Equal("There is no room for it in this helicopter.", Game.Message());
            // Taking the vehicle off removes its entry, so the server's list is back to the nine
            // soldiers bought.
            g.Do("click 104", "click 2203 " + v);
            Assert.Equal("Free places: 16+1", Game.Text("MenuHelicopterAvailableText"));
            Assert.Equal(2, Bases(g)[0].store[0].count);
            Assert.Equal(9, g.state.soldiers.Count);
            // a damaged vehicle leaves only once that is confirmed
            g.Do("click 2203 1000");
            v = Array.FindIndex(Soldiers(g), s => s.shield == 25);
            // Only the client's copy is changed, and that is enough for the question to be asked;
            // the server's entry goes only after 104.
            Soldiers(g)[v].health = 10;
            g.Do("click 2203 " + v);
            Assert.Equal("This vehicle is damaged. Take it off the helicopter anyway?", Game.Message());
            Assert.Equal(10, g.state.soldiers.Count);
            g.Do("click 104");
            Assert.Equal(9, g.state.soldiers.Count);
            Assert.Equal(2, Bases(g)[0].store[0].count);
        }
    }
}
