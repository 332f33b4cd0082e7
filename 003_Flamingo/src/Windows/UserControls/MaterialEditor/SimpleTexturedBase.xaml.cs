/*
 * WPF user control code-behind that loads its XAML and forwards the advanced-editor button click
 * to the SimpleViewModel in its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Flamingo.ViewModel.MaterialEditor;

namespace Flamingo.Windows.UserControls.MaterialEditor
{
    /// <summary>
    /// Interaction logic for SimpleTexturedBase.xaml
    /// </summary>
    public partial class SimpleTexturedBase : UserControl
    {
        public SimpleTexturedBase()
        {
            InitializeComponent();
        }

        private void OnUseAdvancedEditorClick(object sender, RoutedEventArgs e)
        {
            // When the DataContext is null or not a SimpleViewModel, vm is null and the
            // null-conditional call skips the forward.
            SimpleViewModel vm = DataContext as SimpleViewModel;
            vm?.UseAdvancedEditorClick();
        }
    }
}
