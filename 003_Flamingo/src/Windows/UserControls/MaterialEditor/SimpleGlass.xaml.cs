/*
 * WPF user control code-behind that passes its advanced-editor button click on to the
 * SimpleViewModel bound as its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Flamingo.ViewModel.MaterialEditor;

namespace Flamingo.Windows.UserControls.MaterialEditor
{
    /// <summary>
    /// Interaction logic for SimpleGlass.xaml
    /// </summary>
    public partial class SimpleGlass : UserControl
    {
        public SimpleGlass()
        {
            InitializeComponent();
        }

        private void OnUseAdvancedEditorClick(object sender, RoutedEventArgs e)
        {
            // If the DataContext is not a SimpleViewModel, the cast yields null and the
            // null-conditional call skips the forward.
            SimpleViewModel vm = DataContext as SimpleViewModel;
            vm?.UseAdvancedEditorClick();

        }
    }
}
