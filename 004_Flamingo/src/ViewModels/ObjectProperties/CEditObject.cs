using System;
using Rhino.DocObjects;

namespace Flamingo.ViewModels.ObjectProperties
{
  /// <summary>
  /// Keeps a document serial number and id rather than the object, so a stale reference resolves to
  /// null instead of a deleted object.
  /// </summary>
  class CEditObject
  {
    public CEditObject(RhinoObject obj)
    {
      DocId = FlamingoDoc.RhinoDocRuntimeSerialNumber(obj.Document);
      Id = obj.Id;
    }

    /// <summary>
    /// Get a valid RhinoObject from this, or null if the object was deleted
    /// or the doc closed.
    /// </summary>
    /// <returns>null on failure</returns>
    public RhinoObject ToRhinoObject()
    {
      var rhdoc = FlamingoDoc.RhinoDocFromRuntimeSerialNumber(DocId);
      if (null == rhdoc) return null;

      var rc = rhdoc.Objects.Find(Id);
      if (null == rc) return null;

      return rc.IsDeleted ? null : rc;
    }

    public uint DocId
    {
      get;
      private set;
    }

    public Guid Id
    {
      get;
      private set;
    }
  }
}
