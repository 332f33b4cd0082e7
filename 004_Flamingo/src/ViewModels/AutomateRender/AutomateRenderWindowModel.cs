using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Flamingo.Geometry;
using Flamingo.ViewModel;

namespace Flamingo.ViewModels.AutomateRender
{
  /// <summary>
  /// The automate render dialog (window "AutomateRenderWindow"): the document's automate render
  /// settings, copied in by FromDocument and back by ToDocument, and the output files of the
  /// render farm's jobs, of which the checked ones are copied next to the document.
  /// </summary>
  internal class AutomateRenderWindowModel : BaseViewModel, IDisposable
  {
    bool m_enabled;
    FlamingoAutomateRenderMode m_mode;
    string m_job_name;
    int m_farm_passes;
    bool m_save_alpha;
    bool m_use_rhino_render_settings;
    string m_document_folder;

    public class FarmFile : BaseViewModel
    {
      bool m_checked;

      public string FileName { get; set; }

      public bool IsChecked
      {
        get { return m_checked; }
        set { SetProperty(() => IsChecked, value, ref m_checked); }
      }
    }

    public ObservableCollection<FarmFile> FarmFiles { get; } = new ObservableCollection<FarmFile>();

    /// <summary>
    /// Reloading also empties and relists FarmFiles, so earlier check marks are lost.
    /// </summary>
    public void FromDocument(FlamingoDoc doc)
    {
      var settings = doc.AutomateRender;
      Enabled = settings.Enabled;
      Mode = settings.Mode;
      JobName = settings.JobName;
      FarmPasses = settings.FarmPasses;
      SaveAlpha = settings.SaveAlpha;
      UseRhinoRenderSettings = settings.UseRhinoRenderSettings;
      var path = doc.RhinoDoc == null ? null : doc.RhinoDoc.Path;
      // The folder is null when there is no Rhino document or it has not been saved, and Copy then
      // does nothing.
      m_document_folder = string.IsNullOrEmpty(path) ? null : Path.GetDirectoryName(path);
      Refresh();
    }

    public void ToDocument(FlamingoDoc doc)
    {
      var settings = doc.AutomateRender;
      settings.Enabled = Enabled;
      settings.Mode = Mode;
      settings.JobName = JobName;
      // Only the stored value is clamped. FarmPasses in this model keeps whatever was entered.
      settings.FarmPasses = Flamingo.AutomateRender.ClampPasses(FarmPasses);
      settings.SaveAlpha = SaveAlpha;
      settings.UseRhinoRenderSettings = UseRhinoRenderSettings;
    }

    /// <summary>Lists the output files of the farm's jobs, unchecked; none when there is no farm.</summary>
    public void Refresh()
    {
      FarmFiles.Clear();
      // The farm is disposed once the list is read. If it fails to initialize, FarmFiles stays
      // empty.
      using (var farm = new Flamingo.Render.Farm())
      {
        if (!farm.Initialize(false, false))
          return;
        foreach (var file in farm.GetCurrentJobOutputFileList())
          FarmFiles.Add(new FarmFile { FileName = file });
      }
    }

    public void CheckAll(bool check)
    {
      foreach (var file in FarmFiles)
        file.IsChecked = check;
    }

    /// <summary>Copies the checked files into the document's folder, replacing older copies.</summary>
    public void Copy()
    {
      // This is a no-op until FromDocument has found a saved document's folder.
      if (m_document_folder == null)
        return;
      // Files are named by file name alone, so files with the same name from different jobs
      // overwrite each other and the last one listed wins. An exception from File.Copy ends the
      // loop, and files already copied stay.
      foreach (var file in FarmFiles.Where(f => f.IsChecked))
        File.Copy(file.FileName, Path.Combine(m_document_folder, Path.GetFileName(file.FileName)), true);
    }

    public bool Enabled
    {
      get { return m_enabled; }
      set { SetProperty(() => Enabled, value, ref m_enabled); }
    }

    public FlamingoAutomateRenderMode Mode
    {
      get { return m_mode; }
      set { SetProperty(() => Mode, value, ref m_mode); }
    }

    public string JobName
    {
      get { return m_job_name; }
      set { SetProperty(() => JobName, value, ref m_job_name); }
    }

    public int FarmPasses
    {
      get { return m_farm_passes; }
      set { SetProperty(() => FarmPasses, value, ref m_farm_passes); }
    }

    public bool SaveAlpha
    {
      get { return m_save_alpha; }
      set { SetProperty(() => SaveAlpha, value, ref m_save_alpha); }
    }

    public bool UseRhinoRenderSettings
    {
      get { return m_use_rhino_render_settings; }
      set { SetProperty(() => UseRhinoRenderSettings, value, ref m_use_rhino_render_settings); }
    }

    /// <summary>
    /// Disposing only empties the list; the farm is held only inside Refresh.
    /// </summary>
    public void Dispose()
    {
      FarmFiles.Clear();
    }
  }
}
