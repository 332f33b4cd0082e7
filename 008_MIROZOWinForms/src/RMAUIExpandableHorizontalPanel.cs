/*
 * A panel that collapses to a bar as wide as the font height and expands back to its saved width,
 * toggled by a left click that starts and ends on the caption bar. Collapsing hides each visible
 * child and remembers it, and expanding shows those same children again. With RMAUI_LeftJustified
 * false, the panel moves as it resizes so its right edge stays put. The Paint handler draws the
 * caption bar as a gradient that switches to the hot-track color under the pointer, and the mouse
 * handlers keep the hot and pressed state that drives this.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace MIROZO.WinForms
{
  public class RMAUIExpandableHorizontalPanel : Panel
  {
    /// <summary>
    /// Raised at the end of RMAUI_Expanded's setter, after resizing and repainting.
    /// </summary>
    public event EventHandler PanelExpanded;
    public event EventHandler PanelCollapsed;

    public bool RMAUI_Expanded
    {
      get { return m_bExpanded; }
      set
      {
        if (m_bExpanded != value)
        {
          // The width is saved only when leaving the expanded state, so m_ExpandedWidth stays 0
          // until the first collapse.
          if (m_bExpanded)
            m_ExpandedWidth = Width;
          m_bExpanded = value;
          if (m_bExpanded && m_ShowControls != null)
          {
            SuspendLayout();
            // Only children hidden by the last collapse come back.
            foreach (Control c in m_ShowControls)
              c.Visible = true;
            ResumeLayout(true);
            m_ShowControls.Clear();
          }
          else if (m_bExpanded == false)
          {
            if (m_ShowControls == null)
              m_ShowControls = new List<Control>(Controls.Count);

            if (m_ShowControls != null)
            {
              m_ShowControls.Clear();
              SuspendLayout();
              foreach (Control c in Controls)
              {
                // Children already hidden are not recorded, so the next expand leaves them hidden.
                if (c != null && c.Visible == true)
                {
                  c.Visible = false;
                  m_ShowControls.Add(c);
                }
              }
              ResumeLayout(false);
            }
          }
          int w = m_bExpanded ? m_ExpandedWidth : TabCaptionRectangle.Width;
          // A right-justified expand moves left by the width gained, before widening. Example:
          // collapsed at X 200 with width 16 and a saved width of 150 moves to X 66, so the right
          // edge stays at 216.
          if (value == true && !RMAUI_LeftJustified)
            Location = new Point(Location.X - (m_ExpandedWidth - Width), Location.Y);
          if (w != Width)
          {
            Width = w;
            this.Refresh();
          }
          // A right-justified collapse moves right by the width lost, after narrowing: X 66 at
          // width 150 becomes X 200 at width 16.
          if (RMAUI_Expanded == false && RMAUI_LeftJustified == false)
            Location = new Point(Location.X + (m_ExpandedWidth - Width), Location.Y);
          Refresh();
          EventArgs e = new EventArgs();
          if (m_bExpanded && PanelExpanded != null)
            PanelExpanded(this, e);
          else if (!m_bExpanded && PanelCollapsed != null)
            PanelCollapsed(this, e);
        }
      }
    }

    // The bar width follows the font height and cannot be set.
    public int RMAUI_BarWidth
    {
      get { return Font.Height; }
    }

    public bool RMAUI_UseSpecialColors
    {
      get { return m_bUseSpecialColors; }
      set
      {
        if (value != m_bUseSpecialColors)
        {
          m_bUseSpecialColors = value;
          Refresh();
        }
      }
    }

    bool m_bLeftJustifyed = true;
    public bool RMAUI_LeftJustified
    {
      get { return m_bLeftJustifyed; }
      set
      {
        if (value != m_bLeftJustifyed)
        {
          m_bLeftJustifyed = value;

          // Move ourselves to a proper location.
          if (!RMAUI_Expanded)
          {
            if (m_bLeftJustifyed)
              Location = new Point(Location.X - (m_ExpandedWidth - Width), Location.Y);
            else
              Location = new Point(Location.X + (m_ExpandedWidth - Width), Location.Y);
            Refresh();
          }
        }
      }
    }

    Color m_ColorStartBackgrnd = Color.Empty;
    Color m_ColorEndBackgrnd = Color.Empty;
    Color m_ColorStartForegrnd = Color.Empty;
    Color m_ColorEndForegrnd = Color.Empty;
    public Color RMAUI_ColorStartBackground
    {
      // An unset background color falls back to a system color; the foreground getters have no
      // fallback and return Color.Empty when unset.
      get { return (Color.Empty == m_ColorStartBackgrnd)
          ? SystemColors.ControlDark
          : m_ColorStartBackgrnd; }
      set { if (m_ColorStartBackgrnd != value)
        {
          m_ColorStartBackgrnd = value;
          this.Refresh();
        }
      }
    }
    public Color RMAUI_ColorEndBackground
    {
      get { return (Color.Empty == m_ColorEndBackgrnd)
          ? SystemColors.ControlDarkDark
          : m_ColorEndBackgrnd; }
      set { if (m_ColorEndBackgrnd != value)
        {
          m_ColorEndBackgrnd = value;
          this.Refresh();
        } }
    }
    public Color RMAUI_ColorStartForeground
    {
      get { return m_ColorStartForegrnd; }
      set { if (m_ColorStartForegrnd != value)
        {
          m_ColorStartForegrnd = value;
          this.Refresh();
        } }
    }
    public Color RMAUI_ColorEndForeground
    {
      get { return m_ColorEndForegrnd; }
      set { if (m_ColorEndForegrnd != value)
        {
          m_ColorEndForegrnd = value;
          this.Refresh();
        } }
    }
    #region Protected stuff

    protected bool m_bUseSpecialColors = false;
    /// <summary>
    /// Width to restore on expand, taken from Width each time the panel collapses.
    /// </summary>
    private int m_ExpandedWidth;
    bool m_bExpanded = true;
    /// <summary>
    /// Children hidden by the last collapse; created on the first collapse and emptied on expand.
    /// </summary>
    List<Control> m_ShowControls = null;
    #endregion

    #region UI codes based on Win32 TabPane, 
    // - makes it look standard "stock" Win32 UI

    #region UI class support functions: The object is 100% self-paint

    private void RMAUIExpandableHorizontalPanel_Paint(object sender, PaintEventArgs e)
    {
      Graphics g = e.Graphics;

      Rectangle bar = TabCaptionRectangle;
      // Set the entire background to the parent controls background color
      // to make the UI look as if this panel is transparent.
      if (Parent != null)
        g.Clear(Parent.BackColor);
      else
        g.FillRectangle(SystemBrushes.Control, bar);
      SmoothingMode sm = g.SmoothingMode;
      CompositingQuality cq = g.CompositingQuality;
      InterpolationMode im = g.InterpolationMode;
      g.SmoothingMode = SmoothingMode.AntiAlias;
      g.CompositingQuality = CompositingQuality.HighQuality;
      g.InterpolationMode = InterpolationMode.HighQualityBicubic;

      // Paint the caption bar.
      Brush br = GetBackgroundBrush(RMAUI_UseSpecialColors, bar);
      // A new brush is made on each paint and disposed right after use.
      g.FillRectangle(br, bar);
      br.Dispose(); br = null;

      // Fill the background of the rest of the panel when expanded.
      if (m_bExpanded)
      {
        bar.Offset(bar.Width, 0);
        bar.Width = ClientRectangle.Width - bar.Width;
        br = new SolidBrush(BackColor);
        g.FillRectangle(br, bar);
        br.Dispose(); br = null;
      }
    }

    /// <summary>
    /// Returns a new brush the caller must dispose. Hot tracking wins over the gradient; otherwise
    /// the gradient runs top to bottom while expanded and left to right while collapsed.
    /// </summary>
    private Brush GetBackgroundBrush(bool bSpecial, Rectangle r)
    {
      if (m_bHot)
        return new SolidBrush(SystemColors.HotTrack);
      return new LinearGradientBrush(r, RMAUI_ColorStartBackground, RMAUI_ColorEndBackground, RMAUI_Expanded ? LinearGradientMode.Vertical : LinearGradientMode.Horizontal);
    }
    #endregion

    /// <summary>
    /// A strip RMAUI_BarWidth high across the top while expanded, or RMAUI_BarWidth wide down the
    /// left while collapsed; it is both the painted bar and the click and hover area.
    /// </summary>
    public Rectangle TabCaptionRectangle
    {
      get
      {
        Rectangle rec = ClientRectangle;
        if (RMAUI_Expanded)
          rec.Height = RMAUI_BarWidth;
        else
          rec.Width = RMAUI_BarWidth;
        return rec;
      }
    }
    #endregion

    #region CodeDom serialize methods

    /// <summary>
    /// Designer serialization writes only colors set explicitly, so unset ones keep following the
    /// system fallback.
    /// </summary>
    private bool ShouldSerializeRMAUI_ColorStartBackground()
    {
      return (Color.Empty != m_ColorStartBackgrnd);
    }
    private bool ShouldSerializeRMAUI_ColorEndBackground()
    {
      return (Color.Empty != m_ColorEndBackgrnd);
    }
    private bool ShouldSerializeRMAUI_ColorStartForeground()
    {
      return (Color.Empty != m_ColorStartForegrnd);
    }
    private bool ShouldSerializeRMAUI_ColorEndForeground()
    {
      return (Color.Empty != m_ColorEndForegrnd);
    }
    #endregion

    #region Code that detects mouse interaction

    bool m_bHot = false;
    bool m_bLeftMouseDown = false;
    /// <summary>
    /// A press counts only if it is a left press inside the caption bar.
    /// </summary>
    private void RMAUIExpandableHorizontalPanel_MouseDown(object sender, MouseEventArgs e)
    {
      m_bLeftMouseDown = (e.Button == MouseButtons.Left
          && TabCaptionRectangle.Contains(e.Location));
    }

    private void RMAUIExpandableHorizontalPanel_MouseMove(object sender, MouseEventArgs e)
    {
      bool oldHot = m_bHot;
      m_bHot = TabCaptionRectangle.Contains(e.Location);
      // Moving off the caption cancels the press, so coming back and releasing on it does not
      // toggle.
      if (m_bLeftMouseDown && m_bHot == false)
        m_bLeftMouseDown = false;
      // Repaints only when the hot state changes, not on every move.
      if (oldHot != m_bHot)
        Refresh();
    }

    private void RMAUIExpandableHorizontalPanel_MouseUp(object sender, MouseEventArgs e)
    {
      bool bOrgMouseDown = m_bLeftMouseDown;
      m_bLeftMouseDown = false;
      if (bOrgMouseDown && e.Button == MouseButtons.Left)
      {
        // Expands when narrower than the saved width, otherwise collapses; before any collapse the
        // saved width is 0, so the first click collapses.
        if (TabCaptionRectangle.Contains(e.Location))
          RMAUI_Expanded = Width < m_ExpandedWidth;
      }
    }

    private void RMAUIExpandableHorizontalPanel_MouseLeave(object sender, EventArgs e)
    {
      // Clears pressed and hot state so the bar is not left highlighted.
      m_bLeftMouseDown = false;
      if (m_bHot)
      {
        m_bHot = false;
        Refresh();
      }
    }
    #endregion

    #region UserControl stuff

    public RMAUIExpandableHorizontalPanel()
    {
      // InitializeComponent wires the Paint and mouse handlers that the panel's drawing and
      // toggling depend on.
      InitializeComponent();

      // Provide a help hook for context sensitive help
      HelpRequested += new HelpEventHandler(RMAUI_Util.OnControlHelpRequested);
    }

    protected override void Dispose(bool disposing)
    {
      // Clean up any resources being used.

      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    //Required by the Windows Form Designer

    private System.ComponentModel.IContainer components;

    //NOTE: The following procedure is required by the Windows Form Designer 
    //It can be modified using the Windows Form Designer.  
    // Do not modify it using the code editor.
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // RMAUIExpandableHorizontalPanel
      // 
      this.MouseLeave += new System.EventHandler(this.RMAUIExpandableHorizontalPanel_MouseLeave);
      this.Paint += new System.Windows.Forms.PaintEventHandler(this.RMAUIExpandableHorizontalPanel_Paint);
      this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RMAUIExpandableHorizontalPanel_MouseMove);
      this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RMAUIExpandableHorizontalPanel_MouseDown);
      this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.RMAUIExpandableHorizontalPanel_MouseUp);
      this.ResumeLayout(false);
    }
    #endregion
    #endregion
  }

}
