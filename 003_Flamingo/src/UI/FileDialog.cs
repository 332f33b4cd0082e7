/*
 * Asks the user for a path to one fixed kind of file, either through a Windows open/save dialog or
 * as a string typed on the command line, and remembers where the last successful choice was made.
 * Each per-type public method copies a directory from Settings.Directories into a local. It passes
 * that local, together with the type's static last-file field, by reference into
 * GetFileNameHelper. It then writes the directory back, so the next call for that type starts
 * where the last successful one ended. GetFileNameHelper hands off to GetFileNameString when no
 * dialog is wanted, while the bitmap and texture-set methods build their own dialogs without the
 * helper.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Flamingo.Geometry;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Runtime;
using Rhino.UI;

namespace Flamingo.UI
{
  /// <summary>
  /// File dialog utilities
  /// </summary>
  public static class FileDialog
  {
    /// <summary>
    /// Last file name chosen successfully for HDR images; GetFileNameHelper overwrites it on
    /// success and falls back to it when the caller gives no default name. Starts null.
    /// </summary>
    private static string g_default_hdr_file_name;

    /// <summary>
    /// Same role as the HDR field, for EXR files.
    /// </summary>
    private static string g_default_exr_file_name;

    /// <summary>
    /// Same role, for the native image format.
    /// </summary>
    private static string g_default_native_file_file_name;

    /// <summary>
    /// Same role, for lighting scheme files; it starts empty rather than null, which the helper's
    /// IsNullOrEmpty checks treat alike.
    /// </summary>
    private static string g_default_lighting_schemes_file_name = "";

    /// <summary>
    /// Same role, for IES files, also starting empty.
    /// </summary>
    private static string g_default_ies_file_name = "";

    /// <summary>
    /// Command-line path: RhinoGet.GetString shows the default as the starting text and returns the
    /// typed string through sName, and any result other than Success is passed straight back with
    /// sFileName left null.
    /// </summary>
    private static Result GetFileNameString(string sDefFileName, string sExt, bool bOpen, out string sFileName)
    {
      sFileName = null;
      string prompt = bOpen ? Localization.LocalizeString("File to read", 40) : Localization.LocalizeString("Save file name", 41);
      string sName = sDefFileName;
      Result rc = RhinoGet.GetString(prompt, false, ref sName);
      if (rc != Result.Success)
        return rc;
      if (rc == Result.Nothing)
        sFileName = sDefFileName;
      else
      {
        sFileName = sName;
        // Appends sExt unless the name already ends with it, ignoring case. With ".hdr", "abc"
        // becomes "abc.hdr", "scene" ends in "cene" and becomes "scene.hdr", and "a.HDR" is kept
        // as is.
        if (!string.IsNullOrEmpty(sExt))
        {
          // Keeps the Substring below in range: a name shorter than the extension plus one
          // character is extended directly, so "abc" with ".hdr" never reaches the comparison.
          if (sFileName.Length < sExt.Length + 1)
            sFileName += sExt;
          else
          {
            string sTemp = sFileName.Substring(sFileName.Length - sExt.Length);
            if (string.Compare(sExt, sTemp, StringComparison.OrdinalIgnoreCase) != 0)
              sFileName += sExt;
          }
        }
      }
      // An empty result counts as failure even when the prompt itself succeeded.
      return string.IsNullOrEmpty(sFileName) ? Result.Failure : Result.Success;
    }

    /// <summary>
    /// Shared core of the per-type methods. sInitialFileName and sInitialDirectory are the caller's
    /// remembered state and change only when a file is actually chosen. The result is Success,
    /// Nothing when the dialog returns exactly the default the caller passed, Cancel, or Failure
    /// when the description or extension is empty.
    /// </summary>
    private static Result GetFileNameHelper(
      System.Windows.Forms.IWin32Window wParent, string sDefFileName, string sFileDescription, string sExt,
      ref string sInitialFileName, ref string sInitialDirectory, bool bOpen, bool bUseFileDialog, out string sFileName)
    {
      // Keeps the caller's own default, because sDefFileName may be replaced by the remembered
      // file further down, and the unchanged-selection check after the dialog must compare against
      // what the caller passed.
      string default_input_file_name = sDefFileName;

      sFileName = null;

      if (string.IsNullOrEmpty(sFileDescription) || string.IsNullOrEmpty(sExt))
        return Result.Failure;

      // Normalizes the extension so the filter and the suffix check both use a leading dot: "hdr"
      // becomes ".hdr". Indexing is in range because empty extensions were rejected above.
      if (sExt[0] != '.')
        sExt = "." + sExt;

      if (!bUseFileDialog)
      {
        Result rc = GetFileNameString(sDefFileName, sExt, bOpen, out sFileName);
        if (rc == Result.Success)
        {
          sInitialFileName = sFileName;
          // Remembers the folder of the typed path for the next call of the same type.
          Settings.Directories.SetDirectoryFromFileName(sFileName, out sInitialDirectory);
        }
        return rc;
      }

      if (wParent == null)
        wParent = Flamingo.UI.Windows.MainRhinoWindow();

      System.Windows.Forms.FileDialog dialog = bOpen ? (System.Windows.Forms.FileDialog) new OpenFileDialog() : new SaveFileDialog();

      // Builds a single-entry filter; for "HDRI" and ".hdr" the text is "HDRI(*.hdr)|*.hdr".
      dialog.Filter = string.Format("{0}(*{1})|*{1}", sFileDescription, sExt);

      dialog.FilterIndex = 1;
      dialog.RestoreDirectory = true;
      if (bOpen)
        dialog.CheckFileExists = true;

      // These first values stay in effect only when no default or remembered file can be located;
      // the block below overrides them when Toolkit.FindFile returns a path.
      dialog.FileName = sDefFileName;
      dialog.InitialDirectory = sInitialDirectory;

      // if sDefFileName Is Not specified, use the last successfully opened
      // or saved to file...
      if (string.IsNullOrEmpty(sDefFileName))
        sDefFileName = sInitialFileName;

      if (!string.IsNullOrEmpty(sDefFileName))
      {
        // Resolves the name to a path; when one is found, the dialog opens in that file's folder
        // with it preselected.
        string fileName = Toolkit.FindFile(sDefFileName);
        if (!string.IsNullOrEmpty(fileName))
        {
          dialog.FileName = fileName;
          dialog.InitialDirectory = Path.GetDirectoryName(fileName);
        }
      }

      if (dialog.ShowDialog(wParent) == DialogResult.OK)
      {
        // Since the dialog is a modal window, it is POSSIBLE that the user
        // double clicked a different file then when the dialog was initially
        // activated. This is probably very rare, but there is a remote chance
        // that the document was changed as well!
        if (!string.IsNullOrEmpty(default_input_file_name) && string.Compare(default_input_file_name, dialog.FileName, StringComparison.Ordinal) == 0)
          return Result.Nothing;
        // A new selection becomes the result and the remembered file, and its folder becomes the
        // remembered directory.
        sFileName = dialog.FileName;
        sInitialFileName = dialog.FileName;
        Settings.Directories.SetDirectoryFromFileName(sInitialFileName, out sInitialDirectory);
        return Result.Success;
      }
      // Cancel leaves sFileName null and the remembered file and directory untouched.
      return Result.Cancel;
    }

    /// <summary>
    /// FileDialog.GetHdrFileName
    /// </summary>
    /// <param name="wParent"></param>
    /// <param name="bOpen"></param>
    /// <param name="bUseFileDialog"></param>
    /// <param name="sDefFileName"></param>
    /// <param name="sFileName"></param>
    /// <returns></returns>
    public static Result GetHdrFileName(IWin32Window wParent, bool bOpen, bool bUseFileDialog, string sDefFileName, out string sFileName)
    {
      // The setting is copied to a local because a property cannot be passed by ref; it is written
      // back after the call whatever the result.
      string default_directory = Flamingo.Settings.Directories.Hdr;

      Result rc = GetFileNameHelper(wParent, sDefFileName, Rhino.UI.Localization.LocalizeString("HDRI", 42), ".hdr", ref g_default_hdr_file_name, ref default_directory, bOpen, bUseFileDialog, out sFileName);

      // When the helper returns without a choice it leaves the local unchanged, so this stores the
      // original value again.
      Flamingo.Settings.Directories.Hdr = default_directory;

      return rc;
    }

    /// <summary>
    /// FileDialog.GetExrFileName
    /// </summary>
    /// <param name="wParent"></param>
    /// <param name="bOpen"></param>
    /// <param name="bUseFileDialog"></param>
    /// <param name="sDefFileName"></param>
    /// <param name="sFileName"></param>
    /// <returns></returns>
    public static Result GetExrFileName(IWin32Window wParent, bool bOpen, bool bUseFileDialog, string sDefFileName, out string sFileName)
    {
      // Same pattern as GetHdrFileName, with the EXR directory setting and remembered name.
      string default_directory = Flamingo.Settings.Directories.Exr;

      Result rc = GetFileNameHelper(wParent, sDefFileName, Rhino.UI.Localization.LocalizeString("EXR image format", 89), ".exr", ref g_default_exr_file_name, ref default_directory, bOpen, bUseFileDialog, out sFileName);

      Flamingo.Settings.Directories.Exr = default_directory;

      return rc;
    }

    /// <summary>
    /// FileDialog.GetNativeFileFileName
    /// </summary>
    /// <param name="wParent"></param>
    /// <param name="bOpen"></param>
    /// <param name="bUseFileDialog"></param>
    /// <param name="sDefFileName"></param>
    /// <param name="sFileName"></param>
    /// <returns></returns>
    public static Result GetNativeFileFileName(IWin32Window wParent, bool bOpen, bool bUseFileDialog, string sDefFileName, out string sFileName)
    {
      // Same pattern, with the native image format's directory setting.
      string default_directory = Flamingo.Settings.Directories.NativeFile;

      Result rc = GetFileNameHelper(wParent, sDefFileName, Localization.LocalizeString("Flamingo nXt native image format", 90), ".nXtImage", ref g_default_native_file_file_name, ref default_directory, bOpen, bUseFileDialog, out sFileName);

      Flamingo.Settings.Directories.NativeFile = default_directory;

      return rc;
    }

    /// <summary>
    /// FileDialog.GetLightingSchemesFileName
    /// </summary>
    /// <param name="wParent"></param>
    /// <param name="bOpen"></param>
    /// <param name="bUseFileDialog"></param>
    /// <param name="sDefFileName"></param>
    /// <param name="sFileName"></param>
    /// <returns></returns>
    public static Result GetLightingSchemesFileName(IWin32Window wParent, bool bOpen, bool bUseFileDialog, string sDefFileName, out string sFileName)
    {
      // Same pattern, with the lighting scheme directory setting.
      string default_directory = Flamingo.Settings.Directories.Lighting;

      Result rc = GetFileNameHelper(wParent, sDefFileName, Rhino.UI.Localization.LocalizeString("Lighting Schemes", 43), ".nXtLighting", ref g_default_lighting_schemes_file_name, ref default_directory, bOpen, bUseFileDialog, out sFileName);

      Flamingo.Settings.Directories.Lighting = default_directory;

      return rc;
    }

    /// <summary>
    /// Image put open
    /// </summary>
    /// <param name="parentWindow"></param>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static bool GetBitmapOpenFileDialog(IWin32Window parentWindow, ref string fileName)
    {
      // Unlike the per-type methods, this validates the pick by loading it and returns true only
      // for an image with positive width and height.
      try
      {
        // The current name is resolved to an existing path if possible; otherwise it is passed
        // unchanged as the starting location.
        string initialDir = Toolkit.FindFile(fileName);
        if (string.IsNullOrEmpty(initialDir))
          initialDir = fileName;

        if (parentWindow == null)
          parentWindow = Flamingo.UI.Windows.MainRhinoWindow();

        // Call Rhino getFileName function
        string openFileName = RhinoGet.GetFileName(GetFileNameMode.OpenImage, initialDir, string.Empty, parentWindow);
        if (string.IsNullOrEmpty(openFileName))
          return false;

        // fileName is overwritten before validation, so the caller sees the chosen path even when
        // the method then returns false.
        fileName = openFileName;
        if (!string.IsNullOrEmpty(fileName))
        {
          var imageMap = new ImageMap();
          if (imageMap.Initialize(fileName) && imageMap.Height > 0 && imageMap.Width > 0)
            return true;
          // Reached when ImageMap cannot initialize the file or reports a zero size; the user is
          // told, and the method falls through to false.
          System.Windows.Forms.MessageBox.Show(parentWindow, string.Format(Localization.LocalizeString("Flamingo was not able to load file\n\t{0}\n\nFile type not supported", true, 44), fileName), Rhino.UI.Localization.LocalizeString("Get Flamingo Bitmap Error", 341));
        }
      }
      catch (Exception exc)
      {
        // Any exception is reported and turned into a false result.
        HostUtils.ExceptionReport(exc);
      }
      return false;
    }

    /// <summary>
    /// FileDialog.GetIesFileNameDialog
    /// </summary>
    /// <param name="wParent"></param>
    /// <param name="bOpen"></param>
    /// <param name="bUseFileDialog"></param>
    /// <param name="sDefFileName"></param>
    /// <param name="sFileName"></param>
    /// <returns></returns>
    public static Result GetIesFileNameDialog(System.Windows.Forms.IWin32Window wParent, bool bOpen, bool bUseFileDialog, string sDefFileName, out  string sFileName)
    {
      // Same pattern as the other per-type methods, using the IES directory setting and remembered
      // name.
      string default_directory = Settings.Directories.Ies;

      Result rc = GetFileNameHelper(wParent, sDefFileName, Localization.LocalizeString("IES Lighting files", 45), ".ies", ref g_default_ies_file_name, ref default_directory, bOpen, bUseFileDialog, out sFileName);

      Settings.Directories.Ies = default_directory;

      return rc;
    }

    /// <summary>
    /// Get textureset file name
    /// </summary>
    /// <param name="wParent"></param>
    /// <returns></returns>
    public static string[] GetTextureSetFileNames(System.Windows.Forms.IWin32Window wParent)
    {
      // Multi-select open dialog; FilterIndex is 1-based, so 5 selects the combined "All" entry of
      // the five filters.
      var dialog = new OpenFileDialog
                     {
                       Filter = Localization.LocalizeString("JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg|TIFF (*.tif;*.tiff)|*.tif;*.tiff|PNG (*.png)|*.png|Windows Bitmap (*.bmp)|*.bmp|All (*.jpg;*.jpeg;*.tif;*.tiff;*.png;*.bmp)|*.jpg;*.jpeg;*.tif;*.tiff;*.png;*.bmp||", 308),
                       FilterIndex = 5,
                       RestoreDirectory = true,
                       CheckFileExists = true,
                       Multiselect = true,
                       Title = string.Format(Localization.LocalizeString("Select Id Maps (Maximum of {0})", 309), 4)
                     };

      // Starts in the last texture-set folder when one is stored; otherwise the dialog's own
      // default applies.
      if(!string.IsNullOrEmpty(Settings.Directories.TextureSet))
        dialog.InitialDirectory = Settings.Directories.TextureSet;

      if(null == wParent)
        wParent = Flamingo.UI.Windows.MainRhinoWindow();

      // Cancel returns null rather than an empty array.
      if(dialog.ShowDialog(wParent) != DialogResult.OK)
        return null;

      // With several files selected, only the folder of the first one is remembered for the next
      // call.
      Settings.Directories.TextureSet = Path.GetDirectoryName(dialog.FileNames[0]);

      return dialog.FileNames;
    }
  }
}
