/*
 * Shows one folder of material, plant and ground-cover files in a ListView, with subfolders listed
 * first, and lets the user navigate, edit, rename, delete, drag and copy them. Setting Path drives
 * everything: it resolves and checks the folder, points fileSystemWatcher1 at it, saves it for the
 * current kInitFileListViewType, reloads items through LoadFileSystemWatcherPath and records back
 * history for PathChanged listeners. Every item is keyed by its full path, so lookups, watcher
 * updates and image keys all go through ListViewItem.Name. Preview thumbnails come from the nested
 * BackgroundWorker, which reads a snapshot of the file items and hands each image to the UI
 * thread, where it goes into two parallel image lists of 50 and 100 pixels that WndProc swaps
 * between for LargeIcon and Tile views. Menu Click handlers and the small image list are set up
 * only in InitializeOutsideDesgner, so it belongs between construction and InitFileListView.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using FlamingoNXtNetInteropServices;

using TallaVel;
using FlamingoNXtNet.Properties;
using FlamingoNXtNet.UI;
using FlamingoNXtNet;


namespace FlamingoNXtNet
{
    public class FlamingoNXtMaterialFileListView : ListView
    {
        #region File list view utilities

        /// <summary>
        /// Swaps a designer-placed ListView for this control. It copies the listed layout and
        /// appearance properties, removes and disposes the original, rewrites the caller's
        /// reference through ref, and adds the new control to form.Controls. Items, columns, event
        /// handlers and any property not copied here are not carried over. form must be the direct
        /// parent of list_view, because only its Controls collection changes. The new control is
        /// appended at the end of that collection, so its z-order can differ from the original's.
        /// </summary>
        static public FlamingoNXtMaterialFileListView ReplaceListViewWithMaterialFileList(Control form, ref System.Windows.Forms.ListView list_view)
        {
            FlamingoNXtMaterialFileListView flv = new FlamingoNXtMaterialFileListView();
            flv.AllowDrop = list_view.AllowDrop;
            flv.AllowColumnReorder = list_view.AllowColumnReorder;
            flv.Anchor = list_view.Anchor;
            flv.BackgroundImage = list_view.BackgroundImage;
            flv.BackgroundImageTiled = list_view.BackgroundImageTiled;
            flv.BorderStyle = list_view.BorderStyle;
            flv.BackColor = list_view.BackColor;
            flv.Enabled = list_view.Enabled;
            flv.Font = list_view.Font;
            flv.ForeColor = list_view.ForeColor;
            flv.FullRowSelect = list_view.FullRowSelect;
            flv.GridLines = list_view.GridLines;
            flv.HideSelection = list_view.HideSelection;
            flv.LabelEdit = list_view.LabelEdit;
            flv.LargeImageList = list_view.LargeImageList;
            flv.Location = list_view.Location;
            flv.MultiSelect = list_view.MultiSelect;
            flv.Name = list_view.Name;
            flv.Size = list_view.Size;
            flv.SmallImageList = list_view.SmallImageList;
            flv.Sorting = list_view.Sorting;
            flv.TabIndex = list_view.TabIndex;
            flv.TabStop = list_view.TabStop;
            flv.UseCompatibleStateImageBehavior = list_view.UseCompatibleStateImageBehavior;
            flv.View = list_view.View;
            flv.Visible = list_view.Visible;

            form.Controls.Remove(list_view);

            list_view.Dispose();
            list_view = null;

            // Because list_view is passed by ref, the caller's field now refers to the new
            // control. Any other reference to the old ListView still points at the disposed
            // instance.
            list_view = flv;

            form.Controls.Add(flv);

            return flv;
        }
        #endregion

        #region Class specific utility classes
        /// <summary>
        /// Sort rule for ListViewItemSorter. Directories always come before files, whatever the
        /// Sorting direction. Within each group, items are ordered by their display Text,
        /// case-insensitively with the invariant culture, and only this text comparison is reversed
        /// for Descending. Example: folder Zinc and files apple and Brick sort ascending as Zinc,
        /// apple, Brick and descending as Zinc, Brick, apple.
        /// </summary>
        private class FlamingoNXtMaterialFileListViewIComparer : System.Collections.IComparer
        {
            private FlamingoNXtMaterialFileListView m_ListView = null;

            public FlamingoNXtMaterialFileListViewIComparer(FlamingoNXtMaterialFileListView listView)
            {
                m_ListView = listView;
            }

            public int Compare(object x, object y)
            {
                // Treat input as ListViewItems.
                System.Windows.Forms.ListViewItem itemX = x as System.Windows.Forms.ListViewItem;
                System.Windows.Forms.ListViewItem itemY = y as System.Windows.Forms.ListViewItem;

                // Null or non-ListViewItem arguments sort before real items, and two of them
                // compare equal.
                if (null == itemX && null == itemY)
                {
                    return 0;
                }

                if (null == itemX)
                {
                    return -1;
                }

                if (null == itemY)
                {
                    return 1;
                }

                // Is first item a directory
                bool isXDirectory = m_ListView.ItemIsDirectory(itemX);

                // Is second item a directory
                bool isYDirectory = m_ListView.ItemIsDirectory(itemY);

                // if first item is a directory and second item is not then sort X less than Y
                if (isXDirectory && !isYDirectory)
                {
                    return -1;
                }

                // if second item is a directory and first item is not then sort X greater than Y
                if (isYDirectory && !isXDirectory)
                {
                    return 1;
                }

                // compare strings and return 
                int nCompare = String.Compare(itemX.Text, itemY.Text, System.StringComparison.InvariantCultureIgnoreCase);

                // Calculate correct return value based on object comparison.
                if (m_ListView.Sorting != System.Windows.Forms.SortOrder.Descending)
                {
                    return nCompare;
                }
                else
                {
                    return -nCompare;
                }
            }
        }
        /// <summary>
        /// Builds preview bitmaps for the file items of one list load, off the UI thread.
        /// ProcessFileLists snapshots the non-directory items on the calling thread and starts the
        /// worker. OnDoWork renders each preview and hands it to the UI thread item by item.
        /// OnRunWorkerCompleted restores the cursor, resyncs image keys and drops its references.
        /// One instance is reused for every load, and RunWorkerAsync throws while a pass is still
        /// busy, so the owner cancels and waits through CancelPreviewGenWorker before a new pass.
        /// </summary>
        private class GeneratePreviewImages : BackgroundWorker
        {
            private FlamingoNXtMaterialFileListView m_FileListView = null;
            /// <summary>
            /// Snapshot taken on the UI thread, so the worker loops over this list instead of the
            /// control's Items collection.
            /// </summary>
            private List<System.Windows.Forms.ListViewItem> m_Items = new List<ListViewItem>();

            #region Delegate Creation

            protected delegate void ImagesAddHelperDelegate(ListViewItem lvi, string sFileName, Bitmap bmpLarge, Bitmap bmpXLarge);
            /// <summary>
            /// Created lazily on the first pass and then reused. It is the delegate marshalled to
            /// the UI thread for each finished preview pair.
            /// </summary>
            protected ImagesAddHelperDelegate m_ImagesAddHelper = null;

            protected delegate void OnRunWorkerCompletedDelegate(RunWorkerCompletedEventArgs e);
            #endregion

            #region Public member methods
            /// <summary>
            /// Runs on the UI thread. It shows the wait cursor and clears m_bPreviewImages, so
            /// CreateLargeIconBitmaps will not start a second pass for this load. It then copies
            /// every non-directory item into m_Items. A null flv still starts the worker, which
            /// then does nothing because OnDoWork tests m_FileListView.
            /// </summary>
            public void ProcessFileLists(FlamingoNXtMaterialFileListView flv)
            {
                m_Items.Clear();
                m_FileListView = flv;
                if (null != flv)
                {
                    flv.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    flv.m_bPreviewImages = false;
                    foreach (ListViewItem lvi in flv.Items)
                    {
                        if (flv.ItemIsDirectory(lvi))
                        {
                            continue;
                        }
                        m_Items.Add(lvi);
                    }
                }

                // Cancellation must be enabled before RunWorkerAsync, because CancelAsync in
                // CancelPreviewGenWorker throws on a worker that does not support it.
                WorkerSupportsCancellation = true;
                RunWorkerAsync();
            }

            #endregion

            /// <summary>
            /// Runs on a pool thread. It does nothing when there is no owner or no LargeImageList.
            /// It checks CancellationPending before each item, so a reload can stop it between
            /// images, and it skips any snapshot entry that has since become a directory. Every
            /// exception is swallowed, so a failing pass finishes as an ordinary, uncancelled
            /// completion.
            /// </summary>
            protected override void OnDoWork(DoWorkEventArgs e)
            {
                base.OnDoWork(e);
                try
                {
                    if (null != m_FileListView && null != m_FileListView.LargeImageList)
                    {
                        if (null == m_ImagesAddHelper)
                        {
                            m_ImagesAddHelper = new ImagesAddHelperDelegate(ImagesAddHelper);
                        }

                        if (null == m_ImagesAddHelper)
                        {
                            return;
                        }

                        foreach (ListViewItem lvi in m_Items)
                        {
                            if (CancellationPending)
                            {
                                // Setting e.Cancel makes RunWorkerCompletedEventArgs.Cancelled
                                // true, so the completion step skips the final Refresh.
                                e.Cancel = true;
                                return;
                            }
                            if (m_FileListView.ItemIsDirectory(lvi))
                            {
                                continue;
                            }

                            CreateLargeIconImage(lvi, e);
                        }
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Renders both preview sizes for lvi, keyed by its full path. From the worker thread
            /// InvokeRequired is true, so the images go through BeginInvoke, and EndInvoke blocks
            /// the worker until the UI thread has run ImagesAddHelper; items are therefore added
            /// one at a time, in snapshot order. On the UI thread the helper runs directly, but
            /// only when both bitmaps exist. A true result from PreviewBitmapFromFileName can still
            /// carry null bitmaps, which ImagesAddHelper replaces with error tiles.
            /// </summary>
            private void CreateLargeIconImage(ListViewItem lvi, DoWorkEventArgs e)
            {
                if (null != lvi)
                {
                    try
                    {
                        Bitmap bmpLarge, bmpXLarge;
                        if (m_FileListView.PreviewBitmapFromFileName(lvi.Name, out bmpLarge, out bmpXLarge) && m_FileListView.InvokeRequired)
                        {
                            IAsyncResult ar = m_FileListView.BeginInvoke(m_ImagesAddHelper, new object[] { lvi, lvi.Name, bmpLarge, bmpXLarge });
                            if (null != ar)
                            {
                                m_FileListView.EndInvoke(ar);
                            }
                        }
                        else if (null != bmpLarge && null != bmpXLarge)
                        {
                            this.ImagesAddHelper(lvi, lvi.Name, bmpLarge, bmpXLarge);
                        }
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// UI-thread step that stores one preview pair. A null bitmap becomes a 50 or 100 pixel
            /// error tile, so each file gets an entry in both lists under the same key. The item's
            /// ImageKey is switched only in LargeIcon or Tile view. In other views the type icon
            /// index stays, and SyncImageIndexWithViewType assigns the key later when the view
            /// changes.
            /// </summary>
            protected void ImagesAddHelper(ListViewItem lvi, String sFileName, Bitmap bmpLarge, Bitmap bmpXLarge)
            {
                try
                {
                    if (null == bmpLarge)
                    {
                        bmpLarge = this.AddErrorMessageToBitmap(50, 50);
                    }
                    if (null == bmpXLarge)
                    {
                        bmpXLarge = this.AddErrorMessageToBitmap(100, 100);
                    }

                    // Both lists receive the same key, so WndProc can swap LargeImageList between
                    // them without touching any item's ImageKey.
                    m_FileListView.m_LargeImageList.Images.Add(sFileName, bmpLarge);
                    m_FileListView.m_LargeTileImageList.Images.Add(sFileName, bmpXLarge);

                    if (System.Windows.Forms.View.LargeIcon == m_FileListView.View ||
                        System.Windows.Forms.View.Tile == m_FileListView.View)
                    {
                        lvi.ImageKey = sFileName;
                    }

                }
                catch (System.Exception ex)
                {
                    Util.PrintExceptionMessage(ex);
                }
            }

            /// <summary>
            /// Makes a black 24-bit tile of width by height pixels with the localized word for
            /// error, drawn centred in white in the menu font.
            /// </summary>
            private Bitmap AddErrorMessageToBitmap(int width, int height)
            {
                Bitmap bmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    using (StringFormat sf = new StringFormat())
                    {
                        g.Clear(Color.Black);
                        sf.Alignment = StringAlignment.Center;
                        sf.LineAlignment = StringAlignment.Center;
                        g.DrawString(Localization.LocalizeString("Error", 385), SystemFonts.MenuFont, Brushes.White, Rectangle.FromLTRB(0, 0, bmp.Width, bmp.Height), sf);
                    }
                }
                return bmp;
            }

            /// <summary>
            /// Runs on the UI thread after the pass and restores the default cursor. It then calls
            /// SyncImageIndexWithViewType; with m_bPreviewImages now false, this points every file
            /// item at its path key in preview views. It repaints only when the pass was not
            /// cancelled.
            /// </summary>
            protected void OnRunWorkerCompletedHelper(RunWorkerCompletedEventArgs e)
            {
                try
                {
                    if (null != m_FileListView)
                    {
                        m_FileListView.Cursor = m_FileListView.DefaultCursor;
                        m_FileListView.SyncImageIndexWithViewType();
                        if (!e.Cancelled)
                        {
                            m_FileListView.Refresh();
                        }
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Marshals the finishing work to the control's thread when needed and waits for it
            /// with EndInvoke. It then clears m_FileListView and the snapshot, so the next
            /// ProcessFileLists starts fresh. base.OnRunWorkerCompleted is not called, so handlers
            /// attached to the worker's RunWorkerCompleted event are not raised.
            /// </summary>
            protected override void OnRunWorkerCompleted(RunWorkerCompletedEventArgs e)
            {
                if (null != m_FileListView && m_FileListView.InvokeRequired)
                {
                    IAsyncResult ar = m_FileListView.BeginInvoke(new OnRunWorkerCompletedDelegate(OnRunWorkerCompletedHelper), new object[] { e });
                    if (null != ar)
                    {
                        m_FileListView.EndInvoke(ar);
                    }
                }
                else
                {
                    OnRunWorkerCompletedHelper(e);
                }
                m_FileListView = null;
                m_Items.Clear();
            }

        }

        #endregion
        #region Class variables

        #region Image sizes
        /// <summary>
        /// Pixel sizes of the three image lists: 16 for SmallImageList, 50 for m_LargeImageList
        /// (LargeIcon view) and 100 for m_LargeTileImageList (Tile view). Preview bitmaps and error
        /// tiles are made at the 50 and 100 sizes, so they match their lists.
        /// </summary>
        private const int iSmallImageCX = 16;
        private const int iSmallImageCY = 16;

        private const int iLargeImageCX = 50;
        private const int iLargeImageCY = 50;

        private const int iXLargeImageCX = 100;
        private const int iXLargeImageCY = 100;

        /// <summary>
        /// Maximum number of entries kept in each of the back and forward history lists; adding one
        /// more drops the oldest.
        /// </summary>
        private const int iHistoryListLen = 25;
        #endregion

        #region Image enumerations

        /// <summary>
        /// Positions in SmallImageList and in both large lists. They hold because
        /// CreateSmallImageList and CreateLargeImageList add the five base images in exactly this
        /// order: Directory, File, Material, Plant, GroundCover. kNone (-1) means no image.
        /// </summary>
        private enum kImageIndex
        {
            kNone = -1,
            kDirectory = 0,
            kFile = 1,
            kMaterial = 2,
            kPlant = 3,
            kGroundCover = 4,
            kThumbNail = 5
        }

        /// <summary>
        /// Chosen by InitFileListView. It decides which extensions are listed and which remembered
        /// folder in Util.AppSettings.DiretoryManager the Path setter reads and writes. kUnknown
        /// lists no files and stores no folder.
        /// </summary>
        public enum kInitFileListViewType
        {
            kMaterial = 0,
            kPlant = 1,
            kAllFiles = 2,
            kMaterialBrowser = 3,
            kUnknown = 4
        }

        #endregion

        #region Image and drag tooltip variables

        private MaterialListViewDrawHelper m_DrawHelper = null;

        /// <summary>
        /// m_CursorDrag holds the cursor for the drag in progress and is null otherwise, which
        /// makes GiveFeedback fall back to system cursors. m_CursorPlant is loaded from Plant.cur
        /// in InitializeOutsideDesgner and stays null when that file cannot be found.
        /// </summary>
        private System.Windows.Forms.Cursor m_CursorMaterial = null;
        private System.Windows.Forms.Cursor m_CursorPlant = null;
        private System.Windows.Forms.Cursor m_CursorDrag = null;

        /// <summary>
        /// Parallel large lists of 50 and 100 pixels with identical keys and identical base
        /// indices. LargeImageList is set to one of them according to the current View.
        /// </summary>
        private System.Windows.Forms.ImageList m_LargeImageList = null;
        private System.Windows.Forms.ImageList m_LargeTileImageList = null;
        #endregion
        #endregion

        #region Lisview creation and initialization
        /// <summary>
        /// Sets preview-friendly defaults (LargeIcon, full-row select, dropping enabled) and
        /// installs the directory-first sorter. InitializeComponent then creates the watcher, the
        /// menus and the timer. Menu handlers, the small image list and cursors are not set up
        /// here; InitializeOutsideDesgner does that.
        /// </summary>
        public FlamingoNXtMaterialFileListView()
        {
            ListViewItemSorter = new FlamingoNXtMaterialFileListViewIComparer(this);

            this.View = View.LargeIcon;
            this.HideSelection = false;
            this.FullRowSelect = true;
            this.GridLines = true;
            this.AllowDrop = true;

            InitializeComponent();
            Localization.LocalizeForm(this);

            m_DrawHelper = new MaterialListViewDrawHelper(this.components);
            m_DrawHelper.ListView = this;
        }

        /// <summary>
        /// Completes runtime setup that is skipped in design mode. It builds the small and large
        /// image lists, wires the Click handlers, starts with the client menu, loads the plant
        /// cursor and localizes both menus. Each call adds the Click handlers again, so a second
        /// call makes every menu command run twice.
        /// </summary>
        public void InitializeOutsideDesgner()
        {
            if (!this.DesignMode)
            {
                CreateSmallImageList();
                CreateLargeImageList();

                // Each command exists once in the item menu and once in the client menu, and both
                // copies share one handler.
                toolStripMenuItemOnItemUpOne.Click += new EventHandler(toolStripMenuItemOnClientUpOne_Click);
                toolStripMenuItemOnClientUpOne.Click += new EventHandler(toolStripMenuItemOnClientUpOne_Click);

                toolStripMenuItemOnBrowse.Click += new EventHandler(toolStripMenuItemOnBrowse_Click);
                toolStripMenuItemOnClientBrowse.Click += new EventHandler(toolStripMenuItemOnBrowse_Click);

                toolStripMenuItemOnItemBack.Click += new EventHandler(toolStripMenuItemOnItemBack_Click);
                toolStripMenuItemOnClientBack.Click += new EventHandler(toolStripMenuItemOnItemBack_Click);

                toolStripMenuItemOnItemForward.Click += new EventHandler(toolStripMenuItemOnItemForward_Click);
                toolStripMenuItemOnClientForward.Click += new EventHandler(toolStripMenuItemOnItemForward_Click);

                toolStripMenuItemOnItemList.Click += new EventHandler(toolStripMenuItemOnItemList_Click);
                toolStripMenuItemOnClientList.Click += new EventHandler(toolStripMenuItemOnItemList_Click);

                toolStripMenuItemOnItemPreview.Click += new EventHandler(toolStripMenuItemOnItemPreview_Click);
                toolStripMenuItemOnItemLargePreview.Click += new EventHandler(toolStripMenuItemOnItemLargePreview_Click);

                toolStripMenuItemOnClientPreview.Click += new EventHandler(toolStripMenuItemOnItemPreview_Click);
                toolStripMenuItemOnClientLargePreview.Click += new EventHandler(toolStripMenuItemOnItemLargePreview_Click);

                toolStripMenuItemOnClientDefault.Click += new EventHandler(toolStripMenuItemOnClientDefault_Click);
                toolStripMenuItemOnDefaultDirectory.Click += new EventHandler(toolStripMenuItemOnClientDefault_Click);

                toolStripMenuItemOnItemDelete.Click += new EventHandler(toolStripMenuItemOnItemDelete_Click);
                toolStripMenuItemOnClientDelete.Click += new EventHandler(toolStripMenuItemOnItemDelete_Click);

                toolStripMenuItemOnItemRename.Click += new EventHandler(toolStripMenuItemOnItemRename_Click);
                toolStripMenuItemOnClientRename.Click += new EventHandler(toolStripMenuItemOnItemRename_Click);

                toolStripMenuItemAddToLib.Click += new EventHandler(toolStripMenuItemAddToLib_Click);
                toolStripMenuItemOnClientAddToLib.Click += new EventHandler(toolStripMenuItemAddToLib_Click);

                toolStripMenuItemRemoveFromLib.Click += new EventHandler(toolStripMenuItemRemoveFromLib_Click);
                toolStripMenuItemOnClientRemLib.Click += new EventHandler(toolStripMenuItemRemoveFromLib_Click);


                this.ContextMenuStrip = this.contextMenuStripOnClient;



                #region Load custom cursors

                // A missing Plant.cur is reported through RhinoApp().Print, and a file that fails
                // to load through Util.PrintExceptionMessage. In both cases m_CursorPlant stays
                // null and plant drags use the default cursors.
                try
                {
                    string s = Util.FindFile("Plant.cur");
                    if (String.IsNullOrEmpty(s))
                    {
                        MIROZO.Rhino.RhUtil.RhinoApp().Print(Localization.LocalizeString("Unable to locate Plant.cur cursor file\n", 527));
                    }
                    else
                    {
                        m_CursorPlant = new System.Windows.Forms.Cursor(s);
                    }
                }
                catch (System.Exception ex)
                {
                    Util.PrintExceptionMessage(ex, Localization.LocalizeString("Flamingo initialize plant cursor general exception", 528));
                }


                Util.LocalizeToolStripItemCollection(this, this.contextMenuStripOnClient.Items);
                Util.LocalizeToolStripItemCollection(this, this.contextMenuStripOnItem.Items);

                #endregion
            }
        }
        #endregion

        #region Library and file commands
        /// <summary>
        /// Starts in-place editing for a single selection; the rename on disk happens in
        /// FlamingoNXtMaterialFileListView_AfterLabelEdit. BeginEdit throws when LabelEdit is
        /// false, and the menu items are enabled only when LabelEdit is true (see
        /// contextMenuStripOnClient_Opening).
        /// </summary>
        private void toolStripMenuItemOnItemRename_Click(object sender, EventArgs e)
        {
            if (1 == SelectedItems.Count)
            {
                SelectedItems[0].BeginEdit();
            }
        }

        /// <summary>
        /// Removes folders from the library search list, matching paths case-insensitively. The
        /// code reads which menu is open from this.ContextMenuStrip, not from sender. From the
        /// client menu it removes the current Path (first match only). From the item menu it
        /// removes each selected item's full path, again the first match per item, and selected
        /// files match nothing.
        /// </summary>
        private void toolStripMenuItemRemoveFromLib_Click(object sender, EventArgs e)
        {
            List<String> libFolders = Util.AppSettings.nXtPaths.SearchLibFolders;
            if (this.ContextMenuStrip == this.contextMenuStripOnClient)
            {
                String sCurDir = Path;
                if (!String.IsNullOrEmpty(sCurDir))
                {
                    for (int i = 0; i < libFolders.Count; i++)
                    {
                        if (0 == String.Compare(sCurDir, libFolders[i], true))
                        {
                            Util.AppSettings.nXtPaths.SearchLibFolders.RemoveAt(i);
                            return;
                        }
                    }
                    return;
                }
            }
            else
            {
                for (int i = 0; i < SelectedItems.Count; i++)
                {
                    String sName = SelectedItems[i].Name;
                    int iFound = -1;
                    for (int j = 0; iFound < 0 && j < libFolders.Count; j++)
                    {
                        if (0 == String.Compare(sName, libFolders[j], true))
                        {
                            iFound = j;
                        }
                    }
                    if (0 <= iFound)
                    {
                        Util.AppSettings.nXtPaths.SearchLibFolders.RemoveAt(iFound);
                    }
                }
            }
        }

        /// <summary>
        /// Adds folders to the library search list unless an equal path, ignoring case, is already
        /// there. Here sender decides the menu: from the client menu the loop runs once with the
        /// current Path, and from the item menu it runs over every selected item's full path.
        /// Example: with C:\Lib already listed, adding c:\lib does nothing while D:\Mats is
        /// appended.
        /// </summary>
        private void toolStripMenuItemAddToLib_Click(object sender, EventArgs e)
        {
            bool bOnClient = (sender == this.toolStripMenuItemOnClientAddToLib);
            for (int i = 0; i < (bOnClient ? 1 : SelectedItems.Count); i++)
            {
                String sName = bOnClient ? Path : SelectedItems[i].Name;
                List<String> libFolders = Util.AppSettings.nXtPaths.SearchLibFolders;
                int iFound = -1;
                for (int j = 0; iFound < 0 && j < libFolders.Count; j++)
                {
                    if (0 == String.Compare(sName, libFolders[j], true))
                    {
                        iFound = j;
                    }
                }
                if (iFound < 0)
                {
                    Util.AppSettings.nXtPaths.SearchLibFolders.Add(sName);
                }
            }
        }

        /// <summary>
        /// Deletes every selected file or directory after a Yes/No prompt whose default button is
        /// No. All paths are collected before anything is deleted. The list items are removed later
        /// by fileSystemWatcher1_Deleted, not here. Directory.Delete without the recursive flag
        /// fails on a non-empty folder. That failure, like any other, is shown for its path while
        /// the remaining paths are still tried.
        /// </summary>
        private void toolStripMenuItemOnItemDelete_Click(object sender, EventArgs e)
        {
            if (0 < SelectedItems.Count)
            {
                System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(this, Localization.LocalizeString("Delete selected files and directories?", 529), Localization.LocalizeString("Delete Files and Directories", 530), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (System.Windows.Forms.DialogResult.Yes == result)
                {
                    String[] sNames = new String[SelectedItems.Count];
                    int iCount = 0;
                    foreach (ListViewItem lvi in SelectedItems)
                    {
                        sNames[iCount++] = lvi.Name;
                    }
                    foreach (String s in sNames)
                    {
                        try
                        {
                            if (!String.IsNullOrEmpty(s))
                            {
                                if (System.IO.File.Exists(s))
                                {
                                    System.IO.File.Delete(s);
                                }
                                else if (System.IO.Directory.Exists(s))
                                {
                                    System.IO.Directory.Delete(s);
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            System.Windows.Forms.MessageBox.Show(this, String.Format(Localization.LocalizeString("Error deleting \"{0}\"\n\n{1}", 531), System.IO.Path.GetFileNameWithoutExtension(s), ex.Message), Localization.LocalizeString("Error Deleting", 532), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                }
            }
        }
        #endregion

        #region Image list helpers
        /// <summary>
        /// Maps a full path to a kImageIndex value. An empty path gives kNone, an existing
        /// directory kDirectory, and the three known extensions (compared ignoring case) their own
        /// icons; anything else gives kFile. Example: C:\Mats\Oak.arplant gives kPlant (3). The
        /// directory test asks the file system, so a folder deleted since loading is classed by its
        /// extension.
        /// </summary>
        private int ImageIndexFromString(String s)
        {
            if (String.IsNullOrEmpty(s))
            {
                return (int)kImageIndex.kNone;
            }
            String sExt = System.IO.Path.GetExtension(s);
            if (ItemIsDirectory(s))
            {
                return (int)kImageIndex.kDirectory;
            }
            if (0 == String.Compare(sExt, ".ArMaterial", true))
            {
                return (int)kImageIndex.kMaterial;
            }
            if (0 == String.Compare(sExt, ".ArPlant", true))
            {
                return (int)kImageIndex.kPlant;
            }
            if (0 == String.Compare(sExt, ".ArGroundCover", true))
            {
                return (int)kImageIndex.kGroundCover;
            }
            return (int)kImageIndex.kFile;
        }

        /// <summary>
        /// Appends one image to il. It uses the file Util.FindFile locates for s if there is one,
        /// otherwise imgDefault, and load errors are swallowed in favour of the default. It returns
        /// false and adds nothing only when il is null or both sources are missing. A skipped entry
        /// would shift every later kImageIndex position.
        /// </summary>
        private bool AddImageListItem(ImageList il, String s, Image imgDefault)
        {
            if (null == il)
            {
                return false;
            }
            Image img = null;
            try
            {
                String sFile = Util.FindFile(s);
                if (!String.IsNullOrEmpty(sFile))
                {
                    img = Image.FromFile(sFile);
                }
            }
            catch
            {
            }
            if (null == img)
            {
                img = imgDefault;
            }
            if (null != img)
            {
                il.Images.Add(img);
            }
            return (null != img);
        }

        /// <summary>
        /// Releases the native icon that Bitmap.GetHicon creates. Icon.FromHandle does not take
        /// ownership of that handle, so the centring code clones the icon and then destroys the
        /// handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Rebuilds SmallImageList at 16x16 with the five base icons in kImageIndex order. The
        /// material, plant and ground-cover entries fall back to the generic file icon when their
        /// png is not found.
        /// </summary>
        private void CreateSmallImageList()
        {
            if (null != SmallImageList)
            {
                SmallImageList.Dispose();
            }
            SmallImageList = new ImageList(this.components);
            SmallImageList.ColorDepth = ColorDepth.Depth32Bit;
            SmallImageList.ImageSize = new Size(iSmallImageCX, iSmallImageCY);
            AddImageListItem(SmallImageList, "Directory16x16.png", Resources.Directory16x16);
            AddImageListItem(SmallImageList, "File16x16.png", Resources.File16x16);
            AddImageListItem(SmallImageList, "material.png", Resources.File16x16);
            AddImageListItem(SmallImageList, "plant.png", Resources.File16x16);
            AddImageListItem(SmallImageList, "groundcover.png", Resources.File16x16);
        }

        /// <summary>
        /// Rebuilds both large lists with only the five base icons, which discards every preview
        /// and per-folder shell icon. It also sets m_bPreviewImages, so the next
        /// CreateLargeIconBitmaps starts a fresh pass. LargeImageList is detached before the old
        /// list is disposed. The 48x48 resources are resized to 50 and 100 pixels by each list's
        /// ImageSize.
        /// </summary>
        private void CreateLargeImageList()
        {
            m_bPreviewImages = true;
            LargeImageList = null;

            if (null != m_LargeImageList)
            {
                m_LargeImageList.Dispose();
            }
            m_LargeImageList = new ImageList(this.components);
            m_LargeImageList.ColorDepth = ColorDepth.Depth32Bit;
            m_LargeImageList.ImageSize = new Size(iLargeImageCX, iLargeImageCY);
            AddImageListItem(m_LargeImageList, "Directory48x48.png", Resources.Directory48x48);
            AddImageListItem(m_LargeImageList, "File48x48.png", Resources.File48x48);
            AddImageListItem(m_LargeImageList, "Material48x48.png", Resources.File48x48);
            AddImageListItem(m_LargeImageList, "Plant48x48.png", Resources.File48x48);
            AddImageListItem(m_LargeImageList, "GroundCover48x48.png", Resources.File48x48);

            if (null != m_LargeTileImageList)
            {
                m_LargeTileImageList.Dispose();
            }
            m_LargeTileImageList = new ImageList(this.components);
            m_LargeTileImageList.ColorDepth = ColorDepth.Depth32Bit;
            m_LargeTileImageList.ImageSize = new Size(iXLargeImageCX, iXLargeImageCY);
            AddImageListItem(m_LargeTileImageList, "Directory48x48.png", Resources.Directory48x48);
            AddImageListItem(m_LargeTileImageList, "File48x48.png", Resources.File48x48);
            AddImageListItem(m_LargeTileImageList, "Material48x48.png", Resources.File48x48);
            AddImageListItem(m_LargeTileImageList, "Plant48x48.png", Resources.File48x48);
            AddImageListItem(m_LargeTileImageList, "GroundCover48x48.png", Resources.File48x48);

            // Tile view uses the 100 pixel list; every other view uses the 50 pixel list.
            LargeImageList = (View.Tile == View) ? m_LargeTileImageList : m_LargeImageList;
        }
        #endregion

        #region FlamingoNXtMaterialFileListView member variables

        /// <summary>
        /// True from CreateLargeImageList until a preview pass is started. It makes
        /// CreateLargeIconBitmaps start at most one pass per list load.
        /// </summary>
        private bool m_bPreviewImages = true;
        private kInitFileListViewType m_InitFileListViewType = kInitFileListViewType.kUnknown;

        /// <summary>
        /// Navigation history stacks, with the newest entry last. Both are capped at
        /// iHistoryListLen.
        /// </summary>
        private List<String> m_sPathBackList = new List<String>(iHistoryListLen);
        private List<String> m_sPathForwardList = new List<String>(iHistoryListLen);

        /// <summary>
        /// Extensions with a leading dot, in the order they were added. This order decides the
        /// order of file groups added by LoadFileSystemWatcherPath and the indices returned by
        /// ExtensionIndexFromFileName.
        /// </summary>
        private List<String> m_sFileExtensions = new List<String>();
        /// <summary>
        /// When false, LoadFileSystemWatcherPath adds no items for existing subfolders, and the
        /// Path setter does not list them.
        /// </summary>
        private bool m_bIncludeSubDirectories = true;

        /// <summary>
        /// The single reusable worker; CancelPreviewGenWorker stops a running pass before a reload.
        /// </summary>
        private FlamingoNXtMaterialFileListView.GeneratePreviewImages m_GenPreviewImages = new GeneratePreviewImages();

        /// <summary>
        /// Read through EditOnDoubleClick by the double-click handler.
        /// </summary>
        protected bool m_EditOnDoubleClick = true;

        /// <summary>
        /// Number of file items added since the last reload, counted by LoadFileSystemWatcherPath
        /// and fileSystemWatcher1_Created. At zero, CreateLargeIconBitmaps and
        /// SyncImageIndexWithViewType do no preview work. Deletions and renames leave it unchanged.
        /// </summary>
        protected int m_iFileCount = 0;
        #endregion

        #region FlamingoNXtMaterialFileListView member variables

        /// <summary>
        /// Set only by InitFileListView. The Path setter reads it to pick the setting the new
        /// folder is saved to.
        /// </summary>
        [Browsable(false)]
        public FlamingoNXtMaterialFileListView.kInitFileListViewType InitFileListViewType
        {
            get
            {
                return m_InitFileListViewType;
            }
        }

        /// <summary>
        /// Raised from WndProc after the native view change, once LargeImageList matches the new
        /// view.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event EventHandler OnLVM_SETVIEW;

        /// <summary>
        /// Lets the base control handle every message first, then reacts to two of them. After
        /// LVM_SETVIEW, which changing View sends, LargeImageList is switched to the 100 pixel list
        /// for Tile and to the 50 pixel list otherwise, and only when it differs. WM_XBUTTONUP maps
        /// the mouse side buttons to history navigation.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            switch (m.Msg)
            {
                case (0x1000 + 142):  // LVM_SETVIEW
                    {
                        ImageList il = (View.Tile == View) ? m_LargeTileImageList : m_LargeImageList;
                        if (il != this.LargeImageList)
                        {
                            LargeImageList = il;
                        }

                        if (null != OnLVM_SETVIEW)
                        {
                            OnLVM_SETVIEW(this, EventArgs.Empty);
                        }
                    }
                    break;
                case (0x0200 + 11):    // WM_XBUTTONUP
                    // A low word of 32 in wParam goes back one folder and 64 goes forward; other
                    // values do nothing. Both steps go through Path, so they reload the list and
                    // raise PathChanged.
                    if (32 == NativeMethods.LOWORD(m.WParam))
                    {
                        GoToPreviousFolder();
                    }
                    else if (64 == NativeMethods.LOWORD(m.WParam))
                    {
                        GoToNextFolder();
                    }
                    break;
            }
        }

        /// <summary>
        /// BackIsValid and ForwardIsValid only test whether the history stacks are non-empty.
        /// GoToPreviousFolder and GoToNextFolder do nothing when these are false.
        /// </summary>
        [Browsable(false)]
        public bool BackIsValid
        {
            get
            {
                return (0 < m_sPathBackList.Count);
            }
        }

        [Browsable(false)]
        public bool ForwardIsValid
        {
            get
            {
                return (0 < m_sPathForwardList.Count);
            }
        }

        /// <summary>
        /// True when Path is set and is not its own root; the root comparison is case-sensitive.
        /// Examples: C:\Mats\Wood has root C:\ and gives true; C:\ gives false; a UNC share such as
        /// \\srv\share is its own root and gives false.
        /// </summary>
        [Browsable(false)]
        public bool UpOneDirIsValid
        {
            get
            {
                return !String.IsNullOrEmpty(this.Path) && null != System.IO.Path.GetPathRoot(this.Path) && 0 != String.Compare(this.Path, System.IO.Path.GetPathRoot(this.Path), false);
            }
        }

        /// <summary>
        /// Same as passing a null path, so the folder remembered for the type is opened.
        /// </summary>
        public bool InitFileListView(kInitFileListViewType type)
        {
            return InitFileListView(type, null);
        }

        /// <summary>
        /// Resets the extension list for type and records the type before Path changes, so the Path
        /// setter saves the folder to the new type's setting. With no sPath, each type opens its
        /// remembered folder; otherwise sPath is the only folder applied. kUnknown clears the
        /// extensions and leaves Path alone. An out-of-range enum value returns false with the
        /// extensions already cleared. If the folder equals the current Path, the setter returns
        /// early and the items loaded for the old extensions stay until RefreshFileList.
        /// </summary>
        public bool InitFileListView(kInitFileListViewType type, String sPath)
        {
            m_sFileExtensions.Clear();
            m_InitFileListViewType = type;
            switch (type)
            {
                case kInitFileListViewType.kMaterial:
                    this.AddFileExtension("ArMaterial");
                    if (String.IsNullOrEmpty(sPath))
                    {
                        this.Path = Util.AppSettings.DiretoryManager.m_sInitialArMaterialDirectory;
                    }
                    break;
                case kInitFileListViewType.kPlant:
                    this.AddFileExtension("ArPlant");
                    this.AddFileExtension("ArGroundCover");
                    if (String.IsNullOrEmpty(sPath))
                    {
                        this.Path = Util.AppSettings.DiretoryManager.m_sInitialArPlantDirectory;
                    }
                    break;
                case kInitFileListViewType.kAllFiles:
                    this.AddFileExtension("ArMaterial");
                    this.AddFileExtension("ArPlant");
                    this.AddFileExtension("ArGroundCover");
                    if (String.IsNullOrEmpty(sPath))
                    {
                        this.Path = Util.AppSettings.DiretoryManager.m_sInitialBrowseAllDirectory;
                    }
                    break;
                case kInitFileListViewType.kMaterialBrowser:
                    this.AddFileExtension("ArMaterial");
                    this.AddFileExtension("ArPlant");
                    this.AddFileExtension("ArGroundCover");
                    if (String.IsNullOrEmpty(sPath))
                    {
                        this.Path = Util.AppSettings.DiretoryManager.m_sInitialMaterialBrowserDirectory;
                    }
                    break;
                case kInitFileListViewType.kUnknown:
                    break;
                default:
                    return false;
            }
            if (!String.IsNullOrEmpty(sPath))
            {
                this.Path = sPath;
            }
            return true;
        }

        /// <summary>
        /// The current folder lives in fileSystemWatcher1.Path. The setter ignores a value equal to
        /// the current folder (ignoring case) and any value starting with "::{"; in both cases
        /// nothing is reloaded and PathChanged is not raised. An empty value clears the watcher
        /// path, but LoadFileSystemWatcherPath then returns before Clear, so the old items stay
        /// visible.
        /// </summary>
        [Browsable(false)]
        public String Path
        {
            get
            {
                return this.fileSystemWatcher1.Path;
            }
            set
            {
                if (0 == String.Compare(fileSystemWatcher1.Path, value, true))
                {
                    return;
                }

                if (!String.IsNullOrEmpty(value) && value.Length > 2 && 0 == String.Compare(value.Substring(0, 3), "::{", true))
                {
                    return;
                }

                String sOldPath = fileSystemWatcher1.Path;
                if (String.IsNullOrEmpty(value))
                {
                    fileSystemWatcher1.Path = "";
                }
                else
                {
                    String path = value;

                    // A malformed path makes the DirectoryInfo constructor throw; di then stays
                    // null and the value is used as given.
                    DirectoryInfo di = null;
                    try
                    {
                        di = new DirectoryInfo(value);
                    }
                    catch
                    {
                    }
                    try
                    {
                        // A folder that is a reparse point is followed to its target through
                        // FlamingoNXtReparsePoint, so the watcher and the list work on the
                        // resolved folder. When no target is found, the path itself is kept.
                        if (null != di && 0 != (di.Attributes & System.IO.FileAttributes.ReparsePoint))
                        {
                            FlamingoNXtReparsePoint repPoint = new FlamingoNXtReparsePoint(value);
                            if (!String.IsNullOrEmpty(repPoint.Target))
                            {
                                path = repPoint.Target;
                            }
                        }
                        // Listing the folder here makes an unreadable directory throw before
                        // fileSystemWatcher1.Path changes, so the catch below reports the error
                        // and restores the previous folder. A path that does not exist falls back
                        // to the previous folder, or to the common application data folder when
                        // there was none.
                        if (!String.IsNullOrEmpty(path) && System.IO.Directory.Exists(path))
                        {
                            if (IncludeSubDirectories)
                            {
                                String[] t = System.IO.Directory.GetDirectories(path);
                            }
                            String[] tf = System.IO.Directory.GetFiles(path, "*");

                            fileSystemWatcher1.Path = path;
                        }
                        else
                        {
                            fileSystemWatcher1.Path = (String.IsNullOrEmpty(sOldPath)) ? Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) : sOldPath;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(this, String.Format(Localization.LocalizeString("Error setting directory to:\n\"{0}\"\n\nException:\n{1}", 533), path, ex.Message), Localization.LocalizeString("Flamingo nXt", 534), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        fileSystemWatcher1.Path = (String.IsNullOrEmpty(sOldPath)) ? Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) : sOldPath;
                    }

                    // The folder actually set, which may be the fallback rather than value, is
                    // saved as the remembered folder for the current list type.
                    switch (this.InitFileListViewType)
                    {
                        case kInitFileListViewType.kMaterial:
                            Util.AppSettings.DiretoryManager.m_sInitialArMaterialDirectory = this.Path;
                            break;
                        case kInitFileListViewType.kPlant:
                            Util.AppSettings.DiretoryManager.m_sInitialArPlantDirectory = this.Path;
                            break;
                        case kInitFileListViewType.kAllFiles:
                            Util.AppSettings.DiretoryManager.m_sInitialBrowseAllDirectory = this.Path;
                            break;
                        case kInitFileListViewType.kMaterialBrowser:
                            Util.AppSettings.DiretoryManager.m_sInitialMaterialBrowserDirectory = this.Path;
                            break;
                    }
                }
                // The list is reloaded even when the setter fell back to the folder it already
                // showed.
                LoadFileSystemWatcherPath();
                if (null != PathChanged)
                {
                    // The history gets an entry only when a previous folder existed and a
                    // PathChanged handler is attached, before the handler runs. It is capped at
                    // iHistoryListLen (25): the 26th entry drops the oldest.
                    if (!String.IsNullOrEmpty(sOldPath))
                    {
                        m_sPathBackList.Add(sOldPath);
                        if (m_sPathBackList.Count > iHistoryListLen)
                        {
                            m_sPathBackList.RemoveAt(0);
                        }
                    }
                    PathChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// PathChanged is raised after each reload caused by the setter. The three navigation
        /// events are raised by GoToPreviousFolder, GoToNextFolder and GoToParentFolder after they
        /// set Path; OnGoToParentFolder is raised even when the folder did not change.
        /// </summary>
        public event EventHandler PathChanged;
        public event EventHandler OnGoToPreviousFolder;
        public event EventHandler OnGoToNextFolder;
        public event EventHandler OnGoToParentFolder;

        /// <summary>
        /// Stores s with a leading dot, adding one when missing, so ArPlant and .ArPlant both
        /// become .ArPlant. Null or empty input adds nothing and returns false. Duplicates are not
        /// filtered and still return true. New extensions affect listing only from the next
        /// LoadFileSystemWatcherPath, but watcher events use them at once.
        /// </summary>
        public bool AddFileExtension(String s)
        {
            int ni = m_sFileExtensions.Count;
            if (!String.IsNullOrEmpty(s))
            {
                if (0 != String.Compare(".", s.Substring(0, 1), false))
                {
                    m_sFileExtensions.Add("." + s);
                }
                else
                {
                    m_sFileExtensions.Add(s);
                }
            }
            return (ni < m_sFileExtensions.Count);
        }

        /// <summary>
        /// Returns the live list, so a caller that changes it changes what later loads and watcher
        /// events accept.
        /// </summary>
        public List<String> FileExtensions
        {
            get
            {
                return m_sFileExtensions;
            }
        }
        public bool IncludeSubDirectories
        {
            get
            {
                return m_bIncludeSubDirectories;
            }
            set
            {
                m_bIncludeSubDirectories = value;
            }
        }

        #endregion

        #region FlamingoNXtMaterialFileListView member methods

        #region File list loading
        /// <summary>
        /// Reloads the current folder and keeps the selection. It remembers the selected full
        /// paths, rebuilds the list, selects every path that is still present and focuses the
        /// control. Paths that disappeared are dropped from the selection. F5 calls this.
        /// </summary>
        public void RefreshFileList()
        {
            List<String> sSelected = null;
            if (0 < SelectedItems.Count)
            {
                sSelected = new List<String>(SelectedItems.Count);
                foreach (ListViewItem lvi in SelectedItems)
                {
                    sSelected.Add(lvi.Name);
                }
            }

            LoadFileSystemWatcherPath();

            if (null != sSelected)
            {
                foreach (String s in sSelected)
                {
                    int iIndex = Items.IndexOfKey(s);
                    if (0 <= iIndex)
                    {
                        Items[iIndex].Selected = true;
                    }
                }
                this.Select();
            }
        }

        /// <summary>
        /// Looks up an item by key. Items are keyed by full path, and ListView key lookup ignores
        /// case, so C:\A.ArMaterial finds an item added as c:\a.armaterial. Returns null when there
        /// is no match.
        /// </summary>
        public ListViewItem ItemFromFullPath(String s)
        {
            int iIndex = Items.IndexOfKey(s);
            if (iIndex < 0)
            {
                return null;
            }
            return Items[iIndex];
        }

        public bool ItemIsDirectory(ListViewItem lvi)
        {
            return (null != lvi && ItemIsDirectory(lvi.Name));
        }

        /// <summary>
        /// Decides by asking the file system, not by any flag on the item. It is true only for a
        /// non-empty path that currently exists as a directory.
        /// </summary>
        public bool ItemIsDirectory(String s)
        {
            return (!String.IsNullOrEmpty(s) && System.IO.Directory.Exists(s));
        }

        /// <summary>
        /// Returns the position of the name's extension in m_sFileExtensions, ignoring case. It
        /// returns -1 when the name is empty or its extension is not listed. The watcher handlers
        /// treat &gt;= 0 as "this file belongs in the list". Example: with .ArMaterial and .ArPlant
        /// listed, D:\x\Fern.ARPLANT gives 1 and D:\x\Fern.txt gives -1.
        /// </summary>
        public int ExtensionIndexFromFileName(String sFName)
        {
            if (String.IsNullOrEmpty(sFName))
            {
                return -1;
            }
            String sExt = System.IO.Path.GetExtension(sFName);
            for (int i = 0; i < m_sFileExtensions.Count; i++)
            {
                if (0 == String.Compare(sExt, m_sFileExtensions[i], true))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Rebuilds the list for the current Path and first stops any preview pass. If the worker
        /// is still busy after waiting, or Path is empty, it returns without touching the items.
        /// Otherwise it clears the items, resets the file count and rebuilds the large image lists.
        /// It then adds subfolders with shell icons (when IncludeSubDirectories) and files for each
        /// extension, and in LargeIcon or Tile view starts a new preview pass. Any exception ends
        /// the load quietly with the items added so far.
        /// </summary>
        private void LoadFileSystemWatcherPath()
        {
            try
            {
                if (CancelPreviewGenWorker())
                {
                    return;
                }
                if (String.IsNullOrEmpty(Path))
                {
                    return;
                }

                // Clear removes all items and columns. The large lists rebuilt right after no
                // longer hold previews from the previous folder.
                Clear();
                m_iFileCount = 0;
                CreateLargeImageList();

                if (IncludeSubDirectories)
                {
                    String[] sDirectories = null;
                    try
                    {
                        sDirectories = System.IO.Directory.GetDirectories(Path);
                    }
                    catch (System.Exception ex)
                    {
                        Util.PrintExceptionMessage(ex);
                    }

                    if (null != sDirectories)
                    {
                        // When neither list exists, folder items are still added but get no shell
                        // icon and no reparse-point colouring.
                        bool bHaveImageList = (null != LargeImageList || null != SmallImageList);
                        foreach (String sDir in sDirectories)
                        {
                            // Skip offline and system directories
                            bool bShow = true;
                            try
                            {
                                DirectoryInfo di = new DirectoryInfo(sDir);
                                // When the attributes cannot be read, the folder is shown.
                                bShow = (0 == (di.Attributes & FileAttributes.Offline)) && (0 == (di.Attributes & FileAttributes.System));
                            }
                            catch (System.Exception)
                            {
                            }

                            ListViewItem lvi = bShow ? Items.Add(sDir, System.IO.Path.GetFileName(sDir), (int)kImageIndex.kDirectory) : null;
                            if (null == lvi || !bHaveImageList)
                            {
                                continue;
                            }

                            try
                            {
                                DirectoryInfo di = new DirectoryInfo(sDir);
                                // Folders that are reparse points get their text in
                                // SystemColors.Highlight.
                                if (null != di && 0 != (di.Attributes & FileAttributes.ReparsePoint))
                                {
                                    lvi.ForeColor = SystemColors.Highlight;
                                }
                            }
                            catch
                            {
                            }

                            // Without a shell PIDL, the folder keeps its kDirectory base icon.
                            IntPtr pidl = FlamingoNXtNet.FlShell.ShellUtils.PIDLFromPath(sDir);
                            if (IntPtr.Zero == pidl)
                            {
                                continue;
                            }

                            // Pass 0 fills the current large list and pass 1 the small list. Each
                            // list gets the shell's matching icon under the folder's path as key,
                            // and the item's ImageKey points at that key. A failure in a pass
                            // leaves the item's previous image choice.
                            for (int i = 0; i < 2; i++)
                            {
                                bool bLarge = (i < 1);
                                ImageList il = bLarge ? LargeImageList : SmallImageList;
                                if (null == il)
                                {
                                    continue;
                                }
                                try
                                {
                                    Icon icon = ShellImageList.GetIcon(pidl, false, true, bLarge ? ShellImageListSize.Large : ShellImageListSize.Small);
                                    // A shell icon smaller than the list cell is drawn centred on
                                    // a transparent bitmap the size of the cell, so it is not
                                    // stretched. Example: a 32x32 icon in a 50x50 cell lands at
                                    // offset (9, 9).
                                    if (null != icon && (icon.Width < il.ImageSize.Width || icon.Height < il.ImageSize.Height))
                                    {
                                        // Center smaller shell icons in the image list cell
                                        Icon iconCentered = null;
                                        using (Bitmap bmp = new Bitmap(il.ImageSize.Width, il.ImageSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
                                        {
                                            using (Graphics g = Graphics.FromImage(bmp))
                                            {
                                                g.DrawIcon(icon, new Rectangle((il.ImageSize.Width - icon.Width) / 2, (il.ImageSize.Height - icon.Height) / 2, icon.Width, icon.Height));
                                                g.Flush();
                                            }
                                            // The clone owns its own handle, so hIcon can be
                                            // destroyed right after.
                                            IntPtr hIcon = bmp.GetHicon();
                                            using (Icon iconTemp = Icon.FromHandle(hIcon))
                                            {
                                                iconCentered = (Icon)iconTemp.Clone();
                                            }
                                            DestroyIcon(hIcon);
                                        }
                                        if (null != iconCentered)
                                        {
                                            icon.Dispose();
                                            icon = iconCentered;
                                        }
                                    }
                                    il.Images.Add(sDir, icon);
                                    lvi.ImageKey = sDir;
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }

                // Files are added one extension at a time. Each item is keyed by its full path,
                // shows the name without its extension and uses its type icon until a preview
                // replaces it.
                foreach (String sExt in FileExtensions)
                {
                    String[] sFiles = null;
                    try
                    {
                        sFiles = System.IO.Directory.GetFiles(Path, "*" + sExt);
                    }
                    catch (System.Exception ex)
                    {
                        Util.PrintExceptionMessage(ex);
                    }

                    if (null != sFiles)
                    {
                        foreach (String sFile in sFiles)
                        {
                            Items.Add(sFile, System.IO.Path.GetFileNameWithoutExtension(sFile), ImageIndexFromString(sFile));
                            ++m_iFileCount;
                        }
                    }
                }

                // Previews are made only for views that show large images. List and Details keep
                // the type icons, and SyncImageIndexWithViewType starts previews later when the
                // view changes.
                if (View.LargeIcon == View || View.Tile == View)
                {
                    CreateLargeIconBitmaps();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts at most one preview pass per list load. The flag set by CreateLargeImageList is
        /// cleared here and again in ProcessFileLists, and no pass starts when the load found no
        /// files.
        /// </summary>
        private void CreateLargeIconBitmaps()
        {
            if (m_bPreviewImages)
            {
                m_bPreviewImages = false;
                if (0 < m_iFileCount && null != m_GenPreviewImages)
                {
                    m_GenPreviewImages.ProcessFileLists(this);
                }
            }
        }

        /// <summary>
        /// Asks a running preview pass to stop, then calls RhinoApp().Wait(500u) up to 40 times
        /// while IsBusy stays true. It returns true when the worker is still busy after that, which
        /// makes LoadFileSystemWatcherPath skip the reload. It returns false when the worker was
        /// idle or has stopped.
        /// </summary>
        private bool CancelPreviewGenWorker()
        {
            if (null != m_GenPreviewImages && m_GenPreviewImages.IsBusy)
            {
                m_GenPreviewImages.CancelAsync();
                for (int i = 0; i < 40 && m_GenPreviewImages.IsBusy; i++)
                {
                    MIROZO.Rhino.RhUtil.RhinoApp().Wait(500u);
                }
                if (m_GenPreviewImages.IsBusy)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Produces the 50 and 100 pixel previews for one file, calling ArNxtUtil.ThumbnailFromFile
        /// once per size. A thumbnail of exactly the target size is used as is, and any other size
        /// is drawn scaled with high-quality interpolation. With no thumbnail but a background
        /// colour the result is a solid tile; with neither, that size is null. It returns true even
        /// when outputs are null, and false only for an empty name or an exception. Example: a
        /// 100x100 thumbnail is scaled to 50x50 on pass 0 and taken unchanged on pass 1.
        /// </summary>
        private bool PreviewBitmapFromFileName(String sFileName, out Bitmap bmpLarge, out Bitmap bmpXLarge)
        {
            bmpLarge = bmpXLarge = null;
            if (String.IsNullOrEmpty(sFileName))
            {
                return false;
            }

            try
            {
                for (int i = 0; i < 2; i++)
                {
                    int iSize = (i < 1) ? iLargeImageCX : iXLargeImageCX;
                    Bitmap bmp = new Bitmap(iSize, iSize, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    Graphics g = Graphics.FromImage(bmp);
                    Color clrBackground = Color.Empty;
                    Bitmap bmpThumbnail = ArNxtUtil.ThumbnailFromFile(sFileName, ref clrBackground);
                    bool bClear = true;

                    if (null == bmpThumbnail && Color.Empty == clrBackground)
                    {
                        g.Dispose();
                        g = null;
                        bmp.Dispose();
                        bmp = null;
                    }
                    else if (null != bmpThumbnail)
                    {
                        // The thumbnail itself becomes the result here, so it is not disposed; the
                        // caller receives it.
                        if (bmpThumbnail.Width == bmp.Width && bmpThumbnail.Height == bmp.Height)
                        {
                            g.Dispose();
                            g = null;
                            bmp.Dispose();
                            bmp = bmpThumbnail;
                            bClear = false;
                        }
                        else
                        {
                            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                            g.DrawImage(bmpThumbnail, 0, 0, bmp.Width, bmp.Height);
                            g.Dispose();
                            g = null;
                            bmpThumbnail.Dispose();
                            bClear = false;
                        }
                    }

                    if (null != g)
                    {
                        if (bClear && Color.Empty != clrBackground)
                        {
                            g.Clear(clrBackground);
                        }
                        g.Dispose();
                    }

                    if (i < 1)
                    {
                        bmpLarge = bmp;
                    }
                    else
                    {
                        bmpXLarge = bmp;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Watcher events run on this control's thread because
        /// fileSystemWatcher1.SynchronizingObject is this control. A path already in the list is
        /// ignored. A new folder is added with the folder icon. A new file is added only when its
        /// extension is listed; it then counts toward m_iFileCount and gets its preview at once
        /// through UpdateItemImage, which ignores a null item.
        /// </summary>
        private void fileSystemWatcher1_Created(object sender, System.IO.FileSystemEventArgs e)
        {
            try
            {
                System.Windows.Forms.ListViewItem lvi = ItemFromFullPath(e.FullPath);
                if (null == lvi)
                {
                    System.Windows.Forms.ListViewItem lviNew = null;
                    if (ItemIsDirectory(e.FullPath))
                    {
                        lviNew = this.Items.Add(e.FullPath, System.IO.Path.GetFileName(e.FullPath), (int)FlamingoNXtMaterialFileListView.kImageIndex.kDirectory);
                    }
                    else if (this.ExtensionIndexFromFileName(e.FullPath) >= 0)
                    {
                        ++m_iFileCount;
                        lviNew = this.Items.Add(e.FullPath, System.IO.Path.GetFileNameWithoutExtension(e.FullPath), (int)FlamingoNXtMaterialFileListView.kImageIndex.kFile);
                    }

                    UpdateItemImage(lviNew);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes the item whose key matches the deleted path; paths not in the list are ignored.
        /// </summary>
        private void fileSystemWatcher1_Deleted(object sender, System.IO.FileSystemEventArgs e)
        {
            try
            {
                System.Windows.Forms.ListViewItem lvi = ItemFromFullPath(e.FullPath);
                if (null != lvi)
                {
                    this.Items.Remove(lvi);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Keeps items in step with renames. An existing item is rekeyed and retitled when its new
        /// path is a folder or has a listed extension. Otherwise it is removed, for example
        /// Oak.ArMaterial renamed to Oak.bak. A path not yet listed is added when a file is renamed
        /// to a listed extension. Each change schedules a sort through DoSort.
        /// </summary>
        private void fileSystemWatcher1_Renamed(object sender, System.IO.RenamedEventArgs e)
        {
            try
            {
                System.Windows.Forms.ListViewItem lvi = ItemFromFullPath(e.OldFullPath);
                if (null != lvi)
                {
                    if (ItemIsDirectory(e.FullPath))
                    {
                        lvi.Name = e.FullPath;
                        lvi.Text = System.IO.Path.GetFileName(e.FullPath);

                        DoSort();
                    }
                    else if (this.ExtensionIndexFromFileName(e.FullPath) >= 0)
                    {
                        lvi.Name = e.FullPath;
                        lvi.Text = System.IO.Path.GetFileNameWithoutExtension(e.FullPath);

                        DoSort();
                    }
                    else
                    {
                        this.Items.Remove(lvi);
                    }
                }
                else if (!ItemIsDirectory(e.FullPath) && this.ExtensionIndexFromFileName(e.FullPath) >= 0)
                {
                    this.Items.Add(e.FullPath, System.IO.Path.GetFileNameWithoutExtension(e.FullPath), (int)FlamingoNXtMaterialFileListView.kImageIndex.kFile);
                    DoSort();
                }
            }
            catch
            {
            }
        }
        #endregion

        #region Item Sorting
        /// <summary>
        /// Defers sorting to the next timerSort tick, so renames that arrive before the tick share
        /// one Sort. InitializeComponent does not set the timer's Interval, so the Timer default of
        /// 100 ms applies.
        /// </summary>
        private void DoSort()
        {
            this.timerSort.Enabled = true;
            this.timerSort.Start();
        }

        /// <summary>
        /// Stops the timer before sorting, so each scheduled sort runs once.
        /// </summary>
        private void timerSort_Tick(object sender, EventArgs e)
        {
            this.timerSort.Stop();
            this.timerSort.Enabled = false;
            this.Sort();
        }

        #endregion

        #region List view edit logic
        /// <summary>
        /// When true, double-clicking a material or plant file opens the editor here. When false,
        /// DoubleClickOnMaterialFile or DoubleClickOnPlantFile is raised instead, if it has a
        /// handler.
        /// </summary>
        public bool EditOnDoubleClick
        {
            get
            {
                return m_EditOnDoubleClick;
            }
            set
            {
                m_EditOnDoubleClick = value;
            }
        }

        /// <summary>
        /// Acts only on a single selection. A folder becomes the new Path. An existing file is
        /// dispatched by its type icon index, so ground cover follows the plant path and any other
        /// file type does nothing.
        /// </summary>
        private void FlamingoNXtMaterialFileListView_DoubleClick(object sender, EventArgs e)
        {
            if (1 == SelectedItems.Count)
            {
                ListViewItem lvi = SelectedItems[0];
                if (ItemIsDirectory(lvi))
                {
                    this.Path = lvi.Name;
                }
                else if (!String.IsNullOrEmpty(lvi.Name) && File.Exists(lvi.Name))
                {
                    switch (this.ImageIndexFromString(lvi.Name))
                    {
                        case (int)kImageIndex.kMaterial:
                            if (EditOnDoubleClick)
                            {
                                EditMaterialItem(lvi);
                            }
                            else if (DoubleClickOnMaterialFile != null)
                            {
                                DoubleClickOnMaterialFile(this, lvi, lvi.Name);
                            }
                            break;
                        case (int)kImageIndex.kPlant:
                        case (int)kImageIndex.kGroundCover:

                            if (EditOnDoubleClick)
                            {
                                EditPlantItem(lvi);
                            }
                            else if (DoubleClickOnPlantFile != null)
                            {
                                DoubleClickOnPlantFile(this, lvi, lvi.Name);
                            }
                            break;
                    }
                }
            }
        }

        public event DoubleClickOnFileEvent DoubleClickOnMaterialFile;
        public event DoubleClickOnFileEvent DoubleClickOnPlantFile;

        /// <summary>
        /// item is the double-clicked list item and fileClickedOn is its full path.
        /// </summary>
        public delegate void DoubleClickOnFileEvent(Object sender, ListViewItem item, String fileClickedOn);

        #endregion

        #region Image Creation

        /// <summary>
        /// Regenerates the previews for one existing file and puts them into both large lists under
        /// its path, then points the item at that key. An older image with the same key is removed
        /// first, so a lookup by key finds the new one. It does nothing for folders, missing files,
        /// List or Details view, or when no large list is set; exceptions are swallowed.
        /// </summary>
        private void UpdateItemImage(ListViewItem lvi)
        {
            try
            {
                Bitmap bmpThumnail, bmpXLargeIconBitmap;
                if (null != lvi && !String.IsNullOrEmpty(lvi.Name) && !ItemIsDirectory(lvi.Name) &&
                    System.IO.File.Exists(lvi.Name) &&
                    this.View != View.List
                    && View != View.Details &&
                    this.LargeImageList != null && PreviewBitmapFromFileName(lvi.Name, out bmpThumnail, out bmpXLargeIconBitmap))
                {
                    for (int i = 0; i < 2; i++)
                    {
                        ImageList il = (0 == i) ? m_LargeImageList : m_LargeTileImageList;
                        int iIndx = il.Images.IndexOfKey(lvi.Name);
                        if (0 <= iIndx)
                        {
                            il.Images.RemoveAt(iIndx);
                        }
                        il.Images.Add(lvi.Name, (0 == i) ? bmpThumnail : bmpXLargeIconBitmap);
                    }
                    lvi.ImageKey = lvi.Name;
                }
            }
            catch
            {
            }
        }
        #endregion

        #region Material and plant define edit helpers
        /// <summary>
        /// Opens a material file in the material editor and writes it back. Read-only files, and
        /// files whose attributes cannot be read, are refused with a message. The file is read
        /// under a wait cursor, and a negative read code aborts. A Template of 0 selects the
        /// advanced editor. After OK, the material is exported to m_EditingMaterialFile. If that no
        /// longer matches the original path (ignoring case), the original file is deleted, so the
        /// edit acts as a rename.
        /// </summary>
        private void EditMaterialItem(ListViewItem lvi)
        {
            if (null != lvi && !String.IsNullOrEmpty(lvi.Name) && System.IO.File.Exists(lvi.Name) &&
                ((int)kImageIndex.kMaterial == this.ImageIndexFromString(lvi.Name)))
            {
                CFlamingoNXtArMaterials.CArMaterial m = new CFlamingoNXtArMaterials.CArMaterial();
                if (null != m)
                {
                    System.IO.FileInfo fi;
                    try
                    {
                        fi = new System.IO.FileInfo(lvi.Name);
                        if (fi.IsReadOnly)
                        {
                            System.Windows.Forms.MessageBox.Show(this, String.Format(Localization.LocalizeString("Selected file \"{0}\"\nis \"read-only\" and cannot be edited.\n\nTo edit the material drag and drop\ninto the current model.", 535), System.IO.Path.GetFileNameWithoutExtension(lvi.Name)), Localization.LocalizeString("Edit Flamingo nXt Material File", 536), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }
                    catch
                    {
                        System.Windows.Forms.MessageBox.Show(this, String.Format(Localization.LocalizeString("Unable to get attributes for file \"{0}\"", 537), System.IO.Path.GetFileNameWithoutExtension(lvi.Name)), Localization.LocalizeString("Edit Flamingo nXt Material File", 538), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }


                    Cursor cur = this.Cursor;
                    this.Cursor = Cursors.WaitCursor;
                    int iMtlRetCode = m.Read(lvi.Name);
                    m.UseAdvancedEditor = (m.Template == 0);
                    m.m_EditingMaterialFile = lvi.Name;
                    m.Name = System.IO.Path.GetFileNameWithoutExtension(lvi.Name);
                    this.Cursor = cur;
                    if (iMtlRetCode < 0)
                    {
                        System.Windows.Forms.MessageBox.Show(this, String.Format(Localization.LocalizeString("Error reading material file \"{0}\"", 539), System.IO.Path.GetFileNameWithoutExtension(lvi.Name)), Localization.LocalizeString("Edit Flamingo nXt Material File", 540), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    if (System.Windows.Forms.DialogResult.OK == m.Edit(this))
                    {
                        if (m.Export(m.m_EditingMaterialFile))
                        {
                            if (0 != String.Compare(m.m_EditingMaterialFile, lvi.Name, true))
                            {
                                System.IO.File.Delete(lvi.Name);
                            }
                            // When the file was written under a new name, lvi still names the
                            // deleted original, so this call finds no file and does nothing. The
                            // watcher's Created event then adds and previews the new file.
                            UpdateItemImage(lvi);
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show(this, String.Format(Localization.LocalizeString("Error writing material file \"{0}\"", 541), System.IO.Path.GetFileNameWithoutExtension(lvi.Name)), Localization.LocalizeString("Edit Flamingo nXt Material File", 542), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Edits a plant or ground-cover file through a temporary copy made under a name from
        /// Path.GetTempFileName. The original is overwritten only when the plant editor returns a
        /// positive result. In that case the copy goes back over the original under a wait cursor,
        /// the preview is regenerated, and the temporary file is deleted.
        /// </summary>
        private void EditPlantItem(ListViewItem lvi)
        {
            if (null != lvi && !String.IsNullOrEmpty(lvi.Name) && System.IO.File.Exists(lvi.Name))
            {
                if ((int)kImageIndex.kPlant == this.ImageIndexFromString(lvi.Name) ||
                    (int)kImageIndex.kGroundCover == this.ImageIndexFromString(lvi.Name))
                {
                    String s = System.IO.Path.GetTempFileName();
                    try
                    {
                        System.IO.File.Copy(lvi.Name, s, true);
                    }
                    catch (System.Exception exFile)
                    {
                        Util.PrintExceptionMessage(exFile, String.Format(Localization.LocalizeString("Error generating temporary plant file \"{0}\"", 543), s));
                    }

                    if (File.Exists(s))
                    {
                        int iResult = FlamingoNXtPlants.PlantEditor(false, s);
                        if (0 < iResult)
                        {
                            Cursor cur = this.Cursor;
                            this.Cursor = Cursors.WaitCursor;
                            try
                            {
                                System.IO.File.Copy(s, lvi.Name, true);
                                UpdateItemImage(lvi);
                            }
                            catch
                            {
                                System.Windows.Forms.MessageBox.Show(this, String.Format(Localization.LocalizeString("Unable to overwrite file \"{0}\"", 544), lvi.Name), Localization.LocalizeString("Edit Flamingo nXt Plant Error", 545), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }

                            if (File.Exists(s))
                            {
                                try
                                {
                                    File.Delete(s);
                                }
                                catch (System.Exception exFile)
                                {
                                    Util.PrintExceptionMessage(exFile, String.Format(Localization.LocalizeString("Error generating temporary plant file \"{0}\"", 546), s));
                                }
                            }
                            this.Cursor = cur;
                        }
                    }
                }
            }
        }
        #endregion

        private void FlamingoNXtMaterialFileListView_KeyDown(object sender, KeyEventArgs e)
        {
            // F5 reloads the folder while keeping the selection.
            if (e.KeyCode == Keys.F5)
            {
                RefreshFileList();
            }
        }
        #region Handle toolstrip events
        private void toolStripMenuItemOnClientUpOne_Click(object sender, EventArgs e)
        {
            GoToParentFolder();
        }

        private void toolStripMenuItemOnClientDefault_Click(object sender, EventArgs e)
        {
            GoToDefaultFolder();
        }

        /// <summary>
        /// The dialog opens at the current folder. A confirmed choice goes through Path like any
        /// other navigation, so it is checked, saved and recorded in history.
        /// </summary>
        private void toolStripMenuItemOnBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fld = new FolderBrowserDialog();
            if (null != fld)
            {
                fld.Description = Localization.LocalizeString("Select folder to display", 547);
                fld.ShowNewFolderButton = true;
                fld.SelectedPath = this.Path;
                if (System.Windows.Forms.DialogResult.OK == fld.ShowDialog(this))
                {
                    this.Path = fld.SelectedPath;
                }
                fld.Dispose();
            }
        }

        private void toolStripMenuItemOnItemForward_Click(object sender, EventArgs e)
        {
            GoToNextFolder();
        }

        private void toolStripMenuItemOnItemBack_Click(object sender, EventArgs e)
        {
            GoToPreviousFolder();
        }

        /// <summary>
        /// Each view command sets View and then resyncs image keys. Entering LargeIcon or Tile
        /// starts a preview pass if none has run for this load; leaving them restores the type
        /// icons. Choosing the current view again does nothing.
        /// </summary>
        internal void toolStripMenuItemOnItemPreview_Click(object sender, EventArgs e)
        {
            if (View.LargeIcon != View)
            {
                View = View.LargeIcon;
                SyncImageIndexWithViewType();
            }
        }

        internal void toolStripMenuItemOnItemLargePreview_Click(object sender, EventArgs e)
        {
            if (View.Tile != View)
            {
                View = View.Tile;
                SyncImageIndexWithViewType();
            }
        }

        internal void toolStripMenuItemOnItemList_Click(object sender, EventArgs e)
        {
            if (View.List != View)
            {
                View = View.List;
                SyncImageIndexWithViewType();
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Chooses the menu for a right-click. The client (folder) menu is used when the press hits
        /// empty space and nothing is selected; otherwise the item menu is used.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            ListViewHitTestInfo hti = this.HitTest(e.Location);
            this.ContextMenuStrip = (null != hti && null == hti.Item && 1 > this.SelectedItems.Count) ? this.contextMenuStripOnClient : this.contextMenuStripOnItem;
        }

        /// <summary>
        /// Keeps the menu choice in step with selection changes made by keyboard or code.
        /// toolStripMenuItemRemoveFromLib_Click relies on which menu is current.
        /// </summary>
        private void FlamingoNXtMaterialFileListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (SelectedItems.Count > 0)
            {
                this.ContextMenuStrip = this.contextMenuStripOnItem;
            }
            else
            {
                this.ContextMenuStrip = this.contextMenuStripOnClient;
            }
        }

        #endregion

        #region Go to methods
        /// <summary>
        /// Opens the common Materials folder built by CFlamingoNxtNetDirectoryManager, but only
        /// when it exists and differs from Path (ignoring case). The same test enables the Default
        /// menu items.
        /// </summary>
        public void GoToDefaultFolder()
        {
            String sDefaultPath = CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath("Materials");
            if (!String.IsNullOrEmpty(sDefaultPath) && 0 != String.Compare(sDefaultPath, this.Path, true) && System.IO.Directory.Exists(sDefaultPath))
            {
                this.Path = sDefaultPath;
            }
        }

        /// <summary>
        /// Pushes the current folder onto the forward stack and opens the newest back entry. It
        /// then pops up to two back entries: the one the Path setter just appended for the folder
        /// being left, and the destination itself. Example with a PathChanged handler: back is [A,
        /// B] and current is C; forward becomes [C], Path becomes B, the setter makes back [A, B,
        /// C], and the pops leave [A]. Without a PathChanged handler the setter appends nothing, so
        /// the pops remove B and A.
        /// </summary>
        public void GoToPreviousFolder()
        {
            if (0 < m_sPathBackList.Count)
            {
                m_sPathForwardList.Add(this.Path);
                if (m_sPathForwardList.Count > iHistoryListLen)
                {
                    m_sPathForwardList.RemoveAt(0);
                }
                this.Path = m_sPathBackList[m_sPathBackList.Count - 1];
                for (int i = 0; i < 2 && 0 < m_sPathBackList.Count; i++)
                {
                    m_sPathBackList.RemoveAt(m_sPathBackList.Count - 1);
                }
                if (null != OnGoToPreviousFolder)
                {
                    OnGoToPreviousFolder(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Opens the newest forward entry and pops it. When PathChanged has a handler, the Path
        /// setter pushes the folder being left onto the back stack. Example: back is [A], current
        /// is B, forward is [C]; then Path becomes C, back becomes [A, B] and forward is empty.
        /// </summary>
        public void GoToNextFolder()
        {
            if (0 < m_sPathForwardList.Count)
            {
                this.Path = m_sPathForwardList[m_sPathForwardList.Count - 1];
                m_sPathForwardList.RemoveAt(m_sPathForwardList.Count - 1);
                if (null != OnGoToNextFolder)
                {
                    OnGoToNextFolder(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Does nothing at a root such as C:\ (compared case-sensitively). Otherwise it opens
        /// Path.GetDirectoryName of the current folder when that differs, for example C:\Lib\Wood
        /// to C:\Lib. OnGoToParentFolder is raised even if the folder did not change.
        /// </summary>
        public void GoToParentFolder()
        {
            if (!String.IsNullOrEmpty(this.Path) && null != System.IO.Path.GetPathRoot(this.Path) && 0 == String.Compare(this.Path, System.IO.Path.GetPathRoot(this.Path), false))
            {
                return;
            }
            String s = System.IO.Path.GetDirectoryName(this.Path);
            if (!String.IsNullOrEmpty(s) && 0 != String.Compare(s, this.Path, true))
            {
                this.Path = s;
            }
            if (null != OnGoToParentFolder)
            {
                OnGoToParentFolder(this, new EventArgs());
            }
        }

        // For TILE view and WmThumbnails view we need to load the bitmaps
        // This is a slow operation, so only do when the tile/thumbnail settings are used
        private void SyncImageIndexWithViewType()
        {
            // In preview views this either starts the first preview pass for this load or, once a
            // pass has run, points each file item at its path key, which names its stored preview.
            // In List, Details and SmallIcon it restores the type icon index. Setting ImageIndex
            // clears ImageKey and the reverse. Folders keep their own image in every view.
            if (View.LargeIcon == View || View.Tile == View)
            {
                if (m_bPreviewImages)
                {
                    CreateLargeIconBitmaps();
                }
                else if (0 < m_iFileCount)
                {
                    foreach (ListViewItem lvi in Items)
                    {
                        if (ItemIsDirectory(lvi))
                        {
                            continue;
                        }
                        lvi.ImageKey = lvi.Name;
                    }
                }
            }
            else
            {
                foreach (ListViewItem lvi in Items)
                {
                    if (ItemIsDirectory(lvi))
                    {
                        continue;
                    }
                    lvi.ImageIndex = this.ImageIndexFromString(lvi.Name);
                }
            }

            Refresh();
        }
        #endregion

        #region On item context menu
        /// <summary>
        /// Both menus share one enabling routine, which updates the items of both menus together.
        /// </summary>
        private void contextMenuStripOnItem_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            contextMenuStripOnClient_Opening(sender, e);
        }
        #endregion

        #region On client context menu

        /// <summary>
        /// Refreshes the enabled and checked state of every command in both menus just before
        /// display. Up-one is enabled unless Path is a root, and this includes an empty Path. Back
        /// and Forward follow the history stacks. The Preview check covers every view except List
        /// and Tile. Delete needs a selection, and Rename needs LabelEdit and exactly one
        /// selection.
        /// </summary>
        private void contextMenuStripOnClient_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool b = (String.IsNullOrEmpty(Path) || null == System.IO.Path.GetPathRoot(this.Path) || 0 != String.Compare(this.Path, System.IO.Path.GetPathRoot(this.Path), false));
            this.toolStripMenuItemOnItemUpOne.Enabled = b;
            this.toolStripMenuItemOnClientUpOne.Enabled = b;

            b = 0 < m_sPathBackList.Count;
            this.toolStripMenuItemOnClientBack.Enabled = b;
            this.toolStripMenuItemOnItemBack.Enabled = b;

            b = 0 < m_sPathForwardList.Count;
            this.toolStripMenuItemOnClientForward.Enabled = b;
            this.toolStripMenuItemOnItemForward.Enabled = b;

            this.toolStripMenuItemOnClientList.Checked = toolStripMenuItemOnItemList.Checked = (View.List == View);

            this.toolStripMenuItemOnClientPreview.Checked = toolStripMenuItemOnItemPreview.Checked = (View.Tile != View && View.List != View);
            this.toolStripMenuItemOnClientLargePreview.Checked = toolStripMenuItemOnItemLargePreview.Checked = (View.Tile == View);

            String sDefaultPath = CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath("Materials");
            b = !String.IsNullOrEmpty(sDefaultPath) && 0 != String.Compare(sDefaultPath, this.Path, true) && System.IO.Directory.Exists(sDefaultPath);
            this.toolStripMenuItemOnClientDefault.Enabled = b;
            this.toolStripMenuItemOnDefaultDirectory.Enabled = b;

            this.toolStripMenuItemOnItemDelete.Enabled = (0 < this.SelectedItems.Count);
            this.toolStripMenuItemOnClientDelete.Enabled = (0 < this.SelectedItems.Count);

            this.toolStripMenuItemOnItemRename.Enabled = (this.LabelEdit && 1 == this.SelectedItems.Count);
            this.toolStripMenuItemOnClientRename.Enabled = (this.LabelEdit && 1 == this.SelectedItems.Count);

            // The library commands for selected items are enabled only when every selected item is
            // a folder. Add needs none of them to be in the library; Remove needs all of them to
            // be there. Example: with three folders selected and one already listed, neither
            // command is enabled.
            bool bEnableAdd = false;
            bool bEnableRem = false;
            if (0 < this.SelectedItems.Count)
            {
                List<String> sItemsToAdd = new List<String>(this.SelectedItems.Count);

                for (int i = 0; i < this.SelectedItems.Count; i++)
                {
                    if (ItemIsDirectory(this.SelectedItems[i]))
                    {
                        sItemsToAdd.Add(this.SelectedItems[i].Name);
                    }
                }
                bEnableAdd = bEnableRem = (sItemsToAdd.Count == this.SelectedItems.Count);
                if (bEnableAdd)
                {
                    int iNumExist = 0;
                    List<String> uniqueFolders = Util.AppSettings.nXtPaths.SearchLibFolders;
                    for (int i = 0; i < sItemsToAdd.Count; i++)
                    {
                        for (int j = 0; j < uniqueFolders.Count; j++)
                        {
                            if (0 == String.Compare(uniqueFolders[j], sItemsToAdd[i], true))
                            {
                                ++iNumExist;
                                break;
                            }
                        }
                    }
                    if (0 == iNumExist || iNumExist != sItemsToAdd.Count) // Only remove if all are in the list
                    {
                        bEnableRem = false;
                    }
                    if (0 < iNumExist)
                    {
                        bEnableAdd = false;
                    }
                }
            }
            this.toolStripMenuItemAddToLib.Enabled = bEnableAdd;
            this.toolStripMenuItemRemoveFromLib.Enabled = bEnableRem;

            // For the client menu, the current folder alone decides. Remove is enabled when it is
            // in the library, Add when it is not, and neither when Path is empty.
            bEnableRem = bEnableAdd = false;
            String sCurDir = Path;
            if (!String.IsNullOrEmpty(sCurDir))
            {
                List<String> uniqueFolders = Util.AppSettings.nXtPaths.SearchLibFolders;
                for (int i = 0; !bEnableRem && i < uniqueFolders.Count; i++)
                {
                    bEnableRem = (0 == String.Compare(sCurDir, uniqueFolders[i], true));
                }

                bEnableAdd = !bEnableRem;
            }
            this.toolStripMenuItemOnClientAddToLib.Enabled = bEnableAdd;
            this.toolStripMenuItemOnClientRemLib.Enabled = bEnableRem;
        }

        #endregion

        #region Drag/Drop Support
        /// <summary>
        /// Starts a drag with the left or right button when at least one selected item is a file;
        /// the empty loop stops at the first non-folder. The selection is packed into
        /// FlamingoNXtMaterialFileListViewDragData, and the drag cursor follows the type of its
        /// first file, with m_CursorPlant for plants and ground cover. DoDragDrop blocks until the
        /// drop ends, after which m_CursorDrag is cleared.
        /// </summary>
        private void FlamingoNXtMaterialFileListView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (System.Windows.Forms.MouseButtons.Left == e.Button || System.Windows.Forms.MouseButtons.Right == e.Button)
            {
                if (0 < SelectedItems.Count)
                {
                    bool bIsExt = false;
                    for (int i = 0; i < SelectedItems.Count && !bIsExt; bIsExt = !ItemIsDirectory(SelectedItems[i]), i++) { }
                    if (bIsExt)
                    {

                        DataObject data = new DataObject();

                        FlamingoNXtMaterialFileListViewDragData dragData = new FlamingoNXtMaterialFileListViewDragData(SelectedItems);
                        if (null != dragData && null != dragData.SelectedFiles && 0 < dragData.SelectedFiles.Length)
                        {
                            data.SetData(dragData);
                            switch (ImageIndexFromString(dragData.SelectedFiles[0]))
                            {
                                case (int)kImageIndex.kPlant:
                                case (int)kImageIndex.kGroundCover:
                                    this.m_CursorDrag = this.m_CursorPlant;
                                    break;
                                case (int)kImageIndex.kMaterial:
                                    this.m_CursorDrag = this.m_CursorMaterial;
                                    break;
                                default:
                                    this.m_CursorDrag = null;
                                    break;
                            }

                            //
                            // Proceed with the drag and drop, passing in the list item.                    
                            DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
                            //
                            m_CursorDrag = null;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Extracts material data dragged from the material list. Returns null when that payload is
        /// absent or cannot be read.
        /// </summary>
        private CFlamingoNXtPlugInDropTragetData DragDropFromMaterialList(DragEventArgs e, bool bExtractMaterial)
        {
            try
            {
                return e.Data.GetData(typeof(CFlamingoNXtPlugInDropTragetData)) as CFlamingoNXtPlugInDropTragetData;
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Returns the file paths carried by a drag that started in a
        /// FlamingoNXtMaterialFileListView, or null.
        /// </summary>
        private String[] DragDropFromFileListView(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(FlamingoNXtMaterialFileListViewDragData)))
            {
                FlamingoNXtMaterialFileListViewDragData dd = e.Data.GetData(typeof(FlamingoNXtMaterialFileListViewDragData)) as FlamingoNXtMaterialFileListViewDragData;
                if (null != dd)
                {
                    return dd.SelectedFiles;
                }
            }
            return null;
        }
        /// <summary>
        /// Handles two payloads. A material from the material list is exported into the current
        /// folder as Name.ArMaterial. On Move, it asks before overwriting an existing file. On
        /// Copy, it never overwrites and takes the first free name among Name.ArMaterial, Name -
        /// Copy.ArMaterial, Name - Copy (2).ArMaterial, Name - Copy (3).ArMaterial and so on. New
        /// files then appear through the watcher.
        /// </summary>
        private void FlamingoNXtMaterialFileListView_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Effect == DragDropEffects.Copy || e.Effect == DragDropEffects.Move)
            {
                CFlamingoNXtPlugInDropTragetData nXtData = this.DragDropFromMaterialList(e, true);
                if (null != nXtData)
                {
                    String sFileName = String.Format("{0}\\{1}.ArMaterial", Path, nXtData.m_material.Name);
                    if (DragDropEffects.Move == e.Effect)
                    {
                        bool bOk = !File.Exists(sFileName);
                        if (!bOk)
                        {
                            bOk = (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(this, String.Format(Localization.LocalizeString("File \"{0}\" already exist,\ndo you want to overwrite?", 548), sFileName), Localization.LocalizeString("Export Flamingo nXt Material", 549), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2));
                        }
                        if (bOk)
                        {
                            nXtData.m_material.Export(sFileName);
                        }
                    }
                    else if (DragDropEffects.Copy == e.Effect)
                    {
                        if (!File.Exists(sFileName))
                        {
                            nXtData.m_material.Export(sFileName);
                        }
                        else
                        {
                            String sCopy = Localization.LocalizeString("Copy", 550);
                            sFileName = String.Format("{0}\\{1} - {2}.ArMaterial", Path, nXtData.m_material.Name, sCopy);
                            if (!File.Exists(sFileName))
                            {
                                nXtData.m_material.Export(sFileName);
                            }
                            else
                            {
                                int iCopyNumber = 2;
                                while (File.Exists(sFileName))
                                {
                                    sFileName = System.String.Format("{0}\\{1} - {2} ({3}).ArMaterial", Path, nXtData.m_material.Name, sCopy, iCopyNumber++);
                                }
                                nXtData.m_material.Export(sFileName);
                            }
                        }
                    }
                }
            }

            // Files dragged from a file list are duplicated only on Copy, and into their own
            // source folder rather than Path. Copy failures are ignored.
            if (DragDropEffects.Copy == e.Effect)
            {
                String[] sSelectedFiles = DragDropFromFileListView(e);
                if (null != sSelectedFiles)
                {
                    foreach (String s in sSelectedFiles)
                    {
                        try
                        {
                            String sPath = System.IO.Path.GetDirectoryName(s);
                            String sFName = System.IO.Path.GetFileNameWithoutExtension(s);
                            String sExt = System.IO.Path.GetExtension(s);
                            // Example: D:\Lib\Oak.ArPlant becomes D:\Lib\Oak - Copy.ArPlant, or
                            // D:\Lib\Oak - Copy (2).ArPlant when that exists. The localized format
                            // puts the number {3} before the extension {2}.
                            String sNewFName = String.Format(Localization.LocalizeString("{0}\\{1} - Copy{2}", 551), sPath, sFName, sExt);
                            if (System.IO.File.Exists(sNewFName))
                            {
                                int iCopyNumber = 2;
                                while (System.IO.File.Exists(sNewFName))
                                {
                                    sNewFName = String.Format(Localization.LocalizeString("{0}\\{1} - Copy ({3}){2}", 552), sPath, sFName, sExt, iCopyNumber++);
                                }
                            }
                            System.IO.File.Copy(s, sNewFName);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Material payloads may be copied (Ctrl held and Copy allowed) or moved. File-list
        /// payloads may only be copied, and only with Ctrl. Anything else gets None.
        /// </summary>
        private void FlamingoNXtMaterialFileListView_DragOver(object sender, DragEventArgs e)
        {
            if (null != DragDropFromMaterialList(e, false))
            {
                // Key state 8 is the CTRL key
                if (8 == (e.KeyState & 8) && DragDropEffects.Copy == (e.AllowedEffect & DragDropEffects.Copy))
                {
                    e.Effect = DragDropEffects.Copy;
                }
                else if (DragDropEffects.Move == (e.AllowedEffect & DragDropEffects.Move))
                {
                    e.Effect = DragDropEffects.Move;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
            else if (null != DragDropFromFileListView(e))
            {
                if (8 == (e.KeyState & 8) && DragDropEffects.Copy == (e.AllowedEffect & DragDropEffects.Copy))
                {
                    e.Effect = DragDropEffects.Copy;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
        /// <summary>
        /// GiveFeedback is raised on the drag source, so this applies to drags started from this
        /// control. For Copy and Move it shows the cursor chosen in ItemDrag, or system cursors
        /// when none was set. For None or any other effect it shows the No cursor.
        /// </summary>
        private void FlamingoNXtMaterialFileListView_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            e.UseDefaultCursors = false;
            if (DragDropEffects.None == e.Effect)
            {
                Cursor.Current = Cursors.No;
            }
            else if (DragDropEffects.Copy == e.Effect)
            {
                if (null != m_CursorDrag)
                {
                    Cursor.Current = m_CursorDrag;
                }
                else
                {
                    e.UseDefaultCursors = true;
                }
            }
            else if (DragDropEffects.Move == e.Effect)
            {
                if (null != m_CursorDrag)
                {
                    Cursor.Current = m_CursorDrag;
                }
                else
                {
                    e.UseDefaultCursors = true;
                }
            }
            else
            {
                Cursor.Current = Cursors.No;
            }
        }
        #endregion

        #region Label Edit events
        /// <summary>
        /// Always cancels the label change and renames on disk instead; the item is updated when
        /// fileSystemWatcher1_Renamed reports the move. Nothing happens for an empty label or a
        /// case-only change, since the paths compare equal ignoring case. An existing file or
        /// folder with the new name is reported and nothing is renamed. A failed move is reported
        /// and the item is scrolled into view.
        /// </summary>
        private void FlamingoNXtMaterialFileListView_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            e.CancelEdit = true;
            if (e.Item >= 0)
            {
                if (!String.IsNullOrEmpty(e.Label))
                {
                    ListViewItem lvi = Items[e.Item];
                    if (!String.IsNullOrEmpty(lvi.Name))
                    {
                        if (System.IO.File.Exists(lvi.Name) || System.IO.Directory.Exists(lvi.Name))
                        {
                            // The new path is the edited label plus the original extension, in the
                            // same folder, so C:\Lib\Oak.ArMaterial edited to Elm becomes
                            // C:\Lib\Elm.ArMaterial. For a folder, a dotted suffix counts as an
                            // extension too: C:\Lib\set.2 edited to new becomes C:\Lib\new.2.
                            String s = System.IO.Path.GetDirectoryName(lvi.Name) + "\\" + e.Label + System.IO.Path.GetExtension(lvi.Name);
                            if (0 != String.Compare(s, lvi.Name, true))
                            {
                                if (System.IO.Directory.Exists(lvi.Name))
                                {
                                    if (System.IO.Directory.Exists(s))
                                    {
                                        System.Windows.Forms.MessageBox.Show(this, String.Format(Localization.LocalizeString("Directory exists with name \"{0}\", unable to rename.", 553), e.Label), Localization.LocalizeString("Rename Directory", 554), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                        return;
                                    }
                                    try
                                    {
                                        System.IO.Directory.Move(lvi.Name, s);
                                    }
                                    catch (System.Exception ex)
                                    {
                                        System.Windows.Forms.MessageBox.Show(this, String.Format(Localization.LocalizeString("Error renaming directory\n\nException:\n", 555), ex.Message), Localization.LocalizeString("Rename Directory", 556), MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        EnsureVisible(e.Item);
                                    }
                                }
                                else
                                {
                                    if (System.IO.File.Exists(s))
                                    {
                                        System.Windows.Forms.MessageBox.Show(this, String.Format(Localization.LocalizeString("File exists with name \"{0}\", unable to rename.", 557), e.Label), Localization.LocalizeString("Rename File", 558), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                        return;
                                    }
                                    try
                                    {
                                        System.IO.File.Move(lvi.Name, s);
                                    }
                                    catch (System.Exception ex)
                                    {
                                        System.Windows.Forms.MessageBox.Show(this, String.Format(Localization.LocalizeString("Error renaming file\n\nException:\n", 559), ex.Message), Localization.LocalizeString("Rename File", 560), MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        EnsureVisible(e.Item);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void FlamingoNXtMaterialFileListView_BeforeLabelEdit(object sender, LabelEditEventArgs e)
        {

        }
        #endregion
        #endregion

        #region Designer generated

        private System.ComponentModel.IContainer components;
        private System.IO.FileSystemWatcher fileSystemWatcher1;

        private ContextMenuStrip contextMenuStripOnItem;
        private ContextMenuStrip contextMenuStripOnClient;

        private ToolStripMenuItem toolStripMenuItemOnItemUpOne;
        private ToolStripMenuItem toolStripMenuItemOnClientUpOne;
        private ToolStripMenuItem toolStripMenuItemOnBrowse;
        private ToolStripMenuItem toolStripMenuItemOnClientBrowse;
        private ToolStripMenuItem toolStripMenuItemOnItemBack;
        private ToolStripMenuItem toolStripMenuItemOnItemForward;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem toolStripMenuItemOnClientBack;
        private ToolStripMenuItem toolStripMenuItemOnClientForward;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem toolStripMenuItemOnItemPreview;
        private ToolStripMenuItem toolStripMenuItemOnItemList;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem toolStripMenuItemOnClientPreview;
        private ToolStripMenuItem toolStripMenuItemOnClientList;
        private ToolStripMenuItem toolStripMenuItemOnDefaultDirectory;
        private ToolStripMenuItem toolStripMenuItemOnClientDefault;

        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem toolStripMenuItemOnItemRename;
        private ToolStripMenuItem toolStripMenuItemOnItemDelete;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem toolStripMenuItemOnClientRename;
        private ToolStripMenuItem toolStripMenuItemOnClientDelete;
        private ToolStripMenuItem toolStripMenuItemAddToLib;
        private ToolStripMenuItem toolStripMenuItemRemoveFromLib;
        private ToolStripMenuItem toolStripMenuItemOnClientAddToLib;
        private ToolStripMenuItem toolStripMenuItemOnClientRemLib;
        private Timer timerSort;
        private ToolStripMenuItem toolStripMenuItemOnItemLargePreview;
        private ToolStripMenuItem toolStripMenuItemOnClientLargePreview;

        /// <summary>
        /// Disposing components also disposes what was created with it as container, including both
        /// context menus, timerSort and the image lists.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer-generated. It builds the watcher, both menus (each command once per menu) and
        /// the sort timer, and wires the control's own events. fileSystemWatcher1 raises events
        /// from construction on and marshals them to this control through SynchronizingObject. Menu
        /// Click handlers are wired in InitializeOutsideDesgner, not here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtMaterialFileListView));
            this.fileSystemWatcher1 = new System.IO.FileSystemWatcher();
            this.contextMenuStripOnItem = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemOnItemList = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemOnItemPreview = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemOnItemLargePreview = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemOnItemUpOne = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemOnItemBack = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemOnItemForward = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemOnBrowse = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemOnDefaultDirectory = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemAddToLib = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemRemoveFromLib = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemOnItemRename = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemOnItemDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripOnClient = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemOnClientList = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemOnClientPreview = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemOnClientLargePreview = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemOnClientUpOne = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemOnClientBack = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemOnClientForward = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemOnClientBrowse = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemOnClientDefault = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemOnClientAddToLib = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemOnClientRemLib = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemOnClientRename = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemOnClientDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.timerSort = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher1)).BeginInit();
            this.contextMenuStripOnItem.SuspendLayout();
            this.contextMenuStripOnClient.SuspendLayout();
            this.SuspendLayout();
            // 
            // fileSystemWatcher1
            // 
            this.fileSystemWatcher1.EnableRaisingEvents = true;
            this.fileSystemWatcher1.SynchronizingObject = this;
            this.fileSystemWatcher1.Created += new System.IO.FileSystemEventHandler(this.fileSystemWatcher1_Created);
            this.fileSystemWatcher1.Deleted += new System.IO.FileSystemEventHandler(this.fileSystemWatcher1_Deleted);
            this.fileSystemWatcher1.Renamed += new System.IO.RenamedEventHandler(this.fileSystemWatcher1_Renamed);
            // 
            // contextMenuStripOnItem
            // 
            this.contextMenuStripOnItem.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStripOnItem.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemOnItemList,
            this.toolStripMenuItemOnItemPreview,
            this.toolStripMenuItemOnItemLargePreview,
            this.toolStripSeparator1,
            this.toolStripMenuItemOnItemUpOne,
            this.toolStripMenuItemOnItemBack,
            this.toolStripMenuItemOnItemForward,
            this.toolStripMenuItemOnBrowse,
            this.toolStripMenuItemOnDefaultDirectory,
            this.toolStripSeparator3,
            this.toolStripMenuItemAddToLib,
            this.toolStripMenuItemRemoveFromLib,
            this.toolStripSeparator5,
            this.toolStripMenuItemOnItemRename,
            this.toolStripMenuItemOnItemDelete});
            this.contextMenuStripOnItem.Name = "contextMenuStripOnItem";
            resources.ApplyResources(this.contextMenuStripOnItem, "contextMenuStripOnItem");
            this.contextMenuStripOnItem.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripOnItem_Opening);
            // 
            // toolStripMenuItemOnItemList
            // 
            this.toolStripMenuItemOnItemList.Image = global::FlamingoNXtNet.Properties.Resources.ViewList24;
            this.toolStripMenuItemOnItemList.Name = "toolStripMenuItemOnItemList";
            resources.ApplyResources(this.toolStripMenuItemOnItemList, "toolStripMenuItemOnItemList");
            // 
            // toolStripMenuItemOnItemPreview
            // 
            this.toolStripMenuItemOnItemPreview.Image = global::FlamingoNXtNet.Properties.Resources.ViewThumbnails;
            this.toolStripMenuItemOnItemPreview.Name = "toolStripMenuItemOnItemPreview";
            resources.ApplyResources(this.toolStripMenuItemOnItemPreview, "toolStripMenuItemOnItemPreview");
            // 
            // toolStripMenuItemOnItemLargePreview
            // 
            this.toolStripMenuItemOnItemLargePreview.Image = global::FlamingoNXtNet.Properties.Resources.ViewLargeThumbnails;
            this.toolStripMenuItemOnItemLargePreview.Name = "toolStripMenuItemOnItemLargePreview";
            resources.ApplyResources(this.toolStripMenuItemOnItemLargePreview, "toolStripMenuItemOnItemLargePreview");
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripMenuItemOnItemUpOne
            // 
            this.toolStripMenuItemOnItemUpOne.Image = global::FlamingoNXtNet.Properties.Resources.FolderUp_24x24;
            this.toolStripMenuItemOnItemUpOne.Name = "toolStripMenuItemOnItemUpOne";
            resources.ApplyResources(this.toolStripMenuItemOnItemUpOne, "toolStripMenuItemOnItemUpOne");
            // 
            // toolStripMenuItemOnItemBack
            // 
            this.toolStripMenuItemOnItemBack.Image = global::FlamingoNXtNet.Properties.Resources.back_blue_24x24;
            this.toolStripMenuItemOnItemBack.Name = "toolStripMenuItemOnItemBack";
            resources.ApplyResources(this.toolStripMenuItemOnItemBack, "toolStripMenuItemOnItemBack");
            // 
            // toolStripMenuItemOnItemForward
            // 
            this.toolStripMenuItemOnItemForward.Image = global::FlamingoNXtNet.Properties.Resources.forward_blue_24x24;
            this.toolStripMenuItemOnItemForward.Name = "toolStripMenuItemOnItemForward";
            resources.ApplyResources(this.toolStripMenuItemOnItemForward, "toolStripMenuItemOnItemForward");
            // 
            // toolStripMenuItemOnBrowse
            // 
            this.toolStripMenuItemOnBrowse.Name = "toolStripMenuItemOnBrowse";
            resources.ApplyResources(this.toolStripMenuItemOnBrowse, "toolStripMenuItemOnBrowse");
            // 
            // toolStripMenuItemOnDefaultDirectory
            // 
            this.toolStripMenuItemOnDefaultDirectory.Name = "toolStripMenuItemOnDefaultDirectory";
            resources.ApplyResources(this.toolStripMenuItemOnDefaultDirectory, "toolStripMenuItemOnDefaultDirectory");
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // toolStripMenuItemAddToLib
            // 
            this.toolStripMenuItemAddToLib.Name = "toolStripMenuItemAddToLib";
            resources.ApplyResources(this.toolStripMenuItemAddToLib, "toolStripMenuItemAddToLib");
            // 
            // toolStripMenuItemRemoveFromLib
            // 
            this.toolStripMenuItemRemoveFromLib.Name = "toolStripMenuItemRemoveFromLib";
            resources.ApplyResources(this.toolStripMenuItemRemoveFromLib, "toolStripMenuItemRemoveFromLib");
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // toolStripMenuItemOnItemRename
            // 
            this.toolStripMenuItemOnItemRename.Name = "toolStripMenuItemOnItemRename";
            resources.ApplyResources(this.toolStripMenuItemOnItemRename, "toolStripMenuItemOnItemRename");
            // 
            // toolStripMenuItemOnItemDelete
            // 
            this.toolStripMenuItemOnItemDelete.Image = global::FlamingoNXtNet.Properties.Resources.Delete24x24;
            this.toolStripMenuItemOnItemDelete.Name = "toolStripMenuItemOnItemDelete";
            resources.ApplyResources(this.toolStripMenuItemOnItemDelete, "toolStripMenuItemOnItemDelete");
            // 
            // contextMenuStripOnClient
            // 
            this.contextMenuStripOnClient.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStripOnClient.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemOnClientList,
            this.toolStripMenuItemOnClientPreview,
            this.toolStripMenuItemOnClientLargePreview,
            this.toolStripSeparator2,
            this.toolStripMenuItemOnClientUpOne,
            this.toolStripMenuItemOnClientBack,
            this.toolStripMenuItemOnClientForward,
            this.toolStripMenuItemOnClientBrowse,
            this.toolStripMenuItemOnClientDefault,
            this.toolStripSeparator4,
            this.toolStripMenuItemOnClientAddToLib,
            this.toolStripMenuItemOnClientRemLib,
            this.toolStripSeparator6,
            this.toolStripMenuItemOnClientRename,
            this.toolStripMenuItemOnClientDelete});
            this.contextMenuStripOnClient.Name = "contextMenuStripOnClient";
            resources.ApplyResources(this.contextMenuStripOnClient, "contextMenuStripOnClient");
            this.contextMenuStripOnClient.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripOnClient_Opening);
            // 
            // toolStripMenuItemOnClientList
            // 
            this.toolStripMenuItemOnClientList.Image = global::FlamingoNXtNet.Properties.Resources.ViewList24;
            this.toolStripMenuItemOnClientList.Name = "toolStripMenuItemOnClientList";
            resources.ApplyResources(this.toolStripMenuItemOnClientList, "toolStripMenuItemOnClientList");
            // 
            // toolStripMenuItemOnClientPreview
            // 
            this.toolStripMenuItemOnClientPreview.Image = global::FlamingoNXtNet.Properties.Resources.ViewThumbnails;
            this.toolStripMenuItemOnClientPreview.Name = "toolStripMenuItemOnClientPreview";
            resources.ApplyResources(this.toolStripMenuItemOnClientPreview, "toolStripMenuItemOnClientPreview");
            // 
            // toolStripMenuItemOnClientLargePreview
            // 
            this.toolStripMenuItemOnClientLargePreview.Image = global::FlamingoNXtNet.Properties.Resources.ViewLargeThumbnails;
            this.toolStripMenuItemOnClientLargePreview.Name = "toolStripMenuItemOnClientLargePreview";
            resources.ApplyResources(this.toolStripMenuItemOnClientLargePreview, "toolStripMenuItemOnClientLargePreview");
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripMenuItemOnClientUpOne
            // 
            this.toolStripMenuItemOnClientUpOne.Image = global::FlamingoNXtNet.Properties.Resources.FolderUp_24x24;
            this.toolStripMenuItemOnClientUpOne.Name = "toolStripMenuItemOnClientUpOne";
            resources.ApplyResources(this.toolStripMenuItemOnClientUpOne, "toolStripMenuItemOnClientUpOne");
            // 
            // toolStripMenuItemOnClientBack
            // 
            this.toolStripMenuItemOnClientBack.Image = global::FlamingoNXtNet.Properties.Resources.back_blue_24x24;
            this.toolStripMenuItemOnClientBack.Name = "toolStripMenuItemOnClientBack";
            resources.ApplyResources(this.toolStripMenuItemOnClientBack, "toolStripMenuItemOnClientBack");
            // 
            // toolStripMenuItemOnClientForward
            // 
            this.toolStripMenuItemOnClientForward.Image = global::FlamingoNXtNet.Properties.Resources.forward_blue_24x24;
            this.toolStripMenuItemOnClientForward.Name = "toolStripMenuItemOnClientForward";
            resources.ApplyResources(this.toolStripMenuItemOnClientForward, "toolStripMenuItemOnClientForward");
            // 
            // toolStripMenuItemOnClientBrowse
            // 
            this.toolStripMenuItemOnClientBrowse.Name = "toolStripMenuItemOnClientBrowse";
            resources.ApplyResources(this.toolStripMenuItemOnClientBrowse, "toolStripMenuItemOnClientBrowse");
            // 
            // toolStripMenuItemOnClientDefault
            // 
            this.toolStripMenuItemOnClientDefault.Name = "toolStripMenuItemOnClientDefault";
            resources.ApplyResources(this.toolStripMenuItemOnClientDefault, "toolStripMenuItemOnClientDefault");
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // toolStripMenuItemOnClientAddToLib
            // 
            this.toolStripMenuItemOnClientAddToLib.Name = "toolStripMenuItemOnClientAddToLib";
            resources.ApplyResources(this.toolStripMenuItemOnClientAddToLib, "toolStripMenuItemOnClientAddToLib");
            // 
            // toolStripMenuItemOnClientRemLib
            // 
            this.toolStripMenuItemOnClientRemLib.Name = "toolStripMenuItemOnClientRemLib";
            resources.ApplyResources(this.toolStripMenuItemOnClientRemLib, "toolStripMenuItemOnClientRemLib");
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // toolStripMenuItemOnClientRename
            // 
            this.toolStripMenuItemOnClientRename.Name = "toolStripMenuItemOnClientRename";
            resources.ApplyResources(this.toolStripMenuItemOnClientRename, "toolStripMenuItemOnClientRename");
            // 
            // toolStripMenuItemOnClientDelete
            // 
            this.toolStripMenuItemOnClientDelete.Image = global::FlamingoNXtNet.Properties.Resources.Delete24x24;
            this.toolStripMenuItemOnClientDelete.Name = "toolStripMenuItemOnClientDelete";
            resources.ApplyResources(this.toolStripMenuItemOnClientDelete, "toolStripMenuItemOnClientDelete");
            // 
            // timerSort
            // 
            this.timerSort.Tick += new System.EventHandler(this.timerSort_Tick);
            // 
            // FlamingoNXtMaterialFileListView
            // 
            this.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.FlamingoNXtMaterialFileListView_AfterLabelEdit);
            this.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.FlamingoNXtMaterialFileListView_BeforeLabelEdit);
            this.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.FlamingoNXtMaterialFileListView_ItemDrag);
            this.SelectedIndexChanged += new System.EventHandler(this.FlamingoNXtMaterialFileListView_SelectedIndexChanged);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.FlamingoNXtMaterialFileListView_DragDrop);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.FlamingoNXtMaterialFileListView_DragOver);
            this.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.FlamingoNXtMaterialFileListView_GiveFeedback);
            this.DoubleClick += new System.EventHandler(this.FlamingoNXtMaterialFileListView_DoubleClick);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FlamingoNXtMaterialFileListView_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher1)).EndInit();
            this.contextMenuStripOnItem.ResumeLayout(false);
            this.contextMenuStripOnClient.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
