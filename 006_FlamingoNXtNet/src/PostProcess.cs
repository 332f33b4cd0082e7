using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Xml;
using MIROZO.Rhino;
using MIROZO.OpenNURBS;
using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
    /// <summary>
    /// Customizes the rendering environment.
    /// </summary>
    public static class PostProcess
    {
        /// <summary>
        /// Every access goes through the single manager, so all lists clone their effects from the
        /// same set of prototypes.
        /// </summary>
        public static PostProcessManager Manager
        {
            get { return PostProcessManager.Manager; }
        }

        /// <summary>
        /// A singleton manager that gives access to the post process plugins.
        /// </summary>
        public class PostProcessManager : IEnumerable
        {
            // The one and only manager
            private static PostProcessManager m_TheOneAndOnlyManager = new PostProcessManager();
            // The plug in list
            protected List<PostProcess.PostProcessPlugIn> m_PostProcesses = new List<PostProcess.PostProcessPlugIn>();
            /// <summary>
            /// Builds one prototype for each concrete effect type found in this assembly; a type
            /// whose instance is not an effect, or whose ID is empty or already taken, is skipped.
            /// </summary>
            private PostProcessManager()
            {
                List<Type> Types = GetPlugInTypes();
                for (int i = 0; i < Types.Count; i++)
                {
                    PostProcess.PostProcessPlugIn PlugIn = Activator.CreateInstance(Types[i]) as PostProcess.PostProcessPlugIn;
                    if (PlugIn != null)
                        AddPostProcess(PlugIn);
                }
            }
            /// <summary>
            /// Get all available post process plug in types.
            /// </summary>
            /// <returns>The non abstract post process plug in types of this assembly.</returns>
            private List<Type> GetPlugInTypes()
            {
                // Scans every module of the executing assembly for non-abstract types that derive
                // from the nested PostProcessPlugIn class; the result is empty when that class
                // cannot be found by name.
                List<Type> Types = new List<Type>();
                // The lookup ignores case and returns null instead of throwing, so a failed lookup
                // simply yields no types.
                Type ClassType = Type.GetType("FlamingoNXtNet.PostProcess", false, true);
                if (ClassType != null)
                {
                    Type InterfaceType = ClassType.GetNestedType("PostProcessPlugIn");
                    System.Reflection.Assembly CurrentAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                    if (CurrentAssembly != null && InterfaceType != null)
                    {
                        System.Reflection.Module[] ms = CurrentAssembly.GetModules();
                        if (ms != null)
                        {
                            for (int j = 0; j < ms.Length; j++)
                            {
                                Type[] ts = ms[j].GetTypes();
                                if (ts != null)
                                {
                                    for (int i = 0; i < ts.Length; i++)
                                    {
                                        Type CandidateType = ts[i];
                                        if (!CandidateType.IsAbstract && InterfaceType.IsAssignableFrom(CandidateType))
                                            Types.Add(CandidateType);
                                    }
                                }
                            }
                        }
                    }
                }
                return Types;
            }

            public void RefreshTypeList()
            {
                RefreshTypeList(null);
            }
            /// <summary>
            /// Adds prototypes only for types not yet present, so existing prototypes keep their
            /// settings; then, when a document is given, its lists pick up the new types too.
            /// </summary>
            public void RefreshTypeList(CFlamingoNXtArDoc doc)
            {
                List<Type> Types = GetPlugInTypes();
                for (int i = 0; i < Types.Count; i++)
                {
                    if (IndexOf(Types[i]) < 0)
                    {
                        PostProcess.PostProcessPlugIn PlugIn = Activator.CreateInstance(Types[i]) as PostProcess.PostProcessPlugIn;
                        if (PlugIn != null)
                        {
                            // AddPostProcess stores a clone, so the instance created here is
                            // disposed right after it is added.
                            AddPostProcess(PlugIn);
                            PlugIn.Dispose();
                            PlugIn = null;
                        }
                    }
                }
                if (doc != null)
                    doc.PostProcessListTable.RefreshTypeList();
            }
            /// <summary>
            /// Gets the singleton PostProcessManager
            /// </summary>
            internal static PostProcessManager Manager
            {
                get { return m_TheOneAndOnlyManager; }
            }
            /// <summary>
            /// Adds a new post process to the feature list
            /// </summary>
            /// <param name="pp">A post process</param>
            /// <returns>True on success, false on failure.</returns>
            public bool AddPostProcess(PostProcess.PostProcessPlugIn pp)
            {
                // Rejects null, an empty ID, or an ID that is already registered, so each ID
                // appears at most once in the manager.
                bool b = (null != pp && Guid.Empty != pp.ID && IndexOf(pp.ID) < 0);
                if (b)
                {
                    // A clone is stored, not the caller's object, so later changes by the caller
                    // do not reach the prototype.
                    PostProcess.PostProcessPlugIn Temp = pp.Clone();
                    if (Temp != null)
                        m_PostProcesses.Add(Temp);
                }
                return b;
            }
            /// <summary>
            /// Gets the number of post processes in this manager.
            /// </summary>
            public int Count { get { return m_PostProcesses.Count; } }
            /// <summary>
            /// Gets the index of the post process with the specified type,
            /// </summary>
            /// <param name="uuid">globally unique identifier for the type of the feature</param>
            /// <returns>The index of the first matching feature found, or -1 if no match was found.</returns>
            public int IndexOf(Guid uuid)
            {
                return IndexOf(uuid, 0);
            }
            /// <summary>
            /// Gets the index of the post process with the specified type,
            /// </summary>
            /// <param name="uuid">globally unique identifier for the type of the feature.</param>
            /// <param name="iStartAt">Element to start search.</param>
            /// <returns>The index of the first matching feature found, or -1 if no match was found.</returns>
            public int IndexOf(Guid uuid, int iStartAt)
            {
                for (int i = iStartAt, iEnd = m_PostProcesses.Count; i < iEnd; i++)
                {
                    if (m_PostProcesses[i].ID == uuid)
                        return i;
                }
                // Failed.
                return -1;
            }
            /// <summary>
            /// Gets the index of the post process.
            /// </summary>
            /// <param name="pp">The post process.</param>
            /// <returns>The index of the first matching feature found, or -1 if no match was found.</returns>
            public int IndexOf(PostProcess.PostProcessPlugIn pp)
            {
                return pp == null ? -1 : IndexOf(pp.ID);
            }
            /// <summary>
            /// Gets the index of the post process.
            /// </summary>
            /// <param name="type">type another Post Process.</param>
            /// <returns>The index of the first matching feature found, or -1 if no match was found.</returns>
            public int IndexOf(Type type)
            {
                return IndexOf(type, 0);
            }
            /// <summary>
            /// Gets the index of the post process.
            /// </summary>
            /// <param name="type">type another Post Process.</param>
            /// <param name="iStartAt">Index to start search.</param>
            /// <returns>The index of the first matching feature found, or -1 if no match was found.</returns>
            public int IndexOf(Type type, int iStartAt)
            {
                if (null != type)
                {
                    for (int i = iStartAt, iEnd = m_PostProcesses.Count; i < iEnd; i++)
                    {
                        if (m_PostProcesses[i].GetType().Equals(type))
                            return i;
                    }
                }
                // Failed.
                return -1;
            }
            /// <summary>
            /// Gets an enumerator that iterates the post processes
            /// </summary>
            /// <returns>An IEnumerator object that can be used to iterate the collection.</returns>
            public IEnumerator GetEnumerator()
            {
                return m_PostProcesses.GetEnumerator();
            }
            /// <summary>
            /// Gets the post process at the specified location.
            /// </summary>
            public PostProcess.PostProcessPlugIn this[int index]
            {
                get
                {
                    return (index >= 0 && index < m_PostProcesses.Count) ? m_PostProcesses[index] : null;
                }
            }
            /// <summary>
            /// Gets the post process with the specified ID.
            /// </summary>
            public PostProcess.PostProcessPlugIn this[Guid id]
            {
                get { return this[IndexOf(id)]; }
            }
            /// <summary>
            /// Gets the post process with the specified type.
            /// </summary>
            public PostProcess.PostProcessPlugIn this[Type type]
            {
                get { return this[IndexOf(type)]; }
            }
        }

        /// <summary>
        /// A table of named lists of post processes.
        /// </summary>
        public class PostProcessNamedListTable : IEnumerable, IDisposable
        {
            /// <summary>
            /// The current post process list.
            /// </summary>
            protected PostProcessList m_Current;
            /// <summary>
            /// Named lists, kept with unique IDs and unique names by AddList; the current list is
            /// held apart and is never part of this collection.
            /// </summary>
            protected List<PostProcessList> m_NamedList = new List<PostProcessList>();

            /// <summary>
            /// Layout is PostProcessNamedListTable containing Current, which holds one list, and
            /// Table, which holds every named list; any failure is swallowed and returns null.
            /// </summary>
            public byte[] ToByteArray()
            {
                byte[] bytes = null;
                try
                {
                    using (System.IO.MemoryStream memory_stream = new System.IO.MemoryStream())
                    {
                        XmlWriter xml_writer = XmlWriter.Create(memory_stream, SettingsXmlStreamWriter.WriterSettings);
                        xml_writer.WriteStartElement("PostProcessNamedListTable");
                        xml_writer.WriteStartElement("Current");
                        Current.WriteToXmlWriter(xml_writer);
                        xml_writer.WriteEndElement();
                        xml_writer.WriteStartElement("Table");
                        for (int i = 0, iEnd = m_NamedList.Count; i < iEnd; i++)
                            m_NamedList[i].WriteToXmlWriter(xml_writer);
                        xml_writer.WriteEndElement();
                        xml_writer.WriteEndElement();
                        xml_writer.Close();
                        // The stream is closed before ToArray, which MemoryStream still allows
                        // once closed, so the writer has already flushed all of its output.
                        memory_stream.Close();
                        bytes = memory_stream.ToArray();
                    }
                }
                catch { }
                return bytes;
            }
            /// <summary>
            /// Replaces the current list's settings and appends named lists; parse errors are
            /// swallowed, leaving whatever was read up to that point.
            /// </summary>
            public void FromBtyeArray(byte[] bytes)
            {
                SettingsXmlStreamReader reader = null;
                try
                {
                    if (bytes != null && bytes.Length > 0)
                    {
                        reader = new SettingsXmlStreamReader(bytes);
                        if (reader != null)
                        {
                            XmlNode node_PostProcessNamedListTable = reader.FindElement(reader.Document, "PostProcessNamedListTable");
                            if (node_PostProcessNamedListTable != null)
                            {
                                XmlNode Current_node = reader.FindElement(node_PostProcessNamedListTable, "Current");
                                if (Current_node != null)
                                {
                                    XmlNode Current_node_PostProcessList = XmlHelpers.SelectSingleNode(Current_node, "PostProcessList");
                                    if (Current_node_PostProcessList != null)
                                        Current.ReadXmlNode(reader, Current_node_PostProcessList);
                                    // The current list always carries the default name and an
                                    // empty ID, whatever the file stored for it.
                                    Current.Name = Localization.LocalizeString("Default", 1002);
                                    Current.ID = Guid.Empty;
                                }
                                XmlNode PostProcessNamedListTable_node = reader.FindElement(node_PostProcessNamedListTable, "Table");
                                if (PostProcessNamedListTable_node != null)
                                {
                                    for (XmlNode child_node = PostProcessNamedListTable_node.FirstChild; child_node != null; child_node = child_node.NextSibling)
                                    {
                                        // Stops adding once Count exceeds 25, so a table holds at
                                        // most 26 named lists after loading.
                                        if (Count > 25)
                                            break;
                                        if (string.Compare("PostProcessList", child_node.Name, true) == 0)
                                        {
                                            PostProcessList list = new PostProcessList();
                                            if (list != null)
                                            {
                                                list.ReadXmlNode(reader, child_node);
                                                // AddList stores a clone with a unique ID and name,
                                                // so the temporary list is disposed right away.
                                                AddList(list);
                                                list.Dispose();
                                                list = null;
                                            }
                                        }
                                    }
                                }
                            }
                            reader.Dispose();
                            reader = null;
                        }
                    }
                }
                catch { }
                if (reader != null)
                    reader.Dispose();
                reader = null;
            }
            public string ToXmlString()
            {
                byte[] bytes = ToByteArray();
                if (bytes != null)
                {
                    System.Text.UTF8Encoding utf8Enc = new System.Text.UTF8Encoding();
                    if (utf8Enc != null)
                        return utf8Enc.GetString(bytes);
                }
                return string.Empty;
            }
            /// <summary>
            /// In selected mode a single zero byte is written instead of the table, so a read still
            /// finds a buffer; when serializing fails, nothing is written and the call still
            /// reports success.
            /// </summary>
            public bool WriteDocumentNXt(CFlamingoNXtArDoc doc, OnBinaryArchive archive, IRhinoFileWriteOptions options)
            {
                byte[] bytes = new byte[1];
                if (!options.Mode(IRhinoFileWriteOptions.ModeFlag.SelectedMode))
                    bytes = ToByteArray();
                return (null == bytes) ? true : archive.WriteCompressedBuffer(bytes);
            }
            /// <summary>
            /// Opening replaces the current list and appends named lists; an import merges only the
            /// named lists and leaves the current one alone; a reference import reads the buffer
            /// but discards it. Always returns true.
            /// </summary>
            public bool ReadDocumentNXt(CFlamingoNXtArDoc doc, OnBinaryArchive archive, IRhinoFileReadOptions options, bool bOpening)
            {
                byte[] bytes = null;
                bool rc = false;
                if (archive.ReadCompressedBuffer(out bytes, out rc))
                {
                    if (bOpening)
                    {
                        // Opening a .3dm file - or - the current session document
                        FromBtyeArray(bytes);
                    }
                    else if (!options.Mode(IRhinoFileReadOptions.ModeFlag.ImportReferenceMode))
                    {
                        // Importing a .3dm file
                        PostProcessNamedListTable doc_table = new PostProcessNamedListTable();
                        if (doc_table != null)
                        {
                            doc_table.FromBtyeArray(bytes);
                            for (int i = 0, iEnd = doc_table.Count; i < iEnd; i++)
                                AddList(doc_table[i]);
                            doc_table.Dispose();
                            doc_table = null;
                        }
                    }
                }
                return true;
            }

            public void RefreshTypeList()
            {
                for (int i = 0, iEnd = m_NamedList.Count; i < iEnd; i++)
                    m_NamedList[i].RefreshTypeList();
            }
            public virtual void Dispose()
            {
                if (m_NamedList != null)
                {
                    for (int i = 0; i < m_NamedList.Count; i++)
                        m_NamedList[i].Dispose();
                    m_NamedList.Clear();
                }
                m_NamedList = null;
                if (m_Current != null)
                    m_Current.Dispose();
                m_Current = null;
            }
            /// <summary>
            /// An unknown ID maps to index -1, so deleting it returns false.
            /// </summary>
            public bool Delete(Guid item_id)
            {
                return Delete(IndexOf(item_id));
            }
            public bool Delete(int index)
            {
                if (index < 0 || index >= Count)
                    return false;
                PostProcessList item = m_NamedList[index];
                m_NamedList.RemoveAt(index);
                item.Dispose();
                item = null;
                // Marks the active Rhino document as modified so the removal gets saved.
                MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
                if (doc != null)
                    doc.SetModifiedFlag(true);
                return true;
            }
            /// <summary>
            /// Stores a clone of the list; a clone with an empty or duplicate ID receives a new ID,
            /// and its name is made unique with GenerateName.
            /// </summary>
            public bool AddList(PostProcessList list)
            {
                if (list == null)
                    return false;

                PostProcessList item = list.Clone();
                if (item == null)
                    return false;

                // Make sure a unique GUID is assigned
                if (Guid.Empty == item.ID || IndexOf(item.ID) >= 0)
                    item.ID = Guid.NewGuid();
                // Make sure the name is unique
                item.Name = GenerateName(item.Name);
                m_NamedList.Add(item);
                return true;
            }
            /// <summary>
            /// Appends a two-digit counter until the name is free, for example "Post process list",
            /// then "Post process list (01)", then "(02)". A null or empty seed falls back to the
            /// localized default. The name comparison is case-sensitive.
            /// </summary>
            public string GenerateName(string sSeed)
            {
                if (string.IsNullOrEmpty(sSeed))
                    sSeed = Localization.LocalizeString("Post process list", 990);
                string sResult = sSeed;
                int i = 1;
                while (IndexOf(sResult) >= 0)
                {
                    sResult = string.Format("{0} ({1:d2})", sSeed, i);
                    i++;
                }
                return sResult;
            }
            public int Count { get { return m_NamedList.Count; } }
            /// <summary>
            /// Created lazily on first access. Setting it copies the given list's effects into the
            /// current list and then forces the default name and an empty ID, so the caller's list
            /// is never stored.
            /// </summary>
            public PostProcessList Current
            {
                get
                {
                    if (m_Current == null)
                        m_Current = new PostProcessList();
                    return m_Current;
                }
                set
                {
                    if (Current != null)
                    {
                        Current.CopyFrom(value);
                        Current.Name = Localization.LocalizeString("Default", 1004);
                        Current.ID = Guid.Empty;
                    }
                }
            }
            public int IndexOf(Guid uuid)
            {
                return IndexOf(uuid, 0);
            }
            public int IndexOf(Guid uuid, int iStartAt)
            {
                for (int i = iStartAt, iEnd = m_NamedList.Count; i < iEnd; i++)
                {
                    if (m_NamedList[i].ID == uuid)
                        return i;
                }
                // Failed.
                return -1;
            }
            public int IndexOf(string s)
            {
                return IndexOf(s, 0);
            }
            /// <summary>
            /// Case-sensitive exact match; a null or empty name always returns -1.
            /// </summary>
            public int IndexOf(string s, int iStartAt)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    for (int i = iStartAt, iEnd = m_NamedList.Count; i < iEnd; i++)
                    {
                        if (string.Compare(m_NamedList[i].Name, s) == 0)
                            return i;
                    }
                }
                // Failed
                return -1;
            }
            public int IndexOf(PostProcessList list)
            {
                if (list != null)
                    return IndexOf(list.ID);
                return -1;
            }
            public IEnumerator GetEnumerator()
            {
                return m_NamedList.GetEnumerator();
            }
            public PostProcessList this[int index]
            {
                get
                {
                    return (index >= 0 && index < m_NamedList.Count) ? m_NamedList[index] : null;
                }
            }
            public PostProcessList this[Guid id]
            {
                get { return this[IndexOf(id)]; }
            }
            public PostProcessList this[string s]
            {
                get { return this[IndexOf(s)]; }
            }
        }

        /// <summary>
        /// A list of PostProcesses
        /// </summary>
        public class PostProcessList : IEnumerable, IDisposable
        {
            /// <summary>
            /// The Post Processes in this list.
            /// </summary>
            protected List<PostProcessPlugIn> m_ProcessList = new List<PostProcessPlugIn>();
            /// <summary>
            /// The name of this list.
            /// </summary>
            protected string m_sName;
            /// <summary>
            /// The globally unique id of this list.
            /// </summary>
            protected Guid m_Guid = Guid.NewGuid();
            /// <summary>
            /// Constructor
            /// </summary>
            public PostProcessList()
            {
                Construct();
            }
            /// <summary>
            /// An empty ID leaves the list with the new ID assigned at construction.
            /// </summary>
            public PostProcessList(Guid id)
            {
                Construct();
                m_Guid = id;
            }

            /// <summary>
            /// Wraps the compressed XML in an anonymous chunk at version 1.0; the chunk is always
            /// closed, even after a failure, so the archive stays balanced.
            /// </summary>
            public bool WriteDocumentNXt(CFlamingoNXtArDoc doc, OnBinaryArchive archive, IRhinoFileWriteOptions options)
            {
                const int c_major_version = 1;
                const int c_minor_version = 0;
                bool rc = archive.BeginWrite3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, c_major_version, c_minor_version);
                if (rc)
                {
                    try
                    {
                        byte[] bytes = ToByteArray();
                        if (bytes == null)
                            rc = false;
                        else
                            rc = archive.WriteCompressedBuffer(bytes);
                        bytes = null;
                    }
                    catch (Exception ex)
                    {
                        Util.PrintExceptionMessage(ex);
                    }
                    if (!archive.EndWrite3dmChunk())
                        rc = false;
                }
                return rc;
            }

            /// <summary>
            /// Only major version 1 is read; any other major version opens and closes the chunk
            /// without changing the list.
            /// </summary>
            public bool ReadDocumentNXt(CFlamingoNXtArDoc doc, OnBinaryArchive archive, IRhinoFileReadOptions options, bool bOpening)
            {
                try
                {
                    int major_version = 0, minor_version = 0;
                    bool rc = archive.BeginRead3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, ref major_version, ref minor_version);
                    if (rc)
                    {
                        try
                        {
                            switch (major_version)
                            {
                                case 1:
                                {
                                    byte[] bytes = null;
                                    bool bOut = false;
                                    rc = archive.ReadCompressedBuffer(out bytes, out bOut);
                                    if (rc)
                                        FromBtyeArray(bytes);
                                    break;
                                }
                            }
                        }
                        catch
                        {
                            RhUtil.RhinoApp().Print(Localization.LocalizeString("Error reading Flamingo nXt material\n", 1105));
                        }
                        if (!archive.EndRead3dmChunk())
                            rc = false;
                    }
                    return rc;
                }
                catch (Exception ex)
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
                SettingsXmlStreamReader reader = null;
                try
                {
                    if (bytes != null && bytes.Length > 0)
                    {
                        reader = new SettingsXmlStreamReader(bytes);
                        if (reader != null)
                        {
                            // Finds the PostProcessList element at the document root; when it is
                            // missing, ReadXmlNode does nothing.
                            ReadXmlNode(reader, XmlHelpers.SelectSingleNode(reader.Document, "PostProcessList"));
                            reader.Dispose();
                            reader = null;
                        }
                    }
                }
                catch { }
                if (reader != null)
                    reader.Dispose();
                reader = null;
            }

            /// <summary>
            /// Loads settings only into effects this list already holds, matched by ID; entries
            /// with unknown IDs are skipped and effects absent from the XML keep their values. An
            /// empty or missing list ID is replaced with a new one.
            /// </summary>
            internal void ReadXmlNode(SettingsXmlStreamReader reader, XmlNode nodePostProcessList)
            {
                if (reader != null && nodePostProcessList != null)
                {
                    m_Guid = XmlHelpers.GetNamedAttributeGuid(nodePostProcessList, "ID");
                    if (Guid.Empty == m_Guid)
                        m_Guid = Guid.NewGuid();
                    m_sName = XmlHelpers.GetNamedAttributeString(nodePostProcessList, "Name");
                    for (XmlNode child_node = nodePostProcessList.FirstChild; child_node != null; child_node = child_node.NextSibling)
                    {
                        if (string.Compare("PostProcessPlugIn", child_node.Name, true) == 0)
                        {
                            Guid id = XmlHelpers.GetNamedAttributeGuid(child_node, "ID");
                            PostProcessPlugIn item = this[id];
                            if (item != null)
                            {
                                XmlNode settings = XmlHelpers.SelectSingleNode(child_node, SettingsXmlStreamWriter.SettingsElementName);
                                if (settings != null)
                                    item.ReadXmlNode(reader, settings);
                            }
                        }
                    }
                }
            }
            public static PostProcessList NewPostProcessListFromBtyeArray(byte[] bytes)
            {
                PostProcessList list = new PostProcessList();
                if (list != null)
                    list.FromBtyeArray(bytes);
                return list;
            }

            /// <summary>
            /// Each effect's settings are written to their own stream and then copied in as a child
            /// of a PostProcessPlugIn element carrying the effect's ID, which is the layout
            /// ReadXmlNode expects.
            /// </summary>
            internal void WriteToXmlWriter(XmlWriter writer)
            {
                if (writer != null)
                {
                    writer.WriteStartElement("PostProcessList");
                    writer.WriteAttributeString("ID", ID.ToString());
                    writer.WriteAttributeString("Name", Name);
                    for (int i = 0; i < m_ProcessList.Count; i++)
                    {
                        SettingsXmlStreamWriter item_writer = m_ProcessList[i].ToSettingsXmlStreamWriter();
                        if (item_writer != null)
                        {
                            writer.WriteStartElement("PostProcessPlugIn");
                            writer.WriteAttributeString("ID", m_ProcessList[i].ID.ToString());
                            System.IO.MemoryStream ms = new System.IO.MemoryStream(item_writer.ToArray());
                            if (ms != null)
                            {
                                XmlReader reader = XmlReader.Create(ms);
                                if (reader != null)
                                {
                                    writer.WriteNode(reader, false);
                                    reader.Close();
                                    reader = null;
                                }
                                ms.Close();
                                ms.Dispose();
                                ms = null;
                            }
                            writer.WriteEndElement();
                            item_writer.Dispose();
                        }
                    }
                    writer.WriteEndElement();
                }
            }
            public byte[] ToByteArray()
            {
                byte[] bytes = null;
                try
                {
                    using (System.IO.MemoryStream memory_stream = new System.IO.MemoryStream())
                    {
                        XmlWriter xml_writer = XmlWriter.Create(memory_stream, SettingsXmlStreamWriter.WriterSettings);
                        WriteToXmlWriter(xml_writer);
                        xml_writer.Close();
                        memory_stream.Close();
                        bytes = memory_stream.ToArray();
                    }
                }
                catch { }
                return bytes;
            }
            public string ToXmlString()
            {
                byte[] bytes = ToByteArray();
                if (bytes != null)
                {
                    System.Text.UTF8Encoding utf8Enc = new System.Text.UTF8Encoding();
                    if (utf8Enc != null)
                        return utf8Enc.GetString(bytes);
                }
                return string.Empty;
            }
            public virtual void Dispose()
            {
                for (int i = 0; i < m_ProcessList.Count; i++)
                    m_ProcessList[i].Dispose();
                m_ProcessList.Clear();
            }

            /// <summary>
            /// A new list starts with a clone of every prototype in the manager, in manager order,
            /// each pointing back to this list.
            /// </summary>
            private void Construct()
            {
                for (int i = 0, iEnd = PostProcess.Manager.Count; i < iEnd; i++)
                {
                    PostProcess.PostProcessPlugIn Temp = PostProcess.Manager[i].Clone();
                    if (Temp != null)
                    {
                        Temp.m_PostProcessList = this;
                        m_ProcessList.Add(Temp);
                        Temp = null;
                    }
                }
            }
            /// <summary>
            /// Update the Type list based on the postprocess manager list
            /// </summary>
            public void RefreshTypeList()
            {
                for (int i = 0, iEnd = PostProcess.Manager.Count; i < iEnd; i++)
                {
                    if (IndexOf(PostProcess.Manager[i].GetType()) < 0)
                        m_ProcessList.Add(PostProcess.Manager[i].Clone());
                }
            }
            /// <summary>
            /// Gets or sets the name of this list
            /// </summary>
            public string Name
            {
                get { return m_sName; }
                // A null or empty name is ignored, so the old name is kept.
                set
                {
                    if (!string.IsNullOrEmpty(value))
                        m_sName = value;
                }
            }
            public Guid ID
            {
                get { return m_Guid; }
                // Empty is ignored; use CopyFrom or the table's Current setter to get an empty ID.
                internal set
                {
                    if (Guid.Empty != value)
                        m_Guid = value;
                }
            }
            /// <summary>
            /// Copy constructor
            /// </summary>
            /// <param name="src">source to copy</param>
            public PostProcessList(PostProcessList src)
            {
                CopyFrom(src);
            }
            /// <summary>
            /// Copies the contents of the source list to this list..
            /// </summary>
            /// <param name="src">The source list.</param>
            public void CopyFrom(PostProcessList src)
            {
                if (src != null && this != src)
                {
                    Name = src.Name;
                    m_Guid = src.m_Guid;
                    m_ProcessList.Clear();
                    for (int i = 0, iEnd = src.m_ProcessList.Count; i < iEnd; i++)
                    {
                        PostProcessPlugIn plugin = src.m_ProcessList[i].Clone();
                        if (plugin == null)
                            throw new OutOfMemoryException();
                        plugin.m_PostProcessList = this;
                        m_ProcessList.Add(plugin);
                    }
                }
            }
            /// <summary>
            /// Makes a deep copy of this list.
            /// </summary>
            /// <returns>The cloned list</returns>
            public PostProcessList Clone()
            {
                // The new list first fills itself from the manager, and CopyFrom then replaces
                // those effects; the clone also takes this list's ID.
                PostProcessList list = new PostProcessList();
                list.CopyFrom(this);
                return list;
            }
            /// <summary>
            /// Gets an enumerator that iterates the post processes in this list.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                return m_ProcessList.GetEnumerator();
            }
            /// <summary>
            /// Gets the number of post processes in this list.
            /// </summary>
            public int Count
            {
                get { return m_ProcessList.Count; }
            }
            /// <summary>
            /// Gets the post process at the specified location.
            /// </summary>
            public PostProcessPlugIn this[int index]
            {
                get
                {
                    return (index >= 0 && index < m_ProcessList.Count) ? m_ProcessList[index] : null;
                }
            }
            /// <summary>
            /// Get the post process at the specified unique id.
            /// </summary>
            public PostProcessPlugIn this[Guid guid]
            {
                get { return this[IndexOf(guid)]; }
            }
            /// <summary>
            /// Get the post process of the specified type.
            /// </summary>
            public PostProcessPlugIn this[Type type]
            {
                get { return this[IndexOf(type)]; }
            }
            /// <summary>
            /// Gets the index of the post process.
            /// </summary>
            /// <param name="p">another Post Process.</param>
            /// <returns>The index of the last matching Post Process found, or -1 if no match was found.</returns>
            public int IndexOf(PostProcessPlugIn p)
            {
                return m_ProcessList.LastIndexOf(p);
            }
            /// <summary>
            /// Gets the index of the post process with the specified GUID.
            /// </summary>
            /// <param name="uuid">globally unique identifier for the type of the feature</param>
            /// <returns>The index of the first matching Post Process found, or -1 if no match was found.</returns>
            public int IndexOf(Guid uuid)
            {
                return IndexOf(uuid, 0);
            }
            /// <summary>
            /// Gets the index of the first post process with the specified GUID starting at iStartAt.
            /// </summary>
            /// <param name="uuid">globally unique identifier for the type of the feature</param>
            /// <param name="iStartAt">Index to start search.</param>
            /// <returns>The index of the first matching feature found, or -1 if no match was found.</returns>
            public int IndexOf(Guid uuid, int iStartAt)
            {
                for (int i = iStartAt, iEnd = Count; i < iEnd; i++)
                {
                    if (uuid == m_ProcessList[i].ID)
                        return i;
                }
                // Failed.
                return -1;
            }
            /// <summary>
            /// Gets the index of the first post process with the specified type.
            /// </summary>
            /// <param name="type">another Post Process.</param>
            /// <returns>The index of the first matching Post Process found, or -1 if no match was found.</returns>
            public int IndexOf(Type type)
            {
                return IndexOf(type, 0);
            }
            /// <summary>
            /// Gets the index of the first post process with the specified type.
            /// </summary>
            /// <param name="type">another Post Process.</param>
            /// <param name="iStartAt">Index to start searching.</param>
            /// <returns>The index of the first matching Post Process found, or -1 if no match was found.</returns>
            public int IndexOf(Type type, int iStartAt)
            {
                if (null != type)
                {
                    for (int i = iStartAt, iEnd = Count; i < iEnd; i++)
                    {
                        if (m_ProcessList[i].GetType().Equals(type))
                            return i;
                    }
                }
                // Failed.
                return -1;
            }
            /// <summary>
            /// Lets this Post Process move up in the stack of applied Post Processes
            /// </summary>
            /// <param name="i">Index of the Post Process with index 0 being the first </param>
            /// <returns>true if the Post Process moved up, false if it wasn't able to move up.</returns>
            public bool MoveUp(int i)
            {
                if (i > 0 && i < m_ProcessList.Count)
                {
                    PostProcessPlugIn plugin = m_ProcessList[i];
                    m_ProcessList.RemoveAt(i);
                    m_ProcessList.Insert(i - 1, plugin);
                    return true;
                }
                return false;
            }
            /// <summary>
            /// Lets this post process move down in the stack of applied Post Processes
            /// </summary>
            /// <param name="i">Index of the Post Process with index 0 being the first.</param>
            /// <returns>true if the Post Process moved down, false if it wasn't able to move down.</returns>
            public bool MoveDown(int i)
            {
                if (i >= 0 && i < m_ProcessList.Count - 1) // it's not the last in the array
                {
                    PostProcessPlugIn plugin = m_ProcessList[i];
                    m_ProcessList.RemoveAt(i);
                    m_ProcessList.Insert(i + 1, plugin);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Runs only the enabled effects in list order, and returns false at the first one that
            /// fails.
            /// </summary>
            public bool ProcessImage()
            {
                foreach (PostProcessPlugIn plugIn in m_ProcessList)
                    if (plugIn.On && !RunSingleProcess(plugIn.ID))
                        return false;
                return true;
            }
            private bool RunSingleProcess(Guid uuidPlugIn)
            {
                return false;
            }

            private void worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
            {
            }
        }

        /// <summary>
        /// Base class for an effect: it holds an ID, an enabled flag, and the settings for saving
        /// and loading, and points back to the list that owns it.
        /// </summary>
        public abstract class PostProcessPlugIn : IDisposable
        {
            internal PostProcessList m_PostProcessList;
            /// <summary>
            /// true if this feature is enabled. false if the feature should be ignored.
            /// </summary>
            protected bool m_bEnabled;
            /// <summary>
            /// The globally unique id of this post process.
            /// </summary>
            public abstract Guid ID { get; }
            /// <summary>
            /// A string describing this post process.
            /// </summary>
            public abstract string PlugInName { get; }
            /// <summary>
            /// True if the plug in will display a user ui during the ui process
            /// </summary>
            public abstract bool DisplaysPropertiesDialog { get; }
            /// <summary>
            /// Factory to create a new instance of a post process
            /// </summary>
            public abstract PostProcessPlugIn NewPlugIn();
            /// <summary>
            /// Copy the elements of another post process to this one.
            /// </summary>
            protected abstract void OnCopyFrom(PostProcessPlugIn src);
            /// <summary>
            /// Serialize the elements of this post process to a writer
            /// </summary>
            protected abstract void OnToSettingsXmlStreamWriter(SettingsXmlStreamWriter writer);
            internal abstract void OnReadXmlNode(SettingsXmlStreamReader reader, XmlNode nodeStreamWriter);
            public abstract bool AreDifferent(PostProcessPlugIn other);
            public abstract bool AreTheSame(PostProcessPlugIn other);
            public virtual void Dispose()
            {
                // no resources to release
            }
            public override string ToString()
            {
                return PlugInName;
            }
            /// <summary>
            /// Restores defaults by copying from a freshly created instance, which also copies that
            /// instance's enabled flag and its null list reference.
            /// </summary>
            public void SetToDefaults()
            {
                PostProcess.PostProcessPlugIn src = NewPlugIn();
                if (src != null)
                    CopyFrom(src);
                src = null;
            }
            public void CopyFrom(PostProcessPlugIn src)
            {
                if (src != null)
                {
                    if (this != src) // So operator= doesn't accidentally corrupt data
                    {
                        // The owning list is copied as well, so callers that keep a clone in
                        // another list have to point it back themselves.
                        m_PostProcessList = src.m_PostProcessList;
                        CopyPropertiesFrom(src);
                    }
                }
            }
            /// <summary>
            /// The source must not be null; there is no check here.
            /// </summary>
            public void CopyPropertiesFrom(PostProcessPlugIn src)
            {
                m_bEnabled = src.m_bEnabled;
                OnCopyFrom(src);
            }

            /// <summary>
            /// The Enabled flag lives in a PostProcessListHeader chunk; without that chunk the flag
            /// stays as it is, and the subclass still reads its own settings.
            /// </summary>
            internal void ReadXmlNode(SettingsXmlStreamReader reader, XmlNode nodeStreamWriter)
            {
                int iMajor, iMinor;
                XmlNode header = reader.FindChunk(nodeStreamWriter, "PostProcessListHeader", out iMajor, out iMinor);
                if (header != null)
                    reader.GetChunkItemValue(header, "Enabled", ref m_bEnabled);
                OnReadXmlNode(reader, nodeStreamWriter);
            }
            internal void AppendSettingsXmlStreamWriter(SettingsXmlStreamWriter writer)
            {
                if (writer != null)
                {
                    // The header chunk goes first, at version 1.0, and is followed by the subclass
                    // settings, matching the order ReadXmlNode reads them.
                    writer.BeginWriteChunk("PostProcessListHeader", 1, 0);
                    writer.WriteValue("Enabled", Enabled);
                    writer.EndWriteChunk();
                    OnToSettingsXmlStreamWriter(writer);
                }
            }
            public SettingsXmlStreamWriter ToSettingsXmlStreamWriter()
            {
                SettingsXmlStreamWriter writer = new SettingsXmlStreamWriter();
                AppendSettingsXmlStreamWriter(writer);
                return writer;
            }
            /// <summary>
            /// A clone is a fresh instance from NewPlugIn with this instance's settings, enabled
            /// flag and owning list copied onto it; it is null when NewPlugIn returns null.
            /// </summary>
            public virtual PostProcessPlugIn Clone()
            {
                PostProcess.PostProcessPlugIn plugin = NewPlugIn();
                if (plugin != null)
                    plugin.CopyFrom(this);
                return plugin;
            }
            public virtual System.Windows.Forms.DialogResult Properties(System.Windows.Forms.IWin32Window owner, PreviewEvent e)
            {
                return System.Windows.Forms.DialogResult.Cancel;
            }
            public bool Enabled
            {
                get { return m_bEnabled; }
                set { m_bEnabled = value; }
            }
            public bool On
            {
                get { return Enabled; }
            }
            protected PostProcessPlugIn()
            {
            }
            public delegate void PreviewEvent(object sender, PostProcessPlugIn plugin);
        }
        /// <summary>
        /// Typed base class: it creates T with its parameterless constructor and casts other
        /// effects to T, so an effect of a different type arrives at the typed overloads as null.
        /// </summary>
        public abstract class PostProcessPlugInT<T> : PostProcessPlugIn
            where T : PostProcessPlugIn, new()
        {
            /// <summary>
            /// Copy the elements of another post process to this one.
            /// </summary>
            protected abstract void OnCopyFrom(T src);
            public abstract bool AreTheSame(T other);
            public override PostProcessPlugIn NewPlugIn()
            {
                return Activator.CreateInstance<T>();
            }
            protected override void OnCopyFrom(PostProcessPlugIn src)
            {
                OnCopyFrom(src as T);
            }
            public override bool AreDifferent(PostProcessPlugIn other)
            {
                return !AreTheSame(other as T);
            }
            public override bool AreTheSame(PostProcessPlugIn other)
            {
                return AreTheSame(other as T);
            }
            protected PostProcessPlugInT()
            {
            }
        }
    }
}
