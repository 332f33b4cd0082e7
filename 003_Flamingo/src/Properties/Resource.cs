using System.Drawing;

namespace Flamingo.Properties
{
  /// <summary>
  /// The library's resources. MetaData is a one-pixel image that carries one property item (its
  /// gamma), the template ImageFile.SetMetaDataField copies property items from.
  /// </summary>
  internal static class Resource
  {
    internal static Bitmap MetaData
    {
      get { return new Bitmap(typeof(Resource).Assembly.GetManifestResourceStream("Flamingo.Properties.MetaData.png")); }
    }
  }
}
