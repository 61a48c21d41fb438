/*
 * Serializes primitive values, strings and Unity vectors into a byte buffer that is flushed to a
 * save file, reads them back from that file, and also reads values directly out of the same buffer
 * for in-memory exchange. On writing, each save call appends at nomIn, and when an item would not
 * fit, saveBuf first writes the buffered bytes to the stream while adding them to a running 16-bit
 * checksum; close then flushes the rest and appends the checksum as two trailing bytes. On
 * reading, openLoad1 re-sums every byte except the last two, compares the result with the stored
 * checksum, rewinds, and requires the first eight bytes to equal the caller's key; after that,
 * load calls read the payload straight from the stream. The main save rotates 1.dat to 2.dat
 * before writing and falls back to 2.dat when 1.dat fails to verify. Multi-byte values are copied
 * with Buffer.BlockCopy in native byte order, so the reader must request the same types in the
 * same sequence as the writer.
 */
using System;
using System.Text;
using System.IO;
using UnityEngine;

public class SaveVars
{
    /// <summary>
    /// Also the largest block a single array save can take, since a save flushes the buffer at most
    /// once before copying.
    /// </summary>
    private int LBuf;									//  Длина буфера
    private string dir;
    /// <summary>
    /// Stream shared by the save and load methods; the open methods set it, and close sets it back
    /// to null.
    /// </summary>
    private FileStream fs;
    /// <summary>
    /// Stays within 0..65535: each byte adds at most 255 * 256 = 65280, and one fold of 65535
    /// brings any overflow back below 65536.
    /// </summary>
    private int fileCRC;							// контр.сумма файла
    /// <summary>
    /// Number of bytes already summed into fileCRC, which is the file offset of buf[0]; it keeps
    /// the low/high byte alternation aligned with the file position across flushes.
    /// </summary>
    private int fileNom;
    /// <summary>
    /// Written from index 0 up to nomIn by the save methods; the get methods read it from nomOut.
    /// </summary>
    public byte[] buf;
    public int nomIn;								// местоположение в буфере для входных переменных
    /// <summary>
    /// openSend puts this at LBuf / 2, e.g. 512 for a 1024-byte buffer.
    /// </summary>
    public int nomOut;								// местоположение в буфере для выходных переменных
    public int kolGet;
    /// <summary>
    /// Scratch for scalar loads; 12 bytes covers the largest single read, a Vector3.
    /// </summary>
    private byte[] byte12 = new byte[12];
    /// <summary>
    /// One-element arrays let Buffer.BlockCopy, which works on arrays of primitives, convert a
    /// value to and from its bytes.
    /// </summary>
    private short[] short1 = new short[1];
    private ushort[] ushort1 = new ushort[1];
    private int[] int1 = new int[1];
    private uint[] uint1 = new uint[1];
    private float[] float1 = new float[1];
    private long[] long1 = new long[1];
    private ulong[] ulong1 = new ulong[1];

    public SaveVars(int lb)
    {
        // Allocates only the buffer; dir stays null.
        LBuf = lb;
        buf = new byte[LBuf];
    }
    // если saveVars.LBuf(dir = Application.persistentDataPath + "/saves",lb) - то Application.persistentDataPath + "/saves" 
    public SaveVars(string s1, int lb)
    {
        // dir is the folder holding 1.dat, 2.dat and level files; paths are built by appending "/"
        // and a file name to it.
        dir = s1;
        LBuf = lb;
        buf = new byte[LBuf];
    }
    public void openSave()                                                              // Открыли на запись
    {
        // An old 2.dat is deleted first because File.Move does not overwrite an existing target,
        // so the previous 1.dat always becomes the new backup.
        if (File.Exists(dir + "/1.dat"))
        {
            if (File.Exists(dir + "/2.dat"))
            {
                File.Delete(dir + "/2.dat");
            }
            File.Move(dir + "/1.dat", dir + "/2.dat");
        }
        // 1.dat was moved away or never existed, so OpenOrCreate makes a new file here; the
        // counters reset so the checksum covers only this write.
        fs = File.Open(dir + "/1.dat", FileMode.OpenOrCreate, FileAccess.Write);
        nomIn = 0;
        fileCRC = 0;
        fileNom = 0;
    }
    public bool openLoad(long keySave)                                              // Открыли на чтение
    {
        nomIn = 0;
        // Recovery order: verify 1.dat; if it cannot be opened or fails its checksum or key,
        // delete it and promote 2.dat to 1.dat, then verify that. Returns false when neither
        // passes or no backup exists.
        if (openLoad1("/1.dat", keySave))
        {
            return true;
        }
        // The failed main file is removed so the backup can take its name; after promotion there
        // is no 2.dat until the next openSave rotates one in.
        File.Delete(dir + "/1.dat");
        if (File.Exists(dir + "/2.dat"))
        {
            File.Move(dir + "/2.dat", dir + "/1.dat");
            if (openLoad1("1.dat", keySave))
            { 
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// A level file has no backup rotation: the named file is written anew.
    /// </summary>
    public void openSaveLevel(string file)                                         // Открыли на запись файл уровня
    {
        // FileMode.Create truncates an existing file, so a shorter write leaves no stale bytes
        // behind.
        fs = File.Open(dir + "/" + file + ".dat", FileMode.Create, FileAccess.Write);
        nomIn = 0;
        fileCRC = 0;
        fileNom = 0;
    }
    public bool openLoadLevel(string file, long keySave)                              // Открыли на чтение уровня
    {
        nomIn = 0;
        // Uses the same verification as the main save, but a level file that fails is deleted with
        // no fallback.
        if (openLoad1(file + ".dat", keySave))
        {
            return true;
        }
        File.Delete(dir + "/" + file + ".dat");
        return false;
    }
    /// <summary>
    /// Verifies dir + "/" + file and, on success, leaves fs open just past the eight-byte key so
    /// the load methods read the payload next. Returns false on a checksum mismatch, a key
    /// mismatch, or any exception, such as a missing file.
    /// </summary>
    public bool openLoad1(string file, long keySave)
    {
        fileCRC = 0;
        fileNom = 0;
        try {
            fs = File.Open(dir + "/" + file, FileMode.Open, FileAccess.Read);
            // Excludes the two trailing checksum bytes that close appends.
            int len = (int)fs.Length - 2;
            while (len>0)
            {
                // Reads in chunks no larger than buf, reusing buf as the read buffer.
                int len1 = len;
                if (len1 > LBuf)
                {
                    len1 = LBuf;
                }
                len -= fs.Read(buf, 0, len1);
                for (int i = 0; i < len1; i++)
                {
                    // Uses the same weighting as saveBuf: a byte at an even file offset counts as
                    // a low byte and one at an odd offset as a high byte, so the checksum sums
                    // little-endian 16-bit words. Example: bytes 0x05, 0x01 at offsets 0 and 1 add
                    // 5 + 256 = 261.
                    if ((i + fileNom) % 2 == 0)
                    {
                        fileCRC += buf[i];
                    }
                    else
                    {
                        fileCRC += 256 * buf[i];
                    }
                    // An end-around fold keeps the sum in 16 bits: 65535 + 1 = 65536 becomes 1.
                    if (fileCRC >= 65536)
                    {
                        fileCRC -= 65535;
                    }
                }
                fileNom += len1;
            }
            // After the loop the stream sits at the two checksum bytes.
            int nsh = loadShort();
            // close stored the sum cast to short, so values above 32767 come back negative; adding
            // 65536 restores them, e.g. 40000 is stored as -25536 and becomes 40000 again.
            if (nsh < 0)
            {
                nsh += 65536;
            }
            if (nsh != fileCRC)
            {
                Debug.Log("bad crc  read " + nsh + "  count " + fileCRC);
                fs.Close();
                return false;
            }
            // Only after the checksum passes is the first long compared with keySave; on success
            // the stream stays positioned right after it.
            fs.Seek(0L, SeekOrigin.Begin);
            if (loadLong() != keySave)
            {
                Debug.Log("open not Beg");
                fs.Close();
                return false;
            }
        }
        catch (Exception e)
        {
            Debug.Log("open Exception " + e.Message);
            return false;
        }
        return true;
    }
    public void openSend()
    {
        // Prepares in-memory use of buf: writes restart at 0 while get calls read from the second
        // half, so written data reaches the read region once it passes LBuf / 2.
        nomIn = 0;
        nomOut = LBuf / 2;
    }
    public void close()                                                             // закрыть и записать все из буфера
    {
        // Does nothing when no stream is open.
        if (fs != null)
        {
            if (nomIn > 0)
            {
                saveBuf();
            }
            // Only a stream opened for writing receives the checksum; a load stream is just
            // closed.
            if (fs.CanWrite)
            {
                // nomIn is 0 here, whether or not a flush just ran, so saveShort puts the checksum
                // at buf[0..1]. Those two bytes are written without being added to fileCRC,
                // forming the tail that openLoad1 leaves out of its sum.
                saveShort((short)fileCRC);
                fs.Write(buf, 0, 2);
            }
            fs.Close();
            fs = null;
        }
    }
    public void delete()
    {
        // Removes only the main save; a later openLoad finds no 1.dat and falls back to 2.dat if
        // it exists.
        File.Delete(dir + "/1.dat");
    }
    public void saveBool(bool v1)                                                   // 1 байт
    {
        // Buffered data reaches the file only when the next item would overflow buf, or on close.
        if (nomIn + 1 > LBuf)
        {
            saveBuf();
        }
        // The encoding is inverted: true is stored as 0 and false as 1, matching loadBool and
        // getBool, which treat 0 as true.
        if (v1)
        {
            buf[nomIn++] = 0;
        }
        else
        {
            buf[nomIn++] = 1;
        }
    }
    public void saveBool(bool[] v1, int k1)                                        // k1 байт
    {
        // Room is checked once for the whole array, so k1 must not exceed LBuf.
        if (nomIn + k1 > LBuf)
        {
            saveBuf();
        }
        for (int i = 0; i < k1; i++)
        {
            if (v1[i])
            {
                buf[nomIn++] = 0;
            }
            else
            {
                buf[nomIn++] = 1;
            }
        }
    }
    public void saveByte(byte v1)
    {
        if (nomIn + 1 > LBuf)
        {
            saveBuf();
        }
        buf[nomIn++] = v1;
    }
    public void saveByte(byte[] v1, int k1)
    {
        if (nomIn + k1 > LBuf)
        {
            saveBuf();
        }
        // Copies k1 bytes from the start of v1; as with every array save here, the whole block
        // must fit after at most one flush.
        Buffer.BlockCopy(v1, 0, buf, nomIn, k1);
        nomIn += k1;
    }
    public void saveShort(short v1)
    {
        if (nomIn + 2 > LBuf)
        {
            saveBuf();
        }
        short1[0] = v1;
        // Stores the bytes in native order, the order loadShort and getShort expect.
        Buffer.BlockCopy(short1, 0, buf, nomIn, 2);
        nomIn += 2;
    }
    public void saveShort(short[] v1, int k1)                                      // k1*2 байт
    {
        if (nomIn + 2 * k1 > LBuf)
        {
            saveBuf();
        }
        // Buffer.BlockCopy counts bytes, hence 2 * k1.
        Buffer.BlockCopy(v1, 0, buf, nomIn, 2 * k1);
        nomIn += 2 * k1;
    }
    public void saveUShort(ushort v1)
    {
        if (nomIn + 2 > LBuf)
        {
            saveBuf();
        }
        ushort1[0] = v1;
        Buffer.BlockCopy(ushort1, 0, buf, nomIn, 2);
        nomIn += 2;
    }
    public void saveUShort(ushort[] v1, int k1)                                      // k1*2 байт
    {
        if (nomIn + 2 * k1 > LBuf)
        {
            saveBuf();
        }
        Buffer.BlockCopy(v1, 0, buf, nomIn, 2 * k1);
        nomIn += 2 * k1;
    }
    public void saveInt(int v1)                                                    // 4 байта
    {
        if (nomIn + 4 > LBuf)
        {
            saveBuf();
        }
        int1[0] = v1;
        Buffer.BlockCopy(int1, 0, buf, nomIn, 4);
        nomIn += 4;
    }
    public void saveInt(int[] v1, int k1)                                          // k1*4 байт
    {
        if (nomIn + 4 * k1 > LBuf)
        {
            saveBuf();
        }
        Buffer.BlockCopy(v1, 0, buf, nomIn, 4 * k1);
        nomIn += 4 * k1;
    }
    public void saveUInt(uint v1)                                                  // 4 байта
    {
        if (nomIn + 4 > LBuf)
        {
            saveBuf();
        }
        uint1[0] = v1;
        Buffer.BlockCopy(uint1, 0, buf, nomIn, 4);
        nomIn += 4;
    }
    public void saveUInt(uint[] v1, int k1)                                        // k1*4 байта
    {
        if (nomIn + 4 * k1 > LBuf)
        {
            saveBuf();
        }
        Buffer.BlockCopy(v1, 0, buf, nomIn, 4 * k1);
        nomIn += 4 * k1;
    }
    public void saveFloat(float v1)                                                 // 4 байта
    {
        if (nomIn + 4 > LBuf)
        {
            saveBuf();
        }
        float1[0] = v1;
        Buffer.BlockCopy(float1, 0, buf, nomIn, 4);
        nomIn += 4;
    }
    public void saveFloat(float[] v1, int k1)                                      // k1*4 байт
    {
        if (nomIn + 4 * k1 > LBuf)
        {
            saveBuf();
        }
        Buffer.BlockCopy(v1, 0, buf, nomIn, 4 * k1);
        nomIn += 4 * k1;
    }
    public void saveLong(long v1)                                                 // 8 байт
    {
        if (nomIn + 8 > LBuf)
        {
            saveBuf();
        }
        long1[0] = v1;
        Buffer.BlockCopy(long1, 0, buf, nomIn, 8);
        nomIn += 8;
    }
    public void saveLong(long[] v1, int k1)                                      // k1*8 байт
    {
        if (nomIn + 8 * k1 > LBuf)
        {
            saveBuf();
        }
        Buffer.BlockCopy(v1, 0, buf, nomIn, 8 * k1);
        nomIn += 8 * k1;
    }
    public void saveULong(ulong v1)                                                 // 8 байт
    {
        if (nomIn + 8 > LBuf)
        {
            saveBuf();
        }
        ulong1[0] = v1;
        Buffer.BlockCopy(ulong1, 0, buf, nomIn, 8);
        nomIn += 8;
    }
    public void saveString(string v1)                                              // n байт
    {
        byte[] str;
        str = Encoding.UTF8.GetBytes(v1);
        int ist = str.Length;
        // The cap counts encoded bytes, not characters, so the length fits in one byte; longer
        // text is cut to its first 254 bytes. Example: "abc" is written as 3, 'a', 'b', 'c', four
        // bytes in all.
        if (ist > 254)
        {
            ist = 254;
        }
        if (nomIn + ist+1 > LBuf)
        {
            saveBuf();
        }
        // This length prefix is what loadString and getString read first.
        buf[nomIn++] = (byte)(ist);
        Buffer.BlockCopy(str, 0, buf, nomIn, ist);
        nomIn += ist;
    }
    public void saveASCIIString(string v1)                                              // n байт
    {
        byte[] str;
        // Uses the same layout as saveString; characters outside ASCII encode as '?', and ASCII
        // bytes are valid UTF-8, so loadString reads them back.
        str = Encoding.ASCII.GetBytes(v1);
        int ist = str.Length;
        if (ist > 254)
        {
            ist = 254;
        }
        if (nomIn + ist + 1 > LBuf)
        {
            saveBuf();
        }
        buf[nomIn++] = (byte)(ist);
        Buffer.BlockCopy(str, 0, buf, nomIn, ist);
        nomIn += ist;
    }
    public void saveVector2(Vector2 v1)                                             // 8 байт
    {
        // Both components are checked together, so x and y are never split by a flush.
        if (nomIn + 8 > LBuf)
        {
            saveBuf();
        }
        float1[0] = v1.x;
        Buffer.BlockCopy(float1, 0, buf, nomIn, 4);
        nomIn += 4;
        float1[0] = v1.y;
        Buffer.BlockCopy(float1, 0, buf, nomIn, 4);
        nomIn += 4;
    }
    public void saveVector2(Vector2[] v1, int k1)                                      // k1*8 байт
    {
        // Unlike the primitive array saves, each element checks for room on its own, so an array
        // of any length can be written.
        for (int i = 0; i < k1; i++)
        {
            saveVector2(v1[i]);
        }
    }
    public void saveVector3(Vector3 v1)                                             // 12 байт
    {
        if (nomIn + 12 > LBuf)
        {
            saveBuf();
        }
        float1[0] = v1.x;
        Buffer.BlockCopy(float1, 0, buf, nomIn, 4);
        nomIn += 4;
        float1[0] = v1.y;
        Buffer.BlockCopy(float1, 0, buf, nomIn, 4);
        nomIn += 4;
        float1[0] = v1.z;
        Buffer.BlockCopy(float1, 0, buf, nomIn, 4);
        nomIn += 4;
    }
    public void saveVector3(Vector3[] v1, int k1)                                      // k1*12 байт
    {
        for (int i = 0; i < k1; i++)
        {
            saveVector3(v1[i]);
        }
    }

    /// <summary>
    /// Adds the buffered bytes to fileCRC with the offset-based weighting, writes them to fs, and
    /// empties buf.
    /// </summary>
    private void saveBuf()
    {
        for (int i = 0; i < nomIn; i++)
        {
            if ((i + fileNom) % 2 == 0)
            {
                fileCRC += buf[i];
            }
            else
            {
                fileCRC += 256 * buf[i];
            }
            if (fileCRC >= 65536)
            {
                fileCRC -= 65535;
            }
        }
        // Advancing fileNom keeps the alternation going across flushes: after flushing 3 bytes,
        // the next buf[0] is at odd offset 3 and counts as a high byte.
        fileNom += nomIn;
        fs.Write(buf, 0, nomIn);
        nomIn = 0;
    }

    /// <summary>
    /// XORs kol bytes of buf from beg with the repeating key; applying the same key to the same
    /// range twice restores the bytes. Example: with a 4-byte key, buf[beg + 5] is XORed with key
    /// byte 1.
    /// </summary>
    public void setPass(byte[] passClient, int beg, int kol)										// применить ключ к buf на запись
    {
        for (int i = 0; i < kol; i++)
        {
            buf[i + beg] ^= passClient[i % passClient.Length];
        }
    }
    public void setPass(long[] passClient, int beg, int kol)										// применить ключ к buf на запись
    {
        // Only the first 16 bytes, the first two longs, form the key, so passClient must hold at
        // least two elements.
        byte[] bpass = new byte[16];                                            // пароль
        Buffer.BlockCopy(passClient, 0, bpass, 0, 16);
        for (int i = 0; i < kol; i++)
        {
            buf[i + beg] ^= bpass[i % bpass.Length];
        }
    }

    /// <summary>
    /// Uses the same sum and fold as the file checksum, over buf[beg..beg+kol), but takes parity
    /// from the position within that range, not from a file offset. Example: bytes 0x10, 0x02 give
    /// 16 + 512 = 528. The short cast makes values above 32767 negative, as handled in openLoad1.
    /// </summary>
    public short countCRC(int beg, int kol)
    {
        int cr = 0;
        for (int i = 0; i < kol; i++)
        {
            if (i % 2 == 0)
            {
                cr += buf[i + beg];
            }
            else
            {
                cr += 256 * buf[i + beg];
            }
            if (cr >= 65536)
            {
                cr -= 65535;
            }
        }
        return (short)cr;
    }
    /// <summary>
    /// Writes at an absolute index without moving nomIn; addr indexes buf as it is now, not the
    /// file, so it only changes the file if that slot has not been flushed yet.
    /// </summary>
    public void updateByte(byte v1, int addr)                                       // обновить число по смещению
    {
        buf[addr] = v1;
    }
    public void updateShort(short v1, int addr)                                         // обновить число по смещению
    {
        short1[0] = v1;
        Buffer.BlockCopy(short1, 0, buf, addr, 2);
    }
    public void updateInt(int v1, int addr)                                       // обновить число по смещению
    {
        int1[0] = v1;
        Buffer.BlockCopy(int1, 0, buf, addr, 4);
    }

    /// <summary>
    /// Reads straight from fs, not buf; at end of stream ReadByte returns -1, which reads as false.
    /// </summary>
    public bool loadBool()                                                  // 1 байт
    {
        int v1 = fs.ReadByte();
        return v1 == 0;
    }
    public bool[] loadBool(int k1)                                        // k1 байт
    {
        bool[] v1 = new bool[k1];
        for (int i = 0; i < k1; i++)
        {
            v1[i] = loadBool();
        }
        return v1;
    }

    public byte loadByte()
    {
        return (byte)fs.ReadByte();
    }
    public byte[] loadByte(int k1)              // k1 байт
    {
        byte[] v1 = new byte[k1];
        // Reads k1 bytes directly from the stream into a new array.
        fs.Read(v1, 0, k1);
        return v1;
    }

    public short loadShort()
    {
        // byte12 is the shared scratch for scalar loads; only its first 2 bytes are used here.
        fs.Read(byte12, 0, 2);
        Buffer.BlockCopy(byte12, 0, short1, 0, 2);
        return short1[0];
    }
    public short[] loadShort(int k1)                       // k1*2 байта
    {
        short[] v1 = new short[k1];
        for (int i = 0; i < k1; i++)
        {
            v1[i] = loadShort();
        }
        return v1;
    }
    public ushort loadUShort()
    {
        fs.Read(byte12, 0, 2);
        Buffer.BlockCopy(byte12, 0, ushort1, 0, 2);
        return ushort1[0];
    }
    public ushort[] loadUShort(int k1)                       // k1*2 байта
    {
        ushort[] v1 = new ushort[k1];
        for (int i = 0; i < k1; i++)
        {
            v1[i] = loadUShort();
        }
        return v1;
    }
    public int loadInt()                         // 4 байта
    {
        fs.Read(byte12, 0, 4);
        Buffer.BlockCopy(byte12, 0, int1, 0, 4);
        return int1[0];
    }
    public int[] loadInt(int k1)              // k1*4 байта
    {
        int[] v1 = new int[k1];
        for (int i = 0; i < k1; i++)
        {
            v1[i] = loadInt();
        }
        return v1;
    }
    public uint loadUInt()                         // 4 байта
    {
        fs.Read(byte12, 0, 4);
        Buffer.BlockCopy(byte12, 0, uint1, 0, 4);
        return uint1[0];
    }
    /// <summary>
    /// Takes a uint count, unlike the other array loads.
    /// </summary>
    public uint[] loadUInt(uint k1)              // k1*4 байта
    {
        uint[] v1 = new uint[k1];
        for (int i = 0; i < k1; i++)
        {
            v1[i] = loadUInt();
        }
        return v1;
    }
    public float loadFloat()                                    // 4 байта
    {
        fs.Read(byte12, 0, 4);
        Buffer.BlockCopy(byte12, 0, float1, 0, 4);
        return float1[0];
    }
    public float[] loadFloat(int k1)                      // k1*4 байта
    {
        float[] v1 = new float[k1];
        for (int i = 0; i < k1; i++)
        {
            v1[i] = loadFloat();
        }
        return v1;
    }

    public long loadLong()                      // 8 байт
    {
        fs.Read(byte12, 0, 8);
        Buffer.BlockCopy(byte12, 0, long1, 0, 8);
        return long1[0];
    }
    public long[] loadLong(int k1)                       // k1*8 байт
    {
        long[] v1 = new long[k1];
        for (int i = 0; i < k1; i++)
        {
            v1[i] = loadLong();
        }
        return v1;
    }
    public ulong loadULong()                      // 8 байт
    {
        fs.Read(byte12, 0, 8);
        Buffer.BlockCopy(byte12, 0, ulong1, 0, 8);
        return ulong1[0];
    }

    public string loadString()                                      // n байт
    {
        // A zero length, or -1 at end of stream, yields an empty string without reading further.
        int ist = fs.ReadByte();
        if (ist > 0)
        {
            byte[] v1 = new byte[ist];
            fs.Read(v1, 0, ist);
            return Encoding.UTF8.GetString(v1);
        }
        return string.Empty;
    }
    public Vector2 loadVector2()                                    // 8 байт
    {
        Vector2 v1;
        v1 = new Vector2();
        // One 8-byte read, then x comes from bytes 0..3 and y from bytes 4..7.
        fs.Read(byte12, 0, 8);
        Buffer.BlockCopy(byte12, 0, float1, 0, 4);
        v1.x = float1[0];
        Buffer.BlockCopy(byte12, 4, float1, 0, 4);
        v1.y = float1[0];
        return v1;
    }
    public Vector2[] loadVector2(int k1)                       // k1*8 байт
    {
        Vector2[] v1 = new Vector2[k1];
        for (int i = 0; i < k1; i++)
        {
            v1[i] = loadVector2();
        }
        return v1;
    }

    public Vector3 loadVector3()                                    // 12 байт
    {
        Vector3 v1;
        v1 = new Vector3();
        fs.Read(byte12, 0, 12);
        Buffer.BlockCopy(byte12, 0, float1, 0, 4);
        v1.x = float1[0];
        Buffer.BlockCopy(byte12, 4, float1, 0, 4);
        v1.y = float1[0];
        Buffer.BlockCopy(byte12, 8, float1, 0, 4);
        v1.z = float1[0];
        return v1;
    }
    public Vector3[] loadVector3(int k1)                       // k1*12 байт
    {
        Vector3[] v1 = new Vector3[k1];
        for (int i = 0; i < k1; i++)
        {
            v1[i] = loadVector3();
        }
        return v1;
    }

    //************************** для сети **********************************

    public bool getBool()                                                  // 1 байт
    {
            // Reads buf at nomOut and advances it; 0 means true, as in saveBool.
            bool v1 = buf[nomOut++] == 0;
            return v1;
    }
    public bool[] getBool(int k1)                                        // k1 байт
    {
        bool[] v1 = new bool[k1];
        for (int i = 0; i < k1; i++)
        {
            v1[i] = getBool();
        }
        return v1;
    }

    public byte getByte()                     // получить из переменных буфера
    {
            byte v1 = buf[nomOut++];
            return v1 ;
    }
    public byte[] getByte(int k1)              // k1 байт
    {
            byte[] v1 = new byte[k1];
            // Advances nomOut by k1 after the copy.
            Buffer.BlockCopy(buf, nomOut, v1, 0, k1);
            nomOut += k1;
            return v1;
    }

    public short getShort()
    {
        // The get methods mirror the loads but take bytes from buf, so the data must already sit
        // in buf from nomOut onward.
        Buffer.BlockCopy(buf, nomOut, short1, 0, 2);
        nomOut += 2;
        return short1[0];
    }
    public short[] getShort(int k1)                       // k1*2 байта
    {
        short[] v1 = new short[k1];
        for (int i = 0; i < k1; i++)
        {
            v1[i] = getShort();
        }
        return v1;
    }
    public ushort getUShort()
    {
        Buffer.BlockCopy(buf, nomOut, ushort1, 0, 2);
        nomOut += 2;
        return ushort1[0];
    }
    public ushort[] getUShort(uint k1)                       // k1*2 байта
    {
        ushort[] v1 = new ushort[k1];
        for (int i = 0; i < k1; i++)
        {
            v1[i] = getUShort();
        }
        return v1;
    }
    public int getInt()                         // 4 байта
    {
        Buffer.BlockCopy(buf, nomOut, int1, 0, 4);
        nomOut += 4;
        return int1[0];
    }
    public int[] getInt(int k1)              // k1*4 байта
    {
        int[] v1 = new int[k1];
        for (int i = 0; i < k1; i++)
        {
            v1[i] = getInt();
        }
        return v1;
    }
    public uint getUInt()                         // 4 байта
    {
        Buffer.BlockCopy(buf, nomOut, uint1, 0, 4);
        nomOut += 4;
        return uint1[0];
    }
    /// <summary>
    /// Overloaded on the argument type: a uint count returns uint[], while getInt(int) returns
    /// int[].
    /// </summary>
    public uint[] getInt(uint k1)              // k1*4 байта
    {
        uint[] v1 = new uint[k1];
        for (int i = 0; i < k1; i++)
        {
            v1[i] = getUInt();
        }
        return v1;
    }
    public float getFloat()                                    // 4 байта
    {
        Buffer.BlockCopy(buf, nomOut, float1, 0, 4);
        nomOut += 4;
        return float1[0];
    }
    public float[] getFloat(int k1)                      // k1*4 байта
    {
        float[] v1 = new float[k1];
        for (int i = 0; i < k1; i++)
        {
            v1[i] = getFloat();
        }
        return v1;
    }

    public long getLong()                      // 8 байт
    {
        Buffer.BlockCopy(buf, nomOut, long1, 0, 8);
        nomOut += 8;
        return long1[0];
    }
    public long[] getLong(int k1)                       // k1*8 байт
    {
        long[] v1 = new long[k1];
        for (int i = 0; i < k1; i++)
        {
            v1[i] = getLong();
        }
        return v1;
    }
    public ulong getULong()                      // 8 байт
    {
        Buffer.BlockCopy(buf, nomOut, ulong1, 0, 8);
        nomOut += 8;
        return ulong1[0];
    }

    public string getString()                                      // n байт
    {
        int ist; 
        // The one-byte prefix limits a string to 255 bytes; a zero length returns an empty string
        // and moves nomOut by one.
        ist = buf[nomOut++];
        if (ist > 0)
        {
            string v1;
            v1 = Encoding.UTF8.GetString(buf, nomOut, ist);
            nomOut += ist;
            return v1;
        }
        return string.Empty;
    }
    public Vector3 getVector3()                                    // 12 байт
    {
        Vector3 v1;
        v1 = new Vector3();
        // Reads x, y and z as three consecutive native-order floats, advancing nomOut by 12 in
        // total.
        Buffer.BlockCopy(buf, nomOut, float1, 0, 4);
        v1.x = float1[0];
        nomOut += 4;
        Buffer.BlockCopy(buf, nomOut, float1, 0, 4);
        v1.y = float1[0];
        nomOut += 4;
        Buffer.BlockCopy(buf, nomOut, float1, 0, 4);
        v1.z = float1[0];
        nomOut += 4;
        return v1;
    }

}
