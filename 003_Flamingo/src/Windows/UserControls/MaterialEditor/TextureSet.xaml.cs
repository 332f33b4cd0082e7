/*
 * WPF user control code-behind that routes context-menu and button events to a TextureSetViewModel
 * taken from the DataContext. Opening the menu first calls the view model. A click on a menu item
 * is compared with the named menu items and sent to the matching view model method. The
 * advanced-editor button is forwarded in the same way. If the DataContext is not that view model
 * type, each handler does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using Flamingo.ViewModel.MaterialEditor;

namespace Flamingo.Windows.UserControls.MaterialEditor
{
    /// <summary>
    /// Interaction logic for TextureSet.xaml
    /// </summary>
    public partial class TextureSet : UserControl
    {
        public TextureSet()
        {
            InitializeComponent();
        }

        private void OnContextMenuMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The view model is called while the menu is opening, before any item in it can be
            // clicked.
            TextureSetViewModel vm = DataContext as TextureSetViewModel;
            vm?.ContextMenuOpening();
        }

        private void OnContextMenuItemClick(object sender, RoutedEventArgs e)
        {
            TextureSetViewModel vm = DataContext as TextureSetViewModel;
            // Returning here keeps the item comparisons below from running when there is no view
            // model to call.
            if (vm == null) return;

            // The sender is checked against each named item in turn, and at most one branch runs.
            // A sender that matches none of the eight items falls through with no call.
            if (MenuItemAddMaps.Equals(sender))
            {
                vm.OnAddMapsClick();
            }
            else if (MenuItemRemoveMap.Equals(sender))
            {
                vm.OnRemoveMapClick();
            }
            else if (MenuItemBump.Equals(sender))
            {
                vm.OnBumpClick();
            }
            else if (MenuItemColor.Equals(sender))
            {
                vm.OnColorMapClick();
            }
            else if (MenuItemDisplacement.Equals(sender))
            {
                vm.OnDisplacementClick();
            }
            else if (MenuItemNormal.Equals(sender))
            {
                vm.OnNormalClick();
            }
            else if (MenuItemOpacity.Equals(sender))
            {
                vm.OnOpacityClick();
            }
            else if (MenuItemSpecular.Equals(sender))
            {
                vm.OnSpecularClick();
            }
        }

        private void OnUseAdvancedEditorClick(object sender, RoutedEventArgs e)
        {
            TextureSetViewModel vm = DataContext as TextureSetViewModel;
            // This uses the same soft cast as the menu handlers, so a DataContext of another type
            // leaves the click unhandled.
            vm?.UseAdvancedEditorClick();
        }
    }
}
