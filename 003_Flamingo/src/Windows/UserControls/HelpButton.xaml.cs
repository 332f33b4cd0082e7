using System.Windows;
using System.Windows.Input;
using AppButton = System.Windows.Controls.Button;

namespace Flamingo.Windows.UserControls
{
    public partial class HelpButton : AppButton
    {
        public HelpButton()
        {
            InitializeComponent();
        }


        private void ButtonClicked(object sender, RoutedEventArgs e)
        {
            var source = PresentationSource.FromVisual(this);
            // A button not yet shown has no presentation source to build key arguments from.
            if (source == null) return;
            // A synthetic F1 key-down with timestamp 0, raised on the focused element (or this button
            // when nothing has focus) so its help handling runs.
            var keyDown = new KeyEventArgs(Keyboard.PrimaryDevice, source, 0, Key.F1) { RoutedEvent = Keyboard.KeyDownEvent };
            (Keyboard.FocusedElement ?? this).RaiseEvent(keyDown);
        }
    }
}
