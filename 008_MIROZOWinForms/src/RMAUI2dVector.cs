using System;
using System.Drawing;

namespace MIROZO.WinForms
{
  /// <summary>
  /// A 2D vector in control (screen) coordinates, where y grows downward: a positive Rotate turns
  /// clockwise as seen on screen, (1, 0) to (0, 1).
  /// </summary>
  public class RMAUI2dVector
  {
    public const double PiO2 = Math.PI / 2.0;
    public const double TwoPi = Math.PI * 2.0;

    public double x;
    public double y;

    public RMAUI2dVector()
    {
    }

    public RMAUI2dVector(double x, double y)
    {
      this.x = x;
      this.y = y;
    }

    public RMAUI2dVector(RMAUI2dVector v)
    {
      x = v.x;
      y = v.y;
    }

    public double Length()
    {
      return Math.Sqrt(x * x + y * y);
    }

    /// <summary>
    /// Scales to length 1; a zero vector is left alone and gives false.
    /// </summary>
    public bool Unitize()
    {
      double length = Length();
      if (length <= 0.0)
        return false;
      x /= length;
      y /= length;
      return true;
    }

    public void Rotate(double angle)
    {
      double c = Math.Cos(angle);
      double s = Math.Sin(angle);
      double rx = x * c - y * s;
      y = x * s + y * c;
      x = rx;
    }

    public PointF PlusPoint(PointF pt)
    {
      return new PointF((float)(pt.X + x), (float)(pt.Y + y));
    }

    /// <summary>
    /// The vector from b to a.
    /// </summary>
    public static RMAUI2dVector SubtractPoints(PointF a, PointF b)
    {
      return new RMAUI2dVector(a.X - b.X, a.Y - b.Y);
    }

    /// <summary>
    /// The angle, 0 to 2π, that turns a onto b: clockwise on screen (the way Rotate turns) when
    /// bClockwise, else counterclockwise. From (1, 0) to (0, 1) that is π/2 clockwise, 3π/2 the
    /// other way.
    /// </summary>
    public static double VectorAngle(RMAUI2dVector a, RMAUI2dVector b, bool bClockwise)
    {
      double angle = Math.Atan2(a.x * b.y - a.y * b.x, a * b);
      if (!bClockwise)
        angle = -angle;
      return angle < 0.0 ? angle + TwoPi : angle;
    }

    public static RMAUI2dVector operator *(RMAUI2dVector v, double d)
    {
      return new RMAUI2dVector(v.x * d, v.y * d);
    }

    /// <summary>
    /// Dot product.
    /// </summary>
    public static double operator *(RMAUI2dVector a, RMAUI2dVector b)
    {
      return a.x * b.x + a.y * b.y;
    }

    public static RMAUI2dVector operator -(RMAUI2dVector v)
    {
      return new RMAUI2dVector(-v.x, -v.y);
    }
  }
}
