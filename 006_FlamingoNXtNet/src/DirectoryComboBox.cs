/*
 * Provides a folder combo box that lists the desktop plus the entries ShellUtils.EnumDesktop
 * reports for the current PIDL, each drawn with small shell icons and an indent. The list is
 * rebuilt on every drop-down: OnDropDown calls ComboBox_PreDropDown, which clears Items, adds the
 * desktop, lets the enumeration callback add entries, reselects the current item by text and
 * resizes the drop-down. The shared state is m_currentItem. It survives list clearing because
 * OnSelectedIndexChanged ignores index -1, and owner drawing falls back to it whenever the index
 * is out of range. WndProc moves the drop-down window into the screen's working area.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

using FlamingoNXtNet.FlShell;
using FlamingoNXtNetInteropServices;

namespace FlamingoNXtNet
{
    public class DirectoryComboBox : ComboBox
    {
        #region Constructor and Initialization
        
        /// <summary>
        /// Pixels of horizontal offset per indent level. Both drawing and width measurement use it,
        /// so an item with Indent 3 starts 30 px to the right.
        /// </summary>
        const int m_indentWidth = 10;
        /// <summary>
        /// Folder shown in the edit portion. It is kept apart from SelectedIndex so it survives
        /// Items.Clear and can be drawn when no list index applies.
        /// </summary>
        DirectoryComboBoxItem m_currentItem;
        System.ComponentModel.IContainer components;
        
        [System.ComponentModel.ToolboxItem(false)]
        public DirectoryComboBox()
        {
            // Setup comboBox
            ItemHeight = 18;
            DrawMode = DrawMode.OwnerDrawFixed;

            // Attach handlers
            DrawItem += new DrawItemEventHandler(ComboBox_DrawItem);
            MouseWheel += new MouseEventHandler(ComboBox_MouseWheel);

            InitializeComponent();

            // Items is still empty here, so the setter finds no index and SelectedIndex stays -1.
            // The desktop is then painted through the out-of-range branch of ComboBox_DrawItem.
            CurrentItem = new DirectoryComboBoxItem(ShellUtils.GetDisplayName(ShellUtils.DesktopFolder, ShellUtils.DesktopPidl), ShellUtils.DesktopPidl, 0);
            
            // With no items yet this only sets DropDownWidth to the control width. Real sizing
            // happens after each list rebuild.
            RecalcDropDownSize();
        }
 
        #endregion

        #region Private Methods

        /// <summary>
        /// Linear search by pointer value, not by PIDL contents, so an item built from a separate
        /// PIDL for the same folder is not matched. Returns -1 for a zero pointer or when nothing
        /// matches.
        /// </summary>
        public int ItemIndexFromPIDL(IntPtr pidl)
        {
            if (IntPtr.Zero == pidl)
            {
                return -1;
            }
            for (int i = 0; i < Items.Count; i++)
            {
                DirectoryComboBoxItem item = Items[i] as DirectoryComboBoxItem;
                if (item != null && pidl == item.PIDL)
                {
                    return i;
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Returns null when the path yields no PIDL or the desktop folder reports an empty display
        /// name. Otherwise it returns an unindented item.
        /// </summary>
        public DirectoryComboBoxItem NewComboBoxItemFromPath(string sPath)
        {
            IntPtr fidl = ShellUtils.PIDLFromPath(sPath);
            if (fidl != IntPtr.Zero)
            {
                string text = ShellUtils.GetDisplayName(ShellUtils.DesktopFolder, fidl);
                if (!string.IsNullOrEmpty(text))
                {
                    return new DirectoryComboBoxItem(text, fidl, 0);
                }
            }
            return null;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // Index -1, as after Items.Clear in ComboBox_PreDropDown, leaves m_currentItem
            // unchanged, so the edit portion still shows the last folder.
            if (SelectedIndex >= 0)
            {
                m_currentItem = SelectedItem as DirectoryComboBoxItem;
            }
            base.OnSelectedIndexChanged(e);
        }

        void ComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // An index outside Items means no list entry applies. The item area then paints
            // m_currentItem with no indent, or nothing when there is no current item.
            if (e.Index < 0 || e.Index >= Items.Count)
            {
                if (m_currentItem == null)
                    return;

                // Fill background
                e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);

				//Center icon in bounds rectangle
				int iVertIconOffsetCur = (e.Bounds.Height - m_currentItem.Icon.Height) / 2;
                Point ptIconCur = new Point(e.Bounds.Left + 2, e.Bounds.Top + iVertIconOffsetCur);

				//Compute padding for text
				Size szTextCur = TextRenderer.MeasureText(m_currentItem.Text, e.Font);
                int iVertStringOffsetCur = (e.Bounds.Height - szTextCur.Height) / 2;
                Point ptStringCur = new Point(e.Bounds.Left + m_currentItem.Icon.Width + 5, e.Bounds.Top + iVertStringOffsetCur);


                // Compute background rectangle for text
                szTextCur.Height += iVertStringOffsetCur;
                // The highlight covers only the text, extended down by the top offset. With bounds
                // 18 high and text 15 high the offset is (18 - 15) / 2 = 1 and the rectangle is 16
                // high.
                Rectangle rcTextCur = new Rectangle(ptStringCur, szTextCur);

				//Check for selected item & draw highlight color
                bool bSelectedCur = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
                if (bSelectedCur)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, rcTextCur);
                }

				//Check for focus
                if ((e.State & DrawItemState.Focus) == DrawItemState.Focus &&
                    (e.State & DrawItemState.NoFocusRect) != DrawItemState.NoFocusRect)
                {
                    ControlPaint.DrawFocusRectangle(e.Graphics, rcTextCur, e.ForeColor, e.BackColor);
                }

				//Draw icon
                System.Drawing.Icon iconCur = null;
                // Uses the selected icon when highlighted, falls back to whichever icon exists,
                // and draws no icon if both are null.
                iconCur = bSelectedCur ? m_currentItem.SelectedIcon : m_currentItem.Icon;
                if (iconCur == null)
                {
                    iconCur = (m_currentItem.Icon == null) ? m_currentItem.SelectedIcon : m_currentItem.Icon;
                }
                if (iconCur != null)
                {
                    e.Graphics.DrawIcon(iconCur, ptIconCur.X, ptIconCur.Y);
                }

				//Draw text
                TextRenderer.DrawText(e.Graphics, m_currentItem.Text, e.Font, ptStringCur, e.ForeColor);
                return;
            }

            // Must be a valid index
            DirectoryComboBoxItem item = Items[e.Index] as DirectoryComboBoxItem;

            // Fill background
            e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);

			//Add indent per selected item
            int iIndent = m_indentWidth * item.Indent;
            // The edit portion is drawn flush left, so the indent applies only inside the open
            // list. For example, Indent 2 gives 20 px in the list and 0 in the edit box.
            if ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit)
            {
                iIndent = 0;
            }

			//Center icon in bounds rectangle
            int iVertIconOffset = (e.Bounds.Height - item.Icon.Height) / 2;
            Point ptIcon = new Point(e.Bounds.Left + iIndent + 2, e.Bounds.Top + iVertIconOffset);

			//Compute padding for text
            Size szText = TextRenderer.MeasureText(item.Text, e.Font);
            int iVertStringOffset = (e.Bounds.Height - szText.Height) / 2;
            // Text starts 5 px after the icon and indent, so a 16 px icon at Indent 1 puts the
            // text at Left + 31.
            Point ptString = new Point(e.Bounds.Left + item.Icon.Width + iIndent + 5, e.Bounds.Top + iVertStringOffset);
            
            // Compute background rectangle for text
            szText.Height += iVertStringOffset;

			Rectangle rcText = new Rectangle(ptString, szText);

			//Check if item is selected & draw highlight color
            bool bSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;

            if (bSelected)
            {
                e.Graphics.FillRectangle(SystemBrushes.Highlight, rcText);
            }

			//Draw focus rect if needed
            if ((e.State & DrawItemState.Focus) == DrawItemState.Focus &&
                (e.State & DrawItemState.NoFocusRect) != DrawItemState.NoFocusRect)
            {
                ControlPaint.DrawFocusRectangle(e.Graphics, rcText, e.ForeColor, e.BackColor);
            }

			//Draw icon
            System.Drawing.Icon icon = bSelected ? item.SelectedIcon : item.Icon;
            if (icon == null)
            {
                icon = (item.Icon == null) ? item.SelectedIcon : item.Icon;
            }
            if (icon != null)
            {
                e.Graphics.DrawIcon(icon, ptIcon.X, ptIcon.Y);

            }

			//Draw text
            if (!string.IsNullOrEmpty(item.Text))
            {
                TextRenderer.DrawText(e.Graphics, item.Text, e.Font, ptString, e.ForeColor);
            }
        }

        /// <summary>
        /// Rebuilds the items before the base raises DropDown, so the list opens already filled and
        /// sized.
        /// </summary>
        protected override void OnDropDown(EventArgs e)
        {
            ComboBox_PreDropDown(this, e);
            base.OnDropDown(e);
        }

        void RecalcDropDownSize()
        {
            // The width should be at least the control width
            int width = 0;

            // Create a Graphics object to measure the text's width.
            System.Drawing.Graphics g = this.CreateGraphics();

            // Each candidate width is text width plus icon width plus indent, plus one scrollbar
            // width when there are more items than MaxDropDownItems. The widest candidate wins,
            // but DropDownWidth never falls below the control width.
            foreach (DirectoryComboBoxItem item in Items)
            {
                int itemWidth = g.MeasureString(item.Text,
                    this.Font).ToSize().Width + item.Icon.Width + m_indentWidth * (item.Indent) +
                   (Items.Count > MaxDropDownItems ? SystemInformation.VerticalScrollBarWidth : 0);
                if (itemWidth > width)
                {
                    width = itemWidth;
                }
            }

            DropDownWidth = width > this.Width ? width : this.Width;

            int height = Items.Count * ItemHeight + 2;
            // Adjust height to see the last item and lock scrollbar with item height
            Rectangle rcScreen = RectangleToScreen(this.ClientRectangle);
            // The height is clipped so the list stays above the bottom of the work area of the
            // screen holding the control.
            Rectangle rcWork = Screen.FromRectangle(rcScreen).WorkingArea;
            if (rcScreen.Bottom + height > rcWork.Bottom)
                height = Math.Max(ItemHeight + 2, rcWork.Bottom - rcScreen.Bottom);
            // Rounds down to whole rows plus the 2 px border. With 10 items at 18 px (182) and 100
            // px left below the control: (100 - 2) / 18 * 18 + 2 = 92, which is five rows.
            DropDownHeight = (height - 2) / ItemHeight * ItemHeight + 2;
        }        

        /// <summary>
        /// Callback handed to ShellUtils.EnumDesktop. It adds one item per reported entry with the
        /// given text and indent, except an entry whose parsing name equals NetworkPathGuidString
        /// under a case-sensitive comparison. It returns true in every case.
        /// </summary>
        bool ComboBox_EnumSystemItem(ShellUtils.EnumSystemItemSource source, string sText, IntPtr pidl, int iIndent)
        {
            // Exclude network
            string text = ShellUtils.GetDisplayName(ShellUtils.DesktopFolder, pidl, NativeMethods.SHGNO.SHGDN_FORPARSING);
            if (!string.IsNullOrEmpty(text))
            {
                if (string.Compare(text, ShellUtils.NetworkPathGuidString, false) == 0)
                {
                    return true;
                }
            }

            Items.Add(new DirectoryComboBoxItem(sText, pidl, iIndent));
            
            return true;
        }

        /// <summary>
        /// Called only from OnDropDown. The desktop is always item 0; enumeration entries follow in
        /// the order EnumDesktop reports them.
        /// </summary>
        void ComboBox_PreDropDown(object sender, EventArgs e)
        {
            if (Items.Count > 0)
            {
                Items.Clear();
            }
    
			//Add desktop item
            Items.Add(new DirectoryComboBoxItem(ShellUtils.GetDisplayName(ShellUtils.DesktopFolder, ShellUtils.DesktopPidl, NativeMethods.SHGNO.SHGDN_INFOLDER), 
                                                ShellUtils.DesktopPidl, 0));

			//Add other items
            ShellUtils.EnumDesktop(CurrentPIDL, new ShellUtils.EnumSystemItemDelegate(ComboBox_EnumSystemItem));

			//Select current item
            int iItem = 0;

            // Matching is by display text, not PIDL, so the first item with the same name is
            // selected. When none matches, SelectedIndex stays -1 and the edit portion keeps
            // drawing m_currentItem.
            if (m_currentItem != null)
            {
                foreach (DirectoryComboBoxItem item in Items)
                {
                    if (item.Text.Equals(m_currentItem.Text))
                    {
                        SelectedIndex = iItem;
                        break;
                      }
                    iItem++;
                  }
              }

			//Recompute drop down size
            RecalcDropDownSize();
        }

        /// <summary>
        /// For message 0x134, LParam is treated as a window handle, and that window is placed just
        /// below the control. It is shifted right if it starts left of the working area, or left so
        /// it ends at the right edge. Example: working area 0..1920, x 1800 and DropDownWidth 300
        /// give x = max(0, 1620) = 1620.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Fix drop dow position - snap to screen boundaries
            if (m.Msg == 0x134)
            {
                Rectangle rc = RectangleToScreen(this.ClientRectangle);

                int x = rc.Left;
                int y = rc.Bottom;

                Screen RawScreen = Screen.FromPoint(rc.Location);

                if (RawScreen != null)
                {
                    if (x < RawScreen.WorkingArea.Left)
                    {
                        x = RawScreen.WorkingArea.Left;
                    }
                }

                if (RawScreen != null)
                {
                    if (x + DropDownWidth > RawScreen.WorkingArea.Right)
                    {
                        x = Math.Max(RawScreen.WorkingArea.Left, RawScreen.WorkingArea.Right - DropDownWidth);
                    }
                }

                // SWP_NOSIZE keeps the window's size so only x and y are applied. The base handler
                // still runs afterwards for the same message.
                NativeMethods.User32.SetWindowPos(new HandleRef(null, m.LParam), NativeMethods.NullHandleRef, x, y, 0, 0,
                    NativeMethods.SWP_NOSIZE);
            }

            // Exceptions from default processing are reported through Util.PrintExceptionMessage
            // and are not rethrown.
            try
            {
                base.WndProc(ref m);
            }
            catch (Exception e)
            {
                Util.PrintExceptionMessage(e);
            }
        }
        
        /// <summary>
        /// Marking the wheel event handled stops the wheel from stepping through the folders while
        /// the box has focus.
        /// </summary>
        private void ComboBox_MouseWheel(object sender, MouseEventArgs e)
        {
            ((HandledMouseEventArgs)e).Handled = true;
        }       

        #endregion

        #region Public Properties

        [System.ComponentModel.Browsable(false)]
        public DirectoryComboBoxItem CurrentItem
        { 
            get
            {
                return m_currentItem;
            }
            set
            {
                m_currentItem = value;
                // Setting SelectedIndex raises OnSelectedIndexChanged, which reassigns
                // m_currentItem from the list item at that index. If the PIDL is not in Items, the
                // index becomes -1 and the assigned value is kept.
                SelectedIndex = m_currentItem == null ? -1 : ItemIndexFromPIDL(m_currentItem.PIDL);
            }
        }
        
        [System.ComponentModel.Browsable(false)]
        public IntPtr CurrentPIDL
        {
            get
            {
                // IntPtr.Zero when there is no current item. ComboBox_PreDropDown passes this
                // value to EnumDesktop.
                if(m_currentItem == null)
                {
                    return IntPtr.Zero;
                }
                return m_currentItem.PIDL;
            }
        }

        #endregion

        #region Methods required by Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only creates the container that Dispose later releases.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
 
        #endregion
    }

    #region DirectoryComboBoxItem

    /// <summary>
    /// Holds one entry's display text, PIDL, indent level and two small shell icons. The PIDL
    /// pointer is stored as given.
    /// </summary>
    public class DirectoryComboBoxItem
    {
        #region Constructor and Destructor

        public DirectoryComboBoxItem(string text, IntPtr pidl, int indent)
        {
            m_text = text;
            m_pidl = pidl;
            m_indent = indent;
            // Both icons are looked up once, here. The second lookup differs only in its first
            // flag and is the one drawn when the item is highlighted.
            m_icon = ShellImageList.GetIcon(ShellImageList.GetIconIndex(pidl, false, false), ShellImageListSize.Small);
            m_selectedIcon = ShellImageList.GetIcon(ShellImageList.GetIconIndex(pidl, true, false), ShellImageListSize.Small);
        }

        #endregion        

        /// <summary>
        /// The combo box uses this text wherever it shows an item as a string.
        /// </summary>
        public override string ToString()
        {
            return m_text;
        }

        public IntPtr PIDL { get { return m_pidl; } }
        /// <summary>
        /// Recomputed from the PIDL on every read, as the desktop folder's parsing name.
        /// </summary>
        public string AbsolutePath { get { return ShellUtils.GetDisplayName(ShellUtils.DesktopFolder, this.PIDL, NativeMethods.SHGNO.SHGDN_FORPARSING); } }
        public int Indent { get { return m_indent; } }
        public System.Drawing.Icon Icon { get { return m_icon; } }
        public System.Drawing.Icon SelectedIcon { get { return m_selectedIcon; } }
        public string Text { get { return m_text; } }

        string m_text;
        IntPtr m_pidl;
        int m_indent;
        System.Drawing.Icon m_icon;
        System.Drawing.Icon m_selectedIcon;
    }
    #endregion
}
