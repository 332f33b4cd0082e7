/*
 * Holds the plug-in identifier as text and as a parsed Guid.
 */
namespace Flamingo
{
  public static class FlamingoIds
  {
    public static string PlugInString => "fd53f8c4-546d-47d1-8820-e66c97645a97";
    public static readonly System.Guid PlugIn = new System.Guid(PlugInString);
  }
}
