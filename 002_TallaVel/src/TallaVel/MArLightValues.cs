using System;
using System.Runtime.InteropServices;

namespace TallaVel
{
  /// <summary>
  /// The light's values (IArLight and their setters) and its XML form.
  /// </summary>
  public partial class MArLight
  {
    /// <summary>
    /// Setters go through here. A read-only light has a null m_ptr, and writing to it throws
    /// ConstException with the member's name.
    /// </summary>
    unsafe CArLight* Mutable(string name)
    {
      if (null == m_ptr)
      {
        throw new MIROZO.ConstException("MArLight", name);
      }
      return m_ptr;
    }

    public unsafe int Geometry
    {
      get { return m_cptr->m_iGeometry; }
      set { Mutable("Geometry")->m_iGeometry = value; }
    }

    public unsafe int Distribution
    {
      get { return m_cptr->m_iDistribution; }
      set { Mutable("Distribution")->m_iDistribution = value; }
    }

    public unsafe ArNxt3fPoint Location
    {
      get { return m_cptr->m_Location; }
      set { Mutable("Location")->m_Location = value; }
    }

    public unsafe ArNxt3fVector Direction
    {
      get { return m_cptr->m_Direction; }
      set { Mutable("Direction")->m_Direction = value; }
    }

    public unsafe ArNxt3fPoint Target
    {
      get { return m_cptr->m_Target; }
    }

    public unsafe ArNxt3fVector XAxis
    {
      get { return m_cptr->m_XAxis; }
      set { Mutable("XAxis")->m_XAxis = value; }
    }

    public unsafe float Flux
    {
      get { return m_cptr->m_fFlux; }
    }

    /// <summary>The power in watts; setting it sets the flux too, at 17 lm/W (the default light's 100 W, 1700 lm).</summary>
    public unsafe float Watts
    {
      get { return m_cptr->m_fWatts; }
      // After Mutable has passed, m_ptr is known to be non-null for the flux write. For example,
      // 60 W gives 1020 lm. Flux has no setter of its own.
      set { Mutable("Watts")->m_fWatts = value; m_ptr->m_fFlux = value * 17f; }
    }

    public unsafe float ColorTemp
    {
      get { return m_cptr->m_fColorTemp; }
    }

    public unsafe ArNxtColor Color
    {
      get { return m_cptr->m_Color; }
      set { Mutable("Color")->m_Color = value; }
    }

    public unsafe bool UseObjectColor
    {
      get { return m_cptr->m_bUseObjectColor != 0; }
      set { Mutable("UseObjectColor")->m_bUseObjectColor = value ? 1 : 0; }
    }

    public unsafe float Beam
    {
      get { return m_cptr->m_fBeam; }
      set { Mutable("Beam")->m_fBeam = value; }
    }

    public unsafe float Field
    {
      get { return m_cptr->m_fField; }
    }

    public unsafe float Diffuser
    {
      get { return m_cptr->m_fDiffuser; }
    }

    public unsafe float Radius
    {
      get { return m_cptr->m_fRadius; }
      set { Mutable("Radius")->m_fRadius = value; }
    }

    public unsafe float Length
    {
      get { return m_cptr->m_fLength; }
      set { Mutable("Length")->m_fLength = value; }
    }

    public unsafe float Width
    {
      get { return m_cptr->m_fWidth; }
      set { Mutable("Width")->m_fWidth = value; }
    }

    public unsafe int Luminaire
    {
      get { return m_cptr->m_iLuminaire; }
    }

    public unsafe string FileName
    {
      // A leading zero char means no file, which reads as null.
      get { return 0 == m_cptr->m_szFileName[0] ? null : new string(m_cptr->m_szFileName); }
      // The name is written into the light's 260-char buffer.
      set { Module1.SetChars(Mutable("FileName")->m_szFileName, value, 260); }
    }

    public unsafe int Symmetry
    {
      get { return m_cptr->m_iSymmetry; }
    }

    public unsafe int Channel
    {
      get { return m_cptr->m_iChannel; }
      set { Mutable("Channel")->m_iChannel = value; }
    }
    /// <summary>
    /// Reads the light from its XML form (as ToXMLString gives it). True when one was read.
    /// </summary>
    public unsafe bool FromXMLString(string sXml)
    {
      CArLight* ptr = Mutable("FromXMLString");
      // The light is read with no parent node.
      return 0 < ArXmlFields.FromXmlString(sXml, r => Module1.ReadLight(ptr, (CArXmlReader*)r, null));
    }

    public unsafe int Read(MArXmlReader pReader, MArXmlNode pParent)
    {
      CArLight* ptr = Mutable("Read");
      // A null reader returns 0 without reading; a null parent is passed on as null.
      return null == pReader ? 0 : Module1.ReadLight(ptr, pReader.m_cptr, null == pParent ? null : pParent.m_cptr);
    }

    ~MArLight()
    {
      Dispose(false);
    }
  }
}
