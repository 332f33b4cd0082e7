/*
 * Reads build information for the running assembly: its four-part version and the compile date
 * stored in a DateBuiltAttribute. The date overloads are layered: the DateTime overload reads the
 * attribute, the seven-output overload splits that date into numbers and strings, and the shorter
 * overloads call it and discard the outputs they don't need. Each method returns false when the
 * information is unavailable.
 */
using System;
using System.Reflection;
using FlamingoNXtNet.UI;
using MIROZO.BuildAttributes;

namespace FlamingoNXtNet
{
    /// <summary>
    /// Sealed class for FlamingoNXt product information
    /// </summary>
    ///
    public sealed class FlamingoNXtBuild
    {
      /// <summary>
      /// Returns the product's assembly version.
      /// </summary>
      public static bool AssemblyVersion(out int iMajor, out int iMajorRevision, out int iBuild, out int iRevision)
      {
        bool bResult = false;

        // Outputs are zeroed first because out parameters must be set on every path, including the
        // early null checks.
        iMajor = 0;
        iMajorRevision = 0;
        iBuild = 0;
        iRevision = 0;

        Assembly ass = Assembly.GetExecutingAssembly();

        if (null != ass)
        {
          AssemblyName name = ass.GetName();

          if (null != name)
          {
            Version ver = name.Version;

            if (null != ver)
            {
              bResult = true;
              iMajor = ver.Major;
              iMajorRevision = ver.Minor;
              // System.Version reports -1 for components not given, so a version like "1.2" yields
              // Build and Revision of -1.
              iBuild = ver.Build;
              iRevision = ver.Revision;
            }
          }
        }

        return bResult;
      }

      /// <summary>
      /// Get Date of Compilation
      /// </summary>
      public static bool GetCompileDate(out System.DateTime date)
      {
        DateBuiltAttribute attr = DateBuiltAttribute.FromExecutingAssembly();

        if(attr == null || !attr.IsValid)
        {
          date = System.DateTime.MinValue;
        }
        else
        {
          date = attr.DateBuilt;
        }
        // Success is decided by comparison with MinValue, so an attribute whose date equals
        // MinValue also counts as failure.
        return (date != System.DateTime.MinValue);
      }

      /// <summary>
      /// Get Date of Compilation
      /// </summary>
      public static bool GetCompileDate(out string sY, out string sM, bool bMixedCaseMonth, out string sD, out int iY, out int iM, out int iD)
      {
        iM = 0;
        iD = 0;
        iY = 0;

        System.DateTime buildDate;

        bool bResult = FlamingoNXtNet.FlamingoNXtBuild.GetCompileDate(out buildDate);

        if(bResult)
        {
          iM = buildDate.Month;
          iD = buildDate.Day;
          iY = buildDate.Year;
        }

        // On failure these become "0", and the month text comes from MonthToString with 0.
        sY = iY.ToString();
        sD = iD.ToString();

        sM = FlamingoNXtNet.Util.MonthToString(iM, bMixedCaseMonth);

        return bResult;
      }
      public static bool GetCompileDate(out string sY, out string sM, bool bMixedCaseMonth, out string sD)
      {
        int iY = 0;
        int iM = 0;
        int iD = 0;

        return GetCompileDate(out sY, out sM, bMixedCaseMonth, out sD, out iY, out iM, out iD);
      }

      public static bool GetCompileDate(out int year, out int month, out int date)
      {
        string monthName, testDate;

        // Both string outputs go into one discarded local, so only the numeric results matter.
        return GetCompileDate(out testDate, out monthName, false, out testDate, out year, out month, out date);
      }
    }
}
