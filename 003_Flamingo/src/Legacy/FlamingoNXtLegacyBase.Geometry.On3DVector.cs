using System;
using System.Reflection;
using Rhino.Geometry;

namespace Flamingo.Legacy
{

  /// <summary>
  /// Wraps the legacy double-precision vector. Unlike the float types, it goes through lower-case
  /// properties x, y and z instead of fields.
  /// </summary>
  internal class On3DVector : FlamingoNXtLegacyBase
  {
    #region Private Constants
    private const string LEGACY_TYPE_STRING = "MIROZO.OpenNURBS.On3dVector";
    #endregion

    #region Constructors

    public On3DVector(object legacyObject, bool isDisposable)
      : base(legacyObject, isDisposable)
    {
    }

    public On3DVector()
      : base(Activator.CreateInstance(FlamingoNXtUtil.On3DVectorType, new object[] { }), true)
    {
    }

    /// <summary>
    /// Creates an owned legacy vector and copies the components into it.
    /// </summary>
    public On3DVector(Vector3d srouce)
      : base(Activator.CreateInstance(FlamingoNXtUtil.On3DVectorType, new object[] { }), true)
    {
      Vector3D = srouce;
    }

    #endregion

    #region Properties

    public override string LegacyTypeName => LEGACY_TYPE_STRING;

    #endregion

    #region Public Functions

    /// <summary> Gets an On3DVector as a Vector3D. </summary>
    /// <returns> A Vector3d with the vector's components. </returns>
    public static Vector3d Vector3DFromOn3DVector(object obj)
    {
      // The unset single-precision vector is returned here, widened to Vector3d.
      if (null == obj)
        return FlamingoGeometry.UnsetVector3F;

      // A Vector3d passed in comes back unchanged, so callers may pass either form.
      if (obj is Vector3d)
        return (Vector3d)obj;

      var type = FlamingoNXtUtil.On3DVectorType;

      if (null == type || !obj.GetType().IsAssignableFrom(type))
        return FlamingoGeometry.UnsetVector3F;

      // Borrowed wrapper: obj is not disposed of.
      using (var legacy_vector = new On3DVector(obj, false))
        return legacy_vector.Vector3D;
    }

    #endregion

    #region Private Properties

    private Vector3d Vector3D
    {
      get
      {
        return new Vector3d(X, Y, Z);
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
      // A value the setter cannot take is dropped without an error.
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

    #region Private Variables
    /// <summary>
    /// Getter and setter methods each have their own cache per axis.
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
