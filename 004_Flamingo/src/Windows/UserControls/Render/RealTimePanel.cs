/*
 * Two WinForms user controls host a real-time render preview. RealTimePanel pairs a start/stop
 * button with a RealTimeDisplay. It keeps the button label in step with Previewer's Started and
 * Stopped events and stops the preview when the panel is hidden. When RhinoApp.ExeVersion is below
 * 6, a timer checks whether the parent window is still visible and hides the panel if it is not.
 * RealTimeDisplay sizes an inner Display to the aspect ratio that Display reports and aligns it on
 * each axis, recalculating on layout, alignment changes and Previewer.ViewSet.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Flamingo.Render;
using Flamingo.Render.Realtime;
using Rhino;
using Rhino.UI;

namespace Flamingo.Windows.UserControls.Render
{
  [Guid("f2c529e2-37e8-494d-b41a-7a9709608a58")]
  public class RealTimePanel : UserControl
  {
    public RealTimePanel()
    {
      InitializeComponent();
      Previewer.Stopped += (sender, args) => SyncButtonState();
      Previewer.Started += (sender, args) => SyncButtonState();

      // Sets the label from the current Previewer state, since the Started and Stopped events only
      // report later changes.
      SyncButtonState();
      VisibleChanged += RealTimePanelVisibleChanged;
      // m_started starts false, so the hide handler below stops the preview only if a run started
      // after this panel was built.
      Previewer.Started += (sender, args) => m_started = true;
      Previewer.Stopped += (sender, args) => m_started = false;
    }

    /// <summary>
    /// Both this handler and OnPanelVisbleChanged run on VisibleChanged, and this one stops an
    /// active run without checking Display.VisibleCount.
    /// </summary>
    void RealTimePanelVisibleChanged(object sender, EventArgs e)
    {
      if (!Visible && m_started)
      {
        Previewer.Stop();
      }
    }

    private bool m_started;
    private IContainer components;
    private RealTimeDisplay m_display;
    private Button m_start_button;
    private Timer m_timer;

    void SyncButtonState()
    {
      m_start_button.Text = Previewer.RenderStopped ? Localization.LocalizeString("Start", this, 260) : Localization.LocalizeString("Stop", this, 261);
    }

    void OnStartButtonClick(object sender, EventArgs e)
    {
      if (Previewer.RenderStopped)
      {
        // Starting goes through the _FlamingoRT command via RunScript, while stopping calls
        // Previewer directly.
        RhinoApp.RunScript("! _FlamingoRT", true);
      }
      else
      {
        Previewer.Stop();
      }
    }

    void OnPanelVisbleChanged(object sender, EventArgs e)
    {
      if (RhinoApp.ExeVersion < 6 && Visible && !m_timer.Enabled)
      {
        // Start the timer
        m_timer.Enabled = true;
        m_timer.Start();
      }
      else if (RhinoApp.ExeVersion < 6 && !Visible && m_timer.Enabled)
      {
        // Stop the timer
        m_timer.Enabled = false;
        m_timer.Stop();
      }

      // Stop the Real Time render if the realtime panel is no longer visible
      if (!Visible && Windows.Render.Realtime.Display.VisibleCount < 1)
      {
        Previewer.Stop();
      }
    }

    // If the parent is no longer visible, assume the panel is no longer visible
    void OnVisibleTimerTick(object sender, EventArgs e)
    {
      // Setting Visible to false raises VisibleChanged, which runs the hide handlers above.
      if (!Interop.IsParentVisible(this.Handle))
      {
        if (Visible)
          Visible = false;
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

    private void InitializeComponent()
    {
      components = new Container();
      m_start_button = new Button();
      m_display = new RealTimeDisplay();
      m_timer = new Timer(components);
      SuspendLayout();
      // 
      // m_start_button
      // 
      m_start_button.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      m_start_button.Location = new System.Drawing.Point(3, 3);
      m_start_button.Name = "m_start_button";
      m_start_button.Size = new Size(348, 23);
      m_start_button.TabIndex = 1;
      m_start_button.Text = "Start";
      m_start_button.UseVisualStyleBackColor = true;
      m_start_button.Click += OnStartButtonClick;
      // 
      // m_display
      // 
      m_display.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      m_display.BackColor = SystemColors.Control;
      m_display.HorizontalAlignment = RealTimeDisplay.DisplayAlignment.Center;
      m_display.Location = new System.Drawing.Point(3, 32);
      m_display.Name = "m_display";
      m_display.Size = new Size(348, 397);
      m_display.TabIndex = 0;
      m_display.VerticalAlignment = RealTimeDisplay.DisplayAlignment.Near;
      // 
      // m_timer
      // 
      m_timer.Tick += OnVisibleTimerTick;
      // 
      // RealTimePanel
      // 
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(m_start_button);
      Controls.Add(m_display);
      Name = "RealTimePanel";
      Size = new Size(354, 432);
      VisibleChanged += OnPanelVisbleChanged;
      ResumeLayout(false);
    }
  }

  #region Display
  /// <summary>
  /// Manages display drawing area for display.
  /// Keeps display at middle of area.
  /// </summary>
  [Guid("bf1c43e6-f4b2-4590-8c8d-757434da6229")]
  public class RealTimeDisplay : UserControl
  {
    public RealTimeDisplay()
    {
      InitializeComponent();
      // A view change may alter the aspect ratio, so the display is resized.
      Flamingo.Render.Realtime.Previewer.ViewSet += (sender, args) => RecalcLayout();
    }

    private IContainer components;
    private Windows.Render.Realtime.Display m_display;

    DisplayAlignment m_horizontal_alignment = DisplayAlignment.Center;
    DisplayAlignment m_vertical_alignment = DisplayAlignment.Center;

    public DisplayAlignment HorizontalAlignment
    {
      get { return m_horizontal_alignment; }
      set
      {
        // Skips the relayout when the value does not change.
        if (m_horizontal_alignment == value) return;
        m_horizontal_alignment = value;
        RecalcLayout();
      }
    }
    public DisplayAlignment VerticalAlignment
    {
      get { return m_vertical_alignment; }
      set
      {
        if (m_vertical_alignment == value) return;
        m_vertical_alignment = value;
        RecalcLayout();
      }
    }

    public enum DisplayAlignment
    {
      Near,
      Center,
      Far
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    void OnLoadDisplay(object sender, EventArgs e)
    {
      // Matches the inner display's background to this control so the margin around it blends in.
      m_display.BackColor = BackColor;
    }


    void OnLayout(object sender, LayoutEventArgs e)
    {
      RecalcLayout();
    }

    public void RecalcLayout()
    {
      Rectangle r = ClientRectangle;
      r.Inflate(-2, -2);

      // For a 312x320 client the inflated rectangle is 308x316 at (2,2). If this returns 308x232,
      // the next line inflates by (0, -42), giving 308x232 at (2,44).
      Size size = Windows.Render.Realtime.Display.ApplyAspectRatioToSize(r.Size);

      r.Inflate((r.Width - size.Width) / -2, (r.Height - size.Height) / -2);

      int x = r.X;
      int y = r.Y;
      // Center keeps the centered position from the inflate, while Near and Far pin the display to
      // an edge with the same 2-pixel margin.
      switch (HorizontalAlignment)
      {
        case DisplayAlignment.Near:
          x = ClientRectangle.X + 2;
          break;
        case DisplayAlignment.Far:
          x = ClientRectangle.Right - r.Width - 2;
          break;
      }
      switch (VerticalAlignment)
      {
        case DisplayAlignment.Near:
          y = ClientRectangle.Top + 2;
          break;
        case DisplayAlignment.Far:
          y = ClientRectangle.Bottom - r.Height - 2;
          break;
      }
      r.Location = new System.Drawing.Point(x, y);

      // Only change if required. Keeps from forcing new bitmaps and updates.
      if (m_display.Location != r.Location || m_display.Size != r.Size)
      {
        m_display.Location = r.Location;
        m_display.Size = r.Size;
      }


    }

    private void InitializeComponent()
    {
      m_display = new Windows.Render.Realtime.Display();
      SuspendLayout();
      // 
      // m_display
      // 
      m_display.Anchor = AnchorStyles.None;
      m_display.Location = new System.Drawing.Point(50, 78);
      m_display.Name = "m_display";
      m_display.Size = new Size(204, 153);
      m_display.TabIndex = 0;
      // 
      // RealTimeDisplay
      // 
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      BackColor = SystemColors.Control;
      Controls.Add(m_display);
      Name = "RealTimeDisplay";
      Size = new Size(312, 320);
      Load += OnLoadDisplay;
      Layout += OnLayout;
      ResumeLayout(false);
    }
  }
#endregion
}
