using System;

namespace MIROZO.WinForms
{
  /// <summary>
  /// A colour held as red, green and blue fractions 0..1, read and written as HSV too: hue in
  /// radians 0..2π (red 0, green 2π/3, blue 4π/3), saturation and value 0..1.
  /// </summary>
  public class RMAUIOnColor
  {
    private double m_r;
    private double m_g;
    private double m_b;

    public RMAUIOnColor()
    {
    }

    public RMAUIOnColor(double r, double g, double b)
    {
      m_r = Clamp(r);
      m_g = Clamp(g);
      m_b = Clamp(b);
    }

    public double FractionRed { get { return m_r; } }
    public double FractionGreen { get { return m_g; } }
    public double FractionBlue { get { return m_b; } }

    public int Red { get { return RMAUI_Util.Round(m_r * 255.0); } }
    public int Green { get { return RMAUI_Util.Round(m_g * 255.0); } }
    public int Blue { get { return RMAUI_Util.Round(m_b * 255.0); } }

    public double Value { get { return Math.Max(m_r, Math.Max(m_g, m_b)); } }

    /// <summary>
    /// 0 for black.
    /// </summary>
    public double Saturation
    {
      get
      {
        double max = Value;
        return max > 0.0 ? (max - Math.Min(m_r, Math.Min(m_g, m_b))) / max : 0.0;
      }
    }

    /// <summary>
    /// 0 for greys, which have no hue.
    /// </summary>
    public double Hue
    {
      get
      {
        double max = Value;
        double delta = max - Math.Min(m_r, Math.Min(m_g, m_b));
        if (delta <= 0.0)
          return 0.0;
        double h; // in sixths of a turn
        if (max == m_r)
          h = (m_g - m_b) / delta;
        else if (max == m_g)
          h = 2.0 + (m_b - m_r) / delta;
        else
          h = 4.0 + (m_r - m_g) / delta;
        if (h < 0.0)
          h += 6.0;
        return h * Math.PI / 3.0;
      }
    }

    /// <summary>
    /// Any hue is taken modulo 2π; saturation and value are clamped to 0..1.
    /// </summary>
    public void SetHSV(double hue, double saturation, double value)
    {
      double s = Clamp(saturation);
      double v = Clamp(value);
      double h = (hue % RMAUI2dVector.TwoPi) * 3.0 / Math.PI;
      if (h < 0.0)
        h += 6.0;
      int sector = Math.Min(5, (int)Math.Floor(h));
      double f = h - sector;
      double p = v * (1.0 - s);
      double q = v * (1.0 - s * f);
      double t = v * (1.0 - s * (1.0 - f));
      switch (sector)
      {
        case 0: m_r = v; m_g = t; m_b = p; break;
        case 1: m_r = q; m_g = v; m_b = p; break;
        case 2: m_r = p; m_g = v; m_b = t; break;
        case 3: m_r = p; m_g = q; m_b = v; break;
        case 4: m_r = t; m_g = p; m_b = v; break;
        default: m_r = v; m_g = p; m_b = q; break;
      }
    }

    private static double Clamp(double d)
    {
      return Math.Max(0.0, Math.Min(1.0, d));
    }
  }
}
