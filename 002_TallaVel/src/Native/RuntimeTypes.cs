// The native C++ runtime, ATL, MFC and COM types that the mixed-mode module's helper functions (Module1) name. Their
// objects live in native memory; the helpers read and write them by offset, so most are declared without fields.
using System.Runtime.InteropServices;

namespace ATL
{
  /// <summary>
  /// Holds one BSTR pointer.
  /// </summary>
  public struct CComBSTR
  {
    public System.IntPtr m_str;
  }

  /// <summary>
  /// A VARIANT (16 bytes on 32-bit, 24 on 64-bit).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Size = 24)]
  public struct CComVariant
  {
  }

  public struct CFileTimeSpan
  {
    public long m_nSpan;
  }

  public struct CTime
  {
    public long m_time;
  }

  /// <summary>
  /// A CString: one pointer to its UTF-16 characters.
  /// </summary>
  public struct CString
  {
    public System.IntPtr m_pszData;
  }

  public struct ca
  {
    public System.IntPtr m_pszData;
  }

  public struct du
  {
    public System.IntPtr m_pszData;
  }
}

namespace std
{
  public struct cz
  {
  }

  public struct logic_error
  {
  }

  public struct runtime_error
  {
  }
}

internal class ThisModule
{
}

namespace NativeMath
{
  /// <summary>
  /// Sixteen floats, row by row.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Size = 64)]
  public struct Matrix4x4f
  {
  }
}

namespace Inconsistent_definition_of_symbol__ATL_MIXED
{
  public struct _Please_define_it_the_same_throughout_your_project
  {
  }
}

public struct CObject
{
}

public struct CArchive
{
}

public struct CDumpContext
{
}

/// <summary>
/// MFC's string array: its data (one CString each), element count and capacity.
/// </summary>
public unsafe struct CStringArray
{
  public System.IntPtr m_vtbl;
  public ATL.ca* m_pData;
  public int m_nSize;
  public int m_nMaxSize;
}

public struct REPARSE_DATA_BUFFER
{
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct tagVARIANT
{
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct _variant_t
{
}

/// <summary>
/// One pointer to a shared, reference-counted Data_t.
/// </summary>
public struct _bstr_t
{
  public System.IntPtr m_Data;

  public struct Data_t
  {
  }
}
