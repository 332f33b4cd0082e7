using System;

namespace MIROZO.WinForms.RDK
{
  /// <summary>
  /// Angle and calendar helpers of the sun engine; every angle is in degrees.
  /// </summary>
  public static class CLBPSunHelpers
  {
    /// <summary>
    /// Obliquity of the ecliptic at J2000, 23.4393 degrees.
    /// </summary>
    public const double Obliquity = 23.4392911;
    public static readonly double SinObliquity = Sin(Obliquity);
    public static readonly double CosObliquity = Cos(Obliquity);

    private const double DegToRad = Math.PI / 180.0;

    public static double Sin(double degrees)
    {
      return Math.Sin(degrees * DegToRad);
    }

    public static double Cos(double degrees)
    {
      return Math.Cos(degrees * DegToRad);
    }

    public static double Tan(double degrees)
    {
      return Math.Tan(degrees * DegToRad);
    }

    public static double ArcSin(double d)
    {
      return Math.Asin(d) / DegToRad;
    }

    public static double ArcTan2(double y, double x)
    {
      return Math.Atan2(y, x) / DegToRad;
    }

    /// <summary>
    /// The same angle in 0..360: -90 gives 270, 725 gives 5.
    /// </summary>
    public static double Unwind(double degrees)
    {
      return degrees - 360.0 * Math.Floor(degrees / 360.0);
    }

    public static double Int(double d)
    {
      return Math.Floor(d);
    }

    public static double Frac(double d)
    {
      return d - Math.Floor(d);
    }

    public static bool IsLeapYear(int year)
    {
      return (year % 4 == 0 && year % 100 != 0) || year % 400 == 0;
    }
  }
}
