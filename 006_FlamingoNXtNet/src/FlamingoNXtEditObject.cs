using System;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
  /// <summary>
  /// Class FlamingoNXtEditObject.
  /// </summary>
  /// <remarks>This identifies an object being edited in Flamingo Edit Mode.</remarks>
  public class FlamingoNXtEditObject
  {
    private uint m_serial_number;
    private Guid m_guid = Guid.Empty;



    /// <summary>
    /// Initializes a new instance of the <see cref="FlamingoNXtEditObject"/> class.
    /// </summary>
    /// <param name="guid">The GUID.</param>
    /// <param name="sn">The sn.</param>
    /// <remarks>Initializes using both a unique ID and a serial number. Both are needed
    /// in case a serial number is deleted and the same serial number is reused.</remarks>
    public FlamingoNXtEditObject(Guid guid, uint sn)
    {
      m_guid = guid;
      m_serial_number = sn;
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="FlamingoNXtEditObject"/> class.
    /// </summary>
    /// <param name="src">The source.</param>
    public FlamingoNXtEditObject(FlamingoNXtEditObject src)
    {
      // A null source leaves an empty ID and serial number 0.
      if ( src != null )
      {
        m_guid = src.m_guid;
        m_serial_number = src.m_serial_number;
      }
    }


    /// <summary>
    /// Convert into a Rhino Object
    /// </summary>
    /// <returns>A MIROZO.Rhino.RhinoObject</returns>
    /// <remarks>If the object returned is null, the object was not found in the document.</remarks>
    public IRhinoObject RhinoObject()
    {
      return RhinoObject(null);
    }

    /// <summary>
    /// Convert into a Rhino Object. 
    /// </summary>
    /// <param name="doc">The Rhino document in which the object resides.</param>
    /// <returns>A MIROZO.Rhino.RhinoObject</returns>
    /// <remarks>If the object returned is null, the object was not found in the document.</remarks>
    public IRhinoObject RhinoObject(MIROZO.Rhino.MRhinoDoc doc)
    {
      IRhinoObject obj = null;
      if ( doc == null )
      {
        // With no document given, the lookup uses the active document; if none exists the result
        // is null.
        doc = RhUtil.RhinoApp().ActiveDoc();
      }

      if ( doc != null )
      {
        obj = doc.LookupObjectByRuntimeSerialNumber(SerialNumber);
      }

      if ( obj != null )
      {
        // Runtime serial numbers can be reused, so a live object whose ID differs is treated as
        // not found; an object that is deleted is returned without checking its ID.
        if ( !obj.IsDeleted() && ID != obj.Attributes().m_uuid )
        {
          obj = null;
        }
      }

      return obj;
    }

    /// <summary>
    /// The globally unique ID of the Rhino document object.
    /// </summary>
    /// <value>The ID.</value>
    public Guid ID { get { return m_guid; } }

    /// <summary>
    /// The serial number of the Rhino document object.
    /// </summary>
    /// <value>The serial number.</value>
    public uint SerialNumber { get { return m_serial_number; } }
  }
}
