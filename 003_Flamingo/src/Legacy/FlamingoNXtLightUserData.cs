/*
 * Reads and writes the direction and radius of a legacy light user-data object attached to a Rhino
 * object. Unlike the other wrappers, its lookup caches are instance fields, so each wrapper makes
 * its own lookups. The getter and setter of each property keep separate slots.
 */
#pragma warning disable 1591

using System.Reflection;
using Rhino.Geometry;

namespace Flamingo.Legacy
{
  /// <summary>
  /// Flamingo Light Source custom OnUserData class.
  /// </summary>
  class FlamingoNXtLightUserData : FlamingoNXtOnUserData
  {
    const string LEGACY_TYPE_STRING = @"FlamingoNXtNet.CFlamingoNXtLightOnUserData";

    private FlamingoNXtLightUserData(object legacyObject, bool isDisposable)
      : base(legacyObject, isDisposable)
    { }

    public override string LegacyTypeName
    {
      get { return LEGACY_TYPE_STRING; }
    }

    public static new FlamingoNXtLightUserData FromObject(Rhino.DocObjects.ObjRef objRef)
    {
      return FromObject<FlamingoNXtLightUserData>(LEGACY_TYPE_STRING, objRef);
    }

    public static new FlamingoNXtLightUserData FromObject(Rhino.DocObjects.RhinoObject rhinoObject)
    {
      return FromObject<FlamingoNXtLightUserData>(LEGACY_TYPE_STRING, rhinoObject);
    }

    #region Light Source members

    public Vector3d Direction
    {
      get { return On3DVector.Vector3DFromOn3DVector(GetLegacyMemberValue("m_direction", "Direction", ref m_get_direction)); }
      // Writes go straight to the legacy object; nothing is kept on this side.
      set { SetLegacyMemberValue("m_direction", "Direction", ref m_set_direction, value); }
    }

    public double Radius
    {
      get
      {
        object rad = GetLegacyMemberValue("m_radius", "Radius", ref m_get_radius);
        // A missing radius reads as FlamingoGeometry.UnsetDouble instead of 0.
        return ( null == rad ) ? FlamingoGeometry.UnsetDouble : (double)rad;
      }
      set { SetLegacyMemberValue("m_radius", "Radius", ref m_set_radius, value); }
    }

    /// <summary>
    /// Per-instance lookup slots, handed by reference to the base get and set helpers.
    /// </summary>
    MemberInfo m_get_direction;
    MemberInfo m_set_direction;
    MemberInfo m_get_radius;
    MemberInfo m_set_radius;

    #endregion
  }
}
