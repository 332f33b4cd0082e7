/*
 * WPF user control code-behind whose one handler relays the advanced-editor click to the
 * SimpleViewModel found in its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Flamingo.ViewModel.MaterialEditor;

namespace Flamingo.Windows.UserControls.MaterialEditor
{
    /// <summary>
    /// Interaction logic for SimpleGlossy.xaml
    /// </summary>
    public partial class SimpleGlossy : UserControl
    {
        public SimpleGlossy()
        {
            InitializeComponent();
        }

        private void OnUseAdvancedEditorClick(object sender, RoutedEventArgs e)
        {
            // A missing or differently typed DataContext makes vm null, and the null-conditional
            // call then ignores the click.
            SimpleViewModel vm = DataContext as SimpleViewModel;
            vm?.UseAdvancedEditorClick();
        }
    }
}
