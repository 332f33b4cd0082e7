// Stand-in for the host CAD program's API (Rhino.RhinoMath, Rhino.UnitSystem).
using System;

namespace Rhino
{
  /// <summary>
  /// Unlike Rhino, this stub omits units such as Microns and Mils.
  /// </summary>
  public enum UnitSystem
  {
    None = 0,
    Millimeters = 2,
    Centimeters = 3,
    Meters = 4,
    Kilometers = 5,
    Inches = 8,
    Feet = 9,
    Miles = 10
  }

  public static class RhinoMath
  {
    public const double UnsetValue = -1.23432101234321e+308;
    public const float UnsetSingle = -1.234321e+38f;
    public const double SqrtEpsilon = 1.490116119384765625e-8;
    public const double HalfPI = Math.PI / 2;

    public static double ToRadians(double degrees)
    {
      return degrees * Math.PI / 180.0;
    }

    public static double ToDegrees(double radians)
    {
      return radians * 180.0 / Math.PI;
    }

    public static bool IsValidDouble(double x)
    {
      return x != UnsetValue && !double.IsNaN(x) && !double.IsInfinity(x);
    }

    static double Meters(UnitSystem units)
    {
      switch (units)
      {
        case UnitSystem.Millimeters: return 0.001;
        case UnitSystem.Centimeters: return 0.01;
        case UnitSystem.Kilometers: return 1000.0;
        case UnitSystem.Inches: return 0.0254;
        case UnitSystem.Feet: return 0.3048;
        case UnitSystem.Miles: return 1609.344;
        default: return 1.0;
      }
    }

    // Factor that converts a length in `from` units into `to` units.
    public static double UnitScale(UnitSystem from, UnitSystem to)
    {
      return Meters(from) / Meters(to);
    }
  }
}
