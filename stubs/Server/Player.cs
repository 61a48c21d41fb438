// The game server stand-in: the one player's state it keeps in memory.
using System.Collections.Generic;

// A building (BLD: tips 0-7, the centre is 0) or another field object (BLD2: tips 8 and up,
// no ready time and no turn).
public class Building
{
    public uint ready;          // 0 = built, else the time it is finished
    public short posX, posZ;    // hundredths
    public byte posRY;          // turn / 5 degrees
    public byte tip;
}

// A store entry (STORE).
public class Item
{
    public ushort arm;          // item code: type in bits 8-13, level in 14-15, charge in the low byte
    public ushort count;
}

// An entry of the research or production list (RP).
public class Job
{
    public uint ready;
    public byte count;          // staff on it
    public byte tip;            // type in the low 6 bits, level above
}

// A soldier (SOL); a vehicle is a soldier whose shield type (low 6 bits) is 16 or more.
public class Soldier
{
    public ushort idSoldier;
    public uint idBase;
    public uint ready;          // hospital: 0 = fit, else the time healing ends
    public byte nomerHelicopter = 100;  // 0-2, 100 = none
    public byte timeMax, energyMax, healthMax, shield;
    public ushort[] arm = new ushort[12];   // 0-2 hands, 3-11 belt
}

public class Base
{
    public uint idBase;
    public byte tip;            // 1-3 size
    public string name;
    public byte countScientists, countTechnicians;
    public List<Building> buildings = new List<Building>();
    public List<Building> buildings2 = new List<Building>();
    public List<Item> store = new List<Item>();
    public List<Job> research = new List<Job>();
    public List<Job> product = new List<Job>();
    public uint fHidden;        // 0 = visible, else the time hiding ends
    public ushort[] helicopters = new ushort[3];       // type << 14 | number, 0 = free
}

public class Player
{
    public uint idClient;
    public byte[] key = new byte[16];
    public string nic = string.Empty;
    public ushort level;
    public int funds = 1000000;
    public int sponsorSum;
    public short sponsorCount;
    public int monthSum;                                // contributions paid since the last month's report
    public byte[] technology = new byte[64];
    public Base[] bases = new Base[4];                 // the four base slots
    public List<Soldier> soldiers = new List<Soldier>();
    public Battle battle;                               // the battle going on (Battle.cs), or null
    public bool search;                                 // a search for an opponent runs (8/4)
}
