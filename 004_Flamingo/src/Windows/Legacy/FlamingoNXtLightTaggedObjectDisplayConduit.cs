/*
 * Draws guide geometry while Flamingo is the current render plug-in: wire line fans (plus a base
 * circle for spots) for non-light objects carrying Flamingo spot or directional light user data,
 * and translucent shaded meshes for document lights. Document, object, light-table and user-data
 * events keep two id-keyed dictionaries and a running bounding box current, and
 * CalculateBoundingBox merges that box into the view extents so the guides are not clipped.
 * Tagged-object geometry comes from GetLightPoints, which builds everything from the object's
 * bounding box, while light meshes are built lazily on first draw. Opening, creating or closing a
 * document resets all cached state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Flamingo.Geometry;
using Rhino;
using Rhino.Collections;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;

namespace Flamingo.Windows.Legacy
{
  internal class FlamingoNXtLightTaggedObjectDisplayConduit : DisplayConduit
  {
    public FlamingoNXtLightTaggedObjectDisplayConduit()
    {
      // Starts disabled; the static event subscriptions below run regardless, so the caches are
      // already filled when something enables the conduit.
      Enabled = false;

      RhinoDoc.CloseDocument += RhinoDocCloseDocument;
      RhinoDoc.NewDocument += RhinoDocNewDocument;
      RhinoDoc.BeginOpenDocument += RhinoDocBeginOpenDocument;

      RhinoDoc.AddRhinoObject += RhinoDocAddOrUnDeleteRhinoObject;
      RhinoDoc.UndeleteRhinoObject += RhinoDocAddOrUnDeleteRhinoObject;
      RhinoDoc.ReplaceRhinoObject += RhinoDocReplaceRhinoObject;
      RhinoDoc.DeleteRhinoObject += RhinoDocDeleteRhinoObject;
      RhinoDoc.ModifyObjectAttributes += RhinoDocModifyObjectAttributes;

      RhinoDoc.LightTableEvent += RhinoDocLightTableEvent;

      // Listen for changes made through the FlamingoNXt user data so
      // we can update the boundingbox calculation as needed
      FlamingoUserData.AttachedTo += FlamingoUserDataAttachedTo;
      FlamingoUserData.RemovedFrom += FlamingoUserDataRemovedFrom;
    }

    protected override void CalculateBoundingBox(CalculateBoundingBoxEventArgs e)
    {
      // The cached box only grows through unions; removing a tagged object does not shrink it, and
      // only a document reset empties it.
      base.CalculateBoundingBox(e);
      if (m_bounding_box.IsValid)
        e.BoundingBox.Union(m_bounding_box);
    }

    protected override void PreDrawObjects(DrawEventArgs e)
    {
      base.PreDrawObjects(e);

      // Cached data is kept when another renderer is current; it just isn't drawn.
      if (!FlamingonXtPlugIn.IsCurrentRenderPlugIn)
        return;

      var state = Rhino.ApplicationSettings.AppearanceSettings.GetCurrentState();
      // The wire color is re-read each frame, but RenderMaterial captures it only once, when the
      // material is first built.
      m_wire_color = state.LockedObjectColor;

      foreach (var item in TaggedLightDictionary.Where(item => null != item.Value))
        item.Value.Draw(e.Display, m_wire_color);
    }

    protected override void PostDrawObjects(DrawEventArgs e)
    {
      if (!FlamingonXtPlugIn.IsCurrentRenderPlugIn)
        return;

      base.PostDrawObjects(e);

      // LightMesh.Draw builds its mesh on demand, so the first frame after a light change pays for
      // the meshing.
      foreach (var item in RhinoLightMeshes)
        item.Value?.Draw(e.Display, RenderMaterial);
    }

    DisplayMaterial RenderMaterial
    {
      get
      {
        // Built once and cached; later changes to the locked-object color do not reach this
        // material.
        if (null != m_material) return m_material;

        using (var m = new Rhino.DocObjects.Material())
        {
          m.Transparency = 0.8;
          m.DiffuseColor = m_wire_color;
          m_material = new DisplayMaterial(m);
        }
        return m_material;
      }
    }

    void RhinoDocLightTableEvent(object sender, LightTableEventArgs e)
    {
      // Deletions are also identified through NewState, so an event without one is ignored
      // entirely.
      if (null == e.NewState) return;

      var id = e.NewState.Id;
      var exists = RhinoLightMeshes.TryGetValue(id, out var lmd);

      switch (e.EventType)
      {
        case LightTableEventType.Deleted:
          if (exists)
          {
            RhinoLightMeshes.Remove(id);
            lmd?.Dispose();
          }
          break;

        // Adds, modifications and undeletes land here: a missing or null entry gets a fresh
        // LightMesh, while an existing one only drops its mesh so the next draw rebuilds it from
        // the changed light.
        default:
          if (null == lmd)
            RhinoLightMeshes[id] = new LightMesh(e.Document.Objects.Find(id));
          else
            lmd.ClearMesh();
          break;
      }
    }

    void CheckTaggedLightAttributeChange(object sender, RhinoModifyObjectAttributesEventArgs e)
    {
      if (!IsTaggedLightObject(e.RhinoObject, out _, out _)) return;

      var old = e.OldAttributes;
      var attr = e.NewAttributes;

      // Only a change of the Visible attribute matters here; other attribute edits fall through to
      // the full recompute in the caller.
      if (old.Visible == attr.Visible) return;

      if (attr.Visible)
        CalcTaggedLightObjectBoundingBox(e.RhinoObject);
      else if (TaggedLightDictionary.ContainsKey(e.RhinoObject.Id))
        TaggedLightDictionary.Remove(e.RhinoObject.Id);
    }

    void RhinoDocModifyObjectAttributes(object sender, RhinoModifyObjectAttributesEventArgs e)
    {
      // The unconditional recompute that follows stores the drawing again for any tagged object,
      // so visibility is finally decided by TaggedLightObjectDrawing.Draw at draw time.
      CheckTaggedLightAttributeChange(sender, e);

      // Always do a bbox calc since a user might turn off the VISIBLE attribute
      CalcTaggedLightObjectBoundingBox(e.RhinoObject);
    }

    void FlamingoUserDataAttachedTo(object sender, FlamingoUserData.UserDataEventArgs e)
    {
      if (e.UserData is FlamingoLightUserData) CalcTaggedLightObjectBoundingBox(e.RhinoObject);
    }

    void FlamingoUserDataRemovedFrom(object sender, FlamingoUserData.UserDataEventArgs e)
    {
      if (e.UserData is FlamingoLightUserData && TaggedLightDictionary.ContainsKey(e.RhinoObject.Id))
        TaggedLightDictionary.Remove(e.RhinoObject.Id);
    }

    void RhinoDocDeleteRhinoObject(object sender, RhinoObjectEventArgs e)
    {
      // Only the tagged drawing is dropped here; light meshes are removed through the light-table
      // Deleted event.
      if (TaggedLightDictionary.ContainsKey(e.ObjectId)) TaggedLightDictionary.Remove(e.ObjectId);
    }

    void RhinoDocReplaceRhinoObject(object sender, RhinoReplaceObjectEventArgs e)
    {
      CalcTaggedLightObjectBoundingBox(e.NewRhinoObject);
    }

    void RhinoDocAddOrUnDeleteRhinoObject(object sender, RhinoObjectEventArgs e)
    {
      CalcTaggedLightObjectBoundingBox(e.TheObject);
    }

    void RhinoDocBeginOpenDocument(object sender, DocumentOpenEventArgs e)
    {
      // Merge and reference imports keep the existing caches; only a full open replaces them.
      if (e.Merge || e.Reference) return;
      OnRhinoDocClear();
    }

    void RhinoDocNewDocument(object sender, DocumentEventArgs e)
    {
      OnRhinoDocClear();
    }

    void RhinoDocCloseDocument(object sender, DocumentEventArgs e)
    {
      OnRhinoDocClear();
    }

    /// <summary>
    /// The bounding box, the tagged objects' drawings and the light meshes are reset.
    /// </summary>
    void OnRhinoDocClear()
    {
      m_bounding_box = BoundingBox.Empty;
      TaggedLightDictionary.Clear();
      ClearRhinoLightMeshes();
    }

    void ClearRhinoLightMeshes()
    {
      // Meshes are disposed before the dictionary is cleared, so their geometry is released rather
      // than just unreferenced.
      foreach (var item in RhinoLightMeshes.Where(item => null != item.Value))
        item.Value.Dispose();
      RhinoLightMeshes.Clear();
    }

    /// <summary>
    /// For tagged objects this stores the drawing and grows the cached box by its lines and circle;
    /// for any other object it drops a stale drawing and, if a light mesh has already been built,
    /// grows the box by that mesh.
    /// </summary>
    void CalcTaggedLightObjectBoundingBox(RhinoObject obj)
    {
      if (null == obj) return;

      // The object may be a tagged light object but the user
      // data is attached to the light...
      if (IsTaggedLightObject(obj, out _, out var t))
      {
        var bbox = BoundingBox.Empty;

        // One box per segment from Points[0]: a directional light has 2 points and gives one line,
        // a spot has 5 and gives four lines.
        for (var i = 1; i < t.Points.Count; i++)
        {
          var line = new Line(t.Points[0], t.Points[i]);
          var box = line.BoundingBox;

          if (box.IsValid)
          {
            // The first valid segment box seeds bbox; later ones are unioned into it.
            if (!bbox.IsValid) bbox = box;
            else bbox.Union(box);
          }
        }
        TaggedLightDictionary[obj.Id] = t;

        if (t.Circle.IsValid)
        {
          var box = t.Circle.BoundingBox;
          if (box.IsValid)
            bbox.Union(box);
        }

        if (m_bounding_box.IsValid)
          m_bounding_box.Union(bbox);
        else m_bounding_box = bbox;
      }
      else
      {
        if (TaggedLightDictionary.ContainsKey(obj.Id))
          TaggedLightDictionary.Remove(obj.Id);

        // Meshes exist only after a draw has built them, so a light that was never drawn adds
        // nothing to the box yet.
        var mesh = LightMeshFromDictionary(obj);
        if (null == mesh) return;

        var bbox = mesh.GetBoundingBox(true);
        if (!bbox.IsValid) return;

        if (m_bounding_box.IsValid)
          m_bounding_box.Union(bbox);
        else m_bounding_box = bbox;
      }
    }

    Mesh LightMeshFromDictionary(RhinoObject obj)
    {
      // A null object looks up Guid.Empty, which yields no mesh.
      var id = null == obj ? Guid.Empty : obj.Id;
      RhinoLightMeshes.TryGetValue(id, out var lmd);
      return lmd?.Mesh;
    }

    bool IsTaggedLightObject(RhinoObject obj, out FlamingoLightUserData userData, out TaggedLightObjectDrawing taggedLightObject)
    {
      userData = null;
      taggedLightObject = null;

      // Real light objects are rejected here; they are covered by the light-mesh path instead.
      if (null == obj || ObjectType.Light == obj.ObjectType)
        return false;

      userData = FlamingoLightUserData.GetFlamingoUserData(obj);
      if (null == userData || userData.AttachedToLight) return false;

      using (var fl = userData.GetFlamingoLight())
      {
        if (null == fl) return false;

        // Only spot and directional distributions produce a drawing; every other distribution
        // returns false.
        if (fl.Distribution == FlamingoLightDistribution.Spot ||
            fl.Distribution == FlamingoLightDistribution.Directional)
          return GetLightPoints(obj, fl, userData, out taggedLightObject);
      }
      return false;
    }

    /// <summary>
    /// Build local data for bounding box calcs, drawing,
    /// mesh creation, etc. etc.
    /// </summary>
    public static bool GetLightPoints(RhinoObject obj, FlamingoLight light, FlamingoLightUserData lonud, out TaggedLightObjectDrawing taggedLightObject)
    {
      taggedLightObject = null;

      if (null == obj || null == light)
        return false;

      var bbox = obj.Geometry.GetBoundingBox(true);
      if (!bbox.IsValid) return false;

      var ptOrigin = bbox.Center;
      // The direction stored in the user data wins over the light's own direction.
      var vDir = lonud?.Direction ?? light.Direction;
      vDir.Unitize();
      // Guide length equals the bounding-box diagonal: a unit cube gives about 1.732.
      vDir *= bbox.Diagonal.Length;

      taggedLightObject = new TaggedLightObjectDrawing(obj)
      {
        Points = new Point3dList()
      };

      taggedLightObject.Points.Add(ptOrigin);

      if (light.Distribution == FlamingoLightDistribution.Directional)
      {
        taggedLightObject.Points.Add(ptOrigin + vDir);
      }
      else
      {
        var plane = new Plane();

        // For a spot, the cone base plane sits on the axis and the beam angle sets where its edge
        // meets that plane.
        if (ConeBaseFromDirection(ptOrigin, vDir, bbox.Diagonal.Length, ref plane))
        {
          var pt = new Point3d();

          if (ConeBaseEdgePoint(light, ptOrigin, ref plane, ref pt))
          {
            taggedLightObject.Points.Add(pt);
          }
        }

        // Without a cone edge point (an object of no size) there is nothing to draw.
        if (taggedLightObject.Points.Count < 2)
          return false;
        // v runs from the origin to the first edge point; three 90° turns about the axis add the
        // other quarters, so Points[1] and Points[3] lie opposite each other.
        var v = new Vector3d(taggedLightObject.Points[1] - taggedLightObject.Points[0]);

        for (var i = 0; i < 3; i++)
        {
          v.Rotate(RhinoMath.ToRadians(90), vDir);
          taggedLightObject.Points.Add(ptOrigin + v);
        }

        // Half the distance between the opposite edge points is the radius, and stepping that far
        // from Points[1] toward Points[3] gives the circle centre, with the axis as the circle's
        // normal.
        v = taggedLightObject.Points[3] - taggedLightObject.Points[1];
        var dRadius = v.Length * 0.5;
        v.Unitize();
        taggedLightObject.Circle = new Circle(new Plane(taggedLightObject.Points[1] + v * dRadius, vDir), dRadius);
      }

      // A directional light always ends with 2 points, so it returns true here.
      return null != taggedLightObject.Points && taggedLightObject.Points.Count > 1;
    }

    /// <summary>
    /// The base-plane origin lies on the axis at nLen·cos45° from pt: v is tilted 45° off the axis,
    /// mirrored by a 180° turn about it, and the midpoint of the two tips is taken. With nLen 2
    /// this gives a point about 1.414 along the direction.
    /// </summary>
    public static bool ConeBaseFromDirection(Point3d pt, Vector3d vDirection, double nLen, ref Plane plane)
    {
      if (nLen <= 0) return false;

      var v = new Vector3d(vDirection);
      v.Unitize();
      var pln = new Plane(pt, v);

      v *= nLen;
      v.Rotate(RhinoMath.ToRadians(45), pln.YAxis);

      var temp = new Point3d(pt);
      var pt2 = temp + v;

      v.Rotate(RhinoMath.ToRadians(180), pln.Normal);
      v = temp + v - pt2;
      v *= 0.5;

      plane = new Plane(pt2 + v, pln.Normal);

      return true;
    }

    public static bool ConeBaseEdgePoint(FlamingoLight light, Point3d ptOrigin, ref Plane plane, ref Point3d result)
    {
      // Vector3d.Rotate takes radians, so half of Beam is applied as a radian angle.
      if (null == light || light.Distribution != FlamingoLightDistribution.Spot) return false;

      var v = new Vector3d(plane.Normal);
      v.Rotate(light.Beam * 0.5, plane.YAxis);

      var temp = new Point3d(ptOrigin);
      var ln = new Line(temp, temp + v);

      // dZ is the line parameter where the tilted ray meets the base plane; a parallel ray returns
      // false. With a half angle of 30° and the base 1 unit away, the edge lies about 0.577 from
      // the axis.
      if (!Intersection.LinePlane(ln, plane, out var dZ)) return false;

      result = plane.ClosestPoint(ln.PointAt(dZ));
      return result.IsValid;
    }

    /// <summary>
    /// We need to keep this lightweight so a dictionary is used for simple lookup of light drawing routines.
    /// </summary>
    protected readonly Dictionary<Guid, TaggedLightObjectDrawing> TaggedLightDictionary = new Dictionary<Guid, TaggedLightObjectDrawing>();

    /// <summary>
    /// Keyed by the light's id as reported by light-table events.
    /// </summary>
    protected readonly Dictionary<Guid, LightMesh> RhinoLightMeshes = new Dictionary<Guid, LightMesh>();

    BoundingBox m_bounding_box = BoundingBox.Empty;

    DisplayMaterial m_material;
    /// <summary>
    /// Stays empty until the first PreDrawObjects pass.
    /// </summary>
    Color m_wire_color = Color.Empty;
  }

  /// <summary>
  /// Stores the object id and the document's runtime serial number instead of references, so Object
  /// resolves afresh each time and yields null once the document is gone or the object is deleted.
  /// </summary>
  internal abstract class DrawLight
  {
    protected DrawLight(RhinoObject rhinoObject)
    {
      Id = rhinoObject.Id;
      DocumentRuntimeSerialNumber = rhinoObject.Document.RuntimeSerialNumber;
    }

    public uint DocumentRuntimeSerialNumber { get; }

    public RhinoDoc Document => RhinoDoc.FromRuntimeSerialNumber(DocumentRuntimeSerialNumber);

    public Guid Id { get; }

    public RhinoObject Object
    {
      get
      {
        var obj = Document?.Objects.Find(Id);
        var deleted = obj?.IsDeleted ?? true;
        return deleted ? null : obj;
      }
    }

    public bool Visible
    {
      get
      {
        var obj = Object;
        // Hidden objects still count as visible when the document's render settings use hidden
        // lights.
        return null != obj && (obj.Visible || (obj.Document?.RenderSettings.UseHiddenLights ?? false));
      }
    }
  }

  internal class TaggedLightObjectDrawing : DrawLight
  {
    public Point3dList Points;
    public Circle Circle = Circle.Unset;

    public TaggedLightObjectDrawing(RhinoObject rhinoObject) : base(rhinoObject) { }

    public void Draw(DisplayPipeline pl, Color wireColor)
    {
      if (null == pl || null == Points || !Visible)
        return;

      // The circle is drawn only when the pipeline has a viewport; the line fan does not need one.
      if (Circle.IsValid && null != pl.Viewport)
        pl.DrawCircle(Circle, wireColor);

      if (null == Points) return;

      for (var i = 1; i < Points.Count; i++)
        pl.DrawLine(Points[0], Points[i], wireColor);
    }
  }

  /// <summary>
  /// Owns its mesh: Dispose and ClearMesh both free it, but after ClearMesh the next Draw rebuilds
  /// it.
  /// </summary>
  internal class LightMesh : DrawLight, IDisposable
  {
    public LightMesh(RhinoObject light)
      : base(light)
    { }

    public void Draw(DisplayPipeline display, DisplayMaterial material)
    {
      if (!Visible) return;

      if (null == Mesh) UpdateMesh();
      if (null != Mesh) display?.DrawMeshShaded(Mesh, material);
    }

    public void Dispose()
    {
      Mesh?.Dispose();
      Mesh = null;
    }

    void UpdateMesh()
    {
      Mesh?.Dispose();
      // Yields null when the resolved object is missing or not a LightObject, and Draw then skips
      // shading.
      Mesh = FlamingoLight.MeshFromRhinoLight(Object as LightObject);
    }

    public void ClearMesh()
    {
      Mesh?.Dispose();
      Mesh = null;
    }

    public Mesh Mesh { get; private set; }
  }
}
