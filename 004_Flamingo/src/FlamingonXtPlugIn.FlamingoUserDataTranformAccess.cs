/*
 * Lets the base accessor class in the internal geometry namespace reach FlamingoUserDataTranform:
 * the nested subclass forwards both overrides to that type's static Get and AttachNew, and the
 * plug-in keeps one instance.
 */
using Rhino.DocObjects;
using Rhino.DocObjects.Custom;

using Flamingo.Geometry;

namespace Flamingo
{
  public partial class FlamingonXtPlugIn : Rhino.PlugIns.RenderPlugIn
  {
    // Inner FlamingoUserDataTranformAccess class for accessing the outer API
    class FlamingoUserDataTranformAccess : Internal.Geometry.FlamingoUserDataTranformAccess
    {
      protected override UserData Get(RhinoObject rhinoObject)
      {
        return FlamingoUserDataTranform.Get(rhinoObject);
      }

      protected override bool AttachNew(RhinoObject rhinoObject)
      {
        return FlamingoUserDataTranform.AttachNew(rhinoObject);
      }
    }

    /// <summary>
    /// Created with the plug-in object and, being readonly, never replaced.
    /// </summary>
    readonly FlamingoUserDataTranformAccess m_flamingo_user_data_tranform_access = new FlamingoUserDataTranformAccess();
  }
}
