using System;
using System.Runtime.InteropServices;

namespace TallaVel
{
  /// <summary>
  /// The document's settings (IArDoc and their setters), its scene (lights, materials, meshes, the sun) and the
  /// members the toolkit calls back (Prep, AddLight, NewMaterial ...): each goes to the toolkit through the
  /// document's forwarders (Module1), which run the toolkit's own implementation when called from here.
  /// </summary>
  public partial class MArDoc
  {
    /// <summary>
    /// Setters go through here. A wrapper whose m_ptr is null is read-only: it holds only m_cptr,
    /// so getters still work but every write throws ConstException with the member's name.
    /// </summary>
    unsafe CArDoc* Mutable(string name)
    {
      if (null == m_ptr)
      {
        throw new MIROZO.ConstException("MArDoc", name);
      }
      return m_ptr;
    }

    /// <summary>
    /// The document as its forwarder, asked to run the toolkit's implementation on the next call.
    /// </summary>
    unsafe CNativeArDoc* CallNative(string name)
    {
      // Going through Mutable means a read-only document throws here, even for a toolkit call that
      // only reads.
      CNativeArDoc* ptr = (CNativeArDoc*)Mutable(name);
      // The flag covers only the next forwarder call, so it is set again on every call.
      ptr->m_bCallNative = 1;
      return ptr;
    }

    /// <summary>
    /// Half-open range [0, count): a negative index is always out.
    /// </summary>
    static bool InRange(int index, int count)
    {
      return index >= 0 && index < count;
    }

    public unsafe int SkyType
    {
      get { return m_cptr->m_iSkyType; }
      set { Mutable("SkyType")->m_iSkyType = value; }
    }

    public unsafe int AmbientType
    {
      get { return m_cptr->m_iAmbientType; }
      set { Mutable("AmbientType")->m_iAmbientType = value; }
    }

    public unsafe float HdrIntensity
    {
      get { return m_cptr->m_fHdrIntensity; }
      set { Mutable("HdrIntensity")->m_fHdrIntensity = value; }
    }

    public unsafe float HdrRotation
    {
      get { return m_cptr->m_fHdrRotation; }
      set { Mutable("HdrRotation")->m_fHdrRotation = value; }
    }

    public unsafe int Season
    {
      get { return m_cptr->m_iSeason; }
    }

    public unsafe int GroundPlaneMaterial
    {
      get { return m_cptr->m_iGroundPlaneMaterial; }
      set { Mutable("GroundPlaneMaterial")->m_iGroundPlaneMaterial = value; }
    }

    public unsafe int GlowChannel
    {
      get { return m_cptr->m_iGlowChannel; }
      set { Mutable("GlowChannel")->m_iGlowChannel = value; }
    }

    public unsafe int SkyChannel
    {
      get { return m_cptr->m_iSkyChannel; }
      set { Mutable("SkyChannel")->m_iSkyChannel = value; }
    }

    public unsafe int NumLightingChannels
    {
      get { return m_cptr->m_iNumLightingChannels; }
    }

    public unsafe int IndirectLightingOn
    {
      get { return m_cptr->m_Settings.m_iIndirectLightingOn; }
      set { Mutable("IndirectLightingOn")->m_Settings.m_iIndirectLightingOn = value; }
    }

    public unsafe int NumIndirectBounces
    {
      get { return m_cptr->m_Settings.m_iNumIndirectBounces; }
      set { Mutable("NumIndirectBounces")->m_Settings.m_iNumIndirectBounces = value; }
    }

    public unsafe int CustomReflectedSkyOn
    {
      get { return m_cptr->m_Settings.m_iCustomReflectedSkyOn; }
    }

    public unsafe int CustomRefractedSkyOn
    {
      get { return m_cptr->m_Settings.m_iCustomRefractedSkyOn; }
    }

    public unsafe int RefractiveBounces
    {
      get { return m_cptr->m_Settings.m_iRefractiveBounces; }
    }

    public unsafe int ReflectiveBounces
    {
      get { return m_cptr->m_Settings.m_iReflectiveBounces; }
    }

    public unsafe int LightsPerPass
    {
      get { return m_cptr->m_Settings.m_iLightsPerPass; }
    }

    public unsafe int MaxPass
    {
      get { return m_cptr->m_Settings.m_iMaxPass; }
    }

    public unsafe bool MonteCarloReflectionsOn
    {
      get { return m_cptr->m_Settings.m_bMonteCarloReflectionsOn != 0; }
      set { Mutable("MonteCarloReflectionsOn")->m_Settings.m_bMonteCarloReflectionsOn = value ? 1 : 0; }
    }

    public virtual unsafe bool SunOn
    {
      get { return m_cptr->m_Settings.m_bSunOn != 0; }
      set { Mutable("SunOn")->m_Settings.m_bSunOn = value ? 1 : 0; }
    }

    public unsafe bool SkyOn
    {
      get { return m_cptr->m_Settings.m_bSkyOn != 0; }
      set { Mutable("SkyOn")->m_Settings.m_bSkyOn = value ? 1 : 0; }
    }

    public unsafe bool SkyStudioOn
    {
      get { return m_cptr->m_Settings.m_bSkyStudioOn != 0; }
      set { Mutable("SkyStudioOn")->m_Settings.m_bSkyStudioOn = value ? 1 : 0; }
    }

    public unsafe bool LuminairesOn
    {
      get { return m_cptr->m_Settings.m_bLuminairesOn != 0; }
      set { Mutable("LuminairesOn")->m_Settings.m_bLuminairesOn = value ? 1 : 0; }
    }

    public unsafe bool SkyVisibilityOn
    {
      get { return m_cptr->m_Settings.m_bSkyVisibilityOn != 0; }
      set { Mutable("SkyVisibilityOn")->m_Settings.m_bSkyVisibilityOn = value ? 1 : 0; }
    }

    public unsafe bool SkyReflectedOn
    {
      get { return m_cptr->m_Settings.m_bSkyReflectedOn != 0; }
      set { Mutable("SkyReflectedOn")->m_Settings.m_bSkyReflectedOn = value ? 1 : 0; }
    }

    public unsafe bool SoftShadowsOn
    {
      get { return m_cptr->m_Settings.m_bSoftShadowsOn != 0; }
    }

    public unsafe bool BlurryReflectionsOn
    {
      get { return m_cptr->m_Settings.m_bBlurryReflectionsOn != 0; }
    }

    public unsafe bool ShadowsOff
    {
      get { return m_cptr->m_Settings.m_bShadowsOff != 0; }
    }

    public unsafe bool CustomVisibleSkyOn
    {
      get { return m_cptr->m_Settings.m_bCustomVisibleSkyOn != 0; }
      set { Mutable("CustomVisibleSkyOn")->m_Settings.m_bCustomVisibleSkyOn = value ? 1 : 0; }
    }

    public unsafe bool GroundPlaneAlpha
    {
      get { return m_cptr->m_Settings.m_bGroundPlaneAlpha != 0; }
      set { Mutable("GroundPlaneAlpha")->m_Settings.m_bGroundPlaneAlpha = value ? 1 : 0; }
    }

    public unsafe bool AutoDaylightPortalsOn
    {
      get { return m_cptr->m_Settings.m_bAutoDaylightPortalsOn != 0; }
    }

    public unsafe float SkyIntensity
    {
      get { return m_cptr->m_Settings.m_fSkyIntensity; }
      set { Mutable("SkyIntensity")->m_Settings.m_fSkyIntensity = value; }
    }

    public unsafe float AmbientMultiplier
    {
      get { return m_cptr->m_Settings.m_fAmbientMultiplier; }
      set { Mutable("AmbientMultiplier")->m_Settings.m_fAmbientMultiplier = value; }
    }

    public unsafe float GroundPlaneElevation
    {
      get { return m_cptr->m_Settings.m_fGroundPlaneElevation; }
      set { Mutable("GroundPlaneElevation")->m_Settings.m_fGroundPlaneElevation = value; }
    }

    public unsafe float ColorBleed
    {
      get { return m_cptr->m_Settings.m_fColorBleed; }
      set { Mutable("ColorBleed")->m_Settings.m_fColorBleed = value; }
    }

    public unsafe float SkylightSaturation
    {
      get { return m_cptr->m_Settings.m_fSkylightSaturation; }
    }

    public unsafe int GetBackgroundType(int iWhich)
    {
      // Each background array holds 4 entries. An out-of-range iWhich reads as the default value,
      // and a write to it is dropped without an error.
      return InRange(iWhich, 4) ? m_cptr->m_Settings.m_iBackgroundType[iWhich] : default(int);
    }

    public unsafe void SetBackgroundType(int value, int iWhich)
    {
      // Mutable runs before the range check, so a read-only document throws even when iWhich is
      // out of range.
      CArDoc* ptr = Mutable("SetBackgroundType");
      if (InRange(iWhich, 4))
      {
        ptr->m_Settings.m_iBackgroundType[iWhich] = value;
      }
    }

    public unsafe float GetBgMultiplier(int iWhich)
    {
      return InRange(iWhich, 4) ? m_cptr->m_Settings.m_fBgMultiplier[iWhich] : default(float);
    }

    public unsafe void SetBgMultiplier(float value, int iWhich)
    {
      CArDoc* ptr = Mutable("SetBgMultiplier");
      if (InRange(iWhich, 4))
      {
        ptr->m_Settings.m_fBgMultiplier[iWhich] = value;
      }
    }

    public unsafe int GetBackgroundColorType(int iWhich)
    {
      return InRange(iWhich, 4) ? m_cptr->m_Settings.m_iBackgroundColorType[iWhich] : default(int);
    }

    public unsafe void SetBackgroundColorType(int value, int iWhich)
    {
      CArDoc* ptr = Mutable("SetBackgroundColorType");
      if (InRange(iWhich, 4))
      {
        ptr->m_Settings.m_iBackgroundColorType[iWhich] = value;
      }
    }

    public unsafe bool GetUseBackgroundImage(int iWhich)
    {
      return InRange(iWhich, 4) ? m_cptr->m_Settings.m_bUseBackgroundImage[iWhich] != 0 : default(bool);
    }

    public unsafe int GetBackgroundProjection(int iWhich)
    {
      return InRange(iWhich, 4) ? m_cptr->m_Settings.m_iBackgroundProjection[iWhich] : default(int);
    }

    public unsafe void SetBackgroundProjection(int value, int iWhich)
    {
      CArDoc* ptr = Mutable("SetBackgroundProjection");
      if (InRange(iWhich, 4))
      {
        ptr->m_Settings.m_iBackgroundProjection[iWhich] = value;
      }
    }

    public unsafe float GetBgWidthAngle(int iWhich)
    {
      return InRange(iWhich, 4) ? m_cptr->m_Settings.m_fBgWidthAngle[iWhich] : default(float);
    }

    public unsafe void SetBgWidthAngle(float value, int iWhich)
    {
      CArDoc* ptr = Mutable("SetBgWidthAngle");
      if (InRange(iWhich, 4))
      {
        ptr->m_Settings.m_fBgWidthAngle[iWhich] = value;
      }
    }

    public unsafe float GetBgImageRotation(int iWhich)
    {
      return InRange(iWhich, 4) ? m_cptr->m_Settings.m_fBgImageRotation[iWhich] : default(float);
    }

    public unsafe void SetBgImageRotation(float value, int iWhich)
    {
      CArDoc* ptr = Mutable("SetBgImageRotation");
      if (InRange(iWhich, 4))
      {
        ptr->m_Settings.m_fBgImageRotation[iWhich] = value;
      }
    }

    public unsafe float GetBgImageXScale(int iWhich)
    {
      return InRange(iWhich, 4) ? m_cptr->m_Settings.m_fBgImageXScale[iWhich] : default(float);
    }

    public unsafe void SetBgImageXScale(float value, int iWhich)
    {
      CArDoc* ptr = Mutable("SetBgImageXScale");
      if (InRange(iWhich, 4))
      {
        ptr->m_Settings.m_fBgImageXScale[iWhich] = value;
      }
    }

    public unsafe float GetBgImageYScale(int iWhich)
    {
      return InRange(iWhich, 4) ? m_cptr->m_Settings.m_fBgImageYScale[iWhich] : default(float);
    }

    public unsafe void SetBgImageYScale(float value, int iWhich)
    {
      CArDoc* ptr = Mutable("SetBgImageYScale");
      if (InRange(iWhich, 4))
      {
        ptr->m_Settings.m_fBgImageYScale[iWhich] = value;
      }
    }

    public unsafe float GetBgImageXOffset(int iWhich)
    {
      return InRange(iWhich, 4) ? m_cptr->m_Settings.m_fBgImageXOffset[iWhich] : default(float);
    }

    public unsafe void SetBgImageXOffset(float value, int iWhich)
    {
      CArDoc* ptr = Mutable("SetBgImageXOffset");
      if (InRange(iWhich, 4))
      {
        ptr->m_Settings.m_fBgImageXOffset[iWhich] = value;
      }
    }

    public unsafe float GetBgImageYOffset(int iWhich)
    {
      return InRange(iWhich, 4) ? m_cptr->m_Settings.m_fBgImageYOffset[iWhich] : default(float);
    }

    public unsafe void SetBgImageYOffset(float value, int iWhich)
    {
      CArDoc* ptr = Mutable("SetBgImageYOffset");
      if (InRange(iWhich, 4))
      {
        ptr->m_Settings.m_fBgImageYOffset[iWhich] = value;
      }
    }

    public unsafe float GetBgHdrRotation(int iWhich)
    {
      return InRange(iWhich, 4) ? m_cptr->m_Settings.m_fBgHdrRotation[iWhich] : default(float);
    }

    public unsafe void SetBgHdrRotation(float value, int iWhich)
    {
      CArDoc* ptr = Mutable("SetBgHdrRotation");
      if (InRange(iWhich, 4))
      {
        ptr->m_Settings.m_fBgHdrRotation[iWhich] = value;
      }
    }

    public unsafe float GetBgHdrIntensity(int iWhich)
    {
      return InRange(iWhich, 4) ? m_cptr->m_Settings.m_fBgHdrIntensity[iWhich] : default(float);
    }

    public unsafe bool GetBgHdrMirrored(int iWhich)
    {
      return InRange(iWhich, 4) ? m_cptr->m_Settings.m_bBgHdrMirrored[iWhich] != 0 : default(bool);
    }

    public unsafe void SetBgHdrMirrored(bool value, int iWhich)
    {
      CArDoc* ptr = Mutable("SetBgHdrMirrored");
      if (InRange(iWhich, 4))
      {
        ptr->m_Settings.m_bBgHdrMirrored[iWhich] = value ? 1 : 0;
      }
    }

    public unsafe float GetGradientAngle(int Index, int iWhich)
    {
      // Three gradient angles per background, stored flat at 3 * iWhich + Index. For example,
      // iWhich 2 and Index 1 give entry 7. Only the flat index is checked against the 12 entries.
      return InRange(3 * iWhich + Index, 12) ? m_cptr->m_Settings.m_fGradientAngle[3 * iWhich + Index] : default(float);
    }

    public unsafe void SetGradientAngle(float value, int Index, int iWhich)
    {
      CArDoc* ptr = Mutable("SetGradientAngle");
      if (InRange(3 * iWhich + Index, 12))
      {
        ptr->m_Settings.m_fGradientAngle[3 * iWhich + Index] = value;
      }
    }

    public unsafe float GetBgImageAngle(int iIndex, int iWhich)
    {
      // Two angles per background, stored flat at 2 * iWhich + iIndex. For example, iWhich 3 and
      // iIndex 1 give entry 7, the last of 8.
      return InRange(2 * iWhich + iIndex, 8) ? m_cptr->m_Settings.m_fBgImageAngle[2 * iWhich + iIndex] : default(float);
    }

    public unsafe void SetBgImageAngle(int iIndex, float value, int iWhich)
    {
      CArDoc* ptr = Mutable("SetBgImageAngle");
      if (InRange(2 * iWhich + iIndex, 8))
      {
        ptr->m_Settings.m_fBgImageAngle[2 * iWhich + iIndex] = value;
      }
    }
    /// <summary>
    /// Colour Index (V4RtKernel.BACKGROUNDCOLORINDEX: bottom, middle, top) of background iWhich (kWhich).
    /// </summary>
    public unsafe void GetBackgroundColor(ref ArNxtColor color, int Index, int iWhich)
    {
      // Three colours per background, each four floats, so colour i starts at float 4 * i. For
      // example, iWhich 1 and Index 2 give i = 5, which is floats 20 to 23. Both Index (0 to 2)
      // and i (0 to 11) are checked.
      int i = 3 * iWhich + Index;
      // Out of range gives the default colour. Otherwise the four floats are read as one
      // ArNxtColor.
      color = InRange(Index, 3) && InRange(i, 12) ? *(ArNxtColor*)(m_cptr->m_Settings.m_fBackgroundColor + 4 * i) : default(ArNxtColor);
    }

    public unsafe void SetBackgroundColor(ref ArNxtColor color, int Index, int iWhich)
    {
      CArDoc* ptr = Mutable("SetBackgroundColor");
      int i = 3 * iWhich + Index;
      // An out-of-range colour is ignored, but Mutable above has already thrown for a read-only
      // document.
      if (InRange(Index, 3) && InRange(i, 12))
      {
        *(ArNxtColor*)(ptr->m_Settings.m_fBackgroundColor + 4 * i) = color;
      }
    }

    public unsafe string GetBackgroundImage(int iWhich)
    {
      // String kind 1 is the background image; SetBgHdrFilename uses kind 0 for the HDR file.
      char* name = ArNxtToolkitApi.ArDoc_GetString(m_cptr, 1, iWhich);
      // A null pointer and an empty name both read back as null.
      return null == name || 0 == *name ? null : new string(name);
    }

    public unsafe void SetBackgroundImage(string sFileName, int iWhich)
    {
      CArDoc* ptr = Mutable("SetBackgroundImage");
      // A null name goes as an empty string, which GetBackgroundImage reports as null. The name is
      // pinned only for this call.
      fixed (char* name = sFileName ?? string.Empty)
      {
        ArNxtToolkitApi.ArDoc_SetString(ptr, 1, iWhich, name);
      }
    }

    /// <summary>
    /// Background iWhich shows the image map's file.
    /// </summary>
    public void SetBackgroundImage(MArImageMap map, int iWhich)
    {
      // The map's Name is used as the file name, and a null map clears the image.
      SetBackgroundImage(null == map ? null : map.Name, iWhich);
    }

    public unsafe void SetBgHdrFilename(string sFileName, int iWhich)
    {
      CArDoc* ptr = Mutable("SetBgHdrFilename");
      fixed (char* name = sFileName ?? string.Empty)
      {
        ArNxtToolkitApi.ArDoc_SetString(ptr, 0, iWhich, name);
      }
    }

    public unsafe float GetBgHdrSaturation(int kWhich)
    {
      // Out of range reads 0, the same as a saturation that keeps the image out.
      return InRange(kWhich, 4) ? m_cptr->m_Settings.m_fBgHdrSaturation[kWhich] : 0f;
    }

    /// <summary>
    /// The saturation of background kWhich's HDR image (0 keeps the image out of that background).
    /// </summary>
    public unsafe void SetBgHdrSaturation(float fSaturation, int kWhich)
    {
      CArDoc* ptr = Mutable("SetBgHdrSaturation");
      if (InRange(kWhich, 4))
      {
        ptr->m_Settings.m_fBgHdrSaturation[kWhich] = fSaturation;
      }
    }

    /// <summary>
    /// The document's sun, borrowed from the document.
    /// </summary>
    public unsafe MArSun Sun
    {
      get
      {
        // This points into the document's own settings, so the sun is valid only as long as the
        // document is.
        CArSun* sun = &m_cptr->m_Settings.m_Sun;
        // A read-only document gives a read-only sun. A writable document gives a writable sun
        // that the document still owns.
        return null == m_ptr ? new MArSun(sun, this) : new MArSun(sun, false, this);
      }
    }

    public unsafe int NumLights()
    {
      return ArNxtToolkitApi.ArDoc_NumLights(m_cptr);
    }

    public unsafe int NumMeshes
    {
      get { return ArNxtToolkitApi.ArDoc_NumMeshes(m_cptr); }
    }

    public unsafe int NumPrims
    {
      get { return ArNxtToolkitApi.ArDoc_NumMeshes(m_cptr); }
    }

    public unsafe int NumFaces
    {
      get { return ArNxtToolkitApi.ArDoc_NumFaces(m_cptr); }
    }

    public unsafe long NumApparentFaces
    {
      get { return ArNxtToolkitApi.ArDoc_NumFaces(m_cptr); }
    }

    public unsafe long RaysCast
    {
      get { return ArNxtToolkitApi.ArDoc_RaysCast(m_cptr); }
    }

    public unsafe int NumGroupMeshes(int iGroup)
    {
      int count = 0;
      // NumMeshes is asked of the toolkit again on every pass of the loop.
      for (int i = 0; i < NumMeshes; i++)
      {
        if (ArNxtToolkitApi.ArDoc_Mesh(m_cptr, i)->m_iGroupId == iGroup)
        {
          count++;
        }
      }
      return count;
    }

    /// <summary>
    /// Mesh iMeshID of group iGroup, borrowed from the document; null when there is none.
    /// </summary>
    public unsafe MArMesh QueryMesh(int iGroup, int iMeshID)
    {
      // n counts only the meshes in group iGroup, so iMeshID is a 0-based position within the
      // group. For example, if the group's meshes sit at 2, 5 and 9, iMeshID 1 gives mesh 5.
      for (int i = 0, n = 0; i < NumMeshes; i++)
      {
        CArMesh* mesh = ArNxtToolkitApi.ArDoc_Mesh(m_cptr, i);
        // The && keeps n from advancing on meshes of other groups. n++ compares before it
        // increments, and a negative iMeshID never matches.
        if (mesh->m_iGroupId == iGroup && n++ == iMeshID)
        {
          return new MArMesh(mesh, this);
        }
      }
      return null;
    }

    /// <summary>
    /// A new empty mesh of the scene, in the current group, borrowed from the document; Begin, AddVertex,
    /// AddFace and End build it.
    /// </summary>
    public unsafe MArMesh NewMesh()
    {
      CArDoc* ptr = Mutable("NewMesh");
      // The mesh goes into the group numbered by the document's m_iGroupCount at the time of the
      // call. A null from the toolkit gives null.
      CArMesh* mesh = ArNxtToolkitApi.ArDoc_NewMesh(ptr, ptr->m_iGroupCount);
      return null == mesh ? null : new MArMesh(mesh, false, this);
    }

    public virtual unsafe int Prep()
    {
      // These virtual members are the ones the toolkit calls back. An override can call the base
      // member to run the toolkit's own implementation.
      return Module1.NativeArDocPrep(CallNative("Prep"));
    }

    public virtual unsafe void RemoveAllGeometry()
    {
      Module1.NativeArDocRemoveAllGeometry(CallNative("RemoveAllGeometry"));
    }

    /// <summary>
    /// Adds a copy of light to the scene. Its index, or a negative error code.
    /// </summary>
    public virtual unsafe int AddLight(MArLight light)
    {
      // A null light returns -10000 without reaching the toolkit. The light's read pointer is
      // used, so a read-only light can be added.
      return null == light ? -10000 : Module1.NativeArDocAddLight(CallNative("AddLight"), light.m_cptr);
    }

    public virtual unsafe int AddDaylight(MArLight light)
    {
      return null == light ? -10000 : Module1.NativeArDocAddDaylight(CallNative("AddDaylight"), light.m_cptr);
    }

    public virtual unsafe int AddLuminaire()
    {
      return Module1.NativeArDocAddLuminaire(CallNative("AddLuminaire"));
    }

    public virtual unsafe int AddLightToLuminaire(int iLum, int iLight)
    {
      return Module1.NativeArDocAddLightToLuminaire(CallNative("AddLightToLuminaire"), iLum, iLight);
    }

    public virtual unsafe void LoadAllMaterials()
    {
      Module1.NativeArDocLoadAllMaterials(CallNative("LoadAllMaterials"));
    }

    /// <summary>
    /// Adds material sName of library sLib to the scene. Its material id, or a negative error code.
    /// </summary>
    public virtual unsafe int NewMaterial(string sLib, string sName)
    {
      // fixed on a null string gives a null pointer, so a null sLib or sName reaches the toolkit
      // as null.
      fixed (char* lib = sLib, name = sName)
      {
        return Module1.NativeArDocNewMaterial(CallNative("NewMaterial"), lib, name);
      }
    }

    public virtual unsafe void SetMaterial(int iId, string sLib, string sName)
    {
      fixed (char* lib = sLib, name = sName)
      {
        Module1.NativeArDocSetMaterial(CallNative("SetMaterial"), iId, lib, name);
      }
    }

    /// <summary>
    /// Adds a copy of material to the scene. Its material id, or a negative error code.
    /// </summary>
    public virtual unsafe int NewMaterial(MArMaterial material)
    {
      // A null material gives -10000 and is never passed on.
      return null == material ? -10000 : Module1.NativeArDocNewMaterial(CallNative("NewMaterial"), material.m_cptr);
    }

    public virtual unsafe void SetMaterial(int iId, MArMaterial material)
    {
      // A null material is ignored and the id keeps its material.
      if (null != material)
      {
        Module1.NativeArDocSetMaterial(CallNative("SetMaterial"), iId, material.m_cptr);
      }
    }

    public virtual unsafe void SetMaterial(int iId, MArMaterial material, bool bNewFormat)
    {
      if (null != material)
      {
        Module1.NativeArDocSetMaterial(CallNative("SetMaterial"), iId, material.m_cptr, bNewFormat ? 1 : 0);
      }
    }

    public virtual unsafe bool GroundPlaneEnabled
    {
      // Only a positive result counts as enabled. The getter also goes through CallNative, so
      // reading it on a read-only document throws.
      get { return 0 < Module1.NativeArDocGetGroundPlaneEnabled(CallNative("GroundPlaneEnabled")); }
      set { Module1.NativeArDocSetGroundPlaneEnabled(CallNative("GroundPlaneEnabled"), value ? 1 : 0); }
    }

    /// <summary>
    /// Sets the lighting of preset iPreset (kPresets): which of sun, sky, luminaires and indirect light are on, and
    /// the ambient type. kCustom leaves the lighting as it is.
    /// </summary>
    public virtual unsafe void SetLightingFromPreset(int iPreset)
    {
      CArDoc* ptr = Mutable("SetLightingFromPreset");
      // The preset number is stored before the switch, so kCustom is recorded even though it
      // changes nothing else.
      ptr->m_iPresets = iPreset;
      CArDocSettings* s = &ptr->m_Settings;
      switch ((kPresets)iPreset)
      {
        case kPresets.kCustom:
          return;
        case kPresets.kIdHdr:
        case kPresets.kIdLighting:
        case kPresets.kIdQuick:
          s->m_bSunOn = 0;
          s->m_bSkyOn = 0;
          s->m_bSkyStudioOn = 1;
          s->m_bLuminairesOn = (kPresets)iPreset == kPresets.kIdLighting ? 1 : 0;
          // Only kIdHdr selects the HDR sky; the other studio presets get the colour sky.
          ptr->m_iSkyType = (kPresets)iPreset == kPresets.kIdHdr ? (int)kSkyType.kHdrSky : (int)kSkyType.kColorSky;
          ptr->m_iAmbientType = (int)kAmbientType.kAmbientStudio;
          s->m_iIndirectLightingOn = (kPresets)iPreset == kPresets.kIdQuick ? 0 : 1;
          break;
        // The lighting-only presets leave the sky type as it was.
        case kPresets.kArchLighting:
        case kPresets.kArchLightingQuick:
          s->m_bSunOn = 0;
          s->m_bSkyOn = 0;
          s->m_bSkyStudioOn = 0;
          s->m_bLuminairesOn = 1;
          ptr->m_iAmbientType = (int)kAmbientType.kAmbientInterior;
          s->m_iIndirectLightingOn = (kPresets)iPreset == kPresets.kArchLighting ? 1 : 0;
          break;
        default:
          // This relies on the order of kPresets: every preset from kArchInteriorDaylight upward
          // is an interior preset and also turns luminaires on.
          bool interior = iPreset >= (int)kPresets.kArchInteriorDaylight;
          // Sun off only for sky-only and HDR; every other daylight preset has the sun on.
          s->m_bSunOn = (kPresets)iPreset == kPresets.kArchSkyOnly || (kPresets)iPreset == kPresets.kArchHdr ? 0 : 1;
          s->m_bSkyOn = 1;
          s->m_bSkyStudioOn = 0;
          s->m_bLuminairesOn = interior ? 1 : 0;
          ptr->m_iSkyType = (kPresets)iPreset == kPresets.kArchHdr ? (int)kSkyType.kHdrSky : (int)kSkyType.kAnalyticalSky;
          ptr->m_iAmbientType = interior ? (int)kAmbientType.kAmbientInterior : (int)kAmbientType.kAmbientExterior;
          s->m_iIndirectLightingOn = (kPresets)iPreset == kPresets.kArchQuick ? 0 : 1;
          // Interior presets get 3 bounces at kArchInteriorDaylight and one fewer for each later
          // preset value, so the next one gets 2. Exterior presets get 1.
          s->m_iNumIndirectBounces = interior ? 3 - (iPreset - (int)kPresets.kArchInteriorDaylight) : 1;
          break;
      }
      // Keeps the sun's own on flag equal to the setting. kCustom returns before this line and
      // leaves both as they were.
      s->m_Sun.m_bOn = s->m_bSunOn;
    }

    /// <summary>
    /// Writes the model (the scene and the document's settings) to the file sFileName; pView's resolution and
    /// camera go with it. 1 when written, else a negative error code.
    /// </summary>
    public virtual unsafe int WriteModel(string sFileName, MArView pView)
    {
      CArDoc* ptr = Mutable("WriteModel");
      // The settings go into the file as XML text. ReadModel gives the same text back to
      // FromXMLString.
      string settings = ToXMLString(true);
      fixed (char* name = sFileName, text = settings)
      {
        // The document's read pointer is not used here: Mutable is taken first, so a read-only
        // document throws before writing.
        return ArNxtToolkitApi.ArDoc_WriteModel(ptr, name, text, null == pView ? null : pView.m_cptr);
      }
    }

    /// <summary>
    /// Reads a model written by WriteModel: the scene and the document's settings, and pView's resolution and
    /// camera. 1 when read, else a negative error code.
    /// </summary>
    public virtual unsafe int ReadModel(string sFileName, MArView pView)
    {
      CArDoc* ptr = Mutable("ReadModel");
      // The toolkit allocates the settings text, and ArNxt_Free below releases it.
      char* settings = null;
      int rc;
      fixed (char* name = sFileName)
      {
        rc = ArNxtToolkitApi.ArDoc_ReadModel(ptr, name, &settings, null == pView ? null : pView.m_ptr);
      }
      // Settings are applied only when the read succeeded. FromXMLString's result does not change
      // rc.
      if (rc > 0 && null != settings)
      {
        FromXMLString(new string(settings));
      }
      // The text is freed on every path, after it has been copied into a managed string.
      ArNxtToolkitApi.ArNxt_Free(settings);
      return rc;
    }

    /// <summary>
    /// Reads the document's settings, sun and lights from its XML form (as ToXMLString gives it). True when read.
    /// </summary>
    public unsafe bool FromXMLString(string sXml)
    {
      CArDoc* ptr = Mutable("FromXMLString");
      // The lambda captures the writable pointer. Only a positive result from ReadDoc counts as
      // read.
      return 0 < ArXmlFields.FromXmlString(sXml, r => Module1.ReadDoc(ptr, (CArXmlReader*)r));
    }

    /// <summary>
    /// Reads the lighting (the settings and sun, not the scene) of a document read by pReader. 1 when read.
    /// </summary>
    public virtual unsafe int ReadLightingScheme(MArXmlReader pReader)
    {
      CArDoc* ptr = Mutable("ReadLightingScheme");
      // A null reader returns 0 without reading.
      return null == pReader ? 0 : Module1.ReadDoc(ptr, pReader.m_cptr);
    }

    public virtual unsafe int WriteLightingScheme(MArXmlWriter pWriter)
    {
      // The document is read through m_cptr, so a read-only document can be written. The writer
      // needs its writable pointer.
      return null == pWriter ? 0 : Module1.WriteDoc(m_cptr, pWriter.m_ptr);
    }

    unsafe void _Dispose()
    {
      _FinalDispose();
      // After an explicit dispose the finalizer has nothing left to free.
      GC.SuppressFinalize(this);
    }

    unsafe void _FinalDispose()
    {
      CArDoc* ptr = m_ptr;
      // Only a wrapper that owns the document (m_bDoDelete) frees it. A borrowed wrapper only
      // forgets its pointers.
      if (null != ptr && m_bDoDelete)
      {
        // Order matters: the document is finalized first. Its owner handle lives inside the
        // document, so it is freed before _mtDel releases that memory.
        Module1.FinalizeDoc(ptr);
        if (IntPtr.Zero != ((CNativeArDoc*)ptr)->m_hOwner)
        {
          Module1.FreeDocHandle((DocHandle*)&((CNativeArDoc*)ptr)->m_hOwner);
        }
        _mtDel(ptr);
      }
      // Clearing the pointers and the flag makes a second call do nothing.
      m_bDoDelete = false;
      m_ptr = null;
      m_cptr = null;
    }

    ~MArDoc()
    {
      // false: called from the finalizer, not from Dispose.
      Dispose(false);
    }
  }
}
