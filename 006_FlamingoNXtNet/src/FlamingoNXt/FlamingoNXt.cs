namespace FlamingoNXt
{
  /// <summary>
  /// Constants of the toolkit document, by the names the pages read: ANGLE indexes the three
  /// gradient angles of a background (MArDoc.Get/SetGradientAngle), bottom first as the colour
  /// pages number them.
  /// </summary>
  public static class FlamingoNXt
  {
    public enum ANGLE
    {
      ANGLE_BOTTOM = 0,
      ANGLE_MID = 1,
      ANGLE_TOP = 2
    }
  }
}
