/*
 * Keeps a document's list of batch render items and moves it to and from a 3dm archive chunk.
 * ModifyBatchList replaces the list and flags the active Rhino document as changed, ToList hands
 * out copies, and enumeration walks the live list. Writing stores at most 100 non-reference items
 * and reading loads at most 100, appending them to whatever the list already holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TallaVel;
using Rhino;
using Rhino.FileIO;

namespace FlamingoNXtNet
{
  public class FlamingoNXtBatchRender : IEnumerable
  {
    private readonly List<FlamingoNXtBatchRenderItem> m_batch_items = new List<FlamingoNXtBatchRenderItem>();

    public FlamingoNXtBatchRender(CFlamingoNXtArDoc doc)
    {
      if (null == doc)
        throw new ArgumentNullException("doc");

      FlamingoDoc = doc;
    }

    public CFlamingoNXtArDoc FlamingoDoc { get; private set; }
    public IEnumerator GetEnumerator()
    {
      return m_batch_items.GetEnumerator();
    }

    /// <summary>
    /// The document is flagged as modified when the list held items before or receives items now,
    /// so replacing an empty list with an empty or null one leaves the flag alone.
    /// </summary>
    public void ModifyBatchList(List<FlamingoNXtBatchRenderItem> batchList)
    {
      var bModified = m_batch_items.Count > 0;
      m_batch_items.Clear();
      if (null != batchList && batchList.Count > 0)
      {
        bModified = true;
        m_batch_items.AddRange(batchList);
      }
      if(bModified && null != RhinoDoc.ActiveDoc)
        RhinoDoc.ActiveDoc.Modified = true;
    }

    /// <summary>
    /// Each item is rebuilt through its copy constructor, and adding or removing entries in the
    /// returned list does not touch this object's list.
    /// </summary>
    public List<FlamingoNXtBatchRenderItem> ToList()
    {
      var list = new List<FlamingoNXtBatchRenderItem>(m_batch_items.Count);
      if (m_batch_items.Count <= 0)
        return list;

      foreach (var item in m_batch_items)
        list.Add(new FlamingoNXtBatchRenderItem(item));

      return list;
    }

    public delegate int RenderBatchItemEvent(FlamingoNXtBatchRenderItem batchItem, MArRaytraceNotify notify);

    public delegate void SetMessageTextDelegate(string message);

    public bool WriteDocumentNXt(CFlamingoNXtArDoc doc, BinaryArchiveWriter archive, FileWriteOptions options)
    {
      if (!archive.BeginWrite3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, 1, 0))
        return false;
      
      var itemsToWriteOut = new List<FlamingoNXtBatchRenderItem>();
      // When only selected objects are written, no items are stored and the count written is zero.
      if (!options.WriteSelectedObjectsOnly)
      {
        foreach (var item in m_batch_items)
        {
          // Reference items are skipped, and the loop stops once 100 items have been collected.
          if (!item.IsReference)
            itemsToWriteOut.Add(item);

          if (itemsToWriteOut.Count >= 100)
            break;
        }
      }

      // ReadDocumentNXt reads this count first to know how many item records follow.
      var bSuccess = ArchiveHelper.WriteInt(archive, itemsToWriteOut.Count);

      if (bSuccess)
      {
        for (var i = 0; i < itemsToWriteOut.Count && bSuccess; i++)
        {
          bSuccess = itemsToWriteOut[i].WriteDocumentNXt(doc, archive, options);
        }
      }

      if (!archive.EndWrite3dmChunk())
        bSuccess = false;

      return bSuccess;
    }

    private bool ItemAppearsToAlreadyBeInTheList(FlamingoNXtBatchRenderItem test)
    {
      foreach (var givenItem in m_batch_items)
      {
        if (givenItem.SameAs(test))
          return true;
      }
      return false;
    }

    public bool ReadDocumentNXt(CFlamingoNXtArDoc doc, BinaryArchiveReader archive, FileReadOptions options, bool bOpening)
    {
      int major;
      int minor;
      if (!archive.BeginRead3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, out major, out minor))
        return false;

      var bSuccess = true;

      try
      {
        if (1 == major)
        {
          var count = 0;
          bSuccess = ArchiveHelper.ReadInt(archive, ref count);
          // At most 100 items are read; a count of 100 or more also turns on the check that drops
          // items SameAs one already in the list, while a count of 99 skips it.
          var actualCount = Math.Min(count, 100);
          var bCheckForDuplicates = count >= 100;

          for (var i = 0; i < actualCount && bSuccess; i++)
          {
            var newItem = FlamingoNXtBatchRenderItem.ReadDocumentNXt(doc, archive, options, bOpening);
            // New items are appended to the existing list; a null result is skipped without ending
            // the loop.
            if (null != newItem)
            {
              if (!bCheckForDuplicates || !ItemAppearsToAlreadyBeInTheList(newItem))
              {
                m_batch_items.Add(newItem);
              }
            }
          }
        }
      }
      catch (Exception exception)
      {
        // An exception is only logged, leaving bSuccess as it was, and the chunk is still closed
        // below.
        Util.DebugWriteException(exception);
      }

      if (!archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg))
        bSuccess = false;

      return bSuccess;
    }
  }
}
