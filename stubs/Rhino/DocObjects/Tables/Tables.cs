// Stand-in for the host CAD program's API (Rhino.DocObjects.Tables): the tables of a document. Every
// change goes through the table, which raises the document's events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Render;

namespace Rhino.DocObjects.Tables
{
  public class ObjectTable : IEnumerable<RhinoObject>
  {
    readonly RhinoDoc m_doc;
    readonly List<RhinoObject> m_objects = new List<RhinoObject>();

    internal ObjectTable(RhinoDoc doc)
    {
      m_doc = doc;
    }

    internal IEnumerable<RhinoObject> All => m_objects;

    // Adds an object: its attributes are copied, it gets an id if it has none.
    internal RhinoObject AddObject(RhinoObject obj, ObjectAttributes attributes)
    {
      ObjectAttributes attrs = attributes?.Duplicate() ?? new ObjectAttributes { LayerIndex = m_doc.Layers.CurrentLayerIndex };
      if (attrs.ObjectId == Guid.Empty || Find(attrs.ObjectId) != null)
        attrs.ObjectId = Guid.NewGuid();
      obj.Attributes = attrs;
      obj.Document = m_doc;
      obj.CommittedAttributes = attrs.Duplicate();
      m_objects.Add(obj);
      m_doc.Modified = true;
      RhinoDoc.OnAddRhinoObject(obj);
      return obj;
    }

    public Guid Add(GeometryBase geometry, ObjectAttributes attributes)
    {
      if (geometry == null)
        return Guid.Empty;
      if (geometry is Light)
      {
        int index = m_doc.Lights.Add((Light)geometry, attributes);
        return index < 0 ? Guid.Empty : m_doc.Lights[index].Id;
      }
      return AddObject(new RhinoObject(geometry), attributes).Id;
    }

    public Guid AddMesh(Mesh mesh) => Add(mesh, null);
    public Guid AddPoint(Point3d point) => Add(new Rhino.Geometry.Point(point), null);
    public Guid AddPointCloud(IEnumerable<Point3d> points) => Add(new PointCloud(points), null);
    public Guid AddPointCloud(IEnumerable<Point3d> points, ObjectAttributes attributes) => Add(new PointCloud(points), attributes);
    public RhinoObject Find(Guid objectId)
    {
      return m_objects.FirstOrDefault(o => o.Id == objectId && !o.IsDeleted);
    }

    public RhinoObject Find(uint runtimeSerialNumber)
    {
      return m_objects.FirstOrDefault(o => o.RuntimeSerialNumber == runtimeSerialNumber && !o.IsDeleted);
    }

    public IEnumerable<RhinoObject> GetObjectList(ObjectEnumeratorSettings settings)
    {
      return m_objects.Where(settings.Accepts).ToArray();
    }

    public IEnumerable<RhinoObject> GetSelectedObjects(bool includeLights, bool includeGrips)
    {
      // includeGrips is ignored in this stub, so grip objects never come back; in Rhino, passing
      // true adds them to the list.
      return GetObjectList(new ObjectEnumeratorSettings { IncludeLights = includeLights, SelectedObjectsFilter = true });
    }

    public bool Delete(RhinoObject obj, bool quiet)
    {
      if (obj == null || obj.IsDeleted || obj.Document != m_doc)
        return false;
      if (obj is LightObject)
        return m_doc.Lights.Delete(m_doc.Lights.IndexOf((LightObject)obj), quiet);
      obj.IsDeleted = true;
      m_doc.Modified = true;
      RhinoDoc.OnDeleteRhinoObject(obj);
      return true;
    }

    public bool Delete(ObjRef objref, bool quiet)
    {
      return Delete(objref?.Object(), quiet);
    }

    // The object keeps its id; a new object takes the old one's place.
    public bool Replace(Guid objectId, GeometryBase geometry)
    {
      RhinoObject old = Find(objectId);
      if (old == null || geometry == null)
        return false;
      RhinoObject replacement = geometry is Light ? new LightObject((Light)geometry) : new RhinoObject(geometry);
      replacement.Attributes = old.Attributes;
      replacement.CommittedAttributes = old.Attributes.Duplicate();
      replacement.Document = m_doc;
      foreach (var mapping in old.TextureMappings)
        replacement.SetTextureMapping(mapping.Key, mapping.Value.Item1, mapping.Value.Item2);
      m_objects[m_objects.IndexOf(old)] = replacement;
      old.IsDeleted = true;
      m_doc.Modified = true;
      RhinoDoc.OnReplaceRhinoObject(m_doc, old, replacement);
      return true;
    }
    public bool Replace(Guid objectId, Mesh mesh) => Replace(objectId, (GeometryBase)mesh);

    public bool ModifyAttributes(Guid objectId, ObjectAttributes newAttributes, bool quiet)
    {
      RhinoObject obj = Find(objectId);
      if (obj == null || newAttributes == null)
        return false;
      ObjectAttributes attrs = newAttributes.Duplicate();
      attrs.ObjectId = obj.Id;
      obj.Attributes = attrs;
      return CommitAttributes(obj);
    }

    public bool ModifyAttributes(RhinoObject obj, ObjectAttributes newAttributes, bool quiet)
    {
      return obj != null && ModifyAttributes(obj.Id, newAttributes, quiet);
    }

    internal bool CommitAttributes(RhinoObject obj)
    {
      ObjectAttributes old = obj.CommittedAttributes ?? obj.Attributes.Duplicate();
      obj.CommittedAttributes = obj.Attributes.Duplicate();
      m_doc.Modified = true;
      RhinoDoc.OnModifyObjectAttributes(m_doc, obj, old, obj.Attributes);
      return true;
    }

    public bool ModifyRenderMaterial(Guid objectId, RenderMaterial material)
    {
      RhinoObject obj = Find(objectId);
      if (obj == null)
        return false;
      if (material != null && material.Document == null)
        m_doc.RenderMaterials.Add(material);
      obj.Attributes.RenderMaterialId = material?.Id ?? Guid.Empty;
      obj.Attributes.MaterialSource = material == null ? ObjectMaterialSource.MaterialFromLayer : ObjectMaterialSource.MaterialFromObject;
      CommitAttributes(obj);
      RhinoDoc.OnRenderMaterialAssignmentChanged(new RhinoDoc.RenderMaterialAssignmentChangedEventArgs(m_doc, objectId, Guid.Empty, material?.Id ?? Guid.Empty));
      return true;
    }

    public int ModifyTextureMapping(RhinoObject obj, int channel, TextureMapping mapping)
    {
      if (obj == null || obj.Document != m_doc)
        return -1;
      obj.SetTextureMapping(channel, mapping, Geometry.Transform.Identity);
      m_doc.Modified = true;
      RhinoDoc.OnTextureMappingEvent(new RhinoDoc.TextureMappingEventArgs(m_doc, mapping));
      return channel;
    }

    public ClippingPlaneObject[] FindClippingPlanesForViewport(RhinoViewport viewport)
    {
      // The viewport is ignored in this stub: every clipping plane not deleted is returned, while
      // Rhino gives only the planes that clip that viewport.
      return m_objects.OfType<ClippingPlaneObject>().Where(o => !o.IsDeleted).ToArray();
    }

    public IEnumerator<RhinoObject> GetEnumerator()
    {
      return GetObjectList(new ObjectEnumeratorSettings()).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }

  public class LightTable : IEnumerable<LightObject>
  {
    readonly RhinoDoc m_doc;
    readonly List<LightObject> m_lights = new List<LightObject>();

    internal LightTable(RhinoDoc doc)
    {
      m_doc = doc;
      Sun = new Sun(doc);
    }

    public Sun Sun { get; }

    public int Count => m_lights.Count;

    public LightObject this[int index] => m_lights[index];

    internal int IndexOf(LightObject light) => m_lights.IndexOf(light);

    public int Add(Light light)
    {
      return Add(light, null);
    }

    public int Add(Light light, ObjectAttributes attributes)
    {
      if (light == null)
        return -1;
      var obj = new LightObject((Light)light.Duplicate());
      if (attributes == null)
        attributes = new ObjectAttributes { LayerIndex = m_doc.Layers.CurrentLayerIndex };
      if (attributes.ObjectId == Guid.Empty)
        attributes = attributes.Duplicate();
      if (attributes.ObjectId == Guid.Empty)
        attributes.ObjectId = light.Id != Guid.Empty && m_doc.Objects.Find(light.Id) == null ? light.Id : Guid.NewGuid();
      m_doc.Objects.AddObject(obj, attributes);
      obj.LightGeometry.Id = obj.Id;
      m_lights.Add(obj);
      RhinoDoc.OnLightTableEvent(new LightTableEventArgs(m_doc, LightTableEventType.Added, m_lights.Count - 1, null, obj.LightGeometry));
      return m_lights.Count - 1;
    }

    // Index of the light with that id; -1 when there is none (or it is deleted and those are
    // ignored).
    public int Find(Guid id, bool ignoreDeleted)
    {
      return m_lights.FindIndex(l => l.Id == id && !(ignoreDeleted && l.IsDeleted));
    }

    public bool Modify(int index, Light newSettings)
    {
      if (index < 0 || index >= m_lights.Count || newSettings == null)
        return false;
      LightObject obj = m_lights[index];
      Light old = (Light)obj.LightGeometry.Duplicate();
      var light = (Light)newSettings.Duplicate();
      light.Id = obj.Id;
      obj.Geometry = light;
      m_doc.Modified = true;
      RhinoDoc.OnLightTableEvent(new LightTableEventArgs(m_doc, LightTableEventType.Modified, index, old, light));
      return true;
    }

    public bool Modify(Guid id, Light newSettings)
    {
      return Modify(Find(id, true), newSettings);
    }

    public bool Delete(int index, bool quiet)
    {
      if (index < 0 || index >= m_lights.Count || m_lights[index].IsDeleted)
        return false;
      LightObject obj = m_lights[index];
      obj.IsDeleted = true;
      m_doc.Modified = true;
      RhinoDoc.OnDeleteRhinoObject(obj);
      RhinoDoc.OnLightTableEvent(new LightTableEventArgs(m_doc, LightTableEventType.Deleted, index, obj.LightGeometry, null));
      return true;
    }

    public IEnumerator<LightObject> GetEnumerator()
    {
      return m_lights.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_lights.GetEnumerator();
    }
  }

  public class LayerTable : IEnumerable<Layer>
  {
    readonly RhinoDoc m_doc;
    readonly List<Layer> m_layers = new List<Layer>();

    internal LayerTable(RhinoDoc doc)
    {
      m_doc = doc;
    }

    public int Count => m_layers.Count;

    public Layer this[int index] => m_layers[index];

    public int CurrentLayerIndex { get; set; }

    public int Add(Layer layer)
    {
      if (layer == null)
        return -1;
      Layer copy = layer.Duplicate();
      if (m_layers.Any(l => l.Id == copy.Id))
        copy.Id = Guid.NewGuid();
      copy.Index = m_layers.Count;
      m_layers.Add(copy);
      m_doc.Modified = true;
      RhinoDoc.OnLayerTableEvent(new LayerTableEventArgs(m_doc, LayerTableEventType.Added, copy.Index, null, copy));
      return copy.Index;
    }

    public int Find(Guid layerId, bool ignoreDeletedLayers)
    {
      return m_layers.FindIndex(l => l.Id == layerId && !(ignoreDeletedLayers && l.IsDeleted));
    }

    public bool Modify(Layer newSettings, int layerIndex, bool quiet)
    {
      if (layerIndex < 0 || layerIndex >= m_layers.Count || newSettings == null)
        return false;
      Layer old = m_layers[layerIndex];
      Layer copy = newSettings.Duplicate();
      copy.Id = old.Id;
      copy.Index = layerIndex;
      m_layers[layerIndex] = copy;
      m_doc.Modified = true;
      RhinoDoc.OnLayerTableEvent(new LayerTableEventArgs(m_doc, LayerTableEventType.Modified, layerIndex, old, copy));
      if (old.RenderMaterialId != copy.RenderMaterialId)
        RhinoDoc.OnRenderMaterialAssignmentChanged(new RhinoDoc.RenderMaterialAssignmentChangedEventArgs(m_doc, Guid.Empty, copy.Id, copy.RenderMaterialId));
      return true;
    }

    public IEnumerator<Layer> GetEnumerator()
    {
      return m_layers.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_layers.GetEnumerator();
    }
  }

  public class MaterialTable : IEnumerable<Material>
  {
    readonly RhinoDoc m_doc;
    readonly List<Material> m_materials = new List<Material>();

    internal MaterialTable(RhinoDoc doc)
    {
      m_doc = doc;
    }

    public int Count => m_materials.Count;

    public Material this[int index] => index >= 0 && index < m_materials.Count ? m_materials[index] : Material.DefaultMaterial;

    public int Add(Material material)
    {
      if (material == null)
        return -1;
      var copy = new Material(material);
      if (copy.Id == Guid.Empty || m_materials.Any(m => m.Id == copy.Id))
        copy.Id = Guid.NewGuid();
      copy.MaterialIndex = m_materials.Count;
      m_materials.Add(copy);
      m_doc.Modified = true;
      RhinoDoc.OnMaterialTableEvent(new MaterialTableEventArgs(m_doc, MaterialTableEventType.Added, copy.MaterialIndex, null));
      return copy.MaterialIndex;
    }

    public int Find(Guid materialId, bool ignoreDeletedMaterials)
    {
      return m_materials.FindIndex(m => m.Id == materialId && !(ignoreDeletedMaterials && m.IsDeleted));
    }

    public bool Modify(Material newSettings, int materialIndex, bool quiet)
    {
      if (materialIndex < 0 || materialIndex >= m_materials.Count || newSettings == null)
        return false;
      Material old = m_materials[materialIndex];
      var copy = new Material(newSettings) { Id = old.Id };
      copy.MaterialIndex = materialIndex;
      m_materials[materialIndex] = copy;
      m_doc.Modified = true;
      RhinoDoc.OnMaterialTableEvent(new MaterialTableEventArgs(m_doc, MaterialTableEventType.Modified, materialIndex, old));
      return true;
    }

    public IEnumerator<Material> GetEnumerator()
    {
      return m_materials.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_materials.GetEnumerator();
    }
  }

  public class ViewTable : IEnumerable<RhinoView>
  {
    readonly RhinoDoc m_doc;
    readonly List<RhinoView> m_views = new List<RhinoView>();
    RhinoView m_active;

    internal ViewTable(RhinoDoc doc)
    {
      m_doc = doc;
    }

    public RhinoView ActiveView
    {
      get { return m_active; }
      set
      {
        if (value == null || value == m_active || !m_views.Contains(value))
          return;
        m_active = value;
        RhinoView.OnSetActive(value);
      }
    }

    public int Count => m_views.Count;

    internal RhinoView Add(string name, bool perspective, Vector3d direction)
    {
      var view = new RhinoView(m_doc, name);
      ViewportInfo info = view.MainViewport.Info;
      info.IsPerspectiveProjection = perspective;
      info.CameraLocation = Point3d.Origin - direction * 30.0;
      info.SetCameraDirection(direction);
      if (!perspective)
      {
        info.SetFrustum(-10, 10, -7.5, 7.5, 0.1, 1000);
      }
      m_views.Add(view);
      RhinoView.OnCreate(view);
      if (m_active == null)
        ActiveView = view;
      return view;
    }

    public RhinoView Find(Guid mainViewportId)
    {
      return m_views.FirstOrDefault(v => v.MainViewport.Id == mainViewportId);
    }

    public RhinoView Find(string mainViewportName, bool compareCaptions)
    {
      return m_views.FirstOrDefault(v => string.Equals(v.MainViewport.Name, mainViewportName, StringComparison.OrdinalIgnoreCase));
    }

    public RhinoView[] GetViewList(bool includeStandardViews, bool includePageViews)
    {
      // Page views are never listed in this stub, whatever includePageViews says; Rhino lists them
      // when it is true.
      return includeStandardViews ? m_views.ToArray() : new RhinoView[0];
    }

    public void Redraw()
    {
      foreach (RhinoView view in m_views)
        view.Redraw();
    }

    internal void Close()
    {
      foreach (RhinoView view in m_views.ToArray())
        RhinoView.OnDestroy(view);
      m_views.Clear();
      m_active = null;
    }

    public IEnumerator<RhinoView> GetEnumerator()
    {
      return m_views.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_views.GetEnumerator();
    }
  }

  public class ViewInfo
  {
    internal ViewInfo(string name, ViewportInfo viewport)
    {
      Name = name;
      Viewport = viewport;
    }

    public string Name { get; set; }
    public ViewportInfo Viewport { get; }
  }

  public class NamedViewTable : IEnumerable<ViewInfo>
  {
    readonly List<ViewInfo> m_views = new List<ViewInfo>();

    public int Count => m_views.Count;

    public ViewInfo this[int index] => m_views[index];

    internal void Add(ViewInfo info) => m_views.Add(info);

    public int FindByName(string name)
    {
      return m_views.FindIndex(v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    public IEnumerator<ViewInfo> GetEnumerator()
    {
      return m_views.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_views.GetEnumerator();
    }
  }

  public class BitmapEntry
  {
    internal BitmapEntry(string fileName, byte[] data)
    {
      FileName = fileName;
      Data = data;
    }

    public string FileName { get; }
    internal byte[] Data { get; }

    public bool Save(string filename)
    {
      File.WriteAllBytes(filename, Data);
      return true;
    }
  }

  // Images kept inside the document, by the file name they came from.
  public class BitmapTable : IEnumerable<BitmapEntry>
  {
    readonly List<BitmapEntry> m_entries = new List<BitmapEntry>();

    public int AddBitmap(string bitmapFilename, bool replaceExisting)
    {
      if (!File.Exists(bitmapFilename))
        return -1;
      int index = m_entries.FindIndex(e => SameName(e.FileName, bitmapFilename));
      if (index >= 0 && !replaceExisting)
        return index;
      var entry = new BitmapEntry(bitmapFilename, File.ReadAllBytes(bitmapFilename));
      if (index >= 0)
        m_entries[index] = entry;
      else
        m_entries.Add(entry);
      return index >= 0 ? index : m_entries.Count - 1;
    }

    internal void Add(BitmapEntry entry) => m_entries.Add(entry);

    static bool SameName(string a, string b)
    {
      return string.Equals(Path.GetFileName(a), Path.GetFileName(b), StringComparison.OrdinalIgnoreCase);
    }

    // The embedded image of that name; with createFile it is written to a temporary file, whose path
    // is handed back.
    public BitmapEntry Find(string name, bool createFile, out string fileName)
    {
      fileName = null;
      BitmapEntry entry = m_entries.FirstOrDefault(e => SameName(e.FileName, name));
      if (entry == null)
        return null;
      if (createFile)
      {
        string dir = Path.Combine(Path.GetTempPath(), "HostStandIn", "EmbeddedFiles");
        Directory.CreateDirectory(dir);
        fileName = Path.Combine(dir, Path.GetFileName(entry.FileName));
        entry.Save(fileName);
      }
      return entry;
    }

    public bool DeleteBitmap(string bitmapName)
    {
      return m_entries.RemoveAll(e => SameName(e.FileName, bitmapName)) > 0;
    }

    public IEnumerator<BitmapEntry> GetEnumerator()
    {
      return m_entries.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_entries.GetEnumerator();
    }
  }

  public class InstanceDefinitionTable : IEnumerable<InstanceDefinition>
  {
    readonly RhinoDoc m_doc;
    readonly List<InstanceDefinition> m_definitions = new List<InstanceDefinition>();

    internal InstanceDefinitionTable(RhinoDoc doc)
    {
      m_doc = doc;
    }

    public int Count => m_definitions.Count;

    public InstanceDefinition this[int index] => m_definitions[index];

    public InstanceDefinition Find(Guid instanceId, bool ignoreDeletedInstanceDefinitions)
    {
      return m_definitions.FirstOrDefault(d => d.Id == instanceId && !(ignoreDeletedInstanceDefinitions && d.IsDeleted));
    }

    public IEnumerator<InstanceDefinition> GetEnumerator()
    {
      return m_definitions.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_definitions.GetEnumerator();
    }
  }
}
