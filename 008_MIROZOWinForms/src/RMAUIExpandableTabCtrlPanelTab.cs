/*
 * Implements a collapsible panel whose top strip, twice the font height, is painted as a rounded
 * gradient caption with the text and an up or down chevron, while one hosted control sits below
 * it. A left-button press and release both inside the caption flips RMAUI_Expanded. Collapsing
 * hides the visible children and shrinks the panel to the caption; expanding restores the recorded
 * height and those children. Mouse handlers maintain the hot and pressed flags that the color
 * resolvers and painting read. After a height change an RMAUIExpandableTabCtrlPanel parent is told
 * to relayout, and then TabExpanded or TabCollapsed is raised.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace MIROZO.WinForms
{
  public class RMAUIExpandableTabCtrlPanelTab : Panel
  {
    public event EventHandler TabExpanded;
    public event EventHandler TabCollapsed;

    /// <summary>
    /// Backing fields for the four public color properties; Color.Empty makes the protected
    /// resolvers fall back to system colors.
    /// </summary>
    private Color m_ColorStartBackgrnd = Color.Empty;
    private Color m_ColorEndBackgrnd = Color.Empty;
    private Color m_ColorStartForegrnd = Color.Empty;
    private Color m_ColorEndForegrnd = Color.Empty;
    /// <summary>
    /// Height to restore on expand; 0 until first recorded, either by the first collapse or by
    /// MoveClientAreaControlBelowCaption while collapsed.
    /// </summary>
    private int m_ExpandedHeight = 0;
    /// <summary>
    /// Minimum height captured once by the Layout handler before it clears the height part of
    /// MinimumSize.
    /// </summary>
    private int m_MinHeight = 0;
    private bool m_bExpanded = true;
    protected bool m_bUseSpecialColors = false;
    /// <summary>
    /// True while the mouse is over the caption strip; selects hot colors and the ringed arrow.
    /// </summary>
    private bool m_bHot = false;
    /// <summary>
    /// Set only when the left button goes down inside the caption; a release counts as a click only
    /// while this is still set.
    /// </summary>
    private bool m_bLeftMouseDown = false;
    /// <summary>
    /// Children that were visible at the moment of collapse, so expanding shows exactly those and
    /// leaves deliberately hidden ones hidden.
    /// </summary>
    private List<Control> m_ShowControls = null;
    private RMAUIExpandableTabCtrlPanel_Scroll m_ScrollHook = null;
    private System.ComponentModel.IContainer components = null;

    public RMAUIExpandableTabCtrlPanelTab()
    {
      this.BackColor = SystemColors.Control;
      this.Anchor = AnchorStyles.None;
      this.AutoScroll = false;
      this.VerticalScroll.SmallChange = 1;
      // Wires the paint, mouse, layout, size and control-added handlers; from here on the
      // ControlAdded handler sees every control added.
      InitializeComponent();
      this.DoubleBuffered = true;
      m_ScrollHook = new RMAUIExpandableTabCtrlPanel_Scroll(this);
      this.Anchor = AnchorStyles.None;
      this.HelpRequested += new HelpEventHandler(RMAUI_Util.OnControlHelpRequested);
    }
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
    }
    /// <summary>
    /// Places the control at the left just under the caption, adds it, then lets
    /// MoveClientAreaControlBelowCaption apply the Edge margin and sizing. A null control is
    /// ignored; a null or empty name becomes an empty string.
    /// </summary>
    public void AddClientAreaUserControl(Control c, string sControlName, bool bResizeTab, bool bAnchorAll)
    {
      if (null != c)
      {
        this.SuspendLayout();
        Rectangle r = this.TabCaptionRectangle;
        r.Offset(0, r.Height);
        c.Location = r.Location;
        c.Name = string.IsNullOrEmpty(sControlName) ? "" : sControlName;
        c.TabIndex = 0;
        this.Controls.Add(c);
        // ResumeLayout(false) skips an immediate layout pass, since the following call moves and
        // sizes the control again.
        this.ResumeLayout(false);
        MoveClientAreaControlBelowCaption(c, bResizeTab, bAnchorAll);
      }
    }
    /// <summary>
    /// Caption height plus a top and bottom Edge plus the height of the first child: with a
    /// 13-pixel font and a 100-pixel child that is 26 + 6 + 100 = 132. With no children 32 is
    /// returned.
    /// </summary>
    public int CalculateExpandedHeight()
    {
      Rectangle r = this.TabCaptionRectangle;
      int iH = r.Height + Edge * 2;
      Control c = null;
      // The increment step assigns Controls[i] before i advances, so the loop stops after one step
      // holding the first child, or leaves c null when there are none.
      for (int i = 0; null == c && i < this.Controls.Count; c = this.Controls[i], i++) ;
      if (null != c)
        iH += c.Height;
      return iH;
    }
    /// <summary>
    /// Margin in pixels between the tab border and the hosted control.
    /// </summary>
    private int Edge
    {
      get
      {
        return 3;
      }
    }
    /// <summary>
    /// Positions the control Edge pixels in from the left and Edge pixels below the caption. With
    /// bResizeTab the tab is fitted around the control; otherwise the control is stretched to fill
    /// the area below the caption.
    /// </summary>
    public void MoveClientAreaControlBelowCaption(Control c, bool bResizeTab, bool bAnchorAll)
    {
      if (null != c)
      {
        this.SuspendLayout();
        Rectangle r = this.TabCaptionRectangle;
        // Offset moves r but keeps its size, so r.Height still equals the caption height in the
        // formulas below.
        r.Offset(Edge, r.Height + Edge);
        c.Location = r.Location;

        if (bResizeTab)
        {
          // When expanded the height changes at once and a stored expanded height is updated only
          // if one already exists; when collapsed only the stored height changes, e.g. caption 26
          // + child 100 + 6 = 132, applied on the next expand.
          if (RMAUI_Expanded)
          {
            this.Height = r.Height + c.Height + Edge * 2;
            if (m_ExpandedHeight > 0)
            {
              m_ExpandedHeight = this.Height;
            }
          }
          else
            m_ExpandedHeight = r.Height + c.Height + Edge * 2;
          // The child's width is saved and restored because widening the tab can resize it through
          // anchoring or the SizeChanged handler.
          int iW = c.Width;
          this.Width = c.Width + Edge * 2;
          c.Width = iW;
        }
        else
        {
          // Height below the caption less one pixel and both margins: a 200-pixel tab with a
          // 26-pixel caption gives 200 - 26 - 1 - 6 = 167. While collapsed the client is only the
          // caption, so the recorded expanded height is used instead. The width stays the client
          // width held in r.
          if (RMAUI_Expanded)
          {
            r.Height = this.ClientRectangle.Height - r.Height - 1 - Edge * 2;
          }
          else
            r.Height = m_ExpandedHeight - r.Height - 1 - Edge * 2;
          c.Size = r.Size;
        }

        if (bAnchorAll)
        {
          c.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        }
        // The tab's minimum width is raised to the control's minimum width plus both margins; the
        // minimum height also grows by two margins each time this runs.
        if (c.MinimumSize.Width > this.MinimumSize.Width)
        {
          this.MinimumSize = new Size(c.MinimumSize.Width + Edge * 2, this.MinimumSize.Height + Edge * 2);
        }
        this.ResumeLayout(false);
      }
    }
    /// <summary>
    /// Subscribes this same handler to the ControlAdded event of any added Panel, TabControl,
    /// TabPage or UserControl, so controls nested at any depth are reached later too. A scroll hook
    /// object is built for those and for Labels.
    /// </summary>
    private void RMAUIExpandableTabCtrlPanelTab_ControlAdded(object sender, ControlEventArgs e)
    {
      Panel pnl = e.Control as Panel;
      TabControl tc = e.Control as TabControl;
      TabPage tp = e.Control as TabPage;
      Label l = e.Control as Label;
      UserControl ctrl = e.Control as UserControl;

      if (null != pnl || null != tc || null != l || null != tp || null != ctrl)
      {
        if (null != pnl || null != tc || null != tp || null != ctrl)
        {
          e.Control.ControlAdded += RMAUIExpandableTabCtrlPanelTab_ControlAdded;
        }
        RMAUIExpandableTabCtrlPanel_Scroll pScrollHook = new RMAUIExpandableTabCtrlPanel_Scroll(e.Control);
      }

      // Children already inside the added control are passed through the handler recursively,
      // since they were added before any subscription on their parent existed.
      foreach (Control c in e.Control.Controls)
      {
        RMAUIExpandableTabCtrlPanelTab_ControlAdded(e.Control, new ControlEventArgs(c));
      }
    }
    private void RMAUIExpandableTabCtrlPanelTab_Paint(object sender, PaintEventArgs e)
    {
      DrawTabLabel(e.Graphics, true);
    }
    /// <summary>
    /// Top strip of the client area, full width and twice the font height; with a 13-pixel font it
    /// is 26 pixels tall.
    /// </summary>
    public Rectangle TabCaptionRectangle
    {
      get
      {
        Rectangle r = this.ClientRectangle;
        r.Height = this.Font.Height * 2;
        return r;
      }
    }
    /// <summary>
    /// Draws the caption and, when requested and expanded, the client background, then the frame
    /// lines. A null Graphics makes it create one from the control and dispose it at the end.
    /// Rendering settings are saved first and restored afterwards, so the caller's Graphics is left
    /// as it was.
    /// </summary>
    public void DrawTabLabel(Graphics g, bool bPaintClientArea)
    {
      bool b = false;
      if (null == g)
      {
        b = true;
        g = this.CreateGraphics();
      }
      if (null != g)
      {
        Rectangle tabCaption = TabCaptionRectangle;

        if (null != this.Parent)
        {
          // The whole surface is first cleared to the parent's background so the rounded corners
          // show that color; with no parent only the caption is filled.
          g.Clear(this.Parent.BackColor);
        }
        else
        {
          g.FillRectangle(SystemBrushes.Control, tabCaption);
        }
        SmoothingMode originalSmoothingMode = g.SmoothingMode;
        CompositingQuality originalCompositingQuality = g.CompositingQuality;
        InterpolationMode originalInterpolationMode = g.InterpolationMode;
        TextRenderingHint originalTextRenderingHint = g.TextRenderingHint;

        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.CompositingQuality = CompositingQuality.HighQuality;
        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
        g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

        GraphicsPath path = new GraphicsPath();
        // Arc diameter 14 gives a 7-pixel corner radius; only the two top corners are rounded, the
        // bottom edge is square.
        int iTabRoundSize = 14;
        int iTabRounding = iTabRoundSize / 2;
        path.AddArc(tabCaption.Left, tabCaption.Top, iTabRoundSize, iTabRoundSize, 180, 90);// upper left arc
        path.AddLine(tabCaption.Left + iTabRounding, tabCaption.Top, tabCaption.Right - iTabRounding, tabCaption.Top);
        path.AddArc(tabCaption.Right - iTabRoundSize - 1, tabCaption.Top, iTabRoundSize, iTabRoundSize, 270, 90);// upper right arc
        path.AddLine(tabCaption.Right, tabCaption.Top + iTabRounding, tabCaption.Right, tabCaption.Bottom);// right edge
        path.AddLine(tabCaption.Right, tabCaption.Bottom, tabCaption.Left, tabCaption.Bottom);// bottom edge
        path.AddLine(tabCaption.Left, tabCaption.Bottom, tabCaption.Left, tabCaption.Top + iTabRounding);// left edge

        Brush b2 = GetBackgroundBrush(tabCaption);

        //draw the background
        g.FillPath(b2, path);
        b2.Dispose();

        Rectangle rText = Rectangle.Empty;
        //draw the label
        if (!string.IsNullOrEmpty(RMAUI_Text))
        {
          StringFormat f = new StringFormat();
          f.Alignment = StringAlignment.Near;
          f.LineAlignment = StringAlignment.Center;
          f.Trimming = StringTrimming.EllipsisWord;

          Brush b3 = GetTextBrush(RMAUI_UseSpecialColors, tabCaption);

          // Text starts half a font height in from the left and its drawn width is the caption
          // width minus one font height; the measured size serves only to test whether the arrow
          // fits.
          rText.X = tabCaption.Left + this.Font.Height / 2;
          rText.Y = tabCaption.Top;
          rText.Size = TextRenderer.MeasureText(RMAUI_Text, Font);
          g.DrawString(RMAUI_Text, Font, b3, new Rectangle(rText.Left, rText.Top, tabCaption.Width - this.Font.Height, tabCaption.Height), f);
          b3.Dispose();
          b3 = null;
        }

        //draw the corner knob (up/down arrow depending on expanded)
        Size s = new Size(16, 16);
        // The arrow is a 16-pixel square centred vertically at the right; for a 200-pixel caption
        // iX = 200 - 16 - 2 - 3 = 179. It is drawn only if no text was drawn or iX lies more than
        // one pixel past the measured text's right edge.
        int iX = tabCaption.Right - s.Width - 2 - iTabRounding / 2;
        if (rText.IsEmpty || iX > rText.Left + rText.Width + 1)//only draw the arrow if there is room to draw NOT on top of the label
        {
          DrawArrow(g,
            new Rectangle(iX,
            tabCaption.Top + (tabCaption.Height - s.Height) / 2, s.Width, s.Height),
            IsHotTab, RMAUI_Expanded);
        }

        // The rectangle is reused for the client area: it starts one pixel above the caption
        // bottom and reaches the bottom of the control.
        tabCaption.Offset(0, tabCaption.Height - 1);
        tabCaption.Height = this.ClientRectangle.Height - tabCaption.Height;

        //draw the client area
        if (bPaintClientArea && RMAUI_Expanded)
        {
          Brush bClientBackground = new SolidBrush(this.BackColor);
          g.FillRectangle(bClientBackground, tabCaption);
          bClientBackground.Dispose();
          bClientBackground = null;
        }
        //draw the client area lines
        Pen p2 = new Pen(ColorEndBackground, 2);
        g.DrawLine(p2, tabCaption.Left + 1, tabCaption.Top, tabCaption.Left + 1, tabCaption.Bottom);
        g.DrawLine(p2, tabCaption.Right - 2, tabCaption.Top, tabCaption.Right - 2, tabCaption.Bottom);
        g.DrawLine(p2, tabCaption.Left, tabCaption.Bottom - 1, tabCaption.Right, tabCaption.Bottom - 1);
        p2.Dispose();
        p2 = null;

        g.SmoothingMode = originalSmoothingMode;
        g.CompositingQuality = originalCompositingQuality;
        g.InterpolationMode = originalInterpolationMode;
        g.TextRenderingHint = originalTextRenderingHint;

        if (b)
        {
          g.Dispose();
        }
      }
    }
    /// <summary>
    /// Vertical gradient over the caption between the resolved start and end background colors; the
    /// caller disposes it.
    /// </summary>
    private Brush GetBackgroundBrush(Rectangle r)
    {
      return new LinearGradientBrush(r, ColorStartBackground, ColorEndBackground, LinearGradientMode.Vertical);
    }
    /// <summary>
    /// Returns a new brush the caller must dispose; a disabled tab gets solid GrayText regardless
    /// of the color settings.
    /// </summary>
    private Brush GetTextBrush(bool bSpecial, Rectangle r)
    {
      Brush b = null;

      if (this.Enabled)
      {
        b = new LinearGradientBrush(r, ColorStartForeground, ColorEndForeground, LinearGradientMode.Vertical);
      }
      else
        b = new SolidBrush(SystemColors.GrayText);

      return b;
    }
    /// <summary>
    /// Narrows children so their right edge stays two pixels inside the client width; it only
    /// shrinks, never widens. A child at X 3 with width 250 in a 200-pixel client gets min(250, 200
    /// - 2 - 3) = 195.
    /// </summary>
    private void RMAUIExpandableTabCtrlPanelTab_SizeChanged(object sender, EventArgs e)
    {
      int iW = this.ClientRectangle.Width - 2;
      foreach (Control c in this.Controls)
      {
        c.Width = Math.Min(c.Width, iW - c.Location.X);
      }
    }
    /// <summary>
    /// Draws two stacked chevrons of 2x2 squares inside r, pointing up when bUp is true; a hot
    /// arrow sits on a Window-colored circle with a WindowText outline. The smoothing mode is
    /// restored afterwards.
    /// </summary>
    protected void DrawArrow(Graphics g, Rectangle r, bool bHot, bool bUp)
    {
      SmoothingMode originalSmoothingMode = g.SmoothingMode;
      g.SmoothingMode = SmoothingMode.HighQuality;

      if (bHot)
      {
        g.FillEllipse(SystemBrushes.Window, r.Left, r.Top, r.Width - 1, r.Height - 1);
        g.DrawEllipse(SystemPens.WindowText, r.Left, r.Top, r.Width - 1, r.Height - 1);
      }

      // Hot arrows use WindowText; otherwise the resolved end foreground color, or ControlText if
      // that is empty.
      Color c = ColorEndForeground;
      if (bHot)
        c = SystemColors.WindowText;
      else if (c == Color.Empty)
        c = SystemColors.ControlText;
      
      // For an up arrow the first row is 11 pixels down and rows climb; for a down arrow it is 4
      // down and rows descend. The second chevron lies 5 rows further in the same direction.
      int iX = r.Left + 4;
      int iY = r.Top + (bUp ? 11 : 4);
      int i = 0;
      int iDir = bUp ? -1 : 1;
      Brush b = new SolidBrush(c);
      if (null != b)
      {
        // Each step moves both sides one pixel toward the centre and one row along the direction,
        // e.g. with iX 183 the pairs sit at 183/188, 184/187 and 185/186.
        for (i = 0; i < 3; i++)
        {
          g.FillRectangle(b, iX + i, iY + iDir * i, 2, 2);
          g.FillRectangle(b, iX + 5 - i, iY + iDir * i, 2, 2);
          g.FillRectangle(b, iX + i, iY + iDir * (i + 5), 2, 2);
          g.FillRectangle(b, iX + 5 - i, iY + iDir * (i + 5), 2, 2);
        }
        // After the loop i is 3, so these one-pixel-wide squares fill each chevron's tip at iX +
        // 3.
        g.FillRectangle(b, iX + i, iY + iDir * (i), 1, 2);
        g.FillRectangle(b, iX + i, iY + iDir * (i + 5), 1, 2);
        b.Dispose();
      }
      b = null;

      g.SmoothingMode = originalSmoothingMode;
    }
    /// <summary>
    /// Pressed state is armed only by a left-button press inside the caption.
    /// </summary>
    private void RMAUIExpandableTabCtrlPanelTab_MouseDown(object sender, MouseEventArgs e)
    {
      m_bLeftMouseDown = (e.Button == System.Windows.Forms.MouseButtons.Left
                          && TabCaptionRectangle.Contains(e.Location));
    }
    private void RMAUIExpandableTabCtrlPanelTab_MouseLeave(object sender, EventArgs e)
    {
      m_bLeftMouseDown = false;

      if (m_bHot)
      {
        m_bHot = false;
        this.Refresh();
      }
    }
    private void RMAUIExpandableTabCtrlPanelTab_MouseMove(object sender, MouseEventArgs e)
    {
      bool b = m_bHot;
      // Moving out of the caption while pressed cancels the press, so coming back and releasing
      // does not toggle; a repaint happens only when the hot state changes.
      m_bHot = TabCaptionRectangle.Contains(e.Location);
      if (m_bLeftMouseDown && !m_bHot)
        m_bLeftMouseDown = false;

      if (b != m_bHot)
      {
        this.Refresh();
      }
    }

    /// <summary>
    /// Toggles only when the press started in the caption and the left button is released there.
    /// </summary>
    private void RMAUIExpandableTabCtrlPanelTab_MouseUp(object sender, MouseEventArgs e)
    {
      bool b = m_bLeftMouseDown;
      m_bLeftMouseDown = false;
      if (b && e.Button == System.Windows.Forms.MouseButtons.Left)
      {
        if (TabCaptionRectangle.Contains(e.Location))
        {
          // Expands when the tab is shorter than the recorded expanded height, otherwise
          // collapses. With nothing recorded yet (0) this collapses, and the setter then records
          // the current height.
          RMAUI_Expanded = (this.Height < m_ExpandedHeight);
        }
      }
    }
    /// <summary>
    /// Runs on every layout but acts once: a minimum height taller than the caption is stored in
    /// m_MinHeight and the height part of MinimumSize is set to 0, letting the tab shrink to the
    /// caption when collapsed.
    /// </summary>
    private void RMAUIExpandableTabCtrlPanelTab_Layout(object sender, LayoutEventArgs e)
    {
      if (m_MinHeight < 1)
      {
        if (this.MinimumSize.Height > this.TabCaptionRectangle.Height)
        {
          m_MinHeight = this.MinimumSize.Height;
          this.MinimumSize = new Size(this.MinimumSize.Width, 0);
        }
      }
    }
    /// <summary>
    /// User Interface Control for left (top) color of the gradient fill of the header
    /// Use Color.Empty to use system defaults
    /// </summary>
    public Color RMAUI_ColorStartBackground
    {
      get { return m_ColorStartBackgrnd; }
      set
      {
        if (m_ColorStartBackgrnd != value)
        {
          m_ColorStartBackgrnd = value;
          this.Refresh();
        }
      }
    }

    /// <summary>
    /// left (top) color of the gradient fill of the header : Gets the internal color immediately
    /// </summary>
    protected Color ColorStartBackground
    {
      // Resolution order: hot state, then special colors, then the system default for Color.Empty,
      // then the stored color.
      get
      {
        if (IsHotTab)
          return ProfessionalColors.ButtonPressedHighlight;
        else if (RMAUI_UseSpecialColors)
          return ProfessionalColors.ButtonSelectedHighlight;
        else if (Color.Empty == m_ColorStartBackgrnd)
          return SystemColors.Control;
        else
          return m_ColorStartBackgrnd;
      }
      // Writes the same field as RMAUI_ColorStartBackground and likewise repaints only on a
      // change.
      set
      {
        if (m_ColorStartBackgrnd != value)
        {
          m_ColorStartBackgrnd = value;
          this.Refresh();
        }
      }
    }
    /// <summary>
    /// Use Color.Empty to use system defaults
    /// </summary>
    public Color RMAUI_ColorEndBackground
    {
      get { return m_ColorEndBackgrnd; }
      set
      {
        if (m_ColorEndBackgrnd != value)
        {
          m_ColorEndBackgrnd = value;
          this.Refresh();
        }
      }
    }

    /// <summary>
    /// right (bottom) color of the gradient fill of the header : Gets the internal color immediately
    /// </summary>
    protected Color ColorEndBackground
    {
      // Same order as ColorStartBackground using the border highlight colors; the default
      // ControlDark also colors the client-area frame.
      get
      {
        if (IsHotTab)
          return ProfessionalColors.ButtonPressedHighlightBorder;
        else if (RMAUI_UseSpecialColors)
          return ProfessionalColors.ButtonSelectedHighlightBorder;
        else if (Color.Empty == m_ColorEndBackgrnd)
          return SystemColors.ControlDark;
        else
          return m_ColorEndBackgrnd;
      }
      set
      {
        if (m_ColorEndBackgrnd != value)
        {
          m_ColorEndBackgrnd = value;
          this.Refresh();
        }
      }
    }
    /// <summary>
    /// Use Color.Empty to use system defaults
    /// </summary>
    public Color RMAUI_ColorStartForeground
    {
      get { return m_ColorStartForegrnd; }
      set
      {
        if (m_ColorStartForegrnd != value)
        {
          m_ColorStartForegrnd = value;
          this.Refresh();
        }
      }
    }

    /// <summary>
    /// left (top) color of the gradient fill of the header text : Gets the internal color immediately
    /// </summary>
    protected Color ColorStartForeground
    {
      // Hot and special states both give ControlText; a stored color is used only when neither
      // applies.
      get
      {
        if (IsHotTab)
          return SystemColors.ControlText;
        else if (RMAUI_UseSpecialColors)
          return SystemColors.ControlText;
        else if (Color.Empty == m_ColorStartForegrnd)
          return SystemColors.ControlText;
        else
          return m_ColorStartForegrnd;
      }
      set
      {
        if (m_ColorStartForegrnd != value)
        {
          m_ColorStartForegrnd = value;
          this.Refresh();
        }
      }
    }
    /// <summary>
    /// Use Color.Empty to use system defaults
    /// </summary>
    public Color RMAUI_ColorEndForeground
    {
      get { return m_ColorEndForegrnd; }
      set
      {
        if (m_ColorEndForegrnd != value)
        {
          m_ColorEndForegrnd = value;
          this.Refresh();
        }
      }
    }

    /// <summary>
    /// right (bottom) color of the gradient fill of the header text : Gets the internal color immediately
    /// </summary>
    protected Color ColorEndForeground
    {
      // Also gives the arrow color when the tab is not hot.
      get
      {
        if (IsHotTab)
          return SystemColors.ControlText;
        else if (RMAUI_UseSpecialColors)
          return SystemColors.ControlText;
        else if (Color.Empty == m_ColorEndForegrnd)
          return SystemColors.ControlText;
        else
          return m_ColorEndForegrnd;
      }
      set
      {
        if (m_ColorEndForegrnd != value)
        {
          m_ColorEndForegrnd = value;
          this.Refresh();
        }
      }
    }
    /// <summary>
    /// The caption text is read from Control.Text through this property.
    /// </summary>
    public string RMAUI_Text
    {
      get
      {
        return this.Text;
      }
      set
      {
        this.Text = value;
      }
    }
    /// <summary>
    /// Setting false while no expanded height is recorded first stores the current height, so the
    /// first collapse remembers the size to return to. Nothing else happens when the value is
    /// unchanged.
    /// </summary>
    public bool RMAUI_Expanded
    {
      get
      {
        return m_bExpanded;
      }
      set
      {
        if (!value && m_ExpandedHeight < 1)
        {
          m_ExpandedHeight = this.Height;
        }
        if (m_bExpanded != value)
        {
          m_bExpanded = value;

          // Target height: the recorded expanded height when expanding, the caption height when
          // collapsing.
          int iOriginalHeight = this.Height;
          int iH = m_bExpanded ? m_ExpandedHeight : TabCaptionRectangle.Height;

          if (m_bExpanded)
          {
            if (iH != this.Height)
            {
              this.Height = iH;
            }
            // Children hidden by the last collapse are shown again inside a suspended layout, then
            // the list is emptied.
            this.SuspendLayout();
            if (null != m_ShowControls)
            {
              foreach (Control c in m_ShowControls)
              {
                c.Visible = true;
              }
            }
            this.ResumeLayout(true);
            m_ShowControls.Clear();
          }
          else
          {
            // Only children visible now are hidden and recorded; hiding inside a suspended layout
            // avoids a layout pass per control.
            if (null == m_ShowControls)
            {
              m_ShowControls = new List<Control>(this.Controls.Count);
            }
            if (null != m_ShowControls)
            {
              m_ShowControls.Clear();
              this.SuspendLayout();
              foreach (Control c in this.Controls)
              {
                if (null != c && c.Visible)
                {
                  c.Visible = false;
                  m_ShowControls.Add(c);
                }
              }
              this.ResumeLayout(false);
            }
          }
          if (iH != this.Height)
          {
            this.Height = iH;
          }
          // The parent is asked to relayout and repaint only when the height actually changed, and
          // this happens before the event is raised.
          if (null != TabCtrlPanel && iOriginalHeight != this.Height)
          {
            TabCtrlPanel.RecalcLayout();
            TabCtrlPanel.Refresh();
          }
          EventArgs e = new EventArgs();
          if (m_bExpanded && null != TabExpanded)
          {
            TabExpanded(this, e);
          }
          else if (!m_bExpanded && null != TabCollapsed)
          {
            TabCollapsed(this, e);
          }
        }
      }
    }
    /// <summary>
    /// when false (default) all colors for drawing the header are as specified or the system defaults with RMAUI_ColorStartBackground, RMAUI_ColorEndBackground,RMAUI_ColorStartForeground,RMAUI_ColorEndForeground
    /// when true the header is drawn with the professional selected highlight colors and SystemColors.ControlText, and RMAUI_ColorStartBackground,RMAUI_ColorEndBackground,RMAUI_ColorStartForeground,RMAUI_ColorEndForeground are ignored
    /// </summary>
    public bool RMAUI_UseSpecialColors
    {
      get { return m_bUseSpecialColors; }
      set
      {
        if (value != m_bUseSpecialColors)
        {
          m_bUseSpecialColors = value;
          this.Refresh();
        }
      }
    }
    public bool IsHotTab
    {
      get { return m_bHot; }
    }
    /// <summary>
    /// Null when the parent is not an RMAUIExpandableTabCtrlPanel, in which case height changes are
    /// not passed on.
    /// </summary>
    public RMAUIExpandableTabCtrlPanel TabCtrlPanel
    {
      get { return this.Parent as RMAUIExpandableTabCtrlPanel; }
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
      this.SuspendLayout();
      this.MouseLeave += new EventHandler(this.RMAUIExpandableTabCtrlPanelTab_MouseLeave);
      this.Paint += new PaintEventHandler(this.RMAUIExpandableTabCtrlPanelTab_Paint);
      this.Layout += new LayoutEventHandler(this.RMAUIExpandableTabCtrlPanelTab_Layout);
      this.MouseMove += new MouseEventHandler(this.RMAUIExpandableTabCtrlPanelTab_MouseMove);
      this.ControlAdded += new ControlEventHandler(this.RMAUIExpandableTabCtrlPanelTab_ControlAdded);
      this.MouseDown += new MouseEventHandler(this.RMAUIExpandableTabCtrlPanelTab_MouseDown);
      this.MouseUp += new MouseEventHandler(this.RMAUIExpandableTabCtrlPanelTab_MouseUp);
      this.SizeChanged += new EventHandler(this.RMAUIExpandableTabCtrlPanelTab_SizeChanged);
      this.ResumeLayout(false);
    }
  }
}
