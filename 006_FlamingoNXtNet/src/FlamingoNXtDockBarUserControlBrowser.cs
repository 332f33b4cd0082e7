using System;
using System.Windows.Forms;

using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
  /// <summary>
  /// The material and plant file browser: a tool strip (back, forward, up one folder, library
  /// folders) over the file list of the current folder.
  /// </summary>
  public class FlamingoNXtDockBarUserControlBrowser : UserControl
  {
    private readonly ToolStrip m_ToolStrip = new ToolStrip();
    private readonly ToolStripButton m_Back = new ToolStripButton();
    private readonly ToolStripButton m_Forward = new ToolStripButton();
    private readonly ToolStripButton m_Up = new ToolStripButton();
    private readonly ToolStripDropDownButton m_Folders = new ToolStripDropDownButton();
    private readonly FlamingoNXtFileBrowser m_FileBrowser = new FlamingoNXtFileBrowser();
    private FlamingoNXtMaterialFileListView m_FileList;

    public FlamingoNXtDockBarUserControlBrowser()
    {
      m_Back.Image = Properties.Resources.back_blue_24x24;
      m_Back.Text = Localization.LocalizeString("Back", 0);
      m_Back.DisplayStyle = ToolStripItemDisplayStyle.Text;
      m_Forward.Image = Properties.Resources.forward_blue_24x24;
      m_Forward.Text = Localization.LocalizeString("Forward", 0);
      m_Forward.DisplayStyle = ToolStripItemDisplayStyle.Text;
      m_Up.Image = Properties.Resources.FolderUp_24x24;
      m_Up.Text = Localization.LocalizeString("Up", 0);
      m_Up.ToolTipText = Localization.LocalizeString("Up one folder", 0);
      m_Up.DisplayStyle = ToolStripItemDisplayStyle.Text;
      m_Folders.Text = Localization.LocalizeString("Folders", 0);
      m_ToolStrip.Items.AddRange(new ToolStripItem[] { m_Back, m_Forward, m_Up, m_Folders });
      m_FileList = new FlamingoNXtMaterialFileListView();
      m_FileList.Dock = DockStyle.Fill;
      Controls.Add(m_FileList);
      Controls.Add(m_ToolStrip);
    }

    /// <summary>The file list (null before InitializeOutsideDesigner).</summary>
    public FlamingoNXtMaterialFileListView FileBrowserListViewControl
    {
      get { return m_FileList; }
    }

    /// <summary>Fills the list with the material library folder and wires the tool strip.</summary>
    public void InitializeOutsideDesigner()
    {
      if (DesignMode)
        return;
      m_FileList.InitializeOutsideDesgner();
      m_FileList.InitFileListView(FlamingoNXtMaterialFileListView.kInitFileListViewType.kMaterialBrowser);
      m_Back.Click += (s, e) => m_FileList.GoToPreviousFolder();
      m_Forward.Click += (s, e) => m_FileList.GoToNextFolder();
      m_Up.Click += (s, e) => m_FileList.GoToParentFolder();
      m_Folders.Click += (s, e) => m_FileBrowser.ShowDropDown(m_ToolStrip, true, m_FileList.Path);
      // Only a user's pick moves the list (the tree also selects nodes itself as it is rebuilt).
      m_FileBrowser.AfterSelect += (s, e) =>
      {
        string path = m_FileBrowser.SelectedNodeFilePath;
        if (e.Action != TreeViewAction.Unknown && !string.IsNullOrEmpty(path))
          m_FileList.Path = path;
      };
      // Back and Forward finish their history after PathChanged: the buttons follow them too.
      m_FileList.PathChanged += (s, e) => EnableButtons();
      m_FileList.OnGoToPreviousFolder += (s, e) => EnableButtons();
      m_FileList.OnGoToNextFolder += (s, e) => EnableButtons();
      EnableButtons();
    }

    private void EnableButtons()
    {
      m_Back.Enabled = m_FileList.BackIsValid;
      m_Forward.Enabled = m_FileList.ForwardIsValid;
      m_Up.Enabled = m_FileList.UpOneDirIsValid;
    }
  }
}
