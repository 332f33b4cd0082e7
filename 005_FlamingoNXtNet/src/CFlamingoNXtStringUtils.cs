/*
 * Converts text fields to numbers, points, vectors, rectangles, colors and booleans, and formats
 * an elapsed time as text. Each To method returns true on success and writes its result through an
 * out or ref parameter. The ref variants assign only after every part has parsed, so on false the
 * caller's value is left as it was and can serve as a default. The numeric converters treat blank
 * input as zero and succeed, while the point, vector and rectangle parsers reject blank input.
 * ToOn3DVector reuses ToOn3DPoint, and the color pair maps Color.Empty and null or empty text onto
 * each other.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using Rhino.Geometry;
using Rhino.UI;

namespace FlamingoNXtNet
{
    public class CFlamingoNXtStringUtils
    {
        /// <summary>
        /// Null, empty or whitespace-only text counts as 0 and succeeds; any other text is decided
        /// by int.TryParse with the current culture, which leaves i at 0 when it fails.
        /// </summary>
        public static bool ToInt(
          string s, out int i)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                i = 0;
                return true;
            }

            return int.TryParse(s, out i);
        }     

        /// <summary>
        /// Unlike ToInt, only null or empty text counts as 0; whitespace-only text reaches
        /// uint.TryParse, which rejects it, so "  " returns false, and so does "-1".
        /// </summary>
        public static bool ToUInt(string s, out uint ui)
        {
            if (string.IsNullOrEmpty(s))
            {
                ui = 0;
                return true;
            }

            return uint.TryParse(s, out ui);
        }

        /// <summary>
        /// Blank text gives 0.0 and true. For example, "1,5" fails the invariant parse, because
        /// NumberStyles.Float allows no group separator, and then succeeds as 1.5 where the current
        /// culture uses a decimal comma.
        /// </summary>
        public static bool ToDouble(
          string s,
          out double d)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                d = 0.0;
                return true;
            }

            // The invariant culture first, as the light user data writes its numbers, then the current one.
            return (double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) || double.TryParse(s.Trim(), out d));
        }

        /// <summary>
        /// Parses through ToOn3DPoint on a point seeded from v and copies the coordinates back only
        /// on success, so v keeps its value on failure.
        /// </summary>
        public static bool ToOn3DVector(
          string s,
          ref Vector3d v)
        {
            Point3d pt = new Point3d(v.X, v.Y, v.Z);
            if (!CFlamingoNXtStringUtils.ToOn3DPoint(s, ref pt))
                return false;
            v.X = pt.X;
            v.Y = pt.Y;
            v.Z = pt.Z;
            return true;
        }

        /// <summary>
        /// Expects three comma-separated numbers read with the invariant culture, e.g. "1.5, 2, -3"
        /// gives (1.5, 2, -3).
        /// </summary>
        public static bool ToOn3DPoint(
          string s,
          ref Point3d pt)
        {
            if (string.IsNullOrWhiteSpace(s))
                return false;
            s = s.Trim();
            // A missing comma (-1) and a comma in first position (0) both fail, so the first
            // number cannot be empty.
            int length = s.IndexOf(',');
            if (length <= 0)
                return false;
            double d1;
            string s1 = s.Substring(0, length);
            char[] trimChars = new char[0];
            s1.TrimEnd(trimChars);
            // The remainder after the first comma must still hold the second and third numbers.
            s = s.Substring(length + 1);
            s.TrimStart();
            if (string.IsNullOrEmpty(s))
                return false;
            length = s.IndexOf(',');
            if (length <= 0)
                return false;
            string s2 = s.Substring(0, length);
            double d2;
            // Everything after the second comma becomes the third number.
            string s3 = s.Substring(length + 1);
            s2.TrimEnd();
            s3.TrimStart();
            // Whitespace-only parts are rejected here, e.g. "1, ,3" fails on the second part.
            if (string.IsNullOrWhiteSpace(s1) || string.IsNullOrWhiteSpace(s2) || string.IsNullOrWhiteSpace(s3))
                return false;            
            double d3;
            // NumberStyles.Float accepts the spaces left around each part, so " 2" parses as 2;
            // all three must parse before pt is assigned.
            if (!(double.TryParse(s1, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d1) &&
                  double.TryParse(s2, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d2) &&
                  double.TryParse(s3, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d3)))
                return false;            

            pt.X = d1;
            pt.Y = d2;
            pt.Z = d3;

            return true;
        }

        /// <summary>
        /// Parses "x,y" integers, e.g. "10, 20" gives (10, 20); int.TryParse uses the current
        /// culture, and its default style allows surrounding spaces.
        /// </summary>
        public static bool ToPoint(string s, ref System.Drawing.Point pt)
        {
            if (string.IsNullOrWhiteSpace(s))
                return false;
            s = s.Trim();
            int length = s.IndexOf(',');
            if (length <= 0)
                return false;
            string s1 = s.Substring(0, length);
            string s2 = s.Substring(length + 1);
            char[] trimChars = new char[0];
            s1.TrimEnd(trimChars);
            s2.TrimStart();
            // Catches a trailing comma, e.g. "10,", which leaves s2 empty.
            if (string.IsNullOrEmpty(s1) || string.IsNullOrEmpty(s2))
                return false;
            int x;
            int y;
            if (!(int.TryParse(s1, out x) && int.TryParse(s2, out y)))
                return false;
            pt.X = x;
            pt.Y = y;
            return true;
        }
        
        /// <summary>
        /// Converts through the Color type converter, so any text that converter accepts is
        /// allowed. Null or empty text gives Color.Empty, and so does any conversion exception,
        /// which is logged.
        /// </summary>
        public static Color ColorFromString( string s )
        {
            Color result = Color.Empty;

            if (string.IsNullOrEmpty(s))
                return result;

            try
            {
                TypeConverter converter = TypeDescriptor.GetConverter(Color.Empty);
                if (null != converter)
                    result = (Color)converter.ConvertFromString(s);                
            }
            catch (Exception ex)
            {
                FlamingoNXtNet.Util.PrintExceptionMessage(ex, string.Format(
                    Localization.LocalizeString("Flamingo color from string exception \"{0}\"", 741),s) );
            }
            
            return result;
        }
        
        /// <summary>
        /// Color.Empty gives null, the inverse of ColorFromString's handling of null text; a
        /// converter exception is logged and also gives null.
        /// </summary>
        public static string ColorToString( Color c )
        {
            if (c == Color.Empty)
                return null;

            try
            {
                TypeConverter converter = TypeDescriptor.GetConverter(Color.Empty);
                if (null != converter)
                    return converter.ConvertToString(c);
            }
            catch (Exception ex)
            {
                FlamingoNXtNet.Util.PrintExceptionMessage(ex, Localization.LocalizeString("Flamingo color to string general exception", 742));                
            }
                        
            return null;
        }

        /// <summary>
        /// Reads four comma-separated integers as left, top, right and bottom, not as width and
        /// height: "10,20,110,70" gives a rectangle at (10, 20) that is 100 wide and 50 high. A
        /// part that fails to parse, such as a fourth part holding another comma, returns false and
        /// leaves rect as it was.
        /// </summary>
        public static bool ToRect(string s, ref System.Drawing.Rectangle rect )
        {
            if (string.IsNullOrWhiteSpace(s))
                return false;

            s = s.Trim();

            // Each segment is cut at the next comma; a comma at index 0 of the remaining text
            // means an empty field and fails.
            int iComma = s.IndexOf(',');
            if (iComma <= 0)
                return false;
                    
            string s1 = s.Substring(0, iComma);
            char[] trimChars = new char[0];
            s1.TrimEnd(trimChars);

            s = s.Substring(iComma + 1);
            s.TrimStart();
            if (string.IsNullOrEmpty(s))
                return false;

            iComma = s.IndexOf(',');
            if (iComma <= 0)
                return false;

            string s2 = s.Substring(0, iComma);
            s2.TrimEnd(trimChars);
            
            s = s.Substring(iComma + 1);
            s.TrimStart();
            if (string.IsNullOrEmpty(s))
                return false;

            iComma = s.IndexOf(',');
            if (iComma <= 0)
                return false;

            string s3 = s.Substring(0, iComma);
            s3.TrimEnd(trimChars);
            string s4 = s.Substring(iComma + 1);
            s4.TrimStart(trimChars);
            if (string.IsNullOrEmpty(s4))
                return false;

            int left, top, right, bottom;
            if ( !( int.TryParse(s1, out left) && 
                    int.TryParse(s2, out top) && 
                    int.TryParse(s3, out right) && 
                    int.TryParse(s4, out bottom) ))
                return false;

            rect = System.Drawing.Rectangle.FromLTRB(left, top, right, bottom);
            return true;
        }

        /// <summary>
        /// Null returns false and leaves b unchanged. Any other text is accepted and sets b, which
        /// is true only for "true", "yes", "t", "y", "on" or "1" in any letter case. The text is
        /// not trimmed, so " yes" and "no" both give false while the method returns true.
        /// </summary>
        public static bool ToBool(string s, ref bool b)
        {
            if (null == s)
                return false;

            b = (0 == string.Compare("true", s, StringComparison.OrdinalIgnoreCase) ||
                 0 == string.Compare("yes", s, StringComparison.OrdinalIgnoreCase) ||
                 0 == string.Compare("t", s, StringComparison.OrdinalIgnoreCase) ||
                 0 == string.Compare("y", s, StringComparison.OrdinalIgnoreCase) ||
                 0 == string.Compare("on", s, StringComparison.OrdinalIgnoreCase) ||
                 0 == string.Compare("1", s, StringComparison.OrdinalIgnoreCase));

            return true;
        }

        /// <summary>
        /// Util.FomatElapsedTime splits the value into hour, minute, second and centisecond parts,
        /// and each part prints with at least two digits: parts 1, 2, 3, 4 give "01:02:03.04".
        /// </summary>
        public static string FomatElapsedTime(UInt32 nElapsedTime)
        {
            UInt32 hour, minute, second, centisecond;
            Util.FomatElapsedTime(nElapsedTime, out hour, out minute, out second, out centisecond);
            return String.Format("{0:d2}:{1:d2}:{2:d2}.{3:d2}", hour, minute, second, centisecond);
        }
    }
}
