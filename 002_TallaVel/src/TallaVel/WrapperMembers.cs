using System;
using System.Runtime.InteropServices;

namespace TallaVel
{
  // Members of the smaller wrappers that their interfaces declare and that no part of the first commit holds.

  public partial class MArDibSection
  {
    public unsafe int Type
    {
      get { return m_cptr->m_iType; }
    }

    public unsafe int Width
    {
      get { return m_cptr->m_iWidth; }
    }

    public unsafe int Height
    {
      get { return m_cptr->m_iHeight; }
    }

    public unsafe int Linelen
    {
      get { return m_cptr->m_iLinelen; }
    }

    public unsafe nint hDibSection
    {
      get { return m_cptr->m_hDibSection; }
    }

    /// <summary>
    /// The bitmap's header and colour table, borrowed from this bitmap.
    /// </summary>
    public unsafe MAR_DIB_INFO DibInfo
    {
      get { return new MAR_DIB_INFO(&m_cptr->m_DibInfo, false, this); }
    }

    unsafe void CleanUpDirect()
    {
      CleanUp();
      GC.SuppressFinalize(this);
    }

    unsafe void CleanUp()
    {
      CArDibSection* ptr = m_ptr;
      if (null != ptr && m_bDoDelete)
      {
        Module1.FinalizeDibSection(ptr);
        Module1.FreeNative(ptr);
      }
      m_bDoDelete = false;
      m_ptr = null;
      m_cptr = null;
    }

    ~MArDibSection()
    {
      Dispose(false);
    }
  }

  public partial class MArFarm
  {
    public unsafe string FarmFolder
    {
      get { return new string(m_cptr->m_szFarmFolder); }
    }
  }

  public partial class MArBroadPlantDef
  {
    /// <summary>
    /// The kind of plant this definition grows.
    /// </summary>
    public string Type
    {
      get { return "Broad"; }
    }
  }

  public partial class MArGroundcoverPlantDef
  {
    public string Type
    {
      get { return "Groundcover"; }
    }
  }
}
