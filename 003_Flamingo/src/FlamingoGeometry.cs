/*
 * Supplies the native library's unset sentinel numbers, the unset points, vectors and colour built
 * from them, and a helper that turns a circle into a triangle-fan mesh. The scalar sentinels are
 * fetched once through UnsafeNativeMethods when the class is initialised. Static fields initialise
 * in textual order, so the three scalars must stay declared above the composites that reuse them.
 */
using Rhino.Geometry;
using Rhino.Display;

namespace Flamingo
{
  public static class FlamingoGeometry
  {
    public static readonly float UnsetFloat = UnsafeNativeMethods.Geometry_UnsetSingle();
    public static readonly double UnsetDouble = UnsafeNativeMethods.Geometry_UnsetDouble();
    public static readonly int UnsetInt = UnsafeNativeMethods.Geometry_UnsetInt();

    public static readonly Point2f UnsetPoint2F = new Point2f(UnsetFloat, UnsetFloat);
    public static readonly Point2d UnsetPoint2D = new Point2d(UnsetDouble, UnsetDouble);
    public static readonly Point3f UnsetPoint3F = new Point3f(UnsetFloat, UnsetFloat, UnsetFloat);
    public static readonly Point3d UnsetPoint3D = new Point3d(UnsetDouble, UnsetDouble, UnsetDouble);
    public static readonly Vector3f UnsetVector3F = new Vector3f(UnsetFloat, UnsetFloat, UnsetFloat);
    public static readonly Vector3d UnsetVector3D = new Vector3d(UnsetDouble, UnsetDouble, UnsetDouble);

    public static readonly Color4f UnsetColor = new Color4f(UnsetFloat, UnsetFloat, UnsetFloat, UnsetFloat);

    public static Mesh MeshFromCircle(Circle circle, int facets)
    {
      Mesh mesh = new Mesh();
      Vector3f vectorForMeshFromCircle = Convert.ToVector3F(circle.Normal);
      mesh.Vertices.Add(Convert.ToPoint3F(circle.Center));
      mesh.TextureCoordinates.Add(new Point2f(0.5f, 0.5f));
      mesh.Normals.Add(vectorForMeshFromCircle);
      Interval interval = new Interval(0, 2 * System.Math.PI);

      // Rim vertices are added from i = facets down to 1, so the circle is walked backwards. With
      // facets = 4, rim vertices 1 to 4 sit at fractions 1.0, 0.75, 0.5 and 0.25 of 2π; 1.0 is the
      // same point as angle 0.
      for (double i = facets; i > 0; --i)
      {
        double segmentPosition = i / facets;
        Point3d newPoint = circle.PointAt(interval.ParameterAt(segmentPosition));
        mesh.Vertices.Add(Convert.ToPoint3F(newPoint));
        double angle = i / facets * 2 * System.Math.PI;
        // Maps the same angle onto a circle of radius 0.5 centred at (0.5, 0.5) in texture space,
        // matching the centre vertex's (0.5, 0.5).
        mesh.TextureCoordinates.Add(new Point2f((float) (System.Math.Cos(angle)/2 + 0.5), (float) (System.Math.Sin(angle)/2 + 0.5)));
        mesh.Normals.Add(vectorForMeshFromCircle);
      }

      // Sizing the face list first lets SetFace write each face by index.
      mesh.Faces.Count = facets;
      MeshFace newFace = MeshFace.Unset;

      // Each triangle joins centre vertex 0 to two neighbouring rim vertices, and the last one
      // wraps back to rim vertex 1. For facets = 4 this gives (0,1,2), (0,2,3), (0,3,4) and
      // (0,4,1).
      for (int i = 1; i <= facets; ++i)
      {
        if (facets == i)
          newFace.Set(0, i, 1);
        else
          newFace.Set(0, i, i + 1);

        mesh.Faces.SetFace(i - 1, newFace);
      }

      return mesh;
    }

  }
}
