namespace FlamingoNXtNet
{
  /// <summary>
  /// The simple editor of the glossy and metallic materials: the simple material form (colour,
  /// highlight, shininess and transparency), which also offers the switch to the advanced editor.
  /// </summary>
  public class FlamingoNXtMaterialEditorSimpleGlossyForm : FlamingoNXtMaterialEditorSimpleForm
  {
    public FlamingoNXtMaterialEditorSimpleGlossyForm(ref CFlamingoNXtArMaterials.CArMaterial material)
      : base(ref material)
    {
    }
  }
}
