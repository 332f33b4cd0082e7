using System;
using System.Reflection;

namespace Flamingo.Legacy
{
  partial class FlamingoNXtLegacyBase
  {
    #region Private Properties

    private MethodInfo ToXmlStringMethod
    {
      get
      {
        if (null != m_to_xml_string)
          return m_to_xml_string;

        // The legacy method is spelled ToXMLString and must take exactly one bool.
        m_to_xml_string = LegacyObject.GetType().GetMethod("ToXMLString",
          new[] { typeof(bool) });

        return m_to_xml_string;
      }
    }

    #endregion // Private Properties

    #region Package Functions

    /// <summary>
    ///   Gets a pointer to the unmanaged const block.
    ///   Not intended to be used by anything else.
    /// </summary>
    /// <returns>   An IntPtr. </returns>
    internal unsafe IntPtr ConstPointer()
    {
      // The field holds an unmanaged pointer, so reflection returns it boxed as
      // System.Reflection.Pointer. It has to be unboxed in unsafe code. Returns IntPtr.Zero when
      // the field is not found.
      var cptr = GetLegacyMemberValueEx("m_cptr", null, ref g_cptr);

      return null == cptr ? IntPtr.Zero : new IntPtr(System.Reflection.Pointer.Unbox(cptr));
    }


    /// <summary>
    ///   Gets a pointer to the unmanaged link block.
    ///   Not intended to be used by anything else.
    /// </summary>
    /// <returns>   An IntPtr. </returns>
    internal unsafe IntPtr Pointer()
    {
      // Same unboxing as ConstPointer, for m_ptr.
      var ptr = GetLegacyMemberValueEx("m_ptr", null, ref g_ptr);

      return null == ptr ? IntPtr.Zero : new IntPtr(System.Reflection.Pointer.Unbox(ptr));
    }


    #endregion // Package Functions

    #region Private Properties

    private bool DisposedOf { get; set; }

    #endregion Private Properties
  }
}
