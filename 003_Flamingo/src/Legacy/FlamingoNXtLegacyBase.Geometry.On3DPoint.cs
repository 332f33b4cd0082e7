using System;
using System.Reflection;
using Rhino.Geometry;

namespace Flamingo.Legacy
{

  /// <summary>
  /// Wraps the legacy double-precision point through the properties x, y and z.
  /// </summary>
  internal class On3DPoint : FlamingoNXtLegacyBase
  {
    #region Private Constants
    private const string LEGACY_TYPE_STRING = "MIROZO.OpenNURBS.On3dPoint";
    #endregion

    #region Constructors

    public On3DPoint(object legacyObject, bool isDisposable)
      : base(legacyObject, isDisposable)
    {
    }

    public On3DPoint()
      : base(Activator.CreateInstance(FlamingoNXtUtil.On3DPointType, new object[] { }), true)
    {
    }

    /// <summary>
    /// Creates an owned legacy point and copies the coordinates into it.
    /// </summary>
    public On3DPoint(Point3d srouce)
      : base(Activator.CreateInstance(FlamingoNXtUtil.On3DPointType, new object[] { }), true)
    {
      Point3D = srouce;
    }

    #endregion

    #region Properties

    public override string LegacyTypeName => LEGACY_TYPE_STRING;

    #endregion

    #region Public Functions

    /// <summary> Gets an On3DPoint as a Point3D. </summary>
    /// <returns> A Point3d with the point's coordinates. </returns>
    public static Point3d Point3DFromOn3DPoint(object obj)
    {
      if (null == obj)
        return FlamingoGeometry.UnsetPoint3D;

      // A Point3d passed in comes back unchanged.
      if (obj is Point3d)
        return (Point3d)obj;

      var type = FlamingoNXtUtil.On3DPointType;

      // A wrong type gives UnsetPoint3D.
      if (null == type || !obj.GetType().IsAssignableFrom(type))
        return FlamingoGeometry.UnsetPoint3D;

      // Borrowed wrapper: obj is not disposed of.
      using (var legacy_vector = new On3DPoint(obj, false))
        return legacy_vector.Point3D;
    }

    #endregion

    #region Private Properties

    private Point3d Point3D
    {
      get
      {
        return new Point3d(X, Y, Z);
      }
      set
      {
        X = value.X;
        Y = value.Y;
        Z = value.Z;
      }
    }

    #endregion
    #region Public Properties

    /// <summary> Gets or sets the x coordinate. </summary>
    /// <value> The x coordinate. </value>
    public double X
    {
      get
      {
        var value = GetLegacayPropertyValue("x", ref g_x);

        // A missing property reads as UnsetDouble.
        return null == value ? FlamingoGeometry.UnsetDouble : (double)value;
      }
      set { SetLegacayPropertyValue("x", ref g_set_x, value); }
    }


    /// <summary> Gets or sets the y coordinate. </summary>
    /// <value> The y coordinate. </value>
    public double Y
    {
      get
      {
        var value = GetLegacayPropertyValue("y", ref g_y);

        return null == value ? FlamingoGeometry.UnsetDouble : (double)value;
      }
      set { SetLegacayPropertyValue("y", ref g_set_y, value); }
    }


    /// <summary> Gets or sets the z coordinate. </summary>
    /// <value> The z coordinate. </value>
    public double Z
    {
      get
      {
        var value = GetLegacayPropertyValue("z", ref g_z);

        return null == value ? FlamingoGeometry.UnsetDouble : (double)value;
      }
      set { SetLegacayPropertyValue("z", ref g_set_z, value); }
    }

    #endregion

    #region Properties Variables
    /// <summary>
    /// The getters and the setters each keep their own cached method.
    /// </summary>
    private static MethodInfo g_x;
    private static MethodInfo g_y;
    private static MethodInfo g_z;
    private static MethodInfo g_set_x;
    private static MethodInfo g_set_y;
    private static MethodInfo g_set_z;
    #endregion
  }
}
