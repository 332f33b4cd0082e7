internal static partial class FlamingoBuildConstants
{
  /// <summary>
  /// Keep VERSION_STRING in step with the split constants: its leading "5.0" matches
  /// MAJOR_MINOR_VERSION_STRING, MAJOR_VERSION 5 and MINOR_VERSION 0.
  /// </summary>
  public const string VERSION_STRING = "5.0.18100.1000";
  public const string MAJOR_MINOR_VERSION_STRING = "5.0";
  public const string MAJOR_VERSION_STRING = "5";
  public const int MAJOR_VERSION = 5;
  public const int SVN_VERSION = 1010;
  public const int MINOR_VERSION = 0;
  public const int YEAR = 2018;
  public const int MONTH = 4;
  public const int DAY_OF_MONTH = 10;
  public const int HOUR = 1;
  public const int MINUTE = 0;
  public const bool PRE_RELEASE = false;
}
