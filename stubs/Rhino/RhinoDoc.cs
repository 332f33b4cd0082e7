// Stand-in for the host CAD program's API (Rhino.RhinoDoc): the document with its tables, render
// content, sun, ground plane and settings; its events; and new/open/save of a document file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.Render;

namespace Rhino
{
  public class RhinoDoc
  {
    static readonly List<RhinoDoc> g_docs = new List<RhinoDoc>();
    static uint g_next_serial_number = 1;
    bool m_modified;

    RhinoDoc(string name)
    {
      RuntimeSerialNumber = g_next_serial_number++;
      Name = name;
      Objects = new ObjectTable(this);
      Lights = new LightTable(this);
      Layers = new LayerTable(this);
      Materials = new MaterialTable(this);
      Views = new ViewTable(this);
      NamedViews = new NamedViewTable();
      Bitmaps = new BitmapTable();
      InstanceDefinitions = new InstanceDefinitionTable(this);
      GroundPlane = new GroundPlane(this);
      RenderSettings = new RenderSettings();
      RenderMaterials = new RenderContentTable<RenderMaterial>(this);
      RenderEnvironments = new RenderContentTable<RenderEnvironment>(this);
      RenderTextures = new RenderContentTable<RenderTexture>(this);
      CurrentEnvironment = new CurrentEnvironmentSettings(this);
    }

    // Events: raised by the tables and by new/open/save/close.
    public static event EventHandler<DocumentEventArgs> NewDocument;
    public static event EventHandler<DocumentOpenEventArgs> BeginOpenDocument;
    public static event EventHandler<DocumentOpenEventArgs> EndOpenDocument;
    public static event EventHandler<DocumentEventArgs> CloseDocument;
    public static event EventHandler<DocumentSaveEventArgs> BeginSaveDocument;
    public static event EventHandler<DocumentSaveEventArgs> EndSaveDocument;
    public static event EventHandler<DocumentEventArgs> DocumentPropertiesChanged;
    public static event EventHandler<RhinoObjectEventArgs> AddRhinoObject;
    public static event EventHandler<RhinoObjectEventArgs> DeleteRhinoObject;
    public static event EventHandler<RhinoObjectEventArgs> UndeleteRhinoObject;
    public static event EventHandler<RhinoReplaceObjectEventArgs> ReplaceRhinoObject;
    public static event EventHandler<RhinoModifyObjectAttributesEventArgs> ModifyObjectAttributes;
    public static event EventHandler<LayerTableEventArgs> LayerTableEvent;
    public static event EventHandler<MaterialTableEventArgs> MaterialTableEvent;
    public static event EventHandler<LightTableEventArgs> LightTableEvent;
    public static event EventHandler<TextureMappingEventArgs> TextureMappingEvent;
    public static event EventHandler<RenderContentTableEventArgs> RenderMaterialsTableEvent;

    public static RhinoDoc ActiveDoc { get; private set; }

    public static RhinoDoc FromRuntimeSerialNumber(uint serialNumber)
    {
      return g_docs.FirstOrDefault(d => d.RuntimeSerialNumber == serialNumber);
    }

    public uint RuntimeSerialNumber { get; }

    public string Name { get; private set; }

    public string Path { get; private set; }

    public bool Modified
    {
      get { return m_modified; }
      set { m_modified = value; }
    }

    public UnitSystem ModelUnitSystem { get; set; } = UnitSystem.Millimeters;

    public double ModelAbsoluteTolerance { get; set; } = 0.001;

    public ObjectTable Objects { get; }
    public LightTable Lights { get; }
    public LayerTable Layers { get; }
    public MaterialTable Materials { get; }
    public ViewTable Views { get; }
    public NamedViewTable NamedViews { get; }
    public BitmapTable Bitmaps { get; }
    public InstanceDefinitionTable InstanceDefinitions { get; }
    public GroundPlane GroundPlane { get; }
    public RenderSettings RenderSettings { get; set; }
    public RenderContentTable<RenderMaterial> RenderMaterials { get; }
    public RenderContentTable<RenderEnvironment> RenderEnvironments { get; }
    public RenderContentTable<RenderTexture> RenderTextures { get; }
    public CurrentEnvironmentSettings CurrentEnvironment { get; }

    // A file named in the document: as given, else beside the document file.
    public string FindFile(string fileName)
    {
      if (string.IsNullOrEmpty(fileName))
        return null;
      if (File.Exists(fileName))
        return System.IO.Path.GetFullPath(fileName);
      if (string.IsNullOrEmpty(Path))
        return null;
      string beside = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path), System.IO.Path.GetFileName(fileName));
      return File.Exists(beside) ? beside : null;
    }

    uint m_undo_record;

    public uint BeginUndoRecord(string description)
    {
      return ++m_undo_record;
    }

    /// <summary>
    /// No undo record is kept in this stub: any serial number but zero gives true, and nothing can
    /// be undone. In Rhino, the record gathers the changes made between begin and end.
    /// </summary>
    public bool EndUndoRecord(uint undoRecordSerialNumber)
    {
      return undoRecordSerialNumber != 0;
    }

    // The host keeps one document open: a new or opened document closes the active one first.
    static RhinoDoc Start(string name)
    {
      ActiveDoc?.Close();
      var doc = new RhinoDoc(name);
      g_docs.Add(doc);
      doc.Layers.Add(new Layer { Name = "Default", Color = System.Drawing.Color.Black });
      doc.Views.Add("Perspective", true, new Vector3d(-1, 1, -0.7));
      doc.Views.Add("Top", false, new Vector3d(0, 0, -1));
      doc.Views.Add("Front", false, new Vector3d(0, 1, 0));
      doc.Views.Add("Right", false, new Vector3d(-1, 0, 0));
      ActiveDoc = doc;
      return doc;
    }

    /// <summary>
    /// The template file name is ignored in this stub, so every new document starts with one
    /// "Default" layer and four views. In Rhino, the document is built from the named template.
    /// </summary>
    public static RhinoDoc Create(string modelTemplateFileName)
    {
      RhinoDoc doc = Start("Untitled");
      NewDocument?.Invoke(null, new DocumentEventArgs(doc));
      doc.Modified = false;
      return doc;
    }

    public static RhinoDoc Open(string filePath, out bool wasAlreadyOpen)
    {
      wasAlreadyOpen = ActiveDoc != null && string.Equals(ActiveDoc.Path, System.IO.Path.GetFullPath(filePath), StringComparison.Ordinal);
      if (wasAlreadyOpen)
        return ActiveDoc;
      if (!File.Exists(filePath) || !DocumentFile.IsDocumentFile(filePath))
      {
        RhinoApp.WriteLine("{0} is not a document file of this host.", filePath);
        return null;
      }
      RhinoDoc doc = Start(System.IO.Path.GetFileName(filePath));
      doc.Path = System.IO.Path.GetFullPath(filePath);
      var args = new DocumentOpenEventArgs(doc, doc.Path, false, false);
      BeginOpenDocument?.Invoke(null, args);
      try
      {
        DocumentFile.Read(doc, doc.Path);
      }
      catch (Exception e) when (e is IOException || e is FormatException || e is InvalidCastException)
      {
        RhinoApp.WriteLine("{0} could not be read: {1}", doc.Path, e.Message);
        Create(null);
        return null;
      }
      EndOpenDocument?.Invoke(null, args);
      doc.Modified = false;
      return doc;
    }

    public bool Write3dmFile(string path, FileIO.FileWriteOptions options)
    {
      var args = new DocumentSaveEventArgs(this, path, options?.WriteSelectedObjectsOnly ?? false);
      BeginSaveDocument?.Invoke(null, args);
      DocumentFile.Write(this, path, options ?? new FileIO.FileWriteOptions());
      Path = System.IO.Path.GetFullPath(path);
      Name = System.IO.Path.GetFileName(path);
      Modified = false;
      EndSaveDocument?.Invoke(null, args);
      // This stub never returns false; a failed write can only end in an exception from the
      // writer. In Rhino, this method returns false when the file could not be written.
      return true;
    }

    public bool SaveAs(string path)
    {
      return Write3dmFile(path, new FileIO.FileWriteOptions());
    }

    public void Close()
    {
      if (!g_docs.Contains(this))
        return;
      CloseDocument?.Invoke(null, new DocumentEventArgs(this));
      Views.Close();
      g_docs.Remove(this);
      if (ActiveDoc == this)
        ActiveDoc = null;
    }

    internal IEnumerable<RenderContent> AllRenderContents()
    {
      return RenderMaterials.Cast<RenderContent>().Concat(RenderEnvironments).Concat(RenderTextures);
    }

    internal bool AddRenderContent(RenderContent content)
    {
      switch (content)
      {
        case RenderMaterial material: return RenderMaterials.Add(material);
        case RenderEnvironment environment: return RenderEnvironments.Add(environment);
        case RenderTexture texture: return RenderTextures.Add(texture);
      }
      return false;
    }

    // A render content of the document was added or changed.
    internal void OnRenderContentChanged(RenderContent content)
    {
      Modified = true;
      if (content is RenderMaterial)
        RenderMaterialsTableEvent?.Invoke(this, new RenderContentTableEventArgs(this));
    }

    internal void OnPropertiesChanged()
    {
      Modified = true;
      DocumentPropertiesChanged?.Invoke(null, new DocumentEventArgs(this));
    }

    internal static void OnAddRhinoObject(RhinoObject obj) => AddRhinoObject?.Invoke(obj.Document, new RhinoObjectEventArgs(obj));
    internal static void OnDeleteRhinoObject(RhinoObject obj) => DeleteRhinoObject?.Invoke(obj.Document, new RhinoObjectEventArgs(obj));
    internal static void OnReplaceRhinoObject(RhinoDoc doc, RhinoObject oldObject, RhinoObject newObject) => ReplaceRhinoObject?.Invoke(doc, new RhinoReplaceObjectEventArgs(doc, oldObject, newObject));
    internal static void OnModifyObjectAttributes(RhinoDoc doc, RhinoObject obj, ObjectAttributes oldAttributes, ObjectAttributes newAttributes) => ModifyObjectAttributes?.Invoke(doc, new RhinoModifyObjectAttributesEventArgs(doc, obj, oldAttributes, newAttributes));
    internal static void OnLayerTableEvent(LayerTableEventArgs args) => LayerTableEvent?.Invoke(args.Document, args);
    internal static void OnMaterialTableEvent(MaterialTableEventArgs args) => MaterialTableEvent?.Invoke(args.Document, args);
    internal static void OnLightTableEvent(LightTableEventArgs args) => LightTableEvent?.Invoke(args.Document, args);
    internal static void OnTextureMappingEvent(TextureMappingEventArgs args) => TextureMappingEvent?.Invoke(args.Document, args);
    internal static void OnRenderMaterialAssignmentChanged(RenderMaterialAssignmentChangedEventArgs args) => RenderMaterialsTableEvent?.Invoke(args.Document, args);

    public class TextureMappingEventArgs : EventArgs
    {
      internal TextureMappingEventArgs(RhinoDoc document, TextureMapping mapping)
      {
        Document = document;
        NewMapping = mapping;
      }

      public RhinoDoc Document { get; }
      public TextureMapping NewMapping { get; }
    }

    public class RenderContentTableEventArgs : EventArgs
    {
      internal RenderContentTableEventArgs(RhinoDoc document)
      {
        Document = document;
      }

      public RhinoDoc Document { get; }
    }

    public class RenderMaterialAssignmentChangedEventArgs : RenderContentTableEventArgs
    {
      internal RenderMaterialAssignmentChangedEventArgs(RhinoDoc document, Guid objectId, Guid layerId, Guid newMaterial) : base(document)
      {
        ObjectId = objectId;
        LayerId = layerId;
        NewRenderMaterial = newMaterial;
      }

      public bool IsObject => ObjectId != Guid.Empty;
      public bool IsLayer => LayerId != Guid.Empty;
      public Guid ObjectId { get; }
      public Guid LayerId { get; }
      public Guid NewRenderMaterial { get; }
    }

    // The environments the document uses for each purpose.
    public class CurrentEnvironmentSettings
    {
      readonly RhinoDoc m_doc;
      Guid m_background, m_reflection, m_lighting;

      internal CurrentEnvironmentSettings(RhinoDoc doc)
      {
        m_doc = doc;
      }

      RenderEnvironment Get(Guid id) => RenderContent.FromId(m_doc, id) as RenderEnvironment;

      Guid Set(RenderEnvironment value)
      {
        if (value != null && value.Document == null)
          m_doc.RenderEnvironments.Add(value);
        m_doc.OnPropertiesChanged();
        return value?.Id ?? Guid.Empty;
      }

      public RenderEnvironment ForBackground { get { return Get(m_background); } set { m_background = Set(value); } }
      public RenderEnvironment ForReflectionAndRefraction { get { return Get(m_reflection); } set { m_reflection = Set(value); } }
      /// <summary>
      /// The lighting environment is reached only through Ids in this stub, which has no
      /// ForLighting property. RhinoCommon has a ForLighting property beside ForBackground and
      /// ForReflectionAndRefraction.
      /// </summary>
      internal Guid[] Ids
      {
        get { return new[] { m_background, m_reflection, m_lighting }; }
        set
        {
          m_background = value[0];
          m_reflection = value[1];
          m_lighting = value[2];
        }
      }
    }
  }

  // The top-level render contents of one kind in a document.
  public class RenderContentTable<T> : IEnumerable<T> where T : RenderContent
  {
    readonly RhinoDoc m_doc;
    readonly List<T> m_contents = new List<T>();

    internal RenderContentTable(RhinoDoc doc)
    {
      m_doc = doc;
    }

    public bool Add(T content)
    {
      if (content == null || content.Document != null)
        return false;
      content.DocumentOwner = m_doc;
      m_contents.Add(content);
      RenderContent.RaiseContentAdded(content);
      m_doc.OnRenderContentChanged(content);
      return true;
    }

    public IEnumerator<T> GetEnumerator()
    {
      return m_contents.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_contents.GetEnumerator();
    }
  }
}
