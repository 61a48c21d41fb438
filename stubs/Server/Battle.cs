// The game server stand-in: the battle (units 8, 9, 10, the battle load 4/1 and the result 0/10/2).
// The client places the units (10/0) and plays the opponents' side itself; the server applies what
// the requests report. Plain choices where the real server decides: the field is a copy of the
// request's base, the opponents mirror the squad (civilians too in state 16), a hit does hitDamage,
// an action costs the time the client checks for it, a bullet uses one round, no rating; first aid
// uses one charge of the kit, a treatment all it needs.
// The opponents' arms go in turn through the client's hand weapons (empty, a full magazine on the
// belt), belt items (charge 10, a full medkit's) and armour (worn, left on the field when down);
// the training's stay the squad's copy (the client calls it a weak enemy).
// A search (8/4) finds its opponent at its first poll (8/40, 5 s later).
// A victory puts the items left on the field (not the bodies) into the base's store.
using System;
using System.Collections.Generic;

// A unit in battle (BSOL). health counts the damage taken: a unit with health >= healthMax is down.
public class Unit
{
    public ushort idSoldier;
    public uint idBase;
    public short posX, posZ, posRY;
    public byte timeMax, time, energyMax, energy, healthMax, health, shield;
    public ushort[] arm = new ushort[12];
    public Soldier soldier;     // the player's soldier it is, or null
    public bool Down { get { return health >= healthMax; } }
}

// An item on the battlefield (GROUND) or a smoke cloud (SMOKE: rotY unused, arm = time).
public class Ground
{
    public short posX, posZ, rotY;
    public ushort arm;
}

public class Battle
{
    public byte state;          // 1 training, 2 mission or NPC battle, 16 mission with civilians
    public Base field;          // a copy of the base it is on
    public byte step = 1;       // 1 the player's step, 0 the opponents'
    public List<Unit> own = new List<Unit>();
    public List<Unit> aliens = new List<Unit>();
    public List<Unit> civilians = new List<Unit>();
    public List<Ground> ground = new List<Ground>();
    public List<Ground> smoke = new List<Ground>();
    public int result = -1;     // once over: 0 victory, 1 defeat (resultText)
    public byte bonus;          // the result's extra line: 3 retreated
}

public partial class GameServer
{
    private const byte hitDamage = 50;
    private const byte shotTime = 30;       // the client's timeArm (TalbeVan.Vars.cs); aimed ×1.5
    private const byte optMessage = 255;    // answer byte 22: the client asks 0/0 next
    private const uint alienBase = 1, civilBase = 2;   // the opponents' idBase (own bases are 1001 up)
    private const int stepTime = 100;       // seconds of a step (the client's own value)
    private const byte searching = 128;     // the state while a search runs: the client polls 8/40
    // Item kinds an infantry opponent carries, in turn: hand weapons (the client's pick-up list,
    // TalbeVan.Buttons.cs, action 4) and belt items; armour is 13 and 14.
    private static readonly int[] handKinds = { 1, 3, 5, 7, 9, 11, 12, 15, 17, 19, 21, 33, 35, 37, 39, 41, 43, 51, 53, 55 };
    private static readonly int[] beltKinds = { 23, 24, 32, 63 };
    private int nextKind;                   // the next opponent's turn
    private Battle battle { get { return player.battle; } set { player.battle = value; } }
    private ulong messageTime;

    // 8/x: a new battle, answered with its state (0 none); the client then asks its load (4/1).
    private void Unit8(byte command)
    {
        switch (command)
        {
            case 1:                         // training: the tutorial's four soldiers
                Base b = FindBase(inp.getUInt()) ?? Array.Find(player.bases, x => x != null);
                battle = NewBattle(1, b);
                for (int i = 0; i < 4; i++)
                {
                    Soldier s = NewSoldier(b.idBase, (ushort)(i + 1));
                    s.arm[0] = 1 << 8;      // a machine gun, empty
                    s.arm[3] = 2 << 8 | 255;    // and its full magazine
                    battle.own.Add(NewUnit(s, b.idBase));
                }
                Mirror();
                break;
            case 2:
            case 16:
                Mission(command, inp.getByte());
                break;
            case 42:                        // u8 helicopter, u32 base; or u32 0: none chosen
                if (inp.buf.Length - 24 == 5) Mission(2, inp.getByte());
                else battle = null;
                break;
            case 4:                         // against NPCs: the search starts
                player.search = battle == null;
                break;
            case 49:                        // the search left
                battle = null;
                player.search = false;
                break;
            default:                        // 40, 41, 43 the search's polls: the first crew's battle
                Soldier c = player.soldiers.Find(s => s.nomerHelicopter < 100 && FindBase(s.idBase)?.fHidden == 0);
                if (player.search && c != null) Mission(2, FindSlot(c.idBase) * 3 + c.nomerHelicopter);
                player.search = false;
                break;
        }
        Answer(8, command, optNone);
        outp.saveByte(BattleState());
    }

    // A mission of the crew of helicopter code (3·base slot + helicopter) on its base.
    private void Mission(byte state, int code)
    {
        Base b = code / 3 < 4 ? player.bases[code / 3] : null;
        battle = null;
        if (b == null) return;
        List<Soldier> crew = player.soldiers.FindAll(s => s.idBase == b.idBase && s.nomerHelicopter == code % 3);
        if (crew.Count == 0) return;
        battle = NewBattle(state, b);
        foreach (Soldier s in crew) if (battle.own.Count < 26) battle.own.Add(NewUnit(s, s.idBase));
        Mirror();
    }

    private Battle NewBattle(byte state, Base b)
    {
        Battle t = new Battle();
        t.state = state;
        t.field = new Base();
        t.field.idBase = b.idBase;
        t.field.tip = b.tip;
        foreach (Building o in b.buildings) t.field.buildings.Add(new Building { ready = o.ready, posX = o.posX, posZ = o.posZ, posRY = o.posRY, tip = o.tip });
        foreach (Building o in b.buildings2) t.field.buildings2.Add(new Building { posX = o.posX, posZ = o.posZ, tip = o.tip });
        return t;
    }

    // A unit from a soldier, fresh: time and energy full, no damage, not placed yet (0, 0).
    private Unit NewUnit(Soldier s, uint idBase)
    {
        Unit u = new Unit();
        u.idSoldier = s.idSoldier;
        u.idBase = idBase;
        u.timeMax = u.time = s.timeMax;
        u.energyMax = u.energy = s.energyMax;
        u.healthMax = s.healthMax;
        u.shield = s.shield;
        Array.Copy(s.arm, u.arm, 12);
        u.soldier = s;
        return u;
    }

    // The opponents: the squad's mirror, infantry armed in turn (Arm) but in training; in state 16 as
    // many civilians (healthMax ≤ 10 is a civilian).
    private void Mirror()
    {
        foreach (Unit o in battle.own)
        {
            Unit a = NewUnit(o.soldier, alienBase);
            a.soldier = null;
            if (battle.state != 1 && (a.shield & 63) < 16) Arm(a, nextKind++);
            battle.aliens.Add(a);
            if (battle.state != 16) continue;
            Unit c = new Unit();
            c.idSoldier = o.idSoldier;
            c.idBase = civilBase;
            c.timeMax = c.time = c.energyMax = c.energy = plainStat;
            c.healthMax = 10;
            battle.civilians.Add(c);
        }
    }

    // Turn n's arms: hand weapon n, empty, with its full magazine (melee weapons have none), belt
    // item n, armour n.
    private static void Arm(Unit a, int n)
    {
        int w = handKinds[n % handKinds.Length], i = 3;
        Array.Clear(a.arm);
        a.arm[0] = (ushort)(w << 8);
        if (w != 11 && w != 12) a.arm[i++] = (ushort)((w + 1) << 8 | 255);
        a.arm[i] = (ushort)(beltKinds[n % beltKinds.Length] << 8 | 10);
        a.shield = (byte)(13 + n % 2);
    }

    private byte BattleState()
    {
        if (battle == null) return player.search ? searching : (byte)0;
        return battle.result >= 0 ? (byte)0 : battle.state;
    }

    // 4/1 battle load: the state, the field, the ground, the smoke, the squad, the opponents.
    private void BattleLoad(byte command)
    {
        Answer(4, command, optNone);
        outp.saveByte(BattleState());
        if (BattleState() == 0) return;
        outp.saveUInt(battle.field.idBase);
        outp.saveByte(battle.step);
        outp.saveInt(stepTime);
        outp.saveByte(battle.field.tip);
        WriteBuildings(battle.field);
        WriteBuildings2(battle.field);
        WriteGround(battle.ground, true);
        outp.saveUShort((ushort)battle.smoke.Count);
        foreach (Ground g in battle.smoke) WriteSmoke(g);
        outp.saveByte((byte)battle.own.Count);
        foreach (Unit u in battle.own) WriteUnit(u);
        outp.saveByte((byte)(battle.aliens.Count + battle.civilians.Count));
        foreach (Unit u in battle.aliens) WriteUnit(u);
        foreach (Unit u in battle.civilians) WriteUnit(u);
    }

    private void WriteUnit(Unit u)          // BSOL
    {
        outp.saveUShort(u.idSoldier);
        outp.saveUInt(u.idBase);
        outp.saveShort(u.posX);
        outp.saveShort(u.posZ);
        outp.saveShort(u.posRY);
        outp.saveByte(u.timeMax);
        outp.saveByte(u.time);
        outp.saveByte(u.energyMax);
        outp.saveByte(u.energy);
        outp.saveByte(u.healthMax);
        outp.saveByte(u.health);
        outp.saveByte(u.shield);
        outp.saveUShort(u.arm, 12);
    }

    private void WriteGround(List<Ground> list, bool wide)     // u16 (wide) or u8 n; n×GROUND
    {
        if (wide) outp.saveUShort((ushort)list.Count);
        else outp.saveByte((byte)list.Count);
        foreach (Ground g in list)
        {
            outp.saveShort(g.posX);
            outp.saveShort(g.posZ);
            outp.saveShort(g.rotY);
            outp.saveUShort(g.arm);
        }
    }

    private void WriteSmoke(Ground g)       // SMOKE
    {
        outp.saveShort(g.posX);
        outp.saveShort(g.posZ);
        outp.saveByte((byte)g.arm);
    }

    private Unit FindUnit(uint idBase, ushort idSoldier)
    {
        if (battle == null) return null;
        Predicate<Unit> p = u => u.idBase == idBase && u.idSoldier == idSoldier;
        return battle.own.Find(p) ?? battle.aliens.Find(p) ?? battle.civilians.Find(p);
    }

    // Bullets of a shot by weapon type, quick and aimed (the client's table of
    // follow-up shots, TalbeVan.Buttons.cs).
    private static int Bullets(int type, byte aimed)
    {
        switch (type)
        {
            case 1: case 17: case 33: case 51: return aimed == 0 ? 1 : 2;
            case 5: case 21: case 37: case 55: return aimed == 0 ? 1 : 5;
            case 7: case 39: return aimed == 0 ? 4 : 7;
            case 15: case 43: return 3;
            case 27: case 47: case 59: return 7;
            case 29: case 49: case 61: return 4;
            default: return 1;
        }
    }

    private static void Spend(Unit u, int time)
    {
        u.time = (byte)Math.Max(u.time - time, 0);
    }

    // A hit: hitDamage more. A unit going down leaves its items, and an infantry body (type 31, the
    // low 7 bits its id, 128 on the player's side), where it lies.
    private void Hit(Unit u, List<Unit> hit, List<Ground> dropped)
    {
        if (u == null || u.Down) return;
        u.health = (byte)Math.Min(u.health + hitDamage, 255);
        if (!hit.Contains(u)) hit.Add(u);
        if (!u.Down || battle.civilians.Contains(u)) return;
        List<ushort> left = new List<ushort>(Array.FindAll(u.arm, a => a != 0));
        if ((u.shield & 63) == 13 || (u.shield & 63) == 14) left.Add((ushort)(u.shield << 8));
        if ((u.shield & 63) < 16) left.Add((ushort)(31 << 8 | u.idSoldier & 127 | (battle.own.Contains(u) ? 128 : 0)));
        Array.Clear(u.arm);
        foreach (ushort a in left)
        {
            Ground g = new Ground { posX = u.posX, posZ = u.posZ, rotY = u.posRY, arm = a };
            dropped.Add(g);
            battle.ground.Add(g);
        }
    }

    // The hits of a shot: n×(u32 idBase, u16 idSoldier, u8 health); if n > 0, u8 g; g×GROUND dropped.
    private void WriteHits(List<Unit> hit, List<Ground> dropped)
    {
        outp.saveByte((byte)hit.Count);
        if (hit.Count == 0) return;
        foreach (Unit u in hit)
        {
            outp.saveUInt(u.idBase);
            outp.saveUShort(u.idSoldier);
            outp.saveByte(u.health);
        }
        WriteGround(dropped, false);
    }

    // Up to most charges of the medkit in slot on the patient, each healing (level + 2) × 5 as the
    // client's chooser shows ("(3x+10)"), as many as its damage needs; an empty kit is gone.
    private static int Heal(Unit u, int slot, Unit patient, int most)
    {
        if (patient == null || slot < 3 || slot >= 12 || (u.arm[slot] >> 8 & 63) != 23) return 0;
        int each = ((u.arm[slot] >> 14) + 2) * 5;
        int n = Math.Min(Math.Min(most, u.arm[slot] & 255), (patient.health + each - 1) / each);
        int healed = Math.Min(n * each, patient.health);
        patient.health -= (byte)healed;
        u.arm[slot] = (u.arm[slot] & 255) == n ? (ushort)0 : (ushort)(u.arm[slot] - n);
        return healed;
    }

    // A side with no unit standing ends the battle: victory when no alien stands, else defeat.
    private bool CheckOver()
    {
        if (battle.result >= 0) return true;
        if (battle.aliens.Exists(u => !u.Down) && battle.own.Exists(u => !u.Down)) return false;
        battle.result = battle.aliens.Exists(u => !u.Down) ? 1 : 0;
        return true;
    }

    // 9/x an action of one unit (the player's or, played by the client, an opponent's): applied as
    // reported, answered with the unit's values and the action's outcome.
    private void Unit9(byte command)
    {
        uint idBase = inp.getUInt();
        ushort idSoldier = inp.getUShort();
        Unit u = FindUnit(idBase, idSoldier);
        List<Unit> hit = new List<Unit>();
        List<Ground> dropped = new List<Ground>();
        short nom = -1;
        int i, slot, healed = 0;
        Ground smoke = null;
        Unit patient = null;
        if (u != null)
        {
            switch (command)
            {
                case 0:                     // quick / aimed shot: the bullets, each maybe on a unit
                case 1:
                    u.posRY = inp.getShort();
                    inp.nomOut += 6;        // muzzle
                    int n = Bullets(u.arm[0] >> 8 & 63, command);
                    for (i = 0; i < n; i++)
                    {
                        inp.getShort();
                        if (inp.getByte() > 0) Hit(FindUnit(inp.getUInt(), inp.getUShort()), hit, dropped);
                    }
                    n = inp.nomOut < inp.buf.Length ? inp.getByte() : 0;   // a chemical shell's targets
                    for (i = 0; i < n; i++)
                    {
                        inp.getByte();
                        Hit(FindUnit(inp.getUInt(), inp.getUShort()), hit, dropped);
                    }
                    Spend(u, command == 0 ? shotTime : shotTime * 3 / 2);
                    if (u.arm[0] != 0) u.arm[0] = (ushort)(u.arm[0] & 0xFF00 | Math.Max((u.arm[0] & 255) - Bullets(u.arm[0] >> 8 & 63, command), 0));
                    break;
                case 2:                     // the weapon in hand thrown: to the ground (0) or burnt (1)
                    if (inp.getByte() == 0) battle.ground.Add(new Ground { posX = inp.getShort(), posZ = inp.getShort(), rotY = inp.getShort(), arm = u.arm[0] });
                    u.arm[0] = 0;
                    Spend(u, 18);
                    break;
                case 3:                     // reload: the first magazine of the weapon from the belt
                    for (i = 3; i < 12; i++)
                    {
                        if (u.arm[i] >> 8 != (u.arm[0] >> 8) + 1) continue;
                        u.arm[0] = (ushort)(u.arm[0] & 0xFF00 | u.arm[i] & 255);
                        u.arm[i] = 0;
                        Spend(u, 20);
                        break;
                    }
                    break;
                case 4:                     // hand slot and hand 0 change places
                    slot = inp.getUShort();
                    if (slot < 3)
                    {
                        ushort t = u.arm[0];
                        u.arm[0] = u.arm[slot];
                        u.arm[slot] = t;
                        Spend(u, 24);
                    }
                    break;
                case 11:                    // a move: where, what is left; 1: struck by a grid
                    u.posX = inp.getShort();
                    u.posZ = inp.getShort();
                    u.posRY = inp.getShort();
                    u.time = inp.getByte();
                    u.energy = inp.getByte();
                    if (inp.getByte() == 1) Hit(u, hit, dropped);
                    break;
                case 12:                    // hacked: a door (<100) or a field object (100 up)
                    nom = inp.getShort();
                    Spend(u, 48 - 8 * (u.arm[0] >> 14));
                    if (nom >= 0 && nom < battle.field.buildings.Count) battle.field.buildings[nom].tip |= 128;
                    else if (nom >= 100 && nom - 100 < battle.field.buildings2.Count) battle.field.buildings2[nom - 100].tip += 4;
                    break;
                case 13:                    // a ground item taken: a weapon to a free hand, a body to
                    slot = inp.getUShort(); // hand 1-2, anything else to the belt
                    if (slot >= battle.ground.Count) break;
                    ushort a = battle.ground[slot].arm;
                    int type = a >> 8 & 63;
                    bool hand = type < 22 ? type % 2 == 1 || type == 12 : Array.IndexOf(new[] { 33, 35, 37, 39, 41, 43, 51, 53, 55 }, type) >= 0;
                    int from = type == 31 ? 1 : hand ? 0 : 3, to = type == 31 || hand ? 3 : 12;
                    for (i = from; i < to && u.arm[i] != 0; i++) { }
                    if (i >= to) break;
                    u.arm[i] = a;
                    battle.ground.RemoveAt(slot);
                    Spend(u, 36);
                    break;
                case 14:                    // a melee strike, on a unit or on nothing (u32 0)
                    u.posRY = inp.getShort();
                    uint target = inp.getUInt();    // the answer's prefix keeps the striker's id
                    if (target != 0) Hit(FindUnit(target, inp.getUShort()), hit, dropped);
                    Spend(u, shotTime);
                    break;
                case 15:                    // first aid / treatment of the patient with a medkit
                case 16:
                    slot = inp.getUShort();
                    patient = FindUnit(inp.getUInt(), inp.getUShort());
                    healed = Heal(u, slot, patient, command == 15 ? 1 : 255);
                    Spend(u, command == 15 ? 10 : 20);
                    break;
                case 17:                    // a smoke bomb from the belt, where the unit stands
                case 18:                    // stimulants
                case 19:
                    slot = inp.getUShort();
                    if (slot < 3 || slot >= 12 || u.arm[slot] == 0) break;
                    u.arm[slot] = 0;
                    Spend(u, 24);
                    if (command != 17 || battle.smoke.Count >= 16) break;
                    // Bit 128: the player's side; the low 5 bits the steps it lasts.
                    smoke = new Ground { posX = u.posX, posZ = u.posZ, arm = (ushort)(battle.own.Contains(u) ? 128 + 2 : 2) };
                    battle.smoke.Add(smoke);
                    break;
            }
        }
        bool over = u != null && CheckOver();
        Answer(9, command, over ? optMessage : optNone);
        outp.saveUInt(idBase);
        outp.saveUShort(idSoldier);
        if (u == null) return;
        if (!battle.civilians.Contains(u))  // civilians: the client reads no values
        {
            outp.saveShort(u.posX);
            outp.saveShort(u.posZ);
            outp.saveShort(u.posRY);
            outp.saveByte(u.time);
            outp.saveByte(u.energy);
            outp.saveByte(u.health);
            outp.saveUShort(u.arm, 12);
        }
        switch (command)
        {
            case 0:
            case 1:
            case 14:
                WriteHits(hit, dropped);
                break;
            case 11:                        // a unit of the player's that went down: what it left
                if (battle.own.Contains(u) && u.Down) WriteGround(dropped, false);
                break;
            case 12:
                outp.saveShort(nom);
                break;
            case 15:                        // 1: it helped
                outp.saveByte(healed > 0 ? (byte)1 : (byte)0);
                break;
            case 16:                        // the patient treated: its health, what was healed
                outp.saveByte(patient == null ? (byte)0 : (byte)1);
                if (patient == null) break;
                outp.saveUInt(patient.idBase);
                outp.saveUShort(patient.idSoldier);
                outp.saveByte(patient.health);
                outp.saveByte((byte)healed);
                break;
            case 17:
                outp.saveByte(smoke == null ? (byte)0 : (byte)1);
                if (smoke != null) WriteSmoke(smoke);
                break;
        }
    }

    // 10/0 the units placed, 10/1 the next step, 10/2 the battle left.
    private void Unit10(byte command)
    {
        int i, n;
        if (battle == null)
        {
            NoAnswer();
            return;
        }
        switch (command)
        {
            case 0:                         // u8 n; n×(u32, u16, i16 x, z, ry) own, then the others
                for (int side = 0; side < 2; side++)
                {
                    n = inp.getByte();
                    for (i = 0; i < n; i++)
                    {
                        Unit u = FindUnit(inp.getUInt(), inp.getUShort());
                        short x = inp.getShort(), z = inp.getShort(), ry = inp.getShort();
                        if (u == null) continue;
                        u.posX = x;
                        u.posZ = z;
                        u.posRY = ry;
                    }
                }
                Answer(10, 0, optNone);
                return;
            case 1:                         // the other side's step, its units' time and energy full
                battle.step = (byte)(1 - battle.step);
                List<Unit> starting = new List<Unit>(battle.step == 1 ? battle.own : battle.aliens);
                if (battle.step == 0) starting.AddRange(battle.civilians);
                starting.RemoveAll(u => u.Down);
                foreach (Ground g in battle.smoke) g.arm--;     // smoke ages as the client ages it
                battle.smoke.RemoveAll(g => (g.arm & 31) == 0);
                Answer(10, 1, optNone);
                outp.saveByte(battle.step);
                outp.saveInt(stepTime);
                outp.saveByte((byte)starting.Count);
                foreach (Unit u in starting)
                {
                    u.time = u.timeMax;
                    u.energy = u.energyMax;
                    outp.saveUShort(u.idSoldier);
                    outp.saveUInt(u.idBase);
                    outp.saveByte(u.time);
                    outp.saveByte(u.energy);
                }
                return;
            default:                        // states 1, 2, 16 off a cave: u8 k; k×u16 own soldiers left behind
                if (battle.field.tip != 4 && inp.nomOut < inp.buf.Length)
                {
                    n = inp.getByte();
                    for (i = 0; i < n; i++)
                    {
                        ushort id = inp.getUShort();
                        Unit u = battle.own.Find(x => x.idSoldier == id);
                        if (u != null) u.health = u.healthMax;      // lost with the field
                    }
                }
                battle.result = 1;
                battle.bonus = 3;
                Answer(10, 2, optMessage);  // the client asks 0/0 for the result
                return;
        }
    }

    // 0/0 after a battle's end: the result (0/10/2) once; soldiers of the player that went down stay
    // on the field, the others keep what they carry; a victory takes the field's items to the store.
    private bool BattleResult()
    {
        if (battle == null || battle.result < 0) return false;
        Base b = FindBase(battle.field.idBase);
        foreach (Ground g in battle.ground) if (battle.result == 0 && b != null && (g.arm >> 8 & 63) != 31) AddToStore(b, g.arm, 1);
        foreach (Unit u in battle.own)
        {
            if (u.soldier == null || !player.soldiers.Contains(u.soldier)) continue;
            if (u.Down) player.soldiers.Remove(u.soldier);
            else Array.Copy(u.arm, u.soldier.arm, 12);
        }
        Answer(0, 0, optNone);
        outp.saveByte(1);
        outp.saveULong(++messageTime);
        outp.saveByte(10);
        outp.saveByte(2);
        outp.saveByte((byte)battle.result);
        for (int i = 0; i < 10; i++)
        {
            outp.saveByte(0);               // count, rating: none
            outp.saveShort(0);
        }
        outp.saveByte(battle.bonus);
        battle = null;
        return true;
    }
}
