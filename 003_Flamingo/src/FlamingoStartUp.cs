/*
 * Builds the plug-in's start-up flag set from an optional text file on the user's desktop. The
 * text is lowercased and searched by substring, so keywords can appear in any case, order or
 * separation. A missing, blank or unreadable file, or text containing "all" anywhere, yields every
 * bit set. Text containing "remove" starts from All and clears each named flag, and any other text
 * starts from zero and sets only the named flags.
 */
using System.Globalization;

namespace Flamingo
{
  /// <summary>
  /// Static class that handles all concerns during start-up of the plug-in
  /// </summary>
  internal static class FlamingoStartUp
  {
    /// <summary>
    /// This enum allows to re-create the "classic" start-up behaviour.
    /// </summary>
    [System.Flags]
    internal enum StartUpOptions : uint
    {
      /// <summary>
      /// Bit 0x4 belongs to no member, and All sets every bit, including the unnamed ones.
      /// </summary>
      Splash = 0x00000001,
      Help = 0x00000002,
      Libraries = 0x00000008,
      CreateShorcuts = 0x00000010,
      RegisterLegacyPlugIn = 0x00000020,
      InternetExplorerConfiguration = 0x00000040,
      LibraryProgress = 0x00000080,

      /// <summary>
      /// No keyword in GetStartUpOptions names ShellExtension, so it is set only by All or kept in
      /// remove mode.
      /// </summary>
      ShellExtension = 0x00000100,

      All = 0xFFFFFFFF
    }

    #region statics
    /// <summary>Reads the start-up options from a text file on the desktop.</summary>
    internal static FlamingoStartUp.StartUpOptions GetStartUpOptions()
    {
      try
      {
        var filename = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), "FlamingoStartUp.txt");
        if (!System.IO.File.Exists(filename))
          return FlamingoStartUp.StartUpOptions.All;

        var options = System.IO.File.ReadAllText(filename);
        if (string.IsNullOrWhiteSpace(options))
          return FlamingoStartUp.StartUpOptions.All;

        options = options.ToLower(CultureInfo.InvariantCulture);
        // Checked before remove, so "remove all" gives All; any word containing these letters,
        // such as "small", also matches.
        if (options.Contains("all"))
          return FlamingoStartUp.StartUpOptions.All;

        var result = (FlamingoStartUp.StartUpOptions)0;
        if (options.Contains("remove"))
        {
          // Specify all and remove the ones specified in the list
          result = FlamingoStartUp.StartUpOptions.All;
          // Example: "remove splash help" gives 0xFFFFFFFC, every bit except Splash and Help.
          if(options.Contains("splash"))
            result &= ~StartUpOptions.Splash;
          if(options.Contains("help"))
            result &= ~StartUpOptions.Help;
          if(options.Contains("libraries"))
            result &= ~StartUpOptions.Libraries;
          if(options.Contains("createshorcuts"))
            result &= ~StartUpOptions.CreateShorcuts;
          if(options.Contains("registerlegacyplugin"))
            result &= ~StartUpOptions.RegisterLegacyPlugIn;
          if(options.Contains("internetexplorerconfiguration"))
            result &= ~StartUpOptions.InternetExplorerConfiguration;
          if(options.Contains("libraryprogress"))
            result &= ~StartUpOptions.LibraryProgress;

          return result;
        }
        else
        {
          // Explicitly add options
          if (options.Contains("splash"))
            result |= FlamingoStartUp.StartUpOptions.Splash;
          if (options.Contains("help"))
            result |= FlamingoStartUp.StartUpOptions.Help;
          if (options.Contains("libraries"))
            result |= FlamingoStartUp.StartUpOptions.Libraries;
          if (options.Contains("createshorcuts"))
            result |= FlamingoStartUp.StartUpOptions.CreateShorcuts;
          if (options.Contains("registerlegacyplugin"))
            result |= FlamingoStartUp.StartUpOptions.RegisterLegacyPlugIn;
          if (options.Contains("internetexplorerconfiguration"))
            result |= FlamingoStartUp.StartUpOptions.InternetExplorerConfiguration;
          if (options.Contains("libraryprogress"))
            result |= FlamingoStartUp.StartUpOptions.LibraryProgress;
          return result;
        }
      }
      catch
      {
        // Any exception, such as a failed read, falls back to All.
        return FlamingoStartUp.StartUpOptions.All;
      }
    }
    #endregion
  }
}
