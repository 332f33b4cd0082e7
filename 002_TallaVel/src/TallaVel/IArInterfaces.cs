using System;
using System.Runtime.InteropServices;

namespace TallaVel
{
  // The interfaces of the wrapper classes that 001's ArNxtToolkitDotNET64.h.cs does not declare, written like
  // 001's: a read-only view of what the class holds (its getters and its Get/Is/Has/ToXMLString members).
  public interface IArBase
  {
  }

  public interface IArSun : IArBase
  {
    bool On { [return: MarshalAs(UnmanagedType.U1)] get; }
    int Flags { get; }
    float Latitude { get; }
    float Longitude { get; }
    int Date { get; }
    int Time { get; }
    float TimeZone { get; }
    bool DaylightTime { [return: MarshalAs(UnmanagedType.U1)] get; }
    float Azimuth { get; }
    float Altitude { get; }
    float Cloudiness { get; }
    float North { get; }
    float Intensity { get; }
    float Highlight { get; }
    int Channel { get; }
  }

  public interface IArToolkit : IArBase
  {
    string TexturePath { get; }
    MArTempFolder TempFolder { get; }
    bool Archiving { [return: MarshalAs(UnmanagedType.U1)] get; }
  }

  public interface IArView : IArBase
  {
    float WorldAvgLum { get; }
    float MaxLum { get; }
    bool LockToneOp { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool StartRaytracingCalled { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool StopRaytracingCalled { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool IsRaytracing { [return: MarshalAs(UnmanagedType.U1)] get; }
    uint Elapsed { get; }
    int Pass { get; }
    [return: MarshalAs(UnmanagedType.U1)]
    bool GetPixelColor(int x, int y, ref ArNxtColor color, [MarshalAs(UnmanagedType.U1)] bool bAlpha);
    [return: MarshalAs(UnmanagedType.U1)]
    bool GetPixelColor(int x, int y, ref ArNxtColor color);
  }

  public interface IArMesh : IArBase
  {
    int Material { get; }
    ArNxtColor Color { get; }
    MArMapping Mapping { get; }
    bool Visible { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool CastsShadows { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool CastsIndirectSunShadows { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool DontReflectSunOrSky { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool AlphaChannelOn { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool Caustics { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool Thin { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool LuminaireGlow { [return: MarshalAs(UnmanagedType.U1)] get; }
    int Daylight { get; }
    int LightSource { get; }
    int Luminaire { get; }
    int NumVerts { get; }
    int MeshId { get; }
    int FaceCount { get; }
    int Flags { get; }
    int GroupId { get; }
    ArNxt3fPoint Vertex(int index);
    ArNxt3i Face(int index);
  }

  public interface IArMapping : IArBase
  {
    ArNxt3fPoint Origin { get; }
    ArNxt3fVector ZAxis { get; }
    ArNxt3fVector XAxis { get; }
    int Type { get; }
    bool HasMatrix { [return: MarshalAs(UnmanagedType.U1)] get; }
  }

  public partial interface IArMaterialImage : IArImageMap
  {
    float TileX { get; }
    float TileY { get; }
    float OffsetX { get; }
    float OffsetY { get; }
    float Rotation { get; }
    bool BaseColorChannelOn { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool TransparencyColorChannelOn { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool HighlightColorChannelOn { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool HighlightShininessChannelOn { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool HighlightShininessYChannelOn { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool AttenuationChannelOn { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool TranslucencyChannelOn { [return: MarshalAs(UnmanagedType.U1)] get; }
    float Bump { get; }
    float DispZ { get; }
    float Displacement { get; }
    float EdgeLength { get; }
    float NormalMapStrength { get; }
    bool MirrorTilesOn { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool LockAspectRatio { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool InvertedChannels { [return: MarshalAs(UnmanagedType.U1)] get; }
  }

  public interface IArPlant : IArBase
  {
    MArPlantDef PlantDef { get; }
    ArNxt3fPoint Location { get; }
    ArNxt3fVector ZAxis { get; }
    ArNxt3fVector XAxis { get; }
    float Diameter { get; }
    int Season { get; }
    int Group { get; }
    float Prune { get; }
    int Seed { get; }
    float FoliageDensity { get; }
    float BranchDensity { get; }
    int Age { get; }
    bool Topiary { [return: MarshalAs(UnmanagedType.U1)] get; }
    string Name { get; }
    string Lib { get; }
    string ToXMLString([MarshalAs(UnmanagedType.U1)] bool bIncludeHeader);
    string ToXMLString();
  }

  public interface IArPlantDef : IArBase
  {
    string LeafTexture { get; }
    string ShootTexture { get; }
    string BarkTexture { get; }
    string TrunkTexture { get; }
    string FlowerTexture { get; }
    int Age { get; }
    int Flat { get; }
    int BarkBump { get; }
    int NumTrunks { get; }
    int NumRoots { get; }
    float TrunkAngle { get; }
    float TrunkBending { get; }
    float TrunkHorizontal { get; }
    float TrunkHeight { get; }
    float TrunkAngle0 { get; }
    float TrunkSpread { get; }
    float Bending { get; }
    float HorzBending { get; }
    float Crookedness { get; }
    float Angle { get; }
    float FirstBranch { get; }
    float Spacing { get; }
    float Taper { get; }
    float Fullness { get; }
    float Thickness { get; }
    float Scale { get; }
    float BranchLength { get; }
    float Length { get; }
    float SubBending { get; }
    float SubHorizontal { get; }
    float SubSpacing { get; }
    float LeafWidth { get; }
    float LeafLength { get; }
    float LeafSpacing { get; }
    float LeafAngle { get; }
    float LeafUnderside { get; }
    float LeafHighlight { get; }
    float LeafTranslucency { get; }
    int Leaves { get; }
    ArNxt3fVector Eye { get; }
    ArNxt3fVector Target { get; }
    int LeafPattern { get; }
    int LeafFlags { get; }
    int FlowerFlags { get; }
    int ThumbnailSize { get; }
    int Density { get; }
    float Neatness { get; }
    float ShootHorz { get; }
    int FoliageFlags { get; }
    float FlowerWidth { get; }
    float FlowerLength { get; }
    float FlowerSpacing { get; }
    int Flowers { get; }
    int FlowerWhorl { get; }
    DateTime FTLeaf { get; }
    DateTime FTShoot { get; }
    DateTime FTBark { get; }
    DateTime FTTrunk { get; }
    DateTime FTFlower { get; }
    string Link { get; }
    string ToXMLString([MarshalAs(UnmanagedType.U1)] bool bIncludeHeader);
    string ToXMLString();
  }

  public interface IArPlantGen : IArBase
  {
    int ObjectCount { get; }
  }

  public interface IArPlantMesh : IArBase
  {
    int Instance { get; }
    int NumVerts { get; }
    int NumFaces { get; }
    int NumNodes { get; }
    int Order { get; }
    ArNxtColor Color { get; }
    int Texture { get; }
  }

  public interface IArPlantTexture : IArBase
  {
    int Flags { get; }
    float Translucency { get; }
    float Highlight { get; }
    float Underside { get; }
    float Bump { get; }
  }

  public interface IArStdPlantDef : IArPlantDef
  {
  }

  public interface IArConiferPlantDef : IArPlantDef
  {
  }

  public interface IArPalmPlantDef : IArPlantDef
  {
  }

  public interface IArTernaryPlantDef : IArPlantDef
  {
    int MaxOrder { get; }
    int Segs { get; }
    float R0 { get; }
    float L0 { get; }
  }

  public interface IArTernaryPlantOrder : IArBase
  {
    float a1 { get; }
    float a2 { get; }
    float r1 { get; }
    float r2 { get; }
    float e1 { get; }
    float e2 { get; }
    float b { get; }
    float h { get; }
    float p1 { get; }
    float d0 { get; }
    float d1 { get; }
    float d2 { get; }
    float ka1 { get; }
    float c { get; }
    float ar { get; }
    float dr { get; }
    float p { get; }
    float ks { get; }
    float ks1 { get; }
    float e0 { get; }
    int Branches { get; }
    int nSubSegs { get; }
    int nP { get; }
    int Flags { get; }
  }

  public interface IArTempFolder : IArBase
  {
    string Path { get; }
  }

  public interface IArSpinlock : IArBase
  {
  }

  public interface IArRaytraceNotify : IArBase
  {
    int Action { get; }
    uint Elapsed { get; }
    int Pass { get; }
    int Scanline { get; }
  }

  public interface IArNativeImageFile : IArBase
  {
    MArDibSection ArDibSection { get; }
    ArNxt2i Res { get; }
    ArNxt3fVector Eye { get; }
    ArNxt3fVector Viewdir { get; }
    ArNxt3fVector Up { get; }
    float Fov { get; }
    int Projection { get; }
    int Width { get; }
    int Height { get; }
    float Key { get; }
    float White { get; }
    float InvWhite2 { get; }
    float Inv_L_WorldAvg { get; }
    float WhitePoint { get; }
    float L_WorldAvg { get; }
    float MinValue { get; }
    float MaxValue { get; }
    float Samples { get; }
    float MaxDistance { get; }
    float MinDistance { get; }
    float Magnification { get; }
    ArNxt2i Offset { get; }
  }

  public interface IArNativeImageProgress : IArBase
  {
  }

  public interface IArDocScanner : IArBase
  {
  }

  public interface IArXmlNode : IArBase
  {
  }

  public interface IArXmlReader : IArBase
  {
    MArXmlNode GetRootNode();
  }

  public interface IArXmlWriter : IArBase
  {
    string Text([MarshalAs(UnmanagedType.U1)] bool bIncludeHeader);
  }

  public interface ICheckV2Registry
  {
  }
}
