/*
 * Code-behind for an HDR panel that passes its angles-from-view button click on to the HDR
 * background view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Flamingo.Windows.UserControls.EnvironmentEditor
{
  /// <summary>
  /// Interaction logic for HdrPanel.xaml
  /// </summary>
  public partial class HdrPanel : UserControl
  {
    public HdrPanel()
    {
      InitializeComponent();
    }

    void AnglesFromViewButtonClick(object sender, RoutedEventArgs e)
    {
      // The click does nothing unless the DataContext is an HdrBackgroud at that moment.
      if (this.DataContext is ViewModel.Environment.HdrBackgroud dataContext)
      {
        dataContext.ImageAnglesFromViewButtonClicked();
      }
    }
  }
}
