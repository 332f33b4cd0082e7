/*
 * Keeps a flat list of instance definition records, one per definition id, in the order they were
 * first added. Adding a definition appends its record and then walks the definition's objects,
 * recursively adding every nested block definition so nested ones follow their parent. Lookups are
 * linear scans that return the list index or -1.
 */
namespace Flamingo.Render
{
    using System;
    using System.Collections.Generic;

    using Rhino;
    using Rhino.DocObjects;

    /// <summary>
    /// List of all the instance definitions in the document with some additional
    /// information about them.
    /// </summary>
    internal class FlamingoNXtInstObjRecList
    {
        /// <summary>
        /// Indices returned by Find and AddBlockDefinition are positions in this list.
        /// </summary>
        public readonly List<FlamingoInstanceObjectItem> Items = new List<FlamingoInstanceObjectItem>();

        public int Find(FlamingoInstanceObjectItem rec)
        {
            return (rec != null) ? Find(rec.InstanceDefinitionId) : (-1);
        }

        public int Find(Guid id)
        {
            // An empty id returns -1 without scanning.
            if (Guid.Empty != id)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].InstanceDefinitionId == id)
                    {
                        return i;
                    }
                }
            }
            return (-1);
        }

        public int AddBlockDefinition(FlamingoDoc doc, Guid id)
        {
            int pos = Find(id);
            // An existing id returns its index without walking its objects again, and an empty id
            // returns -1 and adds nothing.
            if ((pos < 0) && (Guid.Empty != id))
            {
                FlamingoInstanceObjectItem idef = new FlamingoInstanceObjectItem(id);
                // The record is appended before recursing, so a definition nested back into itself
                // or an ancestor is already found and the recursion stops.
                Items.Add(idef);
                pos = this.Items.Count - 1;

                InstanceDefinition def = doc.RhinoDoc.InstanceDefinitions.Find(id, true);
                // If no definition is found, the record stays in the list with no nested entries.
                if (def != null)
                {
                    var objects = def.GetObjects();
                    foreach (RhinoObject o in objects)
                    {
                        InstanceObject io = o as InstanceObject;
                        if (io != null)
                        {
                            if (io.InstanceDefinition != null)
                            {
                                // The nested index is discarded. For A containing B, Items becomes
                                // [A, B] and this returns 0.
                                AddBlockDefinition(doc, io.InstanceDefinition.Id);
                            }
                        }
                    }
                }
            }
            return pos;
        }

        /// <summary>
        /// Same walk as the overload above, but taking the RhinoDoc directly.
        /// </summary>
        public int AddBlockDefinition(RhinoDoc doc, Guid id)
        {
            int pos = Find(id);
            if ((pos < 0) && (Guid.Empty != id))
            {
                FlamingoInstanceObjectItem idef = new FlamingoInstanceObjectItem(id);
                Items.Add(idef); pos = this.Items.Count - 1;

                InstanceDefinition def = doc.InstanceDefinitions.Find(id, true);
                if (def != null)
                {
                    var objects = def.GetObjects();

                    foreach (RhinoObject o in objects)
                    {
                        InstanceObject io = o as InstanceObject;
                        if (io != null)
                        {
                            if (io.InstanceDefinition != null)
                            {
                                AddBlockDefinition(doc, io.InstanceDefinition.Id);
                            }
                        }
                    }
                }
            }
            return pos;
        }

    }
}
