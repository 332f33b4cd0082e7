/*
 * Flags the main-section view model as using an advanced background when this control is built.
 */
using System;
using System.Windows.Controls;

namespace Flamingo.Windows.UserControls.EnvironmentEditor
{
  /// <summary>
  /// Interaction logic for AdvancedBackground.xaml
  /// </summary>
  public partial class AdvancedBackground : UserControl
  {
    public AdvancedBackground()
    {
      InitializeComponent();
      // The check runs once, after InitializeComponent, so a DataContext assigned later is never
      // flagged.
      if (this.DataContext is ViewModel.Environment.MainSectionViewModel dataContext)
      {
        dataContext.AdvancedBackground = true;
      }
    }
  }
}
