/*
 * Forwards batch rendering and uninstall requests to the loaded plug-in instance when it
 * implements IPlugInAccess.
 */
using System.Drawing;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.PlugIns;
using Flamingo.Render;

namespace Flamingo.Internal
{
  static class PluginAccess
  {
    public static Result BatchRenderView(
      RenderModel model,
      ViewportInfo viewportInfo,
      uint passess,
      string saveAs,
      bool saveWithAlpha,
      Size imageSize,
      out bool supported)
    {
      // supported tells the caller whether the instance was found and implements IPlugInAccess;
      // when it is false the result is Failure and nothing is rendered.
      IPlugInAccess plugin = PlugIn.Find(FlamingoIds.PlugIn) as IPlugInAccess;
      if (plugin != null)
      {
        supported = true;
      }
      else
      {
        supported = false;
        return Result.Failure;
      }

      return plugin.BatchRenderView(model, viewportInfo, passess, saveAs, saveWithAlpha, imageSize);
    }

    public static void UnInstall()
    {
      // Does nothing when the plug-in is not found or lacks the interface.
      IPlugInAccess plugin = PlugIn.Find(FlamingoIds.PlugIn) as IPlugInAccess;
      if (plugin != null)
        plugin.UnInstall();
    }
  }
}
