/*
 * Writes diagnostic text to a log file on the desktop, and logging is on only while that file
 * exists. The Enabled setter creates or deletes the file to switch logging on or off. The first
 * WriteLine of each session announces the path on the Rhino command line, deletes any existing
 * file and starts the new one with a timestamp header. All file errors are swallowed, so logging
 * never throws to callers.
 */
using System;
using System.Globalization;
using System.IO;
using Flamingo.Diagnostics;
using Rhino;

namespace Flamingo
{
  public static class Log
  {
    #region private static variables

    /// <summary>
    /// True while the next WriteLine starts a new session; the Enabled setter sets it back to true.
    /// </summary>
    private static bool g_first_time = true;
    private static string g_file_name;

    #endregion

    public static void WriteException(Exception exception)
    {
      // Walks the inner-exception chain from the outermost exception inward, writing each message
      // followed by its stack trace.
      for (var it = exception; it != null; it = it.InnerException)
      {
        WriteLine(it.Message);
        WriteLine(it.StackTrace);
      }
    }

    public static void WriteLine(string text)
    {
      // A missing log file turns every call into a no-op.
      if (!Enabled)
        return;

      if (g_first_time)
      {
        RhinoApp.WriteLine("Writing to Flamingo log file: " + FileName);
        try
        {
          // Starts each session with a fresh file, so entries from earlier runs are discarded.
          if (File.Exists(FileName))
            File.Delete(FileName);
        }
        catch (Exception)
        {

        }
      }

      try
      {
        using (var sw = File.AppendText(FileName))
        {
          if (g_first_time)
            sw.WriteLine(Header);

          sw.WriteLine(text);
        }
      }
      catch (Exception)
      {

      }

      // Cleared even when the write failed, so the header is attempted only once per session.
      g_first_time = false;
    }

    public static string FileName
    {
      get { return g_file_name ?? (g_file_name = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "Flamingo.log.txt")); }
    }

    private static string Header
    {
      get
      {
        // Fixed en-us culture with the "F" full date/time pattern, so the header reads the same
        // whatever the user's locale.
        var ci = new CultureInfo("en-us");
        return DateTime.Now.ToString("F", ci);
      }
    }

    #region public static properties

    public static bool Enabled
    {
      get { return File.Exists(FileName); }
      set
      {
        try
        {
          // Enabling creates the file with a header, and disabling deletes it; both reset the
          // session flag, so the next WriteLine recreates the file.
          if (value && !File.Exists(FileName))
          {
            File.WriteAllText(FileName, Header);
            g_first_time = true;
          }
          else
          if (!value && File.Exists(FileName))
          {
            File.Delete(FileName);
            g_first_time = true;
          }
        }
        catch (Exception exception)
        {
          Debug.WriteLine(exception.Message);
          Debug.WriteLine(exception.StackTrace);
        }
      }
    }

    #endregion
  }
}
