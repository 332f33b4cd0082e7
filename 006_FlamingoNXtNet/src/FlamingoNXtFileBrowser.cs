/*
 * Shows a folder-browser tree inside a drop-down popup that opens under a given control, and
 * passes the tree's events on to outside subscribers. Tree events go from the tree to the nested
 * host class, then to this component's handlers, and then out through its public events. Some
 * handlers also close the popup when a node that has a file path is picked by mouse. While the
 * tree's context menu is open, the popup's auto-close is switched off so the menu can take focus
 * without dismissing the popup. Selection text, path and image are read live from the tree and can
 * be copied onto a drop-down button.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using FlamingoNXtNet;
using System.Drawing;
using System.IO;

namespace FlamingoNXtNet
{
    public class FlamingoNXtFileBrowser : Component
    {
        /// <summary>
        /// Signature for notifications that give out the tree whose events were just hooked or
        /// unhooked, so subscribers can attach or detach their own handlers.
        /// </summary>
        public delegate void SubscribeControlEvents(MaterialFolderBrowserTree tree);

        // DropDown events to hand on.
        public event System.ComponentModel.CancelEventHandler DropDownOpening;
        public event System.EventHandler DropDownOpened;
        public event System.Windows.Forms.ToolStripDropDownClosingEventHandler DropDownClosing;
        public event System.Windows.Forms.ToolStripDropDownClosedEventHandler DropDownClosed;
        public event System.Windows.Forms.TreeViewEventHandler AfterSelect;
        public event System.Windows.Forms.TreeViewEventHandler AfterExpand;
        public event System.Windows.Forms.TreeViewEventHandler AfterCollapse;
        public event System.Windows.Forms.TreeNodeMouseClickEventHandler NodeMouseDoubleClick;
        /// <summary>
        /// Raised after the host has hooked the tree's events. Outside handlers get the tree
        /// itself, not a sender and arguments.
        /// </summary>
        public event FlamingoNXtFileBrowser.SubscribeControlEvents SubscribeToControlEvents;
        public event FlamingoNXtFileBrowser.SubscribeControlEvents UsubscribeToControlEvents;


        /// <summary>
        /// Owns the user control that holds the tree. It is the only item added to the drop-down.
        /// </summary>
        protected FlamingoNXtFileBrowser.MaterialBrowserControlHost m_MaterialTreeHost;
        protected ToolStripDropDown m_ToolStripDropDown;

        /// <summary>
        /// Size used by ShowDropDown unless the anchor control's width is requested instead. The
        /// setters below keep both values at 4 or more.
        /// </summary>
        protected int m_DropDownWidth = 250;
        protected int m_DropDownHeight = 250;

        /// <summary>
        /// Exposes the raw popup, so callers can show, close or restyle it directly.
        /// </summary>
        public ToolStripDropDown DropDown { get { return m_ToolStripDropDown; } }

        #region Construction

        public FlamingoNXtFileBrowser()
        {
            InitializeComponent();
            InitializeFileBrowserComponent();
        }

        /// <summary>
        /// Registers with the container first so this component is disposed along with it. A null
        /// container throws before any setup runs.
        /// </summary>
        public FlamingoNXtFileBrowser(IContainer container)
        {
            container.Add(this);

            InitializeComponent();
            InitializeFileBrowserComponent();
        }

        /// <summary>
        /// Builds the popup and wires its events and the host's events. The constructors must call
        /// it before any other member, because every later member dereferences the host or the
        /// drop-down.
        /// </summary>
        protected void InitializeFileBrowserComponent()
        {
            m_MaterialTreeHost = new MaterialBrowserControlHost();
            m_ToolStripDropDown = new ToolStripDropDown();
            m_ToolStripDropDown.Items.Add(m_MaterialTreeHost);

            m_ToolStripDropDown.AutoClose = true;
            m_ToolStripDropDown.Opening += new CancelEventHandler(ToolStripDropDown_Opening);
            m_ToolStripDropDown.Opened += new EventHandler(ToolStripDropDown_Opened);
            m_ToolStripDropDown.Closing += new ToolStripDropDownClosingEventHandler(ToolStripDropDown_Closing);
            m_ToolStripDropDown.Closed += new ToolStripDropDownClosedEventHandler(ToolStripDropDown_Closed);

            m_MaterialTreeHost.AfterSelect += new TreeViewEventHandler(MaterialTreeHost_AfterSelect);
            m_MaterialTreeHost.AfterExpand += new TreeViewEventHandler(MaterialTreeHost_AfterExpand);
            m_MaterialTreeHost.AfterCollapse += new TreeViewEventHandler(MaterialTreeHost_AfterCollapse);
            m_MaterialTreeHost.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(MaterialTreeHost_NodeMouseDoubleClick);
            m_MaterialTreeHost.SubscribeToControlEvents += new MaterialBrowserControlHost.SubscribeControlEvents(MaterialTreeHost_SubscribeToControlEvents);
            m_MaterialTreeHost.UsubscribeToControlEvents += new MaterialBrowserControlHost.SubscribeControlEvents(MaterialTreeHost_UsubscribeToControlEvents);

            // Called directly so the context menu of the tree that already exists gets hooked. The
            // handler attached just above only reacts to later subscribe notifications from the
            // host.
            MaterialTreeHost_SubscribeToControlEvents(m_MaterialTreeHost.MaterialFolderBrowserTreeControl);
        }
        #endregion
        
        #region Handle events.
        protected void ToolStripDropDown_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (null != DropDownOpening)
            { DropDownOpening(sender, e); }
        }

        /// <summary>
        /// Moves focus into the tree so keyboard navigation works as soon as the popup appears.
        /// </summary>
        protected void ToolStripDropDown_Opened(object sender, System.EventArgs e)
        {
            // Currently nobody can get the focus.
            // Hence we set it explicitly.
            m_MaterialTreeHost.MaterialFolderBrowserTreeControl.Focus();

            if (null != DropDownOpened)
            { DropDownOpened(sender, e); }
        }

        protected void ToolStripDropDown_Closing(object sender, System.Windows.Forms.ToolStripDropDownClosingEventArgs e)
        {
            if (null != DropDownClosing)
            { DropDownClosing(sender, e); }
        }

        protected void ToolStripDropDown_Closed(object sender, System.Windows.Forms.ToolStripDropDownClosedEventArgs e)
        {
            if (null != DropDownClosed)
            { DropDownClosed(sender, e); }
        }

        /// <summary>
        /// Outside handlers run first, and then the popup closes. This happens only if it is
        /// showing and the tree reports a non-empty path for its selected node. A double-click on a
        /// node without a path leaves the popup open.
        /// </summary>
        protected void MaterialTreeHost_NodeMouseDoubleClick(object sender, System.Windows.Forms.TreeNodeMouseClickEventArgs e)
        {
            if (null != NodeMouseDoubleClick)
            { NodeMouseDoubleClick(sender, e); }

            if (m_ToolStripDropDown.Visible && !string.IsNullOrEmpty(SelectedNodeFilePath))
            {
                this.m_ToolStripDropDown.Close();
            }
        }

        void MaterialTreeHost_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            if (null != AfterCollapse)
            { AfterCollapse(sender, e); }
        }

        protected void MaterialTreeHost_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (null != AfterExpand)
            { AfterExpand(sender, e); }
        }
        /// <summary>
        /// Closes the popup only for a mouse selection of the node that is now selected, and only
        /// when that node has a non-empty path. Keyboard moves through the tree change the
        /// selection but keep the popup open.
        /// </summary>
        protected void MaterialTreeHost_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (null != AfterSelect)
            { AfterSelect(sender, e); }

            if (TreeViewAction.ByMouse == e.Action
             && null != e.Node
             && e.Node == m_MaterialTreeHost.MaterialFolderBrowserTreeControl.SelectedNode
             && m_ToolStripDropDown.Visible 
             && !string.IsNullOrEmpty(SelectedNodeFilePath))
            {
                this.m_ToolStripDropDown.Close();
            }

        }

        protected void MaterialTreeHost_UsubscribeToControlEvents(MaterialFolderBrowserTree tree)
        {
            if (null != UsubscribeToControlEvents)
            { UsubscribeToControlEvents(tree); }
            
            if (null != tree)
            {
                MenuEvents(tree.ContextMenuNormal, false);
            }
        }

        protected void MaterialTreeHost_SubscribeToControlEvents(MaterialFolderBrowserTree tree)
        {
            if (null != SubscribeToControlEvents)
            { SubscribeToControlEvents(tree); }
            if (null != tree)
            {
                MenuEvents(tree.ContextMenuNormal, true);
            }
        }

        /// <summary>
        /// Adds or removes this component's context-menu handlers. A null menu is ignored, so trees
        /// without a normal context menu are harmless.
        /// </summary>
        protected void MenuEvents(ContextMenuStrip menu, bool bHook)
        {
            if (null != menu)
            {
                if (bHook)
                {
                    menu.Opening += new CancelEventHandler(ContextMenu_Opening);
                    menu.Closed += new ToolStripDropDownClosedEventHandler(ContextMenu_Closed);
                    menu.Closing += new ToolStripDropDownClosingEventHandler(ContextMenu_Closing);
                }
                else
                {
                    menu.Opening -= new CancelEventHandler(ContextMenu_Opening);
                    menu.Closed -= new ToolStripDropDownClosedEventHandler(ContextMenu_Closed);
                }
            }
        }

        private void ContextMenu_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
        }

        /// <summary>
        /// Restores the popup's focus if it is still showing, then turns auto-close back on so
        /// clicks outside dismiss it again.
        /// </summary>
        private void ContextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (m_ToolStripDropDown.Visible)
            {
                if (!m_ToolStripDropDown.Focused)
                {
                    m_ToolStripDropDown.Focus();
                }
            }

            m_ToolStripDropDown.AutoClose = true;
        }

        /// <summary>
        /// Stops the popup from closing when the context menu takes focus. Without this, opening
        /// the menu would dismiss the tree beneath it.
        /// </summary>
        private void ContextMenu_Opening(object sender, CancelEventArgs e)
        {
            m_ToolStripDropDown.AutoClose = false;
        }


        #region Handling the button
        /// <summary>
        /// Copies the current selection onto a button. The text falls back to the file-name part of
        /// the path, so "C:\mat\wood.mat" becomes "wood.mat". The image falls back to a folder
        /// icon.
        /// </summary>
        public void UpdateToolStripDropDownButton(ToolStripDropDownButton button, bool bDisposeOfOldImage)
        {
            if (null != button)
            {
                string sFilePath = SelectedNodeFilePath;
                string sDisplayText = SelectedNodeDisplayText;

                if (string.IsNullOrEmpty(sDisplayText)) { sDisplayText = Path.GetFileName(sFilePath); }

                button.Text = sDisplayText;

                Image image = SelectedNodeImage;
                if (null == image) { image = Properties.Resources.Directory16x16; }
                // Copies the image so the button owns its own bitmap. Disposing the old button
                // image later then cannot destroy the image still used by the tree or the
                // resources.
                if (null != image) { image = new Bitmap(image); }

                // The old image is disposed before the new one is assigned, and only when the
                // caller asks. The caller must pass true only if that image is not shared
                // elsewhere.
                if (null != button.Image)
                {
                    if (bDisposeOfOldImage)
                    {
                        button.Image.Dispose();
                    }
                }

                button.Image = image;
            }
        }
        #endregion
        #endregion

        public bool Visible
        {
            get { return m_ToolStripDropDown.Visible; }
        }

        /// <summary>
        /// Read from the tree on every call, so it always reflects the current selection. Empty or
        /// null means no usable file path is selected.
        /// </summary>
        public string SelectedNodeFilePath
        {
            get { return m_MaterialTreeHost.MaterialFolderBrowserTreeControl.SelectedNodeFilePath; }
        }
        public string SelectedNodeDisplayText
        {
            get { return m_MaterialTreeHost.MaterialFolderBrowserTreeControl.SelectedNodeDisplayText; }
        }

        public Image SelectedNodeImage
        {
            get { return m_MaterialTreeHost.MaterialFolderBrowserTreeControl.SelectedNodeImage; }
        }

        /// <summary>
        /// Values below 4 are clamped, so 0 or -10 becomes 4 and 300 stays 300. The hosted control
        /// is resized at once, even if the popup is hidden.
        /// </summary>
        public int DropDownWidth
        {
            get { return m_DropDownWidth; }

            set
            {
                m_DropDownWidth = Math.Max(4, value);
                this.m_MaterialTreeHost.Control.Width = m_DropDownWidth;
            }
        }

        public int DropDownHeight
        {
            get { return m_DropDownHeight; }
            set
            {
                m_DropDownHeight = Math.Max(4, value);
                this.m_MaterialTreeHost.Control.Height = m_DropDownHeight;
            }
        }

        /// <summary>
        /// Skipped when the tree is hidden, since a hidden control cannot take focus.
        /// </summary>
        public void SetFocusToTree()
        {
            if(m_MaterialTreeHost.MaterialFolderBrowserTreeControl.Visible)
            { m_MaterialTreeHost.MaterialFolderBrowserTreeControl.Focus(); }
        }

        public void InitializeMaterialFolderBrowserTree(string sDefaultFolder)
        {
            m_MaterialTreeHost.MaterialFolderBrowserTreeControl.InitializeMaterialFolderBrowserTree(sDefaultFolder);
        }

        /// <summary>
        /// Lets the owner tell the tree that the popup has closed. It is not called from this
        /// component's own Closed handler.
        /// </summary>
        public void OnDropDownClosed()
        {
            m_MaterialTreeHost.MaterialFolderBrowserTreeControl.OnDropDownClosed();
        }

        /// <summary>
        /// Sizes the tree, reloads it from the given default folder and opens the popup flush under
        /// the control's bottom edge. A null control shows nothing. Exceptions are printed, not
        /// rethrown, so the caller cannot tell whether the popup opened.
        /// </summary>
        public void ShowDropDown(Control control, bool bUseControlWidth, string sDefaultFolder)
        {
            try
            {
                if (null != control)
                {
                    // With bUseControlWidth the popup matches the anchor's width, for example 180
                    // for a 180-pixel combo. Otherwise it uses DropDownWidth.
                    m_MaterialTreeHost.Control.Width = bUseControlWidth ? control.Width : DropDownWidth;
                    m_MaterialTreeHost.Control.Height = DropDownHeight;

                    m_MaterialTreeHost.MaterialFolderBrowserTreeControl.InitializeMaterialFolderBrowserTree(sDefaultFolder);
                    m_ToolStripDropDown.Show(control, 0, control.Height);
                }
            }
            catch (Exception e)
            {
                Util.PrintExceptionMessage(e);
            }
        }

        #region Dispose
        /// <summary>
        /// Disposes the designer container created in InitializeComponent, then lets the base class
        /// finish.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion


        /// <summary>
        /// Adapts the tree's user control to a tool-strip item and re-raises the tree's events as
        /// its own. This lets the outer component subscribe once to the host, whichever tree
        /// instance it holds.
        /// </summary>
        protected class MaterialBrowserControlHost : ToolStripControlHost
        {
            public delegate void SubscribeControlEvents(MaterialFolderBrowserTree tree);

            #region Construction
            /// <summary>
            /// HideSelection is false so the selected node stays highlighted when focus moves
            /// elsewhere. Hot tracking highlights nodes under the mouse.
            /// </summary>
            public MaterialBrowserControlHost() : base(new MaterialFolderBrowserTreeUserControl())
            {
                MaterialFolderBrowserTree tree = this.MaterialFolderBrowserTreeControl;
                if (null != tree)
                {
                    tree.BorderStyle = BorderStyle.None;
                    tree.HotTracking = true;
                    tree.HideSelection = false;
                }
            }
            #endregion

            #region  Public Properties.
            /// <summary>
            /// Reaches through the hosted user control to its tree. The host is always built with
            /// that user control type, so the cast matches.
            /// </summary>
            public MaterialFolderBrowserTree MaterialFolderBrowserTreeControl
            {
                get { return (Control as MaterialFolderBrowserTreeUserControl).BrowserTree; }
            }
            #endregion

            #region Hooking events.
            public event SubscribeControlEvents SubscribeToControlEvents;
            public event SubscribeControlEvents UsubscribeToControlEvents;

            /// <summary>
            /// Hooks the tree's events whenever the base host subscribes to its control. It then
            /// announces the tree so the outer component can hook the tree's context menu too.
            /// </summary>
            protected override void OnSubscribeControlEvents(Control control)
            {
                base.OnSubscribeControlEvents(control);

                MaterialFolderBrowserTree tree = this.MaterialFolderBrowserTreeControl;
                if (null != tree)
                {
                    tree.AfterSelect += new TreeViewEventHandler(Tree_AfterSelect);
                    tree.AfterExpand += new TreeViewEventHandler(Tree_AfterExpand);
                    tree.AfterCollapse += new TreeViewEventHandler(Tree_AfterCollapse);
                    tree.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(Tree_NodeMouseDoubleClick);
                    if (null != SubscribeToControlEvents)
                    { SubscribeToControlEvents(tree); }
                }
            }

            #region AfterCollapse
            public event TreeViewEventHandler AfterCollapse;
            void Tree_AfterCollapse(object sender, TreeViewEventArgs e)
            {
                if (null != AfterCollapse)
                { AfterCollapse(sender, e); }
            }
            #endregion

            #region AfterExpand
            public event TreeViewEventHandler AfterExpand;
            void Tree_AfterExpand(object sender, TreeViewEventArgs e)
            {
                if (null != AfterExpand)
                { AfterExpand(sender, e); }
            }
            #endregion

            #region NodeMouseDoubleClick
            public event TreeNodeMouseClickEventHandler NodeMouseDoubleClick;
            protected void Tree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
            {
                if (null != NodeMouseDoubleClick)
                { NodeMouseDoubleClick(sender, e); }
            }
            #endregion

            #region AfterSelect
            public event TreeViewEventHandler AfterSelect;
            protected void Tree_AfterSelect(object sender, TreeViewEventArgs e)
            {
                if (null != AfterSelect)
                { AfterSelect(sender, e); }
            }
            #endregion


            /// <summary>
            /// Mirrors the subscribe step. Each handler is removed with a new delegate to the same
            /// method, which removes the matching handler that was added earlier.
            /// </summary>
            protected override void OnUnsubscribeControlEvents(Control control)
            {
                base.OnUnsubscribeControlEvents(control);

                MaterialFolderBrowserTree tree = this.MaterialFolderBrowserTreeControl;
                if (null != tree)
                {
                    tree.AfterSelect -= new TreeViewEventHandler(Tree_AfterSelect);
                    tree.AfterExpand -= new TreeViewEventHandler(Tree_AfterExpand);
                    tree.AfterCollapse -= new TreeViewEventHandler(Tree_AfterCollapse);
                    tree.NodeMouseDoubleClick -= new TreeNodeMouseClickEventHandler(Tree_NodeMouseDoubleClick);
                    if (null != UsubscribeToControlEvents)
                    { UsubscribeToControlEvents(tree); }
                }
            }
            #endregion
        }
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
