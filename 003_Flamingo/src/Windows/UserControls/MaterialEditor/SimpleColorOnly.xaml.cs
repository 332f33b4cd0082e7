/*
 * WPF user control code-behind whose only logic forwards the advanced-editor button click to a
 * SimpleViewModel held in the DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Flamingo.ViewModel.MaterialEditor;

namespace Flamingo.Windows.UserControls.MaterialEditor
{
    /// <summary>
    /// Interaction logic for SimpleColorOnly.xaml
    /// </summary>
    public partial class SimpleColorOnly : UserControl
    {
        public SimpleColorOnly()
        {
            InitializeComponent();
        }

        private void OnUseAdvancedEditorClick(object sender, RoutedEventArgs e)
        {
            // The as-cast gives null when the DataContext is missing or of another type, so the
            // click then does nothing.
            SimpleViewModel vm = DataContext as SimpleViewModel;
            vm?.UseAdvancedEditorClick();
        }
    }
}
