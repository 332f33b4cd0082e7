using Rhino.DocObjects.Custom;
using Rhino.FileIO;
using System.Runtime.InteropServices;

namespace Flamingo.Geometry
{
  /// <summary>
  /// The Guid identifies this user data in saved files and must not change.
  /// </summary>
  [Guid("00d2eb85-fb1f-458f-adb8-8c54558ee70a")]
  public class FlamingoUserDataTranform : UserData
  {
    public static bool AttachNew(Rhino.DocObjects.RhinoObject rhinoObject)
    {
      if(rhinoObject == null)
        return false;

      return rhinoObject.Attributes.UserData.Add(new FlamingoUserDataTranform());
    }

    public static Rhino.DocObjects.Custom.UserData Get(Rhino.DocObjects.RhinoObject rhinoObject)
    {
      if(rhinoObject != null)
        return rhinoObject.Attributes.UserData.Find(typeof(FlamingoUserDataTranform));

      return null;
    }

    public override string Description
    {
      get
      {
        return Rhino.UI.Localization.LocalizeString("Temporary Rhino 5 SR11 user data transform", 43);
      }
    }

    /// <summary>
    /// Always written so the data stays on objects that are saved, even though nothing is
    /// serialized.
    /// </summary>
    public override bool ShouldWrite
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Nothing is written, so Read must also consume nothing to keep the archive in step.
    /// </summary>
    protected override bool Write(BinaryArchiveWriter archive)
    {
      // Write is a NOP since it only exists to assist Rhino 5 SR11 users convert instances
      return true;
    }

    protected override bool Read(BinaryArchiveReader archive)
    {
      // Read is a NOP since it only exists to assist Rhino 5 SR11 users convert instances
      return true;
    }

    protected override void OnDuplicate(Rhino.DocObjects.Custom.UserData source)
    {
      // Carries the transform over so copies keep the same accumulated transform.
      Transform = source.Transform;
    }
  }
}
