/*
 * Builds settings XML in a memory stream for SettingsXmlStreamReader to parse. The default
 * constructors open a root settings element that carries version attributes. The constructor that
 * takes a reader instead copies that reader's document and opens no root. Values are written as
 * text elements in the invariant culture, and BeginWriteChunk and EndWriteChunk nest named,
 * versioned CHUNK elements. Close, which ToArray, ToString and Write all call, ends the root if
 * this instance opened it, flushes the writer and captures the bytes. After that, further writes
 * return false.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Drawing;
using System.Globalization;

namespace FlamingoNXtNet
{
  public class SettingsXmlStreamWriter : IDisposable
  {
    private XmlWriter m_xml_writer;
    private byte[] m_array;

    private MemoryStream m_memory_stream = new MemoryStream();
    /// <summary>
    /// True when this instance opened the root element, which Close must then end; the reader-copy
    /// constructor sets it to false.
    /// </summary>
    private readonly bool m_need_to_write_end_chunk = true;

    /// <summary>
    /// A null reader or a reader without a document falls back to the default settings and root
    /// element.
    /// </summary>
    public SettingsXmlStreamWriter(SettingsXmlStreamReader reader)
    {
      if (reader == null || reader.Document == null)
      {
        Construct(null);
        return;
      }

      m_need_to_write_end_chunk = false;

      var settings = WriterSettings;
      // WriterSettings returns a fresh object, so this change affects only this writer; Auto lets
      // a whole saved document through instead of the Fragment level that the defaults set.
      settings.ConformanceLevel = ConformanceLevel.Auto;

      m_xml_writer = XmlWriter.Create(MemoryStream, settings);
      reader.Document.Save(m_xml_writer);
    }

    public SettingsXmlStreamWriter()
    {
      Construct(WriterSettings);
    }

    public SettingsXmlStreamWriter(XmlWriterSettings settings)
    {
      Construct(settings);
    }

    /// <summary>
    /// A new instance is created on every access, so a caller that changes one copy cannot affect
    /// others.
    /// </summary>
    public static XmlWriterSettings WriterSettings => new XmlWriterSettings
    {
      Encoding = Encoding.UTF8,
      Indent = true,
      IndentChars = "  ",
      OmitXmlDeclaration = true,
      ConformanceLevel = ConformanceLevel.Fragment,
      NewLineOnAttributes = false,
      CloseOutput = false,
    };

    private void Construct(XmlWriterSettings settings)
    {
      if (settings == null)
        settings = WriterSettings;

      // Keeping the output open lets Close shut the XmlWriter, which flushes it, and still read
      // the memory stream afterwards.
      settings.CloseOutput = false;

      m_xml_writer = XmlWriter.Create(MemoryStream, settings);

      ConstructSettingsElement();
    }

    /// <summary>
    /// Opens the root element with version 1.0; it stays open until Close ends it.
    /// </summary>
    private void ConstructSettingsElement()
    {
      Writer.WriteStartElement(SettingsElementName);
      Writer.WriteAttributeString(MajorVersionAttributeName, MajorVersion.ToString(CultureInfo.InvariantCulture));
      Writer.WriteAttributeString(MinorVersionAttributeName, MinorVersion.ToString(CultureInfo.InvariantCulture));
    }

    public static string SettingsElementName => "SettingsXmlStreamWriter";

    public static string ChunkElementName => "CHUNK";

    public static string ChunkNameAttributeName => "ID";

    public static string MajorVersionAttributeName => "MajorVersion";

    public static string MinorVersionAttributeName => "MinorVersion";

    public static int MajorVersion => 1;
    public static int MinorVersion => 0;

    /// <summary>
    /// Dispose does not capture bytes, so output written without an earlier Close or ToArray is
    /// discarded.
    /// </summary>
    public void Dispose()
    {
      if (m_xml_writer != null)
      {
        m_xml_writer.Close();
        m_xml_writer = null;
      }

      if (m_memory_stream == null)
        return;
      
      m_memory_stream.Dispose();
      m_memory_stream = null;
    }

    /// <summary>
    /// Calls ToArray, which closes the writer, so nothing can be written after ToString.
    /// StreamReader defaults to UTF-8, matching the writer's encoding.
    /// </summary>
    public override string ToString()
    {
      var str = string.Empty;

      var bytes = ToArray();
      if (bytes == null)
        return str;

      using (var stream = new MemoryStream(bytes))
      {
        using (var reader = new StreamReader(stream))
        {
          str = reader.ReadToEnd();
        }
      }

      return str;
    }

    /// <summary>
    /// The order matters: end the root, close the writer to flush its buffer, then copy the stream.
    /// A second call finds Writer and MemoryStream null, so it changes nothing and m_array keeps
    /// the first result.
    /// </summary>
    public void Close()
    {
      if (m_need_to_write_end_chunk)
        EndWriteChunk();

      if (Writer != null)
        Writer.Close();

      if (MemoryStream == null)
        return;
      
      MemoryStream.Close();
      // MemoryStream.ToArray still returns the contents after the stream is closed.
      m_array = MemoryStream.ToArray();
      m_memory_stream.Dispose();
      m_memory_stream = null;
      m_xml_writer = null;
    }

    /// <summary>
    /// The first call finishes the document, and later calls return the same array. If the object
    /// was disposed without a Close, the result is null.
    /// </summary>
    public byte[] ToArray()
    {
      Close();
      return m_array;
    }

    /// <summary>
    /// FileMode.Create replaces any existing file with this output.
    /// </summary>
    public void Write(string sFileName)
    {
      using (var stream = new FileStream(sFileName, FileMode.Create, FileAccess.Write))
      {
        Write(stream);
        stream.Close();
      }
    }

    public void Write(Stream stream)
    {
      var bytes = ToArray();
      stream.Write(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// Writes an element with tag as its name and value as its text, which the reader's item
    /// lookups read back; after Close, Writer is null and this returns false.
    /// </summary>
    public bool WriteValue(string tag, string value)
    {
      if (Writer == null)
        return false;

      Writer.WriteElementString(tag, value);
      return true;
    }

    public bool WriteValue(string tag, bool value)
    {
      return WriteValue(tag, value.ToString(CultureInfo.InvariantCulture));
    }

    public bool WriteValue(string tag, int value)
    {
      return WriteValue(tag, value.ToString(CultureInfo.InvariantCulture));
    }

    public bool WriteValue(string tag, double value)
    {
      return WriteValue(tag, value.ToString(CultureInfo.InvariantCulture));
    }

    public bool WriteValue(string tag, float value)
    {
      return WriteValue(tag, value.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Left, Top, Width and Height all go through the invariant culture.
    /// </summary>
    public bool WriteValue(string tag, RectangleF r)
    {
      return WriteValue(tag, r.Left.ToString(CultureInfo.InvariantCulture) + "," + r.Top.ToString(CultureInfo.InvariantCulture) + "," + r.Width.ToString(CultureInfo.InvariantCulture) + "," + r.Height.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Writes components in R,G,B,A order, which the reader decodes with alpha as the fourth value.
    /// </summary>
    public bool WriteValue(string tag, Color color)
    {
      return WriteValue(tag, color.R.ToString(CultureInfo.InvariantCulture) + "," + color.G + "," + color.B + "," + color.A);
    }

    /// <summary>
    /// Opens a CHUNK element that FindChunk can locate by its ID attribute. Each call needs a
    /// matching EndWriteChunk before Close, because Close's own EndWriteChunk ends whatever element
    /// is innermost. An empty name writes nothing and returns false.
    /// </summary>
    public bool BeginWriteChunk(string chunkName, int majorVersion, int minorVersion)
    {
      if (string.IsNullOrEmpty(chunkName) || Writer == null)
        return false;

      Writer.WriteStartElement(ChunkElementName);
      Writer.WriteAttributeString(ChunkNameAttributeName, chunkName);
      Writer.WriteAttributeString(MajorVersionAttributeName, majorVersion.ToString(CultureInfo.InvariantCulture));
      Writer.WriteAttributeString(MinorVersionAttributeName, minorVersion.ToString(CultureInfo.InvariantCulture));
      return true;
    }

    /// <summary>
    /// Ends the innermost open element, whether that is a chunk or the root.
    /// </summary>
    public bool EndWriteChunk()
    {
      if (Writer == null)
        return false;

      Writer.WriteEndElement();
      return true;
    }

    public XmlWriter Writer => m_xml_writer;

    public MemoryStream MemoryStream => m_memory_stream;
  }
}
