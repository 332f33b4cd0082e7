// Stand-in for the host's older .NET SDK: the document's objects (IRhinoObject, MRhinoObject and the light,
// instance, point cloud and clipping plane objects), their attributes, references and iterators, each a
// view on an object of the host stand-in's document.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using MIROZO.OpenNURBS;
using Rhino.DocObjects;
using Rhino.Geometry;
using HostDoc = Rhino.RhinoDoc;

namespace MIROZO.Rhino
{
  public class IRhinoObject : IOnObject
  {
    private static readonly ConditionalWeakTable<RhinoObject, IRhinoObject> m_wrappers = new ConditionalWeakTable<RhinoObject, IRhinoObject>();

    internal readonly RhinoObject m_object;
    public readonly uint m_runtime_object_serial_number;

    internal IRhinoObject(RhinoObject obj)
    {
      m_object = obj;
      m_runtime_object_serial_number = obj.RuntimeSerialNumber;
    }

    /// <summary>The one wrapper of a host object (null for null).</summary>
    internal static MRhinoObject Wrap(RhinoObject obj)
    {
      if (null == obj)
        return null;
      return (MRhinoObject)m_wrappers.GetValue(obj, o =>
      {
        if (o is LightObject)
          return new MRhinoLight(o);
        if (o is InstanceObject)
          return new MRhinoInstanceObject(o);
        if (o.Geometry is PointCloud)
          return new MRhinoPointCloudObject(o);
        if (global::Rhino.DocObjects.ObjectType.ClipPlane == o.ObjectType)
          return new MRhinoClippingPlaneObject(o);
        return new MRhinoObject(o);
      });
    }

    public MRhinoDoc Document()
    {
      return MRhinoDoc.Wrap(m_object.Document);
    }

    public IRhinoObjectAttributes Attributes()
    {
      return new MRhinoObjectAttributes(m_object.Attributes);
    }

    public Guid ModelObjectId()
    {
      return m_object.Id;
    }

    public IOn.object_type ObjectType()
    {
      switch (m_object.ObjectType)
      {
        case global::Rhino.DocObjects.ObjectType.Point: return IOn.object_type.point_object;
        case global::Rhino.DocObjects.ObjectType.PointSet: return IOn.object_type.pointset_object;
        case global::Rhino.DocObjects.ObjectType.Curve: return IOn.object_type.curve_object;
        case global::Rhino.DocObjects.ObjectType.Surface: return IOn.object_type.surface_object;
        case global::Rhino.DocObjects.ObjectType.Brep: return IOn.object_type.brep_object;
        case global::Rhino.DocObjects.ObjectType.Mesh: return IOn.object_type.mesh_object;
        case global::Rhino.DocObjects.ObjectType.Light: return IOn.object_type.light_object;
        case global::Rhino.DocObjects.ObjectType.InstanceReference: return IOn.object_type.instance_reference;
        case global::Rhino.DocObjects.ObjectType.ClipPlane: return IOn.object_type.clipplane_object;
        default: return IOn.object_type.unknown_object_type;
      }
    }

    /// <summary>The object's geometry: a mesh or light as such, else plain geometry; its user data is the host's.</summary>
    public IOnGeometry Geometry()
    {
      GeometryBase g = m_object.Geometry;
      IOnGeometry geometry;
      if (g is Mesh)
        geometry = HostLink.FromHost((Mesh)g);
      else if (g is global::Rhino.Geometry.Light)
        return HostLink.FromHost((global::Rhino.Geometry.Light)g, -1);
      else
        geometry = new HostGeometry(m_object);
      if (null != g)
        geometry.m_user_data = new HostUserDataStore(g.UserData);
      return geometry;
    }

    public bool IsDeleted()
    {
      return m_object.IsDeleted;
    }

    public bool IsReference()
    {
      return m_object.IsReference;
    }

    public bool IsVisible()
    {
      return m_object.Visible;
    }

    /// <summary>0: not selected, 1: selected, 2: selected persistently.</summary>
    public int IsSelected(bool bCheckSubObjects = false)
    {
      return m_object.IsSelected(bCheckSubObjects);
    }

    /// <summary>Selects or unselects the object; its selection state after.</summary>
    public int Select(bool bSelect = true, bool bSynchHighlight = true)
    {
      return m_object.Select(bSelect);
    }

    /// <summary>
    /// mesh_type is ignored here, so render meshes are always checked, unlike the SDK, which checks
    /// the kind of mesh asked for.
    /// </summary>
    public bool IsMeshable(IOn.mesh_type mesh_type)
    {
      return m_object.IsMeshable(MeshType.Render);
    }

    /// <summary>The object's render meshes (made when missing); their count.</summary>
    public int GetMeshes(IOn.mesh_type mesh_type, out IOnMesh[] meshes)
    {
      if (0 == m_object.MeshCount(MeshType.Render, null))
        m_object.CreateMeshes(MeshType.Render, MeshingParameters.Default, false);
      Mesh[] hostMeshes = m_object.GetMeshes(MeshType.Render) ?? new Mesh[0];
      meshes = Array.ConvertAll(hostMeshes, m => (IOnMesh)HostLink.FromHost(m));
      return meshes.Length;
    }

    public bool GetTightBoundingBox(ref OnBoundingBox bbox, bool bGrowBox = false)
    {
      if (null == m_object.Geometry)
        return false;
      BoundingBox b = m_object.Geometry.GetBoundingBox(true);
      return IOnGeometry.Grow(ref bbox, bGrowBox, new OnBoundingBox(HostLink.FromHost(b.Min), HostLink.FromHost(b.Max)));
    }

    /// <summary>The colour the object is drawn in (its own, its layer's or its material's).</summary>
    public OnColor ObjectDrawColor(bool bIgnoreSelectedState = false)
    {
      return HostLink.FromHost(m_object.Attributes.DrawColor(m_object.Document));
    }

    /// <summary>Sets the object's texture coordinates to those of the mapping (on its render meshes).</summary>
    public bool SetTextureCoordinates(IOnTextureMapping mapping, IOnXform object_xform, bool bLazy)
    {
      IOnMesh[] meshes;
      if (0 == GetMeshes(IOn.mesh_type.render_mesh, out meshes))
        return false;
      Mesh[] hostMeshes = m_object.GetMeshes(MeshType.Render);
      OnTextureMapping map = new OnTextureMapping(mapping);
      map.m_Pxyz = map.m_Pxyz * object_xform;
      for (int i = 0; i < meshes.Length; i++)
      {
        ArrayOn2fPoint tcs = new ArrayOn2fPoint();
        map.GetTextureCoordinates(meshes[i], ref tcs);
        hostMeshes[i].TextureCoordinates.Clear();
        for (int k = 0; k < tcs.Count(); k++)
          hostMeshes[i].TextureCoordinates.Add(tcs[k].x, tcs[k].y);
      }
      return true;
    }
  }

  public class MRhinoObject : IRhinoObject
  {
    internal MRhinoObject(RhinoObject obj)
      : base(obj)
    {
    }


    /// <summary>The material the object renders with.</summary>
    public IRhinoMaterial ObjectMaterial()
    {
      Material m = m_object.GetMaterial(true);
      return null == m ? null : new IRhinoMaterial(m, m_object.Document);
    }

    /// <summary>The material the object renders with for the renderer plugin_id.</summary>
    public IRhinoMaterial ObjectMaterial(ref Guid plugin_id)
    {
      return ObjectMaterial();
    }
  }

  /// <summary>Geometry the older SDK has no class for: its box and transform work on the host object.</summary>
  internal class HostGeometry : IOnGeometry
  {
    private readonly RhinoObject m_object;

    internal HostGeometry(RhinoObject obj)
    {
      m_object = obj;
    }

    public override bool GetBoundingBox(ref OnBoundingBox bbox, bool bGrowBox = false)
    {
      return ((IRhinoObject)IRhinoObject.Wrap(m_object)).GetTightBoundingBox(ref bbox, bGrowBox);
    }
  }

  public class IRhinoLight : MRhinoObject
  {
    internal IRhinoLight(RhinoObject obj)
      : base(obj)
    {
    }

    /// <summary>The light's values (with its index in the light table).</summary>
    public IOnLight Light()
    {
      LightObject lo = (LightObject)m_object;
      return HostLink.FromHost(lo.LightGeometry, m_object.Document.Lights.Find(lo.LightGeometry.Id, false));
    }
  }

  public class MRhinoLight : IRhinoLight
  {
    internal MRhinoLight(RhinoObject obj)
      : base(obj)
    {
    }

    public static MRhinoLight Cast(IRhinoObject obj)
    {
      return obj as MRhinoLight;
    }

    public static IRhinoLight ConstCast(IRhinoObject obj)
    {
      return obj as IRhinoLight;
    }
  }

  public class IRhinoInstanceObject : MRhinoObject
  {
    internal IRhinoInstanceObject(RhinoObject obj)
      : base(obj)
    {
    }

    public MRhinoInstanceDefinition InstanceDefinition()
    {
      InstanceDefinition def = ((InstanceObject)m_object).InstanceDefinition;
      return null == def ? null : new MRhinoInstanceDefinition(def);
    }
  }

  public class MRhinoInstanceObject : IRhinoInstanceObject
  {
    internal MRhinoInstanceObject(RhinoObject obj)
      : base(obj)
    {
    }

    public static IRhinoInstanceObject ConstCast(IOnObject obj)
    {
      return obj as IRhinoInstanceObject;
    }
  }

  public class MRhinoInstanceDefinition : IOnInstanceDefinition
  {
    internal readonly InstanceDefinition m_definition;

    internal MRhinoInstanceDefinition(InstanceDefinition definition)
    {
      m_definition = definition;
      m_uuid = definition.Id;
    }

    public int GetObjects(out IRhinoObject[] objects)
    {
      objects = Array.ConvertAll(m_definition.GetObjects(), o => (IRhinoObject)IRhinoObject.Wrap(o));
      return objects.Length;
    }
  }

  public class MRhinoPointCloudObject : MRhinoObject
  {
    internal MRhinoPointCloudObject(RhinoObject obj)
      : base(obj)
    {
    }

    /// <summary>A point cloud not yet in a document (MRhinoDoc.ReplaceObject puts its geometry in one).</summary>
    public MRhinoPointCloudObject(On3dPointArray points)
      : base(NewObject(points))
    {
    }

    private static RhinoObject NewObject(On3dPointArray points)
    {
      List<Point3d> list = new List<Point3d>();
      for (int i = 0; i < points.Count(); i++)
        list.Add(HostLink.ToHost(points[i]));
      return new RhinoObject(new PointCloud(list));
    }

    public void Dispose()
    {
    }
  }

  /// <summary>A plane that clips views.</summary>
  public class OnClippingPlane
  {
    public OnPlane m_plane = new OnPlane();
  }

  public class MRhinoClippingPlaneObject : MRhinoObject
  {
    internal MRhinoClippingPlaneObject(RhinoObject obj)
      : base(obj)
    {
    }

    public static MRhinoClippingPlaneObject Cast(IRhinoObject obj)
    {
      return obj as MRhinoClippingPlaneObject;
    }

    public OnClippingPlane ClippingPlane()
    {
      OnClippingPlane cp = new OnClippingPlane();
      ClippingPlaneSurface surface = m_object.Geometry as ClippingPlaneSurface;
      if (null != surface)
      {
        Plane p = surface.Plane;
        cp.m_plane = new OnPlane(HostLink.FromHost(p.Origin), HostLink.FromHost(p.XAxis), HostLink.FromHost(p.YAxis));
      }
      return cp;
    }

    /// <summary>Clipping planes clip every view here.</summary>
    public bool ClipsViewport(Guid viewport_id)
    {
      return !m_object.IsDeleted;
    }
  }

  public class IRhinoObjectAttributes
  {
    internal readonly ObjectAttributes m_attributes;
    public OnColor m_color;
    public int m_layer_index;
    public int m_material_index;
    public Guid m_uuid;
    public IOnObjectRenderingAttributes m_rendering_attributes = new IOnObjectRenderingAttributes();

    internal IRhinoObjectAttributes(ObjectAttributes attributes)
    {
      m_attributes = attributes;
      m_color = HostLink.FromHost(attributes.ObjectColor);
      m_layer_index = attributes.LayerIndex;
      m_material_index = attributes.MaterialIndex;
      m_uuid = attributes.ObjectId;
    }

    public IOn.object_material_source MaterialSource()
    {
      switch (m_attributes.MaterialSource)
      {
        case ObjectMaterialSource.MaterialFromObject: return IOn.object_material_source.material_from_object;
        case ObjectMaterialSource.MaterialFromParent: return IOn.object_material_source.material_from_parent;
        default: return IOn.object_material_source.material_from_layer;
      }
    }

    public IOn.object_color_source ColorSource()
    {
      switch (m_attributes.ColorSource)
      {
        case ObjectColorSource.ColorFromObject: return IOn.object_color_source.color_from_object;
        case ObjectColorSource.ColorFromMaterial: return IOn.object_color_source.color_from_material;
        case ObjectColorSource.ColorFromParent: return IOn.object_color_source.color_from_parent;
        default: return IOn.object_color_source.color_from_layer;
      }
    }

    public IOn.object_mode Mode()
    {
      switch (m_attributes.Mode)
      {
        case ObjectMode.Hidden: return IOn.object_mode.hidden_object;
        case ObjectMode.Locked: return IOn.object_mode.locked_object;
        default: return IOn.object_mode.normal_object;
      }
    }

    public OnUserData GetUserData(Guid userdata_uuid)
    {
      return new HostUserDataStore(m_attributes.UserData).Find(userdata_uuid);
    }

    public bool GetUserString(string key, ref string value)
    {
      string v = m_attributes.GetUserString(key);
      if (null == v)
        return false;
      value = v;
      return true;
    }

    /// <summary>The host attributes (an object's own are read only through this class).</summary>
    internal virtual ObjectAttributes ToHost()
    {
      return m_attributes;
    }
  }

  /// <summary>An object's attributes that the caller owns: a copy, committed with MRhinoDoc.ModifyObjectAttributes.</summary>
  public class MRhinoObjectAttributes : IRhinoObjectAttributes
  {
    public MRhinoObjectAttributes(IRhinoObjectAttributes attributes)
      : base(attributes.ToHost().Duplicate())
    {
    }

    internal MRhinoObjectAttributes(ObjectAttributes attributes)
      : base(attributes)
    {
    }

    /// <summary>The host attributes with this copy's fields written back.</summary>
    internal override ObjectAttributes ToHost()
    {
      m_attributes.ObjectColor = HostLink.ToHost(m_color);
      m_attributes.LayerIndex = m_layer_index;
      m_attributes.MaterialIndex = m_material_index;
      return m_attributes;
    }

    public void SetMaterialSource(IOn.object_material_source source)
    {
      m_attributes.MaterialSource = IOn.object_material_source.material_from_object == source ? ObjectMaterialSource.MaterialFromObject :
        IOn.object_material_source.material_from_parent == source ? ObjectMaterialSource.MaterialFromParent : ObjectMaterialSource.MaterialFromLayer;
    }

    public bool SetUserString(string key, string value)
    {
      return m_attributes.SetUserString(key, value);
    }

    public bool AttachUserData(OnUserData ud)
    {
      return new HostUserDataStore(m_attributes.UserData).Attach(ud);
    }

    public bool DetachUserData(OnUserData ud)
    {
      return new HostUserDataStore(m_attributes.UserData).Detach(ud);
    }
  }

  public class IRhinoObjRef
  {
    protected readonly Guid m_id;
    protected readonly MRhinoObject m_object;

    internal IRhinoObjRef(Guid id, MRhinoObject obj)
    {
      m_id = id;
      m_object = obj;
    }

    /// <summary>The object referred to (looked up in the active document when made from an id).</summary>
    public IRhinoObject Object()
    {
      if (null != m_object)
        return m_object;
      HostDoc doc = HostDoc.ActiveDoc;
      return null == doc ? null : IRhinoObject.Wrap(doc.Objects.Find(m_id));
    }

    public Guid ObjectUuid()
    {
      return m_id;
    }
  }

  public class MRhinoObjRef : IRhinoObjRef
  {
    public MRhinoObjRef(IRhinoObject obj)
      : base(null == obj ? Guid.Empty : obj.ModelObjectId(), obj as MRhinoObject)
    {
    }

    public MRhinoObjRef(Guid id)
      : base(id, null)
    {
    }
  }

  public class IRhinoObjectIterator
  {
    public enum object_state
    {
      normal_objects
    }

    public enum object_category
    {
      active_objects,
      active_and_reference_objects
    }
  }

  /// <summary>Walks the document's normal objects of the given category (lights included).</summary>
  public class MRhinoObjectIterator : IRhinoObjectIterator, IEnumerable<MRhinoObject>
  {
    private readonly MRhinoDoc m_doc;
    private readonly object_category m_category;
    private bool m_selected_only;
    private IEnumerator<RhinoObject> m_it;

    /// <summary>
    /// state is ignored here, and only normal objects are ever walked.
    /// </summary>
    public MRhinoObjectIterator(object_state state, object_category category = object_category.active_and_reference_objects)
      : this(RhUtil.RhinoApp().ActiveDoc(), state, category)
    {
    }

    public MRhinoObjectIterator(MRhinoDoc doc, object_state state, object_category category = object_category.active_and_reference_objects)
    {
      m_doc = doc;
      m_category = category;
    }

    public void EnableSelectedFilter(bool bEnable = true)
    {
      m_selected_only = bEnable;
    }

    private bool Accepts(RhinoObject o)
    {
      if (o.IsDeleted || (m_selected_only && 0 == o.IsSelected(false)))
        return false;
      if (object_category.active_objects == m_category && o.IsReference)
        return false;
      return o.IsNormal;
    }

    public MRhinoObject First()
    {
      if (null == m_doc)
        return null;
      m_it = m_doc.m_doc.Objects.All.Where(Accepts).ToList().GetEnumerator();
      return Next();
    }

    public MRhinoObject Next()
    {
      if (null == m_it)
        return First();
      return m_it.MoveNext() ? IRhinoObject.Wrap(m_it.Current) : null;
    }

    public IEnumerator<MRhinoObject> GetEnumerator()
    {
      for (MRhinoObject obj = First(); null != obj; obj = Next())
        yield return obj;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
