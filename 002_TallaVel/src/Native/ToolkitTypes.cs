// The native types of the render toolkit that the wrapper classes point to: the toolkit's own classes and the
// C++/CLI classes that forward its virtual calls to the managed wrappers. Their objects live in native memory
// (ArNxt_Alloc/ArNxt_Free of the toolkit). The toolkit stand-in (stubs/native/ArNxtToolkit/ArNxtToolkit.h) lays out
// the objects it builds and reads (document, toolkit, view, mesh, image maps, XML, plant meshes) as declared here;
// the settings objects (material, light, sun, mapping, plant definitions ...) are laid out and kept here only.
// The offsets of plain values the wrapper classes read directly (for example the document's preset at 16) are
// kept; every pointer and handle slot is pointer-sized (the licence record, in SettingsTypes.cs, is laid out anew).
using System;
using System.Runtime.InteropServices;
using TallaVel;

public struct CArBase
{
}

/// <summary>
/// The toolkit: a header, the texture path at 24, its temporary folder at 544.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 1592)]
public struct CArToolkit
{
  [FieldOffset(8)] public IntPtr m_pState;
  [FieldOffset(24)] public unsafe fixed char m_szTexturePath[260];
  [FieldOffset(544)] public CArTempFolder m_TempFolder;
  [FieldOffset(1064)] public int m_bArchiving;
}

/// <summary>
/// The toolkit with its call-native flag (1592) and the handle of its managed wrapper (1600).
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 1608)]
public struct CNativeArToolkit
{
  [FieldOffset(0)] public CArToolkit m_Base;
  [FieldOffset(1592)] public byte m_bCallNative;
  [FieldOffset(1600)] public IntPtr m_hOwner;
}

/// <summary>
/// A temporary folder: its path, UTF-16, at the start.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 520)]
public struct CArTempFolder
{
  public unsafe fixed char m_szPath[260];
}

/// <summary>
/// The scene document. The first 1080 bytes keep the layout the wrappers read (the preset at 16, the HDR file
/// name at 24); the scene itself (meshes, materials, lights, background file names) is kept by the toolkit behind
/// m_pScene; the settings from 1088 on are read and written here only.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 1792)]
public unsafe struct CArDoc
{
  [FieldOffset(4)] public int m_iEngine;
  [FieldOffset(8)] public int m_bNoTransparentAlpha;
  [FieldOffset(12)] public int m_iGroupCount;
  [FieldOffset(16)] public int m_iPresets;
  [FieldOffset(20)] public int m_iSkyType;
  [FieldOffset(24)] public fixed char m_szHdrFilename[256];
  [FieldOffset(536)] public int m_iAmbientType;
  [FieldOffset(540)] public float m_fHdrIntensity;
  [FieldOffset(544)] public float m_fHdrRotation;
  [FieldOffset(548)] public int m_iSeason;
  [FieldOffset(552)] public int m_iGroundPlaneMaterial;
  [FieldOffset(1068)] public int m_iGlowChannel;
  [FieldOffset(1072)] public int m_iSkyChannel;
  [FieldOffset(1076)] public int m_iNumLightingChannels;
  [FieldOffset(1080)] public IntPtr m_pScene;
  [FieldOffset(1088)] public CArDocSettings m_Settings;
}

/// <summary>
/// The document settings that only the wrapper reads and writes (lighting, sky, ground plane, background).
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public unsafe struct CArDocSettings
{
  public int m_iIndirectLightingOn;
  public int m_bMonteCarloReflectionsOn;
  public int m_iNumIndirectBounces;
  public int m_bSunOn;
  public int m_bSkyOn;
  public int m_bSkyStudioOn;
  public int m_bLuminairesOn;
  public int m_bSkyVisibilityOn;
  public int m_bSkyReflectedOn;
  public int m_bSoftShadowsOn;
  public int m_bBlurryReflectionsOn;
  public int m_bShadowsOff;
  public int m_bCustomVisibleSkyOn;
  public int m_iCustomReflectedSkyOn;
  public int m_iCustomRefractedSkyOn;
  public int m_iRefractiveBounces;
  public int m_iReflectiveBounces;
  public int m_iLightsPerPass;
  public float m_fSkyIntensity;
  public float m_fAmbientMultiplier;
  public int m_bGroundPlaneEnabled;
  public float m_fGroundPlaneElevation;
  public int m_bGroundPlaneAlpha;
  public int m_bAutoDaylightPortalsOn;
  public float m_fColorBleed;
  public int m_iMaxPass;
  public float m_fSkylightSaturation;
  // Per background (kWhich: visible, reflected, refracted, lighting); three colours and three gradient angles each (bottom, middle, top).
  public fixed int m_iBackgroundType[4];
  public fixed float m_fBgMultiplier[4];
  public fixed int m_iBackgroundColorType[4];
  public fixed float m_fBackgroundColor[48];
  public fixed float m_fGradientAngle[12];
  public fixed int m_bUseBackgroundImage[4];
  public fixed int m_iBackgroundProjection[4];
  public fixed float m_fBgImageAngle[8];
  public fixed float m_fBgWidthAngle[4];
  public fixed float m_fBgImageRotation[4];
  public fixed float m_fBgImageXScale[4];
  public fixed float m_fBgImageYScale[4];
  public fixed float m_fBgImageXOffset[4];
  public fixed float m_fBgImageYOffset[4];
  public fixed float m_fBgHdrRotation[4];
  public fixed float m_fBgHdrIntensity[4];
  public fixed int m_bBgHdrMirrored[4];
  public fixed float m_fBgHdrSaturation[4];
  public CArSun m_Sun;
}

/// <summary>
/// The document with its call-native flag (1792) and the handle of its managed wrapper (1800).
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 1808)]
public struct CNativeArDoc
{
  [FieldOffset(0)] public CArDoc m_Base;
  [FieldOffset(1792)] public byte m_bCallNative;
  [FieldOffset(1800)] public IntPtr m_hOwner;
}

/// <summary>
/// A render view of a document: the toolkit's view state up to 1604, then the start and stop flags the wrapper
/// reads at 1604 and 1607.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 1608)]
public struct CArView
{
  [FieldOffset(1604)] public byte m_bStartRaytracingCalled;
  [FieldOffset(1607)] public byte m_bStopRaytracingCalled;
}

/// <summary>
/// The view with its call-native flag (1608), the handle of its notifier's wrapper (1616) and of its own wrapper
/// (1624).
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 1632)]
public struct CNativeArView
{
  [FieldOffset(0)] public CArView m_Base;
  [FieldOffset(1608)] public byte m_bCallNative;
  [FieldOffset(1616)] public IntPtr m_hNotify;
  [FieldOffset(1624)] public IntPtr m_hOwner;
}

/// <summary>
/// A mesh of the document: ids and counts at 16..32 (read by the wrapper), its material, lighting roles,
/// mapping and ground cover plant; the toolkit keeps its geometry and decals behind them.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 200)]
public unsafe struct CArMesh
{
  [FieldOffset(16)] public int m_iMeshId;
  [FieldOffset(20)] public int m_iGroupId;
  [FieldOffset(24)] public int m_iFaceCount;
  [FieldOffset(28)] public int m_iNumVerts;
  [FieldOffset(32)] public int m_iFlags;
  [FieldOffset(36)] public int m_iMaterial;
  [FieldOffset(40)] public ArNxtColor m_Color;
  [FieldOffset(56)] public int m_iDaylight;
  [FieldOffset(60)] public int m_iLightSource;
  [FieldOffset(64)] public int m_iLuminaire;
  [FieldOffset(72)] public CArMapping m_Mapping;
  [FieldOffset(192)] public CArPlant* m_pGroundCover;
}

/// <summary>
/// The state of a render pass reported to the notifier.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct CArRaytraceNotify
{
  public int m_iAction;
  public int m_iElapsed;
  public int m_iPass;
  public int m_iScanline;
}

/// <summary>
/// An image map: the pixels and sizes the toolkit loads first, then its masking settings.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public unsafe struct CArImageMap
{
  public IntPtr m_vtbl;
  public int m_iWidth;
  public int m_iHeight;
  public int m_bHasAlpha;
  public int m_bLoaded;
  public float* m_pPixels;
  public fixed char m_szName[260];
  public fixed char m_szMapName[260];
  public int m_iMaskType;
  public int m_bReverseMaskOn;
  public int m_bTransparentMaskOn;
  public int m_bNoColorMaskOn;
  public ArNxtColor m_MaskColor;
  public float m_fMaskSensitivity;
  public float m_fMaskBlur;
  public float m_fAlphaMin;
  public float m_fAlphaMax;
  public int m_bEmbedded;
  public int m_bLinked;
  public int m_bLinkResolved;
  public int m_bLinkInUse;
  public long m_FileTime;
}

/// <summary>
/// An image of a material: an image map with its channels, tiling and placement.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public struct CArMaterialImage
{
  public CArImageMap m_Map;
  public int m_iMapType;
  public int m_iChannels;
  public float m_fStrength;
  public float m_fBump;
  public float m_fDispZ;
  public float m_fDisplacement;
  public float m_fEdgeLength;
  public float m_fNormalMapStrength;
  public float m_fTileX;
  public float m_fTileY;
  public float m_fOffsetX;
  public float m_fOffsetY;
  public float m_fRotation;
  public int m_bMirrorTilesOn;
  public int m_bLockAspectRatio;
  public int m_bInvertedChannels;
}

/// <summary>
/// A decal: an image map projected onto an object, with the material it carries.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public unsafe partial struct CArDecal
{
  public CArImageMap m_Map;
  public int m_iProjection;
  public int m_iFlags;
  public float m_fStrength;
  public float m_fBump;
  public ArNxt3fPoint m_Location;
  public ArNxt3fVector m_XAxis;
  public ArNxt3fVector m_YAxis;
  public ArNxt3fVector m_ZAxis;
  public float m_fXScale;
  public float m_fYScale;
  public float m_fZScale;
  public float m_fRadius;
  public float m_fCylHeight;
  public CArMaterial* m_pMaterial;
}

/// <summary>
/// A bitmap the toolkit renders into: sizes and type, then its pixel bits and header.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public unsafe struct CArDibSection
{
  public IntPtr m_vtbl;
  public int m_iType;
  public int m_iWidth;
  public int m_iHeight;
  public int m_iLinelen;
  public byte* m_pBits;
  public IntPtr m_hDibSection;
  public _AR_DIB_INFO m_DibInfo;
}

/// <summary>
/// A bitmap header (40 bytes) and the 256-entry colour table that follows it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1064)]
public struct _AR_DIB_INFO
{
}

/// <summary>
/// A high dynamic range image: file name, sizes, projection and tone values, then its pixels.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public unsafe struct CArHdrImage
{
  public fixed char m_szFileName[512];
  public int xres;
  public int yres;
  public int m_iProjection;
  public float m_Inv_L_WorldAvg;
  public float m_White;
  public float m_InvWhite2;
  public float* m_pPixels;
}

public struct CArNativeImageInt2
{
  public int x;
  public int y;
}

public struct CArNativeImageFloat3
{
  public float x;
  public float y;
  public float z;
}

/// <summary>
/// A file of the toolkit's native image format: the view it was rendered from, its tone values and its bitmap
/// (872 bytes, as its copy in Module1 covers).
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Size = 872)]
public unsafe struct CArNativeImageFile
{
  public IntPtr m_vtbl;
  public CArNativeImageInt2 m_Res;
  public CArNativeImageFloat3 m_Eye;
  public CArNativeImageFloat3 m_Viewdir;
  public CArNativeImageFloat3 m_Up;
  public float m_Fov;
  public int m_Projection;
  public int m_Width;
  public int m_Height;
  public float m_Key;
  public float m_White;
  public float m_InvWhite2;
  public float m_Inv_L_WorldAvg;
  public float m_WhitePoint;
  public float m_L_WorldAvg;
  public float m_MinValue;
  public float m_MaxValue;
  public float m_Samples;
  public float m_MaxDistance;
  public float m_MinDistance;
  public float m_Magnification;
  public CArNativeImageInt2 m_Offset;
  public CArDibSection* m_pDibSection;
  public fixed char m_szFileName[260];
}

public struct CArNativeImageProgress
{
  public IntPtr m_vtbl;
}

/// <summary>
/// The native-image progress forwarder: the call-native flag (8) and the handle of its managed wrapper (16).
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 24)]
public struct CMyArNativeImageProgress
{
  [FieldOffset(8)] public byte m_bCallNative;
  [FieldOffset(16)] public IntPtr m_hOwner;
}

public struct CArNativeImageOperator
{
}

public struct CarNativeImageAdd
{
}

public struct CarNativeImageSubtract
{
}

public struct CarNativeImageDifference
{
}

public struct CArNativeImageMaskedAdd
{
}

public struct CArNativeImageChannelAdd
{
}

[StructLayout(LayoutKind.Sequential, Size = 80)]
public struct CArModelFiler
{
}

public struct CArModelFilerProgress
{
  public IntPtr m_vtbl;
}

/// <summary>
/// The model filer progress forwarder: the call-native flag (8) and the handle of its managed wrapper (16).
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 24)]
public struct CNativeArModelFilerProgress
{
  [FieldOffset(8)] public byte m_bCallNative;
  [FieldOffset(16)] public IntPtr m_hOwner;
}

/// <summary>
/// The render farm folders, UTF-16, at 4 and 1028.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 2056)]
public struct CArFarm
{
  [FieldOffset(4)] public unsafe fixed char m_szFarmFolder[512];
  [FieldOffset(1028)] public unsafe fixed char m_szJobFolder[512];
  [FieldOffset(2052)] public int m_iFlags;
}

/// <summary>
/// A walk through a legacy material library: the library file and its key tree, kept by the toolkit.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public unsafe struct CArLegacyLib
{
  public IntPtr m_pState;
  public int m_iThisNode;
  public fixed char m_szKey[260];
}

/// <summary>
/// A document scanner: a header and 18 float values (as its copy in Module1 covers).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 80)]
public struct CArDocScanner
{
  public IntPtr m_vtbl;
}

public struct CArXmlNode
{
}

/// <summary>
/// The XML reader: its parsed tree is kept by the toolkit.
/// </summary>
public struct CArXmlReader
{
  public IntPtr m_pState;
  public IntPtr m_pRoot;
}

/// <summary>
/// The XML writer: its text is kept by the toolkit.
/// </summary>
public struct CArXmlWriter
{
  public IntPtr m_pState;
}

public struct CArImageLoader
{
}

public struct CArSpinlock
{
  public int m_iLock;
}

/// <summary>
/// The converter's notifier: the call-native flag (8) and the handle of its managed wrapper (16).
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 24)]
public struct CNativeConvertMaterialLibNotify
{
  [FieldOffset(8)] public byte m_bCallNative;
  [FieldOffset(16)] public IntPtr m_hOwner;
}

public struct CConvertMaterialLibNotify
{
  public IntPtr m_vtbl;
}

/// <summary>
/// The four registry keys of an earlier installation: machine, machine language, user, user language.
/// </summary>
public struct CCheckV2Registry
{
  public IntPtr m_hMachineKey;
  public IntPtr m_hUserKey;
  public IntPtr m_hMachineLanguageKey;
  public IntPtr m_hUserLanguageKey;
  public double m_dVersion;
  public int m_iLangID;
}

/// <summary>
/// The map of handle slots: a pointer-sized GCHandle of a managed wrapper, held by a native object.
/// </summary>
public struct DocHandle
{
  public IntPtr m_handle;
}

public struct ModelFilerProgressHandle
{
  public IntPtr m_handle;
}

public struct NativeImageProgressHandle
{
  public IntPtr m_handle;
}

/// <summary>
/// A material library file being read (x86 layout: its state slot at index 130).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 528)]
public struct CArMaterialFile
{
}
