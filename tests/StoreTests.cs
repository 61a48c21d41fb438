extern alias server;
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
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
        foreach (int t in types) g.Do("click " + (800 + t), "click 104", "click 830");
        g.Do("click 800", "click 200");
        Skip(g);
    }

    // Skips time (main menu) until the buildings and research under way are done, then shows the bases.
    static void Skip(Game g)
    {
        for (int i = 0; i < 6 && Array.Exists(Bases(g), b => b.fNotReady || b.countResearch > 0); i++)
        {
            g.Do("click 14");
            Ok(g);
        }
        g.Do("click 1");
    }

    // Closes the messages shown, answering OK.
    static void Ok(Game g)
    {
        for (int i = 0; i < 6 && Shown("Message"); i++) g.Do("click 104");
    }

    // A purchase of these + buttons, sent.
    static void Buy(Game g, params int[] buttons)
    {
        g.Do("click 207");
        foreach (int b in buttons) g.Do("click " + b);
        g.Do("click 1301");
    }

    // Research of these codes (256 + item type for a stored item, 31 medicine), finished by skipping time.
    static void Research(Game g, params int[] codes)
    {
        g.Do("click 204");
        foreach (int c in codes) g.Do("click 901", "click 710 " + c);
        g.Do("click 900", "click 200");
        Skip(g);
    }

    static TalbeVan.Base[] Bases(Game g)
    {
        return g.Get<TalbeVan.Base[]>("bases");
    }

    static TalbeVan.Soldier[] Soldiers(Game g)
    {
        return g.Get<TalbeVan.Soldier[]>("soldiers");
    }

    // The server stand-in's state of the player.
    static server::Player State(Game g)
    {
        return (server::Player)typeof(server::GameServer).GetField("player", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(g.server);
    }

    static string Message()
    {
        return Shown("Message") ? Text("MessageText") : null;
    }

    // The object at this path (or at the end of a longer one), as the player prints it.
    static GameObject Find(string path)
    {
        return GameObject.all.FindLast(o => o.path == path || o.path.EndsWith("/" + path));
    }

    static string Text(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }

    static bool Shown(string path)
    {
        GameObject o = Find(path);
        return o != null && o.activeInHierarchy;
    }

    [Fact]
    public void PurchaseHiresStaffAndBuysHelicopterAndItems()
    {
        using (Game g = Built(1, 2, 4, 6, 8))
        {
            g.Do("click 207", "click 1302", "click 1304", "click 1306", "click 1308", "click 1314", "click 1322");
            Assert.Equal("Purchase total: 132000", Text("TextPurchaseSum"));
            g.Do("click 1301");
            Assert.True(Shown("MenuBases"));
            g.Do("click 201");
            Assert.Equal("3:4", Text("TextLiving/TextInfo"));
            Assert.Equal("1:1", Text("TextHelipad/TextInfo"));
            Assert.Equal("2:64", Text("TextStores/TextInfo"));
        }
    }

    [Fact]
    public void SaleTakesTheMarkedRows()
    {
        using (Game g = Built(1, 2, 4, 6))
        {
            Buy(g, 1302, 1314, 1316);
            g.Do("click 208");
            Assert.Equal("Machine gun m1", Text("MenuSellContent/262144"));
            g.Do("click 1402 0", "click 1402 3", "click 1402 4");
            Assert.Equal("Sale total: 1000", Text("TextSellSum"));
            g.Do("click 1401");
            Assert.True(Shown("MenuBases"));
            Assert.Equal(0, Bases(g)[0].countSoldiers + Bases(g)[0].countStore);
            Assert.Empty(State(g).soldiers);
        }
    }

    [Fact]
    public void TransferMovesRowsToTheOtherBase()
    {
        using (Game g = Built(1, 2, 4, 6))
        {
            Buy(g, 1302, 1314);
            g.Do("click 212", "type BaseNameText Beta", "click 102", "click 830", "click 800");
            Build(g, 6);
            g.Do("click 211", "click 209", "click 710 1");
            Assert.True(Shown("MenuTransfer"));
            Assert.Equal("Machine gun m1", Text("MenuTransferContent/262144"));
            g.Do("click 1602 3");
            Assert.Equal("Transfer cost: 100", Text("TextTransferSum"));
            g.Do("click 1601");
            Assert.True(Shown("MenuBases"));
            Assert.Equal(0, Bases(g)[0].countStore);
            Assert.Equal(256, State(g).bases[1].store[0].arm);
        }
    }

    [Fact]
    public void SoldierListsLeadToTheSoldierPage()
    {
        using (Game g = Built(1, 2, 4, 8))
        {
            Buy(g, 1302, 1302, 1308);
            g.Do("click 202");
            Assert.Equal("Light helicopter 1  (0+0)", Text("MenuChooseContent/0/Text"));
            g.Do("click 710 100");
            Assert.True(Shown("MenuSoldiers"));
            string first = Text("MenuSoldiersContent/MenuSoldiersSoldier(Clone)/0/MenuSoldiersButtonNameText");
            string second = Text("MenuSoldiersContent/MenuSoldiersSoldier(Clone)/1/MenuSoldiersButtonNameText");
            g.Do("click 701 0");
            Assert.True(Shown("MenuSoldier"));
            Assert.Equal(first, Text("MenuSoldierHeader"));
            Assert.Equal("No helicopter", Text("MenuSoldierHelicopter/TextInfo"));
            g.Do("click 1511");
            Assert.Equal(second, Text("MenuSoldierHeader"));
            g.Do("click 1500");
            Assert.True(Shown("MenuSoldiers"));
            g.Do("click 700");
            Assert.True(Shown("MenuBases"));
        }
    }

    [Fact]
    public void SoldierTakesWeaponAmmunitionMedkitAndSmoke()
    {
        using (Game g = Built(1, 2, 4, 5, 6))
        {
            // Armour is neither bought nor made from the start: the server's store gets one, the purchase answer brings it.
            State(g).bases[0].store.Add(new server::Item { arm = 13 << 8, count = 1 });
            Buy(g, 1302, 1304, 1304, 1304, 1314, 1316, 1316, 1322, 1324);
            Research(g, 257, 258, 269);
            g.Do("click 202", "click 710 100", "click 701 0");
            Assert.True(Shown("MenuSoldierContent/256"));
            g.Do("click 1514");
            Assert.Equal("Light armour (store) m1", Text("MenuChooseContent/13/Text"));
            g.Do("click 710 13");
            Assert.Equal("Light armour m1", Text("MenuSoldierButtonShield/MenuSoldierButtonShieldText"));
            g.Do("click 1510 256", "click 1502", "click 1520", "click 1540");
            Assert.Equal("Machine gun m1", Text("MenuSoldierArm0/Text"));
            Assert.Equal("1", Text("MenuSoldierAmm0/Text"));
            Assert.Equal("1", Text("MenuSoldierMedi0/Text"));
            Assert.Equal("1", Text("MenuSoldierSmoke0/Text"));
            Assert.Equal(new[] { 1, 0, 0, 2, 23, 24, 0, 0, 0, 0, 0, 0 }, Soldiers(g)[0].arm.Select(a => a >> 8));
            g.Do("click 1501");
            Assert.False(Shown("MenuSoldierArm0"));
            Assert.Equal(new[] { 0, 0, 0, 0, 23, 24, 0, 0, 0, 0, 0, 0 }, Soldiers(g)[0].arm.Select(a => a >> 8));
        }
    }

    [Fact]
    public void HospitalTakesASoldierAndGivesHimBack()
    {
        using (Game g = Built(1, 2, 3, 4, 5))
        {
            Buy(g, 1302, 1304);
            g.Do("click 202", "click 710 100", "click 701 0");
            Assert.False(Shown("ButtonSoldierToHospital"));
            g.Do("click 1500", "click 700");
            Research(g, 31);
            g.Do("click 202", "click 710 100", "click 701 0");
            string name = Text("MenuSoldierHeader");
            g.Do("click 1513");
            Assert.Equal("Send " + name + " to the hospital?", Message());
            g.Do("click 104");
            Assert.True(Shown("MenuSoldiers"));
            Assert.Equal(name, Text("MenuSoldiersContent/MenuSoldiersWounded(Clone)"));
            Assert.NotEqual(0u, Soldiers(g)[0].ready);
            g.Do("click 700", "click 200", "click 14");
            Assert.Contains(name, Message());
            Assert.Equal(0u, Soldiers(g)[0].ready);
        }
    }

    [Fact]
    public void CrewBoardsAndLeavesTheHelicopter()
    {
        using (Game g = Built(1, 2, 4, 8))
        {
            Buy(g, 1302, 1302, 1308);
            g.Do("click 202", "click 710 0");
            Assert.Equal("Light helicopter 1", Text("MenuHelicopter/Header"));
            g.Do("click 2203 1");
            Assert.Equal("Free places: 7+0", Text("MenuHelicopterAvailableText"));
            Assert.Equal("Used places: 1+0", Text("MenuHelicopterUsedText"));
            Assert.Equal(0, Soldiers(g)[1].nomerHelicopter);
            g.Do("click 2203 1");
            Assert.Equal("Used places: 0+0", Text("MenuHelicopterUsedText"));
            Assert.Equal(100, Soldiers(g)[1].nomerHelicopter);
            Assert.Equal(100, State(g).soldiers[1].nomerHelicopter);
        }
    }

    [Fact]
    public void PurchaseRefusesWhatTheBaseHasNoRoomFor()
    {
        using (Game g = Built())
        {
            g.Do("click 207", "click 1302");
            Assert.Equal("Not enough living quarters. Each holds 4 people.", Message());
            g.Do("click 104", "click 1308");
            Assert.Equal("Not enough helipads. Each helipad holds one helicopter.", Message());
            g.Do("click 104", "click 1320");
            Assert.Equal("Not enough room in the store.", Message());
            g.Do("click 104", "click 1303", "click 1321");
            Assert.Equal("Purchase total: 0", Text("TextPurchaseSum"));
            g.Do("click 1300");
            Assert.True(Shown("MenuBases"));
            Build(g, 1);
            g.Do("click 207", "click 1304");
            Assert.Equal("Not enough dining rooms. Each serves 16 people.", Message());
            g.Do("click 104", "click 1300");
            Build(g, 2);
            g.Do("click 207", "click 1306");
            Assert.Equal("Not enough showers. Each serves 30 people.", Message());
            g.Do("click 104", "click 1300");
            Build(g, 4, 6);
            g.Do("click 207");
            for (int i = 0; i < 64; i++) g.Do("click 1320");
            g.Do("click 1320");
            Assert.Equal("Not enough room in the store.", Message());
            g.Do("click 104", "click 1306", "click 1306", "click 1306", "click 1306", "click 1306");
            Assert.Equal("Not enough living quarters. Each holds 4 people.", Message());
            g.Do("click 104");
            Assert.Equal("64", Text("PurchaseFuelCount"));
            Assert.Equal("4", Text("PurchaseTechnicianCount"));
            g.Do("click 1300");
            Assert.Equal("Leave without saving your changes?", Message());
            g.Do("click 104");
            Assert.True(Shown("MenuBases"));
            Assert.Equal(0, State(g).bases[0].countTechnicians);
        }
    }

    [Fact]
    public void PurchaseKeepsTheSoldierCapAndTheFunds()
    {
        using (Game g = Built(1, 1, 1, 1, 1, 1, 2, 2, 4))
        {
            g.Do("click 207");
            for (int i = 0; i < 20; i++) g.Do("click 1302");
            g.Do("click 1302");
            Assert.Equal("A base can hold at most 20 soldiers.", Message());
            g.Do("click 104");
            Assert.Equal("20", Text("PurchaseSoldiersCount"));
            State(g).funds = 15000;
            g.Do("click 1301", "click 207");
            Assert.Equal("Funds: 15000", Text("TextPurchaseFunds"));
            g.Do("click 1304", "click 1304");
            Assert.Equal("Not enough funds.", Message());
            g.Do("click 104");
            Assert.Equal("1", Text("PurchaseScientistCount"));
            Assert.Equal(20, Bases(g)[0].countSoldiers);
        }
    }

    [Fact]
    public void SaleKeepsACrewedHelicopterAndBusyScientists()
    {
        using (Game g = Built(1, 2, 4, 5, 8))
        {
            Buy(g, 1302, 1304, 1304, 1308);
            g.Do("click 204", "click 901", "click 710 31", "click 900");
            g.Do("click 202", "click 710 0", "click 2203 0", "click 2200", "click 208");
            Assert.Equal("1", Text("MenuSellContent/65536/SellCount"));
            g.Do("click 1402 3");
            Assert.Equal("This helicopter still has a crew. Take the crew off first.", Message());
            g.Do("click 104", "click 1402 1", "click 1402 1");
            Assert.Equal("0", Text("MenuSellContent/65536/SellCount"));
            Assert.Equal("1", Text("MenuSellContent/196608/SellCount"));
            g.Do("click 1400");
            Assert.Equal("Leave without saving your changes?", Message());
            g.Do("click 104");
            Assert.True(Shown("MenuBases"));
            Assert.Equal(2, State(g).bases[0].countScientists);
        }
    }

    [Fact]
    public void TransferRefusesWhatTheOtherBaseCannotTake()
    {
        using (Game g = Built(1, 2, 4, 6, 8))
        {
            Buy(g, 1302, 1308, 1314);
            g.Do("click 209");
            Assert.Equal("You need a second base to transfer anything.", Message());
            g.Do("click 104", "click 212", "type BaseNameText Beta", "click 102", "click 830", "click 800");
            g.Do("click 211", "click 209", "click 710 1", "click 1602 0");
            Assert.Equal("Not enough living quarters. Each holds 4 people.", Message());
            g.Do("click 104", "click 1602 3");
            Assert.Equal("Not enough helipads. Each helipad holds one helicopter.", Message());
            g.Do("click 104", "click 1602 4");
            Assert.Equal("Not enough room in the store.", Message());
            g.Do("click 104", "click 1600");
            Assert.True(Shown("MenuBases"));
            g.Do("click 202", "click 710 0", "click 2203 0", "click 2200", "click 212");
            Build(g, 1, 2, 4, 6, 8);
            g.Do("click 211", "click 209", "click 710 1", "click 1602 3");
            Assert.Equal("This helicopter still has a crew. Take the crew off first.", Message());
            g.Do("click 104", "click 1600");
            State(g).funds = 1000;
            Buy(g, 1316);
            g.Do("click 209", "click 710 1", "click 1602 4", "click 1602 0");
            Assert.Equal("Not enough funds.", Message());
            g.Do("click 104");
            Assert.Equal("Transfer cost: 100", Text("TextTransferSum"));
            g.Do("click 1600");
            Assert.Equal("Leave without saving your changes?", Message());
            g.Do("click 104");
            Assert.True(Shown("MenuBases"));
            Assert.Empty(State(g).bases[1].store);
        }
    }

    [Fact]
    public void SoldierRefusesFullHandsFullBeltAndAFullStore()
    {
        using (Game g = Built(1, 2, 4, 5, 6))
        {
            State(g).bases[0].store.Add(new server::Item { arm = 23 << 8 | 4, count = 1 });     // a used medkit
            Buy(g, 1302, 1304, 1304, 1314, 1314, 1314, 1316, 1316, 1316, 1316, 1316, 1316, 1316, 1316);
            Research(g, 257, 258);
            g.Do("click 202", "click 710 100", "click 701 0", "click 1520", "click 1530");
            Assert.Equal("This medkit has 4 of 10 charges left. Return it to the store?", Message());
            g.Do("click 105");
            Assert.Equal("1", Text("MenuSoldierMedi0/Text"));
            g.Do("click 1530", "click 104");
            Assert.Equal("0", Text("MenuSoldierMedi0/Text"));
            g.Do("click 1510 256", "click 1510 256", "click 1510 256", "click 1510 256");
            Assert.Equal("The soldier has no free slot.", Message());
            g.Do("click 104", "click 1541");
            Assert.Null(Message());
            g.Do("click 1520");
            for (int i = 0; i < 8; i++) g.Do("click 1502");
            Assert.Equal("8", Text("MenuSoldierAmm0/Text"));
            Assert.Equal("1", Text("MenuSoldierMedi0/Text"));
            g.Do("click 1502");
            Assert.Equal("The soldier has no free slot.", Message());
            g.Do("click 104", "click 1500", "click 700");
            Buy(g, Enumerable.Repeat(1320, 64).ToArray());
            g.Do("click 202", "click 710 100", "click 701 0", "click 1501");
            Assert.Equal("Not enough room in the store.", Message());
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
            for (int i = 0; i < 3; i++) name[i] = Text("MenuSoldiersContent/MenuSoldiersSoldier(Clone)/" + i + "/MenuSoldiersButtonNameText");
            g.Do("click 700", "click 202", "click 710 0", "click 2203 0", "click 2203 2", "click 701 0", "click 1511");
            Assert.Equal(name[2], Text("MenuSoldierHeader"));
            g.Do("click 1511");
            Assert.Equal(name[0], Text("MenuSoldierHeader"));
            g.Do("click 1513", "click 104");
            Assert.True(Shown("MenuHelicopter"));
            Assert.Equal("Used places: 1+0", Text("MenuHelicopterUsedText"));
            g.Do("click 2200", "click 202", "click 710 100", "click 701 1", "click 1512");
            Assert.Equal(name[2], Text("MenuSoldierHeader"));
            g.Do("click 1511");
            Assert.Equal(name[1], Text("MenuSoldierHeader"));
            // The armour chooser left open over the list: the list's buttons wait for it to close.
            g.Do("click 1514", "click 1500", "click 701 0", "click 700");
            Assert.True(Shown("MenuSoldiers") && Shown("MenuChoose"));
            Assert.False(Shown("MenuSoldier"));
            g.Do("click 106", "click 701 1", "click 1513", "click 104", "click 701 2", "click 1513");
            Assert.Equal("The hospital is full.", Message());
            g.Do("click 104");
            Assert.Equal(0u, Soldiers(g)[2].ready);
        }
    }

    [Fact]
    public void HelicopterTakesCrewAndVehiclesUpToItsPlaces()
    {
        using (Game g = Built(1, 1, 1, 2, 4, 6, 8, 8))
        {
            State(g).bases[0].store.Add(new server::Item { arm = 25 << 8, count = 2 });
            Buy(g, 1302, 1302, 1302, 1302, 1302, 1302, 1302, 1302, 1302, 1308, 1310);
            g.Do("click 202", "click 710 0");
            for (int i = 0; i < 8; i++) g.Do("click 2203 " + i);
            Assert.Equal("Free places: 0+0", Text("MenuHelicopterAvailableText"));
            g.Do("click 2203 8");
            Assert.Equal("There is no room for it in this helicopter.", Message());
            g.Do("click 104", "click 2203 1000");
            Assert.Equal("There is no room for it in this helicopter.", Message());
            g.Do("click 104", "click 2200", "click 202", "click 710 1", "click 2203 1000");
            Assert.Equal("Free places: 16+0", Text("MenuHelicopterAvailableText"));
            Assert.Equal(1, Bases(g)[0].store[0].count);
            int v = Array.FindIndex(Soldiers(g), s => s.shield == 25);
            Assert.Equal(1, Soldiers(g)[v].nomerHelicopter);
            g.Do("click 2203 1000");
            Assert.Equal("There is no room for it in this helicopter.", Message());
            g.Do("click 104", "click 2203 " + v);
            Assert.Equal("Free places: 16+1", Text("MenuHelicopterAvailableText"));
            Assert.Equal(2, Bases(g)[0].store[0].count);
            Assert.Equal(9, State(g).soldiers.Count);
        }
    }
}
