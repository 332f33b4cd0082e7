/*
 * Lets the user build, reorder, edit and run a list of render tasks kept in a FlamingoDoc's
 * BatchRenderTaskList. LoadDocument must run first: it wraps each stored BatchRenderTask in a Task
 * item and fills a menu of standard modeling viewports and named views, whose AddCommand appends a
 * new task. Edits made through the Task wrappers and the list commands set the shared m_modified
 * flag, and OkToClose writes the wrapped tasks back to the document only when that flag is set.
 * Rendering happens either locally, with progress events feeding bindable status strings, or by
 * sending the enabled tasks to a render farm.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Flamingo.Render;
using Flamingo.UI;
using Flamingo.ViewModels.Farm;
using Flamingo.ViewModel;
using RhinoWindows.Input;
using Rhino;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Runtime;
using Rhino.UI;

namespace Flamingo.ViewModels.BatchRender
{
  class BatchRenderWindow : BaseViewModel
  {
    /// <summary>
    /// Null until LoadDocument runs; the render, farm, close and view-name paths check for null
    /// before using it.
    /// </summary>
    private FlamingoDoc m_flamingo_doc;
    private bool m_modified;           // true if there are unsaved changes
    private ObservableCollection<ViewMenuItem> m_views;
    /// <summary>
    /// Holds the task wrappers in display order, which is also the order handed to the renderer;
    /// the document list is only replaced from it in OkToClose.
    /// </summary>
    private readonly ObservableCollection<Task> m_task_collection = new ObservableCollection<Task>();
    private bool m_is_rendering;
    private DateTime m_start_time;
    private string m_message_text = string.Empty;
    private string m_rendering_view;
    private string m_pass_string;
    private string m_scan_linetring;
    private string m_time_string;
    /// <summary>
    /// -1 means no row is selected; the move, delete and properties enable flags are all derived
    /// from this value.
    /// </summary>
    private int m_selected_task_index = -1;

    private class ViewMenuItemSorter : IComparer<ViewMenuItem>
    {
      /// <summary>
      /// Puts nulls first, then compares the displayed Text ordinally, so the order is
      /// case-sensitive and uppercase letters sort before lowercase.
      /// </summary>
      public int Compare(ViewMenuItem x, ViewMenuItem y)
      {
        if (x == null && y == null) return 0;
        if (x == null) return -1;

        return y != null 
          ? string.Compare(x.Text, y.Text, StringComparison.Ordinal) 
          : 1;
      }
    }

    /// <summary>
    /// One entry in the add-view menu; running its AddCommand asks the parent window to append a
    /// task for this view.
    /// </summary>
    public class ViewMenuItem : BaseViewModel
    {
      public ViewMenuItem(BatchRenderWindow parent, string name, Guid id, ViewportInfo info)
      {
        Parent = parent;
        ViewName = name;
        Id = id;
        Info = info;
        AddCommand = new DelegateCommand(OnAddCommand);
      }

      public ICommand AddCommand { get; private set; }

      private void OnAddCommand()
      {
        Parent.AddMenuItemCommand(this);
      }

      public BatchRenderWindow Parent { get; private set; }

      public override string ToString()
      {
        return Text;
      }

      public string ViewName { get; private set; }

      public Guid Id { get; private set; }

      public ViewportInfo Info { get; private set; }

      /// <summary>
      /// Return true if this item represents a named view, false if it represents a standard view.
      /// </summary>
      public bool IsNamedView
      {
        // BuildViewsList creates named-view items with Guid.Empty and gives standard views their
        // viewport Id, so an empty Id is what marks a named view.
        get { return Id == Guid.Empty; }
      }
      
      public string Text
      {
        get
        {
          // Only named views get the localized prefix, so a standard view shows its bare name.
          var prefix = IsNamedView 
            ? Localization.LocalizeString("Named view: ", this, 232) 
            : string.Empty;

          return prefix + ViewName;
        }
      }
    }

    /// <summary>
    /// Wraps one BatchRenderTask for binding; each setter writes through to the wrapped task and
    /// returns early when the value is unchanged, so a binding echoing back the same value does not
    /// mark the window modified.
    /// </summary>
    public class Task : BaseViewModel
    {
      private readonly BatchRenderTask m_batch_task;
      private readonly BatchRenderWindow m_parent;

      public Task(BatchRenderWindow parent, BatchRenderTask task)
      {
        m_parent = parent;
        m_batch_task = task;
      }

      public BatchRenderTask BatchTask
      {
        get { return m_batch_task; }
      }

      private void SetModifiedFlag()
      {
        m_parent.m_modified = true;
      }

      /// <summary>
      /// Needed after EditTask copies dialog values straight into BatchTask, which bypasses these
      /// setters and their change notifications.
      /// </summary>
      public void Refresh()
      {
        this.RaisePropertyChanged(() => Passess);
        this.RaisePropertyChanged(() => PassesString);
        this.RaisePropertyChanged(() => RenderBitmapFile);
        this.RaisePropertyChanged(() => Enabled);
        this.RaisePropertyChanged(() => ViewName);
      }

      public int Passess
      {
        get { return BatchTask.RenderPassess; }

        set
        {
          if (BatchTask.RenderPassess == value)
            return;

          BatchTask.RenderPassess = value;
          this.RaisePropertyChanged(() => Passess);
          SetModifiedFlag();
        }
      }

      public string PassesString
      {
        get
        {
          return String.Format(Localization.LocalizeString("{0} Passes", this, 230), Passess);
        }
      }

      public string RenderBitmapFile
      {
        get { return BatchTask.RenderBitmapFile; }

        set
        {
          if (string.Equals(value, BatchTask.RenderBitmapFile, StringComparison.Ordinal))
            return;

          BatchTask.RenderBitmapFile = value;
          this.RaisePropertyChanged(() => RenderBitmapFile);
          SetModifiedFlag();
        }
      }

      public bool Enabled
      {
        get
        {
          return BatchTask.Enabled;
        }
        set
        {
          if (BatchTask.Enabled == value)
            return;

          BatchTask.Enabled = value;
          this.RaisePropertyChanged(() => Enabled);
          SetModifiedFlag();
          // RenderLocalIsEnabled depends on which tasks are enabled, so the parent's render
          // buttons must be re-evaluated.
          m_parent.UpdateRenderButtonEnabledState();
        }
      }

      public string ViewName
      {
        // Worked out by the parent on every read, so it reflects the current viewport name rather
        // than a stored value.
        get { return m_parent.GetViewNameDisplayString(BatchTask); }
      }
    }

    public BatchRenderWindow()
    {
      DeleteCommand = new DelegateCommand(DeleteButtonClicked);
      PropertiesCommand = new DelegateCommand(PropertiesButtonClicked);
      MoveUpCommand = new DelegateCommand(MoveUpButtonClicked);
      MoveDownCommand = new DelegateCommand(MoveDownButtonClicked);
    }

    public ICommand DeleteCommand { get; private set; }
    public ICommand PropertiesCommand { get; private set; }
    public ICommand MoveUpCommand { get; private set; }
    public ICommand MoveDownCommand { get; private set; }

    /// <summary>
    /// Must be Called before Control is shown the first time.
    /// </summary>
    public void LoadDocument(FlamingoDoc flamingoDoc)
    {
      m_flamingo_doc = flamingoDoc;
      // Each stored BatchRenderTask is wrapped in a Task item here; the document list itself is
      // not touched again until OkToClose.
      var tasks = m_flamingo_doc.BatchRenderTaskList.CopyToArray();

      TaskCollection.Clear();
      foreach (var task in tasks)
      {
        TaskCollection.Add(new Task(this, task));
      }

      // Nothing is selected after a load, which also disables the move, delete and properties
      // buttons.
      SelectedTaskIndex = -1;

      BuildViewsList(m_flamingo_doc.RhinoDoc, true);
      // Cleared last so that loading, even over a window that had unsaved edits, leaves an
      // unmodified state.
      m_modified = false;
    }

    private void BuildViewsList(RhinoDoc doc, bool includeNamedViews)
    {
      // Cleared before the null check, so a null document leaves an empty menu.
      Views.Clear();
      if (doc == null) return;

      try
      {
        // Only main viewports of the standard modeling type are offered; viewports of other types,
        // such as page layouts, are skipped.
        var views = doc.Views
          .Select(view => view.MainViewport)
          .Where(main => main != null && main.ViewportType == ViewportType.StandardModelingViewport)
          .Select(main => new ViewMenuItem(this, main.Name, main.Id, new ViewportInfo(main)))
          .ToList();

        var sorter = new ViewMenuItemSorter();
        views.Sort(sorter);

        foreach (var view in views)
          Views.Add(view);

        // The list is reused so named views are sorted only among themselves and appended after
        // all the standard views.
        views.Clear();
        if (!includeNamedViews) return;

        views.AddRange(doc.NamedViews.Select(view => new ViewMenuItem(this, view.Name, Guid.Empty, view.Viewport)));
        views.Sort(sorter);


        foreach (var view in views)
          Views.Add(view);
      }
      catch (Exception ex)
      {
        // On an exception the menu keeps whatever items were added before the failure.
        HostUtils.ExceptionReport(ex);
      }
    }

    private void AddMenuItemCommand(ViewMenuItem item)
    {
      // The bitmap name is the document path with ".3dm" removed plus "_" and the view
      // name, e.g. "C:\models\car.3dm" and view "Top" give "C:\models\car_Top.jpg".
      var doc_path = m_flamingo_doc.RhinoDoc.Path;
      var task = new BatchRenderTask
      {
        Enabled = true,
        IsNamedView = item.IsNamedView,
        NamedView = item.ViewName,
        ViewToRender = item.Id,
        RenderBitmapFile = string.IsNullOrEmpty(doc_path) ? string.Empty : doc_path.Replace(".3dm", "") + "_" + item.ViewName + ".jpg"
      };

      // New tasks always go to the end of the list; the render buttons are refreshed because the
      // new task is enabled and may have a bitmap path.
      var x = new Task(this, task);

      TaskCollection.Add(x);
      UpdateRenderButtonEnabledState();

      m_modified = true;
    }

    private void UpdateRenderButtonEnabledState()
    {
      this.RaisePropertyChanged(() => RenderLocalIsEnabled);
      this.RaisePropertyChanged(() => RenderFarmIsEnabled);
    }

    public ObservableCollection<ViewMenuItem> Views
    {
      get { return m_views ?? (m_views = new ObservableCollection<ViewMenuItem>()); }
    }

    public override bool OkToClose()
    {
      // When there are no changes or no document, nothing is written back.
      if (m_modified == false || m_flamingo_doc == null)
        return EnableCloseButtons;

      // When modified, the document list is replaced with the wrapped tasks in their current order
      // before the return value is computed; the return value depends only on whether a render is
      // running.
      var list = m_flamingo_doc.BatchRenderTaskList;
      list.Clear();

      foreach (var task in TaskCollection)
      {
        list.Add(task.BatchTask);
      }

      return EnableCloseButtons;
    }

    public bool IsRendering
    {
      get { return m_is_rendering; }
      set
      {
        // SetProperty returns false when the value is unchanged, so the dependent notifications
        // only fire on a real change.
        if (!this.SetProperty(() => IsRendering, value, ref m_is_rendering))
          return;

        this.RaisePropertyChanged(() => EnableCloseButtons);
        UpdateRenderButtonEnabledState();
      }
    }

    public bool EnableCloseButtons
    {
      get { return !IsRendering; }
    }

    public bool RenderLocalIsEnabled
    {
      // A local render needs at least one enabled task that has a bitmap path.
      get { return !IsRendering && TaskCollection.Any(task => task.Enabled && !string.IsNullOrEmpty(task.RenderBitmapFile)); }
    }

    public bool RenderFarmIsEnabled
    {
      get
      {
        // A farm render only needs a non-empty list; GetItemsToRender(false) then keeps every
        // enabled task whether or not it has a bitmap path.
        return !IsRendering && TaskCollection.Count > 0;
      }
    }


    public bool MoveUpIsEnabled
    {
      get { return SelectedTaskIndex > 0; }
    }

    public bool MoveDownIsEnabled
    {
      get
      {
        var index = SelectedTaskIndex;
        // For example, with 3 tasks the last index is 2, so only indexes 0 and 1 can move down.
        return (index >= 0 && index < TaskCollection.Count - 1);
      }
    }

    public bool DeleteIsEnabled
    {
      get
      {
        var index = SelectedTaskIndex;
        return (index >= 0 && index < TaskCollection.Count);
      }
    }

    public bool PropertiesIsEnabled
    {
      get { return DeleteIsEnabled; }
    }


    public void MoveUpButtonClicked()
    {
      if (MoveUpIsEnabled)
        MoveUpDownButtonClicked(true);
    }

    public void MoveDownButtonClicked()
    {
      if (MoveDownIsEnabled)
        MoveUpDownButtonClicked(false);
    }

    /// <summary>
    /// Callers check MoveUpIsEnabled or MoveDownIsEnabled first, so the index plus or minus one
    /// stays in range. For example, moving index 2 up removes the task at 2 and reinserts it at 1.
    /// </summary>
    private void MoveUpDownButtonClicked(bool up)
    {
      var index = SelectedTaskIndex;
      var task = TaskCollection[index];
      TaskCollection.RemoveAt(index);
      index += (up ? -1 : 1);
      TaskCollection.Insert(index, task);

      // The selection follows the moved task, so repeated clicks keep moving the same task.
      SelectedTaskIndex = index;
      m_modified = true;
    }

    public void PropertiesButtonClicked()
    {
      if (!PropertiesIsEnabled)
        return;

      var index = SelectedTaskIndex;
      var task = TaskCollection[index];
      EditTask(task);
    }

    /// <summary>
    /// The task argument is only checked for null; the edit acts on the selected row, so the grid
    /// selection must already point at the clicked task.
    /// </summary>
    public void TaskDoubleClicked(Task task)
    {
      if (task == null)
        return;

      PropertiesButtonClicked();
    }

    private void EditTask(Task task)
    {
      if (task == null)
        return;

      var dialog = new TaskPropertiesWindow();
      dialog.FromTask(m_flamingo_doc, task.BatchTask);

      // Nothing changes if the dialog is cancelled or reports no modifications.
      if (dialog.ShowDialog("TaskPropertiesWindow") != Result.Success || !dialog.IsModified)
        return;

      m_modified = true;
      // The dialog's values are copied into the existing BatchTask, so the same object stays in
      // TaskCollection; Refresh then updates the row's bindings.
      task.BatchTask.CopyFrom(dialog.Task);
      task.Refresh();
      UpdateRenderButtonEnabledState();
    }

    public void DeleteButtonClicked()
    {
      if (!DeleteIsEnabled)
        return;

      var index = SelectedTaskIndex;
      TaskCollection.RemoveAt(index);
      // Deleting the last row moves the selection to the new last row. For example, with 3 tasks,
      // deleting index 2 selects index 1; deleting the only task gives -1.
      if (index >= TaskCollection.Count)
        index--;

      SelectedTaskIndex = index;
      m_modified = true;
      UpdateRenderButtonEnabledState();
    }

    public void StopRenderingButtonClicked()
    {
      if (m_flamingo_doc != null)
      {
        m_flamingo_doc.BatchRenderTaskList.StopRender();
      }
      // Cleared even when there is no document, so the close and render buttons become available
      // again.
      IsRendering = false;
    }

    public void RenderBatchLocallyButtonClicked()
    {
      if (m_flamingo_doc == null)
        return;

      // A local render needs a bitmap path, so enabled tasks without one are left out here.
      var tasks = GetItemsToRender(true);
      if (tasks.Length < 1)
      {
        Flamingo.UI.MessageBox.Show(Localization.LocalizeString("There are no valid items to render.", 246), Localization.LocalizeString("Batch Render Error", 247));
        return;
      }

      // Set before Render runs, which disables the close and render buttons for the length of the
      // batch.
      IsRendering = true;
      try
      {
        // The handler is attached only while this batch runs, so progress from other renders does
        // not reach this window.
        m_flamingo_doc.BatchRenderTaskList.RaytraceOnNotify += OnRaytraceOnNotify;

        DateTime end_time = default(DateTime);
        // Render fills m_start_time and end_time; OnRaytraceOnNotify reads m_start_time
        // during the batch to show total elapsed time, so it has to be a field rather than a
        // local.
        var result = m_flamingo_doc.BatchRenderTaskList.Render(tasks, true, SetMessageTextCallback, out m_start_time, out end_time);
        // When Render does not succeed, MessageText keeps the last message set by the callback or
        // the notify handler.
        if (result == Result.Success)
        {
          var total = end_time - m_start_time;
          MessageText = String.Format(Localization.LocalizeString("Batch started at {0} and finished at {1} for a total elapsed time of {2:d2}:{3:d2}:{4:d2}", this, 248),
            m_start_time.ToLongTimeString(), end_time.ToLongTimeString(), total.Hours, total.Minutes, total.Seconds);
        }
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
      }

      // Placed after the try/catch so the handler is detached even when an exception was reported.
      m_flamingo_doc.BatchRenderTaskList.RaytraceOnNotify -= OnRaytraceOnNotify;

      IsRendering = false;

    }

    public void SendBatchToFarmButtonClicked()
    {
      if (m_flamingo_doc == null)
        return;

      var tasks = GetItemsToRender(false);
      if (tasks.Length < 1)
      {
        Flamingo.UI.MessageBox.Show(Localization.LocalizeString("There are no valid items to render.", 249), Localization.LocalizeString("Batch Render Error", 250));
        return;
      }

      // The farm object is disposed on every exit from this block, including the early returns.
      using (var farm = new Flamingo.Render.Farm())
      {
        if (!farm.Initialize(true, true))
          return;

        var dialog = new FarmWindow
        {
          EnableConstraints = false,
          Name = Localization.LocalizeString("Flamingo nXt Batch Render", this, 251)
        };

        dialog.ShowDialog("FarmWindow");
        if (dialog.CommandResult != Result.Success)
          return;

        farm.StartMode = dialog.StartMode;

        var d = dialog.StartDate;
        var t = dialog.StartTime;
        // Joins the date part of StartDate with the time part of StartTime; for example, a date of
        // the 5th and a time of 14:30:00 give 14:30:00 on the 5th.
        farm.StartTime = new DateTime(d.Year, d.Month, d.Day, t.Hour, t.Minute, t.Second);
        // The job is sent with 10 passes whatever each task's own pass count is.
        farm.Passes = 10;
        // Progress messages from the farm job arrive through FarmJobUpdateEvent and are shown in
        // MessageText.
        farm.SendBatchJob(tasks, m_flamingo_doc.RhinoDoc, true, dialog.Name, FarmJobUpdateEvent);
      }
    }

    private void FarmJobUpdateEvent(object sender, Flamingo.Render.Farm.BatchUpdateEventArgs e)
    {
      MessageText = e.Text;
    }

    private BatchRenderTask[] GetItemsToRender(bool requireBitmapFileName)
    {
      // With requireBitmapFileName false, every enabled task is returned; with true, enabled tasks
      // without a bitmap path are dropped.
      return TaskCollection
        .Where(task => task.Enabled && (requireBitmapFileName == false || !string.IsNullOrEmpty(task.RenderBitmapFile)))
        .Select(task => task.BatchTask)
        .ToArray();
    }

    private void OnRaytraceOnNotify(object sender, FlamingoViewNotifyEventArgs e)
    {
      // Start resets both counters to "0", while PassComplete and Update show the current pass and
      // scan line; any other action leaves the counters alone but still updates the view, time and
      // message below.
      switch (e.Action)
      {
        case FlamingoViewNotifyAction.Start:
          ScanLinetring = PassString = "0";
          break;

        case FlamingoViewNotifyAction.PassComplete:
        case FlamingoViewNotifyAction.Update:
          // Invariant culture keeps the numbers free of culture-specific formatting.
          PassString = e.Pass.ToString(System.Globalization.CultureInfo.InvariantCulture);
          ScanLinetring = e.ScanLine.ToString(System.Globalization.CultureInfo.InvariantCulture);
          break;
      }

      // The sender is treated as the task being rendered; if it is not a BatchRenderTask, the view
      // name becomes empty.
      var task = sender as BatchRenderTask;
      RenderingView = GetViewNameDisplayString(task);

      TimeString = Flamingo.Convert.MillisecondsToTimeString(e.ElspsedTime);

      // Measured from the batch start stored in m_start_time. Each part is printed as two digits;
      // for example, 1 h 5 min 9 s shows as 01:05:09.
      var total = DateTime.Now - m_start_time;
      MessageText = String.Format(Localization.LocalizeString("Total elapsed time: {0:d2}:{1:d2}:{2:d2}", this, 252), total.Hours, total.Minutes, total.Seconds);
    }

    /// <summary>
    /// Starts from the task's view Id as a string, replaces it with the named-view label when a
    /// name is set, and for standard views replaces it with the live viewport name when that view
    /// can still be found.
    /// </summary>
    private string GetViewNameDisplayString(BatchRenderTask task)
    {
      if (task == null)
        return string.Empty;

      var rv = task.ViewToRender.ToString();
      if (task.IsNamedView && !string.IsNullOrEmpty(task.NamedView))
      {
        rv = String.Format(Localization.LocalizeString("Named view: {0}", this, 231), task.NamedView ?? string.Empty);
      }

      // Named views never look up a viewport; without a document, the Id string or the label is
      // returned as is.
      if (m_flamingo_doc == null || task.IsNamedView)
        return rv;

      // If the view no longer exists in the document, the Id string is shown instead.
      var view = m_flamingo_doc.RhinoDoc.Views.Find(task.ViewToRender);
      if (view != null && view.ActiveViewport != null)
      {
        rv = view.ActiveViewport.Name;
      }

      return rv;
    }

    void SetMessageTextCallback(string message)
    {
      MessageText = message;
    }

    public string RenderingView
    {
      // The getters of RenderingView, MessageText and PassString turn null into an empty string;
      // ScanLinetring and TimeString return null unchanged.
      get { return m_rendering_view ?? string.Empty; }
      set { this.SetProperty(() => RenderingView, value, ref m_rendering_view); }
    }

    public string MessageText
    {
      get { return m_message_text ?? string.Empty; }
      set { this.SetProperty(() => MessageText, value, ref m_message_text); }
    }

    public string PassString
    {
      get { return m_pass_string ?? string.Empty; }
      set { this.SetProperty(() => PassString, value, ref m_pass_string); }
    }

    public string ScanLinetring
    {
      get { return m_scan_linetring; }
      set { this.SetProperty(() => ScanLinetring, value, ref m_scan_linetring); }
    }

    public string TimeString
    {
      get { return m_time_string; }
      set { this.SetProperty(() => TimeString, value, ref m_time_string); }
    }

    public ObservableCollection<Task> TaskCollection
    {
      get
      {
        return m_task_collection;
      }
    }

    public int SelectedTaskIndex
    {
      get { return m_selected_task_index; }
      set
      {
        // The four enable flags are only re-raised when the index changes, so a count change that
        // keeps the same index, such as adding a task, does not refresh them.
        if (!this.SetProperty(() => SelectedTaskIndex, value, ref m_selected_task_index))
          return;

        this.RaisePropertyChanged(() => MoveDownIsEnabled);
        this.RaisePropertyChanged(() => MoveUpIsEnabled);
        this.RaisePropertyChanged(() => DeleteIsEnabled);
        this.RaisePropertyChanged(() => PropertiesIsEnabled);
      }
    }
    
  }
}
