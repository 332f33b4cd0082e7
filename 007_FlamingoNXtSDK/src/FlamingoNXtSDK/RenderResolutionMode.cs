/*
 * Enums that describe how render output size is specified: a sizing mode, a unit, and a DPI
 * preset. RenderResolutionDpiValues gives numeric DPI for Display, Draft, Normal and High, names
 * shared with RenderResolutionDpiMode, whose Custom member has no fixed value there.
 */
namespace FlamingoNXtSDK
{
  [System.Runtime.InteropServices.GuidAttribute("DC97F2BA-71F4-4FD0-980A-6DC62E2E6262")]
  [System.Runtime.InteropServices.ComVisible(true)]
  public enum RenderResolutionMode
  {
    Pixels,
    ImageSize,
    ViewportResolution
  }

  [System.Runtime.InteropServices.GuidAttribute("6259DC7B-BBD7-4F4F-B9D3-6F3B0B221D58")]
  [System.Runtime.InteropServices.ComVisible(true)]
  public enum RenderResolutionUnitMode
  {
    Pixels,
    Inches,
    Millimeters
  }

  [System.Runtime.InteropServices.GuidAttribute("507EC9B2-1C91-4CC0-85AA-889E3D623BBC")]
  [System.Runtime.InteropServices.ComVisible(true)]
  public enum RenderResolutionDpiMode
  {
    Custom,
    Display,
    Draft,
    Normal,
    High
  }

  [System.Runtime.InteropServices.GuidAttribute("867ADDB4-F2DB-4EB2-A778-B9BD9078125B")]
  [System.Runtime.InteropServices.ComVisible(true)]
  public enum RenderResolutionDpiValues
  {
    /// <summary>
    /// A cast yields the DPI directly, for example (int)RenderResolutionDpiValues.High is 300.
    /// </summary>
    Display = 72,
    Draft = 100,
    Normal = 150,
    High = 300
  }
}
