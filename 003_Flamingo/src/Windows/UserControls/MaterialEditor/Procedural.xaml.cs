/*
 * Code-behind for the procedural material editor that turns tree view selection and context menu
 * clicks into calls on the ProceduralViewModel in its data context. A selection change passes the
 * new node to the view model. A menu click is matched by the item's Name either to a node type to
 * add or to removal of the selected node. Both handlers do nothing when the data context is not
 * that view model.
 */
using System.Windows;
using System.Windows.Controls;
using Flamingo.DocObjects;
using Flamingo.ViewModel.MaterialEditor;

namespace Flamingo.Windows.UserControls.MaterialEditor
{
  /// <summary>
  /// Interaction logic for Procedural.xaml
  /// </summary>
  public partial class Procedural
  {
    public Procedural()
    {
      
      InitializeComponent();
    }

    private void TreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      var visible = DataContext as ProceduralViewModel;
      if (visible == null) return;

      // A new value that is not a MaterialTreeNode, including null, sets SelectedNode to null.
      var node = e.NewValue as MaterialTreeNode;
      visible.SelectedNode = node;
    }

    private void ContextMenuItemOnClick(object sender, RoutedEventArgs e)
    {
      var item = sender as MenuItem;
      if (item == null) return;

      var visible = DataContext as ProceduralViewModel;
      if (visible == null) return;

      // Menu items whose Name is not one of these cases are ignored.
      switch (item.Name)
      {
        case "AngularBlend": 
          visible.NewTreeNode(FlamingoMaterialNodeType.AngularBlend);
          break;
        case "Blend":
          visible.NewTreeNode(FlamingoMaterialNodeType.Blend);
          break;
        case "Granite":
          visible.NewTreeNode(FlamingoMaterialNodeType.Granite);
          break;
        case "Marble":
          visible.NewTreeNode(FlamingoMaterialNodeType.Marble);
          break;
        case "Tile":
          visible.NewTreeNode(FlamingoMaterialNodeType.Tile);
          break;
        case "Wood":
          visible.NewTreeNode(FlamingoMaterialNodeType.Wood);
          break;
          case "Remove":
          visible.RemoveSelectedTreeNode();
          break;
      }
    }
  }
}
