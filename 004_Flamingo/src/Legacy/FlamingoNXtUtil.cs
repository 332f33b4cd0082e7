/*
 * Finds the legacy Flamingo nXt assembly, the Rhino_DotNet assembly and the ArNxtToolkitDotNET
 * assembly at run time and exposes types and methods from them through reflection. Each lookup
 * result is stored in a static field once found; a null result is not stored, so the search runs
 * again on the next access. The user-data helpers chain these lookups: a method is found on
 * FlamingoNXtNet.Util, MRhinoObjRefFromId builds an object reference of the type that method's
 * first parameter expects, and the method is invoked statically with it. OnXromFromTransform
 * copies a RhinoCommon Transform into a reflected OnXform.
 */
using Flamingo.nXt.Common.Annotations;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.PlugIns;
using System;
using System.IO;
using System.Reflection;

namespace Flamingo.Legacy
{
  internal static class FlamingoNXtUtil
  {
    /// <summary>
    /// Stays null while the assembly or the FlamingoNXtNet.Util type cannot be found.
    /// </summary>
    [CanBeNull]
    static Type g_util_type;

    static Type g_arnxt_3_f_point_type;
    static Type g_arnxt3_f_vector_type;
    static Type g_irhino_obj_ref_type;
    static Type g_on3_d_vector_type;
    static Type g_on3_d_point_type;
    static Type g_mrhino_obj_ref_type;

    static MethodInfo g_active_doc;
    static MethodInfo g_get_light_user_data;
    static MethodInfo g_get_object_user_data;
    static Assembly g_assembly;
    static Assembly g_rhino_dot_net_assembly;
    static Assembly g_arnxt_toolkit_dot_net_assembly;
    static Type g_onxform_type;
    static object g_rhino_app;

    /// <summary>
    /// Search order: optional auto-load of the plug-in, then the plug-in registry by id, then a
    /// scan of every loaded assembly by file name.
    /// </summary>
    public static Assembly Assembly
    {
      get
      {
        if (null != g_assembly) return g_assembly;

        // Loading first lets PlugIn.Find below see a plug-in that is installed but not yet loaded.
        if (Settings.AutoLoadLegacyPlugIn) LoadLegacyPlugIn();

        PlugIn plugin = PlugIn.Find(FlamingoNXtPlugInIds.nXt);
        if (null != plugin)
        {
          g_assembly = plugin.GetType().Assembly;
          return g_assembly;
        }

        // Fallback when no plug-in with that id is found: the first non-dynamic assembly whose
        // file name starts with either prefix, ignoring case, wins.
        Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
        foreach (Assembly a in assemblies)
        {
          try
          {
            // Reading Location on a dynamic assembly throws NotSupportedException; this check and
            // the catch below both skip such entries.
            if (a.IsDynamic) continue;

            string file_name = Path.GetFileName(a.Location);
            if (string.IsNullOrWhiteSpace(file_name)) continue;

            if (!file_name.StartsWith("FlamingonXtNet", StringComparison.InvariantCultureIgnoreCase) &&
                !file_name.StartsWith("Flamingo.Legacy", StringComparison.InvariantCultureIgnoreCase))
              continue;

            g_assembly = a;
          }
          catch (NotSupportedException)
          {
            continue;
          }
          // Reached only after a match, because every non-matching path continues before getting
          // here.
          break;
        }
        return g_assembly;
      }
    }

    public static Assembly RhinoDotNetAssembly
    {
      get
      {
        if (null != g_rhino_dot_net_assembly)
          return g_rhino_dot_net_assembly;

        Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
        foreach (var a in assemblies)
        {
          if (a == null) continue;
          if (a.IsDynamic) continue;

          string file_name = Path.GetFileName(a.Location);
          if (string.IsNullOrWhiteSpace(file_name)) continue;

          // Both the prefix and the .dll extension must match, ignoring case.
          if (file_name.StartsWith("Rhino_DotNet", StringComparison.InvariantCultureIgnoreCase) &&
              file_name.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase))
          {
            g_rhino_dot_net_assembly = a;
            break;
          }
        }
        return g_rhino_dot_net_assembly;
      }
    }

    public static object RhinoApp
    {
      get
      {
        if (null != g_rhino_app)
          return g_rhino_app;

        Assembly rhino_asm = RhinoDotNetAssembly;
        if (null == rhino_asm)
          return null;

        Type rhino_util = rhino_asm.GetType("MIROZO.Rhino.RhUtil");
        MethodInfo mi = rhino_util.GetMethod("RhinoApp");
        if (null == mi)
          return null;

        // Called as a static method with no arguments; the result is then kept for the rest of the
        // process.
        g_rhino_app = mi.Invoke(null, new object[] { });

        return g_rhino_app;
      }
    }

    public static Assembly ArNxtToolkitDotNetAssembly
    {
      get
      {
        if (null != g_arnxt_toolkit_dot_net_assembly)
          return g_arnxt_toolkit_dot_net_assembly;

        Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
        foreach (var a in assemblies)
        {
          if (a.IsDynamic) continue;

          string file_name = Path.GetFileName(a.Location);
          if (string.IsNullOrWhiteSpace(file_name)) continue;


          // Same rule as RhinoDotNetAssembly: prefix and .dll extension must both match, ignoring
          // case.
          if (file_name.StartsWith("ArNxtToolkitDotNET", StringComparison.InvariantCultureIgnoreCase) &&
              file_name.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase))
          {
            g_arnxt_toolkit_dot_net_assembly = a;
            break;
          }
        }
        return g_arnxt_toolkit_dot_net_assembly;
      }
    }

    /// <summary>
    /// Null when FlamingoNXtNet.Util or its parameterless ActiveDoc method is missing; otherwise
    /// whatever the static call returns, which may also be null.
    /// </summary>
    [CanBeNull]
    public static object ActiveDoc
    {
      get
      {
        MethodInfo mi = ActiveDocMethod;
        if (null != mi)
          return mi.Invoke(null, new object[] { });
        return null;
      }
    }

    public static void SyncRhinoMaterialPreviewWithFlamingo(bool redraw)
    {
      // Returns quietly when the app or its event watcher is not available.
      CFlamingoNXtNetApp app = CFlamingoNXtNetApp.App;
      if (null == app)
        return;

      CFlamingoNXtRhinoEventWatcher watcher = app.EventWatcher;
      if (null == watcher)
        return;

      watcher.SyncRhinoMaterialPreviewWithFlamingo(true);
    }

    /// <summary>
    /// Loads Legacy plug-in
    /// </summary>
    /// <returns>
    /// true - Load plug-in succeeded
    /// false - Load plug-in failed
    /// </returns>
    public static bool LoadLegacyPlugIn()
    {
      bool loaded, load_tried;
      // The out values report whether the plug-in is already loaded and whether a load was already
      // attempted. A plug-in that was tried and is not loaded is not retried, so a failed load is
      // attempted only once.
      bool plugInExists = PlugIn.PlugInExists(FlamingoNXtPlugInIds.nXt, out loaded, out load_tried);
      if (loaded)
        return true;
      if (!plugInExists || load_tried)
        return false;
      loaded = PlugIn.LoadPlugIn(FlamingoNXtPlugInIds.nXt);
      return loaded;
    }

    public static object GetLightUserDataString(ObjRef objRef)
    {
      // Resolves the ObjRef to its RhinoObject and uses the overload below; a null ObjRef gives
      // null.
      if (null != objRef)
        return GetLightUserDataString(objRef.Object());
      return null;
    }

    public static object GetLightUserDataString(RhinoObject rhinoObject)
    {
      MethodInfo mi = GetLightUserDataMethod;
      if (null == mi)
        return null;

      // Index 0: the method's first parameter type decides whether an ObjRef or an MRhinoObjRef is
      // built for the object's Id.
      object mref = MRhinoObjRefFromId(rhinoObject.Id, mi, 0);
      if (null == mref)
        return null;

      return mi.Invoke(null, new[] { mref });
    }

    public static object GetObjectUserDataString(ObjRef objRef)
    {
      if (null != objRef)
        return GetObjectUserDataString(objRef.Object());
      return null;
    }

    public static object GetObjectUserDataString(RhinoObject rhinoObject)
    {
      MethodInfo mi = GetObjectUserDataMethod;
      if (null == mi)
        return null;

      // Same path as the light overload, but against the GetObjectUserData method.
      object mref = MRhinoObjRefFromId(rhinoObject.Id, mi, 0);
      if (null == mref)
        return null;

      return mi.Invoke(null, new[] { mref });
    }

    private static MethodInfo ActiveDocMethod
    {
      get
      {
        if (null != g_active_doc)
          return g_active_doc;
        Type util_type = UtilType;
        // Requests the overload with no parameters, matching the empty argument array used in
        // ActiveDoc.
        if (null != util_type)
          g_active_doc = util_type.GetMethod("ActiveDoc", new Type[] { });
        return g_active_doc;
      }
    }

    private static MethodInfo GetLightUserDataMethod
    {
      get
      {
        if (null != g_get_light_user_data)
          return g_get_light_user_data;

        Type util_type = UtilType;
        if (null == util_type)
          return g_get_light_user_data;

        // Prefers the overload taking the legacy IRhinoObjRef type and falls back to one taking a
        // RhinoCommon ObjRef when that type or overload is missing.
        Type irhino_obj_ref = IRhinoObjRefType;
        if (null != irhino_obj_ref)
          g_get_light_user_data = util_type.GetMethod("GetLightUserData", new[] { irhino_obj_ref });

        if (null == g_get_light_user_data)
        {
          g_get_light_user_data = util_type.GetMethod("GetLightUserData", new[] { typeof(ObjRef) });
        }
        return g_get_light_user_data;
      }
    }

    private static MethodInfo GetObjectUserDataMethod
    {
      get
      {
        if (null != g_get_object_user_data)
          return g_get_object_user_data;

        Type util_type = UtilType;
        if (null == util_type)
          return g_get_object_user_data;

        // Same overload preference as GetLightUserDataMethod: IRhinoObjRef first, then ObjRef.
        Type irhino_obj_ref = IRhinoObjRefType;
        if (null != irhino_obj_ref)
          g_get_object_user_data = util_type.GetMethod("GetObjectUserData", new[] { irhino_obj_ref });

        if (null == g_get_object_user_data)
        {
          g_get_object_user_data = util_type.GetMethod("GetObjectUserData", new[] { typeof(ObjRef) });
        }
        return g_get_object_user_data;
      }
    }

    private static Type UtilType
    {
      get
      {
        if (null != g_util_type)
          return g_util_type;

        Assembly assembly = Assembly;
        if (null == assembly)
          return g_util_type;
        // Full type name inside the assembly; GetType returns null if it is absent, leaving the
        // field empty for a retry.
        g_util_type = assembly.GetType("FlamingoNXtNet.Util");
        return g_util_type;
      }
    }

    /// <summary>
    /// These type getters share one pattern: resolve the owning assembly, look up the full type
    /// name, and store it once it is found.
    /// </summary>
    public static Type ArNxt3FPointType
    {
      get
      {
        if (null != g_arnxt_3_f_point_type)
          return g_arnxt_3_f_point_type;

        Assembly arnxt_dotnet_asm = ArNxtToolkitDotNetAssembly;
        if (null != arnxt_dotnet_asm)
          g_arnxt_3_f_point_type = arnxt_dotnet_asm.GetType("ArNxtToolkit.ArNxt3fPoint");

        return g_arnxt_3_f_point_type;
      }
    }

    public static Type ArNxt3FVectorType
    {
      get
      {
        if (null != g_arnxt3_f_vector_type)
          return g_arnxt3_f_vector_type;

        Assembly arnxt_dotnet_asm = ArNxtToolkitDotNetAssembly;
        if (null != arnxt_dotnet_asm)
          g_arnxt3_f_vector_type = arnxt_dotnet_asm.GetType("ArNxtToolkit.ArNxt3fVector");

        return g_arnxt3_f_vector_type;
      }
    }

    public static Type IRhinoObjRefType
    {
      get
      {
        if (null != g_irhino_obj_ref_type)
          return g_irhino_obj_ref_type;

        Assembly rhino_dotnet_asm = RhinoDotNetAssembly;
        if (null != rhino_dotnet_asm)
          g_irhino_obj_ref_type = rhino_dotnet_asm.GetType("MIROZO.Rhino.IRhinoObjRef");

        return g_irhino_obj_ref_type;
      }
    }

    public static Type On3DVectorType
    {
      get
      {
        if (null != g_on3_d_vector_type)
          return g_on3_d_vector_type;

        Assembly rhino_dotnet_asm = RhinoDotNetAssembly;
        if (null != rhino_dotnet_asm)
          g_on3_d_vector_type = rhino_dotnet_asm.GetType("MIROZO.OpenNURBS.On3dVector");

        return g_on3_d_vector_type;
      }
    }

    public static Type On3DPointType
    {
      get
      {
        if (null != g_on3_d_point_type)
          return g_on3_d_point_type;

        Assembly rhino_dotnet_asm = RhinoDotNetAssembly;
        if (null != rhino_dotnet_asm)
          g_on3_d_point_type = rhino_dotnet_asm.GetType("MIROZO.OpenNURBS.On3dPoint");

        return g_on3_d_point_type;
      }
    }

    public static Type MRhinoObjRefType
    {
      get
      {
        if (null != g_mrhino_obj_ref_type)
          return g_mrhino_obj_ref_type;

        Assembly rhino_dotnet_asm = RhinoDotNetAssembly;
        if (null != rhino_dotnet_asm)
          g_mrhino_obj_ref_type = rhino_dotnet_asm.GetType("MIROZO.Rhino.MRhinoObjRef");

        return g_mrhino_obj_ref_type;
      }
    }

    public static object MRhinoObjRefFromId(Guid id, MethodInfo methodInfo, int objParamIndex)
    {
      // Guid.Empty or a missing method gives null before any reflection work is done.
      if (Guid.Empty == id || methodInfo == null)
        return null;

      ParameterInfo[] parameterInfos = methodInfo.GetParameters();
      // objParamIndex must name an existing parameter; for a one-parameter method, index 0 passes
      // and index 1 returns null.
      if (parameterInfos.Length <= objParamIndex)
        return null;

      // A parameter that accepts a RhinoCommon ObjRef gets one built directly from the Guid, with
      // no legacy types involved.
      if (typeof(ObjRef).IsAssignableFrom(parameterInfos[objParamIndex].ParameterType))
        return new ObjRef(id);

      Type ref_type = MRhinoObjRefType;
      // Otherwise creates an MRhinoObjRef through a constructor taking the Guid; null if that type
      // cannot be found.
      if (null != ref_type)
        return Activator.CreateInstance(ref_type, new object[] { id });

      return null;
    }

    public static Type OnXformType
    {
      get
      {
        if (null != g_onxform_type)
          return g_onxform_type;

        Assembly rhinoAssembly = RhinoDotNetAssembly;
        if (null != rhinoAssembly)
          g_onxform_type = rhinoAssembly.GetType("MIROZO.OpenNURBS.OnXform");

        return g_onxform_type;
      }
    }

    /// <summary>
    /// Creates and initializes a OnXform instance.
    /// </summary>
    public static IDisposable OnXromFromTransform(Transform transform)
    {
      Type on_xform = OnXformType;
      if (null == on_xform)
        return null;
      // Row-major order: element r*4+c holds Mrc, so M00 through M03 fill indexes 0 to 3 and M23
      // lands at index 11.
      double[] trans = new[]
      {
        transform.M00, transform.M01, transform.M02, transform.M03,
        transform.M10, transform.M11, transform.M12, transform.M13,
        transform.M20, transform.M21, transform.M22, transform.M23,
        transform.M30, transform.M31, transform.M32, transform.M33
      };
      // Passes the array as the single constructor argument; the as cast yields null if the
      // instance is not IDisposable, and the caller must dispose what is returned.
      return Activator.CreateInstance(on_xform, new object[] { trans }) as IDisposable;
    }
  }
}
