/*
 * Defines integer-backed enums whose values must line up with codes passed to and from the native
 * library, and names that library's file. Each value comes from member order unless set
 * explicitly, so inserting, removing or reordering a member shifts every later value. The trailing
 * comments record the values for several enums.
 */
using System.Security;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Rhino.Display;
using Rhino.Geometry;
using Rhino.Render;

 

partial class UnsafeNativeMethods
{
    /// <summary>
    /// Private, so the class cannot be created from outside; only its nested types are used here.
    /// </summary>
    private UnsafeNativeMethods()
    {
    }

    /// <summary>
    /// Count equals the number of members above it, here 14 for values 0 to 13, so it works as a
    /// length or loop bound but is not a real choice; the same holds for the next three enums.
    /// </summary>
    internal enum FenbeVo3Language
    {
      Undefined,        // 0
      English,          // 1
      Spanish,          // 2
      German,           // 3
      Italian,          // 4
      French,           // 5
      Japanese,         // 6
      ChineseTraditional, // 7
      Korean,           // 8
      Czech,            // 9
      European,         // 10
      Asian,            // 11
      ChineseSimplified,// 12
      Neutral,          // 13
      Count = 14
    }

    internal enum FenbeVo3Product
    {
      Undefined,        // 0
      Rhino,            // 1
      AccuRender,       // 2
      Flamingo,         // 3
      Rhino2,           // 4
      Penguin,          // 5
      Bongo,            // 6
      Brazil,           // 7
      AccuRenderNXt,    // 8
      NXtRenderFarm,    // 9
      MacRhino,         // 10
      Count = 11
    }

    internal enum FenbeVoInstallationType
    {
      Undefined,        // 0
      Commercial,       // 1
      NFR,              // 2
      Educational,      // 3
      Lab,              // 4
      Preview,          // 5
      Beta,             // 6
      BetaLab,          // 7
      Eval,             // 8
      CommercialIngnoreOS, // 9
      NFRLab,           // 10
      Corporate,        // 11
      CorporateNeverLocked, // 12
      LabWithZoo,       // 13
      WelsalioDGA,        // 14
	  Count = 15
    }

    internal enum FenbeVo3ExpirationMethod
    {
      Undefined,        // 0
      NeverExpires,     // 1
      FixedDate,        // 2
      MonthsFromActivation, // 3
      Count = 4
    }

   

    /// <summary>
    /// Visible is 2 here but 0 in the refracted enum below, so values must not be cast from one
    /// enum to the other.
    /// </summary>
    internal enum CArDocReflectedSkyOnMode
    {
      Default,
      Custom,
      Visible
    }

    internal enum CArDocRefractedSkyOnMode
    {
      Visible,
      Custom,
      Sky
    }







    internal enum CArMaterial_PtrPos
    {
      Invalid = -1,
      Root,
      Parent,
      PtrFirstChild,
      PtrSecondChild
    }

    /// <summary>
    /// Empty (also Color, a plain colour leaf) is -1, Marble to AngularBlend take 0 to 7, Invalid
    /// is 8 and Fractal is pinned at 11, so 9 and 10 belong to no member.
    /// </summary>
    internal enum ArMaterialNodeType
    {
      Empty = -1,
      Color = Empty,

      Marble = 0,
      Granite,
      Wood,
      Tile,
      Mask,
      Blend,
      ClearFinish,
      AngularBlend,
      Invalid,

      Fractal = 11
    }










    internal enum CArNativeImageFileWriteFileType
    {
      ExrFile,
      HdrFile,
      EpixFile
    }




    /// <summary>
    /// Values run 0 to 4; the DisplayMode property in FlamingoNativeImageFile maps each one to
    /// DisplayType and throws on anything else.
    /// </summary>
    internal enum CArNativeImageFileDisplayMode
    {
      DisplayImage = 0,
      DisplayImageAndAlpha,
      DisplayAlpha,
      DisplayMaterial,
      DisplayDistance
    }

    /// <summary>
    /// Numbering starts at 1, so 0 names no action; ProgressCallbackHook throws when a converted
    /// value matches none of these four.
    /// </summary>
    internal enum CArNativeImageProgressAction
    {
      Start = 1,
      Update,
      Done,
      Error
    }








    internal enum CArViewExportTo
    {
      Native,
      Hdr,
      Exr
    }








    
    internal enum ArModelFilerProgressAction
    {
      Start = 1,
      Update,
      Done,
      Error
    }
       
    /// <summary>
    /// The explicit 1 and 2 match what plain order gives, so values run 0 to 12, ending with
    /// ArchLightingQuick at 11 and Custom at 12.
    /// </summary>
    internal enum LightingPresets
    { 
      PresetStudio,
      IdLighting = 1,
      IdQuick = 2,
      PresetExteriorDaylight,
      ArchSkyOnly,
      ArchHdr,
      ArchQuick,
      PresetInteriorDaylight,
      ArchInteriorDaylightMedium,
      ArchInteriorDaylightLow,
      PresetArtificial,
      ArchLightingQuick,
      Custom
    }


      internal enum ArDocBackgroundColorType
    {
      BgColor,
      BgImage,
      BgHDRi,
      BgPlanarHdri
    }


    internal enum ArFarmTask
    {
      StartJob,
      WriteSliceFile,
      WriteNumSlices,
      Open,
      Close,
      Render,
      GetSlices,
      ClearDocument,
      LockToneOp,
      WriteNumTasks,
    }


    /// <summary>
    /// Error is -1 although listed last; the other members take 0 to 3 by order.
    /// </summary>
    internal enum kAmbientType
    {
      AmbientNone,
      AmbientExterior,
      AmbientInterior,
      AmbientStudio,
      Error = -1
    }

    internal enum kHdrImageProjection
    {
      kHdrImageFormatUnknown,
      kHdrImageFormatLightProbe,
      kHdrImageFormatEquiRectangular
    };



   

}

/// <summary>
/// Lib holds the file name of the native library; the private constructor keeps the class from
/// being created.
/// </summary>
internal class Import
{
    public const string lib = "Flamingo.Nxt.Toolkit_c.dll";

    private Import()
    {
    }
}
