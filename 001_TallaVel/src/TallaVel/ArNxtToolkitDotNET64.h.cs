/*
 * Declares the read-only contracts for a rendering scene: the document with its lighting and
 * background settings, lights, materials, image maps, decals, bitmap sections and a few small
 * descriptors, plus an enum of error codes. Most of these interfaces extend IArBase, and several
 * return other wrappers such as MArMaterial, MArMesh or MArImageMap, so a caller can walk from the
 * document down to individual objects. Every boolean getter and boolean-returning method carries
 * MarshalAs(UnmanagedType.U1), which fixes the value at one byte whenever it is marshaled to or
 * from unmanaged code.
 */
namespace TallaVel
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Microsoft.VisualC;

    #region Interfaces

    /// <summary>
    /// Both members are raw IntPtr values, so a reader has to interpret the memory they point to
    /// itself; the interface carries no size or layout information.
    /// </summary>
    public interface IAR_DIB_INFO
    {
        IntPtr Header { get; }
        IntPtr Colors { get; }
    }

    public interface IArBroadPlantDef : IArBase
    {
        string Type { get; }
    }

    /// <summary>
    /// Unlike most interfaces here, IArDecal does not extend IArBase, so code written against
    /// IArBase cannot take a decal.
    /// </summary>
    public interface IArDecal
    {
        int Projection { get; }
        int Flags { get; }
        float Strength { get; }
        float Bump { get; }
        ArNxt3fPoint Location { get; }
        ArNxt3fVector XAxis { get; }
        ArNxt3fVector YAxis { get; }
        MArMaterial Material { get; }
        float XScale { get; }
        float YScale { get; }
        float ZScale { get; }
        float Radius { get; }
        float CylHeight { get; }
    }

    /// <summary>
    /// Pairs an IntPtr handle and a Bits pointer with the MAR_DIB_INFO wrapper; every member is
    /// get-only, so the interface offers no way to replace the bitmap.
    /// </summary>
    public interface IArDibSection : IArBase
    {
        int Type { get; }
        int Width { get; }
        int Height { get; }
        int Linelen { get; }
        IntPtr hDibSection { get; }
        IntPtr Bits { get; }
        MAR_DIB_INFO DibInfo { get; }
    }

    /// <summary>
    /// Several on/off settings are typed int rather than bool (IndirectLightingOn,
    /// CustomReflectedSkyOn, CustomRefractedSkyOn), so callers must test them numerically instead
    /// of as booleans.
    /// </summary>
    public interface IArDoc : IArBase
    {
        MArSun Sun { get; }
        int IndirectLightingOn { get; }
        /// <summary>
        /// U1 marshals the boolean as a single byte rather than the wider default, so any unmanaged
        /// side must read and write exactly one byte.
        /// </summary>
        bool MonteCarloReflectionsOn { [return: MarshalAs(UnmanagedType.U1)] get; }
        int NumIndirectBounces { get; }
        bool SunOn { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool SkyOn { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool SkyStudioOn { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool LuminairesOn { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool SkyVisibilityOn { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool SkyReflectedOn { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool SoftShadowsOn { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool BlurryReflectionsOn { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool ShadowsOff { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool CustomVisibleSkyOn { [return: MarshalAs(UnmanagedType.U1)] get; }
        int CustomReflectedSkyOn { get; }
        int CustomRefractedSkyOn { get; }
        int RefractiveBounces { get; }
        int ReflectiveBounces { get; }
        int LightsPerPass { get; }
        int SkyType { get; }
        string HdrFilename { get; }
        float HdrRotation { get; }
        float SkyIntensity { get; }
        float HdrIntensity { get; }
        int AmbientType { get; }
        float AmbientMultiplier { get; }
        int Season { get; }
        bool GroundPlaneEnabled { [return: MarshalAs(UnmanagedType.U1)] get; }
        int GroundPlaneMaterial { get; }
        float GroundPlaneElevation { get; }
        bool GroundPlaneAlpha { [return: MarshalAs(UnmanagedType.U1)] get; }

        /// <summary>
        /// Each background getter takes an iWhich selector, so a caller reading one background must
        /// pass the same iWhich value to every call.
        /// </summary>
        int GetBackgroundType(int iWhich);

        float GetBgMultiplier(int iWhich);

        /// <summary>
        /// Returns void and writes the result into the caller's ArNxtColor through ref, so the
        /// caller must supply an existing variable; Index is a second selector alongside iWhich.
        /// </summary>
        void GetBackgroundColor(ref ArNxtColor color, int Index, int iWhich);

        int GetBackgroundColorType(int kWhich);

        float GetGradientAngle(int Index, int iWhich);

        [return: MarshalAs(UnmanagedType.U1)]
        bool GetUseBackgroundImage(int iWhich);

        string GetBackgroundImage(int iWhich);

        int GetBackgroundProjection(int iWhich);

        float GetBgImageAngle(int iIndex, int iWhich);

        float GetBgWidthAngle(int iWhich);

        float GetBgImageRotation(int iWhich);

        float GetBgImageXScale(int iWhich);

        float GetBgImageYScale(int iWhich);

        float GetBgImageXOffset(int iWhich);

        float GetBgImageYOffset(int iWhich);

        string GetBgHdrFilename(int iWhich);

        float GetBgHdrRotation(int iWhich);

        float GetBgHdrIntensity(int iWhich);

        [return: MarshalAs(UnmanagedType.U1)]
        bool GetBgHdrMirrored(int iWhich);

        /// <summary>
        /// RaysCast and NumApparentFaces are long while NumMeshes, NumPrims and NumFaces are int,
        /// so only the first two can report counts above 2,147,483,647.
        /// </summary>
        long RaysCast { get; }
        int NumMeshes { get; }
        int NumPrims { get; }
        int NumFaces { get; }
        long NumApparentFaces { get; }
        int Presets { get; }
        bool AutoDaylightPortalsOn { [return: MarshalAs(UnmanagedType.U1)] get; }
        float ColorBleed { get; }

        float GetBgHdrSaturation(int kWhich);

        int NumGroupMeshes(int iGroup);

        /// <summary>
        /// Takes a group index and a mesh ID; NumGroupMeshes(iGroup) gives the count for the same
        /// group index.
        /// </summary>
        MArMesh QueryMesh(int iGroup, int iMeshID);

        /// <summary>
        /// The overload with bIncludeHeader lets the caller choose whether a header is included;
        /// the parameterless overload gives the caller no control over this.
        /// </summary>
        string ToXMLString([MarshalAs(UnmanagedType.U1)] bool bIncludeHeader);

        string ToXMLString();

        int MaxPass { get; }
        float SkylightSaturation { get; }
        int NumLightingChannels { get; }
        int GlowChannel { get; }
        int SkyChannel { get; }
        int Engine { get; }
        bool NoTransparentAlpha { [return: MarshalAs(UnmanagedType.U1)] get; }
    }

    public interface IArFarm : IArBase
    {
        string FarmFolder { get; }
        string JobFolder { get; }
    }

    /// <summary>
    /// Has the same shape as IArBroadPlantDef, a Type string on top of IArBase, but the two are
    /// distinct interfaces, so an object implementing one cannot be used as the other.
    /// </summary>
    public interface IArGroundcoverPlantDef : IArBase
    {
        string Type { get; }
    }

    public interface IArHdrImage : IArBase
    {
        string FileName { get; }
        int XRes { get; }
        int YRes { get; }
        int Projection { get; }
        float m_Inv_L_WorldAvg { get; }
        float m_White { get; }
        float m_InvWhite2 { get; }
    }

    public interface IArImageMap : IArBase
    {
        bool IsLoaded { [return: MarshalAs(UnmanagedType.U1)] get; }
        string Name { get; }
        string MapName { get; }
        int Height { get; }
        int Width { get; }
        int MaskType { get; }
        bool ReverseMaskOn { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool TransparentMaskOn { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool NoColorMaskOn { [return: MarshalAs(UnmanagedType.U1)] get; }
        ArNxtColor MaskColor { get; }
        float MaskSensitivity { get; }
        float MaskBlur { get; }
        bool HasAlpha { [return: MarshalAs(UnmanagedType.U1)] get; }
        float AlphaMin { get; }
        float AlphaMax { get; }

        /// <summary>
        /// Takes integer pixel coordinates and returns a float rather than a bool, so the mask
        /// value is graded rather than on/off.
        /// </summary>
        float PixelMask(int x, int y);

        bool Embedded { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool Linked { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool LinkResolved { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool LinkInUse { [return: MarshalAs(UnmanagedType.U1)] get; }
        /// <summary>
        /// FileTime is a DateTime, so it can be compared directly with other DateTime values
        /// without converting from a raw file-time number.
        /// </summary>
        DateTime FileTime { get; }
    }

    /// <summary>
    /// IArInstance adds only a color and an int AlternateMaterial to IArBase.
    /// </summary>
    public interface IArInstance : IArBase
    {
        ArNxtColor Color { get; }
        int AlternateMaterial { get; }
    }

    public interface IArLegacyLib
    {
        string Key { get; }
        int ThisNode { get; }
    }

    public interface IArLight : IArBase
    {
        int Geometry { get; }
        int Distribution { get; }
        ArNxt3fPoint Location { get; }
        ArNxt3fVector Direction { get; }
        ArNxt3fPoint Target { get; }
        ArNxt3fVector XAxis { get; }
        float Flux { get; }
        float Watts { get; }
        float ColorTemp { get; }
        ArNxtColor Color { get; }
        bool UseObjectColor { [return: MarshalAs(UnmanagedType.U1)] get; }
        float Beam { get; }
        float Field { get; }
        float Diffuser { get; }
        float Radius { get; }
        float Length { get; }
        float Width { get; }
        int Luminaire { get; }
        string FileName { get; }
        bool On { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool Visible { [return: MarshalAs(UnmanagedType.U1)] get; }
        int Flags { get; }
        int Symmetry { get; }
        int Channel { get; }
        string ToXMLString([MarshalAs(UnmanagedType.U1)] bool bIncludeHeader);
        string ToXMLString();
    }

    /// <summary>
    /// IArMaterial is mostly read-only, but SetBumpStrength and SetBumpScale make it the one
    /// interface here that declares setters.
    /// </summary>
    public interface IArMaterial : IArBase
    {
        string Name { get; }
        bool IsLeaf { [return: MarshalAs(UnmanagedType.U1)] get; }
        int HighlightType { get; }
        float HighlightIntensity { get; }
        float Shininess { get; }
        float ShininessY { get; }
        float Fresnel { get; }
        float Transparency { get; }
        float Translucency { get; }
        float Scattering { get; }
        float Attenuation { get; }
        float Dispersion { get; }
        float DispSaturation { get; }
        float IndexOfRefraction { get; }
        bool ShininessYOn { [return: MarshalAs(UnmanagedType.U1)] get; }
        ArNxtColor Color { get; }
        ArNxtColor HighlightColor { get; }
        /// <summary>
        /// The indexed image members (GetImage, ImageExists, ImageName, TileX, TileY,
        /// MirrorTilesOn) share the iIndex parameter, so a caller can check ImageExists(i) and then
        /// read the other values for the same i.
        /// </summary>
        MArMaterialImage GetImage(int iIndex);

        [return: MarshalAs(UnmanagedType.U1)]
        bool ImageExists(int iIndex);

        string ImageName(int iIndex);

        float TileX(int iIndex);

        float TileY(int iIndex);

        [return: MarshalAs(UnmanagedType.U1)]
        bool MirrorTilesOn(int iIndex);

        bool SandpaperOn { [return: MarshalAs(UnmanagedType.U1)] get; }
        float SandpaperStrength { get; }
        float SandpaperScale { get; }
        ArNxt3fVector SandpaperScaleXYZ { get; }
        bool RubbleOn { [return: MarshalAs(UnmanagedType.U1)] get; }
        float RubbleStrength { get; }
        float RubbleScale { get; }
        ArNxt3fVector RubbleScaleXYZ { get; }
        bool WrinkledOn { [return: MarshalAs(UnmanagedType.U1)] get; }
        float WrinkledStrength { get; }
        float WrinkledScale { get; }
        ArNxt3fVector WrinkledScaleXYZ { get; }
        bool MarbledOn { [return: MarshalAs(UnmanagedType.U1)] get; }
        float MarbledStrength { get; }
        float MarbledScale { get; }
        ArNxt3fVector MarbledScaleXYZ { get; }
        bool PyramidOn { [return: MarshalAs(UnmanagedType.U1)] get; }
        float PyramidStrength { get; }
        float PyramidRotation { get; }
        float PyramidScaleX { get; }
        float PyramidScaleY { get; }
        /// <summary>
        /// The bump setter and getter pairs are keyed by iBumpType: a value stored through
        /// SetBumpStrength(t, f) or SetBumpScale(t, v) is read back through BumpStrength(t) or
        /// BumpScale(t).
        /// </summary>
        void SetBumpStrength(int iBumpType, float f);
        float BumpStrength(int iBumpType);
        void SetBumpScale(int iBumpType, ArNxt3fVector scale);
        ArNxt3fVector BumpScale(int iBumpType);
        int NodeType { get; }
        float Weight { get; }
        float WeightY { get; }
        float Turbulence { get; }
        float Blend { get; }
        float Scale { get; }
        ArNxt3fVector ScaleXYZ { get; }
        float ScaleX { get; }
        float ScaleY { get; }
        float ScaleZ { get; }

        float Angle(int n);

        float Exponent { get; }
        float Offset { get; }
        ArNxt3fPoint VaryOrigin { get; }
        ArNxtColor VaryColor { get; }
        int Veneer { get; }
        float Bump { get; }
        float Lacunarity { get; }
        int Octaves { get; }
        int AbsoluteValue { get; }
        /// <summary>
        /// BlendImage is a method rather than a property, while the Blend flags that follow
        /// (BlendUseImage, BlendUseAlpha, BlendReverseImage, BlendMirrorTiles) are properties.
        /// </summary>
        MArImageMap BlendImage();
        bool BlendUseImage { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool BlendUseAlpha { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool BlendReverseImage { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool BlendMirrorTiles { [return: MarshalAs(UnmanagedType.U1)] get; }
        /// <summary>
        /// Returns the thumbnail as a raw IntPtr and reports its length through the ref iLength
        /// argument, so the caller must pass a variable and use the value written back to it to
        /// bound any read.
        /// </summary>
        IntPtr Thumbnail(ref int iLength);
        int ThumbnailSize { get; }
        uint PtrPath { get; }
        uint PtrLevel { get; }
        int PreviewGeometry { get; }
        float PreviewScale { get; }
        int Template { get; }
        int ReflectiveShader { get; }
        int ReflectiveBounces { get; }
        bool IsDisplaced { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool IsRootMaterial { [return: MarshalAs(UnmanagedType.U1)] get; }
        float Glow { get; }
        bool NoDaylightSource { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool BlurryTransparency { [return: MarshalAs(UnmanagedType.U1)] get; }
        int Type { get; }
        string ToXMLString([MarshalAs(UnmanagedType.U1)] bool bIncludeHeader);
        string ToXMLString();
    }

    #endregion

    #region Enums

    /// <summary>
    /// Values are set explicitly, so the numeric codes stay fixed if members are reordered.
    /// </summary>
    public enum ArNxtError
    {
        /// <summary>
        /// At -200000, this code lies outside the memory range bounded by kMemoryMin and
        /// kMemoryMax.
        /// </summary>
        kNullInputPointer = -200000,
        kMemoryBitmap = -10005,
        kMemoryHdr = -10004,
        kMemoryFrameBuffer = -10003,
        kMemoryModelPrep = -10002,
        kMemoryModel = -10001,
        kMemoryUnspecified = -10000,
        /// <summary>
        /// kMemoryMin (-11000) and kMemoryMax (-10000) bound the memory codes: -10003
        /// (kMemoryFrameBuffer) lies between them, while kBadTriangle (-100) and kUnspecified (0)
        /// do not.
        /// </summary>
        kMemoryMin = -11000,
        kMemoryMax = -10000,
        /// <summary>
        /// kMemoryUnspecified, kMemoryMax and kCatastrophic all equal -10000; C# allows this and
        /// they compare equal, but Enum.ToString on -10000 may return any of the three names.
        /// </summary>
        kCatastrophic = -10000,
        kBadTriangle = -100,
        /// <summary>
        /// Zero is also default(ArNxtError), so an unset field of this type reads as kUnspecified.
        /// </summary>
        kUnspecified = 0
    }

    #endregion
}
