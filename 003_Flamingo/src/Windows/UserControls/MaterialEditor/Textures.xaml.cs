/*
 * Code-behind for a WPF user control that only loads its XAML content and adds no logic of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Flamingo.Windows.UserControls.MaterialEditor
{
    /// <summary>
    /// Interaction logic for Textures.xaml
    /// </summary>
    public partial class Textures : UserControl
    {
        public Textures()
        {
            InitializeComponent();
        }
    }
}
