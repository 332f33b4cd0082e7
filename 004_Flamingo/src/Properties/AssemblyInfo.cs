using System.Reflection;
using System.Runtime.InteropServices;

// The host knows a plug-in by its assembly Guid: the plug-in id of FlamingoIds.PlugIn.
[assembly: Guid("fd53f8c4-546d-47d1-8820-e66c97645a97")]
[assembly: AssemblyTitle("Flamingo nXt")]
// The version the plug-in logs at load (FlamingoBuildConstants VERSION_STRING).
[assembly: AssemblyVersion("5.5.18353.6521")]
[assembly: AssemblyFileVersion("5.5.18353.6521")]
