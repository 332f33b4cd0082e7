namespace V4RtKernel
{
  /// <summary>
  /// The render kernel's own names for the kinds of background colour the document holds (the values of
  /// MArDoc.GetBackgroundColorType and SetBackgroundColorType): one colour, a two-colour and a three-colour gradient;
  /// and for the colours of a background (the Index of MArDoc.GetBackgroundColor): a single colour is the bottom
  /// one.
  /// </summary>
  public class V4RtKernel
  {
    public enum BACKGROUNDCOLORINDEX
    {
      BACKGROUNDCOLORINDEX_BOTTOM = 0,
      BACKGROUNDCOLORINDEX_MIDDLE = 1,
      BACKGROUNDCOLORINDEX_TOP = 2
    }

    public enum COLORTYPE
    {
      COLORTYPE_ONE = 0,
      COLORTYPE_TWO = 1,
      COLORTYPE_THREE = 2
    }
  }
}
