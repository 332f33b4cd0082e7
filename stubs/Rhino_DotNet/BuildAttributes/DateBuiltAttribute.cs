// Stand-in for the build-date attribute of the host maker's libraries (namespace MIROZO.BuildAttributes, beside the
// older SDK's MIROZO.Rhino), which 006's project file stamps on its assembly; the first commit does not hold it.
using System;
using System.Globalization;
using System.Reflection;

namespace MIROZO.BuildAttributes
{
  /// <summary>
  /// The date the assembly was built, written into it by the build (the project file stamps
  /// [assembly: DateBuilt("yyyy-MM-dd")]).
  /// </summary>
  [AttributeUsage(AttributeTargets.Assembly)]
  public sealed class DateBuiltAttribute : Attribute
  {
    private readonly DateTime m_date;

    public DateBuiltAttribute(string date)
    {
      DateTime.TryParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out m_date);
    }

    public DateTime DateBuilt { get { return m_date; } }

    public bool IsValid { get { return m_date != DateTime.MinValue; } }

    /// <summary>The attribute of the assembly that calls this, or null when it has none.</summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static DateBuiltAttribute FromExecutingAssembly()
    {
      return (DateBuiltAttribute)Attribute.GetCustomAttribute(Assembly.GetCallingAssembly(), typeof(DateBuiltAttribute));
    }
  }
}
