using System;

namespace Flamingo.Diagnostics
{
  /// <summary>
  /// Debug output of the library: lines go to the attached debug listeners.
  /// </summary>
  public static class Debug
  {
    public static void WriteLine(string text)
    {
      System.Diagnostics.Debug.WriteLine(text);
    }

    /// <summary>
    /// Writes the message and stack of the exception and of each inner exception.
    /// </summary>
    public static void WriteException(Exception exception)
    {
      for (var it = exception; it != null; it = it.InnerException)
      {
        WriteLine(it.Message);
        WriteLine(it.StackTrace);
      }
    }
  }
}
