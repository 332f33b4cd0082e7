// Stand-in for the host's older .NET SDK: OnBinaryArchive, the binary archive plug-ins write their document
// data and user data into, and OnCheckSum. Values are little-endian; a chunk is its type code, its byte
// length and two version ints, so a reader can skip what it does not read.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace MIROZO.OpenNURBS
{
  public class OnBinaryArchive
  {
    private readonly Stream m_stream;
    private readonly BinaryWriter m_writer;
    private readonly BinaryReader m_reader;
    private readonly Stack<long> m_chunks = new Stack<long>();

    /// <summary>An archive over stream, for writing or for reading.</summary>
    public OnBinaryArchive(Stream stream, bool bWriting)
    {
      m_stream = stream;
      if (bWriting)
        m_writer = new BinaryWriter(stream);
      else
        m_reader = new BinaryReader(stream);
    }

    private bool Write(Action<BinaryWriter> write)
    {
      if (null == m_writer)
        return false;
      write(m_writer);
      return true;
    }

    private bool Read<T>(ref T value, Func<BinaryReader, T> read)
    {
      if (null == m_reader || m_stream.Position >= m_stream.Length)
        return false;
      try
      {
        value = read(m_reader);
        return true;
      }
      catch (EndOfStreamException)
      {
        return false;
      }
    }

    public bool WriteInt(int value)
    {
      return Write(w => w.Write(value));
    }

    public bool ReadInt(ref int value)
    {
      return Read(ref value, r => r.ReadInt32());
    }

    public bool WriteInt(uint value)
    {
      return Write(w => w.Write(value));
    }

    public bool ReadInt(ref uint value)
    {
      return Read(ref value, r => r.ReadUInt32());
    }

    public bool WriteBool(bool value)
    {
      return Write(w => w.Write(value));
    }

    public bool ReadBool(ref bool value)
    {
      return Read(ref value, r => r.ReadBoolean());
    }

    public bool WriteFloat(float value)
    {
      return Write(w => w.Write(value));
    }

    public bool ReadFloat(ref float value)
    {
      return Read(ref value, r => r.ReadSingle());
    }

    public bool WriteDouble(double value)
    {
      return Write(w => w.Write(value));
    }

    public bool ReadDouble(ref double value)
    {
      return Read(ref value, r => r.ReadDouble());
    }

    /// <summary>Writes the string; null is written as an empty string.</summary>
    public bool WriteString(string value)
    {
      return Write(w => w.Write(value ?? string.Empty));
    }

    public bool ReadString(ref string value)
    {
      return Read(ref value, r => r.ReadString());
    }

    public bool WriteUuid(ref Guid value)
    {
      Guid g = value;
      return Write(w => w.Write(g.ToByteArray()));
    }

    public bool ReadUuid(ref Guid value)
    {
      return Read(ref value, r => new Guid(r.ReadBytes(16)));
    }

    public bool WritePoint(IOn3dPoint p)
    {
      return WriteDouble(p.x) && WriteDouble(p.y) && WriteDouble(p.z);
    }

    public bool ReadPoint(ref On3dPoint p)
    {
      double x = 0.0, y = 0.0, z = 0.0;
      if (!(ReadDouble(ref x) && ReadDouble(ref y) && ReadDouble(ref z)))
        return false;
      p = new On3dPoint(x, y, z);
      return true;
    }

    public bool WriteVector(IOn3dVector v)
    {
      return WriteDouble(v.x) && WriteDouble(v.y) && WriteDouble(v.z);
    }

    public bool ReadVector(ref On3dVector v)
    {
      double x = 0.0, y = 0.0, z = 0.0;
      if (!(ReadDouble(ref x) && ReadDouble(ref y) && ReadDouble(ref z)))
        return false;
      v = new On3dVector(x, y, z);
      return true;
    }

    /// <summary>Writes the bytes deflated, after their length.</summary>
    public bool WriteCompressedBuffer(byte[] buffer)
    {
      if (null == m_writer)
        return false;
      buffer = buffer ?? new byte[0];
      MemoryStream packed = new MemoryStream();
      using (DeflateStream z = new DeflateStream(packed, CompressionMode.Compress, true))
        z.Write(buffer, 0, buffer.Length);
      m_writer.Write(buffer.Length);
      m_writer.Write((int)packed.Length);
      m_writer.Write(packed.ToArray());
      return true;
    }

    /// <summary>Writes length bytes of native memory at buffer.</summary>
    public bool WriteCompressedBuffer(uint length, IntPtr buffer)
    {
      byte[] bytes = new byte[length];
      if (0 != length)
        Marshal.Copy(buffer, bytes, 0, (int)length);
      return WriteCompressedBuffer(bytes);
    }

    /// <summary>Reads what WriteCompressedBuffer wrote; bFailedCRC tells whether the data was damaged.</summary>
    public bool ReadCompressedBuffer(out byte[] buffer, out bool bFailedCRC)
    {
      buffer = null;
      bFailedCRC = false;
      int size = 0, packed = 0;
      if (!ReadInt(ref size) || !ReadInt(ref packed) || size < 0 || packed < 0)
        return false;
      byte[] data = m_reader.ReadBytes(packed);
      if (data.Length != packed)
        return false;
      buffer = new byte[size];
      using (DeflateStream z = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress))
      {
        int got = 0, n;
        while (got < size && 0 < (n = z.Read(buffer, got, size - got)))
          got += n;
        bFailedCRC = got != size;
      }
      return !bFailedCRC;
    }

    public bool BeginWrite3dmChunk(uint typecode, int major_version, int minor_version)
    {
      if (null == m_writer)
        return false;
      m_writer.Write(typecode);
      m_writer.Flush();
      m_chunks.Push(m_stream.Position);
      m_writer.Write(0L);
      m_writer.Write(major_version);
      m_writer.Write(minor_version);
      return true;
    }

    /// <summary>Ends the innermost chunk, writing its length.</summary>
    public bool EndWrite3dmChunk()
    {
      if (null == m_writer || 0 == m_chunks.Count)
        return false;
      m_writer.Flush();
      long start = m_chunks.Pop(), end = m_stream.Position;
      m_stream.Position = start;
      m_writer.Write(end - start - 8);
      m_writer.Flush();
      m_stream.Position = end;
      return true;
    }

    /// <summary>Opens the chunk at the read position if its type code is typecode; else reads nothing.</summary>
    public bool BeginRead3dmChunk(uint typecode, ref int major_version, ref int minor_version)
    {
      if (null == m_reader || m_stream.Length - m_stream.Position < 20)
        return false;
      long start = m_stream.Position;
      if (m_reader.ReadUInt32() != typecode)
      {
        m_stream.Position = start;
        return false;
      }
      long length = m_reader.ReadInt64();
      m_chunks.Push(m_stream.Position + length);
      major_version = m_reader.ReadInt32();
      minor_version = m_reader.ReadInt32();
      return true;
    }

    /// <summary>Closes the innermost chunk, skipping whatever of it was not read.</summary>
    public bool EndRead3dmChunk()
    {
      if (null == m_reader || 0 == m_chunks.Count)
        return false;
      long end = m_chunks.Pop();
      if (m_stream.Position > end)
        return false;
      m_stream.Position = end;
      return true;
    }
  }

  /// <summary>A file's size and content hash, to tell later whether the file changed.</summary>
  public class OnCheckSum
  {
    private long m_size = -1;
    private byte[] m_hash = new byte[0];

    public OnCheckSum()
    {
    }

    public OnCheckSum(OnCheckSum src)
    {
      m_size = src.m_size;
      m_hash = (byte[])src.m_hash.Clone();
    }

    private static byte[] Hash(string filename)
    {
      using (MD5 md5 = MD5.Create())
      using (FileStream f = File.OpenRead(filename))
        return md5.ComputeHash(f);
    }

    public bool SetFileCheckSum(string filename)
    {
      if (!File.Exists(filename))
        return false;
      m_size = new FileInfo(filename).Length;
      m_hash = Hash(filename);
      return true;
    }

    /// <summary>True when the file still has the size and contents summed.</summary>
    public bool CheckFile(string filename)
    {
      if (!File.Exists(filename) || new FileInfo(filename).Length != m_size)
        return false;
      byte[] h = Hash(filename);
      if (h.Length != m_hash.Length)
        return false;
      for (int i = 0; i < h.Length; i++)
        if (h[i] != m_hash[i])
          return false;
      return true;
    }

    public bool Write(ref OnBinaryArchive archive)
    {
      return archive.WriteDouble(m_size) && archive.WriteInt(m_hash.Length) && archive.WriteCompressedBuffer(m_hash);
    }

    public bool Read(ref OnBinaryArchive archive)
    {
      double size = 0.0;
      int n = 0;
      bool bad;
      byte[] hash;
      if (!(archive.ReadDouble(ref size) && archive.ReadInt(ref n) && archive.ReadCompressedBuffer(out hash, out bad)))
        return false;
      m_size = (long)size;
      m_hash = hash;
      return n == hash.Length;
    }
  }
}
