using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using Rhino;
using Rhino.Collections;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using Rhino.PlugIns;
using Rhino.UI;
#if USE_OPENIMAGEIO
using OIIO;
#else
using System.Runtime.InteropServices;
#endif
namespace FlamingoNXtNet
{
  public interface IFlamingoNXtUserData
  {
    string UserStringKey();
    string XMLTag();
    string XMLString();
    bool ParseUserData( CFlamingoNXtParseXMLString parser );
  }
}
namespace FlamingoNXtNet
{
  public enum ChunkTypeCodes : uint
  {
    TcodeUser = 0x40000000, // 1073741824
    TcodeCrc = 0x8000, // 32768
    TcodeShort = 0x80000000, // 2147483648
    TcodeAnonymousChunk = 0x40008000, // 1073774592
    /// <summary>
    /// Main chunk type code
    /// </summary>
    FlTcodeMainChunck = 0x00020000, // 131072
    /// <summary>
    /// Main chunk header type code
    /// </summary>
    FlTcodeMainChunckHead = 0x00050000, // 327680
    /// <summary>
    /// End of main chunk type code
    /// </summary>
    FlTcodeEndOfMainChunck = 0x80060000, // 2147876864
    /// <summary>
    /// Sub chunk type code
    /// </summary>
    FlTcodeSubChunck = 0x00070000, // 458752
    /// <summary>
    /// Sub chunk header type code
    /// </summary>
    FlTcodeSubChunckHead = 0x00080000, // 524288
    /// <summary>
    /// End of sub chunk type code
    /// </summary>
    FlTcodeEndOfSubChunck = 0x80090000, // 2148073472
    /// <summary>
    /// Chunk type code
    /// </summary>
    FlTcodeChunck = 0x000A0000, // 655360
    /// <summary>
    /// Chunk header type code
    /// </summary>
    FlTcodeChunckHead = 0x000B0000, // 720896
    /// <summary>
    /// End of chunk type code
    /// </summary>
    FlTcodeEndOfChunck = 0x800C0000 // 2148270080
  }
}

namespace FlamingoNXtNet
{
  public static partial class PostProcess
  {
    public class PostProcessManager : System.Collections.IEnumerable
    {
      private PostProcessManager()
      {
        // add post processes
        IEnumerable<Type> types = GetPlugInTypes();
        foreach( Type type in types )
        {
          PostProcessPlugIn pp = System.Activator.CreateInstance(type) as PostProcessPlugIn;
          if( null == pp )
            continue;

          AddPostProcess( pp );
        }
      }

      private readonly List<PostProcessPlugIn> m_post_processes = new List<PostProcessPlugIn>();

      private static readonly PostProcessManager g_the_one_and_only_manager = new PostProcessManager();
      static IEnumerable<Type> GetPlugInTypes()
      {
        List<Type> types = new List<Type>();

        Type type_pp = Type.GetType("FlamingoNXtNet.PostProcess", false, true);
        if (null == type_pp)
          return types;

        Type type_plug_in = type_pp.GetNestedType("PostProcessPlugIn");

        Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
        if (null == assembly || null == type_plug_in)
          return types;

        Module[] modules = assembly.GetModules();
        if (modules == null) return types;

        var r =
          from module in modules
          let contained_types = module.GetTypes()
          where contained_types != null
          select contained_types;

        foreach (Type[] contained_types in r)
        {
          types.AddRange(contained_types.Where(t => !t.IsAbstract && type_plug_in.IsAssignableFrom(t)));
        }

        return types;
      }
      
      public void RefreshTypeList()
      {
        this.RefreshTypeList(null);
      }

      public void RefreshTypeList(CFlamingoNXtArDoc doc)
      {
        IEnumerable<Type> types = GetPlugInTypes();
        foreach (Type type in types)
        {
          int i = IndexOf(type);
          if (i < 0)
          {
            using (PostProcessPlugIn pp = System.Activator.CreateInstance(type) as PostProcessPlugIn)
            {
              AddPostProcess(pp);
            }
          }
        }

        if (null != doc)
          doc.PostProcessListTable.RefreshTypeList();
        
      }

      internal static PostProcessManager Manager
      {
        get
        {
          return g_the_one_and_only_manager;
        }
      }

      public bool AddPostProcess(PostProcessPlugIn pp)
      {
        if (null == pp || Guid.Empty == pp.Id || IndexOf(pp.Id) >= 0)
          return false;

        PostProcessPlugIn copypp = pp.Clone();
        if (copypp != null)
          m_post_processes.Add(copypp);
        return true;
      }

      public int Count { get { return m_post_processes.Count;}}

      public int IndexOf(Guid uuid)
      {
        return IndexOf(uuid, 0);
      }

      public int IndexOf(Guid uuid, int iStartAt)
      {
        for( int i = iStartAt, i_end = m_post_processes.Count; i < i_end; i++ )
        {
          if( m_post_processes[i].Id == uuid )
            return i;
        }
        return -1;
      }

      public int IndexOf( PostProcessPlugIn pp )
      {
        return null==pp ? -1 : IndexOf( pp.Id );
      }

      public int IndexOf(Type type)
      {
        return IndexOf(type, 0);
      }

      public int IndexOf(Type type, int iStartAt)
      {
        if( null==type )
          return -1;

        for( int i = iStartAt, i_end = m_post_processes.Count; i < i_end; i++ )
        {
          if( m_post_processes[i].GetType()==type )
            return i;
        }
        return -1;
      }

      public System.Collections.IEnumerator GetEnumerator()
      {
        return m_post_processes.GetEnumerator();
      }

      public PostProcessPlugIn this[int index]
      {
        get
        {
          return (index >= 0 && index < m_post_processes.Count) ? m_post_processes[index] : null;
        }
      }

      public PostProcessPlugIn this[Guid id]
      {
        get
        {
          return this[IndexOf( id)];
        }
      }

      public PostProcessPlugIn this[Type type]
      {
        get
        {
          return this[IndexOf(type)];
        }
      }
    }
  }
}

namespace FlamingoNXtNet
{
  public static partial class PostProcess
  {
    public class PostProcessNamedListTable : System.Collections.IEnumerable, System.IDisposable
    {
      public byte[] ToByteArray()
      {
        byte[] buffer = null;
        try
        {
          using (MemoryStream memory = new MemoryStream())
          {
            using (XmlWriter writer = XmlWriter.Create(memory, SettingsXmlStreamWriter.WriterSettings))
            {
              writer.WriteStartElement("PostProcessNamedListTable");

              // current
              writer.WriteStartElement("Current");
              Current.WriteToXmlWriter(writer);
              writer.WriteEndElement();

              // table
              writer.WriteStartElement("Table");
              for (int i = 0, i_end = m_named_list.Count; i < i_end; i++)
              {
                m_named_list[i].WriteToXmlWriter(writer);
              }
              writer.WriteEndElement(); // end of table

              writer.WriteEndElement();
              writer.Close();
              memory.Close();

              buffer = memory.ToArray();
            }
          }
        }
        catch (System.Exception ex)
        {
          Util.DebugWriteException(ex);
        }
        return buffer;
      }

      public void FromBtyeArray(byte[] bytes)
      {
        try
        {
          // can be null
          if (bytes == null || bytes.Length == 0)
            return;

          using (SettingsXmlStreamReader reader = new SettingsXmlStreamReader(bytes))
          {
            XmlNode nodePostProcess = reader.FindElement(reader.Document, "PostProcessNamedListTable");
            if (null == nodePostProcess)
              return;

            // node must be named "Current"
            XmlNode cur = reader.FindElement(nodePostProcess, "Current");
            if (null != cur)
            {
              XmlNode item = XmlHelpers.SelectSingleNode(cur, "PostProcessList");
              Current.ReadXmlNode(reader, item);
              Current.Name = Rhino.UI.Localization.LocalizeString("Default", 1002);
              Current.Id = System.Guid.Empty;
            }

            XmlNode table = reader.FindElement(nodePostProcess, "Table");
            if (null == table)
              return;

            for (XmlNode node = table.FirstChild; node != null; node = node.NextSibling)
            {
              if (Count > 25)
                break;
              if (String.Compare("PostProcessList", node.Name, System.StringComparison.OrdinalIgnoreCase) != 0)
                continue;
              using (PostProcess.PostProcessList list = new PostProcess.PostProcessList())
              {
                list.ReadXmlNode(reader, node);
                this.AddList(list);
              }
            }
          }
        }
        catch (System.Exception ex)
        {
          Util.DebugWriteException(ex);
        }
      }

      public string ToXmlString()
      {
        byte[] bytes = ToByteArray();
        return bytes == null ? string.Empty : new System.Text.UTF8Encoding().GetString(bytes);
      }

      public bool WriteDocumentNXt(CFlamingoNXtArDoc doc, BinaryArchiveWriter archive, FileWriteOptions options)
      {
        byte[] bytes = new byte[1];
        if (!options.WriteSelectedObjectsOnly)
          bytes = ToByteArray();
        return bytes == null || ArchiveHelper.WriteCompressedBuffer(archive, bytes);
      }
      public bool ReadDocumentNXt(CFlamingoNXtArDoc doc, BinaryArchiveReader archive, FileReadOptions options, bool opening)
      {
        byte[] bytes;
        if (!ArchiveHelper.ReadCompressedBuffer(archive, out bytes))
          return true;

        if (opening)
        {
          FromBtyeArray(bytes);
          return true;
        }
        if (!options.ImportReferenceMode)
        {
          // Merge the imported lists into this table
          using (PostProcess.PostProcessNamedListTable list = new PostProcess.PostProcessNamedListTable())
          {
            list.FromBtyeArray(bytes);
            for (int i = 0, i_end = list.Count; i < i_end; i++)
              AddList(list[i]);
          }
        }
        return true;
      }

      public void RefreshTypeList()
      {
        for (int i = 0, i_end = m_named_list.Count; i < i_end; i++)
        {
          m_named_list[i].RefreshTypeList();
        }
      }


      public virtual void Dispose()
      {
        if (null != m_named_list)
        {
          foreach (PostProcess.PostProcessList item in m_named_list)
            item.Dispose();
          m_named_list.Clear();
        }
        m_named_list = null;

        if (null != m_current)
          m_current.Dispose();
        m_current = null;
      }

      public bool Delete(System.Guid itemId)
      {
        return this.Delete(this.IndexOf(itemId));
      }

      public bool Delete(int index)
      {
        if (index < 0 || index >= Count)
          return false;
        PostProcessList item = m_named_list[index];
        m_named_list.RemoveAt(index);
        item.Dispose();


        RhinoDoc docRh = Rhino.RhinoDoc.ActiveDoc;
        if (docRh != null)
          docRh.Modified = true;

        return true;
      }

      PostProcessList m_current = null;

      List<PostProcessList> m_named_list = new List<PostProcessList>();

      public bool AddList(PostProcess.PostProcessList list)
      {
        if (null == list)
          return false;

        PostProcess.PostProcessList newlist = list.Clone();
        if (newlist == null)
          return false;

        if (System.Guid.Empty == newlist.Id || IndexOf(newlist.Id) >= 0)
          newlist.Id = System.Guid.NewGuid();

        newlist.Name = GenerateName(newlist.Name);
        m_named_list.Add(newlist);
        return true;
      }
      
      public string GenerateName(string sSeed)
      {
        if (String.IsNullOrEmpty(sSeed))
          sSeed = Rhino.UI.Localization.LocalizeString("Post process list", 990);
        string sName = sSeed;
        int number = 1;
        while (IndexOf(sName) >= 0)
        {
          sName = String.Format("{0} ({1:d2})", sSeed, number++);
        }
        return sName;
      }

      public int Count
      {
        get { return m_named_list.Count; }
      }

      public PostProcessList Current
      {
        get
        {
          if (null == m_current)
            m_current = new PostProcessList();
          return m_current;
        }
        set
        {
          Current.CopyFrom(value);
          Current.Name = Rhino.UI.Localization.LocalizeString("Default", 1004);
          Current.Id = System.Guid.Empty;
        }
      }

      public int IndexOf(Guid uuid)
      {
        return IndexOf(uuid, 0);
      }

      public int IndexOf(Guid uuid, int iStartAt)
      {
        for (int i = iStartAt, i_end = m_named_list.Count; i < i_end; i++)
        {
          if (m_named_list[i].Id == uuid)
            return i;
        }
        return -1;
      }

      public int IndexOf(string s)
      {
        return this.IndexOf(s, 0);
      }

      public int IndexOf(string s, int iStartAt)
      {
        if (String.IsNullOrEmpty(s))
          return -1;

        for (int i = iStartAt, i_end = m_named_list.Count; i < i_end; i++)
        {
          if (String.CompareOrdinal(m_named_list[i].Name, s) == 0)
            return i;
        }
        return -1;
      }

      public int IndexOf(PostProcessList list)
      {
        return null == list ? -1 : this.IndexOf(list.Id);
      }

      public System.Collections.IEnumerator GetEnumerator()
      {
        return m_named_list.GetEnumerator();
      }

      public PostProcessList this[int index]
      {
        get
        {
          return (index >= 0 && index < m_named_list.Count) ? m_named_list[index] : null;
        }
      }

      public PostProcessList this[Guid id]
      {
        get
        {
          return this[IndexOf(id)];
        }
      }

      public PostProcessList this[string s]
      {
        get
        {
          return this[IndexOf(s)];
        }
      }
    };
  }
}

namespace FlamingoNXtNet
{
  public static partial class PostProcess
  {
    public class PostProcessList : System.Collections.IEnumerable, System.IDisposable
    {
      /// <summary>
      /// Writes an anonymous chunk managed by a byte buffer.
      /// </summary>
      /// <param name="archive">The 3dm archive to write to.</param>
      /// <returns>True if successful.</returns>
      public bool WriteDocumentNXt(CFlamingoNXtArDoc doc, BinaryArchiveWriter archive, FileWriteOptions options)
      {
        if (!archive.BeginWrite3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, 1, 0))
          return false;
        bool rc = true;

        // Write buffer that holds the post process list...
        try
        {
          byte[] bytes = this.ToByteArray();
          rc = null != bytes && ArchiveHelper.WriteCompressedBuffer(archive, bytes);
        }
        catch (System.Exception ex)
        {
          Util.PrintExceptionMessage(ex);
        }

        if (!archive.EndWrite3dmChunk())
          rc = false;
        return rc;
      }

      /// <summary>
      /// Reads an anonymous chunk managed by a byte buffer.
      /// </summary>
      /// <param name="archive">The 3dm archive to read from.</param>
      /// <returns>True if successful.</returns>
      public bool ReadDocumentNXt(CFlamingoNXtArDoc doc, BinaryArchiveReader archive, FileReadOptions options, bool opening)
      {
        try
        {
          int major_version, minor_version;
          if (!archive.BeginRead3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, out major_version, out minor_version))
            return false;

          bool rc = true;
          // Read buffer that holds the post process list...
          try
          {
            if (1 == major_version)
            {
              byte[] bytes;
              rc = ArchiveHelper.ReadCompressedBuffer(archive, out bytes);
              if (rc)
              {
                this.FromBtyeArray(bytes);
              }
            }
          }
          catch
          {
            Rhino.RhinoApp.Write(Rhino.UI.Localization.LocalizeString("Error reading Flamingo nXt material\n", 1105));
          }

          if (!archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg))
            rc = false;
          return rc;
        }
        catch (System.Exception ex)
        {
          Util.PrintExceptionMessage(ex);
        }
        return false;
      }


      public override string ToString()
      {
        return Name;
      }

      public void FromBtyeArray(byte[] bytes)
      {
        try
        {
          // can be null
          if (bytes == null || bytes.Length == 0)
            return;

          using (SettingsXmlStreamReader reader = new SettingsXmlStreamReader(bytes))
          {
            ReadXmlNode(reader, XmlHelpers.SelectSingleNode(reader.Document, "PostProcessList"));
          }
        }
        catch (System.Exception ex)
        {
          Util.DebugWriteException(ex);
        }
      }

      internal void ReadXmlNode(SettingsXmlStreamReader reader, XmlNode nodePostProcessList)
      {
        if (null == reader || null == nodePostProcessList)
          return;

        // Read attributes:
        m_guid = XmlHelpers.GetNamedAttributeGuid(nodePostProcessList, "ID"); // use ToString for Id writing
        if (System.Guid.Empty == m_guid)
          m_guid = System.Guid.NewGuid();
        m_name = XmlHelpers.GetNamedAttributeString(nodePostProcessList, "Name");

        for (XmlNode node = nodePostProcessList.FirstChild; node != null; node = node.NextSibling)
        {
          if (String.Compare("PostProcessPlugIn", node.Name, System.StringComparison.OrdinalIgnoreCase) != 0)
            continue;

          Guid uuidPlugIn = XmlHelpers.GetNamedAttributeGuid( node, "ID" );
          PostProcessPlugIn plug_in = this[ uuidPlugIn ];
          if( null == plug_in )
            continue;

          XmlNode node2 = XmlHelpers.SelectSingleNode(node, SettingsXmlStreamWriter.SettingsElementName);
          if (null != node2)
            plug_in.ReadXmlNode(reader, node2);
        }
      }

      public static PostProcessList NewPostProcessListFromBtyeArray(byte[] bytes)
      {
        PostProcess.PostProcessList list = new PostProcessList();
        list.FromBtyeArray(bytes);
        return list;
      }

      internal void WriteToXmlWriter(XmlWriter writer)
      {
        if (null == writer)
          return;

        writer.WriteStartElement("PostProcessList");
        writer.WriteAttributeString("ID", Id.ToString());
        writer.WriteAttributeString("Name", Name);

        foreach (PostProcessPlugIn plug_in in m_process_list)
        {
          using (SettingsXmlStreamWriter buffer = plug_in.ToSettingsXmlStreamWriter())
          {
            if (null == buffer)
              continue;
            writer.WriteStartElement("PostProcessPlugIn");
            writer.WriteAttributeString("ID", plug_in.Id.ToString());
            using (MemoryStream mem = new MemoryStream(buffer.ToArray()))
            {
              using (XmlReader reader = XmlReader.Create(mem))
              {
                if (reader != null)
                {
                  writer.WriteNode(reader, false);
                  reader.Close();
                }
              }
            }
            writer.WriteEndElement();
          }
        }

        writer.WriteEndElement();
      }

      public byte[] ToByteArray()
      {
        byte[] buffer = null;
        try
        {
          using (MemoryStream memory = new MemoryStream())
          {
            using (XmlWriter writer = XmlWriter.Create(memory, SettingsXmlStreamWriter.WriterSettings))
            {
              WriteToXmlWriter(writer);
              writer.Close();
              memory.Close();

              buffer = memory.ToArray();
            }
          }
        }
        catch (System.Exception ex)
        {
          Util.DebugWriteException(ex);
        }
        return buffer;
      }

      public string ToXmlString()
      {
        byte[] bytes = ToByteArray();
        return bytes == null ? string.Empty : new System.Text.UTF8Encoding().GetString(bytes);
      }

      public virtual void Dispose()
      {
        foreach (PostProcessPlugIn each_pp in m_process_list)
          each_pp.Dispose();
        m_process_list.Clear();
      }

      public PostProcessList()
      {
        Construct();
      }

      public PostProcessList(System.Guid id)
      {
        Construct();
        m_guid = id;
      }

      public void RefreshTypeList()
      {
        for (int i = 0, i_end = PostProcess.PostProcessManager.Manager.Count; i < i_end; i++)
        {
          if (this.IndexOf(PostProcess.PostProcessManager.Manager[i].GetType()) < 0)
          {
            m_process_list.Add(PostProcess.PostProcessManager.Manager[i].Clone());
          }
        }
      }
      string m_name;

      public string Name
      {
        get { return m_name; }
        set { if (null != value && value.Length > 0) m_name = value; }
      }

      private System.Guid m_guid = System.Guid.NewGuid();

      public System.Guid Id
      {
        get { return m_guid; }
        internal set { if (Guid.Empty != value) m_guid = value; }
      }

      private void Construct()
      {
        for (int i = 0, i_end = PostProcess.PostProcessManager.Manager.Count; i < i_end; i++)
        {
          PostProcessPlugIn pp = PostProcess.PostProcessManager.Manager[i].Clone();
          if (pp != null)
          {
            pp.PostProcessList = this;
            m_process_list.Add(pp);
          }
        }
      }

      public PostProcessList(PostProcess.PostProcessList src)
      {
        CopyFrom(src);
      }

      public void CopyFrom(PostProcess.PostProcessList src)
      {
        if (null == src || (object)this == (object)src)
          return;

        this.Name = src.Name;
        m_guid = src.m_guid;
        m_process_list.Clear();
        for (int i = 0, i_end = src.m_process_list.Count; i < i_end; i++)
        {
          PostProcessPlugIn pp = src.m_process_list[i].Clone();
          if (null == pp)
            throw new System.OutOfMemoryException();
          pp.PostProcessList = this;
          m_process_list.Add(pp);
        }
      }

      public PostProcess.PostProcessList Clone()
      {
        PostProcess.PostProcessList list = new PostProcess.PostProcessList();
        list.CopyFrom(this);
        return list;
      }

      public System.Collections.IEnumerator GetEnumerator()
      {
        return m_process_list.GetEnumerator();
      }

      public int Count { get { return m_process_list.Count; } }

      public PostProcessPlugIn this[int index]
      {
        get { return (index >= 0 && index < m_process_list.Count) ? m_process_list[index] : null; }
      }

      public PostProcessPlugIn this[Guid guid]
      {
        get
        {
          return this[IndexOf(guid)];
        }
      }

      public PostProcessPlugIn this[Type type]
      {
        get
        {
          return this[IndexOf(type)];
        }
      }

      public int IndexOf(PostProcessPlugIn p)
      {
        return m_process_list.LastIndexOf(p);
      }

      public int IndexOf(Guid uuid)
      {
        return IndexOf(uuid, 0);
      }

      public int IndexOf(Guid uuid, int iStartAt)
      {
        for (int i = iStartAt, i_end = this.Count; i < i_end; i++)
        {
          if (uuid == m_process_list[i].Id)
            return i;
        }
        return -1;
      }

      public int IndexOf(Type type)
      {
        return IndexOf(type, 0);
      }

      public int IndexOf(Type type, int iStartAt)
      {
        if (null == type)
          return -1;

        for (int i = iStartAt, i_end = this.Count; i < i_end; i++)
        {
          if (m_process_list[i].GetType() == type)
            return i;
        }
        return -1;
      }

      public bool MoveUp(int i)
      {
        if (i <= 0 || i >= m_process_list.Count)
          return false;
        PostProcessPlugIn pp = m_process_list[i];
        m_process_list.RemoveAt(i);
        m_process_list.Insert(i - 1, pp);
        return true;
      }

      public bool MoveDown(int i)
      {
        if (i < 0 || i >= m_process_list.Count - 1)
          return false;
        PostProcessPlugIn pp = m_process_list[i];
        m_process_list.RemoveAt(i);
        m_process_list.Insert(i + 1, pp);
        return true;
      }

      private readonly List<PostProcessPlugIn> m_process_list = new List<PostProcessPlugIn>();
      
      public bool ProcessImage()
      {
        foreach (PostProcessPlugIn ppp in m_process_list)
        {
          if (ppp.On)
          {
            if (!RunSingleProcess(ppp.Id))
              return false;
          }
        }

        return true;
      }

      bool RunSingleProcess(System.Guid uuidPlugIn)
      {
        return false;
      }
    }
  }
}

namespace FlamingoNXtNet
{
  public static partial class PostProcess
  {
    public abstract class PostProcessPlugIn : System.IDisposable
    {
      public abstract System.Guid Id { get; }
      public abstract string PlugInName { get; }

      // Used to possibly support PP to display properties
      public abstract bool DisplaysPropertiesDialog { get; }

      public abstract PostProcessPlugIn NewPlugIn();
      protected abstract void OnCopyFrom(PostProcessPlugIn src);
      protected abstract void OnToSettingsXmlStreamWriter(SettingsXmlStreamWriter writer);
      internal abstract void OnReadXmlNode(SettingsXmlStreamReader reader, XmlNode nodeStreamWriter);

      public abstract bool AreDifferent(PostProcessPlugIn other);
      public abstract bool AreTheSame(PostProcessPlugIn other);

      public delegate void PreviewEvent(object sender, PostProcess.PostProcessPlugIn plugin);

      internal PostProcessList PostProcessList;
      
      public virtual void Dispose()
      {
        
      }

      public override string ToString()
      {
        return PlugInName;
      }

      public void SetToDefaults()
      {
        PostProcessPlugIn newpp = NewPlugIn();
        if (null != newpp)
          CopyFrom(newpp);
      }

      public void CopyFrom(PostProcess.PostProcessPlugIn src)
      {
        if (null == src || (object)src == (object)this)
          return;
        this.PostProcessList = src.PostProcessList;
        CopyPropertiesFrom(src);
      }

      public void CopyPropertiesFrom( PostProcess.PostProcessPlugIn src )
      {
        m_enabled = src.m_enabled;
        OnCopyFrom(src);
      }

      internal void ReadXmlNode(SettingsXmlStreamReader reader, XmlNode nodeStreamWriter)
      {
        int iVersion;
        int iDataLength;
        XmlNode headerNode = reader.FindChunk(nodeStreamWriter, "PostProcessListHeader", out iVersion, out iDataLength);
        if (null != headerNode)
        {
          reader.GetChunkItemValue(headerNode, "Enabled", ref m_enabled);
        }

        OnReadXmlNode(reader, nodeStreamWriter);
      }

      internal void AppendSettingsXmlStreamWriter(SettingsXmlStreamWriter writer)
      {
        if (null == writer)
          return;

        writer.BeginWriteChunk("PostProcessListHeader", 1, 0);
        writer.WriteValue("Enabled", Enabled);
        writer.EndWriteChunk();

        OnToSettingsXmlStreamWriter(writer);
      }

      public SettingsXmlStreamWriter ToSettingsXmlStreamWriter()
      {
        SettingsXmlStreamWriter writer = new SettingsXmlStreamWriter();
        AppendSettingsXmlStreamWriter(writer);
        return writer;
      }

      public virtual PostProcess.PostProcessPlugIn Clone()
      {
        PostProcess.PostProcessPlugIn p = NewPlugIn();
        if (null != p)
          p.CopyFrom(this);
        return p;
      }

      bool m_enabled = false;

      public bool Enabled
      {
        get { return m_enabled; }
        set { m_enabled = value; }
      }

      public bool On
      {
        get { return Enabled; }
      }
    }
  }
}

namespace FlamingoNXtNet
{
  public static partial class PostProcess
  {
    public abstract class PostProcessPlugInT<T> : PostProcessPlugIn where T : PostProcessPlugIn, new()
    {
      protected abstract void OnCopyFrom(T src);
      public abstract bool AreTheSame(T other);

      public override PostProcessPlugIn NewPlugIn()
      {
        return new T();
      }

      protected override void OnCopyFrom(PostProcessPlugIn src)
      {
        OnCopyFrom(src as T);
      }

      public override bool AreDifferent(PostProcessPlugIn other)
      {
        return (!AreTheSame(other as T));
      }

      public override bool AreTheSame(PostProcessPlugIn other)
      {
        return AreTheSame(other as T);
      }
    }
  }
}
