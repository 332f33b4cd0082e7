/* Stand-in for the native render toolkit ArNxtToolkit behind the TallaVel assembly (001/002_TallaVel).
 * The toolkit is a renderer and is not rebuilt: this is a plain stand-in that holds what it is given (scenes,
 * meshes, images, XML) and hands it back, and on a render fills the requested pixel buffer from the scene it holds
 * (flat-shaded ray casting) while reporting its progress through the notify callbacks.
 * The objects it builds and reads are laid out as the assembly declares them (002_TallaVel/src/Native); the
 * offsets checked below are the ones the assembly reads. Strings are UTF-16 (uint16_t). 64-bit only. */
#ifndef ARNXTTOOLKIT_H
#define ARNXTTOOLKIT_H

#include <stddef.h>
#include <stdint.h>
#include <stdio.h>

#define EXPORT __attribute__((visibility("default")))
#define CHECK(type, field, offset) _Static_assert(offsetof(type, field) == (offset), #type "." #field)
#define SIZE(type, size) _Static_assert(sizeof(type) == (size), "sizeof " #type)

typedef uint16_t wchar16;
typedef struct { float r, g, b, a; } ArColor;

/* ---- Temporary folder, toolkit ---- */
typedef struct { wchar16 path[260]; } CArTempFolder;
SIZE(CArTempFolder, 520);

typedef struct {
  int32_t tag, pad4;
  void* state;
  uint8_t pad16[8];
  wchar16 texturePath[260];
  CArTempFolder tempFolder;
  int32_t archiving;
  uint8_t rest[1592 - 1068];
} CArToolkit;
CHECK(CArToolkit, texturePath, 24); CHECK(CArToolkit, tempFolder, 544); CHECK(CArToolkit, archiving, 1064);
SIZE(CArToolkit, 1592);

typedef struct { CArToolkit base; uint8_t callNative; uint8_t pad[7]; void* owner; } CNativeArToolkit;
CHECK(CNativeArToolkit, owner, 1600); SIZE(CNativeArToolkit, 1608);

/* ---- Document and its scene ---- */
struct ArScene;
typedef struct {
  int32_t tag, engine, noTransparentAlpha, groupCount, presets, skyType;
  wchar16 hdrFilename[256];
  int32_t ambientType;
  float hdrIntensity, hdrRotation;
  int32_t season, groundPlaneMaterial;
  uint8_t reserved[512];
  int32_t glowChannel, skyChannel, numLightingChannels;
  struct ArScene* scene;
  uint8_t settings[704]; /* read and written by the assembly only */
} CArDoc;
CHECK(CArDoc, presets, 16); CHECK(CArDoc, hdrFilename, 24); CHECK(CArDoc, ambientType, 536);
CHECK(CArDoc, glowChannel, 1068); CHECK(CArDoc, scene, 1080); SIZE(CArDoc, 1792);

typedef struct { CArDoc base; uint8_t callNative; uint8_t pad[7]; void* owner; } CNativeArDoc;
CHECK(CNativeArDoc, callNative, 1792); CHECK(CNativeArDoc, owner, 1800); SIZE(CNativeArDoc, 1808);

/* The first fields of a material (its colour) and of a light (flags, location, colour). */
typedef struct { void* vtbl; ArColor color; } CArMaterialPrefix;
typedef struct {
  void* vtbl;
  int32_t flags, geometry, distribution;
  float location[3], direction[3], target[3], xaxis[3];
  float flux, watts, colorTemp;
  ArColor color;
} CArLightPrefix;
CHECK(CArLightPrefix, location, 20); CHECK(CArLightPrefix, color, 80);

/* ---- Mesh ---- */
typedef struct CArMesh {
  int32_t tag, pad4;
  struct ArScene* scene;
  int32_t meshId, groupId, faceCount, numVerts, flags, material;
  ArColor color;
  int32_t daylight, lightSource, luminaire, pad68;
  uint8_t mapping[120];
  void* groundCover;
  /* the toolkit's own */
  float* verts;
  float* normals;
  float* uvs;
  int32_t* faces;
  int32_t vertCap, faceCap, hasUV, begun;
  void** decals;
  int32_t numDecals, decalCap;
  float bbox[6];
} CArMesh;
CHECK(CArMesh, meshId, 16); CHECK(CArMesh, numVerts, 28); CHECK(CArMesh, flags, 32); CHECK(CArMesh, material, 36);
CHECK(CArMesh, color, 40); CHECK(CArMesh, mapping, 72); CHECK(CArMesh, groundCover, 192); CHECK(CArMesh, verts, 200);

typedef struct ArScene {
  void** lights;
  int32_t numLights, lightCap;
  CArMaterialPrefix** materials;
  int32_t numMaterials, materialCap;
  CArMesh** meshes;
  int32_t numMeshes, meshCap;
  wchar16 strings[2][4][260];
  int64_t raysCast;
} ArScene;

/* ---- View and render notification ---- */
typedef struct { int32_t action, elapsed, pass, scanline; } CArRaytraceNotify;
enum { kStart = 1, kDone = 2, kAbnormalTerm = 4, kUpdate = 5, kPassComplete = 6 };

typedef struct {
  int32_t tag, pad4;
  CArDoc* doc;
  int32_t width, height, projection, raytracing;
  float eye[3], dir[3], up[3], frustum[5];
  float background[4];
  float* pixels; /* width * height * 4 (rgba) */
  int32_t pass, elapsed, stop, rendered;
  float values[16]; /* 0 world average luminance, 1 maximum luminance, 2 tone lock, 8.. channel multipliers */
  float* depth;       /* width * height distances, -1 for the background */
  int32_t* materials; /* width * height material ids */
  float clip[6];      /* clipping plane: normal, point */
  int32_t hasClip;
  uint8_t pad[1604 - 236];
  uint8_t startCalled, pad1605, pad1606, stopCalled;
} CArView;
CHECK(CArView, pixels, 104); CHECK(CArView, values, 128); CHECK(CArView, startCalled, 1604);
CHECK(CArView, stopCalled, 1607); SIZE(CArView, 1608);

typedef struct { CArView base; uint8_t callNative; uint8_t pad[7]; void* notifyHandle; void* owner; } CNativeArView;
CHECK(CNativeArView, notifyHandle, 1616); SIZE(CNativeArView, 1632);

/* ---- Images ---- */
typedef struct {
  void* vtbl;
  int32_t width, height, hasAlpha, loaded;
  float* pixels; /* width * height * 4 (rgba), top row first */
  wchar16 name[260];
  wchar16 mapName[260];
  int32_t maskType, reverseMaskOn, transparentMaskOn, noColorMaskOn;
  ArColor maskColor;
  float maskSensitivity, maskBlur, alphaMin, alphaMax;
  int32_t embedded, linked, linkResolved, linkInUse;
  int64_t fileTime; /* a FILETIME (UTC) */
} CArImageMapPrefix;
CHECK(CArImageMapPrefix, pixels, 24); CHECK(CArImageMapPrefix, name, 32); CHECK(CArImageMapPrefix, fileTime, 1136);

typedef struct {
  void* vtbl;
  int32_t type, width, height, linelen;
  uint8_t* bits;
  void* hDibSection;
  uint8_t info[1064]; /* BITMAPINFOHEADER and 256 colours */
} CArDibSection;
CHECK(CArDibSection, bits, 24); CHECK(CArDibSection, info, 40); SIZE(CArDibSection, 1104);

typedef struct {
  wchar16 fileName[512];
  int32_t xres, yres, projection;
  float invLWorldAvg, white, invWhite2;
  float* pixels; /* xres * yres * 3 */
} CArHdrImage;
CHECK(CArHdrImage, xres, 1024); CHECK(CArHdrImage, pixels, 1048); SIZE(CArHdrImage, 1056);

typedef struct {
  void* vtbl;
  uint8_t values[120]; /* the view and tone values, read and written by the assembly */
  CArDibSection* dib;
  wchar16 fileName[260];
  uint8_t rest[872 - 656];
} CArNativeImageFile;
CHECK(CArNativeImageFile, dib, 128); SIZE(CArNativeImageFile, 872);

/* ---- XML ---- */
typedef struct CArXmlNode {
  wchar16* name;
  wchar16* text;
  struct CArXmlNode* parent;
  struct CArXmlNode* child;
  struct CArXmlNode* next;
} CArXmlNode;
typedef struct { void* state; CArXmlNode* root; } CArXmlReader;
typedef struct { void* state; } CArXmlWriter;

/* ---- Plants ---- */
typedef struct {
  void* vtbl;
  void* plantDef;
  CArDoc* doc;
  float location[3], zaxis[3], xaxis[3];
  float diameter;
  int32_t season, group;
  float prune;
  int32_t seed;
  float foliageDensity, branchDensity;
  int32_t age, topiary;
  wchar16 name[260], lib[260];
} CArPlant;
CHECK(CArPlant, location, 24); CHECK(CArPlant, name, 96); CHECK(CArPlant, lib, 616); SIZE(CArPlant, 1136);

typedef struct { void* vtbl; void* state; } CArPlantMesh;

/* ---- Legacy libraries ---- */
typedef struct { void* state; int32_t thisNode; wchar16 key[260]; } CArLegacyLib;
CHECK(CArLegacyLib, key, 12);

/* ---- Shared helpers (core.c) ---- */
void* ArNxt_Alloc(size_t size);
void ArNxt_Free(void* p);
size_t u16len(const wchar16* s);
void u16cpy(wchar16* dest, const wchar16* src, size_t max);
wchar16* u16dup(const wchar16* s);
wchar16* u16from(const char* s);
char* utf8from(const wchar16* s);
void writeUtf8(FILE* f, const wchar16* s);
void* growArray(void* array, int32_t* cap, int32_t need, size_t itemSize);

/* The managed entry points the toolkit calls back, in the order ArNxt_SetCallbacks receives them. */
enum {
  cbViewNotify, cbBeginPlant, cbEndPlant, cbMesh, cbBeginBlock, cbEndBlock, cbInstance,
  cbModelFilerProgress, cbImageProgress, cbConvertNotify, cbLineOut, cbCount
};
extern void* g_callbacks[cbCount];

int ArXmlReader_InitText(CArXmlReader* reader, const wchar16* text);
void ArXmlReader_Destruct(CArXmlReader* reader);
CArXmlReader* ArXmlReader_Construct(CArXmlReader* reader);
void ArImageMap_Unload(CArImageMapPrefix* map);
int ArDibSection_Create(CArDibSection* dib, int width, int height, int type);
void ArDibSection_Destroy(CArDibSection* dib);

#endif
