/*
 * Stores batch render tasks in the Flamingo document's property dictionary, one archivable
 * dictionary per task keyed by its GUID string, and renders a chosen list of them in sequence.
 * Add, Find, Delete and the enumerator convert between BatchRenderTask objects and those stored
 * dictionaries, and Find and the enumerator set each task's Id from its key. Render filters the
 * tasks and checks for a document, then RenderHelper rejects duplicate output files, creates a
 * RenderWithoutUi renderer, renders each task's view and can save the bitmap. StopRender sets a
 * flag that the loop reads between and after renders, and RaytraceOnNotify passes on renderer
 * notifications with the task being rendered as sender.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Flamingo.Geometry;
using Flamingo.UI;
using Rhino;
using Rhino.Collections;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Runtime;
using Rhino.UI;

namespace Flamingo.Render
{
    public class BatchRenderTasks : FlamingoDocumentPropertiesBase, IEnumerable<BatchRenderTask>
    {
        internal BatchRenderTasks(FlamingoDoc doc) : base(doc)
        {
        }

        /// <summary>
        /// Counts the entries stored in Properties; CopyToArray sizes its array from this value.
        /// </summary>
        public int Count
        {
            get { return Properties.Count; }
        }

        public Guid Add(BatchRenderTask item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Each call gets a fresh key, so adding the same task twice stores two entries, and
            // the new key is returned rather than written into item.
            Guid id = Guid.NewGuid();
            string uuid = id.ToString();

            BatchRenderTask item_duplicate = item.Duplicate();
            Properties.Set(uuid, item_duplicate.Dictionary);

            return id;
        }

        /// <summary>
        /// Returns null when nothing is stored under the key; otherwise it builds a task with
        /// FromDictionary and sets its Id from the argument, as the enumerator does from its key.
        /// </summary>
        public BatchRenderTask Find(Guid id)
        {
            string uuid = id.ToString();

            ArchivableDictionary d;
            Properties.TryGetDictionary(uuid, out d);
            if (d == null)
            {
                return null;
            }

            BatchRenderTask task = BatchRenderTask.FromDictionary(d);
            task.Id = id;

            return task;
        }

        public void Clear()
        {
            Properties.Clear();
        }

        public bool Delete(Guid id)
        {
            // Returns the result of Properties.Remove for the string form of the GUID.
            return Properties.Remove(id.ToString());
        }

        /// <summary>
        /// Fills an array of Count elements from this collection's enumerator, storing a duplicate
        /// of each task and copying its Id across explicitly.
        /// </summary>
        public BatchRenderTask[] CopyToArray()
        {
            BatchRenderTask[] ret_val = new BatchRenderTask[Count];

            int i = 0;
            foreach (BatchRenderTask task in this)
            {
                ret_val[i] = task.Duplicate();
                ret_val[i].Id = task.Id;

                i++;
            }

            return ret_val;
        }

        /// <summary>
        /// Callback through which the render methods hand status and error text to the caller;
        /// every use below checks it for null first.
        /// </summary>
        public delegate void SetMessageTextDelegate(string message);

        #region Rendering

        public Result Render(IEnumerable<BatchRenderTask> taskList, bool interactive, SetMessageTextDelegate setMessage,
            out DateTime startTime, out DateTime endTime)
        {
            // Only tasks whose IsValidToRenderAndSave is true go on, and the array length supplies
            // the total shown in the progress message.
            BatchRenderTask[] _tasks = taskList.Where(task => task.IsValidToRenderAndSave).ToArray();
            // Both out times get a value here so the early error returns below still assign them;
            // RenderHelper replaces endTime when the loop ends.
            startTime = DateTime.Now;
            endTime = startTime;
            // Clears a stop request left from an earlier run, so only a StopRender during this run
            // cancels it.
            m_stop_render = false;

            // An empty filtered list, for example three tasks that are all invalid, ends with
            // Result.Nothing after ReturnErrorMessage reports it.
            if (_tasks.Length < 1)
            {
                return ReturnErrorMessage(Localization.LocalizeString("No batch items to render and save.", this, 166),
                    Result.Nothing, interactive, setMessage);
            }

            FlamingoDoc doc = Document;
            if (doc == null)
            {
                return ReturnErrorMessage(
                    Localization.LocalizeString("Unable to determine Flamingo document.", this, 419), Result.Nothing,
                    interactive, setMessage);
            }

            RhinoDoc rhDoc = doc.RhinoDoc;
            if (rhDoc == null)
            {
                return ReturnErrorMessage(
                    Localization.LocalizeString("Unable to determine current Rhino document.", this, 420), Result.Nothing,
                    interactive, setMessage);
            }

            return RenderHelper(rhDoc, _tasks, interactive, setMessage, ref startTime, ref endTime);
        }

        private bool m_stop_render;
        private BatchRenderTask m_task_rendering;

        /// <summary>
        /// Can be called while RenderHelper runs; the flag is read before and after each task's
        /// render, and the active renderer is told to stop its current raytrace.
        /// </summary>
        public void StopRender()
        {
            m_stop_render = true;
            if (m_render_without_ui != null)
            {
                m_render_without_ui.StopRendering();
            }
        }

        private RenderWithoutUi m_render_without_ui;

        private Result RenderHelper(RhinoDoc doc, BatchRenderTask[] taskList, bool interactive,
            SetMessageTextDelegate setMessage, ref DateTime startTime, ref DateTime endTime)
        {
            // Checked before any constraint change or rendering, so a conflict returns Failure
            // without touching the document's settings.
            if (ContainsRenderBitmapNameConflict(taskList, interactive, setMessage))
            {
                return Result.Failure;
            }

            RenderConstraints constraints = FlamingoDoc.FromRhinoDoc(doc).RenderConstraints;

            using (SaveRenderConstraints saved_constraints = new SaveRenderConstraints(constraints))
            {
                // Switches the constraint to a pass count; each task later overwrites Passes with
                // its own RenderPassess before it renders.
                constraints.Passes = 10;
                constraints.Constraint = RenderConstraint.Passes;

                // A renderer left over from an earlier run is disposed before a new one is created
                // for this document.
                if (m_render_without_ui != null)
                {
                    m_render_without_ui.Dispose();
                }

                m_render_without_ui = new RenderWithoutUi(doc);

                int rendered_count = 0;
                string processing_batch_item_format =
                    Localization.LocalizeString("Processing batch item {0} of {1}", this, 421);
                int taskNum = 0;
                Result cmdRes = Result.Cancel;

                // Subscribed before the loop and removed after it, so notifications reach
                // RaytraceOnNotify only while the batch runs.
                m_render_without_ui.RaytraceOnNotify += OnRaytraceOnNotify;

                foreach (BatchRenderTask task in taskList)
                {
                    taskNum++;
                    // For example the third of five tasks produces 'Processing batch item 3 of 5'.
                    string message = string.Format(processing_batch_item_format, taskNum, taskList.Length);

                    if (interactive)
                    {
                        RhinoApp.SetCommandPrompt(message);
                    }

                    if (setMessage != null)
                    {
                        setMessage(message);
                    }

                    m_render_without_ui.Model.RenderSizeFromTask(task);

                    ViewportInfo view = task.GetViewToRender(doc);
                    // A task whose view cannot be resolved is skipped: it is not rendered, saved
                    // or counted, and the loop moves on to the next task.
                    if (view != null)
                    {
                        // Set before the stop check so notifications during this render carry this
                        // task as sender; it is cleared again once the render returns.
                        m_task_rendering = task;

                        if (m_stop_render)
                        {
                            cmdRes = Result.Cancel;
                            break;
                        }

                        constraints.Passes = task.RenderPassess;

                        bool okToPreview = false;
                        // A null or empty RenderBitmapFile means the task is only rendered to the
                        // view, with nothing saved.
                        bool okToFileSave = !string.IsNullOrEmpty(task.RenderBitmapFile);

                        if (!okToFileSave)
                        {
                            okToPreview = m_render_without_ui.RenderView(view, (uint)task.RenderPassess, null,
                                !interactive);
                        }
                        else
                        {
                            bool quitRender;
                            // With an output file a quiet render runs first; if it reports
                            // quitRender, saving is turned off and the second RenderView is
                            // skipped, leaving okToPreview as the quiet render returned it.
                            okToPreview = m_render_without_ui.RenderToViewQuietly(view, (uint)task.RenderPassess,
                                task.RenderBitmapFile,
                                task.RenderBitmapUseAlpha, out quitRender);
                            okToFileSave = !quitRender;

                            if (!quitRender)
                            {
                                okToPreview = m_render_without_ui.RenderView(view, (uint)task.RenderPassess, null,
                                    !interactive);
                            }
                        }

                        m_task_rendering = null;

                        // A failed render or a stop request ends the whole batch, not just this
                        // task, and the current task's file is then not saved.
                        if (!okToPreview || m_stop_render)
                        {
                            cmdRes = Result.Cancel;
                            break;
                        }
                        if (okToFileSave)
                        {
                            m_render_without_ui.SaveRenderImageAs(task.RenderBitmapFile, task.RenderBitmapUseAlpha);
                        }

                        rendered_count++;
                    }
                }

                // Unsubscribing, clearing the prompt and recording endTime happen whether the loop
                // finished or broke out early.
                m_render_without_ui.RaytraceOnNotify -= OnRaytraceOnNotify;
                RhinoApp.SetCommandPrompt(string.Empty);
                endTime = DateTime.Now;

                TimeSpan elapsedTime = endTime - startTime;
                // The summary appears only when at least one task rendered; elapsed time prints as
                // two-digit hours, minutes and seconds, so 3725 seconds shows as 01:02:05.
                if (rendered_count > 0)
                {
                    string batch_finished_format = string.Format(
                        Localization.LocalizeString("{0} Files rendered and saved\n", this, 422), rendered_count);
                    batch_finished_format += Environment.NewLine;
                    batch_finished_format += string.Format(
                        Localization.LocalizeString(
                            "Batch started at {0} and finished at {1}\nTotal elapsed time {2:d2}:{3:d2}:{4:d2}", this, 423),
                        startTime.ToLongTimeString(), endTime.ToLongTimeString(), elapsedTime.Hours,
                        elapsedTime.Minutes, elapsedTime.Seconds);
                    RhinoApp.WriteLine(batch_finished_format);

                    if (interactive)
                    {
                        MessageBox.Show(batch_finished_format,
                            Localization.LocalizeString("Batch Render", this, 424));
                    }
                }

                // The renderer is disposed and the field set to null, so a StopRender after the
                // batch has no renderer to stop.
                if (m_render_without_ui != null)
                {
                    m_render_without_ui.Dispose();
                }

                m_render_without_ui = null;
                saved_constraints.Dispose();

                return cmdRes;
            }
        }

        /// <summary>
        /// Raised for each renderer notification during a batch; the sender is the task being
        /// rendered, or null when no task's render is in progress.
        /// </summary>
        public event EventHandler<FlamingoViewNotifyEventArgs> RaytraceOnNotify;

        private void OnRaytraceOnNotify(FlamingoViewNotifyEventArgs e)
        {
            if (RaytraceOnNotify != null)
            {
                RaytraceOnNotify(m_task_rendering, e);
            }
        }

        /// <summary>
        /// Returns true at the first output path already seen among the tasks, comparing paths as
        /// exact strings with List.Contains.
        /// </summary>
        private bool ContainsRenderBitmapNameConflict(IEnumerable<BatchRenderTask> taskList, bool interactive,
            SetMessageTextDelegate setMessage)
        {
            List<string> files = new List<string>();
            BatchRenderTask task = null;

            foreach (BatchRenderTask i in taskList)
            {
                if (files.Contains(i.RenderBitmapFile))
                {
                    task = i;
                    break;
                }
                files.Add(i.RenderBitmapFile);
            }

            // Only that first repeated path is reported: the callback gets just its file name, the
            // interactive message box the full path.
            if (task != null)
            {
                if (setMessage != null)
                {
                    setMessage(
                        string.Format(
                            Localization.LocalizeString(
                                "Batch render canceled, more than one batch item is writing to output file \"{0}\"",
                                1138), Path.GetFileName(task.RenderBitmapFile)));
                }
                if (interactive)
                {
                    MessageBox.Show(string.Format(
                        Localization.LocalizeString(
                            "More than one batch item is writing to output\nfile \"{0}\"", this, 425),
                        task.RenderBitmapFile),
                        Localization.LocalizeString("Flamingo nXt Batch Render Error", this, 426));
                }
            }
            return task != null;
        }

        /// <summary>
        /// Writes the message to the Rhino command line, shows it in a box when interactive and
        /// passes it to the callback if given, then returns resultToReturn unchanged so callers can
        /// return the call directly.
        /// </summary>
        public Result ReturnErrorMessage(string message, Result resultToReturn, bool interactive,
            SetMessageTextDelegate setMessage)
        {
            RhinoApp.WriteLine(message);
            if (interactive)
            {
                MessageBox.Show(message,
                    Localization.LocalizeString("Batch Render", 427));
            }
            if (setMessage != null)
            {
                setMessage(message);
            }
            return resultToReturn;
        }

        #endregion

        #region Implementations

        internal override string DictionaryName
        {
            get { return "BatchRenderTasks"; }
        }

        /// <summary>
        /// Reports false, and the override below does nothing, so this class raises no change event
        /// of its own.
        /// </summary>
        protected override bool PropertyChangedIsSet
        {
            get { return false; }
        }

        protected override void InvokePropertyChanged(object sender, FlamingoDocumentPropertyChangedEventArgs e)
        {
            // Empty.
        }

        #endregion

        #region IEnumerator

        /// <summary>
        /// Each enumeration walks Properties directly, turning every stored entry into a task as it
        /// is read.
        /// </summary>
        public IEnumerator<BatchRenderTask> GetEnumerator()
        {
            return new BatchEnumerator(Properties);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region BatchEnumerator

        /// <summary>
        /// Adapts the key and value enumerator of Properties into BatchRenderTask objects.
        /// </summary>
        private class BatchEnumerator : IEnumerator<BatchRenderTask>
        {
            private IEnumerator m_enumerator;

            public BatchEnumerator(IEnumerable<KeyValuePair<string, object>> dictionary)
            {
                m_enumerator = dictionary.GetEnumerator();
            }

            public void Dispose()
            {
                if (m_enumerator == null)
                {
                    return;
                }

                // The inner enumerator is disposed only if it implements IDisposable; once the
                // field is null, MoveNext returns false and Current returns null.
                if (m_enumerator is IDisposable)
                {
                    (m_enumerator as IDisposable).Dispose();
                }

                m_enumerator = null;
            }

            public bool MoveNext()
            {
                return m_enumerator != null && m_enumerator.MoveNext();
            }

            public void Reset()
            {
                if (m_enumerator != null)
                {
                    m_enumerator.Reset();
                }
            }

            /// <summary>
            /// Calls FromDictionary on every read and parses the key with the Guid constructor,
            /// which throws for a key that is not a GUID string; an entry whose value is not an
            /// ArchivableDictionary yields null.
            /// </summary>
            public BatchRenderTask Current
            {
                get
                {
                    object e = m_enumerator != null ? m_enumerator.Current : null;
                    if (!(e is KeyValuePair<string, object>))
                    {
                        return null;
                    }

                    ArchivableDictionary d = ((KeyValuePair<string, object>)e).Value as ArchivableDictionary;
                    if (d == null)
                    {
                        return null;
                    }

                    BatchRenderTask task = BatchRenderTask.FromDictionary(d);
                    task.Id = new Guid(((KeyValuePair<string, object>)e).Key);

                    return task;
                }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }
        }

        #endregion
    }
}
