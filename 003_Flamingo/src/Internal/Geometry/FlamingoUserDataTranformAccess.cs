/*
 * Routes user-data lookup and attachment for Rhino objects through one stored subclass instance,
 * and each new subclass construction replaces the one the static calls use.
 */
using Rhino.DocObjects;
using Rhino.DocObjects.Custom;

namespace Flamingo.Internal.Geometry
{
  internal abstract class FlamingoUserDataTranformAccess
  {
    private static FlamingoUserDataTranformAccess g_static_instance;

    protected FlamingoUserDataTranformAccess()
    {
      g_static_instance = this;
    }

    public static UserData StaticGet(RhinoObject rhinoObject)
    {
      // Returns null here, and false from StaticAttachNew, until some subclass has been
      // constructed.
      return g_static_instance?.Get(rhinoObject);
    }

    internal static bool StaticAttachNew(RhinoObject rhinoObject)
    {
      return g_static_instance?.AttachNew(rhinoObject) ?? false;
    }

    protected abstract UserData Get(RhinoObject rhinoObject);
    protected abstract bool AttachNew(RhinoObject rhinoObject);
  }
}
