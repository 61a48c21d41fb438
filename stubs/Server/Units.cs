// The game server stand-in: one method per request unit outside battle. Each applies the request as
// it states it and writes the answer the client's reader (src/TalbeVan.FixedUpdate.cs) consumes. Funds are
// charged as the client's screens total them, from its tables (src/TalbeVan.Vars.cs). Plain choices
// where the client states nothing: the starting funds are 1000000 (Player.cs), the first base of a
// new game and research cost nothing, a dismantled building pays nothing back, a bought or made
// magazine holds 255 rounds and a medkit 10 charges, new soldiers have plain stats (plainStat),
// things that take time are ready readyDelay seconds after their request.
// A month is 75·720 s of the clock (hours of 75 s, as the client counts); its report: no rating, no debts.
// A month puts one sponsor contribution on offer; one (13/0) pays the sponsors page's 1000·1.5^rank.
using System;
using System.Collections.Generic;
using System.Numerics;

public partial class GameServer
{
    // Item types worn in the hands (the soldier menu's weapon list), and ammunition types (a
    // weapon's type + 1) that go back to the store with their weapon.
    private static readonly int[] handTypes = { 1, 3, 5, 7, 9, 11, 12, 15, 17, 19, 21, 33, 35, 37, 39, 41, 43, 51, 53, 57 };
    private static readonly int[] ammoTypes = { 2, 4, 6, 8, 10, 16, 18, 20, 22, 34, 36, 38, 40, 42, 44, 52, 54, 56 };
    // Purchase counts 6-11 are these store items; a magazine and a medkit come full.
    private static readonly ushort[] purchaseItems = { 256, 512 | 255, 3072, 7936, 5888 | 10, 6144 };
    // The client's prices (src/TalbeVan.Vars.cs; hiding a base, src/TalbeVan.Buttons.cs): the same for every building, item kind and person.
    private const int priceBuild = 10000, priceArm = 1000, transferArm = 100, priceMan = 10000, transferMan = 1000, priceHide = 30000;
    private static readonly int[] priceBase = { 0, 100000, 200000, 400000, 400000 };  // by base tip
    private static readonly int[] priceHelicopter = { 100000, 200000, 300000 };
    private static readonly int[] transferHelicopter = { 10000, 20000, 30000 };
    private static readonly int[] countProduct = { 0,
        2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 1, 1, 2, 2, 2, 2, 2, 2,
        2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 1, 1, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 1, 1, 2, 2, 2, 2, 2 };  // items made per order
    private const uint monthTime = 75 * 720;
    private uint monthsTold;                // months of the clock whose report was sent

    // 0/0 ask message: a battle's result, else the report of a month passed, else nothing new (easy 0).
    private void Unit0(byte command)
    {
        if (BattleResult()) return;         // a battle's end (Battle.cs)
        uint month = Now() / monthTime;
        Answer(0, 0, optNone);
        outp.saveByte(month > monthsTold ? (byte)1 : (byte)0);
        if (month <= monthsTold) return;
        player.sponsorCount += (short)(month - monthsTold);
        monthsTold = month;
        outp.saveULong(++messageTime);
        outp.saveByte(0);
        outp.saveInt(player.funds);
        outp.saveInt(player.sponsorSum);
        outp.saveShort((short)month);
        outp.saveInt(0);                    // rating
        outp.saveInt(player.monthSum);
        outp.saveByte(0);                   // badFunds
        outp.saveShort(player.sponsorCount);
        player.monthSum = 0;
    }

    // 1/0 nickname: a new player with a new id and key.
    private void Unit1(byte command)
    {
        player = new Player();
        player.idClient = (uint)rnd.Next(1, int.MaxValue);
        rnd.NextBytes(player.key);
        player.nic = inp.getString();
        Answer(1, 0, optNone);
        outp.saveUInt(player.idClient);
        outp.saveByte(player.key, 16);
    }

    // 2/0 new game (everything starts again with one base in slot 0), 2/1 new base, 2/2 rename.
    private void Unit2(byte command)
    {
        switch (command)
        {
            case 0:
                Player p = new Player();
                p.idClient = player.idClient;
                p.key = player.key;
                p.nic = player.nic;
                p.technology[0] = p.technology[1] = 1;  // m1 machine gun and its magazine: the training squad's arms
                player = p;
                NewBase(0, 1, inp.getString());
                break;
            case 1:
                int slot = inp.getByte();
                byte tip = inp.getByte();
                string name = inp.getString();
                if (slot < 4 && player.bases[slot] == null)
                {
                    NewBase(slot, tip, name);
                    player.funds -= priceBase[tip];
                }
                break;
            case 2:
                Base b = FindBase(inp.getUInt());
                if (b != null) b.name = inp.getString();
                break;
        }
        Answer(2, command, command == 2 ? optCheck : optNone);
    }

    // 3/t build, 3/254 dismantle one, 3/255 abandon the base.
    private void Unit3(byte command)
    {
        int slot = FindSlot(inp.getUInt());
        if (slot < 0)
        {
            Answer(3, 255, optNone);        // the client reloads (4/0)
            return;
        }
        Base b = player.bases[slot];
        switch (command)
        {
            case 255:
                player.bases[slot] = null;
                player.soldiers.RemoveAll(s => s.idBase == b.idBase);
                Answer(3, 255, optNone);
                return;
            case 254:                       // <100 a building, 100+ a field object
                short nom = inp.getShort();
                if (nom >= 0 && nom < b.buildings.Count) b.buildings.RemoveAt(nom);
                else if (nom >= 100 && nom - 100 < b.buildings2.Count) b.buildings2.RemoveAt(nom - 100);
                break;
            default:                        // tips 0-7 are buildings and take time, 8 up field objects
                Building o = new Building();
                o.posX = inp.getShort();
                o.posZ = inp.getShort();
                o.posRY = inp.getByte();
                o.tip = command;
                player.funds -= priceBuild;
                if (command < 8)
                {
                    o.ready = Now() + readyDelay;
                    b.buildings.Add(o);
                }
                else
                {
                    b.buildings2.Add(o);
                }
                break;
        }
        Answer(3, command, optNone);
        outp.saveInt(player.funds);
        outp.saveByte(1);
        outp.saveUInt(b.idBase);
        WriteBuildings(b);
        WriteBuildings2(b);
        if (command == 254) WriteCounts(b);
        outp.saveByte(Helipads(b));
    }

    // 4/0 get all; 4/1 battle load.
    private void Unit4(byte command)
    {
        if (command != 0)
        {
            BattleLoad(command);            // Battle.cs
            return;
        }
        // A base without its centre building puts the client in build mode: no ready checks then.
        bool build = Array.Exists(player.bases, b => b != null && !b.buildings.Exists(o => o.tip == 0));
        Answer(4, 0, build ? optNone : optCheck);
        outp.saveByte(BattleState());       // a battle going on: the client asks its load (4/1)
        outp.saveUShort(player.level);
        outp.saveInt(player.funds);
        outp.saveInt(player.sponsorSum);
        outp.saveShort(player.sponsorCount);
        WriteHelicopters();
        outp.saveByte(player.technology, 64);
        outp.saveByte(CountBases());
        foreach (Base b in player.bases)
        {
            if (b != null) WriteBase(b);
        }
        WriteSoldiers();
        outp.saveByte(0);                   // fRescue
    }

    // 6/0 purchase, 6/1 sell, 6/2 transfer (the marked rows of the sell block).
    private void Unit6(byte command)
    {
        int i, j, n;
        Base b = FindBase(inp.getUInt());
        Base to = command == 2 ? FindBase(inp.getUInt()) : null;
        if (b == null || (command == 2 && to == null))
        {
            NoAnswer();
            return;
        }
        if (command == 0)
        {
            ushort[] c = new ushort[12];
            for (i = 0; i < 12; i++) c[i] = inp.getUShort();
            for (i = 0; i < 12; i++) player.funds -= c[i] * (i < 3 ? priceMan : i < 6 ? priceHelicopter[i - 3] : priceArm);  // the page's total
            int old = player.soldiers.Count;
            for (i = 0; i < c[0] && player.soldiers.Count < 104; i++) player.soldiers.Add(NewSoldier(b.idBase, ++nextSoldier));
            b.countScientists = (byte)Math.Min(b.countScientists + c[1], 255);
            b.countTechnicians = (byte)Math.Min(b.countTechnicians + c[2], 255);
            for (i = 0; i < 3; i++)
            {
                for (n = 0; n < c[3 + i]; n++)
                {
                    j = Array.IndexOf(b.helicopters, (ushort)0);
                    if (j >= 0) b.helicopters[j] = (ushort)((i + 1) << 14 | (++nextHelicopter & 0x3FFF));
                }
            }
            for (i = 0; i < 6; i++)
            {
                if (c[6 + i] > 0) AddToStore(b, purchaseItems[i], c[6 + i]);
            }
            Answer(6, 0, optCheck);
            outp.saveByte(1);
            WriteStaff(b);
            for (i = old; i < player.soldiers.Count; i++) WriteSoldier(player.soldiers[i], true);   // the new ones
            return;
        }
        // The client's sale total counts the store items at half price, its transfer cost all that moves.
        int people = 0, items = 0, cost = 0;
        n = inp.getByte();                  // soldiers
        for (i = 0; i < n; i++)
        {
            Soldier s = FindSoldier(inp.getUShort());
            if (s == null || s.idBase != b.idBase) continue;
            people++;
            if (to == null)
            {
                player.soldiers.Remove(s);
            }
            else
            {
                s.idBase = to.idBase;
                s.nomerHelicopter = 100;
            }
        }
        n = Math.Min(inp.getByte(), (int)b.countScientists);
        people += n;
        b.countScientists -= (byte)n;
        if (to != null) to.countScientists = (byte)Math.Min(to.countScientists + n, 255);
        n = Math.Min(inp.getByte(), (int)b.countTechnicians);
        people += n;
        b.countTechnicians -= (byte)n;
        if (to != null) to.countTechnicians = (byte)Math.Min(to.countTechnicians + n, 255);
        n = inp.getByte();                  // helicopter slots
        for (i = 0; i < n; i++)
        {
            int k = inp.getByte();
            if (k >= 3 || b.helicopters[k] == 0) continue;
            if (to != null)
            {
                j = Array.IndexOf(to.helicopters, (ushort)0);
                if (j < 0) continue;
                to.helicopters[j] = b.helicopters[k];
                cost += transferHelicopter[(b.helicopters[k] >> 14) - 1];
            }
            b.helicopters[k] = 0;
            foreach (Soldier s in player.soldiers)
            {
                if (s.idBase == b.idBase && s.nomerHelicopter == k) s.nomerHelicopter = 100;
            }
        }
        n = inp.getByte();                  // store entries: index, count
        for (i = 0; i < n; i++)
        {
            int k = inp.getByte(), c = inp.getUShort();
            if (k >= b.store.Count) continue;
            c = Math.Min(c, b.store[k].count);
            items += c;
            b.store[k].count -= (ushort)c;
            if (to != null) AddToStore(to, b.store[k].arm, c);
        }
        b.store.RemoveAll(e => e.count == 0);
        player.funds += to == null ? items * priceArm / 2 : -(cost + people * transferMan + items * transferArm);
        Answer(6, command, optCheck);
        WriteStaff(b);
        WriteSoldiers();
    }

    // 7/x one soldier's equipment, helicopter and hospital.
    private void Unit7(byte command)
    {
        int i;
        Base b = FindBase(inp.getUInt());
        ushort a = inp.getUShort();         // idSoldier; 7/5: the store item
        ushort v = command == 4 ? (ushort)0 : inp.getUShort();
        Soldier s = command == 5 ? null : FindSoldier(a);
        if (b == null || (command != 5 && s == null))
        {
            NoAnswer();
            return;
        }
        bool back = false;                  // 7/3: a vehicle taken out goes back to the store
        switch (command)
        {
            case 0:                         // item v from the store to a free hand or belt slot
                i = Array.IndexOf(handTypes, (v >> 8) & 63) >= 0 ? FreeSlot(s, 0, 3) : FreeSlot(s, 3, 12);
                if (i >= 0 && TakeFromStore(b, v, false)) s.arm[i] = v;
                break;
            case 1:                         // slot v to the store; a hand weapon takes its ammunition along
                if (v >= 12 || s.arm[v] == 0) break;
                if (v < 3 && Array.IndexOf(ammoTypes, (s.arm[v] >> 8) + 1) >= 0)
                {
                    for (i = 3; i < 12; i++)
                    {
                        if (s.arm[i] >> 8 == (s.arm[v] >> 8) + 1)
                        {
                            AddToStore(b, s.arm[i], 1);
                            s.arm[i] = 0;
                        }
                    }
                }
                AddToStore(b, s.arm[v], 1);
                s.arm[v] = 0;
                break;
            case 2:                         // armour v (type and level, 0 = none); the old one to the store
                if (v != 0 && !TakeFromStore(b, (ushort)(v << 8), true)) break;
                if (s.shield != 0) AddToStore(b, (ushort)(s.shield << 8), 1);
                s.shield = (byte)v;
                break;
            case 3:                         // into helicopter v, or out (100)
                s.nomerHelicopter = (byte)v;
                if (v == 100 && (s.shield & 63) > 16)
                {
                    back = true;
                    AddToStore(b, (ushort)(s.shield << 8), 1);
                    player.soldiers.Remove(s);
                }
                break;
            case 4:                         // to hospital
                s.ready = Now() + readyDelay;
                s.nomerHelicopter = 100;
                break;
            case 5:                         // store item a becomes a vehicle in helicopter v
                if (player.soldiers.Count >= 104 || !TakeFromStore(b, a, false))
                {
                    NoAnswer();
                    return;
                }
                s = NewSoldier(b.idBase, ++nextSoldier);
                s.nomerHelicopter = (byte)v;
                s.shield = (byte)(a >> 8);
                player.soldiers.Add(s);
                break;
            case 6:                         // hand slot v and hand 0 change places
                if (v < 3)
                {
                    ushort t = s.arm[0];
                    s.arm[0] = s.arm[v];
                    s.arm[v] = t;
                }
                break;
        }
        Answer(7, command, optCheck);
        outp.saveUInt(b.idBase);
        switch (command)
        {
            case 0:
            case 1:
                WriteStore(b);
                outp.saveUShort(s.idSoldier);
                outp.saveUShort(s.arm, 12);
                break;
            case 2:
                WriteStore(b);
                outp.saveUShort(s.idSoldier);
                outp.saveByte(s.shield);
                break;
            case 3:
                outp.saveUShort(s.idSoldier);
                outp.saveByte(s.nomerHelicopter);
                if (back)
                {
                    outp.saveByte(1);
                    WriteStore(b);
                }
                break;
            case 4:
                outp.saveUShort(s.idSoldier);
                outp.saveUInt(s.ready);
                break;
            case 5:
                WriteStore(b);
                WriteSoldier(s, false);
                break;
            case 6:
                outp.saveUShort(s.idSoldier);
                outp.saveUShort(s.arm, 12);
                break;
        }
    }

    private int FreeSlot(Soldier s, int from, int to)
    {
        for (int i = from; i < to; i++)
        {
            if (s.arm[i] == 0) return i;
        }
        return -1;
    }

    // 11/x ready reports: 0 buildings, 1 soldiers healed, 2 research, 3 production. Answered with
    // optNone: the client's message OK runs the next ready check.
    private void Unit11(byte command)
    {
        uint now = Now();
        uint idBase = command == 1 ? 0 : inp.getUInt();
        Base b = FindBase(idBase);
        Job job;
        if (command == 1)
        {
            List<Soldier> healed = player.soldiers.FindAll(s => s.ready != 0 && s.ready <= now);
            Answer(11, 1, optNone);
            outp.saveByte((byte)healed.Count);
            foreach (Soldier s in healed)
            {
                s.ready = 0;
                outp.saveUShort(s.idSoldier);
                outp.saveUInt(s.idBase);
                outp.saveByte(s.healthMax);
            }
            return;
        }
        if (b == null)
        {
            Answer(11, 0, optNone);         // base 0: the client stops reading
            outp.saveUInt(0);
            return;
        }
        switch (command)
        {
            case 0:
                int done = 0;               // bits 0-6: types 1-7 finished
                foreach (Building o in b.buildings)
                {
                    if (o.ready == 0 || o.ready > now) continue;
                    o.ready = 0;
                    if (o.tip >= 1 && o.tip <= 7) done |= 1 << (o.tip - 1);
                }
                Answer(11, 0, optNone);
                outp.saveUInt(b.idBase);
                WriteBuildings(b);
                WriteCounts(b);
                outp.saveByte((byte)done);
                break;
            case 2:
                job = b.research.Find(r => r.ready <= now);
                if (job != null)
                {
                    b.research.Remove(job);
                    Learn(job.tip);
                }
                Answer(11, 2, optNone);
                outp.saveUInt(b.idBase);
                outp.saveByte(job == null ? (byte)0 : job.tip);
                WriteJobs(b.research);
                outp.saveByte(player.technology, 64);
                break;
            case 3:
                job = b.product.Find(p => p.ready <= now);
                if (job != null)
                {
                    b.product.Remove(job);
                    int kind = job.tip & 63;    // made magazines and medkits come full, as bought ones
                    AddToStore(b, (ushort)(job.tip << 8 | (kind == 23 ? 10 : Array.IndexOf(ammoTypes, kind) >= 0 ? 255 : 0)), countProduct[kind]);
                }
                Answer(11, 3, optNone);
                outp.saveUInt(b.idBase);
                outp.saveByte(job == null ? (byte)0 : job.tip);
                WriteJobs(b.product);
                WriteStore(b);              // u8 0 = store not sent
                break;
        }
    }

    // A finished research sets the technology bit of its type (type - 1, bit = level); type 31
    // has its levels as the run of low bits of technology[30].
    private void Learn(byte tip)
    {
        int t = tip & 63;
        if (t == 31)
        {
            int bit = 1;
            while (bit < 256 && (player.technology[30] & bit) != 0) bit <<= 1;
            player.technology[30] |= (byte)bit;
        }
        else if (t > 0)
        {
            player.technology[t - 1] |= (byte)(1 << (tip >> 6));
        }
    }

    // 12/0 new research, 12/1 scientists per research.
    private void Unit12(byte command)
    {
        uint idBase = inp.getUInt();
        Base b = FindBase(idBase);
        if (command == 0)
        {
            ushort code = inp.getUShort();  // 256 + item for an artefact, else the tip
            bool added = b != null && b.research.Count < 4;
            if (added) b.research.Add(NewJob(code));
            if (added && code > 256) TakeFromStore(b, (ushort)((code - 256) << 8), true);     // the artefact is used up
            Answer(12, 0, optCheck);
            outp.saveUInt(idBase);
            if (b == null) return;          // the client stops reading
            outp.saveUShort(code);
            outp.saveByte(added ? (byte)1 : (byte)0);
            if (!added) return;
            if (code > 256) WriteStore(b);
            WriteJobs(b.research);
            return;
        }
        SetCounts(12, idBase, b?.research);
    }

    // 12/1, 14/1: the staff of each entry (u8 each, no count prefix); answered with the list.
    private void SetCounts(byte unit, uint idBase, List<Job> list)
    {
        if (list == null)
        {
            NoAnswer();
            return;
        }
        for (int i = 0; i < list.Count && inp.nomOut < inp.buf.Length; i++) list[i].count = inp.getByte();
        Answer(unit, 1, optCheck);
        outp.saveUInt(idBase);
        WriteJobs(list);
    }

    private Job NewJob(ushort code)
    {
        Job j = new Job();
        j.ready = Now() + readyDelay;
        j.count = 1;
        j.tip = (byte)code;
        return j;
    }

    // 13/0 an ad watched to its end: one contribution on offer is paid (dSum), none when none is.
    private void Unit13(byte command)
    {
        int sum = player.sponsorCount > 0 ? (int)Math.Floor(1000 * Math.Pow(1.5, 32 - BitOperations.LeadingZeroCount(player.level))) : 0;
        if (sum > 0) player.sponsorCount--;
        player.funds += sum;
        player.sponsorSum += sum;
        player.monthSum += sum;
        Answer(13, command, optCheck);
        outp.saveInt(player.funds);
        outp.saveInt(sum);
        outp.saveShort(player.sponsorCount);
    }

    // 14/0 new production, 14/1 technicians per production.
    private void Unit14(byte command)
    {
        uint idBase = inp.getUInt();
        Base b = FindBase(idBase);
        if (command == 0)
        {
            ushort code = inp.getUShort();  // type + level << 6
            if (b != null && b.product.Count < 4)
            {
                b.product.Add(NewJob(code));
                player.funds -= countProduct[code & 63] * priceArm / 2;     // the order's price
            }
            Answer(14, 0, optCheck);
            outp.saveUInt(idBase);
            if (b == null) return;          // the client stops reading
            outp.saveInt(player.funds);
            WriteJobs(b.product);
            return;
        }
        SetCounts(14, idBase, b?.product);
    }

    // 15/0 skip time to the time sent; answered with the hidden state of all bases (15).
    private void Unit15(byte command)
    {
        uint t = inp.getUInt(), now = Now();
        if (t > now) skipped += t - now;
        Answer(15, 0, optCheck);
        outp.saveByte(CountBases());
        foreach (Base b in player.bases)
        {
            if (b == null) continue;
            outp.saveUInt(b.idBase);
            outp.saveUInt(b.fHidden);
        }
    }

    // 16/0 show, 16/1 hide (until readyDelay later), 16/2 the hiding time is over; each answer runs
    // the client's ready checks, so timers due together follow one another.
    private void Unit16(byte command)
    {
        Base b = FindBase(inp.getUInt());
        if (b == null)
        {
            NoAnswer();
            return;
        }
        switch (command)
        {
            case 0: b.fHidden = 0; break;
            case 1:
                b.fHidden = Now() + readyDelay;
                player.funds -= priceHide;
                break;
            case 2: if (b.fHidden <= Now()) b.fHidden = 0; break;
        }
        Answer(16, command, optCheck);
        outp.saveUInt(b.idBase);
        outp.saveUInt(b.fHidden);
        outp.saveInt(player.funds);
    }

    // 25/0 top list: this player alone.
    private void Unit25(byte command)
    {
        Answer(25, 0, optCheck);
        outp.saveByte(1);
        outp.saveUShort(player.level);
        outp.saveString(player.nic);
    }
}
