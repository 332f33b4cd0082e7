using System;
using System.Runtime.InteropServices;
using Rhino.Display;
using Rhino.Geometry;

/// <summary>
/// The entry points of the native render toolkit (Import.lib), with the signatures their callers
/// use: handles as IntPtr, bools as one byte, strings as UTF-16, and strings handed back through a
/// FlamingoStringWrapper pointer.
/// </summary>
partial class UnsafeNativeMethods
{
  /// <summary>
  /// Every import here uses Cdecl, where the caller clears the arguments off the stack. In a 32-bit
  /// process that must match how the native export was built; on x64 there is one convention and
  /// the setting has no effect. Neither of these two takes a handle.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void AR_FPU_AfterSloppyCall();
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void AR_FPU_BeforeSloppyCall();
  /// <summary>
  /// Each ref Vector3f is passed as a pointer to the caller's own variable, which the native side
  /// fills. The managed layout of each struct has to match the native one field for field.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDecal_Axes(IntPtr pointer, ref Vector3f arg1, ref Vector3f arg2, ref Vector3f arg3);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArDecal_Bump(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArDecal_CylHeight(IntPtr pointer);
  /// <summary>
  /// The caller's IntPtr keeps its value after this call. The caller has to drop or zero it so the
  /// handle is neither used nor released again.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDecal_Delete(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArDecal_Flags(IntPtr pointer);
  /// <summary>
  /// The result is marshalled as one byte (U1). Without MarshalAs the default is a four-byte Win32
  /// BOOL, which would not match a one-byte native bool. With [In, Out], bytes the native side
  /// writes are visible in the array afterwards. length is passed on as given, so it must not
  /// exceed bytes.Length.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArDecal_FromBytes(IntPtr pointer, [In, Out] byte[] bytes, int length);
  /// <summary>
  /// The xml text is handed over as a pointer to UTF-16 characters that is valid only for the
  /// length of the call. The native side has to copy anything it keeps.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArDecal_FromXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string xml);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDecal_Location(IntPtr pointer, ref Point3f location);
  /// <summary>
  /// The new handle is a plain IntPtr, not a SafeHandle, so nothing releases it automatically;
  /// CArDecal_Delete is the matching release.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArDecal_New(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArDecal_Projection(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArDecal_Radius(IntPtr pointer);
  /// <summary>
  /// The vectors go in by value here and come back by ref in CArDecal_Axes. The setter copies them
  /// in; the getter has them written into the caller's variables.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDecal_SetAxes(IntPtr pointer, Vector3f arg1, Vector3f arg2, Vector3f arg3);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDecal_SetBump(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDecal_SetCylHeight(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDecal_SetFlags(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDecal_SetFlagsOn(IntPtr pointer, int arg1, int arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDecal_SetLocation(IntPtr pointer, Point3f value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDecal_SetProjection(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDecal_SetRadius(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDecal_SetStrength(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDecal_SetUVConstraints(IntPtr pointer, float arg1, float arg2, float arg3, float arg4);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDecal_SetXScale(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDecal_SetYScale(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArDecal_Strength(IntPtr pointer);
  /// <summary>
  /// stringHolder points at a FlamingoStringWrapper that the native side writes the text into. The
  /// text is read from the wrapper after the call. includeHeader crosses as one byte.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDecal_ToXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool includeHeader, IntPtr stringHolder);
  /// <summary>
  /// Returns a writer handle of the kind the CArXmlWriter_ entry points take.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArDecal_ToXmlWriter(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool compress);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDecal_XAxis(IntPtr pointer, ref Vector3f xAxis);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArDecal_XScale(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDecal_YAxis(IntPtr pointer, ref Vector3f yAxis);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArDecal_YScale(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDecal_ZAxis(IntPtr pointer, ref Vector3f zAxis);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDibSection_Delete(IntPtr pointer);
  /// <summary>
  /// The index is an unsigned 32-bit value and the bit value 16 bits wide. CArDibSection_SetBit
  /// uses the same widths, so values read here can be written back unchanged.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern ushort CArDibSection_GetBit(IntPtr pointer, uint arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArDibSection_HBitmap(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArDibSection_Linelen(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArDibSection_New(int arg0, int arg1, IntPtr arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDibSection_SetBit(IntPtr pointer, uint arg1, ushort arg2);
  /// <summary>
  /// ref, not out, so C# requires both ints to be assigned before the call.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDibSection_Size(IntPtr pointer, ref int arg1, ref int arg2);
  /// <summary>
  /// The int results of the CArDoc_ Add and New calls come back as plain numbers; the native
  /// meaning of each number is not checked here.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArDoc_AddDaylight(IntPtr pointer, IntPtr arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArDoc_AddLight(IntPtr pointer, IntPtr arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDoc_Delete(IntPtr pointer);
  /// <summary>
  /// The bool argument crosses as one byte, matching the U1 result of CArDoc_IsGroundPlaneEnabled.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDoc_EnableGroundPlane(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArDoc_Engine(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArDoc_FromBytes(IntPtr pointer, [In, Out] byte[] bytes, int length);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArDoc_FromXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string xml);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArDoc_GetGroundPlaneAlpha(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArDoc_GetGroundPlaneElevation(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArDoc_GetSkyIntensity(IntPtr pointer);
  /// <summary>
  /// The int pair behind SkyProperties.On. That property treats any positive result as on and
  /// writes only 1 or 0.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArDoc_GetSkyOn(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArDoc_GetSunOn(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArDoc_IsGroundPlaneEnabled(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDoc_LoadAllMaterials(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArDoc_MakePlant(IntPtr pointer, IntPtr arg1, IntPtr arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArDoc_New(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArDoc_NewGroup(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArDoc_NewMaterial(IntPtr pointer, IntPtr arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArDoc_NewMesh(IntPtr pointer);
  /// <summary>
  /// Face, mesh, primitive and ray counts come back as long, which is 64 bits in C# on every
  /// platform. The native return type must be 64 bits wide as well.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern long CArDoc_NumApparentFaces(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern long CArDoc_NumFaces(IntPtr pointer);
  /// <summary>
  /// Light, channel and material counts come back as 32-bit ints, unlike the long face and mesh
  /// counts.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArDoc_NumLightingChannels(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArDoc_NumLights(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArDoc_NumMaterials(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern long CArDoc_NumMeshes(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern long CArDoc_NumPrims(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArDoc_Prep(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern long CArDoc_RaysCast(IntPtr pointer);
  /// <summary>
  /// The path goes in as UTF-16 and the result is a one-byte bool.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArDoc_ReadFile(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1);
  /// <summary>
  /// The lighting-scheme and model calls return an int rather than a bool; callers read the number
  /// as it comes.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArDoc_ReadLightingScheme(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArDoc_ReadModel(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1, IntPtr arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDoc_RemoveAllGeometry(IntPtr pointer);
  /// <summary>
  /// Color4f is copied into the call by value. Background.BottomColor calls this for the visible
  /// channel only.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDoc_SetBackgroundColor(IntPtr pointer, Color4f value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDoc_SetEngine(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDoc_SetGroundPlaneAlpha(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDoc_SetGroundPlaneElevation(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDoc_SetGroundPlaneMapping(IntPtr pointer, IntPtr value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDoc_SetGroundPlaneMaterial(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDoc_SetMaterial(IntPtr pointer, int arg1, IntPtr arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDoc_SetNumLightingChannels(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDoc_SetSkyIntensity(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDoc_SetSkyOn(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDoc_SetSunOn(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArDoc_Sun(IntPtr pointer);
  /// <summary>
  /// fileName is UTF-16 and compressed is one byte; both are only read during the call.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArDoc_ToFile(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string fileName, [MarshalAs(UnmanagedType.U1)] bool compressed);
  /// <summary>
  /// Writes the document's XML into the FlamingoStringWrapper at stringHolder, like the other
  /// ToXmlString calls.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArDoc_ToXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool includeHeader, IntPtr stringHolder);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArDoc_ToXmlWriter(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool compress);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArDoc_WriteLightingScheme(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArDoc_WriteModel(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1, IntPtr arg2);
  /// <summary>
  /// CArFarm_ calls take the farm handle from CArFarm_New, not a document handle.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArFarm_CreateJobFolder(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1, IntPtr arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArFarm_Delete(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArFarm_Folder(IntPtr pointer, IntPtr arg1, [MarshalAs(UnmanagedType.U1)] bool arg2);
  /// <summary>
  /// Takes no parent handle, unlike most _New calls here. CArFarm_Delete is the matching release.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArFarm_New();
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArFarm_SetFolder(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1, [MarshalAs(UnmanagedType.U1)] bool arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArFarm_StartJobInFolder(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1, [MarshalAs(UnmanagedType.LPWStr)] string arg2);
  /// <summary>
  /// Five ints go in by value and one int comes back; nothing here names or checks them.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArFarm_StartJobOn(IntPtr pointer, int arg1, int arg2, int arg3, int arg4, int arg5);
  /// <summary>
  /// ArFarmTask crosses as its underlying integer type, so its size must match the native
  /// parameter.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArFarm_Task(IntPtr pointer, ArFarmTask arg1, int arg2, int arg3);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArFarm_TaskReadDataFile(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1);
  /// <summary>
  /// Both trailing bools cross as one byte each.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArFarm_TaskSaveFile(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1, [MarshalAs(UnmanagedType.U1)] bool arg2, [MarshalAs(UnmanagedType.U1)] bool arg3);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArFarm_WriteModelFile(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1, IntPtr arg2, IntPtr arg3, IntPtr arg4);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArFarm_WriteViewFile(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1, IntPtr arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArHdrImage_Delete(IntPtr pointer);
  /// <summary>
  /// The colour at the given pair of ints is written into the caller's Color4f through its pointer.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArHdrImage_GetColor(IntPtr pointer, int arg1, int arg2, ref Color4f arg3);
  /// <summary>
  /// Enum results arrive as raw integers. A value the native side returns that no member names
  /// still casts to the enum without error.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern kHdrImageProjection CArHdrImage_GetProjection(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArHdrImage_GetRes(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool arg1);
  /// <summary>
  /// Init returns an int for the image path it is given. The path text is valid only during the
  /// call.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArHdrImage_Init(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArHdrImage_New(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArImageMap_AlphaMax(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArImageMap_AlphaMin(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArImageMap_Delete(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArImageMap_Embedded(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArImageMap_FromBytes(IntPtr pointer, [In, Out] byte[] bytes, int length);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArImageMap_FromXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string xml);
  /// <summary>
  /// The index chooses which string is read. The text comes back through the holder, as with the
  /// ToXmlString calls.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArImageMap_GetString(IntPtr pointer, int index, IntPtr stringHolder);
  /// <summary>
  /// These flags come back as int, not bool. The native side may return any number, and callers
  /// compare it rather than test a bool.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArImageMap_HasAlpha(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArImageMap_Height(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArImageMap_Init(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArImageMap_IsLoaded(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArImageMap_Linked(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArImageMap_LinkInUse(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArImageMap_LinkResolved(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArImageMap_MaskBlur(IntPtr pointer);
  /// <summary>
  /// The mask colour is written into the caller's Color4f; its setter takes one by value.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArImageMap_MaskColor(IntPtr pointer, ref Color4f maskColor);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArImageMap_MaskSensitivity(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArImageMap_MaskType(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArImageMap_New(IntPtr pointer);
  /// <summary>
  /// Four separate byte variables are passed by pointer, and each receives one value.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArImageMap_Pixel(IntPtr pointer, int arg1, int arg2, ref byte arg3, ref byte arg4, ref byte arg5, ref byte arg6);
  /// <summary>
  /// PixelColor writes into a MeshFace through its pointer. The native side writes as many bytes as
  /// its own struct holds, so MeshFace's layout has to match.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArImageMap_PixelColor(IntPtr pointer, int arg1, int arg2, ref MeshFace arg3);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArImageMap_PixelMask(IntPtr pointer, int arg1, int arg2);
  /// <summary>
  /// The reverse and transparent mask flags use one-byte bools both ways, unlike the int flags
  /// around them.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArImageMap_ReverseMaskOn(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArImageMap_SetAlphaMax(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArImageMap_SetAlphaMin(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArImageMap_SetEmbedded(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArImageMap_SetLinked(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArImageMap_SetMaskBlur(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArImageMap_SetMaskColor(IntPtr pointer, Color4f value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArImageMap_SetMaskSensitivity(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArImageMap_SetMaskType(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArImageMap_SetReverseMaskOn(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArImageMap_SetTransparentMaskOn(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool value);
  /// <summary>
  /// The ToFile calls share one shape: UTF-16 file name, one-byte compressed flag, and a one-byte
  /// bool result.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArImageMap_ToFile(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string fileName, [MarshalAs(UnmanagedType.U1)] bool compressed);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArImageMap_ToXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool includeHeader, IntPtr stringHolder);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArImageMap_ToXmlWriter(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool compress);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArImageMap_TransparentMaskOn(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArImageMap_Width(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArInstance_Color(IntPtr pointer, ref Color4f color);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArInstance_Delete(IntPtr pointer);
  /// <summary>
  /// Both Transforms are passed by reference, so the native side reads the caller's 4×4 double
  /// matrices in place rather than a copy. The ref also lets it write to them.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArInstance_Init(IntPtr pointer, IntPtr arg1, int arg2, int arg3, ref Transform arg4, ref Transform arg5);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArInstance_Material(IntPtr pointer, int arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArInstance_New(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArInstance_SetColor(IntPtr pointer, Color4f value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArInstance_SetMaterial(IntPtr pointer, int arg1, int arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArLight_Beam(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArLight_Channel(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_Color(IntPtr pointer, ref Color4f color);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_Delete(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_Direction(IntPtr pointer, ref Vector3f direction);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArLight_Distribution(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArLight_Flags(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArLight_Flux(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArLight_FromBytes(IntPtr pointer, [In, Out] byte[] bytes, int length);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArLight_FromXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string xml);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArLight_Geometry(IntPtr pointer);
  /// <summary>
  /// Light strings are read by index through a holder and written by index with CArLight_SetString.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_GetString(IntPtr pointer, int index, IntPtr stringHolder);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArLight_Length(IntPtr pointer);
  /// <summary>
  /// The goniometry path is read during the call only.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArLight_LoadGoniometry(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_Location(IntPtr pointer, ref Point3f location);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArLight_Luminaire(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArLight_New(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArLight_Radius(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_SetBeam(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_SetChannel(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_SetColor(IntPtr pointer, Color4f value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_SetDirection(IntPtr pointer, Vector3f value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_SetDistribution(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_SetFlags(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_SetFlux(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_SetGeometry(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_SetLength(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_SetLocation(IntPtr pointer, Point3f value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_SetRadius(IntPtr pointer, float value);
  /// <summary>
  /// The value is UTF-16 text valid only during the call; an index picks the slot.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_SetString(IntPtr pointer, int index, [MarshalAs(UnmanagedType.LPWStr)] string value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_SetUseObjectColor(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_SetWidth(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_SetXAxis(IntPtr pointer, Vector3f value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArLight_ToFile(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string fileName, [MarshalAs(UnmanagedType.U1)] bool compressed);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_ToXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool includeHeader, IntPtr stringHolder);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArLight_ToXmlWriter(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool compress);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArLight_UseObjectColor(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArLight_Width(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArLight_XAxis(IntPtr pointer, ref Vector3f xAxis);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMapping_Delete(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMapping_HasMatrix(IntPtr pointer);
  /// <summary>
  /// Points and vectors are copied in by value, and the two ints pass as given. The int result is
  /// returned unchecked.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMapping_Init(IntPtr pointer, int arg1, Point3f arg2, Vector3f arg3, Vector3f arg4, Point3f arg5, int arg6);
  /// <summary>
  /// The whole Transform is written into the caller's variable through its pointer.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMapping_Matrix(IntPtr pointer, ref Transform matrix);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArMapping_New(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMapping_Origin(IntPtr pointer, ref Point3f origin);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMapping_Type(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMapping_XAxis(IntPtr pointer, ref Vector3f xAxis);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMapping_ZAxis(IntPtr pointer, ref Vector3f zAxis);
  /// <summary>
  /// Angle getters and setters carry an int index next to the value. The setter takes the float
  /// first and the index second.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_Angle(IntPtr pointer, int arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_Attenuation(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_AverageColor(IntPtr pointer, ref Color4f averageColor);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_Blend(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_BlendImage(IntPtr pointer, IntPtr arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_BlendMirrorTiles(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_BlendReverseImage(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_BlendUseAlpha(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_BlendUseImage(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_BlurryTransparency(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_CollapseNode(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_Color(IntPtr pointer, ref Color4f color);
  /// <summary>
  /// ArMaterialNodeType crosses as its underlying integer, as does the CArMaterial_NodeType result.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_CreateNode(IntPtr pointer, ArMaterialNodeType arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_Delete(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_Dispersion(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_DispSaturation(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_EditorTemplate(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_Fresnel(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArMaterial_FromBytes(IntPtr pointer, [In, Out] byte[] bytes, int length);
  /// <summary>
  /// Takes only a path and returns a new material handle; no document handle is involved.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArMaterial_FromFile([MarshalAs(UnmanagedType.LPWStr)] string arg0);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArMaterial_FromXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string xml);
  /// <summary>
  /// The int picks the image and the IntPtr receives its name.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_GetImageName(IntPtr pointer, int arg1, IntPtr arg2);
  /// <summary>
  /// Two ref uints, both of which must be assigned before the call.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_GetMaterialTreePtr(IntPtr pointer, ref uint arg1, ref uint arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_GetString(IntPtr pointer, int index, IntPtr stringHolder);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_Glow(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_HighlightColor(IntPtr pointer, ref Color4f highlightColor);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_HighlightIntensity(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_HighlightType(IntPtr pointer);
  /// <summary>
  /// The IntPtr and int go in by value; the void result gives no sign of success.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_Image(IntPtr pointer, IntPtr arg1, int arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_ImageExists(IntPtr pointer, int arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_IndexOfRefraction(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_IsLeaf(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_MarbledOn(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_MarbledScaleXYZ(IntPtr pointer, ref Point3f marbledScaleXYZ);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_MarbledStrength(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArMaterial_New(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern ArMaterialNodeType CArMaterial_NodeType(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_Offset(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_PreviewScale(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_PyramidOn(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_PyramidRotation(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_PyramidScaleX(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_PyramidScaleY(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_PyramidStrength(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_ReflectiveShader(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_RubbleOn(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_RubbleScaleXYZ(IntPtr pointer, ref Point3f rubbleScaleXYZ);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_RubbleStrength(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_SandpaperOn(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SandpaperScaleXYZ(IntPtr pointer, ref Point3f sandpaperScaleXYZ);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_SandpaperStrength(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_ScaleXYZ(IntPtr pointer, ref Point3f scaleXYZ);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_Scattering(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetAngle(IntPtr pointer, float arg1, int arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetAttenuation(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetBlend(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetBlendImage(IntPtr pointer, IntPtr value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetBlendMirrorTiles(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetBlendReverseImage(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetBlendUseAlpha(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetBlendUseImage(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetBlurryTransparency(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetColor(IntPtr pointer, Color4f value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetDispersion(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetDispSaturation(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetEditorTemplate(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetFresnel(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetGlow(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetHighlightColor(IntPtr pointer, Color4f value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetHighlightIntensity(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetHighlightType(IntPtr pointer, int value);
  /// <summary>
  /// The int argument picks the image slot and the IntPtr supplies the image. The int result comes
  /// back unchecked.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_SetImage(IntPtr pointer, int arg1, IntPtr arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetIndexOfRefraction(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetMarbledOn(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetMarbledScaleXYZ(IntPtr pointer, Point3f value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetMarbledStrength(IntPtr pointer, float value);
  /// <summary>
  /// CArMaterial_PtrPos is copied into the call whole, so its managed layout must match the native
  /// struct.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_SetMaterialTreePtr(IntPtr pointer, CArMaterial_PtrPos value);
  /// <summary>
  /// The level and path go in as two uints, the same widths GetMaterialTreePtr hands back.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_SetMaterialTreePtrLevelAndPath(IntPtr pointer, uint arg1, uint arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetOffset(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetPreviewScale(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetPyramidOn(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetPyramidRotation(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetPyramidScaleX(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetPyramidScaleY(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetPyramidStrength(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetReflectiveShader(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetRubbleOn(IntPtr pointer, int value);
  /// <summary>
  /// Unlike SetScaleXYZ and SetMarbledScaleXYZ, which take a Point3f, the rubble, sandpaper and
  /// wrinkled scales are set as three floats. They are still read back through a Point3f.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetRubbleScaleXYZ(IntPtr pointer, float arg1, float arg2, float arg3);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetRubbleStrength(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetSandpaperOn(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetSandpaperScaleXYZ(IntPtr pointer, float arg1, float arg2, float arg3);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetSandpaperStrength(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetScaleXYZ(IntPtr pointer, Point3f value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetScattering(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetShininess(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetSpecifyTransColor(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetString(IntPtr pointer, int index, [MarshalAs(UnmanagedType.LPWStr)] string value);
  /// <summary>
  /// The thumbnail bytes go in with their count as a separate int, which must not exceed the
  /// array's length.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetThumbnail(IntPtr pointer, [In, Out] byte[] arg1, int arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetTransColor(IntPtr pointer, Color4f value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetTranslucency(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetTransparency(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetTurbulence(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetVaryColor(IntPtr pointer, Color4f value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetVaryOrigin(IntPtr pointer, Point3f value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetVeneer(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetWeight(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetWeightY(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetWrinkledOn(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetWrinkledScaleXYZ(IntPtr pointer, float arg1, float arg2, float arg3);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_SetWrinkledStrength(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_Shininess(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_SpecifyTransColor(IntPtr pointer);
  /// <summary>
  /// The bytes stay in native memory. A managed copy needs the count that comes back in length.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArMaterial_ThumbnailBytes(IntPtr pointer, ref int length);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArMaterial_ToFile(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string fileName, [MarshalAs(UnmanagedType.U1)] bool compressed);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_ToXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool includeHeader, IntPtr stringHolder);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArMaterial_ToXmlWriter(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool compress);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_TransColor(IntPtr pointer, ref Color4f transColor);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_Translucency(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_Transparency(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_Turbulence(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_VaryColor(IntPtr pointer, ref Color4f varyColor);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_VaryOrigin(IntPtr pointer, ref Point3f varyOrigin);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_Veneer(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_Weight(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_WeightY(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterial_WrinkledOn(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterial_WrinkledScaleXYZ(IntPtr pointer, ref Point3f wrinkledScaleXYZ);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterial_WrinkledStrength(IntPtr pointer);
  /// <summary>
  /// Four bytes are read and written through their pointers, and a float comes back.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterialImage_ApplyMask(IntPtr pointer, ref byte arg1, ref byte arg2, ref byte arg3, ref byte arg4);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterialImage_AttenuationChannelOn(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterialImage_BaseColorChannelOn(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterialImage_Bump(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_Delete(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterialImage_Displacement(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterialImage_DispZ(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterialImage_EdgeLength(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArMaterialImage_FromBytes(IntPtr pointer, [In, Out] byte[] bytes, int length);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArMaterialImage_FromXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string xml);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterialImage_HighlightColorChannelOn(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterialImage_HighlightIntensityChannelOn(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterialImage_HighlightShininessChannelOn(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterialImage_HighlightShininessYChannelOn(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterialImage_InvertedChannels(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterialImage_LockAspectRatio(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterialImage_MappingChannel(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterialImage_MapType(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterialImage_MirrorTilesOn(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArMaterialImage_New(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterialImage_NormalMapStrength(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterialImage_OffsetX(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterialImage_OffsetY(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterialImage_Rotation(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetAttenuationChannelOn(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetBaseColorChannelOn(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetBump(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetDisplacement(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetDispZ(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetEdgeLength(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetHighlightColorChannelOn(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetHighlightIntensityChannelOn(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetHighlightShininessChannelOn(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetHighlightShininessYChannelOn(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetInvertedChannels(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetLockAspectRatio(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetMappingChannel(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetMapType(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetMirrorTilesOn(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetNormalMapStrength(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetOffsetX(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetOffsetY(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetRotation(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetStrength(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetTileX(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetTileY(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetTranslucencyChannelOn(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetTransparencyChannelOn(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_SetTransparencyColorChannelOn(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterialImage_Strength(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterialImage_TileX(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArMaterialImage_TileY(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMaterialImage_ToXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool includeHeader, IntPtr stringHolder);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArMaterialImage_ToXmlWriter(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool compress);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterialImage_TranslucencyChannelOn(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterialImage_TransparencyChannelOn(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMaterialImage_TransparencyColorChannelOn(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMesh_AddDecal(IntPtr pointer, IntPtr arg1);
  /// <summary>
  /// MeshFace crosses by value as its four ints.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMesh_AddFace(IntPtr pointer, MeshFace arg1);
  /// <summary>
  /// The Point3f goes by value. The normal, both Point2f and the last Point3f go by ref, so each
  /// has to be a variable of the caller's.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMesh_AddVertexF(IntPtr pointer, int arg1, Point3f arg2, ref Vector3f arg3, ref Point2f arg4, ref Point2f arg5, ref Point3f arg6);
  /// <summary>
  /// Four scalars go in by value and an int comes back.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMesh_AddVertexTC(IntPtr pointer, int arg1, int arg2, float arg3, float arg4);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMesh_AlphaChannelOn(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMesh_Begin(IntPtr pointer, int arg1, int arg2, int arg3, int arg4);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMesh_CastsIndirectSunShadows(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMesh_CastsShadows(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMesh_Caustics(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMesh_DontReflectSunOrSky(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMesh_End(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMesh_FaceCount(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMesh_SetAlphaChannelOn(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMesh_SetCastsIndirectSunShadows(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMesh_SetCastsShadows(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMesh_SetCaustics(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMesh_SetDaylight(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMesh_SetDontReflectSunOrSky(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMesh_SetGroundCover(IntPtr pointer, IntPtr value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMesh_SetLightSource(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMesh_SetLuminaire(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMesh_SetLuminaireGlow(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMesh_SetMapping(IntPtr pointer, IntPtr value);
  /// <summary>
  /// The two ints go in as given, and the int result is returned unchecked.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMesh_SetMappingChannelId(IntPtr pointer, int arg1, int arg2);
  /// <summary>
  /// The material index and Color4f are both copied in by value.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMesh_SetMaterial(IntPtr pointer, int arg1, Color4f arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMesh_SetThin(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArMesh_SetVisible(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMesh_Thin(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArMesh_Visible(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArModelFilerProgress_Delete(IntPtr pointer);
  /// <summary>
  /// The Guid crosses by value as its 16 bytes.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArModelFilerProgress_New(Guid arg0);
  /// <summary>
  /// The callback is set with no handle, so it serves the whole process. The native side keeps only
  /// a function pointer. The managed delegate must stay referenced, for example in a static field,
  /// for as long as it may be called; otherwise the garbage collector can reclaim it and the next
  /// call goes through a dead pointer.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArModelFilerProgress_SetUpdateCallback(Flamingo.Render.FileProgress.UpdateProgressCallback arg0);
  /// <summary>
  /// The apparent face count comes back as long, while CArNativeImageFile_Faces returns an int.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern long CArNativeImageFile_ApparentFaces(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArNativeImageFile_ChannelMultiplier(IntPtr pointer, int arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArNativeImageFile_ChannelOn(IntPtr pointer, int arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArNativeImageFile_Channels(IntPtr pointer);
  /// <summary>
  /// Color and Lum fill the caller's Color4f through its pointer and report success as a one-byte
  /// bool.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArNativeImageFile_Color(IntPtr pointer, int arg1, int arg2, ref Color4f arg3);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArNativeImageFile_Delete(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArNativeImageFile_Display(IntPtr pointer, int arg1);
  /// <summary>
  /// The IntPtr and int go in by value and an int comes back.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArNativeImageFile_DisplayInDibSection(IntPtr pointer, IntPtr arg1, int arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArNativeImageFile_DisplayInDibWindow(IntPtr pointer, IntPtr arg1, int arg2);
  /// <summary>
  /// The display mode crosses as the enum's underlying integer in both directions.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern CArNativeImageFileDisplayMode CArNativeImageFile_DisplayMode(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArNativeImageFile_Faces(IntPtr pointer);
  /// <summary>
  /// Brightness, burn and saturation are read through ref floats but set by value.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArNativeImageFile_GetBrightness(IntPtr pointer, ref float brightness);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArNativeImageFile_GetBurn(IntPtr pointer, ref float burn);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArNativeImageFile_GetRes(IntPtr pointer, ref int arg1, ref int arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArNativeImageFile_GetSaturation(IntPtr pointer, ref float saturation);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArNativeImageFile_Lum(IntPtr pointer, int arg1, int arg2, ref Color4f arg3);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArNativeImageFile_Magnification(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArNativeImageFile_Meter(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArNativeImageFile_New(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArNativeImageFile_OffsetXY(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArNativeImageFile_Passes(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArNativeImageFile_RawPixelColor(IntPtr pointer, int arg1, int arg2, [MarshalAs(UnmanagedType.U1)] bool arg3, ref Color4f arg4);
  /// <summary>
  /// The ProgressCallback is passed per call. The argument keeps the delegate alive only until the
  /// call returns.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArNativeImageFile_Read(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1, Flamingo.FlamingoNativeImageFile.ProgressCallback arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArNativeImageFile_SetBrightness(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArNativeImageFile_SetBurn(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArNativeImageFile_SetChannelMultiplier(IntPtr pointer, int arg1, float arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArNativeImageFile_SetChannelOn(IntPtr pointer, int arg1, int arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArNativeImageFile_SetDisplayMode(IntPtr pointer, CArNativeImageFileDisplayMode value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArNativeImageFile_SetMagnification(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArNativeImageFile_SetOffsetXY(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool arg1, int arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArNativeImageFile_SetSaturation(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArNativeImageFile_Write(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1, Flamingo.FlamingoNativeImageFile.ProgressCallback arg2);
  /// <summary>
  /// The bool crosses as one byte and the file type as the enum's underlying integer.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArNativeImageFile_WriteFile(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1, [MarshalAs(UnmanagedType.U1)] bool arg2, CArNativeImageFileWriteFileType arg3);
  /// <summary>
  /// The distance is written into the caller's float, and a one-byte bool reports the result.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArNativeImageFile_zBufferDistance(IntPtr pointer, int arg1, int arg2, ref float arg3);
  /// <summary>
  /// The int-to-enum conversion happens on the native side.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern CArNativeImageProgressAction CArNativeImageProgressAction_FromInt(int arg0);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlant_Delete(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArPlant_FromBytes(IntPtr pointer, [In, Out] byte[] bytes, int length);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArPlant_FromXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string xml);
  /// <summary>
  /// The IntPtr goes in by value and an int comes back.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArPlant_Generate(IntPtr pointer, IntPtr arg1);
  /// <summary>
  /// The wireframe delegate is passed for this call only. If the native side kept it past the
  /// return, the caller would have to keep it referenced, as for the set-once callbacks.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArPlant_GenLegacyWireframe(IntPtr pointer, Flamingo.Geometry.Plant.PlantGenerateLegacyWireframeDelegate arg1, IntPtr arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlant_GetString(IntPtr pointer, int index, IntPtr stringHolder);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArPlant_Init(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1);
  /// <summary>
  /// The plant definition arrives as UTF-16 XML text that is valid only during the call.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArPlant_InitFormPlantDefXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArPlant_New(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArPlant_NewWithDoc(IntPtr pointer);
  /// <summary>
  /// Returns a handle from the plant; no matching release is called on it here.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArPlant_PlantDef(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArPlant_Prune(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArPlant_Season(IntPtr pointer);
  /// <summary>
  /// Both axes are copied in by value.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlant_SetAxes(IntPtr pointer, Vector3f arg1, Vector3f arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlant_SetBranchDensity(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlant_SetFoliageDensity(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlant_SetLocation(IntPtr pointer, Point3f value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlant_SetPrune(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlant_SetSeason(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlant_SetSeed(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlant_SetString(IntPtr pointer, int index, [MarshalAs(UnmanagedType.LPWStr)] string value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlant_SetTopiary(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArPlant_Topiary(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlant_ToXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool includeHeader, IntPtr stringHolder);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArPlant_ToXmlWriter(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool compress);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlantDef_Create(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlantDef_Delete(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArPlantDef_FromBytes(IntPtr pointer, [In, Out] byte[] bytes, int length);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArPlantDef_FromXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string xml);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArPlantDef_New(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArPlantDef_Scale(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlantDef_SetScale(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArPlantDef_ToFile(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string fileName, [MarshalAs(UnmanagedType.U1)] bool compressed);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlantDef_ToXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool includeHeader, IntPtr stringHolder);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArPlantDef_ToXmlWriter(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool compress);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArPlantGen_BeginBlock(IntPtr pointer, int arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArPlantGen_BeginPlant(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlantGen_Delete(IntPtr pointer);
  /// <summary>
  /// Two ref floats, which must be assigned before the call.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlantGen_Dim(IntPtr pointer, ref float arg1, ref float arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArPlantGen_EndBlock(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArPlantGen_EndPlant(IntPtr pointer);
  /// <summary>
  /// Two IntPtrs go in and an int comes back.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArPlantGen_Generate(IntPtr pointer, IntPtr arg1, IntPtr arg2);
  /// <summary>
  /// The id is unsigned; cast to int, values above int.MaxValue turn negative.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern uint CArPlantGen_Id(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArPlantGen_New(IntPtr pointer);
  /// <summary>
  /// These five setters follow the rule above: process-wide, with the delegate held on the managed
  /// side for as long as it may be called.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlantGen_SetBeginBlockProc(Flamingo.Geometry.PlantGeneration.PlantGenIntIntCallback arg0);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlantGen_SetBeginPlantProc(Flamingo.Geometry.PlantGeneration.PlantGenIntCallback arg0);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlantGen_SetEndBlockProc(Flamingo.Geometry.PlantGeneration.PlantGenIntCallback arg0);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlantGen_SetEndPlantProc(Flamingo.Geometry.PlantGeneration.PlantGenIntCallback arg0);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlantGen_SetMeshProc(Flamingo.Geometry.PlantGeneration.PlantGenMeshIntCallback arg0);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlantMesh_Face(IntPtr pointer, int arg1, ref MeshFace arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArPlantMesh_NumFaces(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArPlantMesh_NumVerts(IntPtr pointer);
  /// <summary>
  /// The point, normal and two floats are all written through pointers to the caller's variables.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArPlantMesh_Vert(IntPtr pointer, int arg1, ref Point3f arg2, ref Vector3f arg3, ref float arg4, ref float arg5);
  /// <summary>
  /// These take nothing, so each result is one process-wide value, not tied to any view.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArRaytraceNotify_ActionAbnormalTerm();
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArRaytraceNotify_ActionDone();
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArRaytraceNotify_ActionPassComplete();
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArRaytraceNotify_ActionResume();
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArRaytraceNotify_ActionStart();
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArRaytraceNotify_ActionUpdate();
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArSun_Altitude(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArSun_Azimuth(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArSun_Channel(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArSun_Cloudiness(IntPtr pointer);
  /// <summary>
  /// Date and time travel as ints and the time zone as a float.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArSun_Date(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArSun_DaylightTime(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArSun_Flags(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArSun_Highlight(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArSun_Init(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArSun_Intensity(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArSun_Latitude(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArSun_Longitude(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArSun_North(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArSun_SetAltitude(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArSun_SetAzimuth(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArSun_SetChannel(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArSun_SetCloudiness(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArSun_SetDate(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArSun_SetDaylightTime(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArSun_SetFlags(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArSun_SetHighlight(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArSun_SetIntensity(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArSun_SetLatitude(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArSun_SetLongitude(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArSun_SetNorth(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArSun_SetTime(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArSun_SetTimeZone(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArSun_Time(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArSun_TimeZone(IntPtr pointer);
  /// <summary>
  /// The path goes in as UTF-16, an IntPtr is passed as given, and the result is a one-byte bool.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArToolkit_FindFile([MarshalAs(UnmanagedType.LPWStr)] string arg0, IntPtr arg1);
  /// <summary>
  /// Another process-wide callback; the delegate has to stay referenced while it may be called.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArToolkit_SetFindFile(Flamingo.Toolkit.ToolkitFindFileCallback arg0);
  /// <summary>
  /// Three ints and three floats go in by value. The two ref floats are the only results and must
  /// be assigned before the call.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArToolkit_SolarAngleCalculator(int arg0, int arg1, int arg2, float arg3, float arg4, float arg5, ref float arg6, ref float arg7);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArView_AutoAdjust(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArView_AutoDarken(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArView_Brightness(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArView_Burn(IntPtr pointer);
  /// <summary>
  /// The int argument picks the channel, as in SetChannelMultiplier.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArView_ChannelMultiplier(IntPtr pointer, int arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_Delete(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArView_DepthOfField(IntPtr pointer);
  /// <summary>
  /// Two IntPtrs and five ints go in by value, and an int comes back.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArView_DisplayRaytracingInDibBits(IntPtr pointer, IntPtr arg1, IntPtr arg2, int arg3, int arg4, int arg5, int arg6, int arg7);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_DisplayRaytracingInWindow(IntPtr pointer, IntPtr arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArView_Doc(IntPtr pointer);
  /// <summary>
  /// The elapsed value is unsigned. Cast to int, 3,000,000,000 becomes -1,294,967,296, so it must
  /// be kept as uint or widened to long.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern uint CArView_Elapsed(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArView_FocalDistance(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArView_FromBytes(IntPtr pointer, [In, Out] byte[] bytes, int length);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArView_FromXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string xml);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern uint CArView_Id(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArView_IsRaytracing(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArView_IsToneOpLocked(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_LockToneOp(IntPtr pointer, int arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArView_MaxLum(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_Meter(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArView_New(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArView_Pass(IntPtr pointer);
  /// <summary>
  /// Two Color4f variables receive results through their pointers, with two trailing ints passed as
  /// given.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArView_Pixel(IntPtr pointer, int arg1, int arg2, ref Color4f arg3, ref Color4f arg4, int arg5, int arg6);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArView_PixelColor(IntPtr pointer, int arg1, int arg2, ref Color4f arg3, int arg4);
  /// <summary>
  /// The distance and material are written into the caller's float and int.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArView_PixelDistanceAndMaterial(IntPtr pointer, int arg1, int arg2, ref float arg3, ref int arg4);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArView_RaytraceImageExists(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArView_ReadFile(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_RemoveAllClippingPlanes(IntPtr pointer);
  /// <summary>
  /// Two ref ints, which must be assigned before the call.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_Resolution(IntPtr pointer, ref int arg1, ref int arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArView_ResumeRaytracing(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArView_Saturation(IntPtr pointer);
  /// <summary>
  /// Camera setters copy all their points, vectors and floats in by value.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_Set2PointPerspectiveCamera(IntPtr pointer, Point3f arg1, Vector3f arg2, Vector3f arg3, float arg4);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_SetAutoAdjust(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_SetAutoDarken(IntPtr pointer, int value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_SetBrightness(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_SetBurn(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_SetChannelMultiplier(IntPtr pointer, int arg1, float arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_SetClippingPlane(IntPtr pointer, Vector3f arg1, Point3f arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_SetDepthOfField(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_SetEquirectangularCamera(IntPtr pointer, Point3f arg1, Vector3f arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_SetFocalDistance(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_SetGeneralPurposePerspectiveCamera(IntPtr pointer, Point3f arg1, Vector3f arg2, Vector3f arg3, float arg4, float arg5, float arg6, float arg7, float arg8);
  /// <summary>
  /// The notify callback is set once for every view. Its delegate must stay referenced while views
  /// can call it.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_SetNotifyProc(Flamingo.FlamingoView.ViewNotifyCallback arg0);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_SetOrthographicCameraWidth(IntPtr pointer, Point3f arg1, Vector3f arg2, Vector3f arg3, float arg4);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_SetOrthographicCameraWidthHeight(IntPtr pointer, Point3f arg1, Vector3f arg2, Vector3f arg3, float arg4, float arg5);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_SetResolution(IntPtr pointer, int arg1, int arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_SetSaturation(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_SetWorldAvgLum(IntPtr pointer, float value);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_SetWorldAvgMaxLum(IntPtr pointer, float arg1, float arg2);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArView_StartRaytracing(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_StopRaytracing(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CArView_ToFile(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string fileName, [MarshalAs(UnmanagedType.U1)] bool compressed);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArView_ToXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool includeHeader, IntPtr stringHolder);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArView_ToXmlWriter(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool compress);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float CArView_WorldAvgLum(IntPtr pointer);
  /// <summary>
  /// CArViewExportTo crosses as its underlying integer, and the trailing bool as one byte.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int CArView_WriteTo(IntPtr pointer, CArViewExportTo arg1, [MarshalAs(UnmanagedType.LPWStr)] string arg2, [MarshalAs(UnmanagedType.U1)] bool arg3);
  /// <summary>
  /// Returns a pointer to the buffer, with its byte count in length.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern IntPtr CArXmlWriter_CloseToBuffer(IntPtr pointer, ref int length);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CArXmlWriter_Delete(IntPtr pointer);
  /// <summary>
  /// The CFlamingoToolkit_ flags take no handle, so each get or set is process-wide. Every bool
  /// crosses as one byte.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CFlamingoToolkit_Archiving([MarshalAs(UnmanagedType.U1)] bool arg0, [MarshalAs(UnmanagedType.U1)] bool arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CFlamingoToolkit_GetEvalMode();
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CFlamingoToolkit_GetExpires();
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CFlamingoToolkit_GetIsBeta();
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool CFlamingoToolkit_GetIsExpired();
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CFlamingoToolkit_ReloadAllInternalImages();
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CFlamingoToolkit_SetEvalMode([MarshalAs(UnmanagedType.U1)] bool arg0);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CFlamingoToolkit_SetExpires([MarshalAs(UnmanagedType.U1)] bool arg0);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CFlamingoToolkit_SetIsBeta([MarshalAs(UnmanagedType.U1)] bool arg0);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CFlamingoToolkit_SetIsExpired([MarshalAs(UnmanagedType.U1)] bool arg0);
  /// <summary>
  /// Takes one IntPtr, passed as given.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void CFlamingoToolkit_TempFolder(IntPtr pointer);
  /// <summary>
  /// These hand the managed side the native unset values themselves. A double compared with == has
  /// to match the native value exactly, bit for bit.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern double Geometry_UnsetDouble();
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int Geometry_UnsetInt();
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float Geometry_UnsetSingle();
  /// <summary>
  /// The window calls take the window handle as an IntPtr and report through a one-byte bool.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool Interop_BringWindowToTop(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool Interop_EnableWindow(IntPtr pointer, [MarshalAs(UnmanagedType.U1)] bool arg1);
  /// <summary>
  /// arg0 goes in as UTF-16 text. A managed string parameter carries nothing back, so any result
  /// has to come through arg1.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void Interop_GetVersionString([MarshalAs(UnmanagedType.LPWStr)] string arg0, IntPtr arg1);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool Interop_IsWindowEnabled(IntPtr pointer);
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool Interop_RestoreAndActivateWindow(IntPtr pointer);
  /// <summary>
  /// Takes no argument; the answer comes only from the native side.
  /// </summary>
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool Interop_RunningIn64BitWindows();
  [DllImport(Import.lib, CallingConvention = CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool Interop_SetForegroundWindow(IntPtr pointer);
}
