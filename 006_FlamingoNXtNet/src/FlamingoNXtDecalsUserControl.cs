/*
 * Shows the decals attached to the renderable objects selected on the decals page in an
 * owner-drawn list, and turns the editing buttons on or off by how widely each decal is shared.
 * AddPageToControlBar must run first: it fills m_object_list with one edit reference per selected
 * renderable object. InitControls then walks that list, resolves each object in the document, and
 * merges equal decals from different objects into one DecalListBoxItem. EnableButtons and
 * listBoxDecals_DrawItem both rely on CanEditItem, so a decal that is not on every listed object
 * is grayed out and its buttons stay off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FlamingoNXtNet.UI;
using MIROZO.OpenNURBS;
using Rhino.UI.Help;
using MIROZO.Rhino;
using RhUtil = MIROZO.Rhino.RhUtil;

namespace FlamingoNXtNet
{
  ////////////////////////////////////////////////////////////////
  //
  // Decals
  //
  public class FlamingoNXtDecalsUserControl : UserControl
  {
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    HelpComponent m_HelpComponent;
    private CFlamingoNXtDecalsPage m_DecalsPage;

    private IContainer components;
    private ListBox listBoxDecals;
    private Button buttonAdd;
    private Button buttonEditPlacement;
    private Button buttonProperties;
    private Button buttonDelete;
    private Button buttonMoveUp;
    private Button buttonDown;
    private TableLayoutPanel tableLayoutPanel1;

    /// <summary>
    /// Edit references to the selected renderable objects, rebuilt by AddPageToControlBar. Its
    /// indexes are the ones InitControls and RhinoObject use, and its count sets how many objects a
    /// decal must be on to be editable.
    /// </summary>
    List<FlamingoNXtEditObject> m_object_list = new List<FlamingoNXtEditObject>();

    /// <summary>
    /// Builds only the child controls; no page, setup component or help component is attached, so
    /// DecalsPage stays null.
    /// </summary>
    private FlamingoNXtDecalsUserControl()
    {
      InitializeComponent();
    }
    //////
    ///  Constructor if this UserControl is on CFlamingoNXtDecalsPage
    ///
    public FlamingoNXtDecalsUserControl(CFlamingoNXtDecalsPage _DecalsPage)
    {
      // Double buffering and repainting the whole control on resize keep the owner-drawn list from
      // flickering.
      SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
      m_DecalsPage = _DecalsPage;

      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      // InitializeComponent never assigns components, so the container is created here before the
      // setup and help components are given it; Dispose later disposes that container.
      if (components == null)
        components = new Container();
      m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
      m_SetUpComponent.AttachedToUserControl = this;
      m_HelpComponent = HelpComponent.New(this, "IDH_PROPERTIES_DECALS", true, components);
      // Each AddHelpRequest ties one child control to its own help topic key.
      m_HelpComponent.AddHelpRequest(listBoxDecals, "OBJECT_PROPERTIES_DECALS_LIST");
      m_HelpComponent.AddHelpRequest(buttonAdd, "OBJECT_PROPERTIES_DECALS_ADD");
      m_HelpComponent.AddHelpRequest(buttonEditPlacement, "OBJECT_PROPERTIES_DECALS_EDIT_PLACEMENT");
      m_HelpComponent.AddHelpRequest(buttonProperties, "OBJECT_PROPERTIES_DECALS_PROPERTIES");
      m_HelpComponent.AddHelpRequest(buttonDelete, "OBJECT_PROPERTIES_DECALS_DELETE");
      m_HelpComponent.AddHelpRequest(buttonMoveUp, "OBJECT_PROPERTIES_DECALS_MOVE_UP");
      m_HelpComponent.AddHelpRequest(buttonDown, "OBJECT_PROPERTIES_DECALS_MOVE_DOWN");
    }

    //although all other Control Bar UI elements are static,
    //the Decals Control Bar is dynamic.
    public bool AddPageToControlBar(IRhinoObject obj)
    {
      // The list is cleared before the render plug-in check, so when this plug-in is not the
      // current renderer the control holds no objects and false is returned.
      m_object_list.Clear();

      if (Util.FlamingoNXt().IsCurrentRenderPlugIn() == false)
      {
        return false;
      }
      // With no page the count is 0, the loop is skipped and the result is false.
      int iSelectedObjects = DecalsPage == null ? 0 : DecalsPage.SelectedObjectCount();

      if (iSelectedObjects > 0 && DecalsPage != null)
      {
        for (int i = 0; i < iSelectedObjects; i++)
        {
          // The obj argument is overwritten with each selected object; its incoming value is not
          // read.
          obj = DecalsPage.GetSelectedObject(i);
          // Only renderable, undeleted objects are kept, each stored by attribute uuid and runtime
          // serial number. Example: three selected objects with one deleted leave two entries and
          // return true.
          if (Util.ObjectIsRenderable(obj) && obj.IsDeleted() == false)
          {
            m_object_list.Add(
              new FlamingoNXtEditObject(obj.Attributes().m_uuid, obj.m_runtime_object_serial_number)
              );
          }
        }
      }

      return m_object_list.Count > 0;
    }

    /// <summary>
    /// One list row: a decal plus copies of the edit references of the objects carrying it.
    /// ReferenceCount is what CanEditItem compares with the number of selected objects.
    /// </summary>
    internal class DecalListBoxItem
    {
      private FlamingoNXtArDecal m_Decal;
      private string m_sToString = "";
      private List<FlamingoNXtEditObject> m_object_list = new List<FlamingoNXtEditObject>();

      public DecalListBoxItem(FlamingoNXtArDecal decal, FlamingoNXtEditObject obj)
      {
        m_Decal = decal;
        m_object_list.Add(new FlamingoNXtEditObject(obj));
        // The label uses the file name of MapName, or of Name when MapName is null or empty, after
        // the projection string; textures\wood.jpg shows as wood.jpg. The text is built once, so
        // setting Decal later does not change it.
        string sTextureName = decal.MapName;
        if (string.IsNullOrEmpty(sTextureName))
          sTextureName = decal.Name;
        m_sToString = string.Format(FlamingoNXtNet.UI.Localization.LocalizeString("{0} map : {1}", 475),
          decal.ProjectionString(),
          Path.GetFileName(sTextureName));
      }

      public void AddObjectRefernce(FlamingoNXtEditObject edit_item)
      {
        m_object_list.Add(new FlamingoNXtEditObject(edit_item));
      }

      /// <summary>
      /// Matches on SerialNumber only; returns the position in this row's object list, or -1 when
      /// edit_item is null or not present.
      /// </summary>
      public int FindEditItem(FlamingoNXtEditObject edit_item)
      {
        if (edit_item != null)
        {
          for (int i = 0; i < m_object_list.Count; i++)
          {
            if (m_object_list[i].SerialNumber == edit_item.SerialNumber)
            {
              return i;
            }
          }
        }

        return -1;
      }

      public override string ToString()
      {
        return m_sToString;
      }

      public int ReferenceCount
      {
        get
        { return m_object_list.Count; }
      }

      public FlamingoNXtArDecal Decal
      {
        get { return m_Decal; }
        set { m_Decal = value; }
      }

      public List<FlamingoNXtEditObject> ObjectList
      {
        get
        { return m_object_list; }
      }
    }

    /// <summary>
    /// Linear search using the decal's own Compare; returns the first matching row, or null for a
    /// null decal or no match.
    /// </summary>
    private FlamingoNXtDecalsUserControl.DecalListBoxItem FindDecalInList(FlamingoNXtArDecal decal, ref List<FlamingoNXtDecalsUserControl.DecalListBoxItem> decal_items)
    {
      if (decal != null)
      {
        for (int i = 0; i < decal_items.Count; i++)
        {
          FlamingoNXtDecalsUserControl.DecalListBoxItem item = decal_items[i];
          if (item.Decal != null && decal.Compare(item.Decal))
          {
            return item;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Rebuilds every row from scratch on each call; new_obj is only used to find the document,
    /// falling back to the active one.
    /// </summary>
    public void InitControls(IRhinoObject new_obj)
    {
      Util.RefreshControlAndItsParents(this);

      listBoxDecals.Items.Clear();

      List<FlamingoNXtDecalsUserControl.DecalListBoxItem> decal_items = new List<DecalListBoxItem>();
      MRhinoDoc doc = new_obj == null ? null : new_obj.Document();
      if (doc == null)
      {
        doc = RhUtil.RhinoApp().ActiveDoc();
      }

      // Index i walks m_object_list, so m_object_list[i] below is the same object RhinoObject
      // resolved; unresolved objects and objects without decal user data add nothing.
      for (int i = 0; doc != null && i < DecalObjectCount; i++)
      {
        IRhinoObject obj = RhinoObject(doc, i);
        if (obj != null)
        {
          CFlamingoNXtDecalOnUserData attributes = FlamingoNXtOnUserData<CFlamingoNXtDecalOnUserData>.GetAttributeUserData(obj);
          if (attributes != null)
          {
            foreach (FlamingoNXtArDecal decal in attributes.Decals)
            {
              // A decal equal to a listed one joins that row when it comes from another object; a
              // second equal decal on the same object gets its own row, so ReferenceCount counts
              // distinct objects. Example: objects A and B both carrying decal D give one row with
              // ReferenceCount 2.
              FlamingoNXtDecalsUserControl.DecalListBoxItem item = this.FindDecalInList(decal, ref decal_items);
              if (item == null)
              {
                decal_items.Add(
                  new DecalListBoxItem(decal, m_object_list[i])
                  );
              }
              else
              {
                int edit_item_index = item.FindEditItem(m_object_list[i]);
                if (edit_item_index < 0)
                {
                  item.AddObjectRefernce(m_object_list[i]);
                }
                else
                {
                  decal_items.Add(
                    new DecalListBoxItem(decal, m_object_list[i])
                    );
                }
              }
            }
          }
        }
      }

      // Rows are added only after all objects are scanned, so each row's reference count is
      // complete before it is drawn.
      foreach (FlamingoNXtDecalsUserControl.DecalListBoxItem item in decal_items)
      {
        listBoxDecals.Items.Add(item);
      }
      EnableButtons();
    }

    public IRhinoCommand.result RunScript(IRhinoObject[] objects)
    {

      return IRhinoCommand.result.success;
    }



    public CFlamingoNXtDecalsPage DecalsPage
    {
      get
      {
        return m_DecalsPage;
      }
    }
    private int DecalObjectCount
    {
      get
      {
        return m_object_list.Count;
      }
    }

    /// <summary>
    /// Returns null for an index outside m_object_list; otherwise the edit reference resolves its
    /// object in doc.
    /// </summary>
    IRhinoObject RhinoObject(MRhinoDoc doc, int i)
    {
      if (i >= 0 && i < m_object_list.Count)
      {
        return m_object_list[i].RhinoObject(doc);
      }

      return null;
    }

    private void EnableButtons()
    {
      DecalListBoxItem item = listBoxDecals.SelectedItem as DecalListBoxItem;
      bool bItemSelected = !(null == item);
      bool edit_ok = CanEditItem(item);

      // Add needs just one listed object; Delete, Edit placement and Properties need a selected
      // editable row; Move up and Move down also need the row not to be first or last.
      buttonAdd.Enabled = m_object_list.Count > 0;
      buttonDelete.Enabled = bItemSelected ? edit_ok : false;
      buttonEditPlacement.Enabled = bItemSelected ? edit_ok : false;
      buttonProperties.Enabled = bItemSelected ? edit_ok : false;

      buttonDown.Enabled = bItemSelected ? (listBoxDecals.SelectedIndex < listBoxDecals.Items.Count - 1) : false;
      buttonMoveUp.Enabled = bItemSelected ? (listBoxDecals.SelectedIndex > 0) : false;
    }

    private void listBoxDecals_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      this.EnableButtons();
      // Repainting the list lets DrawItem recolor the old and new selected rows.
      this.listBoxDecals.Refresh();
    }

    private void buttonAdd_Click(object sender, EventArgs e)
    {
    }

    private void buttonEditPlacement_Click(object sender, EventArgs e)
    {
    }

    private void listBoxDecals_DoubleClick(object sender, EventArgs e)
    {
      // Double-clicking a row runs the same handler as the Properties button.
      buttonProperties_Click(sender, e);
    }

    private void buttonProperties_Click(object sender, EventArgs e)
    {
    }

    private void buttonDelete_Click(object sender, EventArgs e)
    {
    }

    private void buttonMoveUp_Click(object sender, EventArgs e)
    {
    }

    private void buttonDown_Click(object sender, EventArgs e)
    {
    }

    bool CanEditItem(DecalListBoxItem item)
    {
      // A row is editable only when its decal is on at least one object and on at least as many
      // objects as are listed, that is on every selected object. Example: two of three selected
      // objects carry it, 2 >= 3 fails, so the row is gray and its buttons are off.
      return item != null && item.ReferenceCount > 0 && item.ReferenceCount >= m_object_list.Count;
    }

    private void listBoxDecals_DrawItem(object sender, DrawItemEventArgs e)
    {
      DecalListBoxItem item = e.Index < 0 ? null : listBoxDecals.Items[e.Index] as DecalListBoxItem;
      bool bItemSelected = listBoxDecals.SelectedIndex == e.Index;
      bool bcanEdit = false;
      Brush back_brush = null, fore_brush = null;

      // Selected editable rows use highlight colors, selected uneditable rows use ButtonFace with
      // gray text, and unselected rows keep the list background with normal or gray text.
      if (item != null)
      {
        bcanEdit = CanEditItem(item);
        if (bItemSelected)
        {
          back_brush = new SolidBrush(Color.FromKnownColor(bcanEdit ? KnownColor.Highlight : KnownColor.ButtonFace));
          fore_brush = new SolidBrush(Color.FromKnownColor(bcanEdit ? KnownColor.HighlightText : KnownColor.GrayText));
        }
        else
        {
          back_brush = new SolidBrush(listBoxDecals.BackColor);
          fore_brush = new SolidBrush(bcanEdit ? listBoxDecals.ForeColor : Color.FromKnownColor(KnownColor.GrayText));
        }
      }

      // A row without a DecalListBoxItem, including e.Index of -1, gets ForeColor when selected
      // and HighlightText otherwise, over the default background.
      if (fore_brush == null)
      {
        fore_brush = new SolidBrush(bItemSelected ? listBoxDecals.ForeColor : Color.FromKnownColor(KnownColor.HighlightText));
      }

      if (back_brush == null)
      {
        e.DrawBackground();
      }
      else
      {
        e.Graphics.FillRectangle(back_brush, e.Bounds);
      }

      StringFormat string_format = new System.Drawing.StringFormat();
      string_format.Alignment = StringAlignment.Near;
      string_format.LineAlignment = StringAlignment.Center;

      // The text falls back to the item's own ToString for other item types, and to an empty
      // string when there is no row.
      string sText = item != null ? item.ToString() : e.Index < 0 ? "" : listBoxDecals.Items[e.Index].ToString();

      e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
      e.Graphics.DrawString(sText, listBoxDecals.Font, fore_brush == null ? Brushes.Black : fore_brush,
        e.Bounds,
        string_format);

      // The focus rectangle is drawn only while the list has keyboard focus.
      if (listBoxDecals.Focused)
      {
        e.DrawFocusRectangle();
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Owner-draw fixed mode hands every row to listBoxDecals_DrawItem. The table puts the list in
    /// row 0 and Add, Edit placement, Properties, Delete, Move up and Move down in rows 1 to 6,
    /// with texts and sizes taken from the resources.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(FlamingoNXtDecalsUserControl));
      listBoxDecals = new ListBox();
      buttonAdd = new Button();
      buttonEditPlacement = new Button();
      buttonProperties = new Button();
      buttonDelete = new Button();
      buttonMoveUp = new Button();
      buttonDown = new Button();
      tableLayoutPanel1 = new TableLayoutPanel();
      tableLayoutPanel1.SuspendLayout();
      SuspendLayout();
      //
      // listBoxDecals
      //
      resources.ApplyResources(listBoxDecals, "listBoxDecals");
      listBoxDecals.DrawMode = DrawMode.OwnerDrawFixed;
      listBoxDecals.FormattingEnabled = true;
      listBoxDecals.Name = "listBoxDecals";
      listBoxDecals.DrawItem += new DrawItemEventHandler(listBoxDecals_DrawItem);
      listBoxDecals.SelectedIndexChanged += new EventHandler(listBoxDecals_SelectedIndexChanged);
      listBoxDecals.DoubleClick += new EventHandler(listBoxDecals_DoubleClick);
      //
      // buttonAdd
      //
      resources.ApplyResources(buttonAdd, "buttonAdd");
      buttonAdd.Name = "buttonAdd";
      buttonAdd.UseVisualStyleBackColor = true;
      buttonAdd.Click += new EventHandler(buttonAdd_Click);
      //
      // buttonEditPlacement
      //
      resources.ApplyResources(buttonEditPlacement, "buttonEditPlacement");
      buttonEditPlacement.Name = "buttonEditPlacement";
      buttonEditPlacement.UseVisualStyleBackColor = true;
      buttonEditPlacement.Click += new EventHandler(buttonEditPlacement_Click);
      //
      // buttonProperties
      //
      resources.ApplyResources(buttonProperties, "buttonProperties");
      buttonProperties.Name = "buttonProperties";
      buttonProperties.UseVisualStyleBackColor = true;
      buttonProperties.Click += new EventHandler(buttonProperties_Click);
      //
      // buttonDelete
      //
      resources.ApplyResources(buttonDelete, "buttonDelete");
      buttonDelete.Name = "buttonDelete";
      buttonDelete.UseVisualStyleBackColor = true;
      buttonDelete.Click += new EventHandler(buttonDelete_Click);
      //
      // buttonMoveUp
      //
      resources.ApplyResources(buttonMoveUp, "buttonMoveUp");
      buttonMoveUp.Name = "buttonMoveUp";
      buttonMoveUp.UseVisualStyleBackColor = true;
      buttonMoveUp.Click += new EventHandler(buttonMoveUp_Click);
      //
      // buttonDown
      //
      resources.ApplyResources(buttonDown, "buttonDown");
      buttonDown.Name = "buttonDown";
      buttonDown.UseVisualStyleBackColor = true;
      buttonDown.Click += new EventHandler(buttonDown_Click);
      //
      // tableLayoutPanel1
      //
      resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
      tableLayoutPanel1.Controls.Add(buttonDown, 0, 6);
      tableLayoutPanel1.Controls.Add(listBoxDecals, 0, 0);
      tableLayoutPanel1.Controls.Add(buttonAdd, 0, 1);
      tableLayoutPanel1.Controls.Add(buttonEditPlacement, 0, 2);
      tableLayoutPanel1.Controls.Add(buttonProperties, 0, 3);
      tableLayoutPanel1.Controls.Add(buttonDelete, 0, 4);
      tableLayoutPanel1.Controls.Add(buttonMoveUp, 0, 5);
      tableLayoutPanel1.Name = "tableLayoutPanel1";
      //
      // FlamingoNXtDecalsUserControl
      //
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(tableLayoutPanel1);
      Name = "FlamingoNXtDecalsUserControl";
      tableLayoutPanel1.ResumeLayout(false);
      tableLayoutPanel1.PerformLayout();
      ResumeLayout(false);
    }
  }

}
