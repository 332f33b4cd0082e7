namespace FlamingoNXtNet
{
  /// <summary>
  /// The colour types of a background gradient, as MArDoc.Get/SetBackgroundColorType hold them:
  /// one solid colour, two colours, three colours.
  /// </summary>
  public enum FlamingoNXtEmbeddedGradientMainIndexes
  {
    kMainIndex_Solid = 0,
    kMainIndex_TwoColors = 1,
    kMainIndex_ThreeColors = 2
  }
}
