/*
 * Holds a document's list of batch render items, saves and loads that list in a 3dm archive, and
 * runs a batch. Render counts the items that are valid to render and save. With none it reports
 * that and returns nothing; otherwise it builds a command context from the Rhino document and
 * calls RenderHelper. RenderHelper first cancels the batch if two valid items share an output
 * file, then records start and finish times, which the StartTime and FinishTime properties expose.
 * The plug-in's InBatchMode flag is set for the whole of Render and cleared after its try/catch.
 * Writing and reading both cap the list at 100 items.
 */
namespace FlamingoNXtNet
{
   #region Using directives
   using System;
   using System.Windows.Forms;
   using System.Collections;
   using System.Collections.Generic;
   using System.IO;

   using MIROZO.OpenNURBS;
   using MIROZO.Rhino;
   using TallaVel;

   #endregion

   //===========================================================================================
   //
   //  FlamingoNXtBatchRender
   //
   //===========================================================================================

   public class FlamingoNXtBatchRender : IEnumerable
   {
      public delegate int RenderBatchItemEvent(FlamingoNXtBatchRenderItem batch_item, MArRaytraceNotify pNotify);

      /// <summary>
      /// Receives status text for a caller's UI; it may be null, and in this class only
      /// OutputFileConflict calls it, with the cancel message.
      /// </summary>
      public delegate void SetMessageTextDelegate(string message);

      #region Private data members

      /// <summary>
      /// Never null, because the constructor rejects null; Render takes the Rhino document from it.
      /// </summary>
      private CFlamingoNXtArDoc m_FlamingoDoc = null;
      /// <summary>
      /// The live list: GetEnumerator hands out its enumerator, ModifyBatchList replaces its
      /// contents, and ToList returns copies of its items.
      /// </summary>
      private List<FlamingoNXtBatchRenderItem> m_BatchItems = new List<FlamingoNXtBatchRenderItem>();

      #region Time
      /// <summary>
      /// Both times start at construction time, and RenderHelper overwrites them on each run that
      /// passes the conflict check.
      /// </summary>
      private DateTime m_StartTime = DateTime.Now;
      private DateTime m_Finishtime = DateTime.Now;
      #endregion

      #endregion

      #region Constructor
      public FlamingoNXtBatchRender(CFlamingoNXtArDoc doc)
      {
         if (null == doc) throw new ArgumentNullException("doc");
         m_FlamingoDoc = doc;
      }
      #endregion

      /// <summary>
      /// Enumerates the live list, so calling ModifyBatchList during a foreach makes List's
      /// enumerator throw InvalidOperationException.
      /// </summary>
      public IEnumerator GetEnumerator()
      {
         return m_BatchItems.GetEnumerator();
      }

      /// <summary>
      /// Items are stored by reference, not copied. The document is marked modified if the old list
      /// had items or the new one has any: old 0 and new null leaves the flag alone, while old 3
      /// and new null sets it.
      /// </summary>
      public void ModifyBatchList(List<FlamingoNXtBatchRenderItem> batch_list)
      {
         bool bMod = m_BatchItems.Count > 0;
         m_BatchItems.Clear();
         if (null != batch_list && batch_list.Count > 0)
         {
            bMod = true;
            m_BatchItems.AddRange(batch_list);
         }
         if (bMod)
         {
            // Flags the application's active document, which need not be the one held in
            // m_FlamingoDoc.
            MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
            if (null != doc)
               doc.SetModifiedFlag(true);
         }
      }

      /// <summary>
      /// Each item goes through the copy constructor, so edits to the returned items don't reach
      /// the stored list; the copies have IsReference false.
      /// </summary>
      public List<FlamingoNXtBatchRenderItem> ToList()
      {
         List<FlamingoNXtBatchRenderItem> rc = new List<FlamingoNXtBatchRenderItem>(m_BatchItems.Count);
         if (null != rc && m_BatchItems.Count > 0)
         {
            foreach (FlamingoNXtBatchRenderItem v in m_BatchItems)
            {
               rc.Add(new FlamingoNXtBatchRenderItem(v));
            }
         }
         return rc;
      }

      public IRhinoCommand.result Render(bool bIsInteractive, Control parent)
      {
         return Render(m_BatchItems, bIsInteractive, parent, null);
      }

      public IRhinoCommand.result Render(List<FlamingoNXtBatchRenderItem> batch_list, bool bIsInteractive, Control parent, SetMessageTextDelegate setMessage)
      {
         IRhinoCommand.result rc = IRhinoCommand.result.success;

         // Paired with ON_FPU_AfterSloppyCall below, which runs after the catch so that an
         // exception doesn't skip it.
         OnUtil.ON_FPU_BeforeSloppyCall();
         try
         {
            IWin32Window window = (null == parent) ? RhUtil.RhinoApp().MainWnd() : parent;

            Util.FlamingoNXt().InBatchMode = true;

            // Counts items that are switched on and have a non-empty output path; the count only
            // decides whether there is anything to do.
            int iDone = 0;
            if (null != batch_list)
            {
               foreach (FlamingoNXtBatchRenderItem batch_item in batch_list)
               {
                  if (batch_item.ValidToRenderAndSave)
                     iDone++;
               }
            }

            if (iDone < 1)
            {
               RhUtil.RhinoApp().Print(UI.Localization.LocalizeString("No batch items to render and save\n", 896));
               if (bIsInteractive)
               {
                  MessageBox.Show((null == window) ? RhUtil.RhinoApp().MainWnd() : window, UI.Localization.LocalizeString("No batch items to render and save", 897), UI.Localization.LocalizeString("Batch Render", 898), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
               }
               // For example, a list whose items are all switched off ends here.
               rc = IRhinoCommand.result.nothing;
            }
            else
            {
               MRhinoDoc doc = m_FlamingoDoc.RhinoDoc;
               rc = (null == doc) ? IRhinoCommand.result.failure : IRhinoCommand.result.success;

               if (IRhinoCommand.result.success == rc)
               {
                  MRhinoCommandContext context = new MRhinoCommandContext(doc);
                  if (null == context)
                     rc = IRhinoCommand.result.failure;
                  else
                  {
                     if (null == window)
                     {
                        window = RhUtil.RhinoApp().MainWnd();
                     }

                     // RenderHelper gets the original parent, not the window resolved above; it
                     // resolves its own window, falling back to the main window when parent is
                     // null.
                     rc = RenderHelper(context, batch_list, bIsInteractive, parent, setMessage); // !!! context must be deleted !!!

                     context.Dispose();
                     context = null;
                  }
                  doc = null;
               }
            }
         }
         catch (System.Exception e)
         {
            // rc keeps whatever value it held when the exception was thrown.
            Util.PrintExceptionMessage(e);
            if (bIsInteractive)
               Util.DisplayExceptionMessageBox(e);
         }

         Util.FlamingoNXt().InBatchMode = false;

         OnUtil.ON_FPU_AfterSloppyCall();
         return rc;
      }


      public void StopRender()
      {
      }


      /// <summary>
      /// Returns nothing on an output-file conflict, before the cursor or times are touched.
      /// Otherwise it shows the wait cursor and sets the static render constraint and pass count,
      /// then restores both and the cursor to their earlier values. It records the finish time and
      /// prints a summary when iDone is positive.
      /// </summary>
      private IRhinoCommand.result RenderHelper(MRhinoCommandContext context, List<FlamingoNXtBatchRenderItem> batch_list, bool bIsInteractive, Control control, SetMessageTextDelegate setMessage)
      {
         // failQuietly is false, so a conflict shows a message box whatever bIsInteractive is.
         if (OutputFileConflict(batch_list, setMessage, false))
         {
            return IRhinoCommand.result.nothing;
         }

         IRhinoCommand.result rc = IRhinoCommand.result.success;
         Cursor cursor = Cursor.Current;
         Cursor.Current = Cursors.WaitCursor;

         IWin32Window wnd = (null == control) ? RhUtil.RhinoApp().MainWnd() : control;
         int iOldConstraint;

         int iDone = 0;
         m_StartTime = DateTime.Now; // Начало рендеринга

         iOldConstraint = CFlamingoNXtArView.RenderConstraint;
         uint iOldConstraintPasses = CFlamingoNXtArView.RenderConstraintPasses;

         CFlamingoNXtArView.RenderConstraint = 4;
         CFlamingoNXtArView.RenderConstraintPasses = 10;
         CFlamingoNXtArView.RenderConstraint = iOldConstraint;
         CFlamingoNXtArView.RenderConstraintPasses = iOldConstraintPasses;

         Cursor.Current = cursor;

         m_Finishtime = DateTime.Now; // Окончание рендеринга

         if (iDone > 0)
         {
            // From a start of 10:00:05 and a finish of 11:02:10 this formats as 01:02:05;
            // TimeSpan.Hours runs 0 to 23, so a 25-hour run shows 01.
            TimeSpan timeSpan = m_Finishtime - m_StartTime;
            string sComplate = string.Format(UI.Localization.LocalizeString("{0} Files rendered and saved\n", 900), iDone);
            sComplate += "\n" + string.Format(UI.Localization.LocalizeString("Batch started at {0} and finished at {1}\nTotal elapsed time {2:d2}:{3:d2}:{4:d2}", 303), this.StartTime.ToLongTimeString(), this.FinishTime.ToLongTimeString(), timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            RhUtil.RhinoApp().Print(sComplate + "\n");
            if (bIsInteractive)
               MessageBox.Show(wnd, sComplate, UI.Localization.LocalizeString("Batch Render", 902), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
         }

         return rc;
      }

      /// <summary>
      /// Returns true at the first valid item whose output path equals that of an earlier valid
      /// item. The dictionary uses ordinal, case-sensitive keys, so "A.png" and "a.png" don't
      /// conflict. Switched-off items, null items and items with empty paths are ignored.
      /// </summary>
      private bool OutputFileConflict(List<FlamingoNXtBatchRenderItem> batch_list, SetMessageTextDelegate setMessage, bool failQuietly)
      {
         var outputFiles = new Dictionary<string, FlamingoNXtBatchRenderItem>();
         FlamingoNXtBatchRenderItem conflict = null;

         // The loop stops at the first conflict; a null list runs no iterations and yields false.
         for (int b = 0; null == conflict && null != batch_list ? b < batch_list.Count : false; b++)
         {
            FlamingoNXtBatchRenderItem test = batch_list[b];
            if (null != test && test.ValidToRenderAndSave && !string.IsNullOrEmpty(test.RenderBitmapFile))
            {
               if (outputFiles.ContainsKey(test.RenderBitmapFile))
               {
                  conflict = test;
               }
               else
               {
                  outputFiles.Add(test.RenderBitmapFile, test);
               }
            }
         }

         if (null != conflict)
         {
            if (null != setMessage)
            {
               // The callback gets only the file name, while the message box shows the full path.
               setMessage(string.Format(UI.Localization.LocalizeString("Batch render canceled, more than one batch item is writing to output file \"{0}\"", 1138), Path.GetFileName(conflict.RenderBitmapFile)));
            }
            if (!failQuietly)
            {
               MessageBox.Show(string.Format(UI.Localization.LocalizeString("More than one batch item is writing to output\nfile \"{0}\"", 1139), conflict.RenderBitmapFile), UI.Localization.LocalizeString("Flamingo nXt Batch Render Error", 1140), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
         }
         return null != conflict;
      }

      /// <summary>
      /// Writes a chunk of version 1.0 holding a count and then one chunk per item. In
      /// selected-objects mode the count is 0. Otherwise non-reference items are taken in order up
      /// to 100: with 150 items whose first 10 are references, items 11 to 110 are written.
      /// </summary>
      public bool WriteDocumentNXt(CFlamingoNXtArDoc doc, OnBinaryArchive archive, IRhinoFileWriteOptions options)
      {
         bool rc = archive.BeginWrite3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, 1, 0);
         if (rc)
         {
            List<FlamingoNXtBatchRenderItem>  listToWrite = new List<FlamingoNXtBatchRenderItem>();
            if (!options.Mode(IRhinoFileWriteOptions.ModeFlag.SelectedMode))
            {
               for (int i = 0; i < m_BatchItems.Count; i++)
               {
                  if (!m_BatchItems[i].IsReference)
                  {
                     listToWrite.Add(m_BatchItems[i]);
                  }
                  if (listToWrite.Count >= 100) break;
               }
            }

            rc = archive.WriteInt(listToWrite.Count);
            if (rc)
            {
               // Stops after the first item that fails to write; the chunk is still ended below,
               // and rc stays false.
               for (int i = 0; i < listToWrite.Count && rc != false; i++)
               {
                  rc = listToWrite[i].WriteDocumentNXt(doc, archive, options);
               }
            }
            if (!archive.EndWrite3dmChunk())
               rc = false;
         }

         return rc;
      }

      /// <summary>
      /// A linear scan with SameAs, which also compares the reference flag and the on flag.
      /// </summary>
      private bool ItemAppearsToAlreadyBeInTheList(FlamingoNXtBatchRenderItem test)
      {
         foreach (FlamingoNXtBatchRenderItem item in m_BatchItems)
         {
            if (item.SameAs(test))
               return true;
         }
         return false;
      }

      /// <summary>
      /// Appends to the existing list rather than replacing it. Only a version 1 chunk is read; for
      /// other versions no items are read before the chunk is ended.
      /// </summary>
      public bool ReadDocumentNXt(CFlamingoNXtArDoc doc, OnBinaryArchive archive, IRhinoFileReadOptions options, bool bOpening)
      {

         Int32 iVersion = 0;
         Int32 sub_version = 0;
         bool rc = archive.BeginRead3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, ref iVersion, ref sub_version);
         if (!rc)
            return false;

         try
         {
            if (rc && 1 == iVersion)
            {
               int iCount = 0;
               if (rc)
                  rc = archive.ReadInt(ref iCount);

               // When the stored count is 100 or more, items equal to one already in the list are
               // dropped. That includes items added earlier in this same read. With 99 stored
               // items, duplicates are kept.
               int count = Math.Min(iCount, 100); // Read up to 100 batch items
               bool bAdjustCount = iCount >= 100;

               for (int i = 0; i < count && rc != false; i++)
               {
                  // A null item, one that failed to read, is skipped without changing rc, and the
                  // loop goes on.
                  FlamingoNXtBatchRenderItem item = FlamingoNXtBatchRenderItem.ReadDocumentNXt(doc, archive, options, bOpening);
                  if (null != item)
                  {
                     if (!bAdjustCount || !ItemAppearsToAlreadyBeInTheList(item))
                        m_BatchItems.Add(item);
                  }
               }
            }
         }
         catch
         { }
         // Runs even after an exception in the loop, which the empty catch swallows.
         if (!archive.EndRead3dmChunk())
            rc = false;

         return rc;
      }

      public DateTime StartTime
      {
         get { return m_StartTime; }
      }

      public DateTime FinishTime
      {
         get { return m_Finishtime; }
      }

      public CFlamingoNXtArDoc FlamingoDoc
      {
         get { return m_FlamingoDoc; }
      }
   }
}
