using System.Windows;

namespace Flamingo.Windows
{
    /// <summary>
    /// Interaction logic for MeshingProgressWindow.xaml
    /// </summary>
    public partial class MeshingProgressWindow : Window
    {
        /// <summary>
        /// Only loads the window's XAML. There is no other logic here.
        /// </summary>
        public MeshingProgressWindow()
        {
            InitializeComponent();
        }
    }
}
