// The entry points of the native render toolkit (library "ArNxtToolkit") that the wrappers and Module1 call for the
// toolkit's own work: its memory, documents and scenes, meshes, views and rendering, image files, XML reading and
// writing, plant generation, temporary folders, legacy libraries and licence validation. Strings are UTF-16.
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Every import is cdecl and takes raw pointers, so nothing is marshalled or copied on the way in.
/// A string or array passed in is pinned by the wrappers only for the call. A struct pointer must
/// stay pinned, or live in native memory, for as long as the toolkit uses it. Where an int result
/// stands for success, the callers in this program treat any value below 1 as failure.
/// </summary>
internal static unsafe class ArNxtToolkitApi
{
  /// <summary>
  /// The name has no extension, so the runtime's library probing adds the platform's prefix and
  /// suffix when it loads the library.
  /// </summary>
  const string Lib = "ArNxtToolkit";

  // Memory: blocks the toolkit builds objects in and strings it returns are released with ArNxt_Free.
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void* ArNxt_Alloc(UIntPtr size);
  /// <summary>
  /// Blocks from ArNxt_Alloc and toolkit strings such as the result of ArXmlWriter_Text come back
  /// through this call. They never go to Marshal.FreeHGlobal, which only frees strings made with
  /// Marshal.StringToHGlobalUni.
  /// </summary>
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArNxt_Free(void* p);

  // Callbacks into the managed wrappers, registered once (see Module1.EnsureCallbacks).
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArNxt_SetCallbacks(IntPtr[] callbacks, int count);
  /// <summary>
  /// The returned bytes carry no terminator, so their count comes back through length.
  /// </summary>
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern byte* ArNxt_Thumbnail(float* rgba, int size, int* length);

  // Documents.
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArDoc_Prep(CArDoc* doc);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArDoc_RemoveAllGeometry(CArDoc* doc);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArDoc_AddLight(CArDoc* doc, CArLight* light, int size);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArDoc_NumLights(CArDoc* doc);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern CArLight* ArDoc_Light(CArDoc* doc, int index);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArDoc_AddMaterial(CArDoc* doc, CArMaterial* material, int id);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArDoc_NumMaterials(CArDoc* doc);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern CArMaterial* ArDoc_Material(CArDoc* doc, int id);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern CArMesh* ArDoc_NewMesh(CArDoc* doc, int group);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArDoc_NumMeshes(CArDoc* doc);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern CArMesh* ArDoc_Mesh(CArDoc* doc, int index);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArDoc_NumFaces(CArDoc* doc);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern long ArDoc_RaysCast(CArDoc* doc);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArDoc_MakePlant(CArDoc* doc, CArPlant* plant, float* defValues, int count);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern char* ArDoc_GetString(CArDoc* doc, int kind, int which);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArDoc_SetString(CArDoc* doc, int kind, int which, char* value);
  /// <summary>
  /// settings is an out parameter: the toolkit stores a string pointer there, and that string falls
  /// under the ArNxt_Free rule above. WriteModel only reads its settings.
  /// </summary>
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArDoc_ReadModel(CArDoc* doc, char* fileName, char** settings, CArView* view);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArDoc_WriteModel(CArDoc* doc, char* fileName, char* settings, CArView* view);

  // Meshes.
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArMesh_Begin(CArMesh* mesh, int numVerts, int hasTextureCoordinates);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArMesh_AddVertex(CArMesh* mesh, int index, float* point, float* normal, float* uv);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArMesh_AddFace(CArMesh* mesh, int a, int b, int c);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArMesh_End(CArMesh* mesh);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArMesh_AddDecal(CArMesh* mesh, CArDecal* decal);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArMesh_AddSphere(CArMesh* mesh, float* center, float radius);

  // Views and rendering.
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern CNativeArView* ArView_Construct(CNativeArView* view, CArDoc* doc);
  /// <summary>
  /// A view set up by ArView_Construct lives in the caller's memory; this tears down its contents,
  /// and the memory stays the caller's to release.
  /// </summary>
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArView_Destruct(CArView* view);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern CArDoc* ArView_Doc(CArView* view);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArView_SetResolution(CArView* view, int width, int height);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArView_GetResolution(CArView* view, int* width, int* height);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArView_SetCamera(CArView* view, int projection, float* eye, float* dir, float* up, float* frustum);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArView_SetBackground(CArView* view, float* rgba);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArView_StartRaytracing(CArView* view, CArRaytraceNotify* notify, int passes);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArView_StopRaytracing(CArView* view);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArView_IsRaytracing(CArView* view);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArView_GetElapsed(CArView* view);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArView_GetPass(CArView* view);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArView_ResetPass(CArView* view);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern float ArView_GetFloat(CArView* view, int which);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArView_SetFloat(CArView* view, int which, float value);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArView_Display(CArView* view, byte* bits, int width, int height, int linelen, int bitmapType, int alphaOnly);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArView_WriteNativeFile(CArView* view, char* fileName);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArView_PixelDistance(CArView* view, int x, int y, float* distance, int* material);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArView_SetClippingPlane(CArView* view, float* normal, float* point);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArView_Meter(CArView* view);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArView_RawPixel(CArView* view, int x, int y, float* alpha, float* rgb);

  // Image maps, high dynamic range images, bitmaps and native image files.
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArImageMap_Load(CArImageMap* map, char* fileName);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArImageMap_Unload(CArImageMap* map);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArImageMap_Pixel(CArImageMap* map, int x, int y, float* rgba);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArImageMap_Copy(CArImageMap* target, CArImageMap* source);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArHdrImage_Load(CArHdrImage* image, char* fileName);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArHdrImage_Unload(CArHdrImage* image);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArDibSection_Create(CArDibSection* dib, int width, int height, int type);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArDibSection_Destroy(CArDibSection* dib);
  /// <summary>
  /// progress is an unmanaged function pointer. A delegate behind it must stay referenced by the
  /// caller until the call returns, because the garbage collector does not see the toolkit's copy.
  /// </summary>
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArNativeImageFile_Write(CArNativeImageFile* file, char* fileName, IntPtr progress);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArNativeImageFile_Read(CArNativeImageFile* file, char* fileName, IntPtr progress);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArNativeImageFile_Destruct(CArNativeImageFile* file);

  // XML.
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern CArXmlWriter* ArXmlWriter_New();
  /// <summary>
  /// ArXmlFields.ToXmlString pairs this with ArXmlWriter_New on every path, including failure.
  /// </summary>
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArXmlWriter_Delete(CArXmlWriter* writer);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArXmlWriter_Destruct(CArXmlWriter* writer);
  /// <summary>
  /// ToXmlString passes a null file name here and then collects the output with ArXmlWriter_Text.
  /// </summary>
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArXmlWriter_Init(CArXmlWriter* writer, char* fileName);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArXmlWriter_Begin(CArXmlWriter* writer, char* tag);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArXmlWriter_End(CArXmlWriter* writer);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArXmlWriter_Value(CArXmlWriter* writer, char* tag, char* value);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern char* ArXmlWriter_Text(CArXmlWriter* writer, int includeHeader);
  /// <summary>
  /// The reader memory belongs to the caller; FromXmlString uses a stack local. Each construct must
  /// be matched by ArXmlReader_Destruct on the same address.
  /// </summary>
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern CArXmlReader* ArXmlReader_Construct(CArXmlReader* reader);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArXmlReader_Destruct(CArXmlReader* reader);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArXmlReader_InitText(CArXmlReader* reader, char* text);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArXmlReader_InitFile(CArXmlReader* reader, char* fileName);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern CArXmlNode* ArXmlReader_Root(CArXmlReader* reader);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern CArXmlNode* ArXmlReader_FindNode(CArXmlReader* reader, char* name, CArXmlNode* parent, int startAfter);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern CArXmlNode* ArXmlNode_Child(CArXmlNode* node, char* name);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern CArXmlNode* ArXmlNode_Parent(CArXmlNode* node);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern char* ArXmlNode_Text(CArXmlNode* node);

  // Plants.
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArPlant_Generate(CArPlant* plant, CArPlantGen* gen, float* defValues, int count);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArPlant_LegacyWireframe(CArPlant* plant, void* data);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern CArPlantMesh* ArPlantMesh_Construct(CArPlantMesh* mesh, CArPlantMesh* source);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArPlantMesh_Destruct(CArPlantMesh* mesh);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArPlantMesh_Get(CArPlantMesh* mesh, int which);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArPlantMesh_Face(CArPlantMesh* mesh, int index, int* face);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArPlantMesh_Vert(CArPlantMesh* mesh, int index, float* point);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArPlantMesh_Color(CArPlantMesh* mesh, float* rgba);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArPlantMesh_Next(CArPlantMesh* mesh);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArPlantMesh_Root(CArPlantMesh* mesh);

  // Toolkit, temporary folders, material libraries, files.
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArToolkit_Destruct(CArToolkit* toolkit);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern CArImageLoader* ArToolkit_CreateLoader(CArToolkit* toolkit, char* fullPath);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArToolkit_UnregisterLoader(CArToolkit* toolkit, CArImageLoader* loader);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArToolkit_FindFile(CArToolkit* toolkit, char* name, char* result, int resultLength);
  /// <summary>
  /// notify follows the same rule as progress above: its delegate must outlive the call.
  /// </summary>
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArToolkit_ConvertMaterialLibrary(CArToolkit* toolkit, char* libraryFile, char* tempFile, char* result, IntPtr notify);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArLegacyLib_Open(CArLegacyLib* lib, char* fileName);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern void ArLegacyLib_Close(CArLegacyLib* lib);
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArLegacyLib_Move(CArLegacyLib* lib, int direction);

  // Licences: the toolkit validates keys, activation codes and licence files.
  [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
  internal static extern int ArLicense_Validate(int what, void* record);
}
