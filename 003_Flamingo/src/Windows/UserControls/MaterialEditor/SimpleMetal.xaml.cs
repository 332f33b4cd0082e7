/*
 * WPF user control code-behind that hands its advanced-editor button click to the SimpleViewModel
 * set as the DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Flamingo.ViewModel.MaterialEditor;

namespace Flamingo.Windows.UserControls.MaterialEditor
{
    /// <summary>
    /// Interaction logic for SimpleMetal.xaml
    /// </summary>
    public partial class SimpleMetal : UserControl
    {
        public SimpleMetal()
        {
            InitializeComponent();
        }

        private void OnUseAdvancedEditorClick(object sender, RoutedEventArgs e)
        {
            // The soft cast avoids an exception when the DataContext is of another type, and the
            // click is then silently ignored.
            SimpleViewModel vm = DataContext as SimpleViewModel;
            vm?.UseAdvancedEditorClick();
        }
    }
}
