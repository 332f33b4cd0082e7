/*
 * Writes plain-text debug messages to a timestamped file in a folder on the user's desktop. The
 * file is opened by the constructor or by setting Enabled to true, and closed by setting Enabled
 * to false or by calling Dispose; while it is closed, WriteLine and Flush do nothing. Errors while
 * opening or closing are caught and passed to Util instead of being thrown, so a failed Create
 * leaves logging disabled.
 */
using System;
using System.Runtime.InteropServices;

namespace FlamingoNXtNet
{
    internal class FlamingoDebugLogFile : IDisposable
    {
        private readonly string m_log_prefix;

        // ReSharper disable once InconsistentNaming
        private System.IO.StreamWriter m_log_file_stream;

        public FlamingoDebugLogFile(string logPrefix, bool createLogFile)
        {
            m_log_prefix = logPrefix;

            // When createLogFile is false, nothing is written until Enabled is set to true.
            if (createLogFile)
                Create();
        }

        public bool Enabled
        {
            get { return m_log_file_stream != null; }
            set
            {
                // Create does nothing when a stream is already open, so setting true twice keeps
                // the same file.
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
                // The null check makes repeated Close or Dispose calls harmless.
                if (m_log_file_stream != null)
                {
                    m_log_file_stream.Flush();
                    m_log_file_stream.Close();
                    m_log_file_stream.Dispose();
                    // Clearing the field makes Enabled report false and lets a later Create open a
                    // new file.
                    m_log_file_stream = null;
                }
            }
            catch (Exception ex)
            {
                Util.DebugWriteException(ex);
            }
        }

        public void Flush()
        {
            if (m_log_file_stream != null)
                m_log_file_stream.Flush();
        }

        public static string LogFileFolder
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + System.IO.Path.DirectorySeparatorChar + "Flamingo nXt Render Logs"; }
        }

        private void Create()
        {
            try
            {
                if (m_log_file_stream == null)
                {
                    if (!System.IO.Directory.Exists(LogFileFolder))
                        System.IO.Directory.CreateDirectory(LogFileFolder);

                    DateTime now = DateTime.Now;

                    // Each time part is zero padded, the year to four digits and the milliseconds
                    // to three, so file names with the same prefix sort by creation time.
                    string sz_file_path =
                        string.Format("{0}{1}" + m_log_prefix + "{2:d4}_{3:d2}_{4:d2}_{5:d2}_{6:d2}_{7:d2}_{8:d3}.txt",
                            LogFileFolder,
                            System.IO.Path.DirectorySeparatorChar,
                            now.Year,
                            now.Month,
                            now.Day,
                            now.Hour,
                            now.Minute,
                            now.Second,
                            now.Millisecond);
                    
                    // CreateText overwrites any existing file with the same name.
                    m_log_file_stream = System.IO.File.CreateText(sz_file_path);
                  }
            }
            catch (Exception ex)
            {
                Util.PrintExceptionMessage(ex);
            }
        }

        public void WriteLine(string message)
        {
            // The writer buffers lines, so call Flush to push them to disk before the log is
            // closed.
            if (m_log_file_stream != null)
            {
                m_log_file_stream.WriteLine(message);
            }
        }

        public void WriteLineWithResult(string message, int result)
        {
            // Appends the integer after the message, for example "Render Returning: 0".
            WriteLine(message + " Returning: " + result);
        }
    }
}
