using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace MIROZO.WinForms
{
  /// <summary>
  /// Implements a grid listview control.
  /// </summary>
  public class RMAUIGridListView : ListView
  {
    /// <summary>
    /// Store the column to be edited
    /// </summary>
    int m_EditSubItem = -1;
    bool m_DoubleClickToEdit;
    protected RMAUITextBox m_EditTextBox;
    protected RMAUINumericUpDown m_EditNumericUpDown;
    protected RMAUIComboBox m_EditComboBox;
    Control m_EditingControl;
    ListViewItem m_EditItem;
    object m_EditingTag;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// RMAUIGridListView constructor.
    /// </summary>
    public RMAUIGridListView()
    {
      InitializeComponent();
      // Force the view to details
      this.FullRowSelect = true;
      this.GridLines = true;
      this.HideSelection = false;
      this.ShowItemToolTips = true;
      this.UseCompatibleStateImageBehavior = false;
      // Columns and subitem bounds only exist in Details view.
      this.View = View.Details;
      this.HelpRequested += RMAUI_Util.OnControlHelpRequested;
    }

    /// <summary>
    /// Built-in label editing is always cancelled, so text changes only through the subitem
    /// editors.
    /// </summary>
    protected override void OnBeforeLabelEdit(LabelEditEventArgs e)
    {
      // Kill label editing
      e.CancelEdit = true;
    }

    /// <summary>
    /// Start editing when last click is a double-click
    /// </summary>
    public bool GridList_DoubleClickToEdit
    {
      get { return m_DoubleClickToEdit; }
      set { m_DoubleClickToEdit = value; }
    }

    public event GridList_SubItemEventHandler GridList_SubItemClicked;
    public delegate void GridList_SubItemEventHandler(object sender, GridList_SubItemEventArgs e);


    /// <summary>
    /// Begin and End share one argument type; on Begin, Cancel vetoes the edit.
    /// </summary>
    public event GridList_SubItemEndEditingEventHandler GridList_SubItemBeginEditing;
    public event GridList_SubItemEndEditingEventHandler GridList_SubItemEndEditing;
    public delegate void GridList_SubItemEndEditingEventHandler(object sender, GridList_SubItemEndEditingEventArgs e);

    /// <summary>
    /// Raised when the user starts editing a subitem.
    /// </summary>
    /// <param name="e"></param>
    protected void GridList_OnSubItemBeginEditing(GridList_SubItemEndEditingEventArgs e)
    {
      if (GridList_SubItemBeginEditing != null)
      {
        GridList_SubItemBeginEditing(this, e);
      }
    }
    /// <summary>
    /// Raised when the user completes editing of a subitem.
    /// </summary>
    /// <param name="e"></param>
    protected void GridList_OnSubItemEndEditing(GridList_SubItemEndEditingEventArgs e)
    {
      if (GridList_SubItemEndEditing != null)
      {
        GridList_SubItemEndEditing(this, e);
      }
    }

    /// <summary>
    /// Raised when an GridList's subitem is clicked
    /// </summary>
    /// <param name="e"></param>
    protected void GridList_OnSubItemClicked(GridList_SubItemEventArgs e)
    {
      if (GridList_SubItemClicked != null)
      {
        GridList_SubItemClicked(this, e);
      }
    }


    public class GridList_SubItemEventArgs : EventArgs
    {
      ListViewItem m_Item;
      Control m_Control;
      object m_Tag;
      int m_SubItemIndex = -1;
      public GridList_SubItemEventArgs(ListViewItem item, int subItem, Control control, object tag)
      {
        m_SubItemIndex = subItem;
        m_Item = item;
        m_Control = control;
        m_Tag = tag;
      }
      public int SubItem { get { return m_SubItemIndex; } }
      public ListViewItem Item { get { return m_Item; } }
      public Control EditControl { get { return m_Control; } }
      public object Tag { get { return m_Tag; } set { m_Tag = value; } }
    }


    public class GridList_SubItemEndEditingEventArgs : GridList_SubItemEventArgs
    {
      string m_Text = string.Empty;
      bool m_Cancel = true;
      public GridList_SubItemEndEditingEventArgs(ListViewItem item, int subItem, Control c, object tag, string display, bool cancel)
        : base(item, subItem, c, tag)
      {
        m_Text = display;
        m_Cancel = cancel;
      }
      public string DisplayText
      {
        get { return m_Text; }
        set { m_Text = value; }
      }
      public bool Cancel
      {
        get { return m_Cancel; }
        set { m_Cancel = value; }
      }
    }

    /// <summary>
    /// Get the bounds of the specifed sub item relative to the ListView 
    /// </summary>
    /// <param name="Item"></param>
    /// <param name="SubItem"></param>
    /// <returns></returns>
    public Rectangle GridList_GetSubItemBounds(ListViewItem Item, int SubItem)
    {
      // Walks the columns in display order, summing widths until the requested column. Example:
      // widths 50, 80, 40 for columns 0, 1, 2, shown in order 2, 0, 1. Column 1 then starts at
      // left + 40 + 50 = left + 90, with width 80. A SubItem at or beyond the column count throws
      // before Item is checked.
      int[] order = GridList_GetColumnOrder();
      Rectangle subItemRect = Rectangle.Empty;
      if (SubItem >= order.Length)
      {
        throw new IndexOutOfRangeException("SubItem " + SubItem + " out of range");
      }
      if (Item == null)
      {
        throw new ArgumentNullException("Item");
      }

      Rectangle lviBounds = Item.GetBounds(ItemBoundsPortion.Entire);
      int subItemX = lviBounds.Left;

      // Calculate the X position of the SubItem.
      // Because the columns can be reordered we have to use Columns[order[i]] instead of Columns[i] !
      ColumnHeader col;
      int i;
      for (i = 0; i < order.Length; i++)
      {
        col = this.Columns[order[i]];
        if (col.Index == SubItem)
        {
          break;
        }
        subItemX += col.Width;
      }

      // After the loop, i is the display position of SubItem, so Columns[order[i]] is that column.
      return new Rectangle(subItemX, lviBounds.Top, this.Columns[order[i]].Width, lviBounds.Height);
    }

    /// <summary>
    /// Access the TextBox for editing
    /// </summary>
    [Browsable(false)]
    public RMAUITextBox GridList_EditTextBox
    {
      get
      {
        if (null == m_EditTextBox)
        {
          m_EditTextBox = new RMAUITextBox();
          m_EditTextBox.BorderStyle = BorderStyle.FixedSingle;
          m_EditTextBox.Location = new System.Drawing.Point(0, 0);
          m_EditTextBox.Multiline = false;
          m_EditTextBox.Name = "RMAUIGridListView_TextBox";
          m_EditTextBox.Size = new System.Drawing.Size(80, 20);
          m_EditTextBox.AcceptsReturn = true;
          m_EditTextBox.AcceptsTab = true;
          m_EditTextBox.Visible = false;
          // Editors are children of the list itself, so for them c.Parent is this list in the
          // offset calculation in GridList_StartEditing.
          this.Controls.Add(m_EditTextBox);
        }
        return m_EditTextBox;
      }
    }
    /// <summary>
    /// Access the NumericUpDown for editing
    /// </summary>
    [Browsable(false)]
    public RMAUINumericUpDown GridList_EditNumericUpDown
    {
      get
      {
        if (null == m_EditNumericUpDown)
        {
          m_EditNumericUpDown = new RMAUINumericUpDown();
          m_EditNumericUpDown.BorderStyle = BorderStyle.FixedSingle;
          m_EditNumericUpDown.Location = new System.Drawing.Point(0, 0);
          m_EditNumericUpDown.Name = "RMAUIGridListView_NumericUpDown";
          m_EditNumericUpDown.Size = new System.Drawing.Size(80, 20);
          m_EditNumericUpDown.Visible = false;
          m_EditNumericUpDown.DecimalPlaces = 5;
          m_EditNumericUpDown.Minimum = (decimal)-1e+12;
          m_EditNumericUpDown.Maximum = (decimal)1e+12;
          this.Controls.Add(m_EditNumericUpDown);
        }
        return m_EditNumericUpDown;
      }
    }
    /// <summary>
    /// Access the ComboBox for editing
    /// </summary>
    [Browsable(false)]
    public RMAUIComboBox GridList_EditComboBox
    {
      get
      {
        if (null == m_EditComboBox)
        {
          m_EditComboBox = new RMAUIComboBox();
          m_EditComboBox.Location = new System.Drawing.Point(0, 0);
          m_EditComboBox.Name = "RMAUIGridListView_ComboBox";
          m_EditComboBox.Size = new System.Drawing.Size(80, 20);
          // DropDownList limits the user to listed items.
          m_EditComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
          m_EditComboBox.FormattingEnabled = true;
          m_EditComboBox.Visible = false;
          this.Controls.Add(m_EditComboBox);
        }
        return m_EditComboBox;
      }
    }

    /// <summary>
    /// Start editing the specified column (subItem)
    /// </summary>
    /// <param name="Item"></param>
    /// <param name="iSubItem"></param>
    public void GridList_StartEditing(Control c, ListViewItem Item, int iSubItem)
    {
      GridList_StartEditing(c, Item, iSubItem, null);
    }

    protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
    {
      base.OnColumnWidthChanged(e);
      // Refits an open editor while a column is resized, using the first selected item or else the
      // first item.
      if (m_EditingControl != null)
        m_EditingControl.Bounds = GridList_GetSubItemBounds((this.SelectedItems.Count > 0) ? this.SelectedItems[0] : this.Items[0], e.ColumnIndex);
    }
    protected override void OnColumnWidthChanging(ColumnWidthChangingEventArgs e)
    {
      base.OnColumnWidthChanging(e);
      if (m_EditingControl != null)
        m_EditingControl.Width = GridList_GetSubItemBounds((this.SelectedItems.Count > 0) ? this.SelectedItems[0] : this.Items[0], e.ColumnIndex).Width;
    }

    public void GridList_StartEditing(Control c, ListViewItem Item, int iSubItem, object tag)
    {
      // Silently does nothing for a null control or item, or a subitem index outside the item's
      // SubItems.
      if (c == null) return;
      if (Item == null) return;
      if (iSubItem < 0) return;
      if (iSubItem >= Item.SubItems.Count) return;

      GridList_SubItemEndEditingEventArgs arg = new
        GridList_SubItemEndEditingEventArgs(Item, iSubItem, c, tag, Item.SubItems[iSubItem].Text, false);
      if (null == arg) return;

      // Give user a chance to fill in data and to cancel the operation
      GridList_OnSubItemBeginEditing(arg);
      // A Begin handler vetoes the edit by setting Cancel, which starts false. It can also prepare
      // the editor, for example by filling the combo box.
      if (arg.Cancel)
        return;

      // Clip target depending on column size
      Rectangle bounds = GridList_GetSubItemBounds(Item, iSubItem);
      // Clips the cell to the list's width. Example: X = -30 and Width = 100 become X = 0 and
      // Width = 70.
      if (bounds.X < 0) { bounds.Width += bounds.X; bounds.X = 0; }
      if (bounds.X + bounds.Width > this.Width)
        bounds.Width = this.Width - bounds.Left;

      // Calculate editing area
      bounds.Offset(Left, Top);

      // If the input control is contained by an extender control for layout purposes, editing must be 
      //relative to the extender.

      Point zero = new Point(0, 0);
      // Editor bounds must be in the coordinates of the editor's parent. They are first shifted by
      // the list's Left/Top into the list parent's space. They are then moved by the difference
      // between the two parents' screen origins. Example: list parent at screen (100,200) and
      // editor parent at (90,180) gives an offset of (10,20). Both this.Parent and c.Parent must
      // be non-null.
      Point pointInListView = this.Parent.PointToScreen(zero);
      Point pointInControl = c.Parent.PointToScreen(zero);
      bounds.Offset(pointInListView.X - pointInControl.X, pointInListView.Y - pointInControl.Y);

      // Put input control in place of the subitem
      c.AutoSize = false;
      c.Bounds = bounds;
      // The starting text comes from the subitem, not from arg.DisplayText, so a Begin handler
      // changing DisplayText does not alter it.
      c.Text = Item.SubItems[iSubItem].Text;

      // Center the input control vertically when it is smaller than the cell
      if (c.Height < bounds.Height )
      {
        // A single-line editor may keep its own height below the cell height. Example: cell 24 and
        // control 20 move the control down by (24 - 20) / 2 + 1 = 3.
        bounds.Offset(0, (bounds.Height - c.Height) / 2 + 1);
        c.Bounds = bounds;
      }

      // Make text box visible and set focus to it
      c.Visible = true;
      c.BringToFront();
      c.Focus();
      // Remember these for later
      m_EditingControl = c;
      // Handlers are attached after Focus(), so focus changes caused by Focus() cannot end this
      // edit. Every handler added here is removed in GridList_EndEditing, and the two lists must
      // stay in step or handlers pile up on the reused editors.
      m_EditingControl.Leave += new EventHandler(GridList_EditControl_Leave);
      m_EditingControl.KeyPress += new KeyPressEventHandler(GridList_EditControl_KeyPress);
      m_EditingControl.KeyDown += new KeyEventHandler(GridList_EditControl_KeyDown);
      // Exact type comparison: subclasses of these editors get only the standard Leave, KeyPress
      // and KeyDown handlers.
      if (m_EditingControl.GetType() == typeof(RMAUITextBox))
      {
        ((RMAUITextBox)m_EditingControl).RMAUI_SpecialKeyDown += new KeyEventHandler(GridList_EditControl_KeyDown);
        ((RMAUITextBox)m_EditingControl).RMAUI_Leave += new EventHandler(GridList_EditControl_Leave);
      }
      else if (m_EditingControl.GetType() == typeof(RMAUINumericUpDown))
      {
        ((RMAUINumericUpDown)m_EditingControl).RMAUI_SpecialKeyDown += new KeyEventHandler(GridList_EditControl_KeyDown);
        ((RMAUINumericUpDown)m_EditingControl).RMAUI_Leave += new EventHandler(GridList_EditControl_Leave);
      }
      else if (m_EditingControl.GetType() == typeof(RMAUIComboBox))
      {
        ((RMAUIComboBox)m_EditingControl).RMAUI_SpecialKeyDown += new KeyEventHandler(GridList_EditControl_KeyDown);
        ((RMAUIComboBox)m_EditingControl).RMAUI_Leave += new EventHandler(GridList_EditControl_Leave);
      }

      m_EditItem = Item;
      m_EditSubItem = iSubItem;
      m_EditingTag = tag;
    }

    /// <summary>
    /// Handle Focus lost to end editing
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void GridList_EditControl_Leave(object sender, EventArgs e)
    {
      GridList_EndEditing(true);
    }
    /// <summary>
    /// Handle [enter], [up], [down], [ESC]
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void GridList_EditControl_KeyDown(object sender, KeyEventArgs e)
    {
      switch (e.KeyCode)
      {
        case Keys.Escape:
          GridList_EndEditing(false);
          break;
        case Keys.Return:
        case Keys.Up:
        case Keys.Down:
          // Up and Down commit like Enter; only Escape discards.
          GridList_EndEditing(true);
          break;
      }
    }
    /// <summary>
    /// Handle [return], [ESC]
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void GridList_EditControl_KeyPress(object sender, KeyPressEventArgs e)
    {
      char ch = e.KeyChar;
      switch ((int)ch)
      {
        // Mirrors the KeyDown cases; whichever arrives first ends the edit.
        case 13:		// return
          GridList_EndEditing(true);
          break;

        case 27:		// Esc
          GridList_EndEditing(false);
          break;
      }
    }

    /// <summary>
    /// Close subitem editing box
    /// Save value if requested
    /// </summary>
    /// <param name="bAcceptChanges"></param>
    public void GridList_EndEditing(bool bAcceptChanges)
    {
      // Leave, KeyDown and KeyPress can all end the same edit. The later calls find no editing
      // control and return here.
      if (m_EditingControl == null)
        return;

      // When accepting, DisplayText is the editor's text and Cancel is false. When rejecting,
      // DisplayText is the cell's current text and Cancel is true. An End handler may rewrite
      // DisplayText to change what is stored, or set Cancel to keep the old text.
      GridList_SubItemEndEditingEventArgs arg = new GridList_SubItemEndEditingEventArgs(m_EditItem, m_EditSubItem, m_EditingControl, m_EditingTag,
        bAcceptChanges ? ((m_EditingControl == null) ? "" : m_EditingControl.Text) : ((m_EditItem == null) ?
        "" : ((m_EditSubItem < 0) ? "" : ((m_EditSubItem >= m_EditItem.SubItems.Count) ? "" : ((m_EditItem.SubItems[m_EditSubItem] == null) ? "" : m_EditItem.SubItems[m_EditSubItem].Text)))), !bAcceptChanges);
      if (null != arg)
      {
        if (m_EditItem != null && m_EditingControl != null)
        {
          GridList_OnSubItemEndEditing(arg);
          // Save value and close editing widget
          if (bAcceptChanges && (!arg.Cancel))
          {
            // Save value of not cancelled
            if (m_EditSubItem >= 0)
            {
              if (m_EditSubItem < m_EditItem.SubItems.Count)
              {
                m_EditItem.SubItems[m_EditSubItem].Text = arg.DisplayText;
              }
            }
          }

          // Remove events
          m_EditingControl.Leave -= new EventHandler(GridList_EditControl_Leave);
          m_EditingControl.KeyPress -= new KeyPressEventHandler(GridList_EditControl_KeyPress);
          m_EditingControl.KeyDown -= new KeyEventHandler(GridList_EditControl_KeyDown);
          if (m_EditingControl.GetType() == typeof(RMAUITextBox))
          {
            ((RMAUITextBox)m_EditingControl).RMAUI_SpecialKeyDown -= new KeyEventHandler(GridList_EditControl_KeyDown);
            ((RMAUITextBox)m_EditingControl).RMAUI_Leave -= new EventHandler(GridList_EditControl_Leave);
          }
          else if (m_EditingControl.GetType() == typeof(RMAUINumericUpDown))
          {
            ((RMAUINumericUpDown)m_EditingControl).RMAUI_SpecialKeyDown -= new KeyEventHandler(GridList_EditControl_KeyDown);
            ((RMAUINumericUpDown)m_EditingControl).RMAUI_Leave -= new EventHandler(GridList_EditControl_Leave);
          }
          else if (m_EditingControl.GetType() == typeof(RMAUIComboBox))
          {
            ((RMAUIComboBox)m_EditingControl).RMAUI_SpecialKeyDown -= new KeyEventHandler(GridList_EditControl_KeyDown);
            ((RMAUIComboBox)m_EditingControl).RMAUI_Leave -= new EventHandler(GridList_EditControl_Leave);
          }
          // Editors are hidden, not disposed; the same lazily created instances serve every edit.
          m_EditingControl.Visible = false;
          m_EditingControl = null;
          m_EditItem = null;
          m_EditSubItem = -1;
          m_EditingControl = null;
          m_EditingTag = null;
        }
      }
    }
    /// <summary>
    /// Returns the column indices in display order
    /// </summary>
    /// <returns></returns>       
    public int[] GridList_GetColumnOrder()
    {
      // Maps display position to column index. Example: DisplayIndex values 1, 2, 0 for columns 0,
      // 1, 2 give order {2, 0, 1}. Relies on DisplayIndex being a permutation of 0..Count-1.
      int[] order = new int[Columns.Count];
      for (int i = 0; i < Columns.Count; i++)
      {
        order[this.Columns[i].DisplayIndex] = i;
      }

      return order;
    }
    /// <summary>
    /// Determines which item and subitem are located at the given x and y position 
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="item"></param>
    /// <returns></returns>
    public int GridList_GetSubItemAt(int x, int y, out ListViewItem item)
    {
      item = GetItemAt(x, y);
      if (item != null)
      {
        int[] order = GridList_GetColumnOrder();
        Rectangle lviBounds = item.GetBounds(ItemBoundsPortion.Entire);
        int subItemX = lviBounds.Left;

        // Calculate the X position of the SubItem.
        // Because the columns can be reordered we have to use
        // Columns[order[i]] instead of Columns[i] !
        ColumnHeader col;
        int i;
        // Returns the logical column index, so it matches SubItems. Returns -1 when no item is
        // under the point or x lies right of the last column.
        for (i = 0; i < order.Length; i++)
        {
          col = this.Columns[order[i]];
          if (x < subItemX + col.Width)
          {
            return col.Index;
          }
          subItemX += col.Width;
        }
      }

      return -1;
    }

    void GridList_EditSubitemAt(Point p)
    {
      ListViewItem item;
      int subItem = GridList_GetSubItemAt(p.X, p.Y, out item);
      if (subItem >= 0)
      {
        // Clicking only raises the event, with no editor or tag; the handler picks an editor and
        // calls GridList_StartEditing.
        GridList_OnSubItemClicked(new GridList_SubItemEventArgs(item, subItem, null, null));
      }
    }

    /// <summary>
    /// Raised when the user releases the mouse button while the pointer is over the control
    /// </summary>
    /// <param name="e"></param>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      // Only if needed
      if (e.Button == System.Windows.Forms.MouseButtons.Left)
      {
        // In double-click mode single clicks never start editing.
        if (GridList_DoubleClickToEdit)
          return;
        GridList_EditSubitemAt(new Point(e.X, e.Y));
      }
    }


    /// <summary>
    /// Raised when the user double-clicks the control
    /// </summary>
    /// <param name="e"></param>
    protected override void OnDoubleClick(EventArgs e)
    {
      base.OnDoubleClick(e);
      if (!GridList_DoubleClickToEdit)
        return;
      // DoubleClick carries no coordinates, so the pointer position is read and converted to
      // client coordinates.
      Point p = PointToClient(Cursor.Position);
      GridList_EditSubitemAt(p);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
  }
}
