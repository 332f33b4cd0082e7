using System;

using MIROZO.OpenNURBS;
using System.Windows.Forms;

namespace FlamingoNXtNet
{
  /// <summary>
  /// Class of string conversion utilities
  /// </summary>
  class CFlamingoNXtStringUtils
  {
    /// <summary>
    /// Convert string to int   
    /// </summary>
    public static bool ToInt(string s, ref int i)
    {
      // String.Trim returns a new string and the result is not kept, so surrounding whitespace is
      // left to TryParse.
      bool bConverted = false;
      if (s != null)
      {
        s.Trim();
      }

      // Null or empty counts as a successful conversion to zero, not a failure.
      if (s == null || "" == s)
      {
        i = 0;
        bConverted = true;
      }
      else
      {
        bConverted = int.TryParse(s, out i);
      }

      return bConverted;
    }
    /// <summary>
    /// Convert string to uint   
    /// </summary>
    public static bool ToUInt(string s, ref uint ui)
    {
      bool bConverted = false;
      // Like ToInt, null or empty gives 0 and true. There is no trim here.
      if (s == null || "" == s)
      {
        ui = 0;
        bConverted = true;
      }
      else
      {
        bConverted = uint.TryParse(s, out ui);

      }

      return bConverted;
    }

    /// <summary>
    /// Convert string to double   
    /// </summary>
    public static bool ToDouble(string s, ref double d)
    {
      bool bConverted = false;
      if (s != null)
      {
        s.Trim();
      }

      if (s == null || "" == s)
      {
        d = 0.0;
        bConverted = true;
      }
      else
      {
        // The invariant culture first, as the light user data writes its numbers, then the current one.
        bConverted = double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) || double.TryParse(s, out d);
      }

      return bConverted;
    }

    /// <summary>
    /// Convert string to On3dVector
    /// Format strings as 3 comma delimited values that can convert to double.
    /// String can be empty or null
    /// </summary>
    public static bool ToOn3dVector(string s, ref On3dVector V)
    {
      // V is read before the null check below, so a null V throws here instead of returning false.
      On3dPoint pt = new On3dPoint(V.x, V.y, V.z);

      if ((null != V) && (null != pt))
      {
        // V is only updated when all three parts parse, so on failure it keeps its old value.
        if (ToOn3dPoint(s, ref pt))
        {
          // Copy to output variables
          V.x = pt.x;
          V.y = pt.y;
          V.z = pt.z;

          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Convert string to On3dPoint
    /// Format strings as 3 comma delimited values that can convert to double.
    /// String can be empty or null
    /// </summary>
    public static bool ToOn3dPoint(string s, ref On3dPoint pt)
    {
      if (s != null)
      {
        s.Trim();
      }

      // Unlike ToInt, an empty string returns false and leaves pt as it was.
      if (null != pt && s != null && "" != s)
      {
        String sVal1 = string.Empty;
        String sVal2 = string.Empty;
        String sVal3 = string.Empty;

        // Take string apart into 3 double values

        int i = s.IndexOf(',');
        // i > 0 rejects a leading comma, so an empty first value fails. Example: "1.5,2,3" gives
        // x=1.5, y=2, z=3.
        if (i > 0)
        {
          sVal1 = s.Substring(0, i);
          sVal1.TrimEnd();

          s = s.Substring(i + 1);
          s.TrimStart();

          if (s != null && "" != s)
          {
            i = s.IndexOf(',');
            if (i > 0)
            {
              sVal2 = s.Substring(0, i);
              // Everything after the second comma is one value, so "1,2,3,4" fails because "3,4"
              // does not parse.
              sVal3 = s.Substring(i + 1);
              sVal2.TrimEnd();
              sVal3.TrimStart();

              if (sVal2 != null && "" != sVal2 && sVal3 != null && "" != sVal3)
              {
                double dVal1 = 0.0, dVal2 = 0.0, dVal3 = 0.0;

                if (double.TryParse(sVal1, out dVal1) && double.TryParse(sVal2, out dVal2) && double.TryParse(sVal3, out dVal3))
                {
                  pt.x = dVal1;
                  pt.y = dVal2;
                  pt.z = dVal3;

                  return true;
                }
              }
            }
          }
        }
      }

      return false;
    }


    /// <summary>
    /// Convert a string to a System.Drawing.Point
    /// Format strings as 2 comma delimited values that can convert to int.
    /// String can be empty or null
    /// </summary>
    public static bool ToPoint(string s, ref System.Drawing.Point pt)
    {
      if (s != null)
      {
        s.Trim();
      }

      if (s != null && "" != s)
      {
        String sVal1 = string.Empty;
        String sVal2 = string.Empty;

        // Take string apart
        int i = s.IndexOf(',');
        // Split at the first comma only. "10,20" gives X=10 and Y=20, while "10,20,30" fails on
        // the second value.
        if (i > 0)
        {
          sVal1 = s.Substring(0, i);
          sVal2 = s.Substring(i + 1);
          sVal1.TrimEnd();
          sVal2.TrimStart();

          if (sVal1 != null && "" != sVal1 && sVal2 != null && "" != sVal2)
          {
            int iVal1 = 0, iVal2 = 0;

            if (int.TryParse(sVal1, out iVal1) && int.TryParse(sVal2, out iVal2))
            {
              pt.X = iVal1;
              pt.Y = iVal2;
              return true;
            }
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Convert string to OnColor
    /// Format strings as 3 comma delimited values 1..255.
    /// String can be empty or null
    /// </summary>
    public static bool ToOnColor(string s, ref OnColor color)
    {
      if (s != null)
      {
        s.Trim();
      }

      if (null != color && s != null && "" != s)
      {
        string sVal1 = string.Empty;
        string sVal2 = string.Empty;
        string sVal3 = string.Empty;

        // Take string apart into 3 int values

        int i = s.IndexOf(',');
        if (i > 0)
        {
          sVal1 = s.Substring(0, i);
          sVal1.TrimEnd();

          s = s.Substring(i + 1);
          s.TrimStart();

          if (s != null && "" != s)
          {
            i = s.IndexOf(',');
            if (i > 0)
            {
              sVal2 = s.Substring(0, i);
              sVal3 = s.Substring(i + 1);
              sVal2.TrimEnd();
              sVal3.TrimStart();

              // Values are not range-checked here. Whatever TryParse accepts goes to SetRGB as it
              // is.
              if (null != sVal3 && "" != sVal3)
              {
                int iVal1 = 0, iVal2 = 0, iVal3 = 0;

                if (int.TryParse(sVal1, out iVal1) && int.TryParse(sVal2, out iVal2) && int.TryParse(sVal3, out iVal3))
                {
                  color.SetRGB(iVal1, iVal2, iVal3);

                  return true;
                }
              }
            }
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Convert a string to a color
    /// </summary>
    public static System.Drawing.Color ColorFromString(string s)
    {
      System.Drawing.Color color = System.Drawing.Color.Empty;

      if (!string.IsNullOrEmpty(s))
      {
        try
        {
          System.Drawing.Color c = System.Drawing.Color.Empty;
          // Uses the standard Color type converter, so named colours and forms that converter
          // accepts are parsed. Parse errors are reported and give Color.Empty.
          System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(c);
          if (converter != null)
          {
            color = (System.Drawing.Color)converter.ConvertFromString(s);
            return (color);
          }
        }
        catch (Exception ex)
        {
          FlamingoNXtNet.Util.PrintExceptionMessage(ex, string.Format(FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo color from string exception \"{0}\"",741), s));
        }
      }

      return color;
    }
    /// <summary>
    /// Convert a color to a string
    /// </summary>
    public static string ColorToString(System.Drawing.Color c)
    {
      // Empty gives null, not a string, so callers must handle null.
      if (c != System.Drawing.Color.Empty)
      {
        try
        {
          System.Drawing.Color color = System.Drawing.Color.Empty;
          System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(color);
          if (converter != null)
          {
            return converter.ConvertToString(c);
          }
        }
        catch (Exception ex)
        {
          FlamingoNXtNet.Util.PrintExceptionMessage(ex, FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo color to string general exception",742));
        }
      }
      return null;
    }

    /// <summary>
    /// Convert a string to a color value
    /// Format strings as 3 comma delimited values 1..255.
    /// String can be empty or null
    /// </summary>
    public static bool ToColor(string s, ref System.Drawing.Color color)
    {
      OnColor oncolor = new OnColor();

      if (null != oncolor)
      {
        // The current colour is used as the starting value, so a failed parse leaves the colour
        // unchanged.
        oncolor.SetRGB((int)color.R, (int)color.G, (int)color.B);
      }

      if (ToOnColor(s, ref oncolor))
      {
        color = (System.Drawing.Color)oncolor;
        return true;
      }

      return false;
    }

    /// <summary>
    /// Convert a string to System.Drawing.Rectangle
    /// Format strings as 4 comma delimited values that can convert to int.
    /// String can be empty or null
    /// </summary>    
    public static bool ToRect(string s, ref System.Drawing.Rectangle r)
    {
      if (s != null)
      {
        s.Trim();
      }

      if (s != null && "" != s)
      {
        String[] sValues = new String[] { string.Empty, string.Empty, string.Empty, string.Empty }; 

        // Take string apart into 4 int values
        int i = s.IndexOf(',');
        if (i > 0)
        {
          // Get first value
          sValues[0] = s.Substring(0, i);
          sValues[0].TrimEnd();

          s = s.Substring(i + 1);
          s.TrimStart();

          if (s != null && "" != s)
          {
            i = s.IndexOf(',');
            if (i > 0)
            {
              sValues[1] = s.Substring(0, i);
              sValues[1].TrimEnd();

              // Gte Next substring
              s = s.Substring(i + 1);
              s.TrimStart();

              if (s != null && "" != s)
              {
                // Take string apart into 3 int values
                i = s.IndexOf(',');
                // Four values in order left, top, right, bottom. "0,0,100,50" gives a 100 by 50
                // rectangle at the origin.
                if (i > 0)
                {
                  sValues[2] = s.Substring(0, i);
                  sValues[3] = s.Substring(i + 1);
                  sValues[2].TrimEnd();
                  sValues[3].TrimStart();

                  if (sValues[3] != null && "" != sValues[3])
                  {
                    bool bPackUp = int.TryParse("1",out i);

                    int iVal1 = 0, iVal2 = 0, iVal3 = 0, iVal4 = 0;

                    if (int.TryParse(sValues[0], out iVal1) && int.TryParse(sValues[1], out iVal2) && int.TryParse(sValues[2], out iVal3) && int.TryParse(sValues[3], out iVal4))
                    {
                      r = System.Drawing.Rectangle.FromLTRB(iVal1, iVal2, iVal3, iVal4);

                      return true;
                    }
                  }
                }
              }
            }
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Convert a string to a bool value
    /// Good values are "1", "0", "true", "false", "yes", "no", "t", "f", "y", "n", "on", "off"
    /// </summary>    
    public static bool ToBool(string s, ref bool b)
    {
      if (s != null)
      {
        // Any non-null string succeeds. Text that is not a recognised true word, such as "maybe",
        // gives false and still returns true.
        b = (0 == string.Compare("true", s, true)) || (0 == string.Compare("yes", s, true)) || (0 == string.Compare("t", s, true)) || (0 == string.Compare("y", s, true)) || (0 == string.Compare("on", s, true)) || (0 == string.Compare("1", s, true));

        return true;
      }

      return false;
    }

    /// <summary>
    /// Output looks like 01:02:03.45 with each part padded to at least two digits.
    /// </summary>
    public static string FomatElapsedTime(uint nElapsedTime)
    {
      uint nRHours, nRMinutes, nRSeconds, nRMiliseconds;

      Util.FomatElapsedTime(nElapsedTime, out nRHours, out nRMinutes, out nRSeconds, out nRMiliseconds);

      // d2 is a minimum width, so a milliseconds value above 99 prints three digits.
      return (string.Format("{0:d2}:{1:d2}:{2:d2}.{3:d2}", nRHours, nRMinutes, nRSeconds, nRMiliseconds));

    }
  }
}
