/* ArNxtToolkit stand-in: documents and their scenes (lights, materials, meshes), meshes, model files, views and
 * rendering. A render casts one ray a pixel into the scene's triangles and shades the nearest with its material's
 * colour (facing ratio), the view's background elsewhere; it reports its progress to the view's notifier. */
#include "ArNxtToolkit.h"
#include <math.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define DOC_TAG 0x41446f63

/* ---- Documents ---- */
EXPORT CNativeArDoc* ArDoc_Construct(CNativeArDoc* doc, void* owner)
{
  doc->base.tag = DOC_TAG;
  doc->base.scene = calloc(1, sizeof(ArScene));
  doc->owner = owner;
  return doc;
}

static void freeMesh(CArMesh* m)
{
  extern void ArImageMap_Unload(CArImageMapPrefix*);
  free(m->verts);
  free(m->normals);
  free(m->uvs);
  free(m->faces);
  for (int i = 0; i < m->numDecals; i++) {
    ArImageMap_Unload(m->decals[i]);
    free(m->decals[i]);
  }
  free(m->decals);
  free(m);
}

/* Empties the scene: its meshes, materials (their blocks; the assembly has freed what they hold) and lights. */
EXPORT void ArDoc_RemoveAllGeometry(CArDoc* doc)
{
  ArScene* s = doc ? doc->scene : NULL;
  if (!s) return;
  for (int i = 0; i < s->numMeshes; i++) freeMesh(s->meshes[i]);
  for (int i = 0; i < s->numMaterials; i++) free(s->materials[i]);
  for (int i = 0; i < s->numLights; i++) free(s->lights[i]);
  s->numMeshes = s->numMaterials = s->numLights = 0;
}

EXPORT void ArDoc_Delete(CArDoc* doc)
{
  if (!doc) return;
  ArDoc_RemoveAllGeometry(doc);
  if (doc->scene) {
    free(doc->scene->meshes);
    free(doc->scene->materials);
    free(doc->scene->lights);
    free(doc->scene);
  }
  free(doc);
}

/* Makes the scene ready to render: each mesh's bounding box. 1 when the scene is ready. */
EXPORT int ArDoc_Prep(CArDoc* doc)
{
  ArScene* s = doc ? doc->scene : NULL;
  if (!s) return -200000;
  for (int i = 0; i < s->numMeshes; i++) {
    CArMesh* m = s->meshes[i];
    for (int k = 0; k < 3; k++) { m->bbox[k] = 1e30f; m->bbox[3 + k] = -1e30f; }
    for (int v = 0; v < m->numVerts; v++)
      for (int k = 0; k < 3; k++) {
        float x = m->verts[3 * v + k];
        if (x < m->bbox[k]) m->bbox[k] = x;
        if (x > m->bbox[3 + k]) m->bbox[3 + k] = x;
      }
  }
  return 1;
}

EXPORT int ArToolkit_CArDoc_PrepI_api(CArDoc* doc) { return ArDoc_Prep(doc); }
EXPORT int ArToolkit_CArDoc_NewGroup_api(CArDoc* doc) { return ++doc->groupCount; }
EXPORT int ArToolkit_CArDoc_GetEngine_api(CArDoc* doc) { return doc ? doc->engine : 0; }
EXPORT void ArToolkit_CArDoc_SetEngine_api(CArDoc* doc, int engine) { doc->engine = engine; }
EXPORT int ArToolkit_CArDoc_IsNoTransparentAlpha_api(CArDoc* doc) { return doc ? doc->noTransparentAlpha : 0; }
EXPORT void ArToolkit_CArDoc_SetNoTransparentAlpha_api(CArDoc* doc, int on) { doc->noTransparentAlpha = on; }

static wchar16 s_empty[1];

EXPORT wchar16* _unmg_get_HdrFilename(CArDoc* doc) { return doc ? doc->hdrFilename : s_empty; }

/* kind 0: background HDR image file, 1: background image file; which: visible, reflected, refracted, lighting. */
EXPORT wchar16* ArDoc_GetString(CArDoc* doc, int kind, int which)
{
  if (!doc || !doc->scene || kind < 0 || kind > 1 || which < 0 || which > 3) return NULL;
  return doc->scene->strings[kind][which];
}

EXPORT void ArDoc_SetString(CArDoc* doc, int kind, int which, const wchar16* value)
{
  wchar16* s = ArDoc_GetString(doc, kind, which);
  if (s) u16cpy(s, value, 260);
}

/* The HDR image file of background which; NULL when it has none. */
EXPORT wchar16* ArToolkit_CArDoc_GetBgHdrFilename_api(CArDoc* doc, int which)
{
  wchar16* s = ArDoc_GetString(doc, 0, which);
  return s && s[0] ? s : NULL;
}

/* Loads material id's images: the scene keeps materials whole, so there is nothing left to load. */
EXPORT int ArToolkit_CArDoc_LoadMaterial_api(CArDoc* doc, int id)
{
  return doc && doc->scene && id >= 0 && id < doc->scene->numMaterials && doc->scene->materials[id] ? 1 : 0;
}

/* Keeps a copy of the light (size bytes). Its index. */
EXPORT int ArDoc_AddLight(CArDoc* doc, void* light, int size)
{
  ArScene* s = doc->scene;
  s->lights = growArray(s->lights, &s->lightCap, s->numLights + 1, sizeof(void*));
  void* copy = malloc((size_t)size);
  memcpy(copy, light, (size_t)size);
  s->lights[s->numLights] = copy;
  return s->numLights++;
}

EXPORT int ArDoc_NumLights(CArDoc* doc) { return doc && doc->scene ? doc->scene->numLights : 0; }

EXPORT void* ArDoc_Light(CArDoc* doc, int index)
{
  return doc && doc->scene && index >= 0 && index < doc->scene->numLights ? doc->scene->lights[index] : NULL;
}

/* Takes the material block over: as a new material (id < 0), or as material id. Its id. */
EXPORT int ArDoc_AddMaterial(CArDoc* doc, CArMaterialPrefix* material, int id)
{
  ArScene* s = doc->scene;
  if (id < 0) id = s->numMaterials;
  s->materials = growArray(s->materials, &s->materialCap, id + 1, sizeof(void*));
  if (id < s->numMaterials) free(s->materials[id]);
  s->materials[id] = material;
  if (id >= s->numMaterials) s->numMaterials = id + 1;
  return id;
}

EXPORT int ArDoc_NumMaterials(CArDoc* doc) { return doc && doc->scene ? doc->scene->numMaterials : 0; }

EXPORT CArMaterialPrefix* ArDoc_Material(CArDoc* doc, int id)
{
  return doc && doc->scene && id >= 0 && id < doc->scene->numMaterials ? doc->scene->materials[id] : NULL;
}

/* A new empty mesh of the scene in group. */
EXPORT CArMesh* ArDoc_NewMesh(CArDoc* doc, int group)
{
  ArScene* s = doc->scene;
  s->meshes = growArray(s->meshes, &s->meshCap, s->numMeshes + 1, sizeof(void*));
  CArMesh* m = calloc(1, sizeof(CArMesh));
  m->scene = s;
  m->meshId = s->numMeshes;
  m->groupId = group;
  m->material = -1;
  m->color = (ArColor){ 1, 1, 1, 1 };
  m->flags = 0x1 | 0x2; /* visible, casts shadows */
  s->meshes[s->numMeshes++] = m;
  return m;
}

EXPORT int ArDoc_NumMeshes(CArDoc* doc) { return doc && doc->scene ? doc->scene->numMeshes : 0; }

EXPORT CArMesh* ArDoc_Mesh(CArDoc* doc, int index)
{
  return doc && doc->scene && index >= 0 && index < doc->scene->numMeshes ? doc->scene->meshes[index] : NULL;
}

EXPORT int ArDoc_NumFaces(CArDoc* doc)
{
  int n = 0;
  for (int i = 0; i < ArDoc_NumMeshes(doc); i++) n += doc->scene->meshes[i]->faceCount;
  return n;
}

EXPORT int64_t ArDoc_RaysCast(CArDoc* doc) { return doc && doc->scene ? doc->scene->raysCast : 0; }

/* ---- Meshes ---- */
EXPORT int ArMesh_Begin(CArMesh* m, int numVerts, int hasUV)
{
  if (numVerts < 0) return -100;
  free(m->verts); free(m->normals); free(m->uvs); free(m->faces);
  m->verts = calloc((size_t)numVerts * 3 + 3, sizeof(float));
  m->normals = calloc((size_t)numVerts * 3 + 3, sizeof(float));
  m->uvs = hasUV ? calloc((size_t)numVerts * 2 + 2, sizeof(float)) : NULL;
  m->faces = NULL;
  m->faceCap = 0;
  m->vertCap = numVerts;
  m->numVerts = numVerts;
  m->faceCount = 0;
  m->hasUV = hasUV;
  m->begun = 1;
  return 1;
}

/* Sets vertex index (its point, and its normal and texture coordinates when given). Its index, or -10000. */
EXPORT int ArMesh_AddVertex(CArMesh* m, int index, const float* point, const float* normal, const float* uv)
{
  if (!m->begun || index < 0 || index >= m->vertCap || !point) return -10000;
  memcpy(m->verts + 3 * index, point, 3 * sizeof(float));
  if (normal) memcpy(m->normals + 3 * index, normal, 3 * sizeof(float));
  if (uv && m->uvs) memcpy(m->uvs + 2 * index, uv, 2 * sizeof(float));
  return index;
}

/* Adds the triangle a, b, c. Its index, or -100 (a bad triangle) for a vertex out of range. */
EXPORT int ArMesh_AddFace(CArMesh* m, int a, int b, int c)
{
  if (!m->begun) return -10000;
  if (a < 0 || b < 0 || c < 0 || a >= m->numVerts || b >= m->numVerts || c >= m->numVerts) return -100;
  m->faces = growArray(m->faces, &m->faceCap, m->faceCount + 1, 3 * sizeof(int32_t));
  int32_t* f = m->faces + 3 * m->faceCount;
  f[0] = a; f[1] = b; f[2] = c;
  return m->faceCount++;
}

/* Ends the geometry. The number of faces, or -10000 when the mesh has none. */
EXPORT int ArMesh_End(CArMesh* m)
{
  m->begun = 0;
  return m->faceCount > 0 ? m->faceCount : -10000;
}

/* Adds a sphere (16 rings of 24 segments) around center. The number of faces of the mesh. */
EXPORT int ArMesh_AddSphere(CArMesh* m, const float* center, float radius)
{
  enum { rings = 16, segments = 24 };
  int base = m->numVerts;
  int n = base + (rings + 1) * segments;
  m->verts = realloc(m->verts, (size_t)n * 3 * sizeof(float));
  m->normals = realloc(m->normals, (size_t)n * 3 * sizeof(float));
  if (m->hasUV) m->uvs = realloc(m->uvs, (size_t)n * 2 * sizeof(float));
  for (int r = 0; r <= rings; r++)
    for (int s = 0; s < segments; s++) {
      double th = M_PI * r / rings, ph = 2 * M_PI * s / segments;
      float nx = (float)(sin(th) * cos(ph)), ny = (float)(sin(th) * sin(ph)), nz = (float)cos(th);
      int v = base + r * segments + s;
      m->normals[3 * v] = nx; m->normals[3 * v + 1] = ny; m->normals[3 * v + 2] = nz;
      m->verts[3 * v] = center[0] + radius * nx;
      m->verts[3 * v + 1] = center[1] + radius * ny;
      m->verts[3 * v + 2] = center[2] + radius * nz;
      if (m->hasUV) { m->uvs[2 * v] = (float)s / segments; m->uvs[2 * v + 1] = (float)r / rings; }
    }
  m->numVerts = m->vertCap = n;
  for (int r = 0; r < rings; r++)
    for (int s = 0; s < segments; s++) {
      int a = base + r * segments + s, b = base + r * segments + (s + 1) % segments;
      int c = a + segments, d = b + segments;
      m->faces = growArray(m->faces, &m->faceCap, m->faceCount + 2, 3 * sizeof(int32_t));
      int32_t* f = m->faces + 3 * m->faceCount;
      f[0] = a; f[1] = c; f[2] = b; f[3] = b; f[4] = c; f[5] = d;
      m->faceCount += 2;
    }
  return m->faceCount;
}

/* Keeps the decal (the mesh owns it). Its index. */
EXPORT int ArMesh_AddDecal(CArMesh* m, void* decal)
{
  m->decals = growArray(m->decals, &m->decalCap, m->numDecals + 1, sizeof(void*));
  m->decals[m->numDecals] = decal;
  return m->numDecals++;
}

/* ---- Views ---- */
EXPORT CNativeArView* ArView_Construct(CNativeArView* view, CArDoc* doc)
{
  CArView* v = &view->base;
  v->doc = doc;
  v->width = 320;
  v->height = 240;
  v->projection = 1;
  float eye[3] = { 0, -10, 2 }, dir[3] = { 0, 1, 0 }, up[3] = { 0, 0, 1 };
  memcpy(v->eye, eye, sizeof eye);
  memcpy(v->dir, dir, sizeof dir);
  memcpy(v->up, up, sizeof up);
  float frustum[5] = { 1, -0.4663f, 0.4663f, -0.4663f, 0.4663f };
  memcpy(v->frustum, frustum, sizeof frustum);
  v->background[0] = v->background[1] = v->background[2] = 1;
  for (int i = 8; i < 16; i++) v->values[i] = 1;
  return view;
}

EXPORT void ArView_Destruct(CArView* v)
{
  free(v->pixels);
  free(v->depth);
  free(v->materials);
  v->pixels = NULL;
  v->depth = NULL;
  v->materials = NULL;
}

EXPORT CArDoc* ArView_Doc(CArView* v) { return v ? v->doc : NULL; }

EXPORT void ArView_SetResolution(CArView* v, int width, int height)
{
  if (width > 0 && height > 0) { v->width = width; v->height = height; }
}

EXPORT void ArView_GetResolution(CArView* v, int* width, int* height)
{
  *width = v ? v->width : 0;
  *height = v ? v->height : 0;
}

EXPORT void ArView_SetCamera(CArView* v, int projection, const float* eye, const float* dir, const float* up, const float* frustum)
{
  v->projection = projection;
  memcpy(v->eye, eye, 3 * sizeof(float));
  memcpy(v->dir, dir, 3 * sizeof(float));
  memcpy(v->up, up, 3 * sizeof(float));
  memcpy(v->frustum, frustum, 5 * sizeof(float));
}

EXPORT void ArView_SetBackground(CArView* v, const float* rgba) { memcpy(v->background, rgba, 4 * sizeof(float)); }
EXPORT float ArView_GetFloat(CArView* v, int which) { return v && which >= 0 && which < 16 ? v->values[which] : 0; }
EXPORT void ArView_SetFloat(CArView* v, int which, float value) { if (which >= 0 && which < 16) v->values[which] = value; }
EXPORT int ArView_GetElapsed(CArView* v) { return v ? v->elapsed : 0; }
EXPORT int ArView_GetPass(CArView* v) { return v ? v->pass : 0; }
EXPORT int ArView_IsRaytracing(CArView* v) { return v ? v->raytracing : 0; }
EXPORT int ArView_StopRaytracing(CArView* v) { v->stop = 1; return 1; }

EXPORT int ArView_ResetPass(CArView* v)
{
  int pass = v->pass;
  v->pass = 0;
  return pass;
}

static void normalize(float* a)
{
  float l = sqrtf(a[0] * a[0] + a[1] * a[1] + a[2] * a[2]);
  if (l > 0) { a[0] /= l; a[1] /= l; a[2] /= l; }
}

static void cross(const float* a, const float* b, float* c)
{
  c[0] = a[1] * b[2] - a[2] * b[1];
  c[1] = a[2] * b[0] - a[0] * b[2];
  c[2] = a[0] * b[1] - a[1] * b[0];
}

static int hitBox(const float* o, const float* d, const float* box, float tmax)
{
  float t0 = 0, t1 = tmax;
  for (int k = 0; k < 3; k++) {
    float inv = 1.0f / (d[k] != 0 ? d[k] : 1e-30f);
    float a = (box[k] - o[k]) * inv, b = (box[3 + k] - o[k]) * inv;
    if (a > b) { float t = a; a = b; b = t; }
    if (a > t0) t0 = a;
    if (b < t1) t1 = b;
    if (t0 > t1) return 0;
  }
  return 1;
}

/* The nearest triangle the ray o + t d meets (on the kept side of the clipping plane): its mesh and geometric
 * normal; t, or -1. */
static float castRay(ArScene* s, const CArView* view, const float* o, const float* d, CArMesh** hitMesh, float* normal)
{
  float best = 1e30f;
  *hitMesh = NULL;
  for (int i = 0; i < s->numMeshes; i++) {
    CArMesh* m = s->meshes[i];
    if (!(m->flags & 1) || !m->faceCount || !hitBox(o, d, m->bbox, best)) continue;
    for (int f = 0; f < m->faceCount; f++) {
      const float* a = m->verts + 3 * m->faces[3 * f];
      const float* b = m->verts + 3 * m->faces[3 * f + 1];
      const float* c = m->verts + 3 * m->faces[3 * f + 2];
      float e1[3] = { b[0] - a[0], b[1] - a[1], b[2] - a[2] }, e2[3] = { c[0] - a[0], c[1] - a[1], c[2] - a[2] };
      float p[3];
      cross(d, e2, p);
      float det = e1[0] * p[0] + e1[1] * p[1] + e1[2] * p[2];
      if (fabsf(det) < 1e-12f) continue;
      float inv = 1 / det;
      float tv[3] = { o[0] - a[0], o[1] - a[1], o[2] - a[2] };
      float u = (tv[0] * p[0] + tv[1] * p[1] + tv[2] * p[2]) * inv;
      if (u < 0 || u > 1) continue;
      float q[3];
      cross(tv, e1, q);
      float v = (d[0] * q[0] + d[1] * q[1] + d[2] * q[2]) * inv;
      if (v < 0 || u + v > 1) continue;
      float t = (e2[0] * q[0] + e2[1] * q[1] + e2[2] * q[2]) * inv;
      if (t > 1e-6f && t < best && view->hasClip) {
        float side = 0;
        for (int k = 0; k < 3; k++) side += (o[k] + t * d[k] - view->clip[3 + k]) * view->clip[k];
        if (side > 0) continue;
      }
      if (t > 1e-6f && t < best) {
        best = t;
        *hitMesh = m;
        cross(e1, e2, normal);
      }
    }
  }
  s->raysCast++;
  return *hitMesh ? best : -1;
}

typedef int (*ViewNotifyFn)(void* view, CArRaytraceNotify* notify);

static int notifyView(CArView* v, CArRaytraceNotify* n, int action, int scanline)
{
  ViewNotifyFn cb = (ViewNotifyFn)g_callbacks[cbViewNotify];
  if (!n) return !v->stop;
  n->action = action;
  n->pass = v->pass;
  n->elapsed = v->elapsed;
  n->scanline = scanline;
  return (cb ? cb(v, n) : 1) && !v->stop;
}

/* Renders passes passes of the document's scene (each the same for this stand-in), notifying start, an update each
 * 16 scan lines, each pass and done (or an abnormal end when the notifier answers 0 or StopRaytracing is called).
 * 1 when done, 0 when stopped, a negative code when the view has no document. */
EXPORT int ArView_StartRaytracing(CArView* v, CArRaytraceNotify* notify, int passes)
{
  if (!v->doc || !v->doc->scene) return -200000;
  ArScene* s = v->doc->scene;
  ArDoc_Prep(v->doc);
  clock_t start = clock();
  v->stop = 0;
  v->pass = 0;
  v->raytracing = 1;
  int w = v->width, h = v->height;
  free(v->pixels);
  free(v->depth);
  free(v->materials);
  v->pixels = calloc((size_t)w * h * 4, sizeof(float));
  v->depth = calloc((size_t)w * h, sizeof(float));
  v->materials = calloc((size_t)w * h, sizeof(int32_t));
  float fwd[3] = { v->dir[0], v->dir[1], v->dir[2] }, right[3], up[3];
  normalize(fwd);
  cross(fwd, v->up, right);
  normalize(right);
  cross(right, fwd, up);
  int ortho = v->projection == 4;
  int ok = notifyView(v, notify, kStart, 0);
  double lum = 0, maxLum = 0;
  for (int pass = 0; ok && pass < passes; pass++) {
    lum = maxLum = 0;
    for (int y = 0; ok && y < h; y++) {
      for (int x = 0; x < w; x++) {
        float sx = v->frustum[1] + (v->frustum[2] - v->frustum[1]) * (x + 0.5f) / w;
        float sy = v->frustum[4] - (v->frustum[4] - v->frustum[3]) * (y + 0.5f) / h;
        float o[3], d[3];
        for (int k = 0; k < 3; k++) {
          if (ortho) { o[k] = v->eye[k] + sx * right[k] + sy * up[k]; d[k] = fwd[k]; }
          else { o[k] = v->eye[k]; d[k] = v->frustum[0] * fwd[k] + sx * right[k] + sy * up[k]; }
        }
        normalize(d);
        CArMesh* m;
        float n[3];
        float* px = v->pixels + 4 * ((size_t)y * w + x);
        float t = castRay(s, v, o, d, &m, n);
        v->depth[(size_t)y * w + x] = t;
        v->materials[(size_t)y * w + x] = m ? m->material : -1;
        if (t < 0) {
          memcpy(px, v->background, 3 * sizeof(float));
          px[3] = 0;
          continue;
        }
        normalize(n);
        float facing = fabsf(n[0] * d[0] + n[1] * d[1] + n[2] * d[2]);
        ArColor c = m->color;
        if (m->material >= 0 && m->material < s->numMaterials && s->materials[m->material]) c = s->materials[m->material]->color;
        float shade = 0.25f + 0.75f * facing;
        px[0] = c.r * shade; px[1] = c.g * shade; px[2] = c.b * shade; px[3] = 1;
        double l = 0.2126 * px[0] + 0.7152 * px[1] + 0.0722 * px[2];
        lum += l;
        if (l > maxLum) maxLum = l;
      }
      v->elapsed = (int)((clock() - start) * 1000 / CLOCKS_PER_SEC);
      if ((y + 1) % 16 == 0 || y + 1 == h) ok = notifyView(v, notify, kUpdate, y);
    }
    if (ok) {
      v->pass = pass + 1;
      ok = notifyView(v, notify, kPassComplete, h);
    }
  }
  if (v->values[2] == 0) {
    v->values[0] = (float)(lum / ((double)w * h));
    v->values[1] = (float)maxLum;
  }
  v->raytracing = 0;
  v->rendered = 1;
  notifyView(v, notify, ok ? kDone : kAbnormalTerm, h);
  return ok;
}

/* The rendered image, scaled to width by height, into a bottom-up bitmap of linelen-byte rows (24 or 32 bits,
 * blue first): its colours (clamped, times the channel multiplier of channel 0), or its alpha as grey. */
EXPORT int ArView_Display(CArView* v, uint8_t* bits, int width, int height, int linelen, int bitmapType, int alphaOnly)
{
  if (!v->rendered || !v->pixels || !bits || width <= 0 || height <= 0) return 0;
  int bpp = bitmapType == 32 ? 4 : 3;
  for (int y = 0; y < height; y++) {
    uint8_t* row = bits + (size_t)(height - 1 - y) * linelen;
    int sy = y * v->height / height;
    for (int x = 0; x < width; x++) {
      int sx = x * v->width / width;
      const float* p = v->pixels + 4 * ((size_t)sy * v->width + sx);
      for (int k = 0; k < 3; k++) {
        float c = alphaOnly ? p[3] : p[2 - k] * v->values[8];
        row[bpp * x + k] = (uint8_t)(c <= 0 ? 0 : c >= 1 ? 255 : c * 255 + 0.5f);
      }
      if (bpp == 4) row[bpp * x + 3] = (uint8_t)(p[3] * 255 + 0.5f);
    }
  }
  return 1;
}

/* The distance to what pixel x, y (from the top left) shows and its mesh's material id. 1 when it shows the scene. */
EXPORT int ArView_PixelDistance(CArView* v, int x, int y, float* distance, int32_t* material)
{
  *distance = -1;
  *material = -1;
  if (!v->rendered || !v->depth || x < 0 || y < 0 || x >= v->width || y >= v->height) return 0;
  *distance = v->depth[(size_t)y * v->width + x];
  *material = v->materials[(size_t)y * v->width + x];
  return *distance >= 0;
}

/* Clips what lies in front of (on the normal's side of) the plane through point; a zero normal removes it. */
EXPORT void ArView_SetClippingPlane(CArView* v, const float* normal, const float* point)
{
  memcpy(v->clip, normal, 3 * sizeof(float));
  memcpy(v->clip + 3, point, 3 * sizeof(float));
  v->hasClip = normal[0] != 0 || normal[1] != 0 || normal[2] != 0;
}

/* The rendered image's average and maximum luminance become the view's tone values. */
EXPORT void ArView_Meter(CArView* v)
{
  if (!v->rendered || !v->pixels) return;
  double sum = 0, max = 0;
  size_t n = (size_t)v->width * v->height;
  for (size_t i = 0; i < n; i++) {
    const float* p = v->pixels + 4 * i;
    double l = 0.2126 * p[0] + 0.7152 * p[1] + 0.0722 * p[2];
    sum += l;
    if (l > max) max = l;
  }
  v->values[0] = (float)(sum / (n ? n : 1));
  v->values[1] = (float)max;
}

EXPORT int ArView_RawPixel(CArView* v, int x, int y, float* alpha, float* rgb)
{
  if (!v->rendered || !v->pixels || x < 0 || y < 0 || x >= v->width || y >= v->height) return 0;
  const float* p = v->pixels + 4 * ((size_t)y * v->width + x);
  *alpha = p[3];
  rgb[0] = p[0]; rgb[1] = p[1]; rgb[2] = p[2]; rgb[3] = p[3];
  return 1;
}

/* ---- Model files: the settings (XML from the assembly), the meshes and the view ---- */
static const char kModelMagic[8] = "ArNxtMdl";

static void wr(FILE* f, const void* p, size_t n) { fwrite(p, 1, n, f); }
static int rd(FILE* f, void* p, size_t n) { return fread(p, 1, n, f) == n; }

/* Writes the model. 1 when written, -1 when the file cannot be written. */
EXPORT int ArDoc_WriteModel(CArDoc* doc, const wchar16* fileName, const wchar16* settings, CArView* view)
{
  char* name = utf8from(fileName);
  FILE* f = fopen(name, "wb");
  free(name);
  if (!f) return -1;
  int32_t version = 1, n = (int32_t)u16len(settings);
  wr(f, kModelMagic, 8);
  wr(f, &version, 4);
  wr(f, &n, 4);
  wr(f, settings, (size_t)n * sizeof(wchar16));
  int32_t meshes = ArDoc_NumMeshes(doc);
  wr(f, &meshes, 4);
  for (int i = 0; i < meshes; i++) {
    CArMesh* m = doc->scene->meshes[i];
    wr(f, &m->meshId, 4 * 6);
    wr(f, &m->color, sizeof(ArColor) + 4 * 4 + sizeof m->mapping);
    wr(f, &m->hasUV, 4);
    wr(f, m->verts, (size_t)m->numVerts * 3 * sizeof(float));
    wr(f, m->normals, (size_t)m->numVerts * 3 * sizeof(float));
    if (m->hasUV) wr(f, m->uvs, (size_t)m->numVerts * 2 * sizeof(float));
    wr(f, m->faces, (size_t)m->faceCount * 3 * sizeof(int32_t));
  }
  int32_t hasView = view != NULL;
  wr(f, &hasView, 4);
  if (view) wr(f, &view->width, offsetof(CArView, background) - offsetof(CArView, width));
  fclose(f);
  return 1;
}

/* Reads a model written by ArDoc_WriteModel: its meshes replace the scene's, its view goes to view, and its settings
 * (a string the caller frees) to *settings. 1 when read, -1 when the file cannot be read, -2 when it is not a model. */
EXPORT int ArDoc_ReadModel(CArDoc* doc, const wchar16* fileName, wchar16** settings, CArView* view)
{
  char* name = utf8from(fileName);
  FILE* f = fopen(name, "rb");
  free(name);
  if (!f) return -1;
  char magic[8];
  int32_t version, n, meshes;
  if (!rd(f, magic, 8) || memcmp(magic, kModelMagic, 8) || !rd(f, &version, 4) || !rd(f, &n, 4) || n < 0) {
    fclose(f);
    return -2;
  }
  *settings = calloc((size_t)n + 1, sizeof(wchar16));
  rd(f, *settings, (size_t)n * sizeof(wchar16));
  ArScene* s = doc->scene;
  for (int i = 0; i < s->numMeshes; i++) freeMesh(s->meshes[i]);
  s->numMeshes = 0;
  if (!rd(f, &meshes, 4)) meshes = 0;
  for (int i = 0; i < meshes; i++) {
    CArMesh* m = ArDoc_NewMesh(doc, 0);
    int32_t hasUV = 0;
    rd(f, &m->meshId, 4 * 6);
    rd(f, &m->color, sizeof(ArColor) + 4 * 4 + sizeof m->mapping);
    rd(f, &hasUV, 4);
    int32_t faces = m->faceCount;
    ArMesh_Begin(m, m->numVerts, hasUV);
    rd(f, m->verts, (size_t)m->numVerts * 3 * sizeof(float));
    rd(f, m->normals, (size_t)m->numVerts * 3 * sizeof(float));
    if (hasUV) rd(f, m->uvs, (size_t)m->numVerts * 2 * sizeof(float));
    m->faces = malloc((size_t)(faces > 0 ? faces : 1) * 3 * sizeof(int32_t));
    m->faceCap = faces;
    m->faceCount = faces;
    rd(f, m->faces, (size_t)faces * 3 * sizeof(int32_t));
    m->begun = 0;
  }
  int32_t hasView = 0;
  if (rd(f, &hasView, 4) && hasView) {
    CArView tmp;
    if (rd(f, &tmp.width, offsetof(CArView, background) - offsetof(CArView, width)) && view)
      memcpy(&view->width, &tmp.width, offsetof(CArView, background) - offsetof(CArView, width));
  }
  fclose(f);
  return 1;
}
