using System.Drawing;

namespace FlamingoNXtNet.Properties
{
  /// <summary>
  /// The plug-in's images and icons, by the names the code reads. The art did not come with the
  /// project: each one is a blank (transparent) placeholder of a plausible size, made when read.
  /// </summary>
  internal static class Resources
  {
    /// <summary>
    /// Every read builds a new, fully transparent bitmap; no two reads return the same object. The
    /// reader owns what it gets.
    /// </summary>
    static Bitmap Blank(int width, int height)
    {
      return new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
    }

    /// <summary>
    /// A new 32×32 bitmap and a new icon handle on every read.
    /// </summary>
    internal static Icon FlamingoIcon { get { return Icon.FromHandle(Blank(32, 32).GetHicon()); } }
    /// <summary>
    /// Sizes follow the names. Names without a size take the size of their group: FileExport and
    /// the View images are 24×24, and EditCopy and the rest of the list are 16×16.
    /// </summary>
    internal static Bitmap Splash { get { return Blank(500, 300); } }
    internal static Bitmap Locked32x32 { get { return Blank(32, 32); } }
    internal static Bitmap LockedDisabled32x32 { get { return Blank(32, 32); } }
    internal static Bitmap UnLocked32x32 { get { return Blank(32, 32); } }
    internal static Bitmap Delete24x24 { get { return Blank(24, 24); } }
    internal static Bitmap FileImport24x24 { get { return Blank(24, 24); } }
    internal static Bitmap FolderUp_24x24 { get { return Blank(24, 24); } }
    internal static Bitmap MaterialAttachToObject24 { get { return Blank(24, 24); } }
    internal static Bitmap MaterialLayer24 { get { return Blank(24, 24); } }
    internal static Bitmap ObjectProperties24x24 { get { return Blank(24, 24); } }
    internal static Bitmap ViewList24 { get { return Blank(24, 24); } }
    internal static Bitmap back_blue_24x24 { get { return Blank(24, 24); } }
    internal static Bitmap forward_blue_24x24 { get { return Blank(24, 24); } }
    internal static Bitmap material_add24x24 { get { return Blank(24, 24); } }
    internal static Bitmap FileExport { get { return Blank(24, 24); } }
    internal static Bitmap ViewLargeThumbnails { get { return Blank(24, 24); } }
    internal static Bitmap ViewThumbnails { get { return Blank(24, 24); } }
    internal static Bitmap ViewThumbnailsHSLarge { get { return Blank(24, 24); } }
    internal static Bitmap EditCopy { get { return Blank(16, 16); } }
    internal static Bitmap Directory16x16 { get { return Blank(16, 16); } }
    internal static Bitmap Directory48x48 { get { return Blank(48, 48); } }
    internal static Bitmap File48x48 { get { return Blank(48, 48); } }
    internal static Bitmap File16x16 { get { return Blank(16, 16); } }
    internal static Bitmap Dropper { get { return Blank(16, 16); } }
    internal static Bitmap DropperDisabled { get { return Blank(16, 16); } }
    internal static Bitmap refresh { get { return Blank(16, 16); } }
    internal static Bitmap glossy { get { return Blank(16, 16); } }
    internal static Bitmap material_clear_finish { get { return Blank(16, 16); } }
    internal static Bitmap material_general { get { return Blank(16, 16); } }
    internal static Bitmap material_glass { get { return Blank(16, 16); } }
    internal static Bitmap material_metal { get { return Blank(16, 16); } }
    internal static Bitmap material_plastic { get { return Blank(16, 16); } }
    internal static Bitmap material_solid_color { get { return Blank(16, 16); } }
    internal static Bitmap material_textured { get { return Blank(16, 16); } }
  }
}
