// Stand-in for the host CAD program's API (Rhino.DocObjects objects and their attributes): a document
// object holds geometry, attributes with user data and decals, texture mappings, a render material
// assignment and the render meshes made from its geometry.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Display;
using Rhino.DocObjects.Custom;
using Rhino.Geometry;
using Rhino.Render;

namespace Rhino.DocObjects
{
  [Flags]
  public enum ObjectType : uint
  {
    None = 0,
    Point = 1,
    PointSet = 2,
    Curve = 4,
    Surface = 8,
    Brep = 0x10,
    Mesh = 0x20,
    Light = 0x100,
    InstanceReference = 0x1000,
    ClipPlane = 0x80000,
    AnyObject = 0xFFFFFFFF
  }

  public enum ObjectMaterialSource
  {
    MaterialFromLayer = 0,
    MaterialFromObject = 1,
    MaterialFromParent = 3
  }

  public enum ObjectColorSource
  {
    ColorFromLayer = 0,
    ColorFromObject = 1,
    ColorFromMaterial = 2,
    ColorFromParent = 3
  }

  public enum ObjectMode
  {
    Normal = 0,
    Hidden = 1,
    Locked = 2
  }

  // Texts kept under keys by attributes, geometry and materials; setting null removes the key.
  class UserStringList : Dictionary<string, string>
  {
    internal UserStringList()
    {
    }

    internal UserStringList(UserStringList other) : base(other)
    {
    }

    internal bool Set(string key, string value)
    {
      if (string.IsNullOrEmpty(key))
        return false;
      if (value == null)
        Remove(key);
      else
        this[key] = value;
      return true;
    }

    internal string Get(string key)
    {
      string value;
      return TryGetValue(key, out value) ? value : null;
    }
  }

  public class ObjectAttributes
  {
    UserStringList m_user_strings = new UserStringList();
    UserDataList m_user_data;
    Decals m_decals;

    public ObjectAttributes()
    {
    }

    public Guid ObjectId { get; set; }
    public string Name { get; set; } = string.Empty;
    public int LayerIndex { get; set; }
    public int MaterialIndex { get; set; } = -1;
    public ObjectMaterialSource MaterialSource { get; set; } = ObjectMaterialSource.MaterialFromLayer;
    public ObjectColorSource ColorSource { get; set; } = ObjectColorSource.ColorFromLayer;
    public Color ObjectColor { get; set; } = Color.Black;
    public ObjectMode Mode { get; set; } = ObjectMode.Normal;
    public bool Visible { get; set; } = true;

    // The render material assigned to the object, by its instance id.
    internal Guid RenderMaterialId { get; set; }

    public UserDataList UserData => m_user_data ?? (m_user_data = new UserDataList());

    public Decals Decals => m_decals ?? (m_decals = new Decals());

    public bool SetUserString(string key, string value) => m_user_strings.Set(key, value);

    public string GetUserString(string key) => m_user_strings.Get(key);

    internal IEnumerable<KeyValuePair<string, string>> UserStrings => m_user_strings;

    // The color the object is drawn with in a document.
    public Color DrawColor(RhinoDoc document, Guid viewportId)
    {
      // The viewport id is ignored, and ColorFromMaterial and ColorFromParent fall back to
      // ObjectColor here. Rhino resolves them from the material or parent.
      if (ColorSource == ObjectColorSource.ColorFromLayer && document != null && LayerIndex >= 0 && LayerIndex < document.Layers.Count)
        return document.Layers[LayerIndex].Color;
      return ObjectColor;
    }

    public Color DrawColor(RhinoDoc document)
    {
      return DrawColor(document, Guid.Empty);
    }

    public ObjectAttributes Duplicate()
    {
      var copy = (ObjectAttributes)MemberwiseClone();
      copy.m_user_data = null;
      copy.m_decals = null;
      copy.m_user_strings = new UserStringList(m_user_strings);
      UserData.CopyTo(copy.UserData);
      foreach (var decal in Decals)
        copy.Decals.Add(decal);
      return copy;
    }
  }

  public class RhinoObject
  {
    ObjectAttributes m_attributes = new ObjectAttributes();
    readonly Dictionary<int, Tuple<TextureMapping, Transform>> m_mappings = new Dictionary<int, Tuple<TextureMapping, Transform>>();
    Mesh[] m_render_meshes;
    static uint g_next_serial_number = 1;

    internal RhinoObject(GeometryBase geometry)
    {
      Geometry = geometry;
      RuntimeSerialNumber = g_next_serial_number++;
    }

    public Guid Id => m_attributes.ObjectId;

    public uint RuntimeSerialNumber { get; }

    public RhinoDoc Document { get; internal set; }

    public GeometryBase Geometry { get; internal set; }

    public ObjectAttributes Attributes
    {
      get { return m_attributes; }
      set { m_attributes = value ?? new ObjectAttributes(); }
    }

    // What the document knew of the attributes when they were last committed.
    internal ObjectAttributes CommittedAttributes { get; set; }

    /// <summary>
    /// Only meshes, points and point clouds are recognised. A brep or curve gives None here, where
    /// Rhino reports its type.
    /// </summary>
    public virtual ObjectType ObjectType
    {
      get
      {
        if (Geometry is Mesh) return ObjectType.Mesh;
        if (Geometry is Rhino.Geometry.Point) return ObjectType.Point;
        if (Geometry is PointCloud) return ObjectType.PointSet;
        return ObjectType.None;
      }
    }

    public bool IsDeleted { get; internal set; }

    public bool IsReference { get; internal set; }

    public bool Visible => !IsDeleted && m_attributes.Visible && m_attributes.Mode != ObjectMode.Hidden &&
      (Document == null || m_attributes.LayerIndex < 0 || m_attributes.LayerIndex >= Document.Layers.Count || Document.Layers[m_attributes.LayerIndex].IsVisible);

    public bool IsNormal => m_attributes.Mode == ObjectMode.Normal;

    internal int SelectionState { get; set; }

    /// <summary>
    /// The argument is ignored, and only the 0 or 1 left by Select comes back. Rhino also reports
    /// persistent and sub-object selection.
    /// </summary>
    public int IsSelected(bool checkSubObjects)
    {
      return SelectionState;
    }

    public bool IsSelectable()
    {
      return !IsDeleted && Visible && m_attributes.Mode != ObjectMode.Locked;
    }

    public int Select(bool on)
    {
      SelectionState = on ? 1 : 0;
      return on ? 1 : 0;
    }

    // Hands the attributes to the document, which reports what changed.
    public bool CommitChanges()
    {
      if (Document == null)
        return false;
      return Document.Objects.CommitAttributes(this);
    }

    /// <summary>
    /// Only mesh geometry counts as meshable here. Rhino also meshes breps, surfaces and
    /// extrusions.
    /// </summary>
    public virtual bool IsMeshable(MeshType meshType)
    {
      return Geometry is Mesh;
    }

    public int MeshCount(MeshType meshType, MeshingParameters parameters)
    {
      if (Geometry is Mesh)
        return 1;
      return m_render_meshes?.Length ?? 0;
    }

    /// <summary>
    /// Makes no mesh from other geometry and ignores the type and parameters, unlike Rhino.
    /// </summary>
    public int CreateMeshes(MeshType meshType, MeshingParameters parameters, bool ignoreCustomParameters)
    {
      var mesh = Geometry as Mesh;
      if (mesh == null)
        return 0;
      m_render_meshes = new[] { mesh };
      return 1;
    }

    public Mesh[] GetMeshes(MeshType meshType)
    {
      var mesh = Geometry as Mesh;
      if (mesh != null)
        return new[] { mesh };
      return m_render_meshes ?? new Mesh[0];
    }

    internal void ClearMeshes()
    {
      m_render_meshes = null;
    }

    // Objects that a registered custom mesh provider meshes for rendering (plants, for example).
    public bool SupportsRenderPrimitiveList(ViewportInfo viewport, DisplayPipelineAttributes attrs)
    {
      return CustomRenderMeshProvider.WillBuildFor(viewport, this, attrs);
    }

    public RenderPrimitiveList GetRenderPrimitiveList(ViewportInfo viewport, DisplayPipelineAttributes attrs)
    {
      var list = new RenderPrimitiveList(this);
      CustomRenderMeshProvider.BuildFor(viewport, this, list, attrs);
      return list;
    }

    public Material GetMaterial(bool frontMaterial)
    {
      if (Document == null)
        return Material.DefaultMaterial;
      RenderMaterial render_material = GetRenderMaterial(frontMaterial);
      if (render_material != null)
        return render_material.SimulateMaterial(true);
      int index = -1;
      if (m_attributes.MaterialSource == ObjectMaterialSource.MaterialFromObject)
        index = m_attributes.MaterialIndex;
      else if (m_attributes.LayerIndex >= 0 && m_attributes.LayerIndex < Document.Layers.Count)
        index = Document.Layers[m_attributes.LayerIndex].RenderMaterialIndex;
      if (index >= 0 && index < Document.Materials.Count)
        return Document.Materials[index];
      return Material.DefaultMaterial;
    }

    /// <summary>
    /// The component index is ignored, so sub-object materials are not looked up as they are in
    /// Rhino.
    /// </summary>
    public Material GetMaterial(ComponentIndex componentIndex)
    {
      return GetMaterial(true);
    }

    public RenderMaterial GetRenderMaterial(bool frontMaterial)
    {
      if (Document == null)
        return null;
      Guid id = m_attributes.RenderMaterialId;
      if (id == Guid.Empty && m_attributes.MaterialSource == ObjectMaterialSource.MaterialFromLayer &&
          m_attributes.LayerIndex >= 0 && m_attributes.LayerIndex < Document.Layers.Count)
        id = Document.Layers[m_attributes.LayerIndex].RenderMaterialId;
      return id == Guid.Empty ? null : RenderContent.FromId(Document, id) as RenderMaterial;
    }

    public RenderMaterial GetRenderMaterial(ComponentIndex componentIndex)
    {
      return GetRenderMaterial(true);
    }

    public RenderMaterial RenderMaterial => GetRenderMaterial(true);

    public TextureMapping GetTextureMapping(int channel)
    {
      Transform xform;
      return GetTextureMapping(channel, out xform);
    }

    public TextureMapping GetTextureMapping(int channel, out Transform objectTransform)
    {
      Tuple<TextureMapping, Transform> mapping;
      if (m_mappings.TryGetValue(channel, out mapping))
      {
        objectTransform = mapping.Item2;
        return mapping.Item1;
      }
      objectTransform = Transform.Identity;
      return null;
    }

    public int[] GetTextureChannels()
    {
      return m_mappings.Keys.OrderBy(k => k).ToArray();
    }

    internal void SetTextureMapping(int channel, TextureMapping mapping, Transform objectTransform)
    {
      if (mapping == null)
        m_mappings.Remove(channel);
      else
        m_mappings[channel] = Tuple.Create(mapping, objectTransform);
    }

    internal IEnumerable<KeyValuePair<int, Tuple<TextureMapping, Transform>>> TextureMappings => m_mappings;

    public override string ToString()
    {
      return ObjectType + " " + Id;
    }
  }

  public class LightObject : RhinoObject
  {
    internal LightObject(Light light) : base(light)
    {
    }

    public Light LightGeometry => (Light)Geometry;

    public override ObjectType ObjectType => ObjectType.Light;

    public override bool IsMeshable(MeshType meshType)
    {
      return false;
    }
  }

  public class ClippingPlaneObject : RhinoObject
  {
    internal ClippingPlaneObject(ClippingPlaneSurface plane) : base(plane)
    {
    }

    public ClippingPlaneSurface ClippingPlaneGeometry => (ClippingPlaneSurface)Geometry;

    public override ObjectType ObjectType => ObjectType.ClipPlane;
  }

  public class InstanceDefinition
  {
    readonly List<RhinoObject> m_objects = new List<RhinoObject>();

    internal InstanceDefinition(IEnumerable<RhinoObject> objects)
    {
      Id = Guid.NewGuid();
      m_objects.AddRange(objects);
    }

    public Guid Id { get; }
    public bool IsDeleted { get; internal set; }
    public RhinoObject[] GetObjects()
    {
      return m_objects.ToArray();
    }
  }

  public class InstanceObject : RhinoObject
  {
    internal InstanceObject(InstanceDefinition definition, Transform xform) : base(null)
    {
      InstanceDefinition = definition;
      InstanceXform = xform;
    }

    public InstanceDefinition InstanceDefinition { get; }

    public Transform InstanceXform { get; internal set; }

    public override ObjectType ObjectType => ObjectType.InstanceReference;

    public override bool IsMeshable(MeshType meshType)
    {
      return false;
    }
  }

  public class ObjRef : IDisposable
  {
    readonly RhinoObject m_object;
    readonly Guid m_id;

    public ObjRef(RhinoObject rhinoObject)
    {
      m_object = rhinoObject;
      m_id = rhinoObject?.Id ?? Guid.Empty;
    }

    public ObjRef(Guid id)
    {
      m_id = id;
    }

    public Guid ObjectId => m_id;

    public RhinoObject Object()
    {
      return m_object ?? RhinoDoc.ActiveDoc?.Objects.Find(m_id);
    }

    public void Dispose()
    {
    }
  }

  public class ObjectEnumeratorSettings
  {
    public bool NormalObjects { get; set; } = true;
    public bool LockedObjects { get; set; } = true;
    public bool HiddenObjects { get; set; }
    public bool ReferenceObjects { get; set; } = true;
    public bool IncludeLights { get; set; }
    public bool VisibleFilter { get; set; }
    public bool SelectedObjectsFilter { get; set; }

    internal bool Accepts(RhinoObject obj)
    {
      if (obj.IsDeleted)
        return false;
      if (obj is LightObject && !IncludeLights)
        return false;
      ObjectMode mode = obj.Attributes.Mode;
      if (mode == ObjectMode.Normal && !NormalObjects)
        return false;
      if (mode == ObjectMode.Locked && !LockedObjects)
        return false;
      if (mode == ObjectMode.Hidden && !HiddenObjects)
        return false;
      if (obj.IsReference && !ReferenceObjects)
        return false;
      if (VisibleFilter && !obj.Visible)
        return false;
      if (SelectedObjectsFilter && obj.IsSelected(false) == 0)
        return false;
      return true;
    }
  }
}
