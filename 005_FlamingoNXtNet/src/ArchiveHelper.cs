/*
 * Wraps reads and writes on a Rhino BinaryArchiveReader or BinaryArchiveWriter so that a failure
 * is reported as a false return instead of an exception. Every helper makes one archive call
 * inside a try block and returns true only if that call completes. An archive is read in sequence,
 * so a load must call the matching read helpers in the same order and with the same types that the
 * save used. Any exception is caught and discarded, so its details are not passed on to the
 * caller.
 */
using System;
using System.Runtime.InteropServices;
using ArRhinoCopyObjectAttributes = System.IntPtr;
using Rhino.Geometry;
using Rhino.FileIO;
using Rhino.Render;

namespace FlamingoNXtNet
{
  static class ArchiveHelper
  {
    /// <summary>
    /// A fixed false value; reading it does no archive work.
    /// </summary>
    public static bool EndReadChunkArg => false;

    /// <summary>
    /// If the archive call throws, the assignment never runs, so value keeps whatever the caller
    /// passed in and the method returns false.
    /// </summary>
    public static bool ReadString(BinaryArchiveReader archive, ref string value)
    {
      try
      {
        value = archive.ReadString();
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    public static bool ReadBool(BinaryArchiveReader archive, ref bool value)
    {
      try
      {
        value = archive.ReadBool();
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    public static bool ReadInt(BinaryArchiveReader archive, ref int value)
    {
      try
      {
        value = archive.ReadInt();
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// This overload is chosen by the uint parameter and reads an unsigned value, so the signedness
    /// must match what the writer used at this position.
    /// </summary>
    public static bool ReadInt(BinaryArchiveReader archive, ref uint value)
    {
      try
      {
        value = archive.ReadUInt();
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    public static bool ReadFloat(BinaryArchiveReader archive, ref float value)
    {
      try
      {
        value = archive.ReadSingle();
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    public static bool ReadDouble(BinaryArchiveReader archive, ref double value)
    {
      try
      {
        value = archive.ReadDouble();
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    public static bool ReadPoint(BinaryArchiveReader archive, ref Point3d value)
    {
      try
      {
        value = archive.ReadPoint3d();
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    public static bool ReadVector(BinaryArchiveReader archive, ref Vector3d value)
    {
      try
      {
        value = archive.ReadVector3d();
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    public static bool ReadUuid(BinaryArchiveReader archive, ref Guid value)
    {
      try
      {
        value = archive.ReadGuid();
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// An out parameter must be set on every path, so on failure value becomes an empty array
    /// rather than being left unassigned.
    /// </summary>
    public static bool ReadCompressedBuffer(BinaryArchiveReader archive, out byte[] value)
    {
      try
      {
        value = archive.ReadCompressedBuffer();
        return true;
      }
      catch (Exception)
      {
        value = new byte[0];
        return false;
      }
    }

    /// <summary>
    /// On failure value is set to null, so a caller that ignores the return value can still test
    /// the result for null.
    /// </summary>
    public static bool ReadRenderSettings(BinaryArchiveReader archive, out RenderSettings value)
    {
      try
      {
        value = archive.ReadRenderSettings();
        return true;
      }
      catch (Exception)
      {
        value = null;
        return false;
      }
    }

    /// <summary>
    /// Any value that ReadCheckSum returns is not kept here; true only means the read did not throw
    /// and the archive moved past the checksum.
    /// </summary>
    public static bool ReadOnCheckSum(BinaryArchiveReader archive)
    {
      try
      {
        archive.ReadCheckSum();
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Each write helper turns any exception from the archive into false, so a caller must check
    /// the return value to detect a failed save.
    /// </summary>
    public static bool WriteString(BinaryArchiveWriter archive, string value)
    {
      try
      {
        archive.WriteString(value);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    public static bool WriteBool(BinaryArchiveWriter archive, bool value)
    {
      try
      {
        archive.WriteBool(value);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    public static bool WriteInt(BinaryArchiveWriter archive, int value)
    {
      try
      {
        archive.WriteInt(value);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Unsigned counterpart chosen by the parameter type; it writes with WriteUInt so that the uint
    /// ReadInt overload can read the value back.
    /// </summary>
    public static bool WriteInt(BinaryArchiveWriter archive, uint value)
    {
      try
      {
        archive.WriteUInt(value);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    public static bool WriteFloat(BinaryArchiveWriter archive, float value)
    {
      try
      {
        archive.WriteSingle(value);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    public static bool WriteDouble(BinaryArchiveWriter archive, double value)
    {
      try
      {
        archive.WriteDouble(value);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    public static bool WritePoint(BinaryArchiveWriter archive, Point3d value)
    {
      try
      {
        archive.WritePoint3d(value);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    public static bool WriteVector(BinaryArchiveWriter archive, Vector3d value)
    {
      try
      {
        archive.WriteVector3d(value);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// value is passed by ref but is only read and never changed.
    /// </summary>
    public static bool WriteUuid(BinaryArchiveWriter archive, ref Guid value)
    {
      try
      {
        archive.WriteGuid(value);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Copies sizeOfPointer bytes from unmanaged memory at pointer into a new managed array and
    /// writes that array; for a size of 16, for example, exactly 16 bytes are copied. A size of
    /// zero skips the copy, so pointer is never read and an empty buffer is written. A failure in
    /// allocation, copy or write returns false.
    /// </summary>
    public static bool WriteCompressedBuffer(BinaryArchiveWriter archive, uint sizeOfPointer, IntPtr pointer)
    {
      try
      {
        var data = new byte[sizeOfPointer];
        if (sizeOfPointer > 0)
          Marshal.Copy(pointer, data, 0, (int)sizeOfPointer);

        archive.WriteCompressedBuffer(data);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    public static bool WriteCompressedBuffer(BinaryArchiveWriter archive, byte[] value)
    {
      try
      {
        archive.WriteCompressedBuffer(value);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    public static bool WriteRenderSettings(BinaryArchiveWriter archive, RenderSettings value)
    {
      try
      {
        archive.WriteRenderSettings(value);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Writes an empty checksum entry, which ReadOnCheckSum consumes when the archive is read in
    /// the same order.
    /// </summary>
    public static bool WriteOnCheckSum(BinaryArchiveWriter archive)
    {
      try
      {
        archive.WriteEmptyCheckSum();
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }
  }
}
