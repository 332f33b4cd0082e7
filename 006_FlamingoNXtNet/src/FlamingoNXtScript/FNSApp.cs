namespace FlamingoNXtScript
{
  /// <summary>
  /// The object the plug-in hands to scripting tools through GetPlugInObjectInterface. The code
  /// calls no member of it: it is what a script receives when it asks for the plug-in.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  public class FNSApp
  {
  }
}
