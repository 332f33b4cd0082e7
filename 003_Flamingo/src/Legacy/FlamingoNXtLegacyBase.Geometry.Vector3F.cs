using System;
using System.Reflection;
using Rhino.Geometry;

namespace Flamingo.Legacy
{

  /// <summary>
  /// Wraps the legacy single-precision vector type, with the same field layout as ArNxt3FPoint.
  /// </summary>
  internal class ArNxt3FVector : FlamingoNXtLegacyBase
  {
    #region Private Constants
    private const string LEGACY_TYPE_STRING = "TallaVel.ArNxt3fVector";
    #endregion

    #region Constructors

    public ArNxt3FVector(object legacyObject, bool isDisposable)
      : base(legacyObject, isDisposable)
    {
    }

    public ArNxt3FVector()
      : base(Activator.CreateInstance(FlamingoNXtUtil.ArNxt3FVectorType, new object[] { }), true)
    {
    }

    /// <summary>
    /// Creates an owned legacy vector and copies the components into it.
    /// </summary>
    public ArNxt3FVector(Vector3f srouce)
      : base(Activator.CreateInstance(FlamingoNXtUtil.ArNxt3FVectorType, new object[] { }), true)
    {
      Vector3F = srouce;
    }

    #endregion

    #region Properties

    public override string LegacyTypeName => LEGACY_TYPE_STRING;

    #endregion

    #region Public Functions

    /// <summary> Gets an ArNxtVector as a Vector3F. </summary>
    /// <returns> A Vector3f with the vector's components. </returns>
    public static Vector3f Vector3FFromArNxt3FVector(object obj)
    {
      if (null == obj)
        return FlamingoGeometry.UnsetVector3F;

      var type = FlamingoNXtUtil.ArNxt3FVectorType;

      // A wrong type gives UnsetVector3F instead of an exception.
      if (null == type || !obj.GetType().IsAssignableFrom(type))
        return FlamingoGeometry.UnsetVector3F;

      // Borrowed wrapper: obj is not disposed of.
      using (var legacy_vector = new ArNxt3FVector(obj, false))
        return legacy_vector.Vector3F;
    }

    #endregion

    #region Private Properties

    private Vector3f Vector3F
    {
      get
      {
        return new Vector3f(X, Y, Z);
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

        // A missing field reads as UnsetFloat.
        return null == value ? FlamingoGeometry.UnsetFloat : (float)value;
      }
      // A failed write goes unnoticed.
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

    #region Private Variables
    /// <summary>
    /// Field lookups shared by every ArNxt3FVector.
    /// </summary>
    private static MemberInfo g_x;
    private static MemberInfo g_y;
    private static MemberInfo g_z;
    #endregion
  }
}
