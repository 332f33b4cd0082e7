using System.Windows.Controls;

namespace Flamingo.Windows.UserControls.MaterialEditor
{
    /// <summary>
    /// Interaction logic for Tile.xaml
    /// </summary>
    public partial class Tile : UserControl
    {
        /// <summary>
        /// Holds only a width box; nothing is handled in code-behind.
        /// </summary>
        public Tile()
        {
            InitializeComponent();
        }
    }
}
