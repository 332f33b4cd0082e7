using System;
using System.Reflection;
using Rhino.Geometry;

namespace Flamingo.Legacy
{
  /// <summary>
  /// Wraps the legacy single-precision point type. Coordinates are read and written as fields named
  /// m_x and the like, or X and the like.
  /// </summary>
  internal class ArNxt3FPoint : FlamingoNXtLegacyBase
  {
    #region Private Constants
    private const string LEGACY_TYPE_STRING = "TallaVel.ArNxt3fPoint";
    #endregion

    #region Constructors

    /// <summary>
    /// isDisposable should be false when the legacy object belongs to someone else.
    /// </summary>
    public ArNxt3FPoint(object legacyObject, bool isDisposable)
      : base(legacyObject, isDisposable)
    {
    }

    /// <summary>
    /// Throws if the legacy point type could not be resolved, since CreateInstance gets a null
    /// type.
    /// </summary>
    public ArNxt3FPoint()
      : base(Activator.CreateInstance(FlamingoNXtUtil.ArNxt3FPointType, new object[] { }), true)
    {
    }

    /// <summary>
    /// Creates an owned legacy point and copies the coordinates into it.
    /// </summary>
    public ArNxt3FPoint(Point3f srouce)
      : base(Activator.CreateInstance(FlamingoNXtUtil.ArNxt3FPointType, new object[] { }), true)
    {
      Point3F = srouce;
    }

    #endregion

    #region Properties

    public override string LegacyTypeName => LEGACY_TYPE_STRING;

    #endregion

    #region Public Functions

    /// <summary>   Initializes an ArNxtPoint from a Rhino.Geometry.Point3f. </summary>
    /// <param name="point"> The object to be copied. </param>
    /// <returns>   An instance of an ArNxtPoint object. </returns>
    public static ArNxt3FPoint FromRhinoGeometryPoint3D(Point3f point)
    {
      // Each coordinate is written through reflection, one after another.
      return new ArNxt3FPoint
      {
        X = point.X,
        Y = point.Y,
        Z = point.Z
      };
    }


    /// <summary>   Initializes an ArNxtPoint from a Rhino.Geometry.Point3D. </summary>
    /// <param name="point"> The object to be copied. </param>
    /// <returns>   An instance of an ArNxtPoint object. </returns>
    public static ArNxt3FPoint FromRhinoGeometryPoint3D(Point3d point)
    {
      // Double to float loses precision, and values beyond the float range become infinity.
      return new ArNxt3FPoint
      {
        X = (float)point.X,
        Y = (float)point.Y,
        Z = (float)point.Z
      };
    }


    /// <summary> Gets an ArNxtPoint as a Point3F. </summary>
    /// <returns> A Point3f with the point's coordinates. </returns>
    public static Point3f Point3FFromArNxt3FPoint(object obj)
    {
      if (null == obj)
        return FlamingoGeometry.UnsetPoint3F;

      var type = FlamingoNXtUtil.ArNxt3FPointType;

      // Other types give the unset point rather than an exception. This includes a legacy point
      // passed as the wrong runtime type.
      if (null == type || !obj.GetType().IsAssignableFrom(type))
        return FlamingoGeometry.UnsetPoint3F;

      // A borrowed wrapper that does not own the object, so disposing of it leaves obj alone.
      using (var legacy_point = new ArNxt3FPoint(obj, false))
        return legacy_point.Point3F;
    }

    #endregion

    #region Private Properties

    private Point3f Point3F
    {
      get
      {
        return new Point3f(X, Y, Z);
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
    public float X
    {
      get
      {
        var value = GetLegacyMemberValue("m_x", "X", ref g_x);

        // A field that is missing or null reads as UnsetFloat and not as 0.
        return null == value ? FlamingoGeometry.UnsetFloat : (float)value;
      }
      // Failures are ignored, since the bool result of SetLegacyMemberValue is dropped.
      set { SetLegacyMemberValue("m_x", "X", ref g_x, value); }
    }


    /// <summary> Gets or sets the y coordinate. </summary>
    /// <value> The y coordinate. </value>
    public float Y
    {
      get
      {
        var value = GetLegacyMemberValue("m_y", "Y", ref g_y);

        return null == value ? FlamingoGeometry.UnsetFloat : (float)value;
      }
      set { SetLegacyMemberValue("m_y", "Y", ref g_y, value); }
    }


    /// <summary> Gets or sets the z coordinate. </summary>
    /// <value> The z coordinate. </value>
    public float Z
    {
      get
      {
        var value = GetLegacyMemberValue("m_z", "Z", ref g_z);

        return null == value ? FlamingoGeometry.UnsetFloat : (float)value;
      }
      set { SetLegacyMemberValue("m_z", "Z", ref g_z, value); }
    }

    #endregion

    #region Properties Variables
    /// <summary>
    /// Cached field lookups shared by all ArNxt3FPoint instances.
    /// </summary>
    private static MemberInfo g_x;
    private static MemberInfo g_y;
    private static MemberInfo g_z;
    #endregion
  }
}
