/*
 * Code-behind whose one handler forwards a button click to the simple material editor view model.
 */
using System.Windows;

namespace Flamingo.Windows.UserControls.MaterialEditor
{
  /// <summary>
  /// Interaction logic for Advanced.xaml
  /// </summary>
  public partial class Advanced
  {
    public Advanced() {
      InitializeComponent();
    }

    private void OnUseDimpleEditorClick(object sender, RoutedEventArgs e)
    {
      var visible = DataContext as ViewModel.MaterialEditor.SimpleViewModel;
      // Without that view model as the data context, the click does nothing.
      if (visible != null)
        visible.UseSimpleEditorClick();
    }
  }
}
