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

    /// <summary>The host's archive, as the host hands it to plug-ins and user data.</summary>
    internal OnBinaryArchive(BinaryArchiveWriter writer)
    {
      m_writer = writer;
    }

    internal OnBinaryArchive(BinaryArchiveReader reader)
    {
      m_reader = reader;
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

    /// <summary>Points and vectors are written as the host writes them.</summary>
    public bool WritePoint(IOn3dPoint p)
    {
      return Write(w => w.WritePoint3d(MIROZO.Rhino.HostLink.ToHost(p)));
    }

    public bool ReadPoint(ref On3dPoint p)
    {
      global::Rhino.Geometry.Point3d point = global::Rhino.Geometry.Point3d.Origin;
      if (!Read(ref point, r => r.ReadPoint3d()))
        return false;
      p = MIROZO.Rhino.HostLink.FromHost(point);
      return true;
    }

    public bool WriteVector(IOn3dVector v)
    {
      return Write(w => w.WriteVector3d(MIROZO.Rhino.HostLink.ToHost(v)));
    }

    public bool ReadVector(ref On3dVector v)
    {
      global::Rhino.Geometry.Vector3d vector = new global::Rhino.Geometry.Vector3d();
      if (!Read(ref vector, r => r.ReadVector3d()))
        return false;
      v = MIROZO.Rhino.HostLink.FromHost(vector);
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

  /// <summary>
  /// A file's size and content hash, to tell later whether the file changed; archived as the host
  /// archives a checksum (an int and a uint).
  /// </summary>
  public class OnCheckSum
  {
    private int m_size = -1;
    private uint m_hash;

    public OnCheckSum()
    {
    }

    public OnCheckSum(OnCheckSum src)
    {
      m_size = src.m_size;
      m_hash = src.m_hash;
    }

    private static uint Hash(string filename)
    {
      using (MD5 md5 = MD5.Create())
      using (FileStream f = File.OpenRead(filename))
        return BitConverter.ToUInt32(md5.ComputeHash(f), 0);
    }

    public bool SetFileCheckSum(string filename)
    {
      if (!File.Exists(filename))
        return false;
      m_size = (int)new FileInfo(filename).Length;
      m_hash = Hash(filename);
      return true;
    }

    /// <summary>True when the file still has the size and contents summed.</summary>
    public bool CheckFile(string filename)
    {
      return File.Exists(filename) && new FileInfo(filename).Length == m_size && Hash(filename) == m_hash;
    }

    public bool Write(ref OnBinaryArchive archive)
    {
      return archive.WriteInt(m_size) && archive.WriteInt(m_hash);
    }

    public bool Read(ref OnBinaryArchive archive)
    {
      return archive.ReadInt(ref m_size) && archive.ReadInt(ref m_hash);
    }
  }
}
