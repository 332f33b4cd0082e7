using System;
using System.Runtime.InteropServices;

namespace TallaVel
{
  /// <summary>
  /// Building the mesh (the toolkit keeps its vertices and faces), its material, mapping, decals, ground cover and
  /// the flags of how it takes part in lighting and shadows.
  /// </summary>
  public partial class MArMesh
  {
    /// <summary>
    /// Bits of Flags.
    /// </summary>
    public enum kFlags
    {
      kVisible = 0x1,
      kCastsShadows = 0x2,
      kCastsIndirectSunShadows = 0x4,
      kDontReflectSunOrSky = 0x8,
      kAlphaChannelOn = 0x10,
      kCaustics = 0x20,
      kThin = 0x40,
      kLuminaireGlow = 0x80
    }

    unsafe CArMesh* Mutable(string name)
    {
      if (null == m_ptr)
      {
        throw new MIROZO.ConstException("MArMesh", name);
      }
      return m_ptr;
    }

    /// <summary>
    /// Starts the mesh's geometry: iNumVerts vertices (with texture coordinates when bHasTextureCoordinates), in
    /// group iGroup. 1 when begun, else a negative error code.
    /// </summary>
    public unsafe int Begin(int iNumVerts, bool bHasTextureCoordinates, bool bHasColors, int iGroup)
    {
      CArMesh* ptr = Mutable("Begin");
      ptr->m_iGroupId = iGroup;
      return ArNxtToolkitApi.ArMesh_Begin(ptr, iNumVerts, bHasTextureCoordinates ? 1 : 0);
    }

    /// <summary>
    /// Sets vertex iIndex: its point, and its normal and texture coordinates when given. The vertex's index, or a
    /// negative error code.
    /// </summary>
    public unsafe int AddVertex(int iIndex, ref ArNxt3fPoint pt, ArNxt3fVector? normal, ArNxt2f? uv, ArNxt3fVector? tangent, ArNxtColor? color)
    {
      ArNxt3fPoint p = pt;
      ArNxt3fVector n = normal ?? default(ArNxt3fVector);
      ArNxt2f t = uv ?? default(ArNxt2f);
      return ArNxtToolkitApi.ArMesh_AddVertex(Mutable("AddVertex"), iIndex, (float*)&p, normal.HasValue ? (float*)&n : null, uv.HasValue ? (float*)&t : null);
    }

    /// <summary>
    /// Adds the triangle of vertices face.m_a, m_b, m_c. Its index, or ArNxtError.kBadTriangle for a vertex out of
    /// range.
    /// </summary>
    public unsafe int AddFace(ref ArNxt3i face)
    {
      return ArNxtToolkitApi.ArMesh_AddFace(Mutable("AddFace"), face.m_a, face.m_b, face.m_c);
    }

    /// <summary>
    /// Ends the geometry: the number of faces, or a negative error code (at most ArNxtError.kMemoryMax) when the
    /// mesh has none.
    /// </summary>
    public unsafe int End()
    {
      return ArNxtToolkitApi.ArMesh_End(Mutable("End"));
    }

    public unsafe int AddSphere(ref ArNxt3fPoint pCenter, float fRadius)
    {
      ArNxt3fPoint c = pCenter;
      return ArNxtToolkitApi.ArMesh_AddSphere(Mutable("AddSphere"), (float*)&c, fRadius);
    }

    public int AddSphere(
        ref ArNxt3dPoint pCenter // reference to a 3dpoint
       , double dRadius // radius of the sphere which we are constructing
    )
    {
      // The double-precision centre becomes single precision and the radius is cast to
      // float, so both lose precision beyond float range.
      ArNxt3fPoint v_centerFloat = new ArNxt3fPoint(pCenter);

      return AddSphere(ref v_centerFloat, (float)dRadius);
    }

    /// <summary>
    /// The mesh's material: material id iID of the document, or kParent (-2) the block instance's, or -1 the
    /// object's colour color.
    /// </summary>
    public unsafe void SetMaterial(int iID, ArNxtColor? color)
    {
      CArMesh* ptr = Mutable("SetMaterial");
      ptr->m_iMaterial = iID;
      if (color.HasValue)
      {
        ptr->m_Color = color.Value;
      }
    }

    /// <summary>
    /// The mesh's texture mapping (a copy is kept).
    /// </summary>
    public unsafe MArMapping Mapping
    {
      get { return new MArMapping(&m_cptr->m_Mapping, this); }
      set
      {
        CArMesh* ptr = Mutable("Mapping");
        if (null != value)
        {
          ptr->m_Mapping = *value.m_cptr;
        }
      }
    }

    /// <summary>
    /// Adds a copy of decal to the mesh. Its index.
    /// </summary>
    public unsafe int AddDecal(MArDecal decal)
    {
      CArMesh* ptr = Mutable("AddDecal");
      if (null == decal)
      {
        return -10000;
      }
      CArDecal* copy = (CArDecal*)MallocHelper.Alloc(sizeof(CArDecal));
      ArNative.ArCopy(copy, decal.m_cptr);
      return ArNxtToolkitApi.ArMesh_AddDecal(ptr, copy);
    }

    /// <summary>
    /// The mesh is ground cover: plant grows on it. The mesh takes the plant over.
    /// </summary>
    public unsafe void SetGroundCover(MArPlant plant)
    {
      CArMesh* ptr = Mutable("SetGroundCover");
      if (null != plant)
      {
        ptr->m_pGroundCover = plant.m_ptr;
        plant.ReleaseOwnership();
      }
    }

    bool GetFlag(kFlags flag)
    {
      unsafe
      {
        return 0 != (m_cptr->m_iFlags & (int)flag);
      }
    }

    void SetFlag(kFlags flag, bool on, string name)
    {
      unsafe
      {
        CArMesh* ptr = Mutable(name);
        ptr->m_iFlags = on ? (ptr->m_iFlags | (int)flag) : (ptr->m_iFlags & ~(int)flag);
      }
    }

    public bool Visible
    {
      get { return GetFlag(kFlags.kVisible); }
      set { SetFlag(kFlags.kVisible, value, "Visible"); }
    }

    public bool CastsShadows
    {
      get { return GetFlag(kFlags.kCastsShadows); }
      set { SetFlag(kFlags.kCastsShadows, value, "CastsShadows"); }
    }

    public bool CastsIndirectSunShadows
    {
      get { return GetFlag(kFlags.kCastsIndirectSunShadows); }
      set { SetFlag(kFlags.kCastsIndirectSunShadows, value, "CastsIndirectSunShadows"); }
    }

    public bool DontReflectSunOrSky
    {
      get { return GetFlag(kFlags.kDontReflectSunOrSky); }
      set { SetFlag(kFlags.kDontReflectSunOrSky, value, "DontReflectSunOrSky"); }
    }

    public bool AlphaChannelOn
    {
      get { return GetFlag(kFlags.kAlphaChannelOn); }
      set { SetFlag(kFlags.kAlphaChannelOn, value, "AlphaChannelOn"); }
    }

    public bool Caustics
    {
      get { return GetFlag(kFlags.kCaustics); }
      set { SetFlag(kFlags.kCaustics, value, "Caustics"); }
    }

    public bool Thin
    {
      get { return GetFlag(kFlags.kThin); }
      set { SetFlag(kFlags.kThin, value, "Thin"); }
    }

    public bool LuminaireGlow
    {
      get { return GetFlag(kFlags.kLuminaireGlow); }
      set { SetFlag(kFlags.kLuminaireGlow, value, "LuminaireGlow"); }
    }

    public unsafe int Daylight
    {
      get { return m_cptr->m_iDaylight; }
      set { Mutable("Daylight")->m_iDaylight = value; }
    }

    public unsafe int LightSource
    {
      get { return m_cptr->m_iLightSource; }
      set { Mutable("LightSource")->m_iLightSource = value; }
    }

    public unsafe int Luminaire
    {
      get { return m_cptr->m_iLuminaire; }
      set { Mutable("Luminaire")->m_iLuminaire = value; }
    }

    /// <summary>
    /// A mesh of a document belongs to the document: disposing its wrapper frees nothing.
    /// </summary>
    unsafe void DisposeNative()
    {
      FinalizeNative();
      GC.SuppressFinalize(this);
    }

    unsafe void FinalizeNative()
    {
      m_bDoDelete = false;
      m_ptr = null;
      m_cptr = null;
    }
  }
}
