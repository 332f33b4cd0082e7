/*
 * Build identification constants: version strings and numbers, a revision number, a build
 * timestamp and a pre-release flag, all compiled in as const values.
 */
namespace Flamingo
{
  internal static class FlamingoBuildConstants
  {
    /// <summary>
    /// Its leading "5.5" repeats the separate major and minor values below, so these are kept in
    /// step by hand.
    /// </summary>
    public const string VERSION_STRING = "5.5.18353.6521";
    public const string MAJOR_MINOR_VERSION_STRING = "5.5";
    public const string MAJOR_VERSION_STRING = "5";
    public const int MAJOR_VERSION = 5;
    public const int SVN_VERSION = 1010;
    public const int MINOR_VERSION = 5;
    public const int YEAR = 2018;
    public const int MONTH = 12;
    public const int DAY_OF_MONTH = 19;
    public const int HOUR = 6;
    public const int MINUTE = 52;
    public const bool PRE_RELEASE = false;
  }
}
