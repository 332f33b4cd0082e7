/*
 * Finds the legacy plug-in and toolkit assemblies and their types by reflection, so the code can
 * call into them without a compile-time reference. Assemblies are found by plug-in id or by
 * file-name prefix among the assemblies loaded in the AppDomain. Types and methods are then
 * resolved from them by name. Every result is cached in a static field, and a lookup that finds
 * nothing leaves its cache null, so the next access searches again. The user-data calls chain
 * these together: the method comes from UtilType, which comes from Assembly, and
 * MRhinoObjRefFromId builds an argument of whichever type that method's parameter takes.
 */
using System;
using System.IO;
using System.Reflection;
using Flamingo.nXt.Common.Annotations;
using Rhino.DocObjects;

namespace Flamingo.Legacy {
  internal static class FlamingoNXtUtil {
    /// <summary>
    /// Cached type that supplies ActiveDoc, GetLightUserData and GetObjectUserData; stays null
    /// until Assembly and the type lookup both succeed.
    /// </summary>
    [CanBeNull]
    private static Type g_util_type;
    private static Type g_arnxt_3_f_point_type;
    private static Type g_arnxt3_f_vector_type;
    private static Type g_irhino_obj_ref_type;
    private static Type g_on3_d_vector_type;
    private static Type g_on3_d_point_type;
    private static Type g_mrhino_obj_ref_type;
    private static Type g_onxform_type;

    private static MethodInfo g_active_doc;
    private static MethodInfo g_get_light_user_data;
    private static MethodInfo g_get_object_user_data;

    /// <summary>
    /// Cached legacy plug-in assembly; while it is null, each access to Assembly may load the
    /// plug-in and rescans the loaded assemblies.
    /// </summary>
    private static Assembly g_assembly;
    private static Assembly g_rhino_dot_net_assembly;
    private static Assembly g_arnxt_toolkit_dot_net_assembly;
    private static object g_rhino_app;

    /// <summary>
    /// Tries three sources in order: an optional load of the legacy plug-in, the loaded plug-in
    /// found by its id, and then a file-name scan of the AppDomain.
    /// </summary>
    public static Assembly Assembly {
      get {
        if (null != g_assembly)
          return g_assembly;

        // With the setting on, a load is attempted on every access that has not yet found the
        // assembly.
        if (Settings.AutoLoadLegacyPlugIn)
          LoadLegacyPlugIn();

        // Look for the loaded FlamingoNXtNet plug-in
        var flg = Rhino.PlugIns.PlugIn.Find(FlamingoNXtPlugInIds.nXt);
        if (null != flg) {
          g_assembly = flg.GetType().Assembly;
          return g_assembly;
        }

        // Search the assemblies loaded in the current domain
        var app_domain = AppDomain.CurrentDomain;
        var assemblies = app_domain.GetAssemblies();

        foreach (var assembly in assemblies) {
          try {
            // Location is unusable for dynamic assemblies, and an assembly loaded from bytes has
            // an empty Location, which the whitespace check skips.
            if (assembly.IsDynamic)
              continue;

            var file_name = Path.GetFileName(assembly.Location);
            if (string.IsNullOrWhiteSpace(file_name))
              continue;

            // Either prefix matches, case-insensitively. The first match in load order wins.
            if (!file_name.StartsWith("FlamingonXtNet", StringComparison.InvariantCultureIgnoreCase) &&
              !file_name.StartsWith("Flamingo.Legacy", StringComparison.InvariantCultureIgnoreCase))
              continue;

            g_assembly = assembly;
            break;
          }
          catch (NotSupportedException) {
            // Catches NotSupportedException from Location for any assembly the IsDynamic check
            // lets through.
            continue;
          }
        }

        return g_assembly;
      }
    }

    public static Assembly RhinoDotNetAssembly {
      get {
        if (null != g_rhino_dot_net_assembly)
          return g_rhino_dot_net_assembly;

        var app_domain = AppDomain.CurrentDomain;
        var assemblies = app_domain.GetAssemblies();
        foreach (var assembly in assemblies) {
          if (null == assembly || assembly.IsDynamic)
            continue;

          var file_name = Path.GetFileName(assembly.Location);
          if (string.IsNullOrWhiteSpace(file_name))
            continue;

          // Requires both the prefix and a .dll ending, case-insensitively.
          if (!file_name.StartsWith("Rhino_DotNet", StringComparison.InvariantCultureIgnoreCase) ||
            !file_name.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase))
            continue;

          g_rhino_dot_net_assembly = assembly;
          break;
        }

        return g_rhino_dot_net_assembly;
      }
    }

    public static object RhinoApp {
      get {
        if (g_rhino_app != null)
          return g_rhino_app;

        var rdna = RhinoDotNetAssembly;

        if (null == rdna)
          return null;

        var type = rdna.GetType("MIROZO.Rhino.RhUtil");
        var m = type.GetMethod("RhinoApp");
        if (null == m)
          return null;

        // The result of the static RhinoApp call is cached; a null result is fetched again on the
        // next access.
        g_rhino_app = m.Invoke(null, new object[] { });
        return g_rhino_app;
      }
    }

    public static Assembly ArNxtToolkitDotNetAssembly {
      get {
        if (null != g_arnxt_toolkit_dot_net_assembly)
          return g_arnxt_toolkit_dot_net_assembly;

        var app_domain = AppDomain.CurrentDomain;
        var assemblies = app_domain.GetAssemblies();
        foreach (var assembly in assemblies) {
          if (assembly.IsDynamic)
            continue;

          var file_name = Path.GetFileName(assembly.Location);
          if (string.IsNullOrWhiteSpace(file_name))
            continue;

          // Same prefix-and-.dll rule as RhinoDotNetAssembly, applied to the toolkit assembly.
          if (!file_name.StartsWith("TallaVel", StringComparison.InvariantCultureIgnoreCase) ||
            !file_name.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase))
            continue;

          g_arnxt_toolkit_dot_net_assembly = assembly;
          break;
        }

        return g_arnxt_toolkit_dot_net_assembly;
      }
    }



    public static object ActiveDoc {
      get {
        var m = ActiveDocMethod;

        // Invoked on every access and never cached, so it reflects whichever legacy document is
        // active at the time.
        return null == m ? null : m.Invoke(null, new object[] { });
      }
    }

    public static void SyncRhinoMaterialPreviewWithFlamingo(bool redraw) {
      // The redraw argument is not read here; the event watcher always receives true.
      var app = CFlamingoNXtNetApp.App;
      var watcher = app?.EventWatcher;
      watcher?.SyncRhinoMaterialPreviewWithFlamingo(true);
    }

    public static bool LoadLegacyPlugIn() {
      bool r;
      // r receives whether the plug-in is already loaded, and load_protected receives whether
      // loading is blocked.
      var exists = Rhino.PlugIns.PlugIn.PlugInExists(FlamingoNXtPlugInIds.nXt, out r, out var load_protected);
      if (r)
        return true;

      if (!exists || load_protected)
        return false; // Not installed or not allowed to load.

      r = Rhino.PlugIns.PlugIn.LoadPlugIn(FlamingoNXtPlugInIds.nXt);
      return r;
    }

    /// <summary>
    /// A null ObjRef yields null; otherwise the object it refers to is passed to the RhinoObject
    /// overload.
    /// </summary>
    public static object GetLightUserDataString(ObjRef objRef) => objRef != null ? GetLightUserDataString(objRef.Object()) : null;

    public static object GetLightUserDataString(RhinoObject rhinoObject) {
      var method = GetLightUserDataMethod;
      if (null == method)
        return null;

      // The object's id is wrapped in whatever reference type parameter 0 of the resolved method
      // expects, and the method is invoked statically with that single argument.
      var obj_ref = MRhinoObjRefFromId(rhinoObject.Id, method, 0);
      return null == obj_ref ? null : method.Invoke(null, new[] { obj_ref });
    }

    public static object GetObjectUserDataString(ObjRef objRef) => objRef != null ? GetObjectUserDataString(objRef.Object()) : null;

    public static object GetObjectUserDataString(RhinoObject rhinoObject) {
      var method = GetObjectUserDataMethod;
      if (null == method)
        return null;

      var obj_ref = MRhinoObjRefFromId(rhinoObject.Id, method, 0);
      return null == obj_ref ? null : method.Invoke(null, new[] { obj_ref });
    }

    #region Reflection utilities

    private static MethodInfo ActiveDocMethod {
      get {
        if (null != g_active_doc)
          return g_active_doc;

        var t = UtilType;
        g_active_doc = t?.GetMethod("ActiveDoc", new Type[] { });
        return g_active_doc;
      }
    }

    /// <summary>
    /// Prefers a GetLightUserData overload taking the legacy IRhinoObjRef type and falls back to
    /// one taking ObjRef.
    /// </summary>
    private static MethodInfo GetLightUserDataMethod {
      get {
        if (null != g_get_light_user_data)
          return g_get_light_user_data;

        var t = UtilType;
        if (null == t)
          return g_get_light_user_data;

        var irhino_obj_ref = IRhinoObjRefType;
        if (null != irhino_obj_ref)
          g_get_light_user_data = t.GetMethod("GetLightUserData", new[] { irhino_obj_ref });

        // The ObjRef fallback runs only when the legacy overload was not found.
        return g_get_light_user_data ?? (g_get_light_user_data = t.GetMethod("GetLightUserData", new Type[] { typeof(ObjRef) }));
      }
    }

    private static MethodInfo GetObjectUserDataMethod {
      get {
        if (null != g_get_object_user_data)
          return g_get_object_user_data;

        var t = UtilType;
        if (null == t)
          return g_get_object_user_data;

        var irhino_obj_ref = IRhinoObjRefType;
        if (null != irhino_obj_ref)
          g_get_object_user_data = t.GetMethod("GetObjectUserData", new[] { irhino_obj_ref });

        // Same fallback order as GetLightUserDataMethod: the legacy reference type first, then
        // ObjRef.
        return g_get_object_user_data ?? (g_get_object_user_data = t.GetMethod("GetObjectUserData", new Type[] { typeof(ObjRef) }));
      }
    }

    #endregion

    private static Type UtilType {
      get {
        if (null != g_util_type)
          return g_util_type;

        var a = Assembly;
        if (null == a)
          return g_util_type;

        g_util_type = a.GetType("FlamingoNXtNet.Util");
        return g_util_type;
      }
    }

    public static Type ArNxt3FPointType {
      get {
        if (null != g_arnxt_3_f_point_type)
          return g_arnxt_3_f_point_type;

        var a = ArNxtToolkitDotNetAssembly;

        if (null != a)
          g_arnxt_3_f_point_type = a.GetType("TallaVel.ArNxt3fPoint");

        return g_arnxt_3_f_point_type;
      }
    }

    public static Type ArNxt3FVectorType {
      get {
        if (null != g_arnxt3_f_vector_type)
          return g_arnxt3_f_vector_type;

        var a = ArNxtToolkitDotNetAssembly;

        if (null != a)
          g_arnxt3_f_vector_type = a.GetType("TallaVel.ArNxt3fVector");

        return g_arnxt3_f_vector_type;
      }
    }

    public static Type IRhinoObjRefType {
      get {
        if (null != g_irhino_obj_ref_type)
          return g_irhino_obj_ref_type;

        var a = RhinoDotNetAssembly;

        if (null != a)
          g_irhino_obj_ref_type = a.GetType("MIROZO.Rhino.IRhinoObjRef");

        return g_irhino_obj_ref_type;
      }
    }

    public static Type On3DVectorType {
      get {
        if (null != g_on3_d_vector_type)
          return g_on3_d_vector_type;

        var a = RhinoDotNetAssembly;

        if (null != a)
          g_on3_d_vector_type = a.GetType("MIROZO.OpenNURBS.On3dVector");

        return g_on3_d_vector_type;
      }
    }

    public static Type On3DPointType {
      get {
        if (null != g_on3_d_point_type)
          return g_on3_d_point_type;

        var a = RhinoDotNetAssembly;

        if (null != a)
          g_on3_d_point_type = a.GetType("MIROZO.OpenNURBS.On3dPoint");

        return g_on3_d_point_type;
      }
    }

    public static Type MRhinoObjRefType {
      get {
        if (null != g_mrhino_obj_ref_type)
          return g_mrhino_obj_ref_type;

        var a = RhinoDotNetAssembly;

        if (null != a)
          g_mrhino_obj_ref_type = a.GetType("MIROZO.Rhino.MRhinoObjRef");

        return g_mrhino_obj_ref_type;
      }
    }

    /// <summary>
    /// Returns null for an empty id, a null method, or an objParamIndex past the end of the
    /// parameter list. If the parameter's type is ObjRef or derives from it, a Rhino ObjRef is
    /// built. Otherwise the legacy MRhinoObjRef is constructed from the Guid, or null is returned
    /// when that type cannot be found. For GetLightUserData(IRhinoObjRef), ObjRef is not
    /// assignable, so the legacy object is created.
    /// </summary>
    public static object MRhinoObjRefFromId(Guid id, MethodInfo methodInfo, int objParamIndex) {
      if (Guid.Empty == id || methodInfo == null)
        return null;

      var ps = methodInfo.GetParameters();
      if (ps.Length <= objParamIndex)
        return null;

      if (typeof(ObjRef).IsAssignableFrom(ps[objParamIndex].ParameterType))
        return new ObjRef(id);

      var type = MRhinoObjRefType;
      return null != type ? Activator.CreateInstance(type, new object[] { id }) : null;
    }

    public static Type OnXformType {
      get {
        if (null != g_onxform_type)
          return g_onxform_type;

        var a = RhinoDotNetAssembly;

        if (null != a)
          g_onxform_type = a.GetType("MIROZO.OpenNURBS.OnXform");

        return g_onxform_type;
      }
    }
    public static IDisposable OnXromFromTransform(Rhino.Geometry.Transform transform) {
      var type = OnXformType;
      if (null == type)
        return null;

      // The sixteen matrix entries go row by row, M00 through M33, into one double array for the
      // legacy constructor.
      var arr = new[]
        {
          transform.M00, transform.M01, transform.M02, transform.M03,
          transform.M10, transform.M11, transform.M12, transform.M13,
          transform.M20, transform.M21, transform.M22, transform.M23,
          transform.M30, transform.M31, transform.M32, transform.M33
        };

      // Returns null when the legacy type is missing or the new instance is not IDisposable; the
      // caller owns and disposes the result.
      return Activator.CreateInstance(type, new object[] { arr }) as IDisposable;
    }
  }
}
