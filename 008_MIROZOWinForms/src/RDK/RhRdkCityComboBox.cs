using System;
using System.Windows.Forms;

namespace MIROZO.WinForms.RDK
{
  /// <summary>
  /// A drop-down list of CRhRdkCity.Cities. When the user picks a city, the linked map moves to
  /// it and reports the new place; setting SelectedCity from code moves nothing.
  /// </summary>
  public class RhRdkCityComboBox : ComboBox
  {
    public RhRdkCityComboBox()
    {
      Items.AddRange(CRhRdkCity.Cities);
      this.HelpRequested += new HelpEventHandler(RMAUI_Util.OnControlHelpRequested);
    }

    public CRhRdkMapCtrl LinkedMapControl { get; set; }

    /// <summary>
    /// Null when no city is selected; setting null clears the selection.
    /// </summary>
    public CRhRdkCity SelectedCity
    {
      get { return SelectedItem as CRhRdkCity; }
      set { SelectedItem = value; }
    }

    // Mono raises SelectionChangeCommitted for a pick with the mouse only: there a key that changes
    // the selection (arrows, page keys, a typed letter) commits it here, as Windows itself does.
    protected override void OnKeyDown(KeyEventArgs e)
    {
      int index = SelectedIndex;
      base.OnKeyDown(e);
      if (SelectedIndex != index && Type.GetType("Mono.Runtime") != null)
        OnSelectionChangeCommitted(EventArgs.Empty);
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      int index = SelectedIndex;
      base.OnKeyPress(e);
      if (SelectedIndex != index && Type.GetType("Mono.Runtime") != null)
        OnSelectionChangeCommitted(EventArgs.Empty);
    }

    protected override void OnSelectionChangeCommitted(EventArgs e)
    {
      base.OnSelectionChangeCommitted(e);
      CRhRdkCity city = SelectedCity;
      if (city != null && LinkedMapControl != null)
        LinkedMapControl.SetPlace(city.Latitude, city.Longitude, city.TimeZone);
    }
  }
}
