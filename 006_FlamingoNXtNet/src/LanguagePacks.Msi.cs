using System;
using System.Runtime.InteropServices;
using System.Text;

namespace FlamingoNXtNet
{
  static internal partial class LanguagePacks
  {
    /// <summary>
    /// Every Windows Installer call here returns 0 for success. Any other status leads to null.
    /// </summary>
    [DllImport("msi.dll", CharSet = CharSet.Unicode)]
    private static extern uint MsiOpenDatabase(string szDatabasePath, IntPtr szPersist, out IntPtr phDatabase);

    [DllImport("msi.dll", CharSet = CharSet.Unicode)]
    private static extern uint MsiDatabaseOpenView(IntPtr hDatabase, string szQuery, out IntPtr phView);

    [DllImport("msi.dll")]
    private static extern uint MsiViewExecute(IntPtr hView, IntPtr hRecord);

    [DllImport("msi.dll")]
    private static extern uint MsiViewFetch(IntPtr hView, out IntPtr hRecord);

    [DllImport("msi.dll", CharSet = CharSet.Unicode)]
    private static extern uint MsiRecordGetString(IntPtr hRecord, uint iField, StringBuilder szValueBuf, ref uint pcchValueBuf);

    [DllImport("msi.dll")]
    private static extern uint MsiCloseHandle(IntPtr hAny);

    [DllImport("msi.dll")]
    private static extern IntPtr MsiCreateRecord(uint cParams);

    [DllImport("msi.dll", CharSet = CharSet.Unicode)]
    private static extern uint MsiRecordSetString(IntPtr hRecord, uint iField, string szValue);

    /// <summary>
    /// A property of an MSI file's Property table (read with the Windows Installer), or null when
    /// the file or the property cannot be read.
    /// </summary>
    static private string GetMSIProperty(string msi_file, string property)
    {
      IntPtr database = IntPtr.Zero, view = IntPtr.Zero, record = IntPtr.Zero, parameters = IntPtr.Zero;
      try
      {
        // MSIDBOPEN_READONLY is 0.
        if (MsiOpenDatabase(msi_file, IntPtr.Zero, out database) != 0)
          return null;
        // The property name is bound to the query's ? marker through this record and is never
        // pasted into the SQL text.
        parameters = MsiCreateRecord(1);
        // The checks stop at the first failure. A property missing from the table makes the fetch
        // fail, and the result is null.
        if (MsiRecordSetString(parameters, 1, property) != 0
            || MsiDatabaseOpenView(database, "SELECT `Value` FROM `Property` WHERE `Property` = ?", out view) != 0
            || MsiViewExecute(view, parameters) != 0
            || MsiViewFetch(view, out record) != 0)
          return null;
        // Holds 256 characters, and the length is passed in and out. A longer value makes the call
        // fail with more-data, and the result is null.
        uint length = 256;
        StringBuilder value = new StringBuilder((int)length);
        return MsiRecordGetString(record, 1, value, ref length) == 0 ? value.ToString() : null;
      }
      catch (Exception)
      {
        return null;
      }
      finally
      {
        // Handles are closed in the reverse order of opening. Those never opened are still zero
        // and are skipped.
        foreach (IntPtr handle in new IntPtr[] { record, parameters, view, database })
          if (handle != IntPtr.Zero)
            MsiCloseHandle(handle);
      }
    }
  }
}
