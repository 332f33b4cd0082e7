/*
 * Holds four scene dirty flags. SetModified only raises flags, so they accumulate until
 * ClearModifiedFlags resets them.
 */
namespace Flamingo
{
  public class SceneModified
  {
    public SceneModified()
    {
      ClearModifiedFlags();
      // Makes sure the document event hooks are installed; later instances find them already in
      // place.
      Flamingo.EventWatcherHooks.Initialize();
    }

    public void ClearModifiedFlags()
    {
      MaterialsModified = false;
      MeshesModified = false;
      LightingModified = false;
      ConstructionPlanesModified = false;
    }

    /// <summary>
    /// A false argument leaves that flag as it was: SetModified(true, true, false, false) keeps an
    /// earlier LightingModified of true.
    /// </summary>
    public void SetModified(bool materials, bool meshes, bool lighting, bool constructionPlanes)
    {
      if (materials)
        MaterialsModified = true;

      if (meshes)
        MeshesModified = true;

      if (lighting)
        LightingModified = true;

      if (constructionPlanes)
        ConstructionPlanesModified = true;
    }

    public bool MaterialsModified { get; set; }
    public bool MeshesModified { get; set; }
    public bool LightingModified { get; set; }
    public bool ConstructionPlanesModified { get; set; }
  }
}
