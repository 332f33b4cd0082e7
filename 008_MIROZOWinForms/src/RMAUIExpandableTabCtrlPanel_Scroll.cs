/*
 * Adds drag-to-scroll to one control. Pressing the button over an empty or container area, and
 * then moving the mouse, scrolls the nearest enclosing RMAUIExpandableTabCtrlPanel vertically. The
 * constructor subscribes to the control's mouse events. MouseDown decides through ShouldScorll
 * whether a drag starts and records the start point in screen coordinates. MouseMove then shifts
 * the panel's vertical scroll value by the distance moved, and MouseUp ends the drag. When no drag
 * is active, the cursor becomes a hand over draggable areas and returns to the saved cursor
 * elsewhere or when the mouse leaves.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace MIROZO.WinForms
{
  public class RMAUIExpandableTabCtrlPanel_Scroll
  {
    protected Control m_Control;
    protected bool m_bMouseScroll = false;
    protected Cursor m_DefaultCursor = Cursors.Default;
    protected Point m_ptMouseDown = new Point(0, 0);

    public RMAUIExpandableTabCtrlPanel_Scroll(Control c)
    {
      m_Control = c;
      if (c != null)
      {
        // Captures the control's cursor at construction so it can be restored after the hand
        // cursor is shown.
        m_DefaultCursor = m_Control.Cursor;
        c.MouseMove += new MouseEventHandler(RMAUIExpandableTabCtrlPanel_Scroll_MouseMove);
        c.MouseLeave += new EventHandler(RMAUIExpandableTabCtrlPanel_Scroll_MouseLeave);
        c.MouseDown += new MouseEventHandler(RMAUIExpandableTabCtrlPanel_Scroll_MouseDown);
        c.MouseUp += new MouseEventHandler(RMAUIExpandableTabCtrlPanel_Scroll_MouseUp);
      }

      if (null == m_DefaultCursor)
      {
        m_DefaultCursor = Cursors.Default;
      }
    }

    public Cursor DefaultCursor
    {
      get { return m_DefaultCursor; }
    }

    protected bool ShouldScrollTab(MouseEventArgs e, TabControl tc)
    {
      if (tc != null)
      {
        // The point passes through screen coordinates because e.Location is relative to m_Control,
        // while GetTabRect is relative to the tab control.
        Point ptTabPos = tc.PointToClient(m_Control.PointToScreen(e.Location));
        for (int tabIndex = 0; tabIndex < tc.TabPages.Count; tabIndex++)
        {
          if (tc.GetTabRect(tabIndex).Contains(ptTabPos))
          {
            // Dragging never starts on a tab header, so clicks there still select the page.
            return false;
          }
        } // for (int tabIndex = 0; tabIndex < tc.TabPages.Count; tabIndex++)
        return true;
      } // if (tc != null)
      return false;
    }

    public bool ShouldScorll(MouseEventArgs e)
    {
      // During a drag every move counts as scrolling, even over controls that would normally
      // refuse it.
      if (m_bMouseScroll)
      {
        return true;
      }
      if (m_Control != null)
      {
        RMAUIExpandableTabCtrlPanel tabPanel = TabCtrl;
        if (tabPanel != null && tabPanel.AutoScroll)
        {
          // Scrolling is offered only when the content is taller than the visible client area.
          if (tabPanel.DisplayRectangle.Height > tabPanel.ClientRectangle.Height)
          {
            RMAUIExpandableTabCtrlPanelTab tab = m_Control as RMAUIExpandableTabCtrlPanelTab;
            if (tab != null)
            {
              if (tab.TabCaptionRectangle.Contains(e.Location))
              {
                return false;
              }
            }

            Control c = m_Control.GetChildAtPoint(e.Location);
            if (c == null)
            {
              // The type checks use exact GetType equality, so subclasses of TabControl, TabPage
              // or Panel do not match. Any other child under the mouse, such as a button, returns
              // false below.
              if (typeof(TabControl) == m_Control.GetType())
              {
                return ShouldScrollTab(e, m_Control as TabControl);
              }
              return true;
            } // if (c == null)

            if (typeof(TabControl) == c.GetType())
            {
              return ShouldScrollTab(e, c as TabControl);
            }
            if (typeof(TabPage) == c.GetType() || typeof(Panel) == c.GetType())
            {
              return true;
            }
          } // if (tabPanel.DisplayRectangle.Height > tabPanel.ClientRectangle.Height)
        } // if (tabPanel != null && tabPanel.AutoScroll)
      }
      return false;
    }

    public RMAUIExpandableTabCtrlPanel TabCtrl
    {
      get
      {
        RMAUIExpandableTabCtrlPanel ret = null;
        // The search starts with the control itself, so a helper attached directly to the panel
        // finds that panel.
        for (Control parent = m_Control; (ret == null) && (parent != null); parent = parent.Parent)
        {
          ret = parent as RMAUIExpandableTabCtrlPanel;
        }
        return ret;
      }
    }

    private void RMAUIExpandableTabCtrlPanel_Scroll_MouseDown(object sender, MouseEventArgs e)
    {
      if (ShouldScorll(e))
      {
        m_bMouseScroll = true;
        // Screen coordinates are stored because scrolling moves child controls, which would shift
        // client-relative mouse positions.
        m_ptMouseDown = m_Control.PointToScreen(e.Location);
      }
    }

    private void RMAUIExpandableTabCtrlPanel_Scroll_MouseUp(object sender, MouseEventArgs e)
    {
      // Only the drag flag is cleared here; the next MouseMove restores the cursor.
      m_bMouseScroll = false;
    }

    private void RMAUIExpandableTabCtrlPanel_Scroll_MouseMove(object sender, MouseEventArgs e)
    {
      Cursor cScroll = Cursors.Hand;
      if (m_bMouseScroll)
      {
        if (m_Control.Cursor != cScroll)
        {
          m_Control.Cursor = cScroll;
        }

        RMAUIExpandableTabCtrlPanel tabPanel = TabCtrl;
        if (tabPanel != null)
        {
          Point ptMouseMove = m_Control.PointToScreen(e.Location);
          // The loop body runs once with scrollVertical 0, so only the vertical bar is moved.
          for (int scrollVertical = 0; scrollVertical < 1; scrollVertical++)
          {
            // Dragging upward gives a positive delta and raises the scroll value. For example, a
            // press at Y 300 and a move to 280 give a delta of 20, so a value of 50 becomes 70,
            // clamped to the Minimum to Maximum range.
            int iDelta = m_ptMouseDown.Y - ptMouseMove.Y;
            if (scrollVertical > 0)
            {
              iDelta = m_ptMouseDown.X - ptMouseMove.X;
            }
            if (iDelta != 0)
            {
              ScrollProperties scrollBar = tabPanel.VerticalScroll;
              if (scrollVertical > 0)
              {
                scrollBar = tabPanel.HorizontalScroll;
              }
              int iScrollPos = Math.Max(scrollBar.Minimum, Math.Min(scrollBar.Maximum, scrollBar.Value + iDelta));
              if (scrollBar.Value != iScrollPos)
              {
                scrollBar.SmallChange = 1;
                int iScrollValOld = scrollBar.Value;
                scrollBar.Value = iScrollPos;
                if (scrollBar.Value != iScrollValOld)
                {
                  if (scrollVertical < 1)
                  {
                    // The anchor moves by the amount actually scrolled: 50 - 70 = -20 moves it
                    // from 300 to 280. The next move is then measured from the current point, and
                    // any clamping by the scroll bar leaves the remainder for later moves.
                    m_ptMouseDown.Y += (iScrollValOld - scrollBar.Value);
                  }
                  else
                  {
                    m_ptMouseDown.X += (iScrollValOld - scrollBar.Value);
                  }
                } // if (scrollBar.Value != iScrollValOld)
              } // if (scrollBar.Value != iScrollPos)
            } // if (iDelta != 0)
          } // for (int scrollVertical = 0; scrollVertical < 1; scrollVertical++)
        } // if (tabPanel != null)
      } // if (m_bMouseScroll)
      else if (m_Control != null)
      {
        Cursor cNew;
        // Outside a drag, the hand cursor only shows where a press would start scrolling.
        if (!ShouldScorll(e))
        {
          cNew = DefaultCursor;
        }
        else
        {
          cNew = cScroll;
        }

        if (cNew != m_Control.Cursor && (null != cNew))
        {
          m_Control.Cursor = cNew;
        }
      }
    }

    private void RMAUIExpandableTabCtrlPanel_Scroll_MouseLeave(object sender, EventArgs e)
    {
      if (m_Control != null && (null != DefaultCursor) && (m_Control.Cursor != DefaultCursor))
      {
        m_Control.Cursor = DefaultCursor;
      }
    }
  }
}
