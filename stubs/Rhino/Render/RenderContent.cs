// Stand-in for the host CAD program's API (Rhino.Render.RenderContent): render contents (materials,
// environments, textures) with typed fields, children, user interface sections and change events.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Rhino.Render.Fields;
using Rhino.UI.Controls;

namespace Rhino.Render
{
  [Flags]
  public enum RenderContentStyles
  {
    None = 0,
    TextureSummary = 1,
    QuickPreview = 2,
    PreviewCache = 4,
    ProgressivePreview = 8
  }

  public enum RenderContentKind
  {
    Material = 1
  }

  [Flags]
  public enum ShowContentChooserFlags
  {
    None = 0
  }

  public class RenderContentEventArgs : EventArgs
  {
    public RenderContentEventArgs(RenderContent content, RenderContent.ChangeContexts context)
    {
      Content = content;
      ChangeContext = context;
    }

    public RenderContent Content { get; }
    public RenderContent.ChangeContexts ChangeContext { get; }
  }

  public class RenderContentFieldChangedEventArgs : RenderContentEventArgs
  {
    public RenderContentFieldChangedEventArgs(RenderContent content, RenderContent.ChangeContexts context) : base(content, context)
    {
    }
  }

  // What a document's content and the sun have in common: changes are bracketed and reported once.
  public abstract class DocumentOrFreeFloatingBase
  {
    int m_change_depth;
    bool m_changed;
    RenderContent.ChangeContexts m_change_context = RenderContent.ChangeContexts.Program;

    public virtual bool BeginChange(RenderContent.ChangeContexts changeContext)
    {
      if (m_change_depth++ == 0)
      {
        m_change_context = changeContext;
        m_changed = false;
      }
      return true;
    }

    public virtual bool EndChange()
    {
      if (m_change_depth == 0)
        return false;
      if (--m_change_depth == 0 && m_changed)
      {
        m_changed = false;
        OnChanged(m_change_context);
      }
      return true;
    }

    internal void NotifyChanged()
    {
      if (m_change_depth > 0)
        m_changed = true;
      else
        OnChanged(RenderContent.ChangeContexts.Program);
    }

    internal abstract void OnChanged(RenderContent.ChangeContexts context);
  }

  public abstract class RenderContent : DocumentOrFreeFloatingBase, IDisposable
  {
    public enum ChangeContexts
    {
      UI = 0,
      Program = 2,
      Ignore = 3,
      FieldInit = 6,
      Serialize = 7
    }

    static readonly Dictionary<Guid, Type> g_registered = new Dictionary<Guid, Type>();

    readonly List<RenderContent> m_children = new List<RenderContent>();
    readonly List<ICollapsibleSection> m_sections = new List<ICollapsibleSection>();
    string m_name;

    protected RenderContent()
    {
      Fields = new FieldDictionary(this);
      Id = Guid.NewGuid();
    }

    public static event EventHandler<RenderContentEventArgs> ContentAdded;
    public static event EventHandler<RenderContentEventArgs> ContentChanged;
    public static event EventHandler<RenderContentFieldChangedEventArgs> ContentFieldChanged;

    public FieldDictionary Fields { get; }

    public Guid Id { get; set; }

    public Guid TypeId => GetType().GUID;

    public virtual string TypeName => GetType().Name;

    public virtual string TypeDescription => TypeName;

    public string Name
    {
      get { return string.IsNullOrEmpty(m_name) ? TypeName : m_name; }
      set
      {
        if (m_name == value)
          return;
        m_name = value;
        NotifyChanged();
      }
    }

    public bool IsLocked { get; set; }

    public Guid RenderPlugInId { get; internal set; }

    public RenderContentStyles Style { get; private set; }

    public RhinoDoc Document => TopLevelParent.DocumentOwner;

    internal RhinoDoc DocumentOwner { get; set; }

    public RenderContent Parent { get; private set; }

    public string ChildSlotName { get; set; }

    public RenderContent TopLevelParent => Parent == null ? this : Parent.TopLevelParent;

    public RenderContent FirstChild => m_children.FirstOrDefault();

    public RenderContent NextSibling
    {
      get
      {
        if (Parent == null)
          return null;
        int i = Parent.m_children.IndexOf(this);
        return i + 1 < Parent.m_children.Count ? Parent.m_children[i + 1] : null;
      }
    }

    public IEnumerable<RenderContent> Children => m_children.ToArray();

    public virtual IEnumerable<string> FilesToEmbed => new string[0];

    // The sections the content asked to be shown in its editor.
    public IEnumerable<ICollapsibleSection> UserInterfaceSections
    {
      get
      {
        if (m_sections.Count == 0)
          OnAddUserInterfaceSections();
        return m_sections.ToArray();
      }
    }

    protected void ModifyRenderContentStyles(RenderContentStyles stylesToAdd, RenderContentStyles stylesToRemove)
    {
      Style = (Style | stylesToAdd) & ~stylesToRemove;
    }

    static readonly System.Runtime.CompilerServices.ConditionalWeakTable<ICollapsibleSection, RenderContent> g_section_owners = new System.Runtime.CompilerServices.ConditionalWeakTable<ICollapsibleSection, RenderContent>();

    public bool AddUserInterfaceSection(ICollapsibleSection section)
    {
      if (section == null)
        return false;
      m_sections.Add(section);
      g_section_owners.Remove(section);
      g_section_owners.Add(section, this);
      return true;
    }

    internal static RenderContent OwnerOfSection(ICollapsibleSection section)
    {
      RenderContent owner;
      return section != null && g_section_owners.TryGetValue(section, out owner) ? owner : null;
    }

    protected virtual void OnAddUserInterfaceSections()
    {
    }

    protected virtual bool OnGetDefaultsInteractive()
    {
      return true;
    }

    public virtual bool IsFactoryProductAcceptableAsChild(Guid kindId, string factoryKind, string childSlotName)
    {
      return true;
    }

    public RenderContent FindChild(string childSlotName)
    {
      return m_children.FirstOrDefault(c => c.ChildSlotName == childSlotName);
    }

    public bool SetChild(RenderContent renderContent, string childSlotName)
    {
      RenderContent old = FindChild(childSlotName);
      if (old != null)
      {
        m_children.Remove(old);
        old.Parent = null;
      }
      if (renderContent != null)
      {
        if (renderContent.Parent != null)
          renderContent.Parent.m_children.Remove(renderContent);
        renderContent.Parent = this;
        renderContent.ChildSlotName = childSlotName;
        m_children.Add(renderContent);
      }
      NotifyChanged();
      return true;
    }

    public bool DeleteChild(string childSlotName, ChangeContexts changeContexts)
    {
      RenderContent child = FindChild(childSlotName);
      if (child == null)
        return false;
      m_children.Remove(child);
      child.Parent = null;
      NotifyChanged();
      return true;
    }

    internal void OnFieldChanged(Field field)
    {
      ContentFieldChanged?.Invoke(this, new RenderContentFieldChangedEventArgs(this, ChangeContexts.Program));
      NotifyChanged();
    }

    internal override void OnChanged(ChangeContexts context)
    {
      RenderContent top = TopLevelParent;
      ContentChanged?.Invoke(top, new RenderContentEventArgs(top, context));
      top.DocumentOwner?.OnRenderContentChanged(top);
    }

    internal static void RaiseContentAdded(RenderContent content)
    {
      ContentAdded?.Invoke(content, new RenderContentEventArgs(content, ChangeContexts.Program));
    }

    /// <summary>
    /// Dispose does nothing in this stub, unlike Rhino's RenderContent, which releases the native
    /// content behind it.
    /// </summary>
    public virtual void Dispose()
    {
    }

    // Registration: the content classes of a plug-in assembly, known by their type id.
    public static bool RegisterContent(Assembly assembly, Guid pluginId)
    {
      foreach (Type type in Runtime.HostUtils.ClassesOf(assembly, typeof(RenderContent), true))
      {
        g_registered[type.GUID] = type;
        g_plugin_of_type[type.GUID] = pluginId;
      }
      RenderContentSerializer.Register(assembly);
      return true;
    }

    static readonly Dictionary<Guid, Guid> g_plugin_of_type = new Dictionary<Guid, Guid>();

    internal static IEnumerable<Type> RegisteredTypes => g_registered.Values.ToArray();

    internal static RenderContent NewContentOfType(Guid typeId)
    {
      Type type;
      if (!g_registered.TryGetValue(typeId, out type))
        type = BuiltInType(typeId);
      if (type == null)
        return null;
      var content = (RenderContent)Activator.CreateInstance(type, true);
      Guid plugin;
      if (g_plugin_of_type.TryGetValue(typeId, out plugin))
        content.RenderPlugInId = plugin;
      return content;
    }

    static Type BuiltInType(Guid typeId)
    {
      if (typeId == typeof(BitmapTexture).GUID)
        return typeof(BitmapTexture);
      return null;
    }

    public static RenderContent Create(Guid type, RenderContent parent, string childSlotName, ShowContentChooserFlags flags, RhinoDoc doc)
    {
      RenderContent content = NewContentOfType(type);
      if (content == null)
        return null;
      if (parent != null)
        parent.SetChild(content, childSlotName);
      else
        doc?.AddRenderContent(content);
      return content;
    }

    public static RenderContent FromId(RhinoDoc document, Guid id)
    {
      if (document == null)
        return null;
      foreach (RenderContent top in document.AllRenderContents())
      {
        RenderContent found = top.FindById(id);
        if (found != null)
          return found;
      }
      return null;
    }

    internal RenderContent FindById(Guid id)
    {
      if (Id == id)
        return this;
      foreach (RenderContent child in m_children)
      {
        RenderContent found = child.FindById(id);
        if (found != null)
          return found;
      }
      return null;
    }

    public static bool AddPersistentRenderContent(RenderContent renderContent)
    {
      RhinoDoc document = RhinoDoc.ActiveDoc;
      return document != null && document.AddRenderContent(renderContent);
    }

    // A content file is read by the serializer registered for its extension.
    public static RenderContent LoadFromFile(string filename)
    {
      RenderContentSerializer serializer = RenderContentSerializer.ForFile(filename);
      return serializer != null && serializer.CanRead && File.Exists(filename) ? serializer.Read(filename) : null;
    }

    internal void ReadChildren(List<RenderContent> children)
    {
      foreach (RenderContent child in children)
        SetChild(child, child.ChildSlotName);
    }

    internal void SetNameQuietly(string name)
    {
      m_name = name;
    }

    internal string StoredName => m_name;
  }

  // How render contents are kept in a document or content file: type id, instance id, name, fields
  // and children.
  static class RenderContentArchive
  {
    internal static void WriteContent(BinaryWriter writer, RenderContent content)
    {
      writer.Write(content.TypeId.ToByteArray());
      writer.Write(content.Id.ToByteArray());
      writer.Write(content.StoredName ?? string.Empty);
      writer.Write(content.ChildSlotName ?? string.Empty);
      writer.Write(content.RenderPlugInId.ToByteArray());
      var fields = content.Fields.ToList();
      writer.Write(fields.Count);
      foreach (Field field in fields)
      {
        writer.Write(field.Name);
        FileIO.ValueArchive.WriteValue(writer, field.ValueAsObject());
      }
      var children = content.Children.ToList();
      writer.Write(children.Count);
      foreach (RenderContent child in children)
        WriteContent(writer, child);
    }

    internal static RenderContent ReadContent(BinaryReader reader)
    {
      var typeId = new Guid(reader.ReadBytes(16));
      var id = new Guid(reader.ReadBytes(16));
      string name = reader.ReadString();
      string slot = reader.ReadString();
      var plugin = new Guid(reader.ReadBytes(16));
      RenderContent content = RenderContent.NewContentOfType(typeId);
      int count = reader.ReadInt32();
      for (int i = 0; i < count; i++)
      {
        string fieldName = reader.ReadString();
        object value = FileIO.ValueArchive.ReadValue(reader);
        content?.Fields.SetValue(fieldName, value);
      }
      int childCount = reader.ReadInt32();
      var children = new List<RenderContent>();
      for (int i = 0; i < childCount; i++)
      {
        RenderContent child = ReadContent(reader);
        if (child != null)
          children.Add(child);
      }
      if (content == null)
        return null;
      content.Id = id;
      content.SetNameQuietly(name);
      content.ChildSlotName = slot;
      content.RenderPlugInId = plugin;
      content.ReadChildren(children);
      return content;
    }
  }
}
