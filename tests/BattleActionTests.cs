/*
 * Drives the client through each battle action of a player's unit and its refusals. After each
 * action it checks the client's fields, the on-screen texts and the server-side battle state. Most
 * tests build their battle through Battle, which edits the server battle before a relaunch so that
 * the client loads the change; Arm and Place set a unit's slots and position on that server
 * object. Own, Alien, Free and Settle then read the loaded client units, pick an empty ground
 * point and wait for an action to end. Input goes through Game.Do as strings of clicks, touches,
 * drags and animation events, with several joined by ";" in one string.
 */
extern alias server;
using System;
using UnityEngine;
using Xunit;

// Issue 8: the player's actions in battle: select (J35), move (J36), fire (J37), shock (J38), hack (J39),
// throw (J40), reload (J41), switch weapon (J42), smoke (J43), stimulants (J44), heal (J45), pick up
// (J46), camera (J48), and their refusals.
public class BattleActionTests
{
    /// <summary>
    /// Item codes keep the kind in the high byte and a count of rounds or charges in the low byte.
    /// The tests read this back: gun | 255 shows "253" in the ammo text after a double shot, and
    /// medkit | 3 loses all three charges on one treatment. A bare kind such as gun is an empty
    /// weapon.
    /// </summary>
    const ushort gun = 1 << 8, ammo = 2 << 8, pistol = 3 << 8, shocker = 11 << 8, axe = 12 << 8,
        medkit = 23 << 8, smokeBomb = 24 << 8, beam = 15 << 8, body = 31 << 8, stim = 32 << 8, combatStim = 63 << 8;
    /// <summary>
    /// Every refusal in ActionsWithoutTheirTimeUnitsAreRefused must show this exact text.
    /// </summary>
    const string noTime = "Not enough time units!";

    // A training battle changed on the server (every technology known, so that the fire options
    // show), then the game started again, so that the battle load brings the change.
    static Game Battle(Action<server::Battle> change)
    {
        // The helper edits the state of this game object, so the training battle must exist before
        // change runs.
        Game g = new Game().NewPlayer().Training();
        // 255 in every entry makes every technology read as known; without it the fire choices the
        // tests index would not all be listed.
        Array.Fill(g.state.technology, (byte)255);
        // The edit lands only on the server object. The client sees it only because the relaunch
        // below reloads the battle, so edits made after Relaunch need another relaunch.
        change(g.state.battle);
        return g.Relaunch();
    }

    /// <summary>
    /// Clears every slot first, so codes not given read as 0; Array.Copy throws if more codes are
    /// given than the unit has slots.
    /// </summary>
    static void Arm(server::Unit u, params ushort[] arm)
    {
        // Without the clear, slots from the training loadout would stay behind the given codes.
        Array.Clear(u.arm);
        Array.Copy(arm, u.arm, arm.Length);
    }

    /// <summary>
    /// Positions are in hundredths of a world unit: Place(u, 500, 500) puts the unit at (5, 0, 5),
    /// as the refusal test checks.
    /// </summary>
    static void Place(server::Unit u, int x, int z)
    {
        u.posX = (short)x;
        u.posZ = (short)z;
        // A facing of 0 makes "in front" the +z side, which the shock and hack tests rely on when
        // they put the target 100 further along z.
        u.posRY = 0;
    }

    static TalbeVan.Soldier Own(Game g, int i)
    {
        // Index i is the unit's place in the client's own-squad array, which the server lists
        // own[i] mirror in the tests.
        return g.Get<TalbeVan.Soldier[]>("soldierBattle")[i];
    }

    static TalbeVan.Soldier Alien(Game g, int i)
    {
        return g.Get<TalbeVan.Soldier[]>("soldierAlien")[i];
    }

    // Frames until the action is over.
    static void Settle(Game g)
    {
        // The 5000 bound keeps a stuck action from hanging the run; the assert after it turns a
        // timeout into a failure instead of a pass.
        g.RunUntil(() => g.Get<ushort>("stateMenu0") == 0, 5000);
        Assert.Equal(0, g.Get<ushort>("stateMenu0"));
    }

    // A ground point 3 units from own unit i with no unit near it.
    static Vector3 Free(Game g, int i)
    {
        Vector3 o = Own(g, i).GO.transform.position;
        // Tried in this order; the first direction whose point is clear of every unit wins.
        Vector3[] at = { new Vector3(3, 0, 0), new Vector3(0, 0, 3), new Vector3(-3, 0, 0), new Vector3(0, 0, -3) };
        // Own units fill slots 0 to 25 and aliens 26 to 51; CopyTo throws if either client array
        // is longer than 26.
        TalbeVan.Soldier[] all = new TalbeVan.Soldier[52];
        g.Get<TalbeVan.Soldier[]>("soldierBattle").CopyTo(all, 0);
        g.Get<TalbeVan.Soldier[]>("soldierAlien").CopyTo(all, 26);
        // A point counts as free only if every unit with a model is more than 1.5 away from it. If
        // no direction is free, Array.Find returns Vector3.zero and the unit's own position comes
        // back.
        return o + Array.Find(at, d => Array.TrueForAll(all, s => s.GO == null || (s.GO.transform.position - o - d).magnitude > 1.5f));
    }

    // J35
    [Fact]
    public void TapOrNextSelectsAnOwnUnit()
    {
        using (Game g = new Game().NewPlayer().Training())
        {
            Vector3 p = Own(g, 1).GO.transform.position;
            // A single touch on unit 1's screen point selects it without moving anything.
            g.Do("touch " + Game.OnScreen(p));
            Assert.Equal(1, g.Get<short>("nomSoldier"));
            Assert.Equal("Aaron Adler", Game.Text("MenuInBattleHeader"));
            Vector3 r = Game.Object("rings").transform.position;
            // Only x and z are compared, so the rings may sit at another height than the unit.
            Assert.Equal(new[] { p.x, p.z }, new[] { r.x, r.z });
            // After the touch selected 1, this click steps the selection on to 2.
            g.Do("click 1702");
            Assert.Equal(2, g.Get<short>("nomSoldier"));
            Assert.Equal("Aaron Alden", Game.Text("MenuInBattleHeader"));
        }
    }

    // J36
    [Fact]
    public void DoubleTapWalksTheUnitThere()
    {
        using (Game g = new Game().NewPlayer().Training())
        {
            TalbeVan.Soldier s = Own(g, 0);
            Vector3 to = Free(g, 0);
            // Both touches in one string make the double tap that walks the unit.
            g.Do("touch " + Game.OnScreen(to) + "; touch " + Game.OnScreen(to));
            Settle(g);
            Assert.True((s.GO.transform.position - to).magnitude < 0.3f);
            // The walk of 3 units costs between 1 and 20 of the 100 time units; energy drops less.
            Assert.InRange(s.time, 80, 99);
            Assert.InRange(s.energy, 90, 99);
            Assert.Equal("" + s.time, Game.Text("MenuInBattleTimeText/TextInfo"));
            server::Unit u = g.state.battle.own[0];
            // Client and server must agree on the walk's result, not only the screen.
            Assert.Equal(new[] { s.posX, s.posZ, s.time, s.energy }, new[] { u.posX, u.posZ, u.time, u.energy });
        }
    }

    // J37: aimed by dragging 45 degrees to the right, the burst bounces off the fence into an alien
    [Fact]
    public void AimedFireHitsAndDowns()
    {
        using (Game g = Battle(b =>
        {
            // Every other unit is parked near (-30, -30 or -20) so that nothing stands in the
            // shot's path.
            for (int i = 1; i < 4; i++) Place(b.own[i], -3000 + 200 * i, -3000);
            for (int i = 0; i < 4; i++) Place(b.aliens[i], -3000 + 200 * i, -2000);
            Place(b.own[0], 0, 4300);
            // The alien stands 4 units to the side of the shooter along x.
            Place(b.aliens[0], 400, 4300);
            Arm(b.own[0], gun | 255);
        }))
        {
            g.Do("click 1701");
            Assert.Equal(new[] { "Single shot [30]", "Double shot [45]" }, new[] { Game.Choice(0), Game.Choice(1) });
            // Picks the double shot (choice 1); the full-width drag from 0 to 1280 turns the unit
            // to posRY 4500, hundredths of a degree.
            g.Do("click 710 1", "drag 0 360 1280 360");
            Assert.Equal(4500, Own(g, 0).posRY);
            g.Do("click 1705");
            Settle(g);
            // 100 - 45 for the double shot.
            Assert.Equal("55", Game.Text("MenuInBattleTimeText/TextInfo"));
            // 255 - 2 rounds.
            Assert.Equal("253", Game.Text("MenuInBattleArm/Amm"));
            // Health counts damage taken here: 100 matches the alien being down.
            Assert.Equal(100, Alien(g, 0).health);
            Assert.Equal(3, g.Get<ushort>("countGround"));                  // its gun, magazine and body
            Assert.True(g.state.battle.aliens[0].Down);
        }
    }

    // J38
    [Fact]
    public void ShockStrikesTheUnitInFront()
    {
        using (Game g = Battle(b =>
        {
            Place(b.own[0], 500, 500);
            // One unit straight in front of the shocker, given facing 0.
            Place(b.aliens[0], 500, 600);
            Arm(b.own[0], shocker);
        }))
        {
            g.Do("click 1701");
            Assert.Equal("Stun strike [30]", Game.Choice(0));
            // The animation event is sent by hand, since the strike waits for it.
            g.Do("click 710 0", "click 1705", "event ShockerEnd");
            Settle(g);
            // 100 - 30 for the stun strike.
            Assert.Equal("70", Game.Text("MenuInBattleTimeText/TextInfo"));
            // 50 damage from one strike, held alike on client and server.
            Assert.Equal(50, Alien(g, 0).health);
            Assert.Equal(50, g.state.battle.aliens[0].health);
        }
    }

    // J39: the fence piece (tip 19) has the collider the field's art would give it
    [Fact]
    public void HackTurnsAFenceIntoARuin()
    {
        int n = 0;
        using (Game g = Battle(b =>
        {
            Place(b.own[0], 500, 500);
            // n is read before the add, so the new fence is at index n in the list.
            n = b.field.buildings2.Count;
            b.field.buildings2.Add(new server::Building { tip = 19, posX = 500, posZ = 580 });
            Arm(b.own[0], axe);
        }))
        {
            // The client names the fence's object 100 + n; the test gives it the collider that the
            // hack needs to find it.
            Game.Object("" + (100 + n)).AddComponent<MeshCollider>();
            g.Do("click 1701");
            Assert.Equal("Chop [48]", Game.Choice(0));
            g.Do("click 710 0");
            // The event is sent 19 times by hand before the action can settle.
            for (int i = 0; i < 19; i++) g.Do("event HackEnd");
            Settle(g);
            // 100 - 48 for the chop.
            Assert.Equal("52", Game.Text("MenuInBattleTimeText/TextInfo"));
            // The fence tip 19 becomes tip 23 in the client's base and on the server.
            Assert.Equal(23, g.Get<TalbeVan.Base[]>("bases")[g.Get<byte>("nomBase")].buildings2[n].tip);
            Assert.Equal(23, g.state.battle.field.buildings2[n].tip);
        }
    }

    // J40
    [Fact]
    public void ThrownWeaponLandsOnTheGround()
    {
        using (Game g = Battle(b => Arm(b.own[0], gun | 10)))
        {
            g.Do("click 1701");
            // Throw is choice 2 of the weapon menu, after the two fire choices.
            Assert.Equal("Throw [18]", Game.Choice(2));
            g.Do("click 710 2");
            Assert.Equal("Throw the weapon you are holding?", Game.Text("MessageText"));
            // click 104 answers yes; ThrowEnd is sent by hand and five frames let the thrown item
            // land.
            g.Do("click 104", "event ThrowEnd", "run 5");
            Assert.Equal("Empty hands", Game.Text("MenuInBattleArm/Text"));
            Assert.Equal(1, g.Get<ushort>("countGround"));
            // The item on the ground keeps its 10 rounds.
            Assert.Equal(gun | 10, g.Get<TalbeVan.Ground[]>("ground")[0].arm);
            Assert.Equal(gun | 10, g.state.battle.ground[0].arm);
            Assert.Equal(0, g.state.battle.own[0].arm[0]);
        }
    }

    // J41: an empty weapon reloads at once, a loaded one after a question
    [Fact]
    public void ReloadTakesTheMagazineFromTheBelt()
    {
        // An empty gun in hand and two magazines on the belt, slots 3 and 4.
        using (Game g = Battle(b => Arm(b.own[0], gun, 0, 0, ammo | 255, ammo | 100)))
        {
            g.Do("click 1701");
            Assert.Equal("Reload [20]", Game.Choice(3));
            // The empty gun loads the first magazine with no question: 255 rounds, 100 - 20 time.
            g.Do("click 710 3");
            Assert.Equal("255", Game.Text("MenuInBattleArm/Amm"));
            Assert.Equal("80", Game.Text("MenuInBattleTimeText/TextInfo"));
            g.Do("click 1701", "click 710 3");
            Assert.Equal("The weapon is still loaded. Reload anyway?", Game.Text("MessageText"));
            g.Do("click 104");
            Assert.Equal("100", Game.Text("MenuInBattleArm/Amm"));
            // Both belt slots are empty afterwards, and the 255 rounds taken out are not back in
            // any slot.
            Assert.Equal(new ushort[] { gun | 100, 0, 0, 0, 0 }, g.state.battle.own[0].arm[..5]);
        }
    }

    // J42
    [Fact]
    public void SwitchTakesAnotherHandWeapon()
    {
        using (Game g = Battle(b =>
        {
            // Unit 0 holds gun | 10 and has the pistol in slot 1.
            Arm(b.own[0], gun | 10, pistol | 20);
            Arm(b.own[1], beam | 10, gun | 10);
        }))
        {
            g.Do("click 1701", "click 710 4");
            // The switch list shows slot 1's weapon and a choice for empty hands.
            Assert.Equal(new[] { "Laser pistol m1  amm 20", "Empty hands" }, new[] { Game.Choice(1), Game.Choice(2) });
            g.Do("click 710 1");
            Assert.Equal("Laser pistol m1", Game.Text("MenuInBattleArm/Text"));
            // 100 - 24 for the switch.
            Assert.Equal("76", Game.Text("MenuInBattleTimeText/TextInfo"));
            // The swap puts the pistol in slot 0 and the gun in slot 1.
            Assert.Equal(new ushort[] { pistol | 20, gun | 10 }, g.state.battle.own[0].arm[..2]);
            // Selects unit 1 and switches its beam cannon for its gun.
            g.Do("click 1702", "click 1701", "click 710 4", "click 710 1");     // the beam cannon's model goes too
            Assert.Equal("Machine gun m1", Game.Text("MenuInBattleArm/Text"));
            Assert.Equal(new[] { true, false }, new[] { Own(g, 1).GOArm[0].activeSelf, Own(g, 1).GOArm[7].activeSelf });
        }
    }

    // J43
    [Fact]
    public void SmokeBombMakesACloud()
    {
        using (Game g = Battle(b =>
        {
            Place(b.own[0], 500, 500);
            // The smoke bomb sits in slot 3, which is item choice 3 after menu choice 4.
            Arm(b.own[0], gun, 0, 0, smokeBomb);
        }))
        {
            g.Do("click 1701", "click 710 4", "click 710 3");
            Assert.Equal("Set off a smoke bomb here?", Game.Text("MessageText"));
            g.Do("click 104");
            TalbeVan.Smoke cloud = g.Get<TalbeVan.Smoke[]>("smoke")[0];
            Assert.True(cloud.GO.activeInHierarchy);
            // The cloud is at the unit's point; 128 + 2 is the same time the refusal test gives
            // its eight clouds.
            Assert.Equal(new[] { 500, 500, 128 + 2 }, new int[] { cloud.posX, cloud.posZ, cloud.time });
            // 100 - 24 for setting off the bomb.
            Assert.Equal("76", Game.Text("MenuInBattleTimeText/TextInfo"));
            Assert.Single(g.state.battle.smoke);
            // The used bomb empties its slot.
            Assert.Equal(0, g.state.battle.own[0].arm[3]);
        }
    }

    // J44
    [Fact]
    public void StimulantsAreInjected()
    {
        using (Game g = Battle(b => Arm(b.own[0], gun, 0, 0, stim | 1, combatStim | 1)))
        {
            g.Do("click 1701", "click 710 4", "click 710 3");
            Assert.Equal("Inject the stimulant?", Game.Text("MessageText"));
            // The second stimulant is in slot 4, so it is item choice 4.
            g.Do("click 104", "click 1701", "click 710 4", "click 710 4");
            Assert.Equal("Inject the combat stimulant?", Game.Text("MessageText"));
            g.Do("click 104");
            // Both injections together cost 48 of the 100 time units.
            Assert.Equal("52", Game.Text("MenuInBattleTimeText/TextInfo"));
            Assert.Equal(new ushort[] { 0, 0 }, g.state.battle.own[0].arm[3..5]);
        }
    }

    // J45: a fallen soldier of the squad lies at the medic's feet; a treatment uses the kit's three charges
    // (+10 each), first aid one of the other kit's
    [Fact]
    public void MedkitTreatsTheFallenSoldierInReach()
    {
        using (Game g = Battle(b =>
        {
            Place(b.own[0], 500, 500);
            // Medic and fallen soldier share one point, so the fallen soldier is in reach.
            Place(b.own[1], 500, 500);
            // Damage equal to healthMax makes the soldier fallen.
            b.own[1].health = b.own[1].healthMax;
            // The body code carries bit 128 and the soldier's id in the low bits.
            b.ground.Add(new server::Ground { posX = 500, posZ = 500, arm = (ushort)(body | 128 | b.own[1].idSoldier) });
            Arm(b.own[0], gun, 0, 0, medkit | 3, medkit | 3);
        }))
        {
            // The medic button shows only because a fallen soldier is in reach.
            Assert.True(Game.Shown("MenuInBattleMedi"));
            g.Do("click 1708");
            Assert.Equal(new[] { "First aid [10]", "Treat wounds (3x+10) [20]" }, new[] { Game.Choice(0), Game.Choice(1) });
            g.Do("click 710 1");
            // Three charges at +10 each: damage 100 - 30 = 70.
            Assert.Equal("Wounds treated. Healed: 30", Game.Text("MessageText"));
            Assert.Equal(70, g.state.battle.own[1].health);
            Assert.Equal(70, Own(g, 1).health);
            g.Do("click 104", "click 1708", "click 710 0");
            Assert.Equal("First aid helped.", Game.Text("MessageText"));
            // First aid takes off another 10.
            Assert.Equal(60, g.state.battle.own[1].health);
            // 100 - 20 - 10.
            Assert.Equal("70", Game.Text("MenuInBattleTimeText/TextInfo"));
            // The treatment emptied slot 3; first aid took one charge from slot 4's kit.
            Assert.Equal(new ushort[] { 0, medkit | 2 }, g.state.battle.own[0].arm[3..5]);
        }
    }

    // J46; then a thrown weapon is added after what is left on the ground, beside the body (not over it)
    [Fact]
    public void PickUpTakesAnItemOrCarriesABody()
    {
        using (Game g = Battle(b =>
        {
            Place(b.own[0], 500, 500);
            Place(b.own[1], 500, 500);
            b.own[1].health = b.own[1].healthMax;
            // The three items are added in this order, and the pick-up list shows them in the same
            // order.
            foreach (ushort a in new[] { (ushort)(pistol | 20), (ushort)(ammo | 100), (ushort)(body | 128 | b.own[1].idSoldier) })
                b.ground.Add(new server::Ground { posX = 500, posZ = 500, arm = a });
            Arm(b.own[0], gun | 10);
        }))
        {
            g.Do("click 1707");
            // The body is listed under the fallen soldier's name.
            Assert.Equal(new[] { "Laser pistol m1  amm 20", "Ammo for Machine gun m1", "Aaron Adler" }, new[] { Game.Choice(0), Game.Choice(1), Game.Choice(2) });
            g.Do("click 710 0");
            // 100 - 36 for picking up the pistol.
            Assert.Equal("64", Game.Text("MenuInBattleTimeText/TextInfo"));
            // Throws the gun in hand, then opens the pick-up list again.
            g.Do("click 1701", "click 710 2", "click 104", "event ThrowEnd", "run 5", "click 1707");
            // The thrown gun comes last, after the ammo and the body.
            Assert.Equal(new[] { "Ammo for Machine gun m1", "Aaron Adler", "Machine gun m1  amm 10" }, new[] { Game.Choice(0), Game.Choice(1), Game.Choice(2) });
            g.Do("click 710 1");
            Assert.False(Own(g, 1).GO.activeSelf);                            // carried
            // The gun was thrown, so the pistol sits in slot 1 and the body in slot 2; the
            // expected id 2 is own[1]'s id here.
            Assert.Equal(new ushort[] { 0, pistol | 20, (ushort)(body | 128 | 2) }, g.state.battle.own[0].arm[..3]);
        }
    }

    // J48
    [Fact]
    public void CameraPansZoomsAndCentres()
    {
        using (Game g = new Game().NewPlayer().Training())
        {
            Transform cam = Game.Object("Main Camera").transform;
            Camera c = cam.GetComponent<Camera>();
            Vector3 home = cam.position;
            Ray r = c.ScreenPointToRay(new Vector3(640, 600, 0));
            // Intersects the ray with the ground plane y = 0 by stepping origin.y / direction.y
            // along the direction: the ground point under screen point (640, 600).
            Vector3 under = r.origin - r.origin.y / r.direction.y * r.direction;
            g.Do("drag 640 600 640 500");
            Assert.Equal("640 500", Game.OnScreen(under));  // the touched ground stays under the finger
            float fov = c.fieldOfView;
            // Widens the field of view, then releases with cam 0.
            g.Do("cam 1802", "cam 0");
            Assert.True(c.fieldOfView > fov);
            // Fifty frames of the other control bring the view below where it started.
            g.Do("cam 1801", "run 50", "cam 0");
            Assert.True(c.fieldOfView < fov);
            // This click puts the camera back at its start.
            g.Do("click 1703");
            Assert.Equal(home, cam.position);
            // Centring on alien 2 shifts the camera by alien 2's offset from unit 0, checked to
            // three decimals.
            g.Do("click 1710 2");
            Vector3 d = Alien(g, 2).GO.transform.position - Own(g, 0).GO.transform.position;
            Assert.Equal(d.x, cam.position.x - home.x, 3);
            Assert.Equal(d.z, cam.position.z - home.z, 3);
        }
    }

    // Refusals of J36-J39, J41, J42, J45, J46: each action checks the time units it needs (a move
    // needs more than 1) and sends nothing without them.
    [Fact]
    public void ActionsWithoutTheirTimeUnitsAreRefused()
    {
        using (Game g = Battle(b =>
        {
            Place(b.own[0], 500, 500);
            // Loaded gun, spare magazine and medkit, so fire, reload, switch, pick-up and both
            // medkit choices all appear.
            Arm(b.own[0], gun | 255, 0, 0, ammo | 255, medkit | 3);
            Arm(b.own[1], shocker);
            Arm(b.own[2], axe);
            // A pistol at unit 0's feet, so the pick-up list has an entry.
            b.ground.Add(new server::Ground { posX = 500, posZ = 500, arm = pistol });
            // With only 1 time unit each, every action below is refused, a walk included.
            for (int i = 0; i < 3; i++) b.own[i].time = 1;
        }))
        {
            Vector3 to = Free(g, 0);
            // Twenty-five frames give a walk time to start; the unit must still be at (500, 500),
            // that is (5, 0, 5).
            g.Do("touch " + Game.OnScreen(to) + "; touch " + Game.OnScreen(to), "run 25");
            Assert.Equal(new short[] { 500, 500 }, new[] { Own(g, 0).posX, Own(g, 0).posZ });
            Assert.Equal(new Vector3(5, 0, 5), Own(g, 0).GO.transform.position);
            // Eight chains, one per refused action; the last two first step the selection to units
            // 1 and 2 for the shock and the chop.
            foreach (string c in new[] { "click 1701; click 710 0; click 1705", "click 1701; click 710 3", "click 1701; click 710 4; click 710 1",
                "click 1707; click 710 0", "click 1708; click 710 0", "click 1708; click 710 1", "click 1702; click 1701; click 710 0", "click 1702; click 1701; click 710 0" })
            {
                g.Do(c);
                Assert.Equal(noTime, Game.Text("MessageText"));
                g.Do("click 104");
                // After the refusal the fire and choice menus must be gone and the battle menu
                // back.
                Assert.False(Game.Shown("MenuFire") || Game.Shown("MenuChoose"));
                Assert.True(Game.Shown("MenuInBattle"));
            }
            // The two steps in the loop left unit 2 selected.
            Assert.Equal(2, g.Get<short>("nomSoldier"));
            server::Battle s = g.state.battle;
            Assert.All(s.own.GetRange(0, 3), u => Assert.Equal(1, u.time));
            // No slot changed: no round, magazine or charge was used.
            Assert.Equal(new ushort[] { gun | 255, 0, 0, ammo | 255, medkit | 3 }, s.own[0].arm[..5]);
            // The pistol is still on the ground.
            Assert.Single(s.ground);
        }
    }

    // Refusals of J43, J44: a ninth smoke cloud of the side, a medkit from the item list
    [Fact]
    public void ItemsThatCannotBeUsedThereAreRefused()
    {
        using (Game g = Battle(b =>
        {
            Arm(b.own[0], gun, 0, 0, smokeBomb, medkit | 3);
            // Eight clouds already exist, so the ninth is refused.
            for (int i = 0; i < 8; i++) b.smoke.Add(new server::Ground { posX = (short)(100 * i - 2000), posZ = 2000, arm = 128 + 2 });
        }))
        {
            g.Do("click 1701", "click 710 4", "click 710 3");
            Assert.Equal("Your side already has 8 smoke clouds. No more can be set.", Game.Text("MessageText"));
            g.Do("click 104", "click 1701", "click 710 4", "click 710 4");
            Assert.Equal("Use the medkit button to treat the wounded.", Game.Text("MessageText"));
            g.Do("click 104");
            // Neither refusal took any time.
            Assert.Equal("100", Game.Text("MenuInBattleTimeText/TextInfo"));
            Assert.Equal(8, g.state.battle.smoke.Count);
            Assert.Equal(new ushort[] { smokeBomb, medkit | 3 }, g.state.battle.own[0].arm[3..5]);
        }
    }

    // Refusals of J46: no free hand, a second body
    [Fact]
    public void FullHandsAndASecondBodyAreRefused()
    {
        using (Game g = Battle(b =>
        {
            Place(b.own[0], 500, 500);
            for (int i = 1; i < 3; i++) b.own[i].health = b.own[i].healthMax;
            // Slots 0 to 2 all hold something, and one of them is a body.
            Arm(b.own[0], gun, (ushort)(body | 128 | b.own[2].idSoldier), pistol);
            b.ground.Add(new server::Ground { posX = 500, posZ = 500, arm = pistol | 20 });
            b.ground.Add(new server::Ground { posX = 500, posZ = 500, arm = (ushort)(body | 128 | b.own[1].idSoldier) });
        }))
        {
            // Choice 0 is the pistol on the ground, which needs a free slot.
            g.Do("click 1707", "click 710 0");
            Assert.Equal("No free slot to carry it.", Game.Text("MessageText"));
            // Choice 1 is the second body.
            g.Do("click 104", "click 1707", "click 710 1");
            Assert.Equal("This soldier is already carrying a body.", Game.Text("MessageText"));
            g.Do("click 104");
            // Both items stay on the ground on client and server.
            Assert.Equal(2, g.Get<ushort>("countGround"));
            Assert.Equal(2, g.state.battle.ground.Count);
            Assert.Equal("100", Game.Text("MenuInBattleTimeText/TextInfo"));
        }
    }

    // Refusals of J35, J40, J47, J48: the tutorial takes only its step's action (step 2 a move,
    // step 4 the weapon menu): no tap select or next unit, no end of turn, no centring, and the
    // throw entry does nothing
    [Fact]
    public void TheTutorialTakesOnlyItsStepsAction()
    {
        using (Game g = new Game())
        {
            // Starts the training with hints and answers the opening questions.
            g.NewPlayer().Do("click 2", "click 301", "click 104", "click 104", "click 104");
            // A tap select, the next unit and the end of turn are all tried during step 2 of the
            // tutorial.
            g.Do("touch " + Game.OnScreen(Own(g, 1).GO.transform.position), "click 1702", "click 1706");
            Assert.Equal(0, g.Get<short>("nomSoldier"));
            // helpI still at 2, selection still 0 and the step still 1 show that none of them
            // acted.
            Assert.Equal(2, g.Get<int>("helpI"));
            Assert.Equal(1, g.Get<byte>("stepInBattle"));
            Assert.Equal(1, g.state.battle.step);
            Transform cam = Game.Object("Main Camera").transform;
            // Dragging still moves the camera; only centring is blocked.
            g.Do("drag 640 600 640 500");
            Vector3 moved = cam.position;
            g.Do("click 1703");
            Assert.Equal(moved, cam.position);
            Vector3 to = Free(g, 0);
            // The walk is the action that step 2 allows.
            g.Do("touch " + Game.OnScreen(to) + "; touch " + Game.OnScreen(to));
            Settle(g);
            g.Do("click 104", "click 1702", "click 104", "click 1701");
            // The tutorial is now at step 5, where the weapon menu is allowed.
            Assert.Equal(5, g.Get<int>("helpI"));
            Assert.Equal("Throw [18]", Game.Choice(2));
            g.Do("click 710 2");
            // The throw choice is listed but opens no question, and the chooser stays open.
            Assert.False(Game.Shown("Message"));
            Assert.True(Game.Shown("MenuChoose"));
            // Unit 1's hand still holds the empty gun.
            Assert.Equal(gun, Own(g, 1).arm[0]);
        }
    }
}
