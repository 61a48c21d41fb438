/*
 * Writes values through SaveVars into a fresh temporary folder and reads them back, checking which
 * file a load uses or deletes when data is damaged or saved under another key; it also calls
 * SmokeEvent's FixedUpdate by hand to count the steps to its end.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
    const long key = 0x0123456789L;

    static string NewDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "talbevan-" + Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// Writes one record in a fixed order, key first; the loads must then read the fields in that
    /// same order.
    /// </summary>
    static void Save(SaveVars s, long k, int v, string text)
    {
        s.openSave();
        s.saveLong(k);
        s.saveInt(v);
        s.saveString(text);
        s.close();
    }

    [Fact]
    public void SaveLoadsBackAndADamagedOneFallsBackToBackup()
    {
        string dir = NewDir();
        SaveVars s = new SaveVars(dir, 64);
        // The older save, holding 1, must exist first: it is what the load falls back to once the
        // newer one is damaged.
        Save(s, key, 1, "old");
        Save(s, key, 1234567, "Bob");
        Assert.True(s.openLoad(key));
        Assert.Equal(1234567, s.loadInt());
        Assert.Equal("Bob", s.loadString());
        s.close();
        byte[] b = File.ReadAllBytes(dir + "/1.dat");
        // Flipping bits in byte 9 damages the newest save, so the next load returns 1 from the
        // older save instead of 1234567.
        b[9] ^= 0x55;
        File.WriteAllBytes(dir + "/1.dat", b);
        Assert.True(s.openLoad(key));
        Assert.Equal(1, s.loadInt());
        s.close();
        Assert.False(File.Exists(dir + "/2.dat"));
    }

    [Fact]
    public void SaveUnderOtherKeyIsRefused()
    {
        string dir = NewDir();
        SaveVars s = new SaveVars(dir, 64);
        Save(s, key + 1, 1, "x");
        Assert.False(s.openLoad(key));
        Assert.False(File.Exists(dir + "/1.dat"));
    }

    // A level file saved again with less data loads; a damaged one is deleted
    [Fact]
    public void LevelFileIsWrittenAnewAndADamagedOneIsDeleted()
    {
        string dir = NewDir();
        SaveVars s = new SaveVars(dir, 64);
        s.openSaveLevel("level1");
        s.saveLong(key);
        s.saveString("a longer text");
        s.close();
        // The shorter rewrite still loads back as 7, so nothing of the longer first text is left
        // in the way.
        s.openSaveLevel("level1");
        s.saveLong(key);
        s.saveInt(7);
        s.close();
        Assert.True(s.openLoadLevel("level1", key));
        Assert.Equal(7, s.loadInt());
        s.close();
        File.AppendAllText(dir + "/level1.dat", "x");
        Assert.False(s.openLoadLevel("level1", key));
        Assert.False(File.Exists(dir + "/level1.dat"));
    }
}

public class SmokeEventTests
{
    [Fact]
    public void EmissionStopsThenObjectIsDestroyed()
    {
        GameObject o = new GameObject("smoke");
        ParticleSystem p = o.AddComponent<ParticleSystem>();
        SmokeEvent e = o.AddComponent<SmokeEvent>();
        e.end();
        // Emission stays on for 119 calls after end() and turns off on the 120th; the object then
        // lasts 299 more calls and is gone after the 300th.
        for (int i = 0; i < 119; i++) EngineLoop.Call(e, "FixedUpdate");
        Assert.True(p.emission.enabled);
        EngineLoop.Call(e, "FixedUpdate");
        Assert.False(p.emission.enabled);
        for (int i = 0; i < 299; i++) EngineLoop.Call(e, "FixedUpdate");
        Assert.True(o != null);
        EngineLoop.Call(e, "FixedUpdate");
        Assert.True(o == null);
    }
}
