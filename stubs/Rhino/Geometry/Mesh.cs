// Stand-in for the host CAD program's API (Rhino.Geometry.Mesh and its lists): a plain polygon mesh.
using System;
using System.Collections;
using System.Collections.Generic;
using Rhino.DocObjects;
using Rhino.Geometry.Collections;
using Rhino.Render;

namespace Rhino.Geometry
{
  public enum MeshType
  {
    Render = 1
  }

  [Serializable]
  public struct MeshFace
  {
    public int A;
    public int B;
    public int C;
    public int D;

    public MeshFace(int a, int b, int c) : this(a, b, c, c)
    {
    }

    public MeshFace(int a, int b, int c, int d)
    {
      A = a;
      B = b;
      C = c;
      D = d;
    }

    public static MeshFace Unset => new MeshFace(-1, -1, -1, -1);

    public bool IsQuad => C != D;

    public void Set(int a, int b, int c)
    {
      Set(a, b, c, c);
    }

    public void Set(int a, int b, int c, int d)
    {
      A = a;
      B = b;
      C = c;
      D = d;
    }
  }

  public class MeshingParameters
  {
    public static MeshingParameters Default => new MeshingParameters();

    /// <summary>
    /// The document is ignored and default parameters come back, while Rhino returns that
    /// document's current meshing settings.
    /// </summary>
    public static MeshingParameters DocumentCurrentSetting(RhinoDoc doc)
    {
      return new MeshingParameters();
    }
  }

  [Serializable]
  public class Mesh : GeometryBase
  {
    readonly Dictionary<Guid, CachedTextureCoordinates> m_cached_tcs = new Dictionary<Guid, CachedTextureCoordinates>();

    public Mesh()
    {
    }

    public MeshVertexList Vertices { get; } = new MeshVertexList();
    public MeshFaceList Faces { get; } = new MeshFaceList();
    public MeshVertexNormalList Normals { get; } = new MeshVertexNormalList();
    public MeshFaceNormalList FaceNormals { get; } = new MeshFaceNormalList();
    public MeshTextureCoordinateList TextureCoordinates { get; } = new MeshTextureCoordinateList();

    public override BoundingBox GetBoundingBox(bool accurate)
    {
      BoundingBox box = BoundingBox.Empty;
      foreach (var v in Vertices)
        box.Union(v);
      return box;
    }

    public override bool Transform(Transform xform)
    {
      for (int i = 0; i < Vertices.Count; i++)
      {
        Point3f v = Vertices[i];
        v.Transform(xform);
        Vertices[i] = v;
      }
      // Face normals are left as they were, so after a rotation they no longer match the faces.
      // Rhino keeps face normals in step with the transformed vertices.
      for (int i = 0; i < Normals.Count; i++)
      {
        Vector3f n = Normals[i];
        n.Transform(xform);
        n.Unitize();
        Normals[i] = n;
      }
      return base.Transform(xform);
    }

    public override GeometryBase Duplicate()
    {
      var copy = new Mesh();
      copy.Vertices.Items.AddRange(Vertices.Items);
      copy.Faces.Items.AddRange(Faces.Items);
      copy.Normals.Items.AddRange(Normals.Items);
      copy.FaceNormals.Items.AddRange(FaceNormals.Items);
      copy.TextureCoordinates.Items.AddRange(TextureCoordinates.Items);
      CopyUserDataTo(copy);
      return copy;
    }

    // Texture coordinates of `mapping` seen through `xform` (texture space from mesh space), kept
    // under the mapping's id.
    public void SetCachedTextureCoordinates(TextureMapping mapping, ref Transform xform)
    {
      var tcs = new List<Point3d>(Vertices.Count);
      for (int i = 0; i < Vertices.Count; i++)
      {
        Point3d p = Vertices[i];
        Vector3d n = i < Normals.Count ? Normals[i] : Vector3d.ZAxis;
        tcs.Add(mapping.Evaluate(xform * p, n));
      }
      m_cached_tcs[mapping.Id] = new CachedTextureCoordinates(mapping.Id, tcs);
    }

    public CachedTextureCoordinates GetCachedTextureCoordinates(Guid textureMappingId)
    {
      CachedTextureCoordinates tcs;
      return m_cached_tcs.TryGetValue(textureMappingId, out tcs) ? tcs : null;
    }

    /// <summary>
    /// The counts are ignored, so each side is always a single quad with its own four vertices (24
    /// vertices, 6 faces). Rhino subdivides each side by xCount, yCount and zCount.
    /// </summary>
    public static Mesh CreateFromBox(BoundingBox box, int xCount, int yCount, int zCount)
    {
      var mesh = new Mesh();
      Point3d[] c = box.GetCorners();
      int[][] sides =
      {
        new[] { 0, 2, 3, 1 }, new[] { 4, 5, 7, 6 }, new[] { 0, 1, 5, 4 },
        new[] { 2, 6, 7, 3 }, new[] { 0, 4, 6, 2 }, new[] { 1, 3, 7, 5 }
      };
      foreach (int[] side in sides)
      {
        int first = mesh.Vertices.Count;
        Vector3d normal = Vector3d.CrossProduct(c[side[1]] - c[side[0]], c[side[3]] - c[side[0]]);
        normal.Unitize();
        for (int i = 0; i < 4; i++)
        {
          mesh.Vertices.Add(c[side[i]]);
          mesh.Normals.Add(normal);
          mesh.TextureCoordinates.Add(i == 1 || i == 2 ? 1.0 : 0.0, i >= 2 ? 1.0 : 0.0);
        }
        mesh.Faces.AddFace(first, first + 1, first + 2, first + 3);
      }
      return mesh;
    }

    public static Mesh CreateFromSphere(Sphere sphere, int xCount, int yCount)
    {
      var mesh = new Mesh();
      Plane plane = sphere.EquatorialPlane;
      xCount = Math.Max(3, xCount);
      yCount = Math.Max(2, yCount);
      for (int j = 0; j <= yCount; j++)
      {
        double v = -Math.PI / 2 + Math.PI * j / yCount;
        for (int i = 0; i <= xCount; i++)
        {
          double u = 2 * Math.PI * i / xCount;
          Vector3d n = plane.XAxis * (Math.Cos(v) * Math.Cos(u)) + plane.YAxis * (Math.Cos(v) * Math.Sin(u)) + plane.ZAxis * Math.Sin(v);
          mesh.Vertices.Add(plane.Origin + n * sphere.Radius);
          mesh.Normals.Add(n);
          mesh.TextureCoordinates.Add((double)i / xCount, (double)j / yCount);
        }
      }
      for (int j = 0; j < yCount; j++)
        for (int i = 0; i < xCount; i++)
        {
          int a = j * (xCount + 1) + i;
          mesh.Faces.AddFace(a, a + 1, a + xCount + 2, a + xCount + 1);
        }
      return mesh;
    }

    public static Mesh CreateFromCylinder(Cylinder cylinder, int vertical, int around)
    {
      var mesh = new Mesh();
      Circle circle = cylinder.BaseCircle;
      Plane plane = circle.Plane;
      vertical = Math.Max(1, vertical);
      around = Math.Max(3, around);
      for (int j = 0; j <= vertical; j++)
      {
        double h = cylinder.Height1 + (cylinder.Height2 - cylinder.Height1) * j / vertical;
        for (int i = 0; i <= around; i++)
        {
          double u = 2 * Math.PI * i / around;
          Vector3d n = plane.XAxis * Math.Cos(u) + plane.YAxis * Math.Sin(u);
          mesh.Vertices.Add(plane.Origin + n * circle.Radius + plane.ZAxis * h);
          mesh.Normals.Add(n);
          mesh.TextureCoordinates.Add((double)i / around, (double)j / vertical);
        }
      }
      for (int j = 0; j < vertical; j++)
        for (int i = 0; i < around; i++)
        {
          int a = j * (around + 1) + i;
          mesh.Faces.AddFace(a, a + 1, a + around + 2, a + around + 1);
        }
      return mesh;
    }
  }
}

namespace Rhino.Geometry.Collections
{
  // A list of items that the mesh owns; the lists below add the helpers the code calls.
  public class MeshList<T> : IEnumerable<T>
  {
    internal readonly List<T> Items = new List<T>();

    // Setting the count drops items from the end or adds default ones.
    public int Count
    {
      get { return Items.Count; }
      set
      {
        if (value < Items.Count)
          Items.RemoveRange(value, Items.Count - value);
        while (Items.Count < value)
          Items.Add(default(T));
      }
    }

    public T this[int index]
    {
      get { return Items[index]; }
      set { Items[index] = value; }
    }

    public void Clear()
    {
      Items.Clear();
    }

    public IEnumerator<T> GetEnumerator()
    {
      return Items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return Items.GetEnumerator();
    }
  }

  public class MeshVertexList : MeshList<Point3f>
  {
    public int Add(float x, float y, float z)
    {
      Items.Add(new Point3f(x, y, z));
      return Items.Count - 1;
    }

    public int Add(double x, double y, double z)
    {
      return Add((float)x, (float)y, (float)z);
    }

    public int Add(Point3f vertex)
    {
      Items.Add(vertex);
      return Items.Count - 1;
    }

    public int Add(Point3d vertex)
    {
      return Add(vertex.X, vertex.Y, vertex.Z);
    }
  }

  public class MeshFaceList : MeshList<MeshFace>
  {
    public int AddFace(MeshFace face)
    {
      Items.Add(face);
      return Items.Count - 1;
    }

    public int AddFace(int a, int b, int c, int d)
    {
      return AddFace(new MeshFace(a, b, c, d));
    }

    public bool SetFace(int index, MeshFace face)
    {
      if (index < 0 || index >= Items.Count)
        return false;
      Items[index] = face;
      return true;
    }
  }

  public class MeshVertexNormalList : MeshList<Vector3f>
  {
    public int Add(Vector3f normal)
    {
      Items.Add(normal);
      return Items.Count - 1;
    }

    public int Add(double x, double y, double z)
    {
      return Add(new Vector3f((float)x, (float)y, (float)z));
    }

    public int Add(Vector3d normal)
    {
      return Add(normal.X, normal.Y, normal.Z);
    }
  }

  public class MeshFaceNormalList : MeshList<Vector3f>
  {
    public int AddFaceNormal(Vector3f normal)
    {
      Items.Add(normal);
      return Items.Count - 1;
    }
  }

  public class MeshTextureCoordinateList : MeshList<Point2f>
  {
    public int Add(Point2f tc)
    {
      Items.Add(tc);
      return Items.Count - 1;
    }

    public int Add(float s, float t)
    {
      return Add(new Point2f(s, t));
    }

    public int Add(double s, double t)
    {
      return Add(new Point2f(s, t));
    }
  }
}
