using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
  /// <summary>
  /// The tree of library folders the file browser drops down: the material and plant libraries
  /// the directory manager names (which do not move with the list) and the user's documents,
  /// each folder listing its sub-folders when it is expanded.
  /// </summary>
  public class MaterialFolderBrowserTree : TreeView
  {
    private readonly ContextMenuStrip m_ContextMenuNormal = new ContextMenuStrip();

    public MaterialFolderBrowserTree()
    {
      ImageList = new ImageList();
      ImageList.Images.Add(Properties.Resources.Directory16x16);
      m_ContextMenuNormal.Items.Add(Localization.LocalizeString("Refresh", 0), null, (sender, e) => InitializeMaterialFolderBrowserTree(SelectedNodeFilePath));
      ContextMenuStrip = m_ContextMenuNormal;
    }

    /// <summary>The tree's context menu.</summary>
    public ContextMenuStrip ContextMenuNormal
    {
      get { return m_ContextMenuNormal; }
    }

    /// <summary>The folder of the selected node, or null.</summary>
    public string SelectedNodeFilePath
    {
      get { return SelectedNode == null ? null : SelectedNode.Tag as string; }
    }

    public string SelectedNodeDisplayText
    {
      get { return SelectedNode == null ? null : SelectedNode.Text; }
    }

    public Image SelectedNodeImage
    {
      get { return SelectedNode == null ? null : ImageList.Images[0]; }
    }

    /// <summary>Lists the library folders and selects sDefaultFolder (expanding down to it).</summary>
    public void InitializeMaterialFolderBrowserTree(string sDefaultFolder)
    {
      BeginUpdate();
      Nodes.Clear();
      AddRoot(Localization.LocalizeString("Materials", 0), CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath(Localization.LocalizeString("Materials", 802)));
      AddRoot(Localization.LocalizeString("Plants", 0), CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath(Localization.LocalizeString("Plants", 801)));
      AddRoot(Localization.LocalizeString("Documents", 0), Environment.GetFolderPath(Environment.SpecialFolder.Personal));
      EndUpdate();
      if (!string.IsNullOrEmpty(sDefaultFolder))
        SelectFolder(Nodes, Path.GetFullPath(sDefaultFolder));
    }

    private void AddRoot(string text, string folder)
    {
      if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
        Nodes.Add(NewNode(text, folder));
    }

    private static TreeNode NewNode(string text, string folder)
    {
      TreeNode node = new TreeNode(text);
      node.Tag = folder;
      node.Nodes.Add(new TreeNode());
      return node;
    }

    private bool SelectFolder(TreeNodeCollection nodes, string folder)
    {
      foreach (TreeNode node in nodes)
      {
        string path = node.Tag as string;
        if (string.IsNullOrEmpty(path))
          continue;
        string full = Path.GetFullPath(path);
        if (string.Compare(full, folder, StringComparison.OrdinalIgnoreCase) == 0)
        {
          SelectedNode = node;
          return true;
        }
        if (folder.StartsWith(full.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
        {
          node.Expand();
          return SelectFolder(node.Nodes, folder);
        }
      }
      return false;
    }

    protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
    {
      TreeNode node = e.Node;
      if (node.Nodes.Count == 1 && node.Nodes[0].Tag == null)
      {
        node.Nodes.Clear();
        try
        {
          foreach (string dir in Directory.GetDirectories((string)node.Tag))
            node.Nodes.Add(NewNode(Path.GetFileName(dir), dir));
        }
        catch (Exception ex)
        {
          Util.PrintExceptionMessage(ex);
        }
      }
      base.OnBeforeExpand(e);
    }

    /// <summary>The drop-down closed: nothing is kept open for it.</summary>
    public void OnDropDownClosed()
    {
    }
  }

  /// <summary>The control the file browser's drop-down hosts: the folder tree, filling it.</summary>
  public class MaterialFolderBrowserTreeUserControl : UserControl
  {
    private readonly MaterialFolderBrowserTree m_BrowserTree = new MaterialFolderBrowserTree();

    public MaterialFolderBrowserTreeUserControl()
    {
      m_BrowserTree.Dock = DockStyle.Fill;
      Controls.Add(m_BrowserTree);
    }

    public MaterialFolderBrowserTree BrowserTree
    {
      get { return m_BrowserTree; }
    }

    /// <summary>The size the file browser gives it (Mono sizes the drop-down to this).</summary>
    public override Size GetPreferredSize(Size proposedSize)
    {
      return Size;
    }
  }
}
