/*
 * Reads an optional FlamingoStartUp.txt from the user's desktop and turns its text into a
 * StartUpOptions bit set. Every bit is set when the file is missing, blank or unreadable, or when
 * its text mentions all. If the text contains remove, the named features are cleared from the full
 * set; otherwise only the named features are enabled.
 */
using System;
using System.Globalization;
using System.IO;

namespace Flamingo
{
  static class FlamingoStartUp
  {
    /// <summary>
    /// StartUpOptions Flag Enumeration for StartUp Configuration
    /// </summary>
    [System.Flags]
    internal enum StartUpOptions : uint
    {
      /// <summary>
      /// Each feature owns one bit, so features combine with bitwise OR and are tested separately;
      /// All sets all 32 bits, including bits no feature uses.
      /// </summary>
      Splash = 1u << 0,
      Help = 1u << 1,
      DropTarget = 1u << 2,
      Libraries = 1u << 3,
      CreateShorcuts = 1u << 4,
      RegisterLegacyPlugIn = 1u << 5,
      InternetExplorerConfiguration = 1u << 6,
      LibraryProgress = 1u << 7,
      ShellExtension = 1u << 8,
      All = uint.MaxValue,
    }

    /// <summary>
    /// Allows or denies specific startup configuration based on file from desktop
    /// </summary>
    /// <returns>requested StartUpOptions</returns>
    internal static StartUpOptions GetStartUpOptions()
    {
      try
      {
        //From Desktop: FlamingoStartUp.txt
        //Contains: [empty] | [removeAll] | [removeLibraries] | [removeCreateShortcuts] | [removeRegisterLegacyPlugIn] | [removeInternetExplorerConfiguration] | [removeLibraryProgress] | [removeHelp] | [removeDropTarget] | [removeSplash]

        string startUpFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "FlamingoStartUp.txt");

        if (!File.Exists(startUpFilePath))
          return StartUpOptions.All;

        string strText = File.ReadAllText(startUpFilePath);

        if (string.IsNullOrWhiteSpace(strText))
          return StartUpOptions.All;

        // Matching is by substring on the lowercased text, so separators, brackets and order do
        // not matter, and text containing all anywhere returns All before any other word is
        // checked.
        strText = strText.ToLower(CultureInfo.InvariantCulture);
        if (strText.Contains("all"))
          return StartUpOptions.All;

        StartUpOptions options = 0;

        // One occurrence of remove makes the whole file subtractive: removeSplash removeHelp gives
        // All with bits 0 and 1 cleared, which is 0xFFFFFFFC.
        if (strText.Contains("remove"))
        {
          options = StartUpOptions.All;

          if (strText.Contains("splash")) options &= ~StartUpOptions.Splash;
          if (strText.Contains("help")) options &= ~StartUpOptions.Help;
          if (strText.Contains("droptarget")) options &= ~StartUpOptions.DropTarget;
          if (strText.Contains("libraries")) options &= ~StartUpOptions.Libraries;
          if (strText.Contains("createshorcuts")) options &= ~StartUpOptions.CreateShorcuts;
          if (strText.Contains("registerlegacyplugin")) options &= ~StartUpOptions.RegisterLegacyPlugIn;
          if (strText.Contains("internetexplorerconfiguration")) options &= ~StartUpOptions.InternetExplorerConfiguration;
          if (strText.Contains("libraryprogress")) options &= ~StartUpOptions.LibraryProgress;

          return options;
        }

        // Without remove, the result starts at zero and gains only the listed features: splash
        // libraries gives 1 | 8 = 9, and text naming none of them gives 0.
        if (strText.Contains("splash")) options |= StartUpOptions.Splash;
        if (strText.Contains("help")) options |= StartUpOptions.Help;
        if (strText.Contains("droptarget")) options |= StartUpOptions.DropTarget;
        if (strText.Contains("libraries")) options |= StartUpOptions.Libraries;
        if (strText.Contains("createshorcuts")) options |= StartUpOptions.CreateShorcuts;
        if (strText.Contains("registerlegacyplugin")) options |= StartUpOptions.RegisterLegacyPlugIn;
        if (strText.Contains("internetexplorerconfiguration")) options |= StartUpOptions.InternetExplorerConfiguration;
        if (strText.Contains("libraryprogress")) options |= StartUpOptions.LibraryProgress;

        return options;
      }
      catch { }

      // Any exception while locating or reading the file ends up here and falls back to All.
      return StartUpOptions.All;
    }
  }
}
