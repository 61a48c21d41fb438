// The game server stand-in: takes one request per connection, checks the key,
// decodes it with the client's key, verifies the checksum and answers in the layout the client
// parses. The units are answered in Units.cs and Battle.cs, one method a unit.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public partial class GameServer
{
    private const long keyGame = 7809631442206419059;
    private const uint readyDelay = 5;      // seconds until a thing that takes time is ready
    private const byte plainStat = 100;     // timeMax, energyMax, healthMax of a new soldier
    private const byte optNone = 1;         // answer byte 22: no follow-up request
    private const byte optCheck = 0;        // answer byte 22: the client runs its ready checks (11/x, 16/2)
    private const byte noAnswer = 99;       // an f20 the client has no case for: only the time is applied

    private TcpListener listener;
    private Thread thread;
    private Socket current;                 // the connection being served
    private DateTime started;
    private uint skipped;                   // seconds added by 15/0
    private Random rnd = new Random();
    private Player player;                  // null until 1/0
    private uint nextBase = 1000;
    private ushort nextSoldier, nextHelicopter;
    private SaveVars inp;                   // the decoded request, read from nomOut
    private SaveVars outp;                  // the answer, written at nomIn

    public GameServer(string address, int port)
    {
        listener = new TcpListener(IPAddress.Parse(address), port);
    }

    public void Start()
    {
        started = DateTime.UtcNow;
        listener.Start();
        thread = new Thread(Listen);
        thread.IsBackground = true;
        thread.Start();
    }

    public void Stop()
    {
        listener.Stop();
        Socket sock = current;
        if (sock != null) sock.Close();
        thread.Join();
    }

    private uint Now()
    {
        return (uint)(DateTime.UtcNow - started).TotalSeconds + skipped;
    }

    private void Listen()
    {
        while (true)
        {
            Socket sock;
            try
            {
                sock = listener.AcceptSocket();
            }
            catch (Exception)
            {
                return;                     // Stop closed the listener
            }
            current = sock;
            try
            {
                Serve(sock);
            }
            catch (Exception e)
            {
                Console.WriteLine("request failed: " + e.Message);
            }
            sock.Close();
            current = null;
        }
    }

    private void Serve(Socket sock)
    {
        byte[] data = new byte[65536];
        int n = 0, len = 0, k;
        sock.ReceiveTimeout = 5000;
        // The client sends the request and shuts down its side; the length at 10 tells the end.
        while (n < 14 || n < len)
        {
            k = sock.Receive(data, n, data.Length - n, SocketFlags.None);
            if (k == 0) break;
            n += k;
            if (n >= 14) len = BitConverter.ToInt32(data, 10);
        }
        if (n < 24 || len != n || BitConverter.ToInt64(data, 0) != keyGame) return;
        inp = new SaveVars(len);
        Buffer.BlockCopy(data, 0, inp.buf, 0, len);
        outp = new SaveVars(65536);
        inp.nomOut = 14;
        uint id = inp.getUInt();
        if (id != 0)
        {
            if (player == null || id != player.idClient)
            {
                Answer(255, 2, optNone);    // unknown client: the client shows the nickname form
                Send(sock);
                return;
            }
            inp.setPass(player.key, 18, len - 18);
        }
        inp.nomOut = 18;
        if (inp.getShort() != inp.countCRC(20, len - 20)) return;     // bad request: no answer
        byte unit = inp.buf[20], command = inp.buf[21];
        inp.nomOut = 24;
        if (id == 0 && (unit != 1 || command != 0))
        {
            Answer(255, 2, optNone);
        }
        else
        {
            Dispatch(unit, command);
        }
        Send(sock);
    }

    private void Dispatch(byte unit, byte command)
    {
        switch (unit)
        {
            case 0: Unit0(command); break;
            case 1: Unit1(command); break;
            case 2: Unit2(command); break;
            case 3: Unit3(command); break;
            case 4: Unit4(command); break;
            case 6: Unit6(command); break;
            case 7: Unit7(command); break;
            case 8: Unit8(command); break;
            case 9: Unit9(command); break;
            case 10: Unit10(command); break;
            case 11: Unit11(command); break;
            case 12: Unit12(command); break;
            case 13: Unit13(command); break;
            case 14: Unit14(command); break;
            case 15: Unit15(command); break;
            case 16: Unit16(command); break;
            case 25: Unit25(command); break;
            default: NoAnswer(); break;     // 5 is the banner port's
        }
    }

    // The answer header; the length at 10 is set by Send.
    private void Answer(byte f20, byte f21, byte opt)
    {
        outp.nomIn = 0;
        outp.saveLong(keyGame);
        outp.saveShort(8);
        outp.saveInt(0);
        outp.saveUInt(player == null ? 0 : player.idClient);
        outp.saveShort(0);
        outp.saveByte(f20);
        outp.saveByte(f21);
        // A month passed since the last report (Units.cs 0/0): the client asks for it.
        if (player != null && f20 != 0 && f20 != 255 && Now() / monthTime > monthsTold) opt = optMessage;
        outp.saveByte(opt);
        outp.saveByte(0);
        outp.saveUInt(Now());
    }

    private void NoAnswer()
    {
        Answer(noAnswer, 0, optNone);
    }

    private void Send(Socket sock)
    {
        outp.updateInt(outp.nomIn, 10);
        sock.Send(outp.buf, 0, outp.nomIn, SocketFlags.None);
        sock.Shutdown(SocketShutdown.Both);
    }

    // Records --------------------------------------------------------------------------------------

    private void WriteHelicopters()         // 4×HELI: the four base slots
    {
        for (int i = 0; i < 4; i++)
        {
            Base b = player.bases[i];
            outp.saveUInt(b == null ? 0 : b.idBase);
            for (int j = 0; j < 3; j++)
            {
                outp.saveUShort(b == null ? (ushort)0 : b.helicopters[j]);
            }
        }
    }

    private void WriteBuildings(Base b)     // u8 n; n×BLD
    {
        outp.saveByte((byte)b.buildings.Count);
        foreach (Building o in b.buildings)
        {
            outp.saveUInt(o.ready);
            outp.saveShort(o.posX);
            outp.saveShort(o.posZ);
            outp.saveByte(o.posRY);
            outp.saveByte(o.tip);
        }
    }

    private void WriteBuildings2(Base b)    // u16 n; n×BLD2
    {
        outp.saveUShort((ushort)b.buildings2.Count);
        foreach (Building o in b.buildings2)
        {
            outp.saveShort(o.posX);
            outp.saveShort(o.posZ);
            outp.saveByte(o.tip);
        }
    }

    private void WriteCounts(Base b)        // CNT7: built ones of types 1-7
    {
        for (int t = 1; t < 8; t++)
        {
            outp.saveByte((byte)b.buildings.FindAll(o => o.tip == t && o.ready == 0).Count);
        }
    }

    private byte Helipads(Base b)
    {
        return (byte)b.buildings2.FindAll(o => o.tip == 8).Count;
    }

    private void WriteStore(Base b)         // u8 n; n×STORE
    {
        outp.saveByte((byte)b.store.Count);
        foreach (Item e in b.store)
        {
            outp.saveUShort(e.arm);
            outp.saveUShort(e.count);
        }
    }

    private void WriteJobs(List<Job> list)  // u8 n; n×RP
    {
        outp.saveByte((byte)list.Count);
        foreach (Job j in list)
        {
            outp.saveUInt(j.ready);
            outp.saveByte(j.count);
            outp.saveByte(j.tip);
        }
    }

    private void WriteSoldier(Soldier s, bool idBase)   // SOL (7/5: without the idBase)
    {
        outp.saveUShort(s.idSoldier);
        if (idBase) outp.saveUInt(s.idBase);
        outp.saveUInt(s.ready);
        outp.saveByte(s.nomerHelicopter);
        outp.saveByte(s.timeMax);
        outp.saveByte(s.energyMax);
        outp.saveByte(s.healthMax);
        outp.saveByte(s.shield);
        outp.saveUShort(s.arm, 12);
    }

    private void WriteSoldiers()            // u8 n; n×SOL, all bases
    {
        outp.saveByte((byte)player.soldiers.Count);
        foreach (Soldier s in player.soldiers)
        {
            WriteSoldier(s, true);
        }
    }

    // The 6/x answer's base part: funds; 4×HELI; u32 idBase; u8 soldiers, scientists, technicians; store.
    private void WriteStaff(Base b)
    {
        outp.saveInt(player.funds);
        WriteHelicopters();
        outp.saveUInt(b.idBase);
        outp.saveByte(CountSoldiers(b));
        outp.saveByte(b.countScientists);
        outp.saveByte(b.countTechnicians);
        WriteStore(b);
    }

    private void WriteBase(Base b)          // BASE
    {
        outp.saveUInt(b.idBase);
        outp.saveByte(b.tip);
        outp.saveString(b.name);
        outp.saveByte(CountSoldiers(b));
        outp.saveByte(b.countScientists);
        outp.saveByte(b.countTechnicians);
        WriteBuildings(b);
        WriteBuildings2(b);
        WriteCounts(b);
        outp.saveByte(Helipads(b));
        WriteStore(b);
        WriteJobs(b.research);
        WriteJobs(b.product);
        outp.saveUInt(b.fHidden);
    }

    // State helpers ------------------------------------------------------------------------------

    private int FindSlot(uint idBase)
    {
        for (int i = 0; i < 4; i++)
        {
            if (player.bases[i] != null && player.bases[i].idBase == idBase) return i;
        }
        return -1;
    }

    private Base FindBase(uint idBase)
    {
        int i = FindSlot(idBase);
        return i < 0 ? null : player.bases[i];
    }

    private Soldier FindSoldier(ushort idSoldier)
    {
        return player.soldiers.Find(s => s.idSoldier == idSoldier);
    }

    private byte CountBases()
    {
        return (byte)Array.FindAll(player.bases, b => b != null).Length;
    }

    private byte CountSoldiers(Base b)      // people, not vehicles
    {
        return (byte)player.soldiers.FindAll(s => s.idBase == b.idBase && (s.shield & 63) < 16).Count;
    }

    private Soldier NewSoldier(uint idBase, ushort idSoldier)
    {
        Soldier s = new Soldier();
        s.idSoldier = idSoldier;
        s.idBase = idBase;
        s.timeMax = s.energyMax = s.healthMax = plainStat;
        return s;
    }

    private void NewBase(int slot, byte tip, string name)
    {
        Base b = new Base();
        b.idBase = ++nextBase;
        b.tip = tip;
        b.name = name;
        player.bases[slot] = b;
    }

    private void AddToStore(Base b, ushort arm, int count)
    {
        Item e = b.store.Find(x => x.arm == arm);
        if (e == null)
        {
            if (b.store.Count >= 64) return;    // the client keeps 64 entries
            e = new Item();
            e.arm = arm;
            b.store.Add(e);
        }
        e.count = (ushort)Math.Min(e.count + count, 65535);
    }

    // Takes one item of that code (or, byType, of that type and level) from the store.
    private bool TakeFromStore(Base b, ushort arm, bool byType)
    {
        Item e = b.store.Find(x => byType ? x.arm >> 8 == arm >> 8 : x.arm == arm);
        if (e == null) return false;
        if (--e.count == 0) b.store.Remove(e);
        return true;
    }
}
