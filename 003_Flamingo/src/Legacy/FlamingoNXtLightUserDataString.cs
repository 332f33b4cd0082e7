/*
 * Reads the light user data that FlamingoNXtUtil.GetLightUserDataString returns for a Rhino object
 * and exposes its light, its IES flag and its light-to-IES conversion. FromObject is the only way
 * in, since the constructor is private, and it wraps the legacy object without taking ownership.
 */
using System.Reflection;
using Rhino.DocObjects;

namespace Flamingo.Legacy
{
  internal class FlamingoNXtLightUserDataString : FlamingoNXtLegacyBase
  {
    #region Private Constants
    private const string LEGACY_TYPE_STRING = "FlamingoNXtNet.CFlamingoNXtLightUserData";
    #endregion

    #region Constructors
    private FlamingoNXtLightUserDataString(object legacyObject, bool isDisposable)
      : base(legacyObject, isDisposable)
    {
    }
    #endregion

    #region Properties
    public override string LegacyTypeName => LEGACY_TYPE_STRING;


    public FlamingoNXtLight Light
    {
      get
      {
        // Wrapped with isDisposable false, so disposing the returned light leaves the user data's
        // own light intact.
        var legacy_light = GetLegacayPropertyValue("FlamingoNXtArLight", ref g_light_method);

        return null != legacy_light ? new FlamingoNXtLight(legacy_light, false) : null;
      }
    }

    public bool UseIesFile
    {
      get
      {
        var value = GetLegacayPropertyValue("UseIESFile", ref g_use_ies_file);
        return null != value && (bool)value;
      }
    }

    #endregion

    #region Functions

    public bool ConvertLightToIes(FlamingoNXtLight light)
    {
      if (null == light)
        return false;

      // The method is found by name alone and called with the other light's legacy object; false
      // comes back for a null light, a missing method or a null result.
      var rc = InvokeLegacyMethod("ConvertLightToIES", ref g_convert_light_to_ies,
        new object[] { light.LegacyObject });

      return null != rc && (bool)rc;
    }

    #endregion

    #region Public Functions
    public static FlamingoNXtLightUserDataString FromObject(ObjRef objRef)
    {
      // A null ObjRef gives null; otherwise the referenced RhinoObject goes through the overload
      // below.
      return null == objRef ? null : FromObject(objRef.Object());
    }

    public static FlamingoNXtLightUserDataString FromObject(RhinoObject rhinoObject)
    {
      var legacy_user_data = FlamingoNXtUtil.GetLightUserDataString(rhinoObject);

      return null == legacy_user_data ? null : new FlamingoNXtLightUserDataString(legacy_user_data, false);
    }
    #endregion
    #region Private Variables
    private static MethodInfo g_light_method;
    private static MethodInfo g_use_ies_file;
    private static MethodInfo g_convert_light_to_ies;
    #endregion
  }
}
