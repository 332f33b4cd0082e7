/*
 * Writes optional text log lines to a time-stamped file in a folder on the desktop. A file is
 * opened by the constructor when asked, or by setting Enabled to true. It is closed by Dispose or
 * by setting Enabled to false. WriteLine and WriteLineWithResult do nothing while no file is open.
 * Errors while opening go to Util.PrintExceptionMessage, errors while closing are swallowed, and
 * neither reaches the caller.
 */
using System;
using System.IO;

namespace FlamingoNXtNet
{
  class FlamingoDebugLogFile : IDisposable
  {
    private string m_logPrefix;
    private StreamWriter m_LogFileStream = null;

    public FlamingoDebugLogFile(string logPrefix, bool createLogFile)
    {
      m_logPrefix = logPrefix;
      if (createLogFile) Create();
    }


    public bool Enabled
    {
      // Reports whether a stream is open right now, not the last value assigned, so a true
      // assignment whose file creation failed still reads back false.
      get { return !(null == m_LogFileStream); }
      set
      {
        if (value)
          Create();
        else
          Close();
      }
    }


    public void Dispose()
    {
      Close();
    }

    private void Close()
    {
      try
      {
        // The null check lets Close run any number of times, so calling Dispose after Enabled was
        // set to false does nothing.
        if (m_LogFileStream != null)
        {
          m_LogFileStream.Flush();
          m_LogFileStream.Close();
          m_LogFileStream.Dispose();
          // Clearing the field lets a later Create open a fresh file instead of treating the old
          // one as open.
          m_LogFileStream = null;
        }
      }
      catch
      {
      }
    }
    public void Flush()
    {
      if (m_LogFileStream != null)
        m_LogFileStream.Flush();
    }

    public static String LogFileFolder
    {
      get
      {
        return Environment.GetFolderPath(Environment.SpecialFolder.Desktop)
            + Path.DirectorySeparatorChar + "Flamingo nXt Render Logs";
      }
    }

    //
    // summary:
    //	creates a time stamped log file in the log file folder when none is open yet.
    //
    private void Create()
    {
      try
      {
        // A file is only created when none is open, so setting Enabled to true twice keeps writing
        // to the same file.
        if (m_LogFileStream == null)
        {
          string logPath = LogFileFolder;
          if (!Directory.Exists(logPath))
          {
            Directory.CreateDirectory(logPath);
          }

          DateTime now = DateTime.Now;
          // The name is the prefix followed by a four-digit year, then two-digit month, day, hour,
          // minute and second, then three-digit milliseconds, all joined by underscores. The
          // prefix is spliced into the format string itself, so it must not contain braces.
          string filePath = string.Format("{0}{1}" + m_logPrefix + "{2:d4}_{3:d2}_{4:d2}_{5:d2}_{6:d2}_{7:d2}_{8:d3}.txt",
                  LogFileFolder,
                  Path.DirectorySeparatorChar, // "\\"
                  now.Year,
                  now.Month,
                  now.Day,
                  now.Hour,
                  now.Minute,
                  now.Second,
                  now.Millisecond);
          m_LogFileStream = File.CreateText(filePath);
        }
      }
      catch (Exception e)
      {
        Util.PrintExceptionMessage(e);
      }
    }

    private string LogFileTimeString
    {
      get
      {
        DateTime now = DateTime.Now;
        // Produces hour:minute:second:milliseconds followed by a trailing space.
        return string.Format("{0:d2}:{1:d2}:{2:d2}:{3:d3} ", now.Hour, now.Minute, now.Second, now.Millisecond);
      }
    }

    public void WriteLine(string message)
    {
      if (m_LogFileStream != null)
      {
        m_LogFileStream.WriteLine(message);
      }
    }

    public void WriteLineWithResult(string message, int result)
    {
      WriteLine(message + " Returning: " + result);
    }
  }
}
