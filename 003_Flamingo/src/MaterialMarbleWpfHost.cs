/*
 * Declares three section hosts that all close the generic collapsible-section base over the Marble
 * editor control type, so they share every behavior. Their Guid attributes are the only difference
 * between them.
 */
using System.Runtime.InteropServices;
using Flamingo.Windows.UserControls.MaterialEditor;


namespace Flamingo
{
  [Guid("f5b4def2-463e-4674-ad4d-0792ba7b982c")]
  public class MaterialMarbleWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<Marble>
  {
    public MaterialMarbleWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    {
    }
  }

  /// <summary>
  /// Uses the same base type as the Marble host, so this distinct Guid is what sets the type apart.
  /// </summary>
  [Guid("5eafee7f-3ee8-4b78-842b-34c02460df66")]
  public class MaterialGraniteWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<Marble>
  {
    public MaterialGraniteWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    {
    }
  }

  /// <summary>
  /// Also closes the base over Marble, so it behaves identically apart from its own type
  /// identifier.
  /// </summary>
  [Guid("372bfef1-a9aa-4844-9485-5e3432175a62")]
  public class MaterialWoodWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<Marble>
  {
    public MaterialWoodWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    {
    }
  }
}
