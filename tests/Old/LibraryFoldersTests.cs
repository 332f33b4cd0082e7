using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FlamingoNXtNet;
using FlamingoNXtNet.UI;
using Xunit;

namespace Flamingo.Tests.Old
{
  // 006's library page: a folder picked in its Folders drop-down.
  public class LibraryFoldersTests : IDisposable
  {
    readonly Old006Session m_session = Old006Session.Start();

    public void Dispose()
    {
      Old006Session.Stop(m_session);
    }

    [Fact]
    public void FolderPickedInTheFoldersDropDownMovesTheListAndReopeningMovesNothing()
    {
      Assert.Equal(new[] { "True", "True", "False", "Back True, Forward False", "True", "Back False, Forward True", "True, Back False, Forward True" },
        m_session.PickLibraryFolder());
    }
  }

  public sealed partial class Old006Session
  {
    /// <summary>
    /// On the Materials page at the material library, Folders clicked, the library's root expanded and
    /// a new subfolder of it clicked where the drop-down shows it: whether it showed there, whether
    /// the list moved to it, whether the drop-down is still open, Back's and Forward's enabled state;
    /// Folders reopened: whether its Materials root is still the library; Back clicked: the buttons'
    /// state; Folders reopened twice (its root selected): whether the list stayed, the buttons' state.
    /// </summary>
    public string[] PickLibraryFolder()
    {
      string library = CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath(Localization.LocalizeString("Materials", 802));
      string folder = Path.Combine(library, "Folder-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      try
      {
        ShowPanel("Flamingo nXt");
        AllControls(CFlamingoNXtNetApp.ControlPanel).OfType<TabControl>().First().SelectedIndex = 3;
        var page = Find<FlamingoNXtDockBarUserControlBrowser>(null);
        var list = page.FileBrowserListViewControl;
        list.Path = library;
        ToolStripItemCollection buttons = AllControls(page).OfType<ToolStrip>().First().Items;
        var browser = (FlamingoNXtFileBrowser)typeof(FlamingoNXtDockBarUserControlBrowser).GetField("m_FileBrowser", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);
        var tree = ((MaterialFolderBrowserTreeUserControl)((ToolStripControlHost)browser.DropDown.Items[0]).Control).BrowserTree;
        buttons[3].PerformClick();
        Application.DoEvents();
        TreeNode root = tree.Nodes[0];
        root.Expand();
        TreeNode node = root.Nodes.Cast<TreeNode>().Single(n => (string)n.Tag == folder);
        Point at = new Point(node.Bounds.Left + 2, node.Bounds.Top + node.Bounds.Height / 2);
        bool shown = browser.DropDown.Bounds.Contains(tree.PointToScreen(at));
        if (shown)
          foreach (string click in new[] { "OnMouseDown", "OnMouseUp" })
            typeof(Control).GetMethod(click, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0) });
        Func<string> state = () => "Back " + buttons[0].Enabled + ", Forward " + buttons[1].Enabled;
        var result = new List<string> { shown.ToString(), (list.Path == folder).ToString(), browser.Visible.ToString(), state() };
        buttons[3].PerformClick();
        result.Add(((string)tree.Nodes[0].Tag == library).ToString());
        browser.DropDown.Close();
        buttons[0].PerformClick();
        result.Add(state());
        for (int i = 0; i < 2; i++)
        {
          buttons[3].PerformClick();
          Application.DoEvents();
          browser.DropDown.Close();
        }
        result.Add((list.Path == library) + ", " + state());
        return result.ToArray();
      }
      finally
      {
        Directory.Delete(folder);
      }
    }
  }
}
