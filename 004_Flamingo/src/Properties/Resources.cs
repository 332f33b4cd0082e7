using System.Drawing;

namespace Flamingo.Properties
{
  /// <summary>
  /// The plug-in's images and icons, by the names the code reads. The art did not come with the
  /// project: each one is a blank (transparent) placeholder of a plausible size, made when read.
  /// </summary>
  internal static class Resources
  {
    /// <summary>
    /// Each call makes a new bitmap, with every pixel zero and so fully transparent in this 32-bit
    /// ARGB format.
    /// </summary>
    static Bitmap Blank(int width, int height)
    {
      return new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
    }

    /// <summary>
    /// The icon is square, built from a bitmap of the given side length.
    /// </summary>
    static Icon BlankIcon(int size)
    {
      return Icon.FromHandle(Blank(size, size).GetHicon());
    }

    /// <summary>
    /// Every read of these properties builds a new object. The caller owns what it gets and should
    /// dispose it, and two reads never return the same instance.
    /// </summary>
    internal static Icon prop_FlamingonXt { get { return BlankIcon(32); } }
    internal static Icon Flamingo_PlugIn { get { return BlankIcon(32); } }
    internal static Bitmap nxt_icon { get { return Blank(256, 256); } }
    internal static Bitmap farm_file { get { return Blank(400, 300); } }
    internal static Bitmap UpToDate { get { return Blank(48, 48); } }
    internal static Bitmap UpdateAvailable { get { return Blank(48, 48); } }
    internal static Bitmap UpdateDownloading { get { return Blank(48, 48); } }
    internal static Bitmap UpdateError { get { return Blank(48, 48); } }
    internal static Bitmap LightOn24x24 { get { return Blank(24, 24); } }
    internal static Bitmap LightOff24x24 { get { return Blank(24, 24); } }
    internal static Bitmap FileSave { get { return Blank(24, 24); } }
    internal static Bitmap FileImport24x241 { get { return Blank(24, 24); } }
    internal static Bitmap ObjectProperties24x24 { get { return Blank(24, 24); } }
    internal static Bitmap LightingPresetStudio { get { return Blank(24, 24); } }
    internal static Bitmap LightingPresetExterior { get { return Blank(24, 24); } }
    internal static Bitmap LightingPresetInterior { get { return Blank(24, 24); } }
    internal static Bitmap LightingPresetInteriorDaylight { get { return Blank(24, 24); } }
    internal static Bitmap LightingPresetCustom { get { return Blank(24, 24); } }
    internal static Bitmap FilePrint { get { return Blank(24, 24); } }
    internal static Bitmap Delete24x24 { get { return Blank(24, 24); } }
    internal static Bitmap Landscape24x24 { get { return Blank(24, 24); } }
    internal static Bitmap Portrait24x24 { get { return Blank(24, 24); } }
  }
}
