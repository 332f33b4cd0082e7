/*
 * Code-behind that only builds the control from its XAML through InitializeComponent and adds no
 * handlers or state of its own.
 */
using System.Windows.Controls;
using Flamingo.ViewModel.MaterialEditor;

namespace Flamingo.Windows.UserControls.MaterialEditor
{
    /// <summary>
    /// Interaction logic for SimpleTextured.xaml
    /// </summary>
    public partial class SimpleTextured : UserControl
    {
        public SimpleTextured()
        {
            InitializeComponent();
        }
    }
}
