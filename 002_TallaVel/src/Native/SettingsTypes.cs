// The toolkit's settings objects: materials, lights, the sun, mappings, instances, plants and their definitions,
// plant meshes and textures, and the licence records. Their fields are read and written by the wrappers; the
// toolkit stand-in reads only the prefix of a material (its colour) and of a plant and plant mesh (declared in
// stubs/native/ArNxtToolkit/ArNxtToolkit.h).
using System;
using System.Runtime.InteropServices;
using TallaVel;

/// <summary>
/// A material: one node of a material tree. A leaf holds the surface values; a node (marble, granite, blend ...)
/// holds its pattern values and two children. The root keeps the tree pointer (level, path) and the preview.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public unsafe partial struct CArMaterial
{
  public IntPtr m_vtbl;
  public ArNxtColor m_Color;
  public ArNxtColor m_HighlightColor;
  public ArNxtColor m_VaryColor;
  public fixed char m_szName[128];
  public int m_iNodeType;
  public int m_iHighlightType;
  public float m_fHighlightIntensity;
  public float m_fShininess;
  public float m_fShininessY;
  public float m_fFresnel;
  public float m_fTransparency;
  public float m_fTranslucency;
  public float m_fScattering;
  public float m_fAttenuation;
  public float m_fDispersion;
  public float m_fDispSaturation;
  public float m_fIndexOfRefraction;
  public int m_bShininessYOn;
  public fixed int m_bBumpOn[5];
  public fixed float m_fBumpStrength[5];
  public fixed float m_fBumpScale[5];
  public fixed float m_fBumpScaleXYZ[15];
  public float m_fPyramidRotation;
  public float m_fPyramidScaleX;
  public float m_fPyramidScaleY;
  public float m_fWeight;
  public float m_fWeightY;
  public float m_fTurbulence;
  public float m_fBlend;
  public float m_fScale;
  public ArNxt3fVector m_ScaleXYZ;
  public fixed float m_fAngle[4];
  public float m_fExponent;
  public float m_fOffset;
  public ArNxt3fPoint m_VaryOrigin;
  public int m_iVeneer;
  public float m_fBump;
  public float m_fLacunarity;
  public int m_iOctaves;
  public int m_iAbsoluteValue;
  public int m_bBlendUseImage;
  public int m_bBlendUseAlpha;
  public int m_bBlendReverseImage;
  public int m_bBlendMirrorTiles;
  public int m_iReflectiveShader;
  public int m_iReflectiveBounces;
  public float m_fGlow;
  public int m_bNoDaylightSource;
  public int m_bBlurryTransparency;
  public int m_iType;
  public uint m_uPath;
  public uint m_uLevel;
  public int m_iGeometry;
  public float m_fPreviewScale;
  public int m_iTemplate;
  public int m_iThumbnailSize;
  public byte* m_pThumbnail;
  public CArMaterialImage* m_pImage0;
  public CArMaterialImage* m_pImage1;
  public CArMaterialImage* m_pImage2;
  public CArMaterialImage* m_pImage3;
  public CArImageMap* m_pBlendImage;
  public CArMaterial* m_pChild0;
  public CArMaterial* m_pChild1;

  /// <summary>
  /// The positions SetMaterialTreePtr moves the tree pointer to.
  /// </summary>
  public enum PtrPos
  {
    kPtrRoot,
    kPtrParent,
    kPtrFirstChild,
    kPtrSecondChild
  }
}

/// <summary>
/// A light. The light kinds (spot, point, rectangular, linear, goniometric, daylight) share this layout.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public unsafe struct CArLight
{
  public IntPtr m_vtbl;
  public int _fFlags;
  public int m_iGeometry;
  public int m_iDistribution;
  public ArNxt3fPoint m_Location;
  public ArNxt3fVector m_Direction;
  public ArNxt3fPoint m_Target;
  public ArNxt3fVector m_XAxis;
  public float m_fFlux;
  public float m_fWatts;
  public float m_fColorTemp;
  public ArNxtColor m_Color;
  public int m_bUseObjectColor;
  public float m_fBeam;
  public float m_fField;
  public float m_fDiffuser;
  public float m_fRadius;
  public float m_fLength;
  public float m_fWidth;
  public int m_iLuminaire;
  public int m_iSymmetry;
  public int m_iChannel;
  public fixed char m_szFileName[260];
}

public struct CArSpotLight
{
  public CArLight m_Base;
}

public struct CArPointLight
{
  public CArLight m_Base;
}

public struct CArRectangularLight
{
  public CArLight m_Base;
}

public struct CArLinearLight
{
  public CArLight m_Base;
}

public struct CArGoniometricLight
{
  public CArLight m_Base;
}

public struct CArDaylightSource
{
  public CArLight m_Base;
}

/// <summary>
/// The sun of a document: its switch and flags, the place and time it is computed from, or its angles.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct CArSun
{
  public IntPtr m_vtbl;
  public int m_bOn;
  public int m_iFlags;
  public float m_fLatitude;
  public float m_fLongitude;
  public int m_iDate;
  public int m_iTime;
  public float m_fTimeZone;
  public int m_bDaylightTime;
  public float m_fAzimuth;
  public float m_fAltitude;
  public float m_fCloudiness;
  public float m_fNorth;
  public float m_fIntensity;
  public float m_fHighlight;
  public int m_iChannel;
}

/// <summary>
/// A texture mapping: origin at 0, Z axis at 12, X axis at 24, Y axis at 36, type at 48, matrix flag at 52 and
/// the matrix.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 120)]
public struct CArMapping
{
  [FieldOffset(0)] public ArNxt3fPoint m_Origin;
  [FieldOffset(12)] public ArNxt3fVector m_ZAxis;
  [FieldOffset(24)] public ArNxt3fVector m_XAxis;
  [FieldOffset(36)] public ArNxt3fVector m_YAxis;
  [FieldOffset(48)] public int m_iType;
  [FieldOffset(52)] public int m_bHasMatrix;
  [FieldOffset(56)] public unsafe fixed float m_fMatrix[16];
}

/// <summary>
/// A block instance: its colour and which material ids it overrides or replaces.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public unsafe struct CArInstance
{
  public ArNxtColor m_Color;
  public int m_iAlternateMaterial;
  public fixed int m_bMaterial[64];
}

/// <summary>
/// A plant placed in a document: its definition and where and how it grows. The toolkit generates its meshes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public unsafe struct CArPlant
{
  public IntPtr m_vtbl;
  public CArPlantDef* m_pPlantDef;
  public CArDoc* m_pDoc;
  public ArNxt3fPoint m_Location;
  public ArNxt3fVector m_ZAxis;
  public ArNxt3fVector m_XAxis;
  public float m_fDiameter;
  public int m_iSeason;
  public int m_iGroup;
  public float m_fPrune;
  public int m_iSeed;
  public float m_fFoliageDensity;
  public float m_fBranchDensity;
  public int m_iAge;
  public int m_bTopiary;
  public fixed char m_szName[260];
  public fixed char m_szLib[260];
}

/// <summary>
/// The plant with its call-native flag and the handle of its managed wrapper.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct CNativeArPlant
{
  public CArPlant m_Base;
  public byte m_bCallNative;
  public IntPtr m_hOwner;
}

/// <summary>
/// A plant generator: what it was asked to generate and how many objects it made.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct CArPlantGen
{
  public IntPtr m_vtbl;
  public int m_iObjectCount;
  public int m_iBlock;
  public int m_iDepth;
}

[StructLayout(LayoutKind.Sequential)]
public struct CNativeArPlantGen
{
  public CArPlantGen m_Base;
  public byte m_bCallNative;
  public IntPtr m_hOwner;
}

/// <summary>
/// A mesh of a generated plant: kept by the toolkit (its nodes, vertices, faces, colour and texture).
/// </summary>
public struct CArPlantMesh
{
  public IntPtr m_vtbl;
  public IntPtr m_pState;
}

/// <summary>
/// The surface of one plant part.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct CArPlantTexture
{
  public int m_iFlags;
  public float m_fTranslucency;
  public float m_fHighlight;
  public float m_fUnderside;
  public float m_fBump;
}

/// <summary>
/// A plant definition, 3392 bytes, so that the ternary, tussock and palm definitions add their values at 3392.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Size = 3392)]
public unsafe partial struct CArPlantDef
{
  public IntPtr m_vtbl;
  public int m_iType;
  public int m_iAge;
  public int m_iDensity;
  public int m_iNumTrunks;
  public int m_iNumRoots;
  public int m_iLeaves;
  public int m_iLeafPattern;
  public int m_iLeafFlags;
  public int m_iFlowers;
  public int m_iFlowerFlags;
  public int m_iFlowerWhorl;
  public int m_iFoliageFlags;
  public int m_iBarkBump;
  public int m_iFlat;
  public float m_fScale;
  public float m_fAngle;
  public float m_fBending;
  public float m_fBranchLength;
  public float m_fCrookedness;
  public float m_fFirstBranch;
  public float m_fFlowerLength;
  public float m_fFlowerSpacing;
  public float m_fFlowerWidth;
  public float m_fFullness;
  public float m_fHorzBending;
  public float m_fLeafAngle;
  public float m_fLeafHighlight;
  public float m_fLeafLength;
  public float m_fLeafSpacing;
  public float m_fLeafTranslucency;
  public float m_fLeafUnderside;
  public float m_fLeafWidth;
  public float m_fLength;
  public float m_fNeatness;
  public float m_fShootHorz;
  public float m_fSpacing;
  public float m_fSubBending;
  public float m_fSubHorizontal;
  public float m_fSubSpacing;
  public float m_fTaper;
  public float m_fThickness;
  public float m_fTrunkAngle;
  public float m_fTrunkBending;
  public float m_fTrunkHeight;
  public float m_fTrunkHorizontal;
  public float m_fTrunkSpread;
  public float m_fTrunkAngle0;
  public ArNxt3fPoint m_pt3dEye;
  public ArNxt3fPoint m_pt3dTarget;
  public FILETIME m_ftLeaf;
  public FILETIME m_ftShoot;
  public FILETIME m_ftBark;
  public FILETIME m_ftTrunk;
  public FILETIME m_ftFlower;
  public int m_iThumbnailLength;
  public byte* m_ptrThumbnail;
  public fixed char m_sLeafTexture[260];
  public fixed char m_sShootTexture[260];
  public fixed char m_sBarkTexture[260];
  public fixed char m_sTrunkTexture[260];
  public fixed char m_sFlowerTexture[260];
  public fixed ushort m_szLinkUrl[128];
}

/// <summary>
/// A file time: 100-nanosecond intervals since 1601, UTC.
/// </summary>
public struct FILETIME
{
  public uint dwLowDateTime;
  public uint dwHighDateTime;
}

public struct CArStdPlantDef
{
  public CArPlantDef m_Base;
}

public struct CArConiferPlantDef
{
  public CArPlantDef m_Base;
}

public struct CArBroadPlantDef
{
  public CArPlantDef m_Base;
}

public struct CArGroundcoverPlantDef
{
  public CArPlantDef m_Base;
}

/// <summary>
/// A palm: the definition, then an int at 3392, a UTF-16 name at 3396 and two ints.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 3928)]
public struct CArPalmPlantDef
{
  [FieldOffset(0)] public CArPlantDef m_Base;
}

/// <summary>
/// A ternary plant: the definition, four values at 3392 and sixteen orders of 100 bytes at 3408.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 5008)]
public struct CArTernaryPlantDef
{
  [FieldOffset(0)] public CArPlantDef m_Base;
}

[StructLayout(LayoutKind.Explicit, Size = 5008)]
public struct CArTussockPlantDef
{
  [FieldOffset(0)] public CArPlantDef m_Base;
}

/// <summary>
/// One order of a ternary plant: 24 values after a 4-byte slot.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 100)]
public struct CArTernaryPlantOrder
{
}

/// <summary>
/// The plant definition with its call-native flag (3904) and the handle of its managed wrapper (3912): big
/// enough for the largest definition it stands for (a palm's values end at 3928 are not part of it).
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 3920)]
public unsafe partial struct CNativeArPlantDef
{
  [FieldOffset(0)] public CArPlantDef m_Base;
  [FieldOffset(3904)] public byte m_bCallNative;
  [FieldOffset(3912)] public IntPtr m_hOwner;
}

/// <summary>
/// A licence record: node type at 8, the licence file path, product name, version and type (CStrings), the
/// source computer's time zone and locale, the CD key at 72 and the locale id at 928.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 936)]
public struct TelriRioLicense
{
  [FieldOffset(8)] public int m_node_type;
  [FieldOffset(16)] public ATL.CString m_sLicenseFilePath;
  [FieldOffset(40)] public ATL.CString m_ProductName;
  [FieldOffset(48)] public ATL.CString m_ProductVersion;
  [FieldOffset(56)] public ATL.CString m_LicenseType;
  [FieldOffset(64)] public int m_SourceComputerTimeZone;
  [FieldOffset(68)] public uint m_SourceComputerLocaleID;
  [FieldOffset(72)] public FenbeVo3 m_key;
  [FieldOffset(928)] public uint m_locale_id;
}

/// <summary>
/// A CD key: its text and what it encodes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Size = 672)]
public unsafe struct FenbeVo3
{
  public IntPtr m_vtbl;
  public int m_bInitialized;
  public int m_iProduct;
  public int m_iInstallationType;
  public int m_iLanguage;
  public int m_iMajorVersion;
  public int m_iMinorVersion;
  public int m_iSerialNumber;
  public fixed char m_szKey[64];
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Size = 96)]
public unsafe struct TelriRioActivationCode
{
  public IntPtr m_vtbl;
  public fixed char m_szCode[40];
}
