/*
 * Static WinForms helpers for legacy dialogs: exception reporting to the Rhino command line and a
 * message box, setup and clamping for numeric controls (mostly passed on to RMAUI_Util), angle
 * conversion, moving controls into and out of TableLayoutPanel cells, colour picking, and
 * rendering a downsampled HDR image as a button background. Two small classes follow. The first
 * repaints the left and right edges of a toolstrip in its background colour. The second records a
 * Same, Changed or Varies state for each numbered field.
 */
using System;

using System.IO;

using System.Collections.Generic;

using System.Windows.Forms;

using MIROZO.WinForms;

using System.Drawing;

using Rhino.Display;

using Rhino.UI;

using Flamingo.Geometry;

using Flamingo.UI;



namespace Flamingo.Windows.Legacy
{
  
  static class Util
  {
    #region MessageBox

    public static void DisplayExceptionMessageBox(Exception e)
    {
      // A null parent, message and caption are replaced with defaults in the four-argument
      // overload.
      DisplayExceptionMessageBox(e, null, null, null); ;
    }

    public static void DisplayExceptionMessageBox(Exception e, IWin32Window wParent)
    {
      DisplayExceptionMessageBox(e, wParent, null, null); ;
    }

    public static void DisplayExceptionMessageBox(Exception e, IWin32Window wParent, string sMessage)
    {
      DisplayExceptionMessageBox(e, wParent, sMessage, null);
    }

    public static void DisplayExceptionMessageBox(Exception e, IWin32Window wParent, string sMessage, string sCaption)
    {
      if (wParent == null)
        wParent = UI.Windows.MainRhinoWindow();

      if (string.IsNullOrEmpty(sCaption))
        sCaption = Localization.LocalizeString("Flamingo nXt Exception Caught", 113);

      // The text goes to the Rhino command line before the modal box opens, so it stays in the
      // command history after the box is dismissed.
      PrintExceptionMessage(e, sMessage);

      // When e is null the box shows sMessage as passed, not the localized default that
      // BuildExcpetionString would use.
      Flamingo.UI.MessageBox.Show(wParent, e != null ? BuildExcpetionString(e, sMessage) : sMessage, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

    }



    public static void PrintExceptionMessage(Exception e)
    {
      PrintExceptionMessage(e, null);
    }

    public static void PrintExceptionMessage(Exception e, string sMessage)
    {
      // The text is always built by BuildExcpetionString, so a null exception prints the given
      // message or the localized default.
      Rhino.RhinoApp.WriteLine(BuildExcpetionString(e, sMessage));
    }

    private static string BuildExcpetionString(Exception e, string sMessage)
    {
      string exceptionString = "";

      if (string.IsNullOrEmpty(sMessage))
        sMessage = Localization.LocalizeString("General exception occurred", 114);


      if (e == null)
      {
        exceptionString = sMessage;
      }
      else
      {
        // The leading newline separates the report from earlier command-line output. The format
        // string combines the message, the exception's message and its stack trace.
        exceptionString += "\n" + string.Format(Localization.LocalizeString("{0}\n\nException: {1}\n\nStack trace:\n{2}\n", 115), sMessage, e.Message, e.StackTrace);

        // Following the inner-exception chain stops after ten levels, counted from 0 at
        // e.InnerException. For example, a chain e→A→B adds lines for level 0 (A) and level 1 (B).
        const int MAX_INNER_EXCEPTIONS = 10;

        int iCount = 0;

        for (Exception ie = e.InnerException; iCount < MAX_INNER_EXCEPTIONS && ie != null; ie = ie.InnerException, iCount++)
        {
          // This line's format string is not passed through LocalizeString.
          exceptionString += string.Format("Inner exception level {0}, exception: {1}\nStack trace:\n{2}\n", iCount, ie.Message, ie.StackTrace);
        }
      }

      return exceptionString;
    }

    #endregion MessageBox

    /// <summary>
    /// Tick frequency and large change are a tenth of the range, and small change is a hundredth of
    /// it but at least 1. The value is clamped into iMin..iMax. Example: 0..200 with value 250
    /// gives ticks of 20, small change 2, large change 20 and value 200. If any setter throws, the
    /// exception is swallowed and the properties already set stay as they are.
    /// </summary>
    public static void InitTrackBarControl(TrackBar ctrl, int iMin, int iMax, int iValue)
    {
      try
      {
        ctrl.Minimum = Math.Max(MinInt, Math.Min(MaxInt, iMin));
        ctrl.Maximum = Math.Max(MinInt, Math.Min(MaxInt, iMax));
        ctrl.TickFrequency = (iMax - iMin) / 10;
        ctrl.SmallChange = Math.Max(1, (iMax - iMin) / 100);
        ctrl.LargeChange = (iMax - iMin) / 10;
        ctrl.Value = Math.Max(iMin, Math.Min(iMax, iValue));
      }
      catch { }
    }

  

    #region Control Initialization

    public static void InitNumericUpDownControl(NumericUpDown ctrl, float fValue)
    {
      // Each NumericUpDown initialization overload passes its arguments unchanged to RMAUI_Util.
      RMAUI_Util.InitNumericUpDownControl(ctrl, fValue);
    }

    public static void InitNumericUpDownControl(NumericUpDown ctrl, float fMin, float fMax, float fValue)
    {
      RMAUI_Util.InitNumericUpDownControl(ctrl, fMin, fMax, fValue);
    }

    public static void InitNumericUpDownControl(NumericUpDown ctrl, double dMin, double dMax, int iDecimalPlaces, double dIncrement, double dValue)
    {
      RMAUI_Util.InitNumericUpDownControl(ctrl, dMin, dMax, iDecimalPlaces, dIncrement, dValue);
    }

    public static double MaxDouble
    {
      get { return double.MaxValue; }
    }

    public static double NonZeroDouble
    {
      get { return double.MinValue; }
    }

    public static double MinDouble
    {
      get { return double.MinValue; }
    }

    public static float MaxFloat
    {
      get { return float.MaxValue; }
    }

    public static float NonZeroFloat
    {
      get { return float.MinValue; }
    }

    public static float MinFloat
    {
      get { return float.MinValue; }
    }

    /// <summary>
    /// InitTrackBarControl uses MinInt and MaxInt as the bounds when it clamps a track bar's range.
    /// </summary>
    public static int MaxInt
    {
      get { return int.MaxValue; }
    }

    public static int MinInt
    {
      get { return int.MinValue; }
    }


    public static decimal ClampDecimal(int i)
    {
      return RMAUI_Util.ClampDecimal(i);
    }

    public static decimal ClampDecimal(float f)
    {
      return RMAUI_Util.ClampDecimal(f);
    }

    public static decimal ClampDecimal(double d)
    {
      return RMAUI_Util.ClampDecimal(d);
    }


    public static void InitNumericUpDownControl(NumericUpDown ctrl, double dValue)
    {
      RMAUI_Util.InitNumericUpDownControl(ctrl, dValue);
    }

    public static void InitNumericUpDownControl(NumericUpDown ctrl, double dMin, double dMax, double dValue)
    {
      RMAUI_Util.InitNumericUpDownControl(ctrl, dMin, dMax, dValue);
    }

    public static void SetNumericUpDownValue(NumericUpDown ctrl, float value)
    {
      // The float is first turned into a decimal by ClampDecimal and then clamped to the control's
      // range.
      SetNumericUpDownValue(ctrl, Util.ClampDecimal(value));
    }

    public static void SetNumericUpDownValue(NumericUpDown numericUpDownControl, decimal value)
    {
      // Keeping the value within Minimum..Maximum matters because NumericUpDown throws on an
      // out-of-range Value. Example: with range 0..10, a value of 12 becomes 10 and -3 becomes 0.
      numericUpDownControl.Value = Math.Min(numericUpDownControl.Maximum, Math.Max(numericUpDownControl.Minimum, value));
    }

    public static int MaxIntRange
    {
      get { return 999999999; }
    }


    public static void InitNumericUpDownControl(NumericUpDown ctrl, int iValue)
    {
      RMAUI_Util.InitNumericUpDownControl(ctrl, iValue);
    }

    public static void InitNumericUpDownControl(NumericUpDown ctrl, int iMin, int iMax, int iValue)
    {
      RMAUI_Util.InitNumericUpDownControl(ctrl, iMin, iMax, iValue);
    }

    #endregion

    #region Angular Conversion

    public static float RadianToDegree(float f)
    {
      // The float overloads do the arithmetic in single precision, using Math.PI cast to float.
      return (f * 180.0f) / (float)Math.PI;
    }

    public static double RadianToDegree(double d)
    {
      return (d * 180.0) / Math.PI;
    }

    public static float DegreeToRadian(float f)
    {
      return (f * (float)Math.PI) / 180.0f;
    }

    public static double DegreeToRadian(double d)
    {
      return (d * Math.PI) / 180.0;
    }

    #endregion

    #region Control Removal

    public static void RemoveControl(Control userControl, Control controlToRemove)
    {
      // A null argument, or a control that is not a direct child, leaves everything unchanged.
      if (userControl != null && controlToRemove != null)
      {
        if (userControl.Controls.Contains(controlToRemove))
        {
          userControl.Controls.Remove(controlToRemove);
          // The removed control is hidden; InsertControlInLayoutPanel makes it visible again when
          // it is placed back.
          controlToRemove.Visible = false;
        }
      }
    }

    public static void RemoveControl(Control userControl, TableLayoutPanel layoutPanel, Control controlToRemove)
    {
      // Removal is tried on both containers because the control may belong to either; each call
      // does nothing where it is not a child.
      RemoveControl(userControl, controlToRemove);
      RemoveControl(layoutPanel, controlToRemove);
    }

    public static void RemoveControls(Control userControl, TableLayoutPanel layoutPanel, Control[] controls)
    {
      // The array itself must be non-null, but null entries are skipped by RemoveControl.
      foreach (Control control in controls)
      {
        RemoveControl(userControl, control);
        RemoveControl(layoutPanel, control);
      }
    }

    #endregion Control Removal

    #region Control Modification

    public static void InsertControlInLayoutPanel(TableLayoutPanel layoutPanel, Control control, int col, int row)
    {
      if (layoutPanel != null && control != null)
      {
        // A cell outside the panel's columns or rows is ignored without error.
        if (col >= 0 && col < layoutPanel.ColumnCount && row >= 0 && row < layoutPanel.RowCount)
        {
          control.Visible = true;

          // Removing the control first lets it move from one cell to another within the same
          // panel.
          if (layoutPanel.Controls.Contains(control))
            layoutPanel.Controls.Remove(control);

          Control existingControl = layoutPanel.GetControlFromPosition(col, row);

          // Any control already in the target cell is removed and hidden, so each cell holds at
          // most one control.
          if (existingControl != null)
          {
            layoutPanel.Controls.Remove(existingControl);
            existingControl.Visible = false;
          }

          layoutPanel.Controls.Add(control, col, row);
        }
      }
    }

    public static void InsertControlInLayoutPanel(TableLayoutPanel layoutPanel, Control[] controls, int col, int row, bool incrementRow)
    {
      if (layoutPanel != null && controls != null)
      {
        for (int i = 0, count = controls.Length; i < count; i++)
        {
          // With incrementRow true the controls go down one column from (col,row); otherwise they
          // go across one row. Example: three controls at (1,2) with incrementRow go to (1,2),
          // (1,3) and (1,4). Cells past the panel's bounds are skipped.
          Util.InsertControlInLayoutPanel(layoutPanel, controls[i], col + (incrementRow ? 0 : i), row + (incrementRow ? i : 0));
        }
      }
    }

    #endregion Control Modification

    #region Color Picker

    public static bool ColorPicker(IWin32Window wParent, ref Color4f color, bool allowAlpaha = false)
    {
      if (wParent == null)
        wParent = UI.Windows.MainRhinoWindow();

      // The dialog edits a copy, so color changes only when the result is confirmed and differs.
      Color4f newColor = color;

      if (!Dialogs.ShowColorDialog(wParent, ref newColor, allowAlpaha))
        return false;

      if (color == newColor)
        return false;

      color = newColor;

      // Returns true only when the dialog was confirmed and the colour actually changed.
      return true;
    }

    public static bool ColorPicker(IWin32Window wParent, ref System.Drawing.Color color, bool allowAlpaha = false)
    {
      // The colour goes through Color4f for the dialog and is converted back with AsSystemColor
      // only when it changed.
      Color4f oldColor = new Color4f(color);

      Color4f newColor = oldColor;

      if (!Dialogs.ShowColorDialog(wParent, ref newColor, allowAlpaha))
        return false;

      if (oldColor == newColor)
        return false;

      color = newColor.AsSystemColor();

      return true;

    }

    public static bool Color4FCompareRgb(Color4f c1, Color4f c2)
    {
      // Channels are compared as exact floats, and alpha is ignored; Color4FCompareRgba below also
      // compares it.
      return c1.R == c2.R && c1.G == c2.G && c1.B == c2.B;
    }

    public static bool Color4FCompareRgba(Color4f c1, Color4f c2)
    {
      return c1.R == c2.R && c1.G == c2.G && c1.B == c2.B && c1.A == c2.A;
    }

    #endregion

    #region HDRI

    /// <summary>
    /// The preview bitmap keeps the button's height and changes the button's width to match the
    /// image's aspect ratio. If no preview is made, the button shows assignment text instead.
    /// </summary>
    public static void UpdateHdrImageButton(string sFileName, Button button, Control azmuthButton)
    {
      bool bBackgroundImageSet = false;

      if(!string.IsNullOrEmpty(sFileName))
      {
        try
        {
          using (HdrImage hdrImage = new HdrImage())
          {
            if (hdrImage.Initialize(sFileName))
            {
              // Example: a 2000x1000 image on a 40-pixel-high button makes the button 80 wide, and
              // the sample ratio becomes 25 source pixels per preview pixel.
              float ratio = (float)hdrImage.Width / (float)hdrImage.Height;

              button.Width = (int)(button.Height * ratio);

              // One ratio serves both axes because the width was just set to keep the aspect
              // ratio.
              float sampleRatio = (float)hdrImage.Width / (float)button.Width;

              Bitmap b = new Bitmap(button.Width, button.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

              for (int j = 0; j < b.Height; j++)
              {
                for (int i = 0; i < b.Width; i++)
                {
                  int iX = (int)((float)i * sampleRatio + 0.5f);

                  // Should not be needed!
                  iX = Math.Max(0, Math.Min(hdrImage.Width - 1, iX));

                  // Rows are flipped: bitmap row 0 samples the image row sampled for the last
                  // bitmap row, and so on upward.
                  int iY = (int)(((float)(b.Height - j - 1) * sampleRatio) + 0.5f);

                  // Should not be needed!
                  iY = Math.Max(0, Math.Min(hdrImage.Height - 1, iY));

                  Color4f dc = hdrImage.Color(iX, iY);

                  // HDR channels may lie outside 0..1, so each mapped value is clamped to 0..255
                  // before FromArgb.
                  b.SetPixel(i, j, System.Drawing.Color.FromArgb(255, Math.Max(0, Math.Min(255, (int)(dc.R * 255 + 0.5f))), Math.Max(0, Math.Min(255, (int)(dc.G * 255 + 0.5f))), Math.Max(0, Math.Min(255, (int)(dc.B * 255 + 0.5f)))));
                }
              }

              // The azimuth control may be either button type or neither; a matching type draws
              // its hot spot on the preview before the preview is assigned.
              AzDisplayButton az = azmuthButton as AzDisplayButton;

              if (az != null)
                az.DrawHotSpotInPreview(b);

              ImageWidthButton img = azmuthButton as ImageWidthButton;

              if (img != null)
                img.DrawHotSpotInPreview(b);

              button.BackgroundImageLayout = ImageLayout.Stretch;
              button.BackgroundImage = b;
              button.Text = string.Empty;

              // The fallback below runs if the file name is empty, if Initialize returns false, or
              // if anything throws.
              bBackgroundImageSet = true;

            }
          }
        }
        catch
        {
          Rhino.RhinoApp.WriteLine(Localization.LocalizeString("Error creating HDR preview bitmap", 116));
        }
      }

      if (!bBackgroundImageSet)
      {
        button.BackgroundImage = null;
        button.Text = !string.IsNullOrEmpty(sFileName) ? string.Format(Localization.LocalizeString("Cannot find '{0}', click here to assign", 197), Path.GetFileName(sFileName)) : Localization.LocalizeString("Click here to assign", 118);
        // The button stretches to its parent's client width less an equal margin on each side, so
        // it must already have a parent.
        button.Width = button.Parent.ClientRectangle.Width - button.Left * 2;
      }
    }

    #endregion

    public static void ShowControls(Control[] controls, bool bVisible)
    {
      // The array must be non-null, and each of its entries must be non-null.
      foreach (Control c in controls)
        c.Visible = bVisible;
    }
  }

  public class FlamingoNXtRenderToolStripInDialog
  {
    public FlamingoNXtRenderToolStripInDialog(ToolStrip toolstrip)
    {
      if (toolstrip != null)
      {
        // The handler is attached to the strip's current renderer when the object is built; the
        // instance keeps no reference to the strip.
        toolstrip.Renderer.RenderToolStripBorder += new ToolStripRenderEventHandler(OnRenderToolStripBorder);
      }
    }

    /// <summary>
    /// Repaints two pixel columns at each side in the background colour (Right-1 and Right-2 on the
    /// right, Left+1 and Left+2 on the left), which covers the border lines there.
    /// </summary>
    protected void OnRenderToolStripBorder(object sender, ToolStripRenderEventArgs e)
    {
      using (Pen p = new Pen(e.BackColor))
      {
        Rectangle rc = e.ToolStrip.ClientRectangle;

        for (int i = 1; i < 3; i++)
          e.Graphics.DrawLine(p, rc.Right - i, rc.Top, rc.Right - i, rc.Bottom);

        for (int i = 1; i < 3; i++)
          e.Graphics.DrawLine(p, rc.Left + i, rc.Top, rc.Left + i, rc.Bottom);
      }
    }
  }

  public class FlamingoNXtControlFieldStates
  {
    /// <summary>
    /// Holds one state per field index, fixed in length at construction, with every entry starting
    /// as Same.
    /// </summary>
    private readonly ControlFieldState[] m_fields;

    public FlamingoNXtControlFieldStates(int iFieldCount)
    {
      m_fields = new ControlFieldState[iFieldCount];

      for (int i = 0; i < m_fields.Length; i++)
        m_fields[i] = ControlFieldState.Same;
    }

    public bool AnyFieldsChanged()
    {
      int count = 0;

      // The count < 1 condition stops the loop at the first Changed field.
      for (int i = 0; i < m_fields.Length && count < 1; i++)
      {
        if (ControlFieldState.Changed == m_fields[i])
          count++;
      }

      return count > 0;
    }

    public bool FieldChanged(int field)
    {
      return FieldState(field) == ControlFieldState.Changed;
    }

    public bool FieldVaries(int field)
    {
      return FieldState(field) == ControlFieldState.Varies;
    }

    public void SetFieldChanged(int field)
    {
      SetFieldState(field, ControlFieldState.Changed);
    }

    public void SetFieldVaries(int field)
    {
      SetFieldState(field, ControlFieldState.Varies);
    }

    public void SetFieldSame(int field)
    {
      SetFieldState(field, ControlFieldState.Same);
    }

    public void SetAllFieldSame()
    {
      for (int i = 0; i < m_fields.Length; i++)
        m_fields[i] = ControlFieldState.Same;
    }

    public void SetAllFieldChanged()
    {
      for (int i = 0; i < m_fields.Length; i++)
        m_fields[i] = ControlFieldState.Changed;
    }

    public void SetAllFieldVaries()
    {
      for (int i = 0; i < m_fields.Length; i++)
        m_fields[i] = ControlFieldState.Varies;
    }

    public ControlFieldState FieldState(int field)
    {
      // An index outside the array reads as Same, and SetFieldState ignores it.
      if (ValidateFieldIndex(field))
        return m_fields[field];

      return ControlFieldState.Same;
    }

    public void SetFieldState(int field, ControlFieldState state)
    {
      if (ValidateFieldIndex(field))
        m_fields[field] = state;
    }

    private bool ValidateFieldIndex(int field)
    {
      return field >= 0 && field < m_fields.Length;
    }

    public enum ControlFieldState
    {
      Same,
      Changed,
      Varies
    }
  }
}
