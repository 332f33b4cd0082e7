/*
 * Shows the active document's materials as a ListView with thumbnail previews, and turns list
 * actions (context menu, rename, double-click, Delete key, drag and drop) into calls on the
 * document's material table. Each item's Tag holds its material's Guid, and every lookup goes from
 * item to Guid to material through a linear scan of Items. Once InitializeComponentNotInDesignMode
 * has run, the static MaterialAdded, DeletingMaterial and MaterialModified events keep the items
 * in step with the table; until then the menu items do nothing and the list stays empty. Two image
 * lists hold the same thumbnails at the same indices, and the one matching the current view is
 * swapped in when the control sees the set-view message.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using TallaVel;
using FlamingoNXtNet.UI;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
  /// <summary>
  /// ListView subclass; setting ModalMode turns off the scene-facing actions (assign, assign to
  /// layer, select objects, rename, double-click edit and starting a drag) while leaving list,
  /// export, import, copy and delete available.
  /// </summary>
  public class FlamingoNXtMaterialBrowserUserControl : ListView
  {
    /// <summary>
    /// Replace an existing ListView on a form with an instance of the 
    /// FlamingoNXtMaterialBrowserUserControl control
    /// </summary>
    /// <param name="form">Form with existing ListView</param>
    /// <param name="list_view">Existing ListView</param>
    /// <returns>FlamingoNXtMaterialBrowserUserControl instance that replaced</returns>
    static public FlamingoNXtMaterialBrowserUserControl ReplaceListViewWithMaterialBrowser(Control form, ref ListView list_view)
    {
      // Only the properties copied below carry over to the new control; items, columns and event
      // handlers of the old ListView are not transferred.
      FlamingoNXtMaterialBrowserUserControl fnxtmb = new FlamingoNXtMaterialBrowserUserControl();
      fnxtmb.AllowDrop = list_view.AllowDrop;
      fnxtmb.AllowColumnReorder = list_view.AllowColumnReorder;
      fnxtmb.Anchor = list_view.Anchor;
      fnxtmb.BackgroundImage = list_view.BackgroundImage;
      fnxtmb.BackgroundImageTiled = list_view.BackgroundImageTiled;
      fnxtmb.BorderStyle = list_view.BorderStyle;
      fnxtmb.BackColor = list_view.BackColor;
      fnxtmb.Enabled = list_view.Enabled;
      fnxtmb.Font = list_view.Font;
      fnxtmb.ForeColor = list_view.ForeColor;
      fnxtmb.FullRowSelect = list_view.FullRowSelect;
      fnxtmb.GridLines = list_view.GridLines;
      fnxtmb.HideSelection = list_view.HideSelection;
      fnxtmb.LabelEdit = list_view.LabelEdit;
      fnxtmb.LargeImageList = list_view.LargeImageList;
      // The old control's image list reference is cleared so the list ends up held only by the
      // replacement.
      list_view.LargeImageList = null;
      fnxtmb.Location = list_view.Location;
      fnxtmb.MultiSelect = list_view.MultiSelect;
      fnxtmb.Name = list_view.Name;
      fnxtmb.Size = list_view.Size;
      fnxtmb.SmallImageList = list_view.SmallImageList;
      list_view.SmallImageList = null;
      fnxtmb.Sorting = list_view.Sorting;
      fnxtmb.TabIndex = list_view.TabIndex;
      fnxtmb.TabStop = list_view.TabStop;
      fnxtmb.UseCompatibleStateImageBehavior = list_view.UseCompatibleStateImageBehavior;
      fnxtmb.View = list_view.View;
      fnxtmb.Visible = list_view.Visible;

      // The old control leaves the form before it is disposed, and the ref parameter is then
      // pointed at the replacement so the caller's field refers to the browser from here on.
      form.Controls.Remove(list_view);
      list_view.Dispose();
      list_view = null;
      list_view = fnxtmb;

      // The Location, Size, Anchor and TabIndex copied above put the browser where the old control
      // was.
      form.Controls.Add(fnxtmb);

      return fnxtmb;
    }

    /// <summary>
    /// The constructor sets list defaults and builds the menu and timers, but it does not attach
    /// the menu-item Click handlers or the static material events; a host must call
    /// InitializeComponentNotInDesignMode for those and for the first load.
    /// </summary>
    public FlamingoNXtMaterialBrowserUserControl()
    {
      // Double buffering with AllPaintingInWmPaint, plus a full repaint on resize, keeps the
      // centered background message from smearing while the control is resized.
      SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
      this.HideSelection = false;
      this.MultiSelect = true;
      this.Sorting = SortOrder.Ascending;
      this.UseCompatibleStateImageBehavior = false;
      InitializeComponent();

      // Localization runs after InitializeComponent, once the context menu and its items exist.
      FlamingoNXtNet.UI.Localization.LocalizeForm(this);

      // Each close of the context menu starts timer1, whose Tick stops the timer and refreshes, so
      // exactly one repaint follows after the timer's interval.
      contextMenuStrip1.Closed += new ToolStripDropDownClosedEventHandler(contextMenuStrip1_Closed);

      // The draw helper is created with this control's components container and is attached to
      // this list.
      m_DrawHelper = new MaterialListViewDrawHelper(components);
      m_DrawHelper.ListView = this;
    }

    /// <summary>
    /// Runs after the context menu closes; the repaint is deferred through timer1 rather than done
    /// here, so it happens once the menu is gone.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    void contextMenuStrip1_Closed(object sender, ToolStripDropDownClosedEventArgs e)
    {
      // Fix for nasty rendering issue in ListView drawing that needs to be forced to repaint
      this.timer1.Start();
    }

    /// <summary>
    /// Call once per instance: each call adds another subscription for every menu item and static
    /// event, so a second call makes each handler run twice, while Dispose removes only one
    /// subscription per static event.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    internal void InitializeComponentNotInDesignMode()
    {
      this.toolStripMenuItemList.Click += new EventHandler(this.toolStripMenuItemList_Click);
      this.toolStripMenuItemIcon.Click += new EventHandler(this.toolStripMenuItemIcon_Click);
      this.toolStripMenuItemLargeIcon.Click += new EventHandler(this.toolStripMenuItemLargeIcon_Click);
      this.toolStripMenuItemCopy.Click += new EventHandler(this.toolStripMenuItemCopy_Click);
      this.toolStripMenuItemDelete.Click += new EventHandler(this.toolStripMenuItemDelete_Click);
      this.toolStripMenuItemExport.Click += new EventHandler(this.toolStripMenuItemExport_Click);
      this.toolStripMenuItemImport.Click += new EventHandler(this.toolStripMenuItemImport_Click);
      this.toolStripMenuItemProperties.Click += new EventHandler(this.toolStripMenuItemProperties_Click);
      this.toolStripMenuItemAssign.Click += new EventHandler(this.toolStripMenuItemAssign_Click);
      this.toolStripMenuItemAssignToLayer.Click += new EventHandler(this.toolStripMenuItemAssignToLayer_Click);
      this.toolStripMenuItemSelectObjects.Click += new EventHandler(this.toolStripMenuItemSelectObjects_Click);
      this.toolStripMenuItemRename.Click += new EventHandler(this.toolStripMenuItemRename_Click);

      // These are static events, so every browser instance that runs this method stays subscribed
      // until it is disposed.
      CFlamingoNXtArMaterials.MaterialAdded += new CFlamingoNXtArMaterials.MaterialEventHandler(FlamingoNXtMaterialBrowserUserControl_MaterialAdded);
      CFlamingoNXtArMaterials.DeletingMaterial += new CFlamingoNXtArMaterials.MaterialEventHandler(FlamingoNXtMaterialBrowserUserControl_DeletingMaterial);
      CFlamingoNXtArMaterials.MaterialModified += new CFlamingoNXtArMaterials.MaterialModifiedEventHandler(FlamingoNXtMaterialBrowserUserControl_MaterialModified);

      // A failure during the first load is printed and swallowed, so the control still appears,
      // just without items.
      try
      {
        InitPreviewImageList();

        // Passing true is what creates the items; the overloads that pass false only clear the
        // list.
        LoadActiveDocMaterials(true);
      }
      catch (Exception ex)
      {
        Util.PrintExceptionMessage(ex);
      }
    }

    /// <summary>
    /// Menu check marks, enabled states and the Export caption are recomputed from the current view
    /// and selection each time the menu opens.
    /// </summary>
    private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
    {
      UpdateContextMenuItems();
    }

    /// <summary>
    /// Renaming requires exactly one selected item; BeginEdit leads into BeforeLabelEdit, which may
    /// cancel the edit.
    /// </summary>
    private void toolStripMenuItemRename_Click(object sender, EventArgs e)
    {
      if (1 == SelectedItems.Count)
      {
        SelectedItems[0].BeginEdit();
      }
    }

    // Initialize the PreviewImageList. We allocate the ImageList for memory because
    // it would leak if we simply called LargeImageList.ImageList.Images.Clear() when the list has 
    // content
    private void InitPreviewImageList()
    {
      // Need to clear first to get rid of any image references
      LargeImageList = null;
      // LargeImageList was detached above so the ListView no longer points at a list about to be
      // disposed, and each field is nulled before its list is disposed. Both lists are recreated
      // empty, which invalidates every existing ImageIndex; LoadMaterials clears Items before
      // calling this for that reason.
      if (null != m_LargeImageList)
      {
        ImageList list = m_LargeImageList;
        m_LargeImageList = null;
        list.Dispose();
      }
      // Both lists are owned by the components container, so Dispose(bool) also disposes whichever
      // pair is current.
      m_LargeImageList = new ImageList(components);
      m_LargeImageList.ColorDepth = ColorDepth.Depth24Bit;
      // Large icons are 50x50 and tiles are 100x100. Both lists always receive the same images in
      // the same order, so an item's ImageIndex is valid in either list.
      m_LargeImageList.ImageSize = MaterialPreviewSize;

      if (null != m_TileImageList)
      {
        ImageList list = m_TileImageList;
        m_TileImageList = null;
        list.Dispose();
      }
      m_TileImageList = new ImageList(components);
      m_TileImageList.ColorDepth = ColorDepth.Depth24Bit;
      m_TileImageList.ImageSize = MaterialTilePreviewSize;

      // Tile view shows the tile list; every other view (List, LargeIcon, SmallIcon, Details) uses
      // the large list.
      LargeImageList = View == View.Tile ? m_TileImageList : m_LargeImageList;
    }

    /// <summary>
    /// Returns null for a null material. The thumbnail is rendered once at the size for the current
    /// view and the same image goes into both lists, where ImageList scales it to its own
    /// ImageSize; for example, in LargeIcon view a 50x50 thumbnail is added to the tile list and
    /// stretched to 100x100.
    /// </summary>
    public Image GetGraphic(CFlamingoNXtArMaterials.ICArMaterial mat)
    {
      if (null == mat)
        return null;

      Size sz = View == View.Tile ? MaterialTilePreviewSize : MaterialPreviewSize;
      return mat.GetThumbnailImage(sz.Width, sz.Height);
    }

    /// <summary>
    /// Clears the items and resets the image lists without adding anything, then returns the
    /// material count.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int LoadMaterials(CFlamingoNXtArMaterials materials)
    {
      return LoadMaterials(materials, false);
    }

    /// <summary>
    /// The return value is the table's Count, which includes reference materials that are skipped
    /// here, so it can exceed Items.Count: for example, 5 materials of which 2 are references
    /// return 5 while creating 3 items. A null table returns 0 and leaves an empty list.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public int LoadMaterials(CFlamingoNXtArMaterials materials, bool bAddMaterialsToList)
    {
      Clear();
      InitPreviewImageList();

      if (null != materials && materials.Count > 0)
      {
        if (bAddMaterialsToList)
        {
          for (int i = 0; i < materials.Count; i++)
          {
            CFlamingoNXtArMaterials.ICArMaterial mat = materials.Material(i);
            // Items are created through the same handler the MaterialAdded event uses, so an
            // initial load and a later addition build identical items.
            if (null != mat && !mat.IsReference)
              FlamingoNXtMaterialBrowserUserControl_MaterialAdded(mat);
          }
        }
      }
      // After a load the empty-model message is shown or hidden to match the new item count.
      SetBackgroundMessageBitmap(false);
      return null == materials ? 0 : materials.Count;
    }

    // m_MessageBitmap is an image which gets drawn on the background layer to give feedback on the current state
    // of the process. For example may push some message like "There are no materials in the current model" or
    // "Rendering in progress..."
    private void SetBackgroundMessageBitmap(bool bForceSync)
    {
      // The message image is shown only while the list has no items, and it is null until
      // OnSizeChanged first creates it. Setting BackgroundImage to null and then back makes the
      // ListView apply the image again even when it is the same instance, which is what bForceSync
      // asks for; without forcing, it is set only when it differs.
      Image bitmap = 1 > Items.Count ? m_MessageBitmap : null;
      if (bForceSync || bitmap != this.BackgroundImage)
      {
        this.BackgroundImage = null;
        this.BackgroundImage = bitmap;
      }
    }

    /// <summary>
    /// Clears the list for the active document without creating items.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public int LoadActiveDocMaterials()
    {
      return LoadActiveDocMaterials(false);
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int LoadActiveDocMaterials(bool bAddMaterialsToList)
    {
      // With no active document this returns 0 and leaves the current items untouched, because
      // LoadMaterials, and therefore Clear, is never reached.
      CFlamingoNXtArDoc doc = Util.ActiveDoc();
      return null == doc ? 0 : LoadMaterials(doc.Materials, bAddMaterialsToList); 
    }

    void FlamingoNXtMaterialBrowserUserControl_MaterialAdded(CFlamingoNXtArMaterials.ICArMaterial material)
    {
      // The following is an assertion that the guid isn't used already. Hopefully we wont see this warning.
      // If we do the user probably has material fork problem. One notable cause of this problem is the
      // user has two flamingo nXt instals. Please have the user uninstall the current version, delete the
      // directory reported in Help->About, install the new version of nXt then test again.
      if (Util.AppSettings.AuditMaterialTableOnAddMaterial && null != material)
      {
        // The audit looks for an existing list item whose Tag already equals the new material's
        // ID. When one is found, the message is printed to the command line and shown in an error
        // dialog, but the new item is still added after it.
        int index = ListViewItemIndexFromGuid(material.ID);
        if (index >= 0)
        {
          CFlamingoNXtArMaterials.ICArMaterial existing_mat = Util.ActiveDoc().Materials.Material(index);
          if (null != existing_mat)
          {
            string sMessage = string.Format(Localization.LocalizeString("Attempting to add material \"{0}\" with ID of {1}, the ID is currently in use by material \"{2}\"\nPlease contact tech@vendor.example and let us know", 1142), material.Name, material.ID, null == existing_mat ? string.Empty : existing_mat.Name);
            RhUtil.RhinoApp().Print(sMessage + "\n");
            System.Windows.Forms.MessageBox.Show(RhUtil.RhinoApp().MainWnd(), sMessage, Localization.LocalizeString("Duplicate Material Added To Material Browser", 1143), MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
        }
      }

      // A null material creates no item. The item text is the material name, and with ascending
      // Sorting the new item is placed by name.
      ListViewItem lvi = null == material ? null : Items.Add(material.Name);
      if (null != lvi)
      {
        // The boxed Guid in Tag is the only link from an item back to its material;
        // GuidFromListViewItem and every lookup depend on it.
        lvi.Tag = material.ID;
        lvi.ToolTipText = material.Name;
        // The image lists are recreated lazily if something has detached them.
        if (null == LargeImageList)
          InitPreviewImageList();

        if (null != LargeImageList)
        {

          // The picture is appended to both lists, so its index is the last index of either one.
          // For example, if each list holds 3 images, the new picture lands at index 3 in both and
          // the item gets ImageIndex 3. With no picture the item keeps ImageIndex -1 and shows no
          // thumbnail.
          Image picture = GetGraphic(material);
          if (picture != null)
          {
            m_LargeImageList.Images.Add(picture);
            m_TileImageList.Images.Add(picture);
            lvi.ImageIndex = LargeImageList.Images.Count - 1;
          }
        }
        // Adding the first item hides the empty-model background message.
        SetBackgroundMessageBitmap(false);
      }
    }

    // Use the Tag of the ListViewItem to store the GUID of the material
    // there is probably smarter or faster ways to do this
    public Guid GuidFromListViewItem(ListViewItem lvi)
    {
      // Only a Tag that is exactly a System.Guid counts; a null item, a null Tag or a Tag of any
      // other type gives Guid.Empty, which every caller treats as "no material".
      if (null != lvi)
      {
        if (null != lvi.Tag)
        {
          if (lvi.Tag.GetType() == typeof(System.Guid))
            return (System.Guid)lvi.Tag;
        }
      }
      return System.Guid.Empty;
    }

    public int ListViewItemIndexFromGuid(Guid id)
    {
      // Linear scan over Items, so each lookup is O(n) in the item count. Guid.Empty never matches
      // and returns -1.
      if (Guid.Empty != id)
      {
        for (int i = 0; i < Items.Count; i++)
        {
          if (GuidFromListViewItem(Items[i]) == id)
            return i;
        }
      }
      return -1;
    }

    public ListViewItem ListViewItemFromGuid(Guid id)
    {
      // Returns null when no item carries the ID, for example a material that was never listed
      // because it is a reference.
      int index = ListViewItemIndexFromGuid(id);
      return index < 0 ? null : Items[index];
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    void FlamingoNXtMaterialBrowserUserControl_MaterialModified(CFlamingoNXtArMaterials.CArMaterial old_material, CFlamingoNXtArMaterials.CArMaterial material)
    {
      // The flag is raised only around this list's own rename in AfterLabelEdit; during that
      // rename the handler leaves the item alone, and the ListView applies the edited label itself
      // when the edit is not cancelled, so the thumbnail is not refreshed for that rename.
      if (!m_bDisableMaterialModifiedEvent)
      {
        // A modified material with no item here (not listed, or from another table) is ignored.
        ListViewItem lvi = ListViewItemFromGuid(material.ID);
        if (null != lvi)
        {
          lvi.Text = material.Name;
          lvi.ToolTipText = material.Name;
          Image picture = GetGraphic(material);
          if (null != picture)
          {
            // Both image lists get the new image, so they stay in step whichever view is shown.
            if (lvi.ImageIndex < 0)
            {
              m_LargeImageList.Images.Add(picture);
              m_TileImageList.Images.Add(picture);
              lvi.ImageIndex = LargeImageList.Images.Count - 1;
            }
            else
            {
              // Replacing in place keeps the slot, so every other item's ImageIndex stays valid
              // and the two lists remain the same length.
              m_LargeImageList.Images[lvi.ImageIndex] = picture;
              m_TileImageList.Images[lvi.ImageIndex] = picture;
            }
          }
          else
            lvi.ImageIndex = -1;
        }
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected void FlamingoNXtMaterialBrowserUserControl_DeletingMaterial(CFlamingoNXtArMaterials.CArMaterial material)
    {
      // Only the item is removed; its thumbnail stays in both image lists as an unused slot, which
      // keeps the other items' indices valid.
      int index = ListViewItemIndexFromGuid(material.ID);
      if (index >= 0)
        Items.RemoveAt(index);

      SetBackgroundMessageBitmap(false);
    }

    /// <summary>
    /// Keeps a message bitmap twice the client size and recreates it only when the client area
    /// outgrows it. For example, a 200x300 client creates a 400x600 bitmap that is reused until the
    /// client exceeds either dimension. The text is redrawn on every resize because it is centered
    /// in the current client area. Any exception is swallowed, such as the one new Bitmap throws
    /// for a zero-sized client.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      try
      {
        Rectangle rc = ClientRectangle;
        Size sz = rc.Size;
        if (null != m_MessageBitmap)
        {
          // The old bitmap is detached from BackgroundImage before it is disposed, so the list
          // never paints a disposed image.
          if (m_MessageBitmap.Width < ClientRectangle.Width || m_MessageBitmap.Height < sz.Height)
          {
            this.BackgroundImage = null;
            m_MessageBitmap.Dispose();
            m_MessageBitmap = null;
          }
        }

        Bitmap bitmap = m_MessageBitmap;
        if (null == m_MessageBitmap)
          bitmap = new Bitmap(sz.Width * 2, sz.Height * 2, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

        using (Graphics dc = Graphics.FromImage(bitmap))
        {
          // The whole bitmap is filled, but the text is laid out only within the current client
          // size inset by 4 pixels on each side; a 200x300 client gives a text rectangle at (4,4)
          // of size 192x292.
          Rectangle client_rect = Rectangle.FromLTRB(0, 0, bitmap.Width, bitmap.Height);
          dc.FillRectangle(SystemBrushes.Window, client_rect);
          dc.FillRectangle(Brushes.Transparent, client_rect);
          client_rect.Size = ClientRectangle.Size;
          client_rect.Inflate(-4, -4);

          string message = Localization.LocalizeString("No materials currently in the model. To add materials, drag materials from the libraries below into this panel, or drag a material from a library directly onto objects or layers.", 267);
          using (StringFormat format = new StringFormat())
          {
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            // When the message does not fit, EllipsisWord cuts it at a word boundary and appends
            // an ellipsis.
            format.Trimming = StringTrimming.EllipsisWord;
            dc.DrawString(message, this.Font, SystemBrushes.WindowText, client_rect, format);
          }
        }
        // A newly created bitmap is stored only after it has been drawn, and the local reference
        // is dropped so the field alone owns it.
        if (null == m_MessageBitmap)
          m_MessageBitmap = bitmap;
        bitmap = null;

        // If we have no items and the message bitmap is up, we need to sync it immediately to
        // get the correct look. If it isn't sync'd immediately we get some funny display artifacts
        // most noticeably appears when resizing the browser control smaller
        SetBackgroundMessageBitmap(1 > Items.Count);
      }
      catch (Exception ) { }
    }

    // Bring up the material edit dialog box for the provided ListViewItem
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public void EditMaterial(ListViewItem lvi)
    {
      // Resolves item, Guid and material in turn, stopping silently if any step fails. The dialog
      // edits a copy, so the document's material changes only when the dialog returns OK and
      // ModifyMaterial writes the copy back under the same ID.
      if (null != lvi)
      {
        Guid id = GuidFromListViewItem(lvi);
        if (Guid.Empty != id)
        {
          CFlamingoNXtArDoc doc = Util.ActiveDoc();
          if (null != doc)
          {
            CFlamingoNXtArMaterials.ICArMaterial mat = doc.Materials.Material(id);
            if (null != mat)
            {
              string sName = mat.Name;
              CFlamingoNXtArMaterials.CArMaterial arMaterial = new CFlamingoNXtArMaterials.CArMaterial(mat);
              if (DialogResult.OK == arMaterial.Edit(this))
              {
                doc.Materials.ModifyMaterial(arMaterial, id);
                // The name comparison is case-sensitive, so renaming "Red" to "red" also refreshes
                // the object properties material pane.
                if (String.Compare(sName, arMaterial.Name, false) != 0)
                  Util.UpdateObjectPropertiesMaterialPane();
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Opens the editor only when exactly one item is selected and that item is also the focused
    /// one; any other selection does nothing.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public void EditSelectedMaterial()
    {
      // Edit the selected materials when there is only one selected
      if (1 == SelectedItems.Count)
      {
        ListViewItem lvi = SelectedItems[0];
        if (null != FocusedItem && FocusedItem.Index == lvi.Index)
        {
          EditMaterial(lvi);
        }
      }
    }

    /// <summary>
    /// Double-clicking opens the material editor only outside ModalMode.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    void FlamingoNXtMaterialBrowserUserControl_DoubleClick(object sender, EventArgs e)
    {
      if (!ModalMode)
        EditSelectedMaterial();
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    void FlamingoNXtMaterialBrowserUserControl_BeforeLabelEdit(object sender, LabelEditEventArgs e)
    {
      // The edit is cancelled unless the item maps to a material in the active document that is
      // not a reference. The same warning appears whether the material is missing or is a
      // reference, and it also appears when there is no active document.
      e.CancelEdit = true;
      if (e.Item >= 0)
      {
        // Cancel edit if we can't find a valid material for this item
        ListViewItem lvi = Items[e.Item];
        Guid guid = GuidFromListViewItem(lvi);
        if (Guid.Empty != guid)
        {
          CFlamingoNXtArDoc doc = Util.ActiveDoc();
          if (null != doc)
          {
            CFlamingoNXtArMaterials.ICArMaterial mat = doc.Materials.Material(guid);
            e.CancelEdit = null == mat || mat.IsReference;
          }
        }
      }
      if (e.CancelEdit)
        MessageBox.Show(this, Localization.LocalizeString("Unable to find material associated with item", 386), Localization.LocalizeString("Rename Error", 387), MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    void FlamingoNXtMaterialBrowserUserControl_AfterLabelEdit(object sender, LabelEditEventArgs e)
    {
      // CancelEdit starts true, so the ListView keeps the old text unless the document rename
      // succeeds. A null Label means the user abandoned the edit, and an unchanged name (compared
      // case-sensitively) is also cancelled without a message.
      e.CancelEdit = true;
      if (e.Item >= 0)
      {
        // if we find a valid material - and it isn't a reference - and the name got changed
        // modify the material appropriately. If the name is the same as another material
        // don't do anything except cancel the edit
        ListViewItem lvi = Items[e.Item];
        Guid guid = GuidFromListViewItem(lvi);
        if (Guid.Empty != guid)
        {
          CFlamingoNXtArDoc doc = Util.ActiveDoc();
          if (null != doc)
          {
            CFlamingoNXtArMaterials.ICArMaterial material = doc.Materials.Material(guid);
            if (null != material && null != e.Label && !material.IsReference && string.Compare(material.Name, e.Label, false) != 0)
            {
              // A name is accepted when no material has it, or when the only material with that
              // name is this one.
              CFlamingoNXtArMaterials.ICArMaterial existing_material = doc.Materials.Material(doc.Materials.MaterialIndex(e.Label));
              if (null == existing_material || existing_material.ID == guid)
              {
                CFlamingoNXtArMaterials.CArMaterial mat = new CFlamingoNXtArMaterials.CArMaterial(material);
                mat.Name = e.Label;
                // The flag keeps the MaterialModified handler from rewriting this item while the
                // label edit is still pending; CancelEdit is cleared only when ModifyMaterial
                // reports success.
                m_bDisableMaterialModifiedEvent = true;
                e.CancelEdit = !doc.Materials.ModifyMaterial(mat, guid);
                m_bDisableMaterialModifiedEvent = false;
                Util.UpdateObjectPropertiesMaterialPane();

                // Sorting is deferred to the timer because the ListView commits the new label only
                // after this handler returns; sorting here would order the item by its old name.
                timerSort.Enabled = true;
                timerSort.Start();
              }
              else
              {
                MessageBox.Show(this, Localization.LocalizeString("Name must be unique", 388), Localization.LocalizeString("Rename Error", 389), MessageBoxButtons.OK, MessageBoxIcon.Warning);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// One-shot: the timer stops itself before sorting, so each rename produces at most one Sort.
    /// </summary>
    private void timerSort_Tick(object sender, EventArgs e)
    {
      timerSort.Stop();
      timerSort.Enabled = false;
      Sort();
    }

    /// <summary>
    /// Switches to List view. Swapping the image list for tile view is handled in WndProc when the
    /// control receives the set-view message.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    internal void toolStripMenuItemList_Click(object sender, EventArgs e)
    {
      if (View != View.List)
      {
        View = View.List;
        Invalidate();
      }
    }

    /// <summary>
    /// The menu item named Icon selects LargeIcon view, which uses the 50x50 image list.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    internal void toolStripMenuItemIcon_Click(object sender, EventArgs e)
    {
      if (View != View.LargeIcon)
      {
        View = View.LargeIcon;
        Invalidate();
      }
    }

    /// <summary>
    /// The menu item named LargeIcon selects Tile view, which uses the 100x100 image list.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    internal void toolStripMenuItemLargeIcon_Click(object sender, EventArgs e)
    {
      if (View != View.Tile)
      {
        View = View.Tile;
        Invalidate();
      }
    }

    /// <summary>
    /// Copies the material in the document table and then looks up the item for the copy's ID; it
    /// returns null when the Guid is empty, there is no document, the copy fails, or no item was
    /// created for the copy. When found, the copy is selected, scrolled into view and focused,
    /// optionally after clearing the selection.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public ListViewItem DuplicateSelectedMaterial(Guid guid, bool clear_selection)
    {
      ListViewItem lvi = null;
      if (Guid.Empty != guid)
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if (null != doc)
        {
          CFlamingoNXtArMaterials.ICArMaterial material = doc.Materials.CopyMaterial(guid);
          if (null != material)
          {
            lvi = ListViewItemFromGuid(material.ID);
            if (null != lvi)
            {
              if (clear_selection)
                SelectedItems.Clear();

              lvi.Selected = true;
              EnsureVisible(lvi.Index);
              FocusedItem = lvi;
            }
          }
        }
      }
      return lvi;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public void DuplicateSelectedMaterial()
    {
      // The selection is copied first because each duplicate changes SelectedItems, and iterating
      // the live collection while it changes would skip or repeat items.
      List<ListViewItem> list = new List<ListViewItem>();
      foreach (ListViewItem lvi in SelectedItems)
      {
        list.Add(lvi);
      }

      ListViewItem lvi_first = null;
      for (int i = 0; i < list.Count; i++)
      {
        // Only the first duplicate clears the selection (i < 1), so all copies end up selected
        // together and the originals do not; three selected materials leave their three copies
        // selected.
        ListViewItem lvi = DuplicateSelectedMaterial(GuidFromListViewItem(list[i]), i < 1);
        if (null == lvi_first)
          lvi_first = lvi;
      }

      // The first copy is scrolled into view, focused and put into label edit so the user can
      // rename it at once.
      if (null != lvi_first)
      {
        EnsureVisible(Items.IndexOf(lvi_first));
        lvi_first.Selected = true;
        lvi_first.Focused = true;
        lvi_first.BeginEdit();
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    void toolStripMenuItemCopy_Click(object sender, EventArgs e)
    {
      DuplicateSelectedMaterial();
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public void DeleteSelectedMaterial()
    {
      // GUIDs are collected before deleting because each deletion can remove an item through
      // DeletingMaterial, which would shift SelectedItems during the loop. Items without a Guid
      // are skipped, and nothing is asked when none remain.
      List<Guid> array = new List<Guid>();
      for (int i = 0; i < SelectedItems.Count; i++)
      {
        System.Guid guid = GuidFromListViewItem(SelectedItems[i]);
        if (guid != System.Guid.Empty)
          array.Add(guid);
      }
      if (array.Count > 0)
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if (null != doc)
        {
          // One confirmation covers every selected material, and the dialog is shown without an
          // owner window.
          DialogResult dr = MessageBox.Show(Localization.LocalizeString("This action cannot be undone.\n\nDo you want to delete the selected items?", 390), Localization.LocalizeString("Delete Materials", 391), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
          if (DialogResult.Yes == dr)
          {
            foreach (Guid guid in array)
              doc.Materials.DeleteMaterial(guid);
          }
        }
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    private void toolStripMenuItemDelete_Click(object sender, EventArgs e)
    {
      DeleteSelectedMaterial();
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    void toolStripMenuItemProperties_Click(object sender, EventArgs e)
    {
      EditSelectedMaterial();
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public void SelectAssignedObjects()
    {
      // The dictionary serves as a set of the selected materials' IDs; only its keys are read
      // below, and duplicate IDs collapse into one entry.
      Dictionary<Guid, ListViewItem> dictionary = new Dictionary<Guid, ListViewItem>();

      // Store index guid info for materials
      foreach (ListViewItem lvi in SelectedItems)
      {
        Guid guid = GuidFromListViewItem(lvi);
        if (Guid.Empty != guid)
        {
          dictionary[guid] = lvi;
        }
      }

      // Iterate through all objects
      MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
      if (null != doc)
      {
        // Walks the normal, active objects of the current document. An object is selected when it
        // is not already selected, takes its material from the object rather than its layer, and
        // maps to one of the selected IDs.
        MRhinoObjectIterator obj_iterator = new MRhinoObjectIterator(doc, IRhinoObjectIterator.object_state.normal_objects, IRhinoObjectIterator.object_category.active_objects);
        if (null != obj_iterator)
        {
          bool updated = false;

          foreach (MRhinoObject obj in obj_iterator)
          {
            // we only want selectable objects
            if (obj.IsSelected() >= 1)
              continue;

            // we only want objects whose material has been assigned to the object
            if (obj.Attributes().MaterialSource() != IOn.object_material_source.material_from_object)
              continue;

            // we only want objects whose material has one of the material guids that we have in
            // our dictionary
            IRhinoMaterial mat = obj.ObjectMaterial();
            // The object's material is mapped back to its nXt material through the active nXt
            // document's table, and objects that do not map are skipped.
            if (null != mat)
            {
              CFlamingoNXtArMaterials.ICArMaterial mar = Util.ActiveDoc().Materials.MaterialFromOnMaterial(mat);
              if (null != mar)
              {
                if (dictionary.ContainsKey(mar.ID))
                {
                  try
                  {
                    // A failure while selecting one object is ignored so the remaining objects are
                    // still processed.
                    if (obj.Select() > 0)
                      updated = true;
                  }
                  catch
                  {
                  }
                }
              }
            }
          }

          // The viewports are redrawn once, and only when at least one object was newly selected.
          if (updated)
            doc.Redraw();
        }
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public void AssignSelectedMaterialToObjects()
    {
      // Works only with exactly one selected item. The count of assigned objects picks the
      // message: 1 prints the singular text, 2 or more print the count, and 0 prints nothing.
      if (1 == SelectedItems.Count)
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if (null != doc)
        {
          int n = doc.Materials.AssignFlamingonXtMaterialToSelectedObjects(GuidFromListViewItem(SelectedItems[0]), false, false);
          if (n > 0)
          {
            if (n > 1)
              RhUtil.RhinoApp().Print(string.Format(Localization.LocalizeString("Material assigned to {0} objects\n", 392), n));
            else
              RhUtil.RhinoApp().Print(Localization.LocalizeString("Material assigned to one object\n", 393));
          }
        }
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    void toolStripMenuItemAssignToLayer_Click(object sender, EventArgs e)
    {
      AssignSelectedMateralToLayers();
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    void toolStripMenuItemAssign_Click(object sender, EventArgs e)
    {
      AssignSelectedMaterialToObjects();
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    void toolStripMenuItemSelectObjects_Click(object sender, EventArgs e)
    {
      SelectAssignedObjects();
    }

    /// <summary>
    /// Adds the material to the table and then selects only its item and scrolls to it. Returns
    /// null when either argument is null, the add fails, or no item exists for the new ID.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public ListViewItem AddNewMaterialToDocument(CFlamingoNXtArMaterials materials, ref CFlamingoNXtArMaterials.CArMaterial mat)
    {
      if (null != materials && null != mat)
      {
        CFlamingoNXtArMaterials.ICArMaterial material = materials.AddMaterial(mat);
        if (null != material)
        {
          ListViewItem lvi = ListViewItemFromGuid(material.ID);
          if (null != lvi)
          {
            SelectedItems.Clear();

            EnsureVisible(lvi.Index);
            lvi.Selected = lvi.Focused = true;
            return lvi;
          }
        }
      }
      return null;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public ListViewItem ImportMaterial()
    {
      // Imports into a temporary material through a file dialog. An empty out-ID means the import
      // is new and is added and selected; otherwise the existing material with that ID is
      // overwritten and null is returned, because no new item is made.
      CFlamingoNXtArDoc doc = Util.ActiveDoc();
      if (null != doc)
      {
        CFlamingoNXtArMaterials.CArMaterial mat = doc.Materials.NewTempMaterial("");
        if (null != mat)
        {
          Guid id = Guid.Empty;
          mat.UseAdvancedEditor = true;
          if (mat.ImportWithFileDialog(this, null, true, out id))
          {
            if (id == Guid.Empty)
              return AddNewMaterialToDocument(doc.Materials, ref mat);
            else
              doc.Materials.ModifyMaterial(mat, id);
          }
        }
      }
      return null;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public ListViewItem ImportMaterialFile(string sFileName, bool bOverwriteWarning)
    {
      // Same import flow as ImportMaterial but from a given file name, showing a wait cursor and
      // restoring the previous cursor before returning.
      ListViewItem lvi = null;
      Cursor cursor = this.Cursor;
      this.Cursor = Cursors.WaitCursor;

      CFlamingoNXtArDoc doc = Util.ActiveDoc();
      if (null != doc)
      {
        CFlamingoNXtArMaterials.CArMaterial mat = doc.Materials.NewTempMaterial("");
        if (null != mat)
        {
          mat.UseAdvancedEditor = true;
          Guid id = Guid.Empty;
          if (mat.Import(sFileName, bOverwriteWarning, this, out id))
          {
            if (id == Guid.Empty)
              lvi = AddNewMaterialToDocument(doc.Materials, ref mat);
            else
              doc.Materials.ModifyMaterial(mat, id);
          }
        }
      }
      this.Cursor = cursor;
      return lvi;
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    private void toolStripMenuItemImport_Click(object sender, EventArgs e)
    {
      ImportMaterial();
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public void AssignSelectedMateralToLayers()
    {
      // Needs exactly one selected item that resolves to a material. The layer dialog fills the
      // array with the chosen layer indices, and the document regenerates only when at least one
      // layer assignment reports success.
      if (1 == SelectedItems.Count)
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if (null != doc)
        {
          Guid guid = GuidFromListViewItem(SelectedItems[0]);
          if (System.Guid.Empty == guid)
          {
            MessageBox.Show(this, Localization.LocalizeString("Unable to determine material ID", 394), Localization.LocalizeString("Material Export Error", 395), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return;
          }

          CFlamingoNXtArMaterials.ICArMaterial mat = doc.Materials.Material(guid);
          if (null == mat)
          {
            MessageBox.Show(this, Localization.LocalizeString("Unable to locate material", 396), Localization.LocalizeString("Material Export Error", 397), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return;
          }

          Arrayint array = new Arrayint();
          if ((null != array) && RhUtil.RhinoSelectMultipleLayersDialog(this, Localization.LocalizeString("Assign Material To Layers", 398), ref array, true, true))
          {
            bool bUpdate = false;
            foreach (int layer_index in array)
            {
              if (doc.Materials.AssignFlamingonXtMaterialToLayer(guid, layer_index, false))
                bUpdate = true;
            }

            MRhinoDoc rhino_doc = doc.RhinoDoc;
            if (bUpdate && null != doc)
              rhino_doc.Regen();
          }
        }
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    private void toolStripMenuItemExport_Click(object sender, EventArgs e)
    {
      ExportSelectedMaterial();
    }

    /// <summary>
    /// One selected item is exported through the material's own save dialog. Several selected items
    /// are written into one chosen folder, one file per material named after it, and any exception
    /// along either path is printed rather than raised.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public void ExportSelectedMaterial()
    {
      try
      {
        // Export to Ar archive file
        if (1 == SelectedItems.Count)
        {
          CFlamingoNXtArDoc doc = Util.ActiveDoc();
          if (null != doc)
          {
            System.Guid guid = GuidFromListViewItem(SelectedItems[0]);
            if (guid == System.Guid.Empty)
            {
              MessageBox.Show(this, Localization.LocalizeString("Unable to determine material ID", 399), Localization.LocalizeString("Material Export Error", 400), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
              return;
            }

            CFlamingoNXtArMaterials.ICArMaterial mat = doc.Materials.Material(guid);
            if (null == mat)
            {
              MessageBox.Show(this, Localization.LocalizeString("Unable to locate material", 401), Localization.LocalizeString("Material Export Error", 402), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
              return;
            }

            if (!mat.Export(this))
            {
              MessageBox.Show(this, Localization.LocalizeString("Error writing material file", 403), Localization.LocalizeString("Material Export Error", 404), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
          }
        }
        else if (SelectedItems.Count > 1)
        {
          CFlamingoNXtArDoc doc = Util.ActiveDoc();
          if (null != doc)
          {
            List<CFlamingoNXtArMaterials.ICArMaterial> mat_list = new List<CFlamingoNXtArMaterials.ICArMaterial>();

            for (int i = 0; i < SelectedItems.Count; i++)
            {
              CFlamingoNXtArMaterials.ICArMaterial mat = doc.Materials.Material(GuidFromListViewItem(SelectedItems[i]));
              // Duplicates are dropped, so a material selected through two items is written only
              // once.
              if (null != mat && !mat_list.Contains(mat))
                mat_list.Add(mat);
            }

            if (mat_list.Count < 1)
            {
              MessageBox.Show(this, Localization.LocalizeString("Unable to locate materials", 976), Localization.LocalizeString("Material Export Error", 977), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
              return;
            }

            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
              fbd.ShowNewFolderButton = true;
              fbd.Description = Localization.LocalizeString("Select folder to export selected materials to", 978);
              fbd.SelectedPath = Util.AppSettings.DiretoryManager.m_sInitialArMaterialDirectory;
              if (DialogResult.OK == fbd.ShowDialog(this))
              {
                if (System.IO.Directory.Exists(fbd.SelectedPath))
                {
                  List<string> existing_filenames = new List<string>();

                  // The loop runs backwards so RemoveAt(i) never shifts materials not yet visited.
                  // Materials whose file does not exist are written at once and removed, leaving
                  // only the conflicts in mat_list.
                  for (int i = mat_list.Count - 1; i >= 0; i--)
                  {
                    CFlamingoNXtArMaterials.ICArMaterial mat = mat_list[i];
                    string sFilename = mat.Name;
                    // Characters not allowed in file names become underscores, so "a/b" and "a_b"
                    // map to the same file; the later of the two in the list is written first, and
                    // the earlier then counts as an existing file.
                    foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                    {
                      sFilename = sFilename.Replace(c, '_');
                    }
                    string sFullPath = fbd.SelectedPath + System.IO.Path.DirectorySeparatorChar + sFilename + ".ArMaterial";

                    if (System.IO.File.Exists(sFullPath))
                    {
                      // Inserting at the front while walking backwards keeps existing_filenames in
                      // the same order as the remaining mat_list. With A, B and C selected and
                      // only B's file present: C is written and removed, B is kept, A is written
                      // and removed, leaving mat_list [B] and existing_filenames [B's path].
                      existing_filenames.Insert(0, sFullPath);
                    }
                    else
                    {
                      mat_list.RemoveAt(i);
                      mat.Export(sFullPath);
                    }
                  }

                  if (mat_list.Count > 0 && mat_list.Count == existing_filenames.Count)
                  {
                    // One prompt covers all conflicts, and No is the default button, so pressing
                    // Enter keeps the existing files.
                    DialogResult dr = MessageBox.Show(this, Localization.LocalizeString("One or more of the selected files exists.\n\nDo you want to overwrite existing files?", 979), Localization.LocalizeString("Overwrite File Warning", 980), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    if (DialogResult.Yes == dr)
                    {
                      for (int i = 0; i < mat_list.Count; i++)
                        mat_list[i].Export(existing_filenames[i]);
                    }
                  }
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Util.PrintExceptionMessage(ex);
      }
    }

    /// <summary>
    /// The Icon item is checked for every view other than Tile and List, including SmallIcon and
    /// Details. Copy, Delete and Export need any selection, and Export's caption switches to the
    /// folder form at two or more items. Properties, Assign, Assign to Layer and Rename need
    /// exactly one, and ModalMode forces the scene-facing items off.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public void UpdateContextMenuItems()
    {
      toolStripMenuItemList.Checked = View == View.List;
      toolStripMenuItemIcon.Checked = View != View.Tile && View != View.List;
      toolStripMenuItemLargeIcon.Checked = View == View.Tile;

      bool bHasSelectedItems = SelectedItems.Count > 0;
      toolStripMenuItemCopy.Enabled = bHasSelectedItems;
      toolStripMenuItemDelete.Enabled = bHasSelectedItems;

      toolStripMenuItemExport.Enabled = bHasSelectedItems;
      if (SelectedItems.Count < 2)
        toolStripMenuItemExport.Text = Localization.LocalizeString("Export to File...", 981);
      else
        toolStripMenuItemExport.Text = Localization.LocalizeString("Export materials to Folder...", 982);

      toolStripMenuItemSelectObjects.Enabled = ModalMode ? false : bHasSelectedItems;

      bHasSelectedItems = SelectedItems.Count == 1;
      toolStripMenuItemProperties.Enabled = bHasSelectedItems;
      toolStripMenuItemAssign.Enabled = ModalMode ? false : bHasSelectedItems;
      toolStripMenuItemAssignToLayer.Enabled = ModalMode ? false : bHasSelectedItems;
      toolStripMenuItemRename.Enabled = ModalMode ? false : bHasSelectedItems;
    }

    /// <summary>
    /// Dropped material files from the file list take precedence and are imported one by one, with
    /// the overwrite warning on when the effect is Move, that is, without the copy modifier. A
    /// material dragged within the browser is handled only as a Copy: it is re-added from the drag
    /// data if it has left the document, and otherwise duplicated by ID.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    void FlamingoNXtMaterialBrowserUserControl_DragDrop(object sender, DragEventArgs e)
    {
      // if the drag data is a list of valid materials gleaned from the file library then
      // import them. Make sure we're dealing with a move and not a copy (ctrl+drag/drop)
      List<string> file_materials = DragDropFromFileListView(e);
      if (null != file_materials)
      {
        Cursor cursor = this.Cursor;
        this.Cursor = Cursors.WaitCursor;

        foreach (string filename in file_materials)
        {
          if (!string.IsNullOrEmpty(filename))
          {
            ImportMaterialFile(filename, e.Effect == DragDropEffects.Move);
            Refresh();
          }
        }

        this.Cursor = cursor;
        return;
      }

      // if the drag data is a plugin data dock target then we are doing an in document copy
      // (ctrl down allowing copy effect)
      if (e.Data.GetDataPresent(typeof(CFlamingoNXtPlugInDropTragetData)))
      {
        // make sure we are dealing with a copy of an existing material from dragging and dropping
        // within the native material browser
        if (e.Effect == DragDropEffects.Copy)
        {
          CFlamingoNXtPlugInDropTragetData material = e.Data.GetData(typeof(CFlamingoNXtPlugInDropTragetData)) as CFlamingoNXtPlugInDropTragetData;
          if (null != material)
          {
            if (Guid.Empty != material.m_idMaterial)
            {
              CFlamingoNXtArDoc doc = Util.ActiveDoc();
              if (null != doc && null == doc.Materials.Material(material.m_idMaterial) && null != material.m_material)
              {
                // the material is no longer in the document, add the original material from the data set
                doc.Materials.AddMaterial(material.m_material);
              }
              else
              {
                // This branch also runs when there is no active document;
                // DuplicateSelectedMaterial then finds no document and does nothing.
                DuplicateSelectedMaterial(material.m_idMaterial, true);
              }

              Refresh();
            }
          }
        }
      }
    }

    /// <summary>
    /// The tests run in order: in-browser material data with the copy key bit set and Copy allowed
    /// gives Copy; anything that is not a usable material file list gives None; a file list gives
    /// Copy or Move depending on the same key bit. In-browser material data without that key
    /// therefore falls through to None.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    void FlamingoNXtMaterialBrowserUserControl_DragOver(object sender, DragEventArgs e)
    {
      // if we are over a material ONLY allow a copy operation
      if (e.Data.GetDataPresent(typeof(CFlamingoNXtPlugInDropTragetData)) && (e.KeyState & 8) == 8 && (e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
      {
        e.Effect = DragDropEffects.Copy;
      }
      else if (null == DragDropFromFileListView(e))
      {
        // if the data is not a list of materials from the material file library browser
        // set a none operation
        e.Effect = DragDropEffects.None;
      }
      else
      {
        // Support ctrl+drag/drop for copy
        if ((e.KeyState & 8) == 8  && (e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
          e.Effect = DragDropEffects.Copy;
        else
          e.Effect = DragDropEffects.Move;
      }
    }

    // Return a list of filenames if any of the filenames in the list are valid
    // material files. If none of the filenames are validthen return null.
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    List<string> DragDropFromFileListView(DragEventArgs e)
    {
      // Keeps only non-empty names of existing files whose extension is ".ArMaterial", compared
      // without regard to case, and returns null rather than an empty list when none qualify, so
      // callers can test for null alone.
      if (e.Data.GetDataPresent(typeof(FlamingoNXtMaterialFileListViewDragData)))
      {
        FlamingoNXtMaterialFileListViewDragData dragdata = e.Data.GetData(typeof(FlamingoNXtMaterialFileListViewDragData)) as FlamingoNXtMaterialFileListViewDragData;
        if (null != dragdata)
        {
          if (null != dragdata.SelectedFiles)
          {
            List<string> list = new List<string>(dragdata.SelectedFiles.Length);
            foreach (string filename in dragdata.SelectedFiles)
            {
              if (!string.IsNullOrEmpty(filename) && System.IO.File.Exists(filename) && string.Compare(System.IO.Path.GetExtension(filename), ".ArMaterial", true) == 0)
              {
                list.Add(filename);
              }
            }
            if (list.Count > 0)
              return list;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Starts a drag only outside ModalMode, with the left or right button, and with exactly one
    /// selected item that resolves to a material. Reference materials are refused with a message.
    /// DoDragDrop blocks until the drop ends, and Copy or Move is offered for the drop target to
    /// choose.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    void FlamingoNXtMaterialBrowserUserControl_ItemDrag(object sender, ItemDragEventArgs e)
    {
      try
      {
        // Only support material dragdrop for browser mode
        if (!ModalMode)
        {
          if (MouseButtons.Left == e.Button || MouseButtons.Right == e.Button)
          {
            if (1 == SelectedItems.Count)
            {
              System.Guid guid = GuidFromListViewItem(SelectedItems[0]);
              if (Guid.Empty != guid)
              {
                CFlamingoNXtArDoc doc = Util.ActiveDoc();
                if (null != doc)
                {
                  CFlamingoNXtArMaterials.ICArMaterial mat = doc.Materials.Material(guid);
                  if (null != mat && mat.IsReference)
                  {
                    MessageBox.Show(this, Localization.LocalizeString("Dragging referenced materials is not allowed", 1108), Localization.LocalizeString("Flamingo nXt Drag Material Error", 1109), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                  }
                  else if (null != mat)
                  {
                    DataObject data = new DataObject();
                    data.SetData(new CFlamingoNXtPlugInDropTragetData(mat));
                    this.DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
                  }
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Util.PrintExceptionMessage(ex);
      }
    }

    /// <summary>
    /// Default cursors are turned off first; Copy and Move switch them back on only when
    /// m_CursorMaterial is null, and None or any other effect shows the No cursor.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    void FlamingoNXtMaterialBrowserUserControl_GiveFeedback(object sender, GiveFeedbackEventArgs e)
    {
      e.UseDefaultCursors = false;
      if (DragDropEffects.None == e.Effect)
      {
        Cursor.Current = Cursors.No;
      }
      else if (DragDropEffects.Copy == e.Effect)
      {
        if (null == m_CursorMaterial)
        {
          e.UseDefaultCursors = true;
        }
        else
        {
          Cursor.Current = m_CursorMaterial;
        }
      }
      else if (DragDropEffects.Move == e.Effect)
      {
        if (null == m_CursorMaterial)
        {
          e.UseDefaultCursors = true;
        }
        else
        {
          Cursor.Current = m_CursorMaterial;
        }
      }
      else
      {
        Cursor.Current = Cursors.No;
      }
    }

    /// <summary>
    /// The Delete key goes through the same confirmation dialog as the menu item, and only when
    /// something is selected.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    void FlamingoNXtMaterialBrowserUserControl_KeyDown(object sender, KeyEventArgs e)
    {
      if (Keys.Delete == e.KeyCode)
      {
        if (SelectedItems.Count > 0)
          DeleteSelectedMaterial();
      }
    }

    /// <summary>
    /// Raised after the control has processed a set-view message and has already swapped in the
    /// matching image list.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public event EventHandler OnLVM_SETVIEW;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    protected override void WndProc(ref Message m)
    {
      // The base handler runs first, so View already holds the new value when it is read below.
      base.WndProc(ref m);

      // Capture user changing the control's view type via a user interface action (right-click menu)
      // L V M _ S E T V I E W (0x108E == 4238)
      if (m.Msg == 4238)
      {
        // The image list is reassigned only when it differs, which avoids needless resets while
        // keeping Tile view on the 100x100 thumbnails and other views on the 50x50 ones.
        ImageList list = View == View.Tile ? m_TileImageList : m_LargeImageList;
        if (list != LargeImageList)
          LargeImageList = list;

        if (null != OnLVM_SETVIEW)
          OnLVM_SETVIEW(this, EventArgs.Empty);
      }
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    private void timer1_Tick(object sender, EventArgs e)
    {
      // One-shot: stops before refreshing, so each menu close yields exactly one Refresh.
      timer1.Stop();
      Refresh();
    }

    #region Properties

    /// <summary>
    /// Fixed size, returning a new Size on every call; this is the ImageSize of m_LargeImageList.
    /// </summary>
    public Size MaterialPreviewSize
    {
      get { return new Size(50, 50); }
    }

    /// <summary>
    /// Fixed size used for m_TileImageList and for thumbnails rendered while the view is Tile.
    /// </summary>
    public Size MaterialTilePreviewSize
    {
      get { return new Size(100, 100); }
    }

    /// <summary>
    /// Plain flag with no side effects; it is read when the menu opens, on double-click and when a
    /// drag starts, so a change applies from the next such event.
    /// </summary>
    public bool ModalMode
    {
      get
      {
        return m_bModalMode;
      }
      set
      {
        m_bModalMode = value;
      }
    }

    #endregion Properties

    #region Protected Member Variables
    /// <summary>
    /// The static events hold delegates to this instance, so without these removals a disposed
    /// browser would stay reachable and keep handling material events. Removing with a new delegate
    /// works because delegates compare equal by target and method.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        CFlamingoNXtArMaterials.MaterialAdded -= new CFlamingoNXtArMaterials.MaterialEventHandler(FlamingoNXtMaterialBrowserUserControl_MaterialAdded);
        CFlamingoNXtArMaterials.DeletingMaterial -= new CFlamingoNXtArMaterials.MaterialEventHandler(FlamingoNXtMaterialBrowserUserControl_DeletingMaterial);
        CFlamingoNXtArMaterials.MaterialModified -= new CFlamingoNXtArMaterials.MaterialModifiedEventHandler(FlamingoNXtMaterialBrowserUserControl_MaterialModified);
      }
      if (disposing && null != components)
      {
        // Disposing the container also disposes the context menu, both timers, both current image
        // lists and anything else created with it.
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the context menu in display order, applies resource text and images to each entry,
    /// and wires the list's own events. The menu-item Click handlers are attached elsewhere.
    /// Neither timer is given an interval or enabled here, so both keep the default 100 ms interval
    /// until started.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtMaterialBrowserUserControl));
      this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.toolStripMenuItemList = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemIcon = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemLargeIcon = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripMenuItemExport = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemImport = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripMenuItemAssign = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemAssignToLayer = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemSelectObjects = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripMenuItemCopy = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemDelete = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemRename = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripMenuItemProperties = new System.Windows.Forms.ToolStripMenuItem();
      this.timer1 = new System.Windows.Forms.Timer(this.components);
      this.timerSort = new System.Windows.Forms.Timer(this.components);

this.contextMenuStrip1.SuspendLayout();
      this.SuspendLayout();
      // 
      // contextMenuStrip1
      // 
      this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
      this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemList,
            this.toolStripMenuItemIcon,
            this.toolStripMenuItemLargeIcon,
            this.toolStripSeparator1,
            this.toolStripMenuItemExport,
            this.toolStripMenuItemImport,
            this.toolStripSeparator2,
            this.toolStripMenuItemAssign,
            this.toolStripMenuItemAssignToLayer,
            this.toolStripMenuItemSelectObjects,
            this.toolStripSeparator3,
            this.toolStripMenuItemCopy,
            this.toolStripMenuItemDelete,
            this.toolStripMenuItemRename,
            this.toolStripSeparator4,
            this.toolStripMenuItemProperties});
      this.contextMenuStrip1.Name = "contextMenuStrip1";
      resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
      this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
      // 
      // toolStripMenuItemList
      // 
      this.toolStripMenuItemList.Image = global::FlamingoNXtNet.Properties.Resources.ViewList24;
      this.toolStripMenuItemList.Name = "toolStripMenuItemList";
      resources.ApplyResources(this.toolStripMenuItemList, "toolStripMenuItemList");
      // 
      // toolStripMenuItemIcon
      // 
      this.toolStripMenuItemIcon.Image = global::FlamingoNXtNet.Properties.Resources.ViewThumbnails;
      this.toolStripMenuItemIcon.Name = "toolStripMenuItemIcon";
      resources.ApplyResources(this.toolStripMenuItemIcon, "toolStripMenuItemIcon");
      // 
      // toolStripMenuItemLargeIcon
      // 
      this.toolStripMenuItemLargeIcon.Image = global::FlamingoNXtNet.Properties.Resources.ViewLargeThumbnails;
      this.toolStripMenuItemLargeIcon.Name = "toolStripMenuItemLargeIcon";
      resources.ApplyResources(this.toolStripMenuItemLargeIcon, "toolStripMenuItemLargeIcon");
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
      // 
      // toolStripMenuItemExport
      // 
      this.toolStripMenuItemExport.Image = global::FlamingoNXtNet.Properties.Resources.FileExport;
      this.toolStripMenuItemExport.Name = "toolStripMenuItemExport";
      resources.ApplyResources(this.toolStripMenuItemExport, "toolStripMenuItemExport");
      // 
      // toolStripMenuItemImport
      // 
      this.toolStripMenuItemImport.Image = global::FlamingoNXtNet.Properties.Resources.FileImport24x24;
      this.toolStripMenuItemImport.Name = "toolStripMenuItemImport";
      resources.ApplyResources(this.toolStripMenuItemImport, "toolStripMenuItemImport");
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
      // 
      // toolStripMenuItemAssign
      // 
      this.toolStripMenuItemAssign.AutoToolTip = true;
      this.toolStripMenuItemAssign.Image = global::FlamingoNXtNet.Properties.Resources.MaterialAttachToObject24;
      this.toolStripMenuItemAssign.Name = "toolStripMenuItemAssign";
      resources.ApplyResources(this.toolStripMenuItemAssign, "toolStripMenuItemAssign");
      // 
      // toolStripMenuItemAssignToLayer
      // 
      this.toolStripMenuItemAssignToLayer.Image = global::FlamingoNXtNet.Properties.Resources.MaterialLayer24;
      this.toolStripMenuItemAssignToLayer.Name = "toolStripMenuItemAssignToLayer";
      resources.ApplyResources(this.toolStripMenuItemAssignToLayer, "toolStripMenuItemAssignToLayer");
      // 
      // toolStripMenuItemSelectObjects
      // 
      resources.ApplyResources(this.toolStripMenuItemSelectObjects, "toolStripMenuItemSelectObjects");
      this.toolStripMenuItemSelectObjects.Name = "toolStripMenuItemSelectObjects";
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
      // 
      // toolStripMenuItemCopy
      // 
      this.toolStripMenuItemCopy.Image = global::FlamingoNXtNet.Properties.Resources.EditCopy;
      this.toolStripMenuItemCopy.Name = "toolStripMenuItemCopy";
      resources.ApplyResources(this.toolStripMenuItemCopy, "toolStripMenuItemCopy");
      // 
      // toolStripMenuItemDelete
      // 
      this.toolStripMenuItemDelete.AutoToolTip = true;
      this.toolStripMenuItemDelete.Image = global::FlamingoNXtNet.Properties.Resources.Delete24x24;
      this.toolStripMenuItemDelete.Name = "toolStripMenuItemDelete";
      resources.ApplyResources(this.toolStripMenuItemDelete, "toolStripMenuItemDelete");
      // 
      // toolStripMenuItemRename
      // 
      this.toolStripMenuItemRename.Name = "toolStripMenuItemRename";
      resources.ApplyResources(this.toolStripMenuItemRename, "toolStripMenuItemRename");
      // 
      // toolStripSeparator4
      // 
      this.toolStripSeparator4.Name = "toolStripSeparator4";
      resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
      // 
      // toolStripMenuItemProperties
      // 
      this.toolStripMenuItemProperties.Image = global::FlamingoNXtNet.Properties.Resources.ObjectProperties24x24;
      this.toolStripMenuItemProperties.Name = "toolStripMenuItemProperties";
      resources.ApplyResources(this.toolStripMenuItemProperties, "toolStripMenuItemProperties");
      // 
      // timer1
      // 
      this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
      // 
      // timerSort
      // 
      this.timerSort.Tick += new System.EventHandler(this.timerSort_Tick);

      this.AllowDrop = true;
      this.ContextMenuStrip = this.contextMenuStrip1;
      this.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.FlamingoNXtMaterialBrowserUserControl_AfterLabelEdit);
      this.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.FlamingoNXtMaterialBrowserUserControl_BeforeLabelEdit);
      this.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.FlamingoNXtMaterialBrowserUserControl_ItemDrag);
      this.DragDrop += new System.Windows.Forms.DragEventHandler(this.FlamingoNXtMaterialBrowserUserControl_DragDrop);
      this.DragOver += new System.Windows.Forms.DragEventHandler(this.FlamingoNXtMaterialBrowserUserControl_DragOver);
      this.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.FlamingoNXtMaterialBrowserUserControl_GiveFeedback);
      this.DoubleClick += new System.EventHandler(this.FlamingoNXtMaterialBrowserUserControl_DoubleClick);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FlamingoNXtMaterialBrowserUserControl_KeyDown);

      this.contextMenuStrip1.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    /// <summary>
    /// Owns the menu, timers and image lists, and is disposed in Dispose(bool).
    /// </summary>
    private System.ComponentModel.IContainer components;
    private ContextMenuStrip contextMenuStrip1;
    private ToolStripMenuItem toolStripMenuItemDelete;
    private ToolStripMenuItem toolStripMenuItemAssign;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripMenuItem toolStripMenuItemExport;
    private ToolStripMenuItem toolStripMenuItemList;
    private ToolStripMenuItem toolStripMenuItemIcon;
    private ToolStripMenuItem toolStripMenuItemCopy;
    private ToolStripSeparator toolStripSeparator3;

    private ToolStripMenuItem toolStripMenuItemImport;
    private ToolStripSeparator toolStripSeparator4;
    private ToolStripMenuItem toolStripMenuItemProperties;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripMenuItem toolStripMenuItemAssignToLayer;
    private ToolStripMenuItem toolStripMenuItemSelectObjects;
    private ToolStripMenuItem toolStripMenuItemRename;
    /// <summary>
    /// Started when the context menu closes and stopped by its own Tick after one Refresh.
    /// </summary>
    private System.Windows.Forms.Timer timer1;
    private ToolStripMenuItem toolStripMenuItemLargeIcon;
    /// <summary>
    /// Started after a successful rename; its Tick stops it and re-sorts the items.
    /// </summary>
    private System.Windows.Forms.Timer timerSort;

    /// <summary>
    /// 50x50 thumbnails; index-aligned with m_TileImageList, item for item.
    /// </summary>
    private ImageList m_LargeImageList;
    /// <summary>
    /// 100x100 thumbnails, holding the same images in the same order as m_LargeImageList.
    /// </summary>
    private ImageList m_TileImageList;
    /// <summary>
    /// Owned by this control, sized at twice the client area when created, and shown as the
    /// background image only while the list is empty.
    /// </summary>
    private Bitmap m_MessageBitmap = null;

    /// <summary>
    /// Draw helper attached to this list in the constructor.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    private MaterialListViewDrawHelper m_DrawHelper = null;

    /// <summary>
    /// When null, drag feedback for Copy and Move falls back to the default cursors.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    private Cursor m_CursorMaterial;
    /// <summary>
    /// Backing field for ModalMode.
    /// </summary>
    protected bool m_bModalMode = false;
    /// <summary>
    /// True only while AfterLabelEdit writes a rename back to the table, so the MaterialModified
    /// handler leaves the item alone during that call.
    /// </summary>
    private bool m_bDisableMaterialModifiedEvent = false;

    #endregion Private Member Variables
  }
}
