using Flamingo.ViewModel;
using Flamingo.ViewModels.DocumentProperties;

namespace Flamingo.ViewModels.ControlPanel
{
  /// <summary>
  /// The render options of the control panel: the active document's render settings
  /// (DocumentProperties.RenderProperties), read when the panel is shown and written back when it
  /// is hidden.
  /// </summary>
  internal class RenderOptions : BaseViewModel
  {
    RenderProperties m_properties = new RenderProperties();

    public RenderProperties Properties
    {
      get { return m_properties; }
      private set { m_properties = value; RaisePropertyChanged(() => Properties); }
    }

    public void VisibilityChanged(bool visible)
    {
      if (visible)
        Properties = new RenderProperties(Rhino.RhinoDoc.ActiveDoc);
      else
        Properties.OnApply();
    }
  }
}
