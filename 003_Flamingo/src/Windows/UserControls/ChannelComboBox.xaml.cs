/*
 * A WPF combo box whose items are the integer light channels, filled once in the constructor after
 * the XAML loads.
 */
#region Usings

using System.Windows;
using System.Windows.Controls;
using Flamingo.Geometry;
using Rhino;
using Rhino.UI;
using Rhino.Commands;

#endregion

namespace Flamingo.Windows.UserControls
{
    /// <summary>
    /// Interaction logic for ChannelComboBox.xaml
    /// </summary>
    public partial class ChannelComboBox : ComboBox
    {
        public ChannelComboBox()
        {
            InitializeComponent();

            // Both bounds are inclusive, so each channel from MinChannel through MaxChannel
            // becomes one item.
            for (var i = FlamingoLight.MinChannel; i <= FlamingoLight.MaxChannel; i++)
            {
                this.Items.Add(i);    
            }
        }
    }
}
