// Stand-in for the host CAD program's API (Rhino.Display.Color4f): a color of four floats.
using System;
using System.Drawing;

namespace Rhino.Display
{
  [Serializable]
  public struct Color4f
  {
    readonly float m_r;
    readonly float m_g;
    readonly float m_b;
    readonly float m_a;

    public Color4f(float red, float green, float blue, float alpha)
    {
      m_r = red;
      m_g = green;
      m_b = blue;
      m_a = alpha;
    }

    public Color4f(Color color) : this(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f)
    {
    }

    public static Color4f Empty => new Color4f(0, 0, 0, 0);
    public static Color4f Black => new Color4f(0, 0, 0, 1);
    public static Color4f White => new Color4f(1, 1, 1, 1);

    public float R => m_r;
    public float G => m_g;
    public float B => m_b;
    public float A => m_a;
    public static Color4f FromArgb(float a, Color4f color)
    {
      return new Color4f(color.R, color.G, color.B, a);
    }

    static int ToByte(float f)
    {
      return Math.Max(0, Math.Min(255, (int)Math.Round(f * 255f)));
    }

    public Color AsSystemColor()
    {
      return Color.FromArgb(ToByte(m_a), ToByte(m_r), ToByte(m_g), ToByte(m_b));
    }

    public static bool operator ==(Color4f a, Color4f b) => a.m_r == b.m_r && a.m_g == b.m_g && a.m_b == b.m_b && a.m_a == b.m_a;
    public static bool operator !=(Color4f a, Color4f b) => !(a == b);

    public override bool Equals(object obj) => obj is Color4f && this == (Color4f)obj;
    public override int GetHashCode() => m_r.GetHashCode() ^ m_g.GetHashCode() ^ m_b.GetHashCode() ^ m_a.GetHashCode();
    public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3}", m_r, m_g, m_b, m_a);
  }
}
