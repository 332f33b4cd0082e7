using System;
using System.Linq;
using FlamingoNXtNet;
using MIROZO.OpenNURBS;
using TallaVel;
using Xunit;

namespace Flamingo.Tests.Old
{
  // 006's decals: their copies, and the handles of a cylinder decal's edit.
  public class DecalTests : IDisposable
  {
    readonly Old006Session m_session = Old006Session.Start();

    public void Dispose()
    {
      Old006Session.Stop(m_session);
    }

    [Fact]
    public void DecalCopiesTakeTheFrameAndKeepItApartFromTheSource()
    {
      // A planar decal with depth (0,0,5): a copy takes that depth, and a copy's frame then set
      // anew leaves the source's at location (1,2,3), width (2,0,0), height (0,3,0), depth (0,0,5).
      double[] source = { 1, 2, 3, 2, 0, 0, 0, 3, 0, 0, 0, 5 };
      Assert.Equal(source, m_session.PlanarDecalCopy("constructor")[0]);
      foreach (string copy in new[] { "constructor", "FlamingoCopyFrom as MArDecal", "CopyTo" })
        Assert.Equal(source, m_session.PlanarDecalCopy(copy)[1]);
    }

    [Fact]
    public void CylinderDecalsReInitializedHandlesFollowTheNewCylinder()
    {
      double[][] handles = m_session.CylinderDecalAxisHandlesAfterReInitialize(new double[] { 10, 0, 0 });
      Assert.Equal(handles[1], handles[0]);
      // A corner of a quarter turn, 4 high, is dragged on a band as high as a full turn of that shape: 16.
      Assert.Equal(16, m_session.CylinderDecalCornerBandHeight(), 3);
    }
  }

  public sealed partial class Old006Session
  {
    // Takes object: a 006 type in the signature of a session member loads 006 into the tests' own
    // domain, where 005's user data classes of the same ids are then read as 006's.
    static double[] Frame(object frame)
    {
      var decal = (FlamingoNXtArDecal)frame;
      IOn3dPoint p = decal.ptLocation;
      On3dVector w = decal.vWidth, h = decal.vHeight, z = decal.vZHeight;
      return new[] { p.x, p.y, p.z, w.x, w.y, w.z, h.x, h.y, h.z, z.x, z.y, z.z };
    }

    /// <summary>
    /// A planar decal at (1,2,3), width (2,0,0), height (0,3,0) and depth (0,0,5) copied the way
    /// named, then the copy's frame set to a cylinder elsewhere: the copy's frame as copied, and
    /// the source's frame after, each as location, width, height, depth.
    /// </summary>
    public double[][] PlanarDecalCopy(string how)
    {
      var source = new FlamingoNXtArDecal();
      source.SetCylinder(new On3dPoint(0, 0, 0), new On3dVector(1, 0, 0), new On3dVector(0, 1, 0), 1, new On3dVector(0, 0, 5));
      source.Projection = (int)MArDecal.kProjection.kPlanar;
      source.SetPlanarFrame(new On3dPoint(1, 2, 3), new On3dVector(2, 0, 0), new On3dVector(0, 3, 0));
      FlamingoNXtArDecal copy;
      if (how == "constructor")
        copy = new FlamingoNXtArDecal(source);
      else
      {
        copy = new FlamingoNXtArDecal();
        if (how == "CopyTo")
          source.CopyTo(copy);
        else
          copy.FlamingoCopyFrom((MArDecal)source);
      }
      double[] copied = Frame(copy);
      copy.SetCylinder(new On3dPoint(7, 7, 7), new On3dVector(0, 1, 0), new On3dVector(1, 0, 0), 4, new On3dVector(0, 0, 9));
      return new[] { copied, Frame(source) };
    }

    /// <summary>
    /// A cylinder decal's edit handles made, then its cylinder moved to that location: the axis
    /// handles' points, and the axis sprites of the cylinder shown, each x, y, z for X, Y, Z.
    /// </summary>
    public double[][] CylinderDecalAxisHandlesAfterReInitialize(double[] location)
    {
      var decal = new FlamingoNXtArDecal();
      decal.Projection = (int)MArDecal.kProjection.kCylindrical;
      decal.SetCylinder(new On3dPoint(0, 0, 0), new On3dVector(1, 0, 0), new On3dVector(0, 1, 0), 2, new On3dVector(0, 0, 4));
      var get = new FlamingoNxtDecalCylinderMeshGetControlPoint(ref decal, false);
      get.ReInitialize(new On3dPoint(location[0], location[1], location[2]), new On3dVector(1, 0, 0), new On3dVector(0, 1, 0), 2, new On3dVector(0, 0, 4));
      Func<IOn3dPoint[], double[]> xyz = points => Array.ConvertAll(points, p => new[] { p.x, p.y, p.z }).SelectMany(c => c).ToArray();
      return new[]
      {
        xyz(new[] { get.ControlPointFromEnum(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_xaxis),
          get.ControlPointFromEnum(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_yaxis),
          get.ControlPointFromEnum(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_zaxis) }),
        xyz(new[] { get.DecalMesh.XAxisSprite, get.DecalMesh.YAxisSprite, get.DecalMesh.ZAxisSprite }),
      };
    }

    /// <summary>
    /// The height of the band that the top left corner of a quarter-turn cylinder decal (radius 2,
    /// height 4) is dragged on.
    /// </summary>
    public double CylinderDecalCornerBandHeight()
    {
      var decal = new FlamingoNXtArDecal();
      decal.Projection = (int)MArDecal.kProjection.kCylindrical;
      decal.SetCylinder(new On3dPoint(0, 0, 0), new On3dVector(1, 0, 0), new On3dVector(0, 1, 0), 2, new On3dVector(0, 0, 4));
      var get = new FlamingoNxtDecalCylinderMeshGetControlPoint(ref decal, false);
      return get.GetConstrainRefSurface(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_top_left).m_axis.Length();
    }
  }
}
