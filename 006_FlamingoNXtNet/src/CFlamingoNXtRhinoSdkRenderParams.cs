using System.Drawing;

namespace FlamingoNXtNet
{
  /// <summary>
  /// What a render is run with: the plug-in document that is rendered and the size of the image.
  /// </summary>
  public class CFlamingoNXtRhinoSdkRenderParams
  {
    public CFlamingoNXtRhinoSdkRenderParams(CFlamingoNXtArDoc doc, Size renderImageSize)
    {
      FlamingoNXtArDoc = doc;
      RenderImageSize = renderImageSize;
    }

    public CFlamingoNXtArDoc FlamingoNXtArDoc { get; private set; }

    public Size RenderImageSize { get; private set; }
  }
}
