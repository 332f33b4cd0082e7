using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace FlamingoNXtNet
{
  /// <summary>
  /// The folder a link (a reparse point) leads to, read with readlink; Target is empty when the
  /// path is no link or its target cannot be read.
  /// </summary>
  public class FlamingoNXtReparsePoint
  {
    [DllImport("libc", SetLastError = true)]
    private static extern int readlink(string path, byte[] buffer, int size);

    private readonly string m_sTarget = string.Empty;

    public FlamingoNXtReparsePoint(string path)
    {
      try
      {
        string link = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        byte[] buffer = new byte[4096];
        int length = readlink(link, buffer, buffer.Length);
        if (length > 0)
        {
          string target = Encoding.UTF8.GetString(buffer, 0, length);
          m_sTarget = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(link) ?? string.Empty, target));
        }
      }
      catch
      {
      }
    }

    public string Target
    {
      get { return m_sTarget; }
    }
  }
}
