// Stand-in for the host CAD program's API (Rhino.FileIO archives): what plug-ins and user data write
// into a document file, as chunks of typed values over a byte stream.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Drawing;
using Rhino.Collections;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Render;

namespace Rhino.FileIO
{
  public class FileWriteOptions
  {
    public bool WriteSelectedObjectsOnly { get; set; }
  }

  public class FileReadOptions
  {
    public bool NewMode { get; set; }
    public bool OpenMode { get; set; }
    public bool ImportMode { get; set; }
    public bool ImportReferenceMode { get; set; }
    public bool InsertMode { get; set; }
  }

  // An image file type a renderer writes (the host asks for none: the render window saves its own).
  public class FileType
  {
  }

  public class BinaryArchiveException : IOException
  {
    public BinaryArchiveException(string message) : base(message)
    {
    }
  }

  // Typed values, each with a tag, as the archives and dictionaries keep them.
  static class ValueArchive
  {
    enum Tag : byte
    {
      Null, Bool, Int, UInt, Single, Double, String, Guid, Color, Color4f, Point2d, Point3d, Vector2d,
      Vector3d, Bytes, DateTime, Dictionary, Point3f, Vector3f, Transform, Long, Byte, Short, Interval, StringArray
    }

    public static void WriteValue(BinaryWriter w, object value)
    {
      switch (value)
      {
        case null: w.Write((byte)Tag.Null); break;
        case bool b: w.Write((byte)Tag.Bool); w.Write(b); break;
        case byte b: w.Write((byte)Tag.Byte); w.Write(b); break;
        case short s: w.Write((byte)Tag.Short); w.Write(s); break;
        case int i: w.Write((byte)Tag.Int); w.Write(i); break;
        case uint u: w.Write((byte)Tag.UInt); w.Write(u); break;
        case long l: w.Write((byte)Tag.Long); w.Write(l); break;
        case float f: w.Write((byte)Tag.Single); w.Write(f); break;
        case double d: w.Write((byte)Tag.Double); w.Write(d); break;
        case string s: w.Write((byte)Tag.String); w.Write(s); break;
        case string[] a:
          w.Write((byte)Tag.StringArray);
          w.Write(a.Length);
          foreach (string s in a)
            w.Write(s ?? string.Empty);
          break;
        case Guid g: w.Write((byte)Tag.Guid); w.Write(g.ToByteArray()); break;
        case Color c: w.Write((byte)Tag.Color); w.Write(c.ToArgb()); break;
        case Color4f c: w.Write((byte)Tag.Color4f); w.Write(c.R); w.Write(c.G); w.Write(c.B); w.Write(c.A); break;
        case Point2d p: w.Write((byte)Tag.Point2d); w.Write(p.X); w.Write(p.Y); break;
        case Point3d p: w.Write((byte)Tag.Point3d); w.Write(p.X); w.Write(p.Y); w.Write(p.Z); break;
        case Point3f p: w.Write((byte)Tag.Point3f); w.Write(p.X); w.Write(p.Y); w.Write(p.Z); break;
        case Vector2d v: w.Write((byte)Tag.Vector2d); w.Write(v.X); w.Write(v.Y); break;
        case Vector3d v: w.Write((byte)Tag.Vector3d); w.Write(v.X); w.Write(v.Y); w.Write(v.Z); break;
        case Vector3f v: w.Write((byte)Tag.Vector3f); w.Write(v.X); w.Write(v.Y); w.Write(v.Z); break;
        case Interval t: w.Write((byte)Tag.Interval); w.Write(t.T0); w.Write(t.T1); break;
        case Transform t:
          w.Write((byte)Tag.Transform);
          for (int i = 0; i < 16; i++)
            w.Write(t[i / 4, i % 4]);
          break;
        case byte[] bytes: w.Write((byte)Tag.Bytes); w.Write(bytes.Length); w.Write(bytes); break;
        case DateTime d: w.Write((byte)Tag.DateTime); w.Write(d.ToBinary()); break;
        case ArchivableDictionary dict: w.Write((byte)Tag.Dictionary); dict.WriteTo(w); break;
        case Enum e: w.Write((byte)Tag.Int); w.Write(Convert.ToInt32(e)); break;
        default: throw new BinaryArchiveException("Cannot archive a value of type " + value.GetType().Name);
      }
    }

    public static object ReadValue(BinaryReader r)
    {
      var tag = (Tag)r.ReadByte();
      switch (tag)
      {
        case Tag.Null: return null;
        case Tag.Bool: return r.ReadBoolean();
        case Tag.Byte: return r.ReadByte();
        case Tag.Short: return r.ReadInt16();
        case Tag.Int: return r.ReadInt32();
        case Tag.UInt: return r.ReadUInt32();
        case Tag.Long: return r.ReadInt64();
        case Tag.Single: return r.ReadSingle();
        case Tag.Double: return r.ReadDouble();
        case Tag.String: return r.ReadString();
        case Tag.StringArray:
          var strings = new string[r.ReadInt32()];
          for (int i = 0; i < strings.Length; i++)
            strings[i] = r.ReadString();
          return strings;
        case Tag.Guid: return new Guid(r.ReadBytes(16));
        case Tag.Color: return Color.FromArgb(r.ReadInt32());
        case Tag.Color4f: return new Color4f(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        case Tag.Point2d: return new Point2d(r.ReadDouble(), r.ReadDouble());
        case Tag.Point3d: return new Point3d(r.ReadDouble(), r.ReadDouble(), r.ReadDouble());
        case Tag.Point3f: return new Point3f(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        case Tag.Vector2d: return new Vector2d(r.ReadDouble(), r.ReadDouble());
        case Tag.Vector3d: return new Vector3d(r.ReadDouble(), r.ReadDouble(), r.ReadDouble());
        case Tag.Vector3f: return new Vector3f(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        case Tag.Interval: return new Interval(r.ReadDouble(), r.ReadDouble());
        case Tag.Transform:
          var t = new Transform();
          for (int i = 0; i < 16; i++)
            t[i / 4, i % 4] = r.ReadDouble();
          return t;
        case Tag.Bytes: return r.ReadBytes(r.ReadInt32());
        case Tag.DateTime: return DateTime.FromBinary(r.ReadInt64());
        case Tag.Dictionary: return ArchivableDictionary.ReadFrom(r);
      }
      throw new BinaryArchiveException("Unknown value tag " + tag);
    }
  }

  public class BinaryArchiveWriter
  {
    readonly BinaryWriter m_writer;
    readonly Stack<long> m_chunk_starts = new Stack<long>();

    internal BinaryArchiveWriter(Stream stream)
    {
      m_writer = new BinaryWriter(stream);
    }

    public bool BeginWrite3dmChunk(uint typecode, int majorVersion, int minorVersion)
    {
      m_writer.Write(typecode);
      m_writer.Write(majorVersion);
      m_writer.Write(minorVersion);
      m_chunk_starts.Push(m_writer.BaseStream.Position);
      m_writer.Write(0L);
      return true;
    }

    public bool EndWrite3dmChunk()
    {
      if (m_chunk_starts.Count == 0)
        return false;
      long start = m_chunk_starts.Pop();
      long end = m_writer.BaseStream.Position;
      m_writer.BaseStream.Position = start;
      m_writer.Write(end - start - 8);
      m_writer.BaseStream.Position = end;
      return true;
    }

    public void Write3dmChunkVersion(int major, int minor)
    {
      m_writer.Write((byte)((major << 4) | (minor & 0x0F)));
    }

    public void WriteBool(bool value) => m_writer.Write(value);
    public void WriteInt(int value) => m_writer.Write(value);
    public void WriteUInt(uint value) => m_writer.Write(value);
    public void WriteSingle(float value) => m_writer.Write(value);
    public void WriteDouble(double value) => m_writer.Write(value);
    public void WriteString(string value) => m_writer.Write(value ?? string.Empty);
    public void WriteGuid(Guid value) => m_writer.Write(value.ToByteArray());
    public void WritePoint3d(Point3d value) => ValueArchive.WriteValue(m_writer, value);
    public void WriteVector3d(Vector3d value) => ValueArchive.WriteValue(m_writer, value);
    public void WriteDictionary(ArchivableDictionary dictionary) => (dictionary ?? new ArchivableDictionary()).WriteTo(m_writer);

    public void WriteByteArray(IEnumerable<byte> value)
    {
      var bytes = new List<byte>(value).ToArray();
      m_writer.Write(bytes.Length);
      m_writer.Write(bytes);
    }

    public void WriteCompressedBuffer(byte[] value)
    {
      var packed = new MemoryStream();
      using (var zip = new DeflateStream(packed, CompressionMode.Compress, true))
        zip.Write(value, 0, value.Length);
      m_writer.Write(value.Length);
      m_writer.Write((int)packed.Length);
      m_writer.Write(packed.ToArray());
    }

    public void WriteRenderSettings(RenderSettings value)
    {
      (value ?? new RenderSettings()).WriteTo(m_writer);
    }

    // A checksum that holds nothing.
    public void WriteEmptyCheckSum()
    {
      m_writer.Write(0);
      m_writer.Write(0u);
    }
  }

  public class BinaryArchiveReader
  {
    readonly BinaryReader m_reader;
    readonly Stack<long> m_chunk_ends = new Stack<long>();

    internal BinaryArchiveReader(Stream stream)
    {
      m_reader = new BinaryReader(stream);
    }

    T Read<T>(Func<T> read)
    {
      try
      {
        return read();
      }
      catch (EndOfStreamException)
      {
        throw new BinaryArchiveException("Read past the end of the archive");
      }
    }

    public bool BeginRead3dmChunk(uint typecode, out int majorVersion, out int minorVersion)
    {
      majorVersion = minorVersion = 0;
      Stream s = m_reader.BaseStream;
      if (s.Length - s.Position < 20)
        return false;
      long start = s.Position;
      uint code = m_reader.ReadUInt32();
      if (code != typecode)
      {
        s.Position = start;
        return false;
      }
      majorVersion = m_reader.ReadInt32();
      minorVersion = m_reader.ReadInt32();
      long length = m_reader.ReadInt64();
      m_chunk_ends.Push(s.Position + length);
      return true;
    }

    // Skips whatever of the chunk was not read.
    public bool EndRead3dmChunk(bool suppressPartiallyReadChunkWarning = false)
    {
      if (m_chunk_ends.Count == 0)
        return false;
      m_reader.BaseStream.Position = m_chunk_ends.Pop();
      return true;
    }

    public void Read3dmChunkVersion(out int major, out int minor)
    {
      byte b = Read(m_reader.ReadByte);
      major = b >> 4;
      minor = b & 0x0F;
    }

    public bool ReadBool() => Read(m_reader.ReadBoolean);
    public int ReadInt() => Read(m_reader.ReadInt32);
    public uint ReadUInt() => Read(m_reader.ReadUInt32);
    public float ReadSingle() => Read(m_reader.ReadSingle);
    public double ReadDouble() => Read(m_reader.ReadDouble);
    public string ReadString() => Read(m_reader.ReadString);
    public Guid ReadGuid() => Read(() => new Guid(m_reader.ReadBytes(16)));
    public Point3d ReadPoint3d() => Read(() => (Point3d)ValueArchive.ReadValue(m_reader));
    public Vector3d ReadVector3d() => Read(() => (Vector3d)ValueArchive.ReadValue(m_reader));
    public ArchivableDictionary ReadDictionary() => Read(() => ArchivableDictionary.ReadFrom(m_reader));
    public byte[] ReadByteArray() => Read(() => m_reader.ReadBytes(m_reader.ReadInt32()));

    public byte[] ReadCompressedBuffer()
    {
      return Read(() =>
      {
        int size = m_reader.ReadInt32();
        byte[] packed = m_reader.ReadBytes(m_reader.ReadInt32());
        var result = new byte[size];
        using (var zip = new DeflateStream(new MemoryStream(packed), CompressionMode.Decompress))
        {
          int read = 0;
          while (read < size)
          {
            int n = zip.Read(result, read, size - read);
            if (n <= 0)
              break;
            read += n;
          }
        }
        return result;
      });
    }

    public RenderSettings ReadRenderSettings()
    {
      return Read(() => RenderSettings.ReadFrom(m_reader));
    }

    public void ReadCheckSum()
    {
      Read(m_reader.ReadInt32);
      Read(m_reader.ReadUInt32);
    }
  }
}
