/*
 * Hosts expandable tab controls in a scrollable panel and stacks the visible ones top to bottom.
 * Each tab is stretched to the panel width minus the borders, and the tabs are separated by
 * TabGap. AddTab appends a tab to Controls. RecalcLayout then sets AutoScrollMinSize and places
 * every tab, and it reruns whenever the size or the border setting changes. A scroll helper is
 * attached to the panel in the constructor, so dragging the mouse over empty space scrolls it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace MIROZO.WinForms
{

  public class RMAUIExpandableTabCtrlPanel : Panel
  {
    protected int m_iTabGap = 4;
    protected Size m_Borders = new Size(4, 4);
    private RMAUIExpandableTabCtrlPanel_Scroll m_ScrollHook;
    protected bool m_bInRecalcLayout = false;

    public RMAUIExpandableTabCtrlPanel()
    {
      SetStyle(ControlStyles.ResizeRedraw, true);
      
      this.BackColor = SystemColors.Control;
      InitializeComponent();
      
      AutoScroll = true;

      VerticalScroll.SmallChange = 1;
      DoubleBuffered = true;
      // Hooks the mouse events of this panel so that dragging over empty space scrolls the
      // content.
      m_ScrollHook = new RMAUIExpandableTabCtrlPanel_Scroll(this);
      HelpRequested += new HelpEventHandler(RMAUI_Util.OnControlHelpRequested);
    }

    public int AddTab(string sText, RMAUIExpandableTabCtrlPanelTab tab, bool bExpanded)
    {
      if (String.IsNullOrEmpty(sText) || (tab == null))
      {
        // Empty text or a null tab adds nothing, and the caller receives -1.
        return -1;
      }

      tab.RMAUI_Text = sText;
      tab.RMAUI_Expanded = bExpanded;
      SuspendLayout();
      Controls.Add(tab);
      // Passing false defers the layout; the returned value is the index of the tab just appended.
      ResumeLayout(false);
      return Controls.Count - 1;
    }

    public void RecalcLayout()
    {
      if (Controls.Count > 0 && !(m_bInRecalcLayout))
      {
        // Setting sizes, locations and AutoScrollMinSize below can raise the size events, which
        // call back into this method, so this flag stops that re-entry.
        m_bInRecalcLayout = true;

        int iPanelWidth = ClientRectangle.Width;
        // Adding back the bar width gives the full width whatever the current scroll bar state.
        // For example, a client width of 200 with a 17 px bar gives 217, and 4 px borders then
        // leave a tab width of 209.
        if (VScroll) iPanelWidth += SystemInformation.VerticalScrollBarWidth;
        int iPanelHeight = ClientRectangle.Height;
        if (HScroll) iPanelHeight += SystemInformation.HorizontalScrollBarHeight;
        
        int iBorders = RMAUI_Borders.Width * 2;
        int iTabWidth = iPanelWidth - iBorders;
        
        
        int iMinWidth = 0;
        int iTabCount = 0;
        List<RMAUIExpandableTabCtrlPanelTab> aControls = new List<RMAUIExpandableTabCtrlPanelTab>(Controls.Count);
        Size sizeViewSize = new Size(iBorders, RMAUI_Borders.Height * 2);

        // Walks Controls from the highest index down, so the tab at the highest index is placed at
        // the top.
        for (int ctrlIndex = Controls.Count - 1; ctrlIndex >= 0; ctrlIndex--)
        {
          Control ctrl = Controls[ctrlIndex];
          if (ctrl != null)
          {
            RMAUIExpandableTabCtrlPanelTab tabCtrl = ctrl as RMAUIExpandableTabCtrlPanelTab;
            if (tabCtrl == null)
            {
              // Hide any controls addded that are not tabs.
              ctrl.Visible = false;
              continue;
            }

            // Anchoring would make WinForms move or resize tabs on its own, against the positions
            // set here.
            if (tabCtrl.Anchor != AnchorStyles.None)
            {
              tabCtrl.Anchor = AnchorStyles.None;
            }
  
            aControls.Add(tabCtrl);
            
            if (tabCtrl.Visible)
            {
              iTabCount++;
              iMinWidth = Math.Max(iMinWidth, tabCtrl.MinimumSize.Width);
              iTabWidth = Math.Max(iTabWidth, tabCtrl.MinimumSize.Width);
              // Two visible tabs of heights 100 and 50 with gap 4 give 8 + 104 + 54 - 4 = 162.
              sizeViewSize.Height += tabCtrl.Height + TabGap;
            } // if (tabCtrl.Visible)
          } // if (ctrl != null)
        } // for (int ctrlIndex = Controls.Count - 1; ctrlIndex >= 0; ctrlIndex--)
        if (iTabCount > 0)
        {
          // Last item should not have the gap after it.
          sizeViewSize.Height -= TabGap;
        }

        sizeViewSize.Width += iMinWidth;

        int iScrollBarHeight = ((iTabWidth + iBorders) > iPanelWidth) ? SystemInformation.HorizontalScrollBarHeight : 0;
        int iScrollBarWidth = (sizeViewSize.Height > (iPanelHeight - iScrollBarHeight)) ? SystemInformation.VerticalScrollBarWidth : 0;

        // If the tabs no longer fit beside a vertical bar, they shrink by the bar width but never
        // below the widest MinimumSize. In the example, 209 + 8 > 217 - 17, so the tab width
        // becomes 192.
        if (((iTabWidth + iBorders) > (iPanelWidth - iScrollBarWidth)))
        {
          iTabWidth = Math.Max(iMinWidth, iTabWidth - iScrollBarWidth);
        }
        
        AutoScrollMinSize = sizeViewSize;
        if (AutoScrollMinSize.Width <= (iPanelWidth - iScrollBarWidth))
        {
          HScroll = false;
        }

        int tabY = RMAUI_Borders.Height;
        // AutoScrollPosition is zero or negative when scrolled, so adding it converts content
        // coordinates into client coordinates.
        int tabX = RMAUI_Borders.Width + AutoScrollPosition.X;

        SuspendLayout();
        foreach(RMAUIExpandableTabCtrlPanelTab tabCtrl in aControls)
        {
          tabCtrl.Location = new Point(tabX, tabY + AutoScrollPosition.Y);
          tabCtrl.Width = iTabWidth;
          // Hidden tabs still receive a location and width but take up no vertical space.
          if (tabCtrl.Visible)
          {
            int iExpandedHeight = tabCtrl.CalculateExpandedHeight();
            // An expanded tab only grows to its expanded height here and is never shrunk.
            if (tabCtrl.RMAUI_Expanded && (iExpandedHeight > tabCtrl.Height))
            {
              tabCtrl.Height = iExpandedHeight;
            }

            tabY += tabCtrl.Height + TabGap;
          } // if (tabCtrl.Visible)
        } // foreach (RMAUIExpandableTabCtrlPanelTab tabCtrl in aControls)
        ResumeLayout();

        m_bInRecalcLayout = false;
      } // if (Controls.Count > 0 && !(m_bInRecalcLayout))
    }

    public int TabGap
    {
      get { return m_iTabGap; }
      set 
      { 
        // Negative gaps are ignored and keep the old value.
        if (value >= 0)
        {
          m_iTabGap = value;
        }
      }
    }

    public Size RMAUI_Borders
    {
      get { return m_Borders; }
      set 
      {
        Size sizeOld = m_Borders;
        // Negative sizes are clamped to 0, and the layout is redone only when the stored value
        // actually changes.
        m_Borders = new Size((value.Width < 0) ? 0 : value.Width, (value.Height < 0) ? 0 : value.Height);

        if (sizeOld != m_Borders)
        {
          RecalcLayout();
        }
      }
    }

    private void SetBorders(int iWidth, int iHeight)
    {
      RMAUI_Borders = new Size((iWidth < 0) ? 0 : iWidth, (iHeight < 0) ? 0 : iHeight);
    }

    private void RMAUIExpandableTabCtrlPanel_ClientSizeChanged(object sender, EventArgs e)
    {
      // Both handlers skip the work while a layout is running, because RecalcLayout itself resizes
      // children and changes scroll sizes.
      if (!(m_bInRecalcLayout))
      {
        RecalcLayout();
        Refresh();
      }
    }

    private void RMAUIExpandableTabCtrlPanel_SizeChanged(object sender, EventArgs e)
    {
      if (!(m_bInRecalcLayout))
      {
        RecalcLayout();
        Refresh();
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    private IContainer components = null;

    private void InitializeComponent()
    {
        this.SuspendLayout();
        // 
        // RMAUIExpandableTabCtrlPanel
        // 
        this.SizeChanged += new System.EventHandler(this.RMAUIExpandableTabCtrlPanel_SizeChanged);
        this.ClientSizeChanged += new System.EventHandler(this.RMAUIExpandableTabCtrlPanel_ClientSizeChanged);
        this.ResumeLayout(false);

    }
    #endregion
  }

 
}
