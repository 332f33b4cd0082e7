/*
 * Finds the legacy application type in the legacy assembly, reads its static App property by
 * reflection and keeps one wrapper for the result. EventWatcher then reads a property from that
 * application object. Failed lookups are not cached, so a later call tries again.
 */
#pragma warning disable 1591

using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Policy;

namespace Flamingo.Legacy
{
  class CFlamingoNXtNetApp : FlamingoNXtLegacyBase
  {
    public override string LegacyTypeName
    {
      get { return LegacyTypeString; }
    }

    private CFlamingoNXtNetApp(object legacyObject)
      : base(legacyObject, false)
    { }

    static Type g_app_type = null;
    private static Type AppType
    {
      get
      {
        // The type is cached after the first successful GetType. It stays null, and is searched
        // for again, while the legacy assembly or the type is unavailable.
        if (null != g_app_type)
          return g_app_type;

        Assembly legacy_assembly = FlamingoNXtUtil.Assembly;
        if (null != legacy_assembly)
          g_app_type = legacy_assembly.GetType("FlamingoNXtNet.CFlamingoNXtNetApp");

        return g_app_type;
      }
    }

    static CFlamingoNXtNetApp g_the_app = null;
    public static CFlamingoNXtNetApp App
    {
      get
      {
        if (null != g_the_app)
          return g_the_app;

        Type app_type = AppType;
        if (null == app_type)
          return null;

        PropertyInfo prop = app_type.GetProperty(@"App");
        if (null == prop)
          return null;

        MethodInfo get_method = prop.GetGetMethod();
        if (null == get_method)
          return null;


        // App is static, so the getter is invoked with no target object.
        object obj = get_method.Invoke(null, new object[] { });
        if (null == obj)
          return null;

        // This single wrapper is returned by every later App call.
        g_the_app = new CFlamingoNXtNetApp(obj);
        return g_the_app;
      }
    }

    public CFlamingoNXtRhinoEventWatcher EventWatcher
    {
      get
      {
        if (null == g_event_watcher)
        {
          // Non-public properties are accepted, and the property is looked up on the runtime type
          // of the wrapped application object.
          PropertyInfo prop_info = LegacyObject.GetType().GetProperty("EventWatcher", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
          if (null == prop_info)
            return null;

          g_event_watcher = prop_info.GetGetMethod(true);
          if (null == g_event_watcher)
            return null;
        }

        // Only the getter is cached; each call wraps the current watcher in a new
        // CFlamingoNXtRhinoEventWatcher.
        return new CFlamingoNXtRhinoEventWatcher(g_event_watcher.Invoke(LegacyObject, new object[] { }));
      }
    }

    public static readonly string LegacyTypeString = @"FlamingoNXtNet.CFlamingoNXtNetApp";

    static MethodInfo g_event_watcher = null;
  }
}
