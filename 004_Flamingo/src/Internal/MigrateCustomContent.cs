/*
 * Copies user material, plant and ground-cover files from the language-pack folder into the
 * library output folder on a background worker. MigrateAsync starts the worker and hooks Rhino's
 * Closing event, which marks the run as interrupted and cancels the worker. The worker passes each
 * top-level folder to the recursive ProcessDirectory, which checks CancellationPending before each
 * step. The setting is cleared only after an uninterrupted run, and PreviouslyMigrated reads it so
 * later calls skip the work.
 */
using Rhino;
using Rhino.Runtime;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;

namespace Flamingo.Internal
{
  class MigrateCustomContent
  {
    /// <summary>
    /// An absent or true value means migration is still pending; it is set to false after a
    /// completed run.
    /// </summary>
    const string SETTINGS_KEY = "MigrateCustomContent";
    /// <summary>
    /// Guards m_rhino_closing between the Closing handler and the worker's final flag check.
    /// </summary>
    readonly object m_lock = new object();
    BackgroundWorker m_worker;
    bool m_rhino_closing = false;

    public void MigrateAsync(bool force = false)
    {
      // force runs the migration again even after a recorded completion.
      if (!force && PreviouslyMigrated)
        return;

      m_worker = new BackgroundWorker();
      m_worker.WorkerSupportsCancellation = true;
      m_worker.DoWork += WorkerDoWork;

      RhinoApp.Closing += RhinoAppClosing;

      m_worker.RunWorkerAsync();
    }

    public static bool PreviouslyMigrated
    {
      get
      {
        return !FlamingonXtPlugIn.Instance.Settings.GetBool(SETTINGS_KEY, true);
      }
    }

    void RhinoAppClosing(object sender, EventArgs e)
    {
      if (m_worker == null || !m_worker.IsBusy)
        return;

      lock (m_lock)
      {
        m_rhino_closing = true;
      }

      // CancelAsync only sets CancellationPending; the worker stops at its next check.
      m_worker.CancelAsync();
    }

    void WorkerDoWork(object sender, DoWorkEventArgs e)
    {
      string culture_name;
      try
      {
        culture_name = new CultureInfo(Settings.LanguageId).Name.ToLower(new CultureInfo("en-us"));
      }
      catch (Exception)
      {
        // An invalid language id ends the work silently and leaves the setting unchanged, so
        // migration is attempted again on a later call.
        return;
      }

      try
      {
        string user_data_folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        user_data_folder = Path.Combine(user_data_folder, "McNeel");
        user_data_folder = Path.Combine(user_data_folder, "Flamingo nXt");
        user_data_folder = Path.Combine(user_data_folder, "Language Packs");
        user_data_folder = Path.Combine(user_data_folder, culture_name);

        if (!Directory.Exists(user_data_folder))
          return;

        string[] folders = Directory.GetDirectories(user_data_folder);
        if (folders.Length < 1)
          return;


        string out_materials_folder, out_plants_folder, out_ground_cover_folder;
        // The first out value is the language's libraries folder, not its materials subfolder, so
        // top-level folders are copied directly under libraries.
        if (!Libraries.OutputDirectory(out out_materials_folder, out out_plants_folder, out out_ground_cover_folder))
          return;

        foreach (string folder in folders)
        {
          if (m_worker.CancellationPending)
            break;

          // Strips the source root and its separator: with the root ...\Language Packs\en-us and
          // the folder ...\en-us\Wood, the target is <libraries>\Wood.
          string out_folder = Path.Combine(out_materials_folder, folder.Substring(user_data_folder.Length + 1));

          ProcessDirectory(folder, out_folder);
        }

        lock (m_lock)
        {
          // A Closing event during the run leaves the flag unset, so an interrupted migration is
          // retried later.
          if (!m_rhino_closing)
          {
            FlamingonXtPlugIn.Instance.Settings.SetBool(SETTINGS_KEY, false);
          }
        }
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
      }
    }


    void ProcessDirectory(string sourceDirectory, string destinationDirectory)
    {
      if (m_worker.CancellationPending)
        return;

      // If there are any *.chm files found don't copy content, assume this it is
      // the foders of a collection and the richtext comes localized in the List Control
      if (Directory.GetFiles(sourceDirectory, "*.chm").Length != 0)
        return;

      if (!Directory.Exists(destinationDirectory))
        Directory.CreateDirectory(destinationDirectory);

      // Find all the files we need to process
      foreach (string pattern in new string[] { "*.ArMaterial", "*.ArPlant", "*.ArGroundCover" })
      {
        if (m_worker.CancellationPending)
          return;

        string[] source_files = Directory.GetFiles(sourceDirectory, pattern);

        foreach (string file in source_files)
        {
          if (m_worker.CancellationPending)
            return;

          string filename = System.IO.Path.GetFileName(file);

          if (filename == null)
            continue;

          string new_file = Path.Combine(destinationDirectory, filename);

          // Existing files are never overwritten, so a rerun copies only the missing ones.
          if (File.Exists(new_file))
            continue;

          File.Copy(file, new_file);
        }
      }

      // Copy the subdirectories
      foreach (string dir in Directory.GetDirectories(sourceDirectory))
      {
        if (m_worker.CancellationPending)
          break;

        // The same prefix stripping as at the top level keeps relative paths as the recursion goes
        // depth-first.
        string directory = Path.Combine(destinationDirectory, dir.Substring(sourceDirectory.Length + 1));

        ProcessDirectory(dir, directory);
      }
    }
  }
}
