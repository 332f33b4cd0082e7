/*
 * Wraps a native render-farm object and drives it from Rhino. It finds the farm output folder in
 * the registry, creates a job folder and writes a model file. It then opens, renders, saves and
 * closes one numbered farm task per image slice, pass group or batch item, and finally starts the
 * job. Each status-returning native call goes through the handle made in the constructor, and
 * Success stores its integer result in LastError and turns it into a bool. Initialize must succeed
 * first, because the send and folder-listing methods check IsInitialized. SliceFiles is shared
 * state that SliceAndSendJob clears and the slicing helpers refill.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using Flamingo.Legacy;
using Rhino;
using Rhino.Commands;
using Rhino.Render;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.DocObjects;
using Rhino.Collections;

namespace Flamingo.Render
{
  /// <summary>
  /// Owns one native farm handle for its lifetime; the start, pass, slice and PNG properties below
  /// decide how the send methods split and save the work.
  /// </summary>
  public class Farm : IDisposable
  {
    /// <summary>
    /// Handle from CArFarm_New; reset to IntPtr.Zero after deletion so any later disposal call does
    /// nothing.
    /// </summary>
    private IntPtr m_pointer = IntPtr.Zero;

    #region construction / disposal
    public Farm()
    {
      // Construction time becomes the default StartTime, so a Timer start with no StartTime set
      // schedules for the moment this object was created.
      this.StartTime = DateTime.Now;

      m_pointer = UnsafeNativeMethods.CArFarm_New();
    }
    /// <summary>
    /// Finalization is not suppressed by Dispose, so this also runs after an explicit Dispose; the
    /// zero check in Dispose(bool) turns that second call into a no-op.
    /// </summary>
    ~Farm()
    {
      Dispose(true);
    }
    public void Dispose()
    {
      Dispose(false);
    }
    /// <summary>
    /// The flag is not read: both paths delete the native object when the handle is non-zero and
    /// then clear it.
    /// </summary>
    protected void Dispose(bool finalizing)
    {
      if (IntPtr.Zero != m_pointer)
      {
        UnsafeNativeMethods.CArFarm_Delete(m_pointer);
      }
      m_pointer = IntPtr.Zero;
    }

    /// <summary>
    /// Both this and NonConstPointer return the same handle.
    /// </summary>
    internal IntPtr ConstPointer
    {
      get { return m_pointer; }
    }
    internal IntPtr NonConstPointer
    {
      get { return ConstPointer; }
    }
    #endregion

    #region folders
    /// <summary>
    /// Stored in the native object, not in a field; Initialize sets it from the registry value once
    /// that folder is confirmed to exist.
    /// </summary>
    public string FarmFolder
    {
      get
      {
        return GetFolder(false);
      }
      set
      {
        SetFolder(false, value);
      }
    }
    /// <summary>
    /// SliceAndSendJob reads this after CreateJobFolder and appends Output to it to build the
    /// SliceFiles paths.
    /// </summary>
    public string JobFolder
    {
      get
      {
        return GetFolder(true);
      }
      set
      {
        SetFolder(true, value);
      }
    }
    /// <summary>
    /// Native code writes the folder into a temporary string wrapper, which is copied out before
    /// disposal; the bool selects the job folder instead of the farm folder.
    /// </summary>
    private string GetFolder(bool jobFolder)
    {
      using (var sess = new FlamingoStringWrapper()) 
      {
        var pConstFarm = this.ConstPointer;
        var pFolder = sess.ConstPointer;

        UnsafeNativeMethods.CArFarm_Folder(pConstFarm, pFolder, jobFolder);

        return sess.ToString();
      }
    }
    private void SetFolder(bool jobFolder, string value)
    {
      UnsafeNativeMethods.CArFarm_SetFolder(this.NonConstPointer, value, jobFolder);
    }
    /// <summary>
    /// For callers that only need the outcome; the path of the created folder is discarded.
    /// </summary>
    public bool CreateJobFolder(string jobName)
    {
      string folder;
      return CreateJobFolder(jobName, out folder);
    }

    /// <summary>
    /// The native call fills the wrapper with the new folder path; result is assigned even when
    /// creation fails, and the raw status goes to LastError.
    /// </summary>
    public bool CreateJobFolder(string jobName, out string result)
    {
      using (var sess = new FlamingoStringWrapper()) 
      {
         var pFarm = this.NonConstPointer;
          var pFolder = sess.ConstPointer;

          var success = UnsafeNativeMethods.CArFarm_CreateJobFolder(pFarm, jobName, pFolder);

          result = sess.ToString();

          return Success(success);
      }
    }
    #endregion

    #region start job
    /// <summary>
    /// Chooses what ExecuteStartJob does once every task has been written.
    /// </summary>
    public enum StartModeFlag
    {
      Now = 1,
      Manually = 2,
      Timer = 3,
    };
    /// <summary>
    /// Manually returns true without any native call and leaves the start to the separate
    /// application named in the message; Timer and Now return the native result. Any other value,
    /// including 0 from an unset StartMode, gives an empty message and false, which makes both send
    /// methods report failure.
    /// </summary>
    public bool ExecuteStartJob(out string startMessage)
    {
      switch( StartMode)
      {
        case StartModeFlag.Manually:
          startMessage = Localization.LocalizeString("Use the nXt Farmer application to start the job", this, 180);
          return true;

        case StartModeFlag.Timer:
          startMessage = Rhino.UI.Localization.LocalizeString("Job will start at the requested time, use Farm Monitor application to monitor", this, 252);
          return StartJob(StartTime);

        case StartModeFlag.Now:
          startMessage = Rhino.UI.Localization.LocalizeString("Job started, use Farm Monitor application to monitor job progress", this, 255);
          return StartJob();
      }

      startMessage = string.Empty;
      return false;
    }
    /// <summary>
    /// Immediate start goes through the generic task call with both arguments unused.
    /// </summary>
    public bool StartJob()
    {
      return RunTask(UnsafeNativeMethods.ArFarmTask.StartJob, 0, 0);
    }
    /// <summary>
    /// Only year, month, day, hour and minute are passed, so seconds are dropped: 14:30:45
    /// schedules for 14:30.
    /// </summary>
    public bool StartJob(DateTime startDateAndTime)
    {
      var pFarm = this.NonConstPointer;

      var success = UnsafeNativeMethods.CArFarm_StartJobOn(pFarm,
        startDateAndTime.Year, startDateAndTime.Month, startDateAndTime.Day,
        startDateAndTime.Hour, startDateAndTime.Minute);

      return Success(success);
    }
    /// <summary>
    /// jobDate is handed to native code as text without any parsing or checking here.
    /// </summary>
    public bool StartJob(string jobFolder, string jobDate)
    {
      var pFarm = this.NonConstPointer;

      var success = UnsafeNativeMethods.CArFarm_StartJobInFolder(pFarm, jobFolder, jobDate);

      return Success(success);
    }
    #endregion

    #region task files
    /// <summary>
    /// Missing view and progress arguments become null, which the full overload sends as
    /// IntPtr.Zero.
    /// </summary>
    public bool WriteModelFile(string fileName, FlamingoDoc doc)
    {
      return WriteModelFile(fileName, doc, null, null);
    }
    public bool WriteModelFile(string fileName, FlamingoDoc doc, FlamingoView view)
    {
      return WriteModelFile(fileName, doc, view, null);
    }
    /// <summary>
    /// doc is required and throws ArgumentNullException when null; view and progress are optional.
    /// SliceAndSendJob passes the model's view, while SendBatchJob passes none and writes each
    /// item's view to its own file later.
    /// </summary>
    public bool WriteModelFile(string fileName, FlamingoDoc doc, FlamingoView view, FileProgress progress)
    {
      if (null == doc)
        throw new ArgumentNullException("doc");

      var pFarm = this.NonConstPointer;

      var pDoc = doc.NonConstPointer;
      var pView = (null != view) ? view.NonConstPointer : IntPtr.Zero;
      var pProgress = (null != progress) ? progress.NonConstPointer : IntPtr.Zero;

      var success = UnsafeNativeMethods.CArFarm_WriteModelFile(pFarm, fileName, pDoc, pView, pProgress);

      return Success(success);
    }
    /// <summary>
    /// SendBatchJob writes one such file per batch item and then loads it into the open task
    /// through TaskReadDataFile.
    /// </summary>
    public bool WriteViewFile(string fileName, FlamingoView view)
    {
      if (null == view)
        throw new ArgumentNullException("view");

      var pConstFarm = this.NonConstPointer;
      var pConstView = view.NonConstPointer;

      var success = UnsafeNativeMethods.CArFarm_WriteViewFile(pConstFarm, fileName, pConstView);

      return Success(success);
    }

    /// <summary>
    /// Loads a model or view file into the currently open task; both send methods call it only
    /// after a successful OpenTask.
    /// </summary>
    public bool TaskReadDataFile(string fileName)
    {
      var pFarm = this.NonConstPointer;

      var success = UnsafeNativeMethods.CArFarm_TaskReadDataFile(pFarm, fileName);

      return Success(success);
    }
    /// <summary>
    /// Passes false for both the PNG flag and the alpha flag, saving in the native image format.
    /// </summary>
    public bool TaskSaveNative(string fileName)
    {
      var pFarm = this.NonConstPointer;

      var success = UnsafeNativeMethods.CArFarm_TaskSaveFile(pFarm, fileName, false, false);

      return Success(success);
    }
    /// <summary>
    /// Same native save call as TaskSaveNative, but with the PNG flag on, so hasAlpha takes effect.
    /// </summary>
    public bool TaskSavePng(string fileName, bool hasAlpha)
    {
      var pFarm = this.NonConstPointer;

      var success = UnsafeNativeMethods.CArFarm_TaskSaveFile(pFarm, fileName, true, hasAlpha);

      return Success(success);
    }
    #endregion

    #region tasks
    public bool WriteSliceFile(int start)
    {
      // 32 rows, the same as the initial SliceHeight value.
      return WriteSliceFile(start, 32);
    }
    /// <summary>
    /// Sends the first row and the row count of one horizontal slice as the default-engine loop
    /// computes them: slice index 2 at height 32 sends start 64 and height 32.
    /// </summary>
    public bool WriteSliceFile(int start, int height)
    {
      return RunTask(UnsafeNativeMethods.ArFarmTask.WriteSliceFile, start, height);
    }
    /// <summary>
    /// Called once after every slice succeeds, with the loop counter as the total count.
    /// </summary>
    public bool WriteNumSlices(int slices)
    {
      return RunTask(UnsafeNativeMethods.ArFarmTask.WriteNumSlices, slices, 0);
    }

    /// <summary>
    /// task is the caller's zero-based loop index; every caller pairs a successful OpenTask with
    /// CloseTask before it opens the next index.
    /// </summary>
    public bool OpenTask(int task)
    {
      return RunTask(UnsafeNativeMethods.ArFarmTask.Open, task, 0);
    }
    public bool CloseTask()
    {
      return RunTask(UnsafeNativeMethods.ArFarmTask.Close, 0, 0);
    }

    /// <summary>
    /// The non-default engine loop spreads Passes over several tasks through this call, while the
    /// default engine gives each slice all of them.
    /// </summary>
    public bool TaskRender(int passes)
    {
      return RunTask(UnsafeNativeMethods.ArFarmTask.Render, passes, 0);
    }
    public bool TaskGetSlices()
    {
      return RunTask(UnsafeNativeMethods.ArFarmTask.GetSlices, 0, 0);
    }
    public bool TaskClearDocument()
    {
      return RunTask(UnsafeNativeMethods.ArFarmTask.ClearDocument, 0, 0);
    }
    public bool TaskLockToneOp(bool locked)
    {
      // The bool becomes 1 or 0 for the integer argument.
      return RunTask(UnsafeNativeMethods.ArFarmTask.LockToneOp, (locked) ? 1 : 0, 0);
    }
    public bool WriteNumTasks(int tasks)
    {
      return RunTask(UnsafeNativeMethods.ArFarmTask.WriteNumTasks, tasks, 0);
    }
    /// <summary>
    /// Raw code of the latest native call routed through Success; only values above zero count as
    /// success, so 0 and negatives are failures.
    /// </summary>
    public int LastError { get; set; }
    /// <summary>
    /// Every status-returning native wrapper funnels its integer through here, so LastError holds
    /// the code of the most recent such call.
    /// </summary>
    private bool Success(int success)
    {
      LastError = success;

      return (success > 0);
    }
    /// <summary>
    /// Common path for task commands: the enum picks the operation and the two integers carry its
    /// arguments, with unused ones passed as 0.
    /// </summary>
    private bool RunTask(UnsafeNativeMethods.ArFarmTask task, int arg0, int arg1)
    {
      var pFarm = this.NonConstPointer;

      var success = UnsafeNativeMethods.CArFarm_Task(pFarm, task, arg0, arg1);

      return Success(success);
    }
    #endregion

    /// <summary>
    /// Set only by Initialize; checked by SliceAndSendJob, SendBatchJob and both folder-listing
    /// methods.
    /// </summary>
    private bool IsInitialized { get; set; }

    /// <summary>
    /// Read by ExecuteStartJob; StartTime matters only when this is Timer.
    /// </summary>
    public StartModeFlag StartMode { get; set; }
    public DateTime StartTime { get; set; } 
    
    /// <summary>
    /// When true, the default engine renders one slice of full height, and both engines save PNG
    /// files named after the job instead of numbered native images.
    /// </summary>
    public bool OutputToPng { get; set; }
    public bool PngIncludesAlpha { get; set; }
    public bool DisplayRenderFrame { get; set; }

    /// <summary>
    /// Cleared at the start of SliceAndSendJob and filled by its helpers with full paths under the
    /// job's Output folder; the list object itself is never replaced, so holders of SliceFiles see
    /// every update.
    /// </summary>
    private readonly List<string> m_slice_files = new List<string>();
    public List<string> SliceFiles
    {
      get { return m_slice_files; }
    }

    public static int MinimumPasses
    {
      get { return 1; }
    }
    public static int MaximumPasses
    {
      get { return 100000; }
    }
    private int m_passes = 10;
    /// <summary>
    /// Clamped both when stored and when read to the 1 to 100000 range: setting 0 stores 1, and
    /// setting 250000 stores 100000.
    /// </summary>
    public int Passes
    {
      get { return Math.Max(Farm.MinimumPasses, Math.Min(Farm.MaximumPasses, m_passes)); }
      set { m_passes = Math.Max(Farm.MinimumPasses, Math.Min(Farm.MaximumPasses, value)); }
    }

    public static int MinimumSliceHeight
    {
      get { return 5; }
    }
    public static int MaximumSliceHeight
    {
      get { return 100000; }
    }
    private int m_slice_height = 32;
    /// <summary>
    /// Clamped to the 5 to 100000 range on both set and get, so setting 2 stores 5; this bounds the
    /// row divisor used by the default-engine slicing.
    /// </summary>
    public int SliceHeight
    {
      get { return Math.Max(Farm.MinimumSliceHeight, Math.Min(Farm.MaximumSliceHeight, m_slice_height)); }
      set { m_slice_height = Math.Max(Farm.MinimumSliceHeight, Math.Min(Farm.MaximumSliceHeight, value)); }
    }

    /// <summary>
    /// Reads the farm folder from the registry value and succeeds only if that folder exists.
    /// Otherwise it returns false when configureIfNecessary is false; if not, an interactive caller
    /// is asked first and ConfigureFarmFolder then shows a folder picker and writes the registry.
    /// Exceptions are reported and leave IsInitialized false.
    /// </summary>
    public bool Initialize(bool interactive, bool configureIfNecessary)
    {
      // Cleared first so any early return or exception leaves the farm marked as uninitialized.
      IsInitialized = false;

      try
      {
        using (var key = Runtime.OpenFarmRegistryKey(false))
        {
          var farm = string.Empty;

          if (null != key)
          {
            farm = key.GetValue(RegValueName) as string;
            key.Close();
          }

          if (string.IsNullOrEmpty(farm) || !Directory.Exists(farm))
          {
            // A key that holds a value means the folder has gone missing; a missing key or an
            // empty value gets the missing-key message.
            var text = (null != key && !string.IsNullOrEmpty(farm))
              ? Localization.LocalizeString("The Render Farm folder does not exist", this, 397)
              : Localization.LocalizeString("The Render Farm registry key is missing", this, 396);

            if (interactive)
              RhinoApp.WriteLine(text);

            if (!configureIfNecessary)
              return false;

            if (interactive)
            {

              var result = Flamingo.UI.MessageBox.Show(
                  Localization.LocalizeString("The Render Farm output folder is not specified\nor does not exist.\n\nWould you like to specify it now?", this, 398),
                  Localization.LocalizeString("Render Farm Not Configured", this, 399),
                  MessageBoxButtons.YesNo,
                  MessageBoxIcon.Question,
                  MessageBoxDefaultButton.Button1);

              if (DialogResult.Yes != result)
                return false;
            }

            // An empty starting folder makes the picker open at the user's documents folder.
            farm = ConfigureFarmFolder(string.Empty, interactive, null);

            if (string.IsNullOrEmpty(farm))
              return false;
          }

          // Pushes the folder into the native object before the farm is marked as initialized.
          FarmFolder = farm;

          IsInitialized = true;
        }
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
      }

      return IsInitialized;
    }
    /// <summary>
    /// Registry value name shared by Initialize and SetFarmFolder.
    /// </summary>
    private static string RegValueName
    {
      get { return "Farm"; }
    }
    /// <summary>
    /// Shows a folder picker that starts at farmFolder when it exists, or at the documents folder
    /// otherwise, and returns the chosen path only if SetFarmFolder stored it. Cancelling, a failed
    /// store or an exception all yield an empty string. It does not set FarmFolder; Initialize does
    /// that with the returned path.
    /// </summary>
    public string ConfigureFarmFolder(string farmFolder, bool interactive, IWin32Window parent)
    {
      var path = string.Empty;

      try
      {
        using (var folder = new FolderBrowserDialog())
        {
          folder.ShowNewFolderButton = true;

          if (!string.IsNullOrEmpty(farmFolder) && Directory.Exists(farmFolder))
          {
            folder.SelectedPath = farmFolder;
          }
          else
          {
            folder.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
          }

          folder.Description = Localization.LocalizeString("Select Render Farm output folder", this, 400);

          if (DialogResult.OK == folder.ShowDialog())
          {
            path = folder.SelectedPath;
          }

          if (!string.IsNullOrEmpty(path))
          {
            // With no parent given, the main Rhino window owns any error message box.
            if (!SetFarmFolder(path, interactive, parent ?? Flamingo.UI.Windows.MainRhinoWindow()))
            {
              path = string.Empty;
            }
          }
        }
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
      }

      return path;
    }
    /// <summary>
    /// Writes farmFolder to the registry, opening the key for writing or creating it when it is
    /// absent. An empty name returns false without touching the registry, and the folder's
    /// existence is not checked here.
    /// </summary>
    public bool SetFarmFolder(string farmFolder, bool interactive, IWin32Window parent)
    {
      var success = false;

      try
      {
        if (!string.IsNullOrEmpty(farmFolder))
        {
          using (var key = Runtime.OpenFarmRegistryKey(true) ?? Runtime.CreateFarmRegistryKey())
          {
            if (null == key)
            {
              RhinoApp.WriteLine(Localization.LocalizeString("Unable to open Render Farm registry key for writing\n", this, 401));

              if (interactive)
                Flamingo.UI.MessageBox.Show(
                    parent ?? Flamingo.UI.Windows.MainRhinoWindow(),
                    Localization.LocalizeString("Unable to open Render Farm registry key for writing", this, 402),
                    Localization.LocalizeString("Render Farm Configuration Error", this, 403), MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
            }
            else
            {
              try
              {
                key.SetValue(RegValueName, farmFolder);
                // Flush commits the value before the key is closed in the finally block.
                key.Flush();

                success = true;
              }
              catch (Exception ex)
              {
                HostUtils.ExceptionReport(ex);
              }
              finally
              {
                key.Close();
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
      }

      return success;
    }

    /// <summary>
    /// Checks state and inputs, then creates the job folder, builds the render model and writes
    /// 0.nXtModel. It hands off to one of two slicing helpers depending on the document's render
    /// engine and then starts the job. Every exit after the wait cursor is set goes through
    /// CleanUpAndReturnResult, so the saved cursor and an empty prompt are restored.
    /// </summary>
    public Result SliceAndSendJob(RhinoDoc rhinoDoc, Rhino.Commands.RunMode mode, string jobName)
    {
      var farmTitle = Localization.LocalizeString("Render Farm Job Error", this, 404);
      var interactive = RunMode.Interactive == mode;

      if (!IsInitialized)
      {
        var text = Localization.LocalizeString("Render Farm not properly initialized", this, 405);
        RhinoApp.WriteLine(text);
        if (interactive)
          Flamingo.UI.MessageBox.Show(text, farmTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        return Result.Failure;
      }
      if (string.IsNullOrEmpty(jobName))
      {
        var text = Localization.LocalizeString("Render Farm job name not specified", this, 406);
        RhinoApp.WriteLine(text);
        if (interactive)
          Flamingo.UI.MessageBox.Show(text, farmTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        return Result.Failure;
      }

      // A null document falls back to the active one before the null check below.
      if (null == rhinoDoc)
        rhinoDoc = RhinoDoc.ActiveDoc;

      if (null == rhinoDoc)
      {
        var text = Localization.LocalizeString("Render Farm could not determine the active Rhino document", this, 407);
        RhinoApp.WriteLine(text);
        if (interactive)
          Flamingo.UI.MessageBox.Show(text, farmTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        return Result.Failure;
      }

      var doc = FlamingoDoc.FromRhinoDoc(rhinoDoc);

      if (null == doc)
      {
        var text = Localization.LocalizeString("Render Farm could not determine the active Flamingo document", this, 408);
        RhinoApp.WriteLine(text);
        if (interactive)
          Flamingo.UI.MessageBox.Show(text, farmTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        return Result.Failure;
      }

      // 'Clear' the list of slice files
      m_slice_files.Clear();

      //  Switch to overhead cursor
      var cur = System.Windows.Forms.Cursor.Current;
      System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

      RhinoApp.SetCommandPrompt(Localization.LocalizeString("Creating job folder", this, 409));
      // Wait lets Rhino process pending messages so the new prompt shows before the long native
      // work begins.
      RhinoApp.Wait();

      //  Create a new job folder
      var success = CreateJobFolder(jobName);

      if (!success)
        return CleanUpAndReturnResult(cur);

      RhinoApp.SetCommandPrompt(Localization.LocalizeString("Creating render meshes and material", this, 410));
      RhinoApp.Wait();

      using (var fpu = new FpuSloppyCall())
      using (var model = new RenderModel(doc))
      {
        fpu.Start();

        // Create model
        using (var slicing = new Slicing(this.DisplayRenderFrame))
        {
          success = model.Initialize(RenderModelFlags.None, null, Rectangle.Empty, FlamingoNXtPlugInIds.nXt, null);

          slicing.Dispose();
        }

        if (!success)
          return CleanUpAndReturnResult(cur);

        // Get the view to render
        var view = model.FlamingoView;

        if (null == view)
          return CleanUpAndReturnResult(cur);

        // 'Overhead' Cursor
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

        // Fixed model file name that every task reads later through TaskReadDataFile.
        const string dataFile = "0.nXtModel";

        RhinoApp.SetCommandPrompt(Localization.LocalizeString("Creating job model file", this, 411));
        RhinoApp.Wait();

        if (!WriteModelFile(dataFile, doc, view))
          return CleanUpAndReturnResult(cur);

        // Output subfolder of the job; the helpers join saved file names onto it to build the
        // SliceFiles paths.
        var jobFolder = Path.Combine(this.JobFolder, "Output");
        var prompt = Localization.LocalizeString("Processing slice {0} of {1}", this, 412);

        // The default engine splits the image into row slices; any other engine splits the pass
        // count across tasks.
        var result = (doc.RenderEngine == (int)RenderEngine.Default)
          ? SliceAndSendJobUsingDefaultEngine(jobName, dataFile, jobFolder, prompt, view.Resolution)
          : SliceAndSendJobUsingNonDefaultEngine(jobName, dataFile, jobFolder, prompt);

        if (result != Result.Success)
          return CleanUpAndReturnResult(cur, result);

        // Start job
        string text;
        success = ExecuteStartJob(out text);

        if (!success)
          return CleanUpAndReturnResult(cur);

        // Success without a message skips both the command-line line and the message box.
        if (string.IsNullOrEmpty(text))
          return CleanUpAndReturnResult(cur, Result.Success);

        RhinoApp.WriteLine(text);
        if (interactive)
          Flamingo.UI.MessageBox.Show(text, Localization.LocalizeString("Render Farm", this, 416), MessageBoxButtons.OK, MessageBoxIcon.Information);
      }

      return CleanUpAndReturnResult(cur, Result.Success);
    }
    /// <summary>
    /// Restores the saved cursor, or the default cursor if none was current, clears the prompt and
    /// passes the result through; the Failure default suits early exits.
    /// </summary>
    private static Result CleanUpAndReturnResult(System.Windows.Forms.Cursor cursor, Result result = Result.Failure)
    {
      System.Windows.Forms.Cursor.Current = cursor ?? System.Windows.Forms.Cursors.Default;

      RhinoApp.SetCommandPrompt(string.Empty);

      return result;
    }
    /// <summary>
    /// Splits Passes into tasks of roughly ten passes: steps is passes/10, raised by one when that
    /// leaves a remainder, and each task except the last renders passes/steps while the last takes
    /// the rest. With 25 passes, steps is 2+1=3 and x is 8, so the tasks render 8, 8 and 9. With 10
    /// or fewer passes, one task renders them all.
    /// </summary>
    private Result SliceAndSendJobUsingNonDefaultEngine(string jobName, string dataFile, string jobFolder, string prompt)
    {
      // Keeps passes at 1 or more, so steps is never zero in the division below.
      var passes = Math.Max(1, this.Passes);
      var steps = (passes > 10) ? passes / 10 : 1;

      if (steps * 10 < passes)
        steps++;

      var x = passes / steps;
      int i;
      var success = true;

      // Stops after the first failure, so i ends just past the last task attempted, or at the task
      // whose open failed, for the summary line.
      for (i = 0; success && i < steps; ++i)
      {
        var pass_count = passes;

        if (steps > 1 && i < (steps - 1))
        {
          pass_count = x;
        }
        else if (steps > 1)
        {
          pass_count = passes - (i * x);
        }

        RhinoApp.SetCommandPrompt(string.Format(prompt, i + 1, steps));
        RhinoApp.Wait();

        success = OpenTask(i);

        if (!success)
          break;

        success = TaskReadDataFile(dataFile) && TaskRender(pass_count);

        if (success)
        {
          string intermediate_file; // Need full path of saved file in FarmFolder

          if (this.OutputToPng)
          {
            // Multiple tasks get a five-digit index suffix, such as job_00002.png; a single task
            // saves job.png.
            intermediate_file = (steps > 1) ? string.Format("{0}_{1:d5}.png", jobName, i) : jobName + ".png";

            success = TaskSavePng(intermediate_file, this.PngIncludesAlpha);
          }
          else
          {
            // Native images are named by index only, such as 00003.nXtImage.
            intermediate_file = string.Format("{0:d5}.nXtImage", i);

            success = TaskSaveNative(intermediate_file);
          }

          if (!string.IsNullOrEmpty(intermediate_file) && success)
            m_slice_files.Add(Path.Combine(jobFolder, intermediate_file));
        }

        // Close runs even after a read, render or save failure, and a failed close fails the whole
        // run.
        if (!CloseTask())
          success = false;
      }

      RhinoApp.WriteLine(string.Format(Localization.LocalizeString("Processed {0} of {1} tasks", this, 417), i, steps));

      return success ? Result.Success : Result.Failure;
    }
    /// <summary>
    /// Splits the image height into slices of SliceHeight rows, rounding the count up, and renders
    /// each slice as its own task with all passes; PNG output uses one slice of full height. With a
    /// height of 100 and 32-row slices, 100/32 gives 3, and because 3*32=96&lt;100 it becomes 4
    /// slices, the last starting at row 96 with Min(32, 4)=4 rows.
    /// </summary>
    private Result SliceAndSendJobUsingDefaultEngine(string jobName, string dataFile, string jobFolder, string prompt, Size resolution)
    {
      var slice_height = this.OutputToPng ? resolution.Height : SliceHeight;
      var slices = this.OutputToPng ? 1 : Math.Max(1, resolution.Height / slice_height);

      if (slices * slice_height < resolution.Height)
        slices++;

      var success = true;
      int i;

      for (i = 0; success && i < slices; i++)
      {
        RhinoApp.SetCommandPrompt(string.Format(prompt, i + 1, slices));
        RhinoApp.Wait();

        success = OpenTask(i);

        if (!success)
          break;

        // Order matters: the slice range is written and fetched before the model is read and
        // rendered, and each step runs only if the previous one succeeded.
        success =
            WriteSliceFile(i * slice_height, Math.Min(slice_height, resolution.Height - (i * slice_height)))
            && TaskGetSlices() && TaskReadDataFile(dataFile) && TaskRender(this.Passes);

        // Stays empty when rendering fails, so no path is recorded for this slice.
        var intermediate_file = string.Empty; // Need full path of saved file in FarmFolder

        if (success && this.OutputToPng)
        {
          var tmp = (slices > 1) ? string.Format("{0}_{1:d5}.png", jobName, i) : jobName + ".png";
          intermediate_file = tmp;

          success = TaskSavePng(tmp, this.PngIncludesAlpha);
        }
        else if (success && !this.OutputToPng)
        {
          success = TaskSaveNative(intermediate_file = string.Format("{0:d5}.nXtImage", i));
        }

        if (!CloseTask())
          success = false;

        if (!string.IsNullOrEmpty(intermediate_file))
          m_slice_files.Add(Path.Combine(jobFolder, intermediate_file));
      }

      // After a full run i equals slices, so the native slice count matches the number of tasks
      // written.
      if (success)
        success = WriteNumSlices(i);

      RhinoApp.WriteLine(string.Format(Localization.LocalizeString("Processed {0} of {1} slices", this, 418), i, slices));

      return success ? Result.Success : Result.Failure;
    }
    /// <summary>
    /// Returns the sorted subfolders of FarmFolder, an empty list when the farm is uninitialized or
    /// the folder is missing, and null only when listing throws.
    /// </summary>
    public List<string> GetCurrentJobFolderList()
    {
      try
      {
        var list = new List<string>();

        if (IsInitialized && Directory.Exists(FarmFolder))
        {
          list.AddRange(Directory.GetDirectories(FarmFolder));
          list.Sort();
        }

        return list;
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
      }

      return null;
    }
    /// <summary>
    /// Gathers every file in each job folder's Output subfolder. It never returns null:
    /// uninitialized, unlistable or throwing cases return the list as built so far.
    /// </summary>
    public List<string> GetCurrentJobOutputFileList()
    {
      var list = new List<string>();

      try
      {
        if (!IsInitialized)
          return list;

        var jobs = GetCurrentJobFolderList();

        if (null == jobs)
          return list;

        foreach (var job_folder in jobs)
        {
          string[] files;

          if (Directory.Exists(job_folder + Path.DirectorySeparatorChar + "Output"))
          {
            files = Directory.GetFiles(job_folder + Path.DirectorySeparatorChar + "Output");

            if (0 != files.Length)
              list.AddRange(files);
          }
        }
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
      }

      return list;
    }

    /// <summary>
    /// Task is the batch item a message refers to, or null for messages about the whole job.
    /// </summary>
    public class BatchUpdateEventArgs : EventArgs
    {
      internal BatchUpdateEventArgs(BatchRenderTask task, string text)
      {
        this.Task = task;
        this.Text = text;
      }

      public BatchRenderTask Task { get; private set; }
      public string Text { get; private set; }
    }

    /// <summary>
    /// Renders a list of batch items as one farm job. A single model file is written once; then
    /// each item gets its own task that reads it, applies the item's size and view, writes and
    /// reads its own view file, renders and saves. Failed items do not stop the loop, but they
    /// prevent the job from starting. Rhino render settings are saved up front and restored when
    /// the save object is disposed.
    /// </summary>
    public Result SendBatchJob(BatchRenderTask[] tasks, RhinoDoc rhinoDoc, bool interactive, string jobName,
        EventHandler<BatchUpdateEventArgs> callbackHandler)
    {
      if (null == rhinoDoc)
        throw new ArgumentNullException("rhinoDoc");

      // Must have the nxt farm the job is to be sent to initialized
      if (!IsInitialized)
        return ReturnBatchResultError(Localization.LocalizeString("Render Farm not properly initialized", this, 428), interactive, Result.Failure);

      // Must have at least one render batch in the supplied array
      if (null == tasks || tasks.Length < 1)
        return ReturnBatchResultError(Localization.LocalizeString("The render batch list is empty", this, 429), interactive, Result.Failure);

      // Must have job name
      if (string.IsNullOrWhiteSpace(jobName))
        return ReturnBatchResultError(Localization.LocalizeString("The Render Farm job name is not specified", this, 430), interactive, Result.Failure);

      using (var wait_cursor = new WaitCursor())
      {
        // 'Overhead' cursor while processing
        wait_cursor.Set();

        SetCommandPromptUpdateMessage(callbackHandler, interactive, null,
          Localization.LocalizeString("Creating job folder", 431));

        // Create the job folder
        if (!CreateJobFolder(jobName))
          return ReturnBatchResultError(Localization.LocalizeString("Error creating job folder", this, 432), interactive, Result.Failure);

        SetCommandPromptUpdateMessage(callbackHandler, interactive, null,
          Localization.LocalizeString("Creating job model file", this, 433));

        // Do some gyrations to get using a copy of the current size and resolution
        // This allows a deviation for each viewport if it were ever to become configurable at the batch elment level
        // Currently the document size and resolution are used for all viewports

        // Flamingo document
        var doc = FlamingoDoc.FromRhinoDoc(rhinoDoc);

        // Copy the current Rhino document render settings to be restored later
        using (var save_rrs = new SaveRenderSettings(rhinoDoc))
        {
          using (var fpu = new FpuSloppyCall())
          using (var flamingo_render_model = new RenderModel(doc))
          {
            fpu.Start();

            bool success;

            // Create our model
            using (var slicing = new Slicing(false))
            {
              success = flamingo_render_model.Initialize(RenderModelFlags.None, null,
                Rectangle.Empty, FlamingoNXtPlugInIds.nXt,
                null);

              slicing.Dispose();

              if (!success)
                return ReturnBatchResultError(Localization.LocalizeString("Error processing model to render", this, 434), interactive, Result.Failure);
            }

            const string datafile_file = "0.nXtModel";

            if (!WriteModelFile(datafile_file, doc))
              return ReturnBatchResultError(Localization.LocalizeString("Error creating Farm model file", this, 435), interactive, Result.Failure);

            var prompt = Localization.LocalizeString("Batch item {0} of {1}", this, 436);

            int i;    // Must be outside the for loop
            var all_succeeded = true;

            for (i = 0; i < tasks.Length; i++)
            {
              var task = tasks[i];

              SetCommandPromptUpdateMessage(callbackHandler, interactive, task, string.Format(prompt, i + 1, tasks.Length));
              RhinoApp.Wait();

              // An item whose task cannot be opened is skipped and marks the job as failed.
              if (OpenTask(i))
              {
                // Just 'leave' the size 'as is' if supposed to use the Rhino document size
                // Otherwise ensure that the document size is set from the supplied batch item
                if (task.UseDocumentRenderSize)
                  save_rrs.Restore();
                else
                {
                  // This writes into the Flamingo document, so the size carries over to later
                  // items until one of them restores the document size.
                  doc.RenderSizeSizeProperties.CopyFrom(task.RenderSizeSizeProperties);
                }

                // Falls back to the document's default view when the item supplies none.
                var view = task.GetViewToRender(rhinoDoc) ?? doc.GetViewToRender();

                // The viewport must be assigned before CreateViewToRender builds FlamingoView from
                // it.
                flamingo_render_model.ViewportToRender = view;
                flamingo_render_model.CreateViewToRender();

                var flamingo_view = flamingo_render_model.FlamingoView;

                success = (null != flamingo_view);

                // The model file is read first and the item's view file second, so the view data
                // goes into the task after the model.
                if (success)
                  success = TaskReadDataFile(datafile_file);

                // Six-digit index names, such as 000004.nXtView for the fifth item.
                var view_file = string.Format("{0:d6}.nXtView", i);

                if (success)
                  success = WriteViewFile(view_file, flamingo_view);

                if (success)
                  success = TaskReadDataFile(view_file);

                if (success)
                  success = TaskRender(task.RenderPassess);

                if (success)
                {
                  var farm_bitmap_file = task.FarmBitmapFile;

                  if (!string.IsNullOrEmpty(farm_bitmap_file))
                  {
                    var ext = Path.GetExtension(farm_bitmap_file);

                    // A name without a .png extension gets one appended: shot.jpg becomes
                    // shot.jpg.png.
                    if (string.IsNullOrEmpty(ext) || !ext.Equals(".png", StringComparison.OrdinalIgnoreCase))
                    {
                      farm_bitmap_file += ".png";
                    }

                    TaskSavePng(farm_bitmap_file, task.FarmBitmapUseAlpha);
                  }

                  // The item's success is set by this native save alone, not by the optional PNG
                  // save above.
                  success = TaskSaveNative(string.Format("{0:d6}.nXtImage", i));
                }

                if (!CloseTask())
                  success = false;
              }
              else
                success = false;

              if (!success)
                all_succeeded = false;
            }

            // The loop never breaks early, so i equals tasks.Length here.
            PrintUpdateMessage(callbackHandler, interactive, null,
              string.Format(Localization.LocalizeString("Processed {0} of {1} tasks\n", this, 437), i, tasks.Length));

            RhinoApp.SetCommandPrompt(string.Empty);

            // The job is started only if every item succeeded.
            if (!all_succeeded)
              return Result.Failure;

            string text;
            success = ExecuteStartJob(out text);

            if (!success)
              return Result.Failure;

            if (!string.IsNullOrEmpty(text))
              PrintUpdateMessage(callbackHandler, interactive, null, text);

            if (interactive && !string.IsNullOrEmpty(text))
              Flamingo.UI.MessageBox.Show(text, Localization.LocalizeString("Render Farm", this, 438));

            return Result.Success;
          }
        }
      }
    }
    /// <summary>
    /// Blank messages are dropped. The handler receives the task as sender, and the command line
    /// also gets the message when the run is non-interactive or there is no handler.
    /// </summary>
    private static void PrintUpdateMessage(EventHandler<BatchUpdateEventArgs> callbackHandler, bool interactive, BatchRenderTask task, string message)
    {
      if (string.IsNullOrWhiteSpace(message)) 
        return;

      if (null != callbackHandler)
      {
        callbackHandler.Invoke(task, new BatchUpdateEventArgs(task, message));
      }

      if (!interactive || null == callbackHandler)
        RhinoApp.WriteLine(message);
    }
    /// <summary>
    /// Blank messages are dropped. An interactive caller without a handler gets nothing; every
    /// other case updates the prompt, after raising the event when a handler exists.
    /// </summary>
    private static void SetCommandPromptUpdateMessage(EventHandler<BatchUpdateEventArgs> callbackHandler, bool interactive, BatchRenderTask task, string message)
    {
      if (string.IsNullOrWhiteSpace(message))
        return;

      if (null != callbackHandler)
      {
        callbackHandler.Invoke(task, new BatchUpdateEventArgs(task, message));
      }

      if (interactive && null == callbackHandler)
        return;

        RhinoApp.SetCommandPrompt(message);
        RhinoApp.Wait();
     }
    /// <summary>
    /// Writes to the command line, shows a box when interactive, clears the prompt and returns the
    /// given result unchanged.
    /// </summary>
    private Result ReturnBatchResultError(string message, bool interactive, Result result)
    {
      RhinoApp.WriteLine(message);

      if (interactive)
        Flamingo.UI.MessageBox.Show(message, Localization.LocalizeString("Render Farm Job Error", this, 439));

      RhinoApp.SetCommandPrompt(string.Empty);

      return result;
    }

    /// <summary>
    /// Snapshots the Rhino render size settings and the Flamingo render size properties at
    /// construction and writes them back on Restore or Dispose; SendBatchJob also calls Restore for
    /// each item that uses the document size, so it can run many times.
    /// </summary>
    private class SaveRenderSettings : IDisposable
    {
      private readonly RhinoDoc m_rhino_doc;
      private readonly FlamingoDoc m_flamingo_doc;
      private readonly bool m_use_viewport_size;
      private readonly Size m_custom_render_image_size;
      private readonly Size m_image_size;
      private readonly double m_dpi;
      private readonly FlamingoDocumentRenderSizeProperties m_render_size_size_properties;
      public SaveRenderSettings(RhinoDoc rhinoDoc)
      {
        m_rhino_doc = rhinoDoc;
        m_flamingo_doc = FlamingoDoc.FromRhinoDoc(m_rhino_doc);

        var rs = m_rhino_doc.RenderSettings;

        m_use_viewport_size = rs.UseViewportSize;
        m_image_size = rs.ImageSize;
        m_dpi = rs.ImageDpi;
        m_custom_render_image_size = rs.ImageSize;

        var dic = new ArchivableDictionary();
        // The snapshot is a separate properties object on its own new dictionary, filled through
        // CopyFrom from the document's current properties.
        m_render_size_size_properties = new FlamingoDocumentRenderSizeProperties(dic);
        m_render_size_size_properties.CopyFrom(m_flamingo_doc.RenderSizeSizeProperties);
      }
      public void Dispose()
      {
        Restore();
      }
      public void Restore()
      {
        var rs = m_rhino_doc.RenderSettings;

        rs.UseViewportSize = m_use_viewport_size;
        rs.ImageSize = m_image_size;
        rs.ImageDpi = m_dpi;

        m_rhino_doc.RenderSettings.ImageSize = m_custom_render_image_size;

        m_flamingo_doc.RenderSizeSizeProperties.CopyFrom(m_render_size_size_properties);
      }
    }
  }
}
