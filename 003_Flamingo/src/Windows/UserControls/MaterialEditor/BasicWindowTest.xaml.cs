/*
 * Shows a modal WPF test dialog around the basic colors control, owned by a given Windows Forms
 * window or, when none is given, by the main Rhino window. Errors during creation or display are
 * only reported as a message on the Rhino command line. OK and Cancel set the dialog result, and
 * Undo opens a nested dialog of the same kind.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Flamingo.UI;
using Rhino;

namespace Flamingo.Windows.UserControls.MaterialEditor
{
  public partial class BasicWindowTest
  {
    public BasicWindowTest(System.Windows.Forms.IWin32Window owner)
    {
      InitializeComponent();

      var margin = BasicColorsUserControl1.ColorButtonColor.Margin;
      // Only the right margin of each of the three color buttons is set to zero; left, top and
      // bottom are kept.
      BasicColorsUserControl1.ColorButtonColor.Margin = new Thickness(margin.Left, margin.Top, 0, margin.Bottom);
      margin = BasicColorsUserControl1.ColorButtonHighlight.Margin;
      BasicColorsUserControl1.ColorButtonHighlight.Margin = new Thickness(margin.Left, margin.Top, 0, margin.Bottom);
      margin = BasicColorsUserControl1.ColorButtonTransparency.Margin;
      BasicColorsUserControl1.ColorButtonTransparency.Margin = new Thickness(margin.Left, margin.Top, 0, margin.Bottom);
    }

    public static void BasicWindowTestShowDialog(System.Windows.Forms.IWin32Window parent)
    {
      try
      {
        if (parent == null) parent = UI.Windows.MainRhinoWindow();

        var window = new BasicWindowTest(parent);
        var helper = new WindowInteropHelper(window);
        helper.Owner = parent.Handle;
        window.ShowDialog();
      }
      catch(Exception ex)
      {
        RhinoApp.WriteLine(ex.Message);
      }
    }

    private void buttonCancel_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
    }

    private void buttonOK_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
      Close();
    }

    private void buttonUndo_Click(object sender, RoutedEventArgs e)
    {
      BasicWindowTestShowDialog(null);
    }
  }
}
