using System;

namespace Flamingo
{
  /// <summary>
  /// How RenderModel.Initialize builds the scene and its view.
  /// </summary>
  [Flags]
  public enum RenderModelFlags
  {
    None = 0,
    UseActiveView = 1 << 0,
    UseSpecifiedView = 1 << 1,
    ManuallyAddMeshes = 1 << 3,
    PreviewRender = 1 << 4,
    // The same flag: ContentPreview sets it by this name, RenderModel tests the other.
    RenderPreview = PreviewRender,
    QuickRender = 1 << 6,
    Quiet = 1 << 7,
    Scripting = 1 << 8,
    InWindow = 1 << 9,
    AutomateRender = 1 << 10
  }
}
