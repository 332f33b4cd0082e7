/*
 * Tracks block definitions by Guid. Each record starts with an identity transform, an empty list
 * of instance references and a group of -1. AddBlockDef appends a record for a definition that is
 * not yet listed. It then walks that definition's objects and adds every nested block definition,
 * so the list holds the whole nesting tree.
 */
using System;
using System.Collections.Generic;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
  public class FlamingoNXtInstObjRec
  {
    public Guid m_guid = Guid.Empty;
    public List<Guid> m_RhinoInstanceRefs = new List<Guid>();
    public int m_iRefGroup = -1;
    public OnXform m_xform = new OnXform();

    public FlamingoNXtInstObjRec(Guid guid)
    {
      m_guid = guid;
      m_xform.Identity();
    }
  }

  public class FlamingoNXtInstObjRecList : List<FlamingoNXtInstObjRec>
  {
    public FlamingoNXtInstObjRecList() : base(10) { }
    public FlamingoNXtInstObjRecList(int iCount) : base(iCount) { }

    public int Find(FlamingoNXtInstObjRec rec)
    {
      if (rec != null)
      {
        return Find(rec.m_guid);
      }
      return -1;
    }

    public int Find(Guid guid)
    {
      // Guid.Empty never matches, so it always yields -1.
      if (Guid.Empty != guid)
      {
        int i = 0;
        for (i = 0; i < Count; i++)
        {
          if (this[i].m_guid == guid)
            return i;
        }
      }
      return -1;
    }

    public int AddBlockDef(CFlamingoNXtArDoc fdoc, Guid guid)
    {
      int i = Find(guid);

      MRhinoDoc pDoc = fdoc == null ? null : fdoc.RhinoDoc;

      // The record is added before the recursion starts. A repeated or self-nested definition is
      // then found on the next call, which ends the recursion and returns the existing index.
      if (i < 0 && pDoc != null && Guid.Empty != guid)
      {
        FlamingoNXtInstObjRec r = new FlamingoNXtInstObjRec(guid);
        if (r != null)
        {
          this.Add(r);
          i = Count - 1;

          int j = pDoc.m_instance_definition_table.FindInstanceDefinition(guid);
          if (j >= 0)
          {
            MRhinoInstanceDefinition pInstanceDefinition = pDoc.m_instance_definition_table[j] as MRhinoInstanceDefinition;

            if (pInstanceDefinition != null)
            {
              IRhinoObject[] objs = null;
              int iCount = pInstanceDefinition.GetObjects(out objs);

              if (iCount > 0 && objs != null)
              {
                foreach (IRhinoObject obj in objs)
                {
                  IRhinoInstanceObject eObj = MRhinoInstanceObject.ConstCast((IOnObject)obj);
                  if (eObj != null && eObj.InstanceDefinition() != null)
                  {
                    AddBlockDef(fdoc, ((IOnInstanceDefinition)eObj.InstanceDefinition()).m_uuid);
                  }
                }
              }
            }
          }
        }
      }
      // The index is this guid's own record, and nested definitions come after it. The result is
      // -1 when there is no document or the guid is empty.
      return i;
    }
  }
}
