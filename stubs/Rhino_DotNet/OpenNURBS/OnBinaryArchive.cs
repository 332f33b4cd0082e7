// Stand-in for the host's older .NET SDK: OnBinaryArchive, the binary archive plug-ins write their document
// data and user data into, over the host stand-in's archive writer and reader (their values, chunks and
// compressed buffers); and OnCheckSum.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Rhino.FileIO;

namespace MIROZO.OpenNURBS
{
  public class OnBinaryArchive
  {
    private readonly BinaryArchiveWriter m_writer;
    private readonly BinaryArchiveReader m_reader;

    /// <summary>An archive over stream, for writing or for reading.</summary>
    public OnBinaryArchive(Stream stream, bool bWriting)
    {
      if (bWriting)
        m_writer = new BinaryArchiveWriter(stream);
      else
        m_reader = new BinaryArchiveReader(stream);
    }

    private bool Write(Action<BinaryArchiveWriter> write)
    {
      if (null == m_writer)
        return false;
      write(m_writer);
      return true;
    }

    /// <summary>False, leaving value as it was, past the end of the archive.</summary>
    private bool Read<T>(ref T value, Func<BinaryArchiveReader, T> read)
    {
      if (null == m_reader)
        return false;
      try
      {
        value = read(m_reader);
        return true;
      }
      catch (BinaryArchiveException)
      {
        return false;
      }
    }

    public bool WriteInt(int value)
    {
      return Write(w => w.WriteInt(value));
    }

    public bool ReadInt(ref int value)
    {
      return Read(ref value, r => r.ReadInt());
    }

    public bool WriteInt(uint value)
    {
      return Write(w => w.WriteUInt(value));
    }

    public bool ReadInt(ref uint value)
    {
      return Read(ref value, r => r.ReadUInt());
    }

    public bool WriteBool(bool value)
    {
      return Write(w => w.WriteBool(value));
    }

    public bool ReadBool(ref bool value)
    {
      return Read(ref value, r => r.ReadBool());
    }

    public bool WriteFloat(float value)
    {
      return Write(w => w.WriteSingle(value));
    }

    public bool ReadFloat(ref float value)
    {
      return Read(ref value, r => r.ReadSingle());
    }

    public bool WriteDouble(double value)
    {
      return Write(w => w.WriteDouble(value));
    }

    public bool ReadDouble(ref double value)
    {
      return Read(ref value, r => r.ReadDouble());
    }

    /// <summary>Writes the string; null is written as an empty string.</summary>
    public bool WriteString(string value)
    {
      return Write(w => w.WriteString(value));
    }

    public bool ReadString(ref string value)
    {
      return Read(ref value, r => r.ReadString());
    }

    public bool WriteUuid(ref Guid value)
    {
      Guid g = value;
      return Write(w => w.WriteGuid(g));
    }

    public bool ReadUuid(ref Guid value)
    {
      return Read(ref value, r => r.ReadGuid());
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

    public bool WriteCompressedBuffer(byte[] buffer)
    {
      return Write(w => w.WriteCompressedBuffer(buffer ?? new byte[0]));
    }

    /// <summary>Writes length bytes of native memory at buffer.</summary>
    public bool WriteCompressedBuffer(uint length, IntPtr buffer)
    {
      byte[] bytes = new byte[length];
      if (0 != length)
        Marshal.Copy(buffer, bytes, 0, (int)length);
      return WriteCompressedBuffer(bytes);
    }

    /// <summary>Reads what WriteCompressedBuffer wrote; bFailedCRC tells whether the packed data was damaged.</summary>
    public bool ReadCompressedBuffer(out byte[] buffer, out bool bFailedCRC)
    {
      buffer = null;
      bFailedCRC = false;
      try
      {
        return Read(ref buffer, r => r.ReadCompressedBuffer());
      }
      catch (InvalidDataException)
      {
        bFailedCRC = true;
        return false;
      }
    }

    public bool BeginWrite3dmChunk(uint typecode, int major_version, int minor_version)
    {
      return null != m_writer && m_writer.BeginWrite3dmChunk(typecode, major_version, minor_version);
    }

    /// <summary>Ends the innermost chunk, writing its length.</summary>
    public bool EndWrite3dmChunk()
    {
      return null != m_writer && m_writer.EndWrite3dmChunk();
    }

    /// <summary>Opens the chunk at the read position if its type code is typecode; else reads nothing.</summary>
    public bool BeginRead3dmChunk(uint typecode, ref int major_version, ref int minor_version)
    {
      int major, minor;
      if (null == m_reader || !m_reader.BeginRead3dmChunk(typecode, out major, out minor))
        return false;
      major_version = major;
      minor_version = minor;
      return true;
    }

    /// <summary>Closes the innermost chunk, skipping whatever of it was not read.</summary>
    public bool EndRead3dmChunk()
    {
      return null != m_reader && m_reader.EndRead3dmChunk();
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
