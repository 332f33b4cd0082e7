// Stand-in for the host's older .NET SDK: geometry of the geometry library (MIROZO.OpenNURBS): the common
// base with its user data, meshes, breps and surfaces of revolution, computed for real (breps and
// surfaces are kept as their tessellation).
using System;
using System.Collections.Generic;

namespace MIROZO.OpenNURBS
{
  /// <summary>Where an object's user data lives: here, or in the host object it stands for.</summary>
  internal interface IUserDataStore
  {
    OnUserData Find(Guid id);

    bool Attach(OnUserData ud);

    bool Detach(OnUserData ud);

    IEnumerable<OnUserData> All();
  }

  internal class LocalUserDataStore : IUserDataStore
  {
    private readonly List<OnUserData> m_list = new List<OnUserData>();

    public OnUserData Find(Guid id)
    {
      return m_list.Find(u => u.UserDataClassUuid() == id);
    }

    public bool Attach(OnUserData ud)
    {
      if (null == ud || m_list.Contains(ud) || null != Find(ud.UserDataClassUuid()))
        return false;
      m_list.Add(ud);
      return true;
    }

    public bool Detach(OnUserData ud)
    {
      return m_list.Remove(ud);
    }

    public IEnumerable<OnUserData> All()
    {
      return m_list;
    }
  }

  public class IOnObject
  {
    internal IUserDataStore m_user_data = new LocalUserDataStore();

    public OnUserData GetUserData(Guid userdata_uuid)
    {
      return m_user_data.Find(userdata_uuid);
    }

    public bool AttachUserData(OnUserData ud)
    {
      return m_user_data.Attach(ud);
    }

    public bool DetachUserData(OnUserData ud)
    {
      return m_user_data.Detach(ud);
    }

    /// <summary>Gives the copy its own copies of this object's user data.</summary>
    internal void CopyUserDataTo(IOnObject copy)
    {
      foreach (OnUserData ud in m_user_data.All())
        copy.m_user_data.Attach(ud.Clone());
    }
  }

  public class IOnGeometry : IOnObject
  {
    public virtual bool IsValid()
    {
      return true;
    }

    public virtual bool GetBoundingBox(ref OnBoundingBox bbox, bool bGrowBox = false)
    {
      return false;
    }

    public bool GetTightBoundingBox(ref OnBoundingBox bbox, bool bGrowBox = false)
    {
      return GetBoundingBox(ref bbox, bGrowBox);
    }

    /// <summary>Transforms the geometry and tells its user data.</summary>
    public virtual bool Transform(IOnXform xform)
    {
      ValueTypes.Xform x = new ValueTypes.Xform(xform);
      foreach (OnUserData ud in m_user_data.All())
        ud.Transform(x);
      return true;
    }

    internal static bool Grow(ref OnBoundingBox bbox, bool bGrowBox, OnBoundingBox box)
    {
      if (null == bbox || !bGrowBox)
        bbox = new OnBoundingBox();
      bbox.Union(box);
      return bbox.IsValid();
    }
  }

  /// <summary>Which part of an object (the stand-in's objects are picked whole).</summary>
  public class IOnCOMPONENT_INDEX
  {
  }

  public class OnCOMPONENT_INDEX : IOnCOMPONENT_INDEX
  {
  }

  public class IOnMesh : IOnGeometry
  {
    public ArrayOn3fPoint m_V = new ArrayOn3fPoint();
    public ArrayOn3fVector m_N = new ArrayOn3fVector();
    public ArrayOn2fPoint m_T = new ArrayOn2fPoint();
    public ArrayOnMeshFace m_F = new ArrayOnMeshFace();
    public ArrayOn3fVector m_FN = new ArrayOn3fVector();
    public ArrayOn2dPoint m_S = new ArrayOn2dPoint();

    public int VertexCount()
    {
      return m_V.Count();
    }

    public bool HasTextureCoordinates()
    {
      return m_T.Count() == m_V.Count() && 0 < m_T.Count();
    }

    /// <summary>Valid: has faces whose indexes all name vertexes.</summary>
    public override bool IsValid()
    {
      int n = m_V.Count();
      if (0 == n || 0 == m_F.Count())
        return false;
      for (int i = 0; i < m_F.Count(); i++)
        foreach (int v in m_F[i].vi)
          if (v < 0 || v >= n)
            return false;
      return true;
    }

    public override bool GetBoundingBox(ref OnBoundingBox bbox, bool bGrowBox = false)
    {
      OnBoundingBox box = new OnBoundingBox();
      for (int i = 0; i < m_V.Count(); i++)
        box.Set(new On3dPoint(m_V[i]), true);
      return Grow(ref bbox, bGrowBox, box);
    }

    /// <summary>The closest point on the mesh's triangles.</summary>
    public On3dPoint ClosestPointTo(IOn3dPoint point)
    {
      On3dPoint best = null;
      double dist = double.MaxValue;
      for (int i = 0; i < m_F.Count(); i++)
      {
        int[] v = m_F[i].vi;
        for (int t = 0; t < (v[2] == v[3] ? 1 : 2); t++)
        {
          On3dPoint q = OnUtil.ClosestPointOnTriangle(point, new On3dPoint(m_V[v[0]]), new On3dPoint(m_V[v[1 + t]]), new On3dPoint(m_V[v[2 + t]]));
          double d = q.DistanceTo(point);
          if (d < dist)
          {
            dist = d;
            best = q;
          }
        }
      }
      return best ?? new On3dPoint(point);
    }
  }

  public class OnMesh : IOnMesh
  {
    public OnMesh()
    {
    }

    public OnMesh(IOnMesh mesh)
    {
      Append(mesh);
      mesh.CopyUserDataTo(this);
    }

    /// <summary>Adds mesh's vertexes, normals, texture coordinates and faces to this one.</summary>
    public void Append(IOnMesh mesh)
    {
      int n = m_V.Count();
      for (int i = 0; i < mesh.m_V.Count(); i++)
        m_V.Append(mesh.m_V[i]);
      for (int i = 0; i < mesh.m_N.Count(); i++)
        m_N.Append(mesh.m_N[i]);
      for (int i = 0; i < mesh.m_T.Count(); i++)
        m_T.Append(mesh.m_T[i].x, mesh.m_T[i].y);
      for (int i = 0; i < mesh.m_F.Count(); i++)
      {
        int[] v = mesh.m_F[i].vi;
        m_F.AppendQuad(v[0] + n, v[1] + n, v[2] + n, v[3] + n);
      }
      for (int i = 0; i < mesh.m_FN.Count(); i++)
        m_FN.Append(mesh.m_FN[i]);
    }

    public void Destroy()
    {
      m_V.Destroy();
      m_N.Destroy();
      m_T.Destroy();
      m_F.Destroy();
      m_FN.Destroy();
      m_S.Destroy();
    }

    public bool ComputeFaceNormals()
    {
      m_FN.Destroy();
      for (int i = 0; i < m_F.Count(); i++)
      {
        int[] v = m_F[i].vi;
        On3dVector n = OnUtil.ON_CrossProduct(new On3dPoint(m_V[v[2]]) - new On3dPoint(m_V[v[0]]), new On3dPoint(m_V[v[3]]) - new On3dPoint(m_V[v[1]]));
        n.Unitize();
        m_FN.Append(n);
      }
      return true;
    }

    public bool ComputeVertexNormals()
    {
      ComputeFaceNormals();
      On3dVector[] sum = new On3dVector[m_V.Count()];
      for (int i = 0; i < sum.Length; i++)
        sum[i] = new On3dVector();
      for (int i = 0; i < m_F.Count(); i++)
        foreach (int v in new HashSet<int>(m_F[i].vi))
          sum[v] = sum[v] + new On3dVector(m_FN[i].x, m_FN[i].y, m_FN[i].z);
      m_N.Destroy();
      foreach (On3dVector n in sum)
      {
        n.Unitize();
        m_N.Append(n);
      }
      return true;
    }

    public override bool Transform(IOnXform xform)
    {
      for (int i = 0; i < m_V.Count(); i++)
        m_V[i].Transform(xform);
      for (int i = 0; i < m_N.Count(); i++)
      {
        m_N[i].Transform(xform);
        m_N[i].Unitize();
      }
      for (int i = 0; i < m_FN.Count(); i++)
      {
        m_FN[i].Transform(xform);
        m_FN[i].Unitize();
      }
      return base.Transform(xform);
    }

    /// <summary>
    /// Does nothing in this stub; the SDK's Dispose releases the native mesh.
    /// </summary>
    public void Dispose()
    {
    }
  }

  public class OnLineCurve : IOnGeometry
  {
    public OnLine m_line = new OnLine();

    public OnLineCurve(IOn3dPoint from, IOn3dPoint to)
    {
      m_line = new OnLine(from, to);
    }

    public On3dPoint PointAt(double t)
    {
      return m_line.PointAt(t);
    }

    public override bool GetBoundingBox(ref OnBoundingBox bbox, bool bGrowBox = false)
    {
      OnBoundingBox box = new OnBoundingBox();
      box.Set(m_line.from, true);
      box.Set(m_line.to, true);
      return Grow(ref bbox, bGrowBox, box);
    }

    public override bool Transform(IOnXform xform)
    {
      m_line.Transform(xform);
      return base.Transform(xform);
    }
  }

  /// <summary>A profile line turned about an axis through an angle interval.</summary>
  public class OnRevSurface : IOnGeometry
  {
    public OnLineCurve m_curve;
    public OnLine m_axis = new OnLine();
    public OnInterval m_angle = new OnInterval(0.0, 2.0 * Math.PI);

    public static OnRevSurface New()
    {
      return new OnRevSurface();
    }

    public bool SetAngleRadians(double start_angle_radians, double end_angle_radians)
    {
      if (end_angle_radians <= start_angle_radians)
        return false;
      m_angle = new OnInterval(start_angle_radians, end_angle_radians);
      return true;
    }

    public override bool IsValid()
    {
      return null != m_curve && m_axis.Length() > 0.0 && m_angle.Length() > 0.0;
    }

    /// <summary>The point of the profile at t (0..1) turned by angle about the axis.</summary>
    public On3dPoint PointAt(double angle, double t)
    {
      OnXform rot = new OnXform();
      rot.Rotation(angle, m_axis.Direction(), m_axis.from);
      return rot * m_curve.PointAt(t);
    }

    /// <summary>A grid of quads: 32 steps around, one along the profile.</summary>
    internal OnMesh Tessellate()
    {
      OnMesh mesh = new OnMesh();
      const int steps = 32;
      for (int i = 0; i <= steps; i++)
      {
        double a = m_angle.ParameterAt((double)i / steps);
        mesh.m_V.Append(PointAt(a, 0.0));
        mesh.m_V.Append(PointAt(a, 1.0));
        mesh.m_T.Append((float)i / steps, 0f);
        mesh.m_T.Append((float)i / steps, 1f);
      }
      for (int i = 0; i < steps; i++)
        mesh.m_F.AppendQuad(2 * i, 2 * i + 2, 2 * i + 3, 2 * i + 1);
      mesh.ComputeVertexNormals();
      return mesh;
    }

    public override bool GetBoundingBox(ref OnBoundingBox bbox, bool bGrowBox = false)
    {
      return IsValid() && Tessellate().GetBoundingBox(ref bbox, bGrowBox);
    }
  }

  public class IOnBrep : IOnGeometry
  {
    /// <summary>The brep's faces as a mesh.</summary>
    internal OnMesh m_mesh = new OnMesh();

    public override bool IsValid()
    {
      return m_mesh.IsValid();
    }

    public override bool GetBoundingBox(ref OnBoundingBox bbox, bool bGrowBox = false)
    {
      return m_mesh.GetBoundingBox(ref bbox, bGrowBox);
    }

    public On3dPoint ClosestPointTo(IOn3dPoint point)
    {
      return m_mesh.ClosestPointTo(point);
    }
  }

  public class OnBrep : IOnBrep
  {
    public OnBrep()
    {
    }

    public OnBrep(IOnBrep brep)
    {
      m_mesh = new OnMesh(brep.m_mesh);
      brep.CopyUserDataTo(this);
    }

    internal OnBrep(OnMesh mesh)
    {
      m_mesh = mesh;
    }

    public override bool Transform(IOnXform xform)
    {
      m_mesh.Transform(xform);
      return base.Transform(xform);
    }
  }

  /// <summary>How finely render meshes are made (compared by value).</summary>
  public class OnMeshParameters
  {
    public double m_tolerance;
    public double m_relative_tolerance;
    public double m_min_edge_length;
    public double m_max_edge_length;
    public double m_refine_angle;
    public int m_grid_min_count;
    public bool m_bRefine = true;
    public bool m_bJaggedSeams;
    public bool m_bSimplePlanes;

    public OnMeshParameters()
    {
    }

    public OnMeshParameters(OnMeshParameters mp)
    {
      m_tolerance = mp.m_tolerance;
      m_relative_tolerance = mp.m_relative_tolerance;
      m_min_edge_length = mp.m_min_edge_length;
      m_max_edge_length = mp.m_max_edge_length;
      m_refine_angle = mp.m_refine_angle;
      m_grid_min_count = mp.m_grid_min_count;
      m_bRefine = mp.m_bRefine;
      m_bJaggedSeams = mp.m_bJaggedSeams;
      m_bSimplePlanes = mp.m_bSimplePlanes;
    }

    public override bool Equals(object obj)
    {
      OnMeshParameters mp = obj as OnMeshParameters;
      return null != mp && mp.m_tolerance == m_tolerance && mp.m_relative_tolerance == m_relative_tolerance &&
        mp.m_min_edge_length == m_min_edge_length && mp.m_max_edge_length == m_max_edge_length &&
        mp.m_refine_angle == m_refine_angle && mp.m_grid_min_count == m_grid_min_count && mp.m_bRefine == m_bRefine &&
        mp.m_bJaggedSeams == m_bJaggedSeams && mp.m_bSimplePlanes == m_bSimplePlanes;
    }

    public override int GetHashCode()
    {
      return m_tolerance.GetHashCode() ^ m_max_edge_length.GetHashCode() ^ m_grid_min_count;
    }

    public static bool operator ==(OnMeshParameters a, OnMeshParameters b)
    {
      return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
    }

    public static bool operator !=(OnMeshParameters a, OnMeshParameters b)
    {
      return !(a == b);
    }
  }
}
