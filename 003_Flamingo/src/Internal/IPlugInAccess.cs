using System.Drawing;
using Flamingo.Render;
using Rhino.Commands;
using Rhino.DocObjects;

namespace Flamingo.Internal
{
  /// <summary>
  /// What the library asks of the loaded plug-in: a batch render of a view, and its removal.
  /// </summary>
  public interface IPlugInAccess
  {
    Result BatchRenderView(RenderModel model, ViewportInfo viewportInfo, uint passess, string saveAs, bool saveWithAlpha, Size imageSize);

    void UnInstall();
  }
}
