using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace MIROZO.WinForms
{
  /// <summary>
  /// Shared helpers of the controls: help requests, the colour picker hook, angle conversion,
  /// rounding, and number fields kept inside their range.
  /// </summary>
  public static class RMAUI_Util
  {
    public const double SQRT2 = 1.4142135623730950488;

    #region Help

    /// <summary>
    /// Raised for every control of this library that is asked for help (F1); the plug-in
    /// subscribes to show its own help.
    /// </summary>
    public static event HelpEventHandler ControlHelpRequested;

    public static void OnControlHelpRequested(object sender, HelpEventArgs hlpevent)
    {
      if (ControlHelpRequested != null)
        ControlHelpRequested(sender, hlpevent);
    }

    #endregion Help

    #region Color

    public delegate bool ColorPickerDelegate(IWin32Window parent, ref Color color);

    /// <summary>
    /// Set by the plug-in to its colour dialog; the swatch button of RMAUIColorControl does nothing
    /// while it is null. Returns true when a colour was picked.
    /// </summary>
    public static ColorPickerDelegate ColorPicker;

    /// <summary>
    /// Fractions 0..1 to a colour; 0.5 gives 128.
    /// </summary>
    public static Color ColorFromRGB(float r, float g, float b)
    {
      return Color.FromArgb(255, ClampByte(r), ClampByte(g), ClampByte(b));
    }

    public static void ColorToRGB(Color color, out float r, out float g, out float b)
    {
      r = color.R / 255.0f;
      g = color.G / 255.0f;
      b = color.B / 255.0f;
    }

    private static int ClampByte(float f)
    {
      return Math.Max(0, Math.Min(255, Round(f * 255.0)));
    }

    #endregion Color

    #region Numbers

    /// <summary>
    /// Halves round away from zero: 2.5 gives 3, -2.5 gives -3.
    /// </summary>
    public static int Round(double d)
    {
      return (int)Math.Round(d, MidpointRounding.AwayFromZero);
    }

    public static float Distance(PointF a, PointF b)
    {
      double dx = b.X - a.X;
      double dy = b.Y - a.Y;
      return (float)Math.Sqrt(dx * dx + dy * dy);
    }

    public static float RadianToDegree(float f)
    {
      return (f * 180.0f) / (float)Math.PI;
    }

    public static float DegreeToRadian(float f)
    {
      return (f * (float)Math.PI) / 180.0f;
    }

    public static double DegreeToRadian(double d)
    {
      return (d * Math.PI) / 180.0;
    }

    public static decimal ClampDecimal(int i)
    {
      return i;
    }

    public static decimal ClampDecimal(float f)
    {
      return ClampDecimal((double)f);
    }

    /// <summary>
    /// Limits a value to what a decimal holds, since NumericUpDown takes decimals; NaN gives 0.
    /// </summary>
    public static decimal ClampDecimal(double d)
    {
      if (double.IsNaN(d))
        return decimal.Zero;
      if (d >= (double)decimal.MaxValue)
        return decimal.MaxValue;
      if (d <= (double)decimal.MinValue)
        return decimal.MinValue;
      return (decimal)d;
    }

    #endregion Numbers

    #region NumericUpDown

    /// <summary>
    /// NumericUpDown.Value throws outside Minimum..Maximum, so the value is clamped first.
    /// </summary>
    public static void SetNumericUpDownValue(NumericUpDown ctrl, decimal value)
    {
      ctrl.Value = Math.Min(ctrl.Maximum, Math.Max(ctrl.Minimum, value));
    }

    /// <summary>
    /// Sets the range and then the value, clamped into it. Each single-value form opens the range
    /// to the whole of its type.
    /// </summary>
    private static void InitRange(NumericUpDown ctrl, decimal min, decimal max, decimal value)
    {
      ctrl.Minimum = min;
      ctrl.Maximum = max;
      SetNumericUpDownValue(ctrl, value);
    }

    public static void InitNumericUpDownControl(NumericUpDown ctrl, float fValue)
    {
      InitNumericUpDownControl(ctrl, float.MinValue, float.MaxValue, fValue);
    }

    public static void InitNumericUpDownControl(NumericUpDown ctrl, float fMin, float fMax, float fValue)
    {
      InitRange(ctrl, ClampDecimal(fMin), ClampDecimal(fMax), ClampDecimal(fValue));
    }

    public static void InitNumericUpDownControl(NumericUpDown ctrl, double dValue)
    {
      InitNumericUpDownControl(ctrl, double.MinValue, double.MaxValue, dValue);
    }

    public static void InitNumericUpDownControl(NumericUpDown ctrl, double dMin, double dMax, double dValue)
    {
      InitRange(ctrl, ClampDecimal(dMin), ClampDecimal(dMax), ClampDecimal(dValue));
    }

    public static void InitNumericUpDownControl(NumericUpDown ctrl, double dMin, double dMax, int iDecimalPlaces, double dIncrement, double dValue)
    {
      ctrl.DecimalPlaces = iDecimalPlaces;
      ctrl.Increment = ClampDecimal(dIncrement);
      InitNumericUpDownControl(ctrl, dMin, dMax, dValue);
    }

    public static void InitNumericUpDownControl(NumericUpDown ctrl, int iValue)
    {
      InitNumericUpDownControl(ctrl, int.MinValue, int.MaxValue, iValue);
    }

    public static void InitNumericUpDownControl(NumericUpDown ctrl, int iMin, int iMax, int iValue)
    {
      InitRange(ctrl, (decimal)iMin, (decimal)iMax, (decimal)iValue);
    }

    #endregion NumericUpDown

    /// <summary>
    /// The first resource of this library whose manifest name contains ".name", or null.
    /// </summary>
    public static Stream GetEmbeddedResourceStream(string resourceName)
    {
      if (string.IsNullOrEmpty(resourceName))
        return null;
      string str = resourceName[0] == '.' ? resourceName : "." + resourceName;
      Assembly assembly = typeof(RMAUI_Util).Assembly;
      foreach (string name in assembly.GetManifestResourceNames())
      {
        if (name.Contains(str))
          return assembly.GetManifestResourceStream(name);
      }
      return null;
    }
  }
}
