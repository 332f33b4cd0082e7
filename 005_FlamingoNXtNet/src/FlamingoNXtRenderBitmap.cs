using TallaVel;

namespace FlamingoNXtNet
{
  /// <summary>
  /// Image kinds of the render bitmap; written from its one caller, CFlamingoNXtArDoc.SetLightingPreset,
  /// which compares the document's sky type with FlamingoImageType.
  /// </summary>
  public static class FlamingoNXtRenderBitmap
  {
    /// <summary>
    /// The sky type of a sky taken from an image (an HDR image); such a preset gets HDR intensity 20.
    /// </summary>
    public const int FlamingoImageType = (int)MArDoc.kSkyType.kImageSky;
  }
}
