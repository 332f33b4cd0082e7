// Stand-in for the host's older .NET SDK: MRhinoDoc, the document, with its properties and tables, each a
// view on the host stand-in's document (RhinoDoc).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using MIROZO.OpenNURBS;
using Rhino;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Render;
using Rhino.Geometry;
using HostDoc = Rhino.RhinoDoc;

namespace MIROZO.Rhino
{
  public class IRhinoDoc
  {
    private static readonly ConditionalWeakTable<HostDoc, MRhinoDoc> m_wrappers = new ConditionalWeakTable<HostDoc, MRhinoDoc>();

    internal readonly HostDoc m_doc;

    internal IRhinoDoc(HostDoc doc)
    {
      m_doc = doc;
    }

    /// <summary>The one wrapper of a host document (null for null).</summary>
    internal static MRhinoDoc Wrap(HostDoc doc)
    {
      return null == doc ? null : m_wrappers.GetValue(doc, d => new MRhinoDoc(d));
    }

    public IRhinoLayerTable m_layer_table
    {
      get { return new IRhinoLayerTable(m_doc); }
    }
  }

  public class MRhinoDoc : IRhinoDoc
  {
    internal MRhinoDoc(HostDoc doc)
      : base(doc)
    {
    }

    public IRhinoMaterialTable m_material_table
    {
      get { return new IRhinoMaterialTable(m_doc); }
    }

    public IRhinoLightTable m_light_table
    {
      get { return new IRhinoLightTable(m_doc); }
    }

    public IRhinoInstanceDefinitionTable m_instance_definition_table
    {
      get { return new IRhinoInstanceDefinitionTable(m_doc); }
    }

    public MRhinoTextureMappingTable m_texture_mapping_table
    {
      get { return new MRhinoTextureMappingTable(m_doc); }
    }

    public IRhinoBitmapTable m_bitmap_table
    {
      get { return new IRhinoBitmapTable(m_doc); }
    }

    public MRhinoDocProperties Properties()
    {
      return new MRhinoDocProperties(m_doc);
    }

    /// <summary>The document's name (its file name without folder), or an empty string.</summary>
    public string GetTitle()
    {
      return m_doc.Name ?? string.Empty;
    }

    public string GetPathName()
    {
      return m_doc.Path ?? string.Empty;
    }

    public bool IsModified()
    {
      return m_doc.Modified;
    }

    public void SetModifiedFlag(bool bModified = true)
    {
      m_doc.Modified = bModified;
    }

    private readonly Stack<uint> m_undo_records = new Stack<uint>();

    /// <summary>Starts recording the changes that follow as one undo step; false when none starts.</summary>
    public bool BeginUndoRecord(string description)
    {
      uint serial = m_doc.BeginUndoRecord(description);
      if (0 == serial)
        return false;
      m_undo_records.Push(serial);
      return true;
    }

    /// <summary>Ends the undo step begun last.</summary>
    public bool EndUndoRecord()
    {
      return 0 != m_undo_records.Count && m_doc.EndUndoRecord(m_undo_records.Pop());
    }

    public void Redraw()
    {
      m_doc.Views.Redraw();
    }

    /// <summary>Throws away the render meshes, then redraws.</summary>
    public void Regen()
    {
      foreach (RhinoObject obj in m_doc.Objects.All)
        obj.ClearMeshes();
      Redraw();
    }

    public MRhinoObject LookupObject(Guid id)
    {
      return IRhinoObject.Wrap(m_doc.Objects.Find(id));
    }

    public MRhinoObject LookupObjectByRuntimeSerialNumber(uint serial_number)
    {
      return IRhinoObject.Wrap(m_doc.Objects.Find(serial_number));
    }

    public MRhinoObject AddMeshObject(IOnMesh mesh)
    {
      return LookupObject(m_doc.Objects.AddMesh(ToHostMesh(mesh)));
    }

    public MRhinoObject AddPointCloudObject(On3dPointArray points)
    {
      List<Point3d> list = new List<Point3d>();
      for (int i = 0; i < points.Count(); i++)
        list.Add(HostLink.ToHost(points[i]));
      return LookupObject(m_doc.Objects.AddPointCloud(list));
    }

    /// <summary>The host mesh of mesh, keeping the mesh's user data.</summary>
    private static Mesh ToHostMesh(IOnMesh mesh)
    {
      Mesh m = HostLink.ToHost(mesh);
      foreach (OnUserData ud in mesh.m_user_data.All())
        new HostUserDataStore(m.UserData).Attach(ud.Clone());
      return m;
    }

    /// <summary>Replaces the object's geometry with the mesh; the object after.</summary>
    public MRhinoObject ReplaceObject(IRhinoObjRef objref, IOnMesh mesh)
    {
      Guid id = objref.ObjectUuid();
      return m_doc.Objects.Replace(id, ToHostMesh(mesh)) ? LookupObject(id) : null;
    }

    public bool ReplaceObject(IRhinoObjRef objref, MRhinoObject new_object)
    {
      return m_doc.Objects.Replace(objref.ObjectUuid(), new_object.m_object.Geometry.Duplicate());
    }

    public bool ModifyObjectAttributes(IRhinoObjRef objref, IRhinoObjectAttributes new_attributes, bool bQuiet = false)
    {
      IRhinoObject obj = objref.Object();
      if (null == obj)
        return false;
      return m_doc.Objects.ModifyAttributes(obj.m_object, new_attributes.ToHost().Duplicate(), bQuiet);
    }

    /// <summary>The document's views (standard views, page views as asked).</summary>
    public int GetViewList(ref MRhinoView[] views, bool bIncludeStandardViews = true, bool bIncludePageViews = false)
    {
      views = Array.ConvertAll(m_doc.Views.GetViewList(bIncludeStandardViews, bIncludePageViews), v => MRhinoView.Wrap(v));
      return views.Length;
    }
  }

  public class MRhinoDocProperties : IDisposable
  {
    public void Dispose()
    {
    }

    private readonly HostDoc m_doc;

    internal MRhinoDocProperties(HostDoc doc)
    {
      m_doc = doc;
    }

    public IOn3dmRenderSettings RenderSettings()
    {
      global::Rhino.Render.RenderSettings rs = m_doc.RenderSettings;
      // Only these five fields come from the document; every other render setting keeps its
      // default here, unlike the SDK, which reports the document's full render settings.
      return new On3dmRenderSettings
      {
        m_bCustomImageSize = !rs.UseViewportSize,
        m_image_width = rs.ImageSize.Width,
        m_image_height = rs.ImageSize.Height,
        m_image_dpi = rs.ImageDpi,
        m_bUseHiddenLights = rs.UseHiddenLights
      };
    }

    public void SetRenderSettings(IOn3dmRenderSettings settings)
    {
      global::Rhino.Render.RenderSettings rs = new global::Rhino.Render.RenderSettings(m_doc.RenderSettings);
      rs.UseViewportSize = !settings.m_bCustomImageSize;
      rs.ImageSize = new Size(settings.m_image_width, settings.m_image_height);
      rs.ImageDpi = settings.m_image_dpi;
      rs.UseHiddenLights = settings.m_bUseHiddenLights;
      m_doc.RenderSettings = rs;
    }

    /// <summary>The settings render meshes are made with (the host keeps one set for all documents).</summary>
    public OnMeshParameters RenderMeshSettings()
    {
      // Always default parameters, whatever the document uses; the SDK returns the render mesh
      // settings actually in force.
      return new OnMeshParameters();
    }

    private static readonly KeyValuePair<UnitSystem, IOn.unit_system>[] m_units =
    {
      new KeyValuePair<UnitSystem, IOn.unit_system>(UnitSystem.Millimeters, IOn.unit_system.millimeters),
      new KeyValuePair<UnitSystem, IOn.unit_system>(UnitSystem.Centimeters, IOn.unit_system.centimeters),
      new KeyValuePair<UnitSystem, IOn.unit_system>(UnitSystem.Meters, IOn.unit_system.meters),
      new KeyValuePair<UnitSystem, IOn.unit_system>(UnitSystem.Kilometers, IOn.unit_system.kilometers),
      new KeyValuePair<UnitSystem, IOn.unit_system>(UnitSystem.Inches, IOn.unit_system.inches),
      new KeyValuePair<UnitSystem, IOn.unit_system>(UnitSystem.Feet, IOn.unit_system.feet),
      new KeyValuePair<UnitSystem, IOn.unit_system>(UnitSystem.Miles, IOn.unit_system.miles)
    };

    public IOn3dmUnitsAndTolerances ModelUnits()
    {
      return ModelUnitsAndTolerances();
    }

    public IOn3dmUnitsAndTolerances ModelUnitsAndTolerances()
    {
      // Only the unit system and absolute tolerance are read; the angle and relative tolerances
      // keep their defaults, and a unit missing from m_units comes back as no_unit_system, whereas
      // the SDK reports all of the document's values.
      On3dmUnitsAndTolerances u = new On3dmUnitsAndTolerances { m_unit_system = IOn.unit_system.no_unit_system, m_absolute_tolerance = m_doc.ModelAbsoluteTolerance };
      foreach (KeyValuePair<UnitSystem, IOn.unit_system> kv in m_units)
        if (kv.Key == m_doc.ModelUnitSystem)
          u.m_unit_system = kv.Value;
      return u;
    }

    public void SetModelUnitsAndTolerances(IOn3dmUnitsAndTolerances units, bool bScaleModel)
    {
      // bScaleModel is ignored, so geometry is never scaled, unlike the SDK when it is true; angle
      // and relative tolerances are not written, and a unit missing from m_units, other than
      // no_unit_system, leaves the model unit as it was.
      foreach (KeyValuePair<UnitSystem, IOn.unit_system> kv in m_units)
        if (kv.Value == units.m_unit_system)
          m_doc.ModelUnitSystem = kv.Key;
      if (IOn.unit_system.no_unit_system == units.m_unit_system)
        m_doc.ModelUnitSystem = UnitSystem.None;
      m_doc.ModelAbsoluteTolerance = units.m_absolute_tolerance;
    }

    /// <summary>The named view at index (null past the last one).</summary>
    public IOn3dmView NamedView(int index)
    {
      if (index < 0 || index >= m_doc.NamedViews.Count)
        return null;
      ViewInfo info = m_doc.NamedViews[index];
      return new On3dmView { m_name = info.Name, m_vp = HostLink.FromHost(info.Viewport) };
    }

    public IOn3dmView NamedView(string name)
    {
      return NamedView(m_doc.NamedViews.FindByName(name));
    }
  }

  /// <summary>Common part of the tables: the document they belong to.</summary>
  public abstract class MRhinoDocTable
  {
    internal readonly HostDoc m_doc;

    internal MRhinoDocTable(HostDoc doc)
    {
      m_doc = doc;
    }

    public MRhinoDoc Document()
    {
      return MRhinoDoc.Wrap(m_doc);
    }
  }

  /// <summary>A material of the document's material table (a copy; ModifyMaterial writes changes back).</summary>
  public class IRhinoMaterial : IOnMaterial
  {
    private readonly bool m_deleted;

    internal IRhinoMaterial(Material m, HostDoc doc)
    {
      HostLink.CopyFromHost(m, this);
      m_deleted = m.IsDeleted;
    }

    public bool IsDeleted()
    {
      return m_deleted;
    }

    /// <summary>Materials of reference (worksession) models; the stand-in has none.</summary>
    public bool IsReference()
    {
      return false;
    }
  }

  public class IRhinoMaterialTable : MRhinoDocTable
  {
    internal IRhinoMaterialTable(HostDoc doc)
      : base(doc)
    {
    }

    public IRhinoMaterial this[int index]
    {
      get { return new IRhinoMaterial(m_doc.Materials[index], m_doc); }
    }

    public int MaterialCount()
    {
      return m_doc.Materials.Count;
    }

    /// <summary>Adds a material; its index.</summary>
    public int AddMaterial(IOnMaterial material)
    {
      return m_doc.Materials.Add(HostLink.ToHost(material));
    }

    public bool ModifyMaterial(IOnMaterial material, int material_index, bool bQuiet = false)
    {
      return m_doc.Materials.Modify(HostLink.ToHost(material), material_index, bQuiet);
    }
  }

  /// <summary>A layer of the document's layer table (a copy; ModifyLayer writes changes back).</summary>
  public class IRhinoLayer : IOnLayer
  {
    private readonly bool m_reference;

    internal IRhinoLayer(Layer layer)
    {
      HostLink.CopyFromHost(layer, this);
      m_reference = layer.IsReference;
    }

    public bool IsReference()
    {
      return m_reference;
    }
  }

  public class IRhinoLayerTable : MRhinoDocTable
  {
    internal IRhinoLayerTable(HostDoc doc)
      : base(doc)
    {
    }

    public IRhinoLayer this[int index]
    {
      get { return new IRhinoLayer(m_doc.Layers[index]); }
    }

    public int LayerCount()
    {
      return m_doc.Layers.Count;
    }

    public bool ModifyLayer(IOnLayer layer, int layer_index, bool bQuiet = false)
    {
      Layer l = m_doc.Layers[layer_index].Duplicate();
      HostLink.ToHost(layer, l);
      return m_doc.Layers.Modify(l, layer_index, bQuiet);
    }
  }

  public class IRhinoLightTable : MRhinoDocTable
  {
    internal IRhinoLightTable(HostDoc doc)
      : base(doc)
    {
    }

    public IRhinoLight this[int index]
    {
      get { return (IRhinoLight)IRhinoObject.Wrap(m_doc.Lights[index]); }
    }

    public bool ModifyLight(IOnLight light, int light_index)
    {
      global::Rhino.Geometry.Light l = (global::Rhino.Geometry.Light)m_doc.Lights[light_index].LightGeometry.Duplicate();
      HostLink.ToHost(light, l);
      return m_doc.Lights.Modify(light_index, l);
    }
  }

  public class IRhinoInstanceDefinitionTable : MRhinoDocTable
  {
    internal IRhinoInstanceDefinitionTable(HostDoc doc)
      : base(doc)
    {
    }

    public MRhinoInstanceDefinition this[int index]
    {
      get { return new MRhinoInstanceDefinition(m_doc.InstanceDefinitions[index]); }
    }

    /// <summary>The index of the definition with this id, or -1.</summary>
    public int FindInstanceDefinition(Guid id)
    {
      for (int i = 0; i < m_doc.InstanceDefinitions.Count; i++)
        if (m_doc.InstanceDefinitions[i].Id == id && !m_doc.InstanceDefinitions[i].IsDeleted)
          return i;
      return -1;
    }
  }

  public class IRhinoTextureMappingTable : MRhinoDocTable
  {
    internal IRhinoTextureMappingTable(HostDoc doc)
      : base(doc)
    {
    }
  }

  public class MRhinoTextureMappingTable : IRhinoTextureMappingTable
  {
    internal MRhinoTextureMappingTable(HostDoc doc)
      : base(doc)
    {
    }

    /// <summary>The mapping with this id used by an object of the document.</summary>
    public bool GetTextureMapping(ref Guid mapping_id, ref OnTextureMapping mapping)
    {
      foreach (RhinoObject obj in m_doc.Objects.All)
      {
        foreach (int channel in obj.GetTextureChannels())
        {
          Transform xform;
          TextureMapping m = obj.GetTextureMapping(channel, out xform);
          if (null != m && m.Id == mapping_id)
          {
            mapping = HostLink.FromHost(m);
            return true;
          }
        }
      }
      return false;
    }
  }

  /// <summary>A bitmap kept in the document.</summary>
  public class IRhinoBitmap
  {
    private readonly BitmapEntry m_entry;

    internal IRhinoBitmap(BitmapEntry entry)
    {
      m_entry = entry;
    }

    public bool ExportToFile(string filename)
    {
      return m_entry.Save(filename);
    }
  }

  public class IRhinoBitmapTable : MRhinoDocTable
  {
    internal IRhinoBitmapTable(HostDoc doc)
      : base(doc)
    {
    }

    /// <summary>The bitmap with this name (or file name), or null.</summary>
    public IRhinoBitmap Bitmap(string name)
    {
      string file;
      BitmapEntry entry = m_doc.Bitmaps.Find(name, false, out file);
      return null == entry ? null : new IRhinoBitmap(entry);
    }

    public bool DeleteBitmap(string name)
    {
      return m_doc.Bitmaps.DeleteBitmap(name);
    }
  }

  /// <summary>Tables whose events watchers receive but which the stand-in does not keep.</summary>
  public class IRhinoLinetypeTable
  {
  }

  public class IRhinoGroupTable
  {
  }

  public class IRhinoFontTable
  {
  }

  public class IRhinoDimStyleTable
  {
  }

  public class IRhinoHatchPatternTable
  {
  }
}
