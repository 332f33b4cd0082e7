/* ArNxtToolkit stand-in: plant generation. A plant grows from its definition's size values as a trunk (an
 * eight-sided cylinder) and, except in winter, a crown (a sphere of leaves, jittered by the plant's seed and
 * coloured by its season), placed on the plant's location and axes. Each part is handed to the generator as a
 * plant mesh between BeginPlant and EndPlant. The legacy wireframe is the trunk's axis and three rings of the crown. */
#include "ArNxtToolkit.h"
#include <math.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
  int32_t numVerts, numFaces, texture, order;
  float* verts; /* point, normal, u, v: 8 floats a vertex */
  int32_t* faces;
  ArColor color;
} PlantNode;

typedef struct { PlantNode* nodes; int32_t count, current, instance; } PlantMeshState;

static PlantNode* node(CArPlantMesh* m)
{
  PlantMeshState* s = m ? m->state : NULL;
  return s && s->current < s->count ? &s->nodes[s->current] : NULL;
}

EXPORT CArPlantMesh* ArPlantMesh_Construct(CArPlantMesh* mesh, CArPlantMesh* source)
{
  PlantMeshState* s = calloc(1, sizeof(PlantMeshState));
  PlantMeshState* from = source ? source->state : NULL;
  if (from) {
    *s = *from;
    s->nodes = calloc((size_t)(from->count ? from->count : 1), sizeof(PlantNode));
    for (int i = 0; i < from->count; i++) {
      PlantNode* a = &s->nodes[i];
      const PlantNode* b = &from->nodes[i];
      *a = *b;
      a->verts = malloc((size_t)b->numVerts * 8 * sizeof(float));
      memcpy(a->verts, b->verts, (size_t)b->numVerts * 8 * sizeof(float));
      a->faces = malloc((size_t)b->numFaces * 3 * sizeof(int32_t));
      memcpy(a->faces, b->faces, (size_t)b->numFaces * 3 * sizeof(int32_t));
    }
  }
  mesh->state = s;
  return mesh;
}

EXPORT void ArPlantMesh_Destruct(CArPlantMesh* mesh)
{
  PlantMeshState* s = mesh ? mesh->state : NULL;
  if (!s) return;
  for (int i = 0; i < s->count; i++) {
    free(s->nodes[i].verts);
    free(s->nodes[i].faces);
  }
  free(s->nodes);
  free(s);
  mesh->state = NULL;
}

/* which: 0 instance, 1 vertices, 2 faces, 3 nodes, 4 order, 5 texture (of the current node). */
EXPORT int ArPlantMesh_Get(CArPlantMesh* mesh, int which)
{
  PlantMeshState* s = mesh ? mesh->state : NULL;
  PlantNode* n = node(mesh);
  if (!s) return 0;
  switch (which) {
    case 0: return s->instance;
    case 3: return s->count;
    case 1: return n ? n->numVerts : 0;
    case 2: return n ? n->numFaces : 0;
    case 4: return n ? n->order : 0;
    default: return n ? n->texture : 0;
  }
}

EXPORT int ArPlantMesh_Face(CArPlantMesh* mesh, int index, int32_t* face)
{
  PlantNode* n = node(mesh);
  if (!n || index < 0 || index >= n->numFaces) { face[0] = face[1] = face[2] = 0; return 0; }
  memcpy(face, n->faces + 3 * index, 3 * sizeof(int32_t));
  return 1;
}

/* Vertex index: point, normal, u, v. */
EXPORT int ArPlantMesh_Vert(CArPlantMesh* mesh, int index, float* data)
{
  PlantNode* n = node(mesh);
  if (!n || index < 0 || index >= n->numVerts) { memset(data, 0, 8 * sizeof(float)); return 0; }
  memcpy(data, n->verts + 8 * index, 8 * sizeof(float));
  return 1;
}

EXPORT void ArPlantMesh_Color(CArPlantMesh* mesh, float* rgba)
{
  PlantNode* n = node(mesh);
  ArColor c = n ? n->color : (ArColor){ 0, 0, 0, 0 };
  memcpy(rgba, &c, sizeof c);
}

EXPORT int ArPlantMesh_Next(CArPlantMesh* mesh)
{
  PlantMeshState* s = mesh ? mesh->state : NULL;
  if (!s || s->current + 1 >= s->count) return 0;
  s->current++;
  return 1;
}

EXPORT void ArPlantMesh_Root(CArPlantMesh* mesh)
{
  PlantMeshState* s = mesh ? mesh->state : NULL;
  if (s) s->current = 0;
}

/* ---- Growing ---- */
typedef struct { float o[3], x[3], y[3], z[3]; } Frame;

static void frameOf(const CArPlant* p, Frame* f)
{
  memcpy(f->o, p->location, sizeof f->o);
  memcpy(f->z, p->zaxis, sizeof f->z);
  memcpy(f->x, p->xaxis, sizeof f->x);
  float l = sqrtf(f->z[0] * f->z[0] + f->z[1] * f->z[1] + f->z[2] * f->z[2]);
  if (l < 1e-6f) { f->z[0] = 0; f->z[1] = 0; f->z[2] = 1; l = 1; }
  for (int k = 0; k < 3; k++) f->z[k] /= l;
  float d = f->x[0] * f->z[0] + f->x[1] * f->z[1] + f->x[2] * f->z[2];
  for (int k = 0; k < 3; k++) f->x[k] -= d * f->z[k];
  l = sqrtf(f->x[0] * f->x[0] + f->x[1] * f->x[1] + f->x[2] * f->x[2]);
  if (l < 1e-6f) { float ax[3] = { fabsf(f->z[0]) < 0.9f ? 1.0f : 0.0f, fabsf(f->z[0]) < 0.9f ? 0.0f : 1.0f, 0 }; memcpy(f->x, ax, sizeof ax); l = 1; }
  for (int k = 0; k < 3; k++) f->x[k] /= l;
  f->y[0] = f->z[1] * f->x[2] - f->z[2] * f->x[1];
  f->y[1] = f->z[2] * f->x[0] - f->z[0] * f->x[2];
  f->y[2] = f->z[0] * f->x[1] - f->z[1] * f->x[0];
}

static void place(const Frame* f, const float* local, float* world, int isVector)
{
  for (int k = 0; k < 3; k++)
    world[k] = (isVector ? 0 : f->o[k]) + local[0] * f->x[k] + local[1] * f->y[k] + local[2] * f->z[k];
}

static void addVert(PlantNode* n, const Frame* f, float x, float y, float z, float nx, float ny, float nz, float u, float v)
{
  float* p = n->verts + 8 * n->numVerts++;
  float l[3] = { x, y, z }, nl[3] = { nx, ny, nz };
  place(f, l, p, 0);
  place(f, nl, p + 3, 1);
  p[6] = u; p[7] = v;
}

static void addFace(PlantNode* n, int a, int b, int c)
{
  int32_t* q = n->faces + 3 * n->numFaces++;
  q[0] = a; q[1] = b; q[2] = c;
}

static void trunk(PlantNode* n, const Frame* f, float height, float radius)
{
  enum { sides = 8 };
  n->verts = malloc((2 * sides) * 8 * sizeof(float));
  n->faces = malloc((2 * sides) * 3 * sizeof(int32_t));
  for (int i = 0; i < sides; i++) {
    float a = (float)(2 * M_PI * i / sides), c = cosf(a), s = sinf(a);
    addVert(n, f, radius * c, radius * s, 0, c, s, 0, (float)i / sides, 0);
    addVert(n, f, 0.6f * radius * c, 0.6f * radius * s, height, c, s, 0, (float)i / sides, 1);
  }
  for (int i = 0; i < sides; i++) {
    int a = 2 * i, b = 2 * ((i + 1) % sides);
    addFace(n, a, b, a + 1);
    addFace(n, b, b + 1, a + 1);
  }
  n->color = (ArColor){ 0.35f, 0.24f, 0.15f, 1 };
  n->texture = 2;
}

static float jitter(unsigned* seed)
{
  *seed = *seed * 1103515245u + 12345u;
  return ((*seed >> 16) & 0x7fff) / 32767.0f - 0.5f;
}

static void crown(PlantNode* n, const Frame* f, float centre, float radius, float fullness, int season, int seedValue)
{
  enum { rings = 8, segments = 12 };
  unsigned seed = (unsigned)seedValue * 2654435761u + 1u;
  n->verts = malloc((rings + 1) * segments * 8 * sizeof(float));
  n->faces = malloc(rings * segments * 2 * 3 * sizeof(int32_t));
  for (int r = 0; r <= rings; r++)
    for (int s = 0; s < segments; s++) {
      float th = (float)(M_PI * r / rings), ph = (float)(2 * M_PI * s / segments);
      float nx = sinf(th) * cosf(ph), ny = sinf(th) * sinf(ph), nz = cosf(th);
      float rr = radius * (1 + (r > 0 && r < rings ? 0.3f * (1 - fullness) * jitter(&seed) : 0));
      addVert(n, f, rr * nx, rr * ny, centre + 0.8f * rr * nz, nx, ny, nz, (float)s / segments, (float)r / rings);
    }
  for (int r = 0; r < rings; r++)
    for (int s = 0; s < segments; s++) {
      int a = r * segments + s, b = r * segments + (s + 1) % segments;
      addFace(n, a, a + segments, b);
      addFace(n, b, a + segments, b + segments);
    }
  /* kPlantSeason: early spring 0 ... late summer 4, autumn 5, winter 6 */
  n->color = season <= 1 ? (ArColor){ 0.55f, 0.8f, 0.3f, 1 } : season >= 5 ? (ArColor){ 0.85f, 0.45f, 0.1f, 1 }
                                                              : (ArColor){ 0.2f, 0.55f, 0.15f, 1 };
  n->texture = 0;
  n->order = 1;
}

typedef int (*GenFn)(void* gen);
typedef int (*GenMeshFn)(void* gen, CArPlantMesh* mesh);

/* values: scale, trunk height, thickness, length, fullness, number of trunks. With a generator, its BeginPlant,
 * Mesh for each part and EndPlant are called: the result is EndPlant's (0 when a call refused). Without one, the
 * number of parts. */
EXPORT int ArPlant_Generate(CArPlant* plant, void* gen, const float* values, int count)
{
  float scale = count > 0 && values[0] > 0 ? values[0] : 1;
  float height = (count > 1 && values[1] > 0 ? values[1] : 2) * scale;
  float thickness = (count > 2 && values[2] > 0 ? values[2] : 0.2f) * scale;
  float length = (count > 3 && values[3] > 0 ? values[3] : 3) * scale;
  float fullness = count > 4 ? values[4] : 0.5f;
  int parts = plant->season == 6 ? 1 : 2;
  if (!gen) return parts;
  Frame f;
  frameOf(plant, &f);
  float radius = 0.5f * length * (plant->diameter > 0 ? plant->diameter : 1) * (plant->foliageDensity > 0 ? plant->foliageDensity : 1);
  GenFn begin = (GenFn)g_callbacks[cbBeginPlant], end = (GenFn)g_callbacks[cbEndPlant];
  GenMeshFn meshFn = (GenMeshFn)g_callbacks[cbMesh];
  if (!begin || !end || !meshFn) return -10000;
  if (!begin(gen)) return 0;
  int ok = 1;
  for (int i = 0; i < parts && ok; i++) {
    CArPlantMesh mesh = { NULL, NULL };
    ArPlantMesh_Construct(&mesh, NULL);
    PlantMeshState* s = mesh.state;
    s->nodes = calloc(1, sizeof(PlantNode));
    s->count = 1;
    s->instance = i;
    if (i == 0) trunk(&s->nodes[0], &f, height + (parts > 1 ? 0.5f * radius : 0), 0.5f * thickness);
    else crown(&s->nodes[0], &f, height + 0.5f * radius, radius, fullness, plant->season, plant->seed);
    ok = meshFn(gen, &mesh);
    ArPlantMesh_Destruct(&mesh);
  }
  int rc = end(gen);
  return ok ? rc : 0;
}

typedef int (*LineOutFn)(void* data, const float* start, const float* end);

/* The plant's wireframe: its trunk and three rings of its crown, line by line. 1 when drawn, 0 when the line
 * callback refused. */
EXPORT int ArPlant_LegacyWireframe(CArPlant* plant, void* data)
{
  LineOutFn out = (LineOutFn)g_callbacks[cbLineOut];
  if (!out) return 0;
  Frame f;
  frameOf(plant, &f);
  float height = 2, radius = 1.5f * (plant->diameter > 0 ? plant->diameter : 1);
  float base[3] = { 0, 0, 0 }, top[3] = { 0, 0, height }, a[3], b[3];
  place(&f, base, a, 0);
  place(&f, top, b, 0);
  if (!out(data, a, b)) return 0;
  for (int ring = 0; ring < 3; ring++)
    for (int s = 0; s < 12; s++) {
      float p[3], q[3];
      for (int k = 0; k < 2; k++) {
        float ang = (float)(2 * M_PI * (s + k) / 12);
        float* dst = k ? q : p;
        float l[3];
        if (ring == 0) { l[0] = radius * cosf(ang); l[1] = radius * sinf(ang); l[2] = height + radius; }
        else if (ring == 1) { l[0] = radius * cosf(ang); l[1] = 0; l[2] = height + radius + radius * sinf(ang); }
        else { l[0] = 0; l[1] = radius * cosf(ang); l[2] = height + radius + radius * sinf(ang); }
        place(&f, l, dst, 0);
      }
      if (!out(data, p, q)) return 0;
    }
  return 1;
}

/* Grows the plant as meshes of doc's scene (the trunk and, except in winter, the crown, each coloured as its part).
 * The number of meshes added. */
EXPORT int ArDoc_MakePlant(CArDoc* doc, CArPlant* plant, const float* values, int count)
{
  extern CArMesh* ArDoc_NewMesh(CArDoc*, int);
  extern int ArMesh_Begin(CArMesh*, int, int);
  extern int ArMesh_AddVertex(CArMesh*, int, const float*, const float*, const float*);
  extern int ArMesh_AddFace(CArMesh*, int, int, int);
  extern int ArMesh_End(CArMesh*);
  float scale = count > 0 && values[0] > 0 ? values[0] : 1;
  float height = (count > 1 && values[1] > 0 ? values[1] : 2) * scale;
  float thickness = (count > 2 && values[2] > 0 ? values[2] : 0.2f) * scale;
  float length = (count > 3 && values[3] > 0 ? values[3] : 3) * scale;
  float fullness = count > 4 ? values[4] : 0.5f;
  float radius = 0.5f * length * (plant->diameter > 0 ? plant->diameter : 1) * (plant->foliageDensity > 0 ? plant->foliageDensity : 1);
  int parts = plant->season == 6 ? 1 : 2;
  Frame f;
  frameOf(plant, &f);
  for (int i = 0; i < parts; i++) {
    PlantNode n = { 0 };
    if (i == 0) trunk(&n, &f, height + (parts > 1 ? 0.5f * radius : 0), 0.5f * thickness);
    else crown(&n, &f, height + 0.5f * radius, radius, fullness, plant->season, plant->seed);
    CArMesh* m = ArDoc_NewMesh(doc, plant->group);
    ArMesh_Begin(m, n.numVerts, 1);
    for (int v = 0; v < n.numVerts; v++) ArMesh_AddVertex(m, v, n.verts + 8 * v, n.verts + 8 * v + 3, n.verts + 8 * v + 6);
    for (int k = 0; k < n.numFaces; k++) ArMesh_AddFace(m, n.faces[3 * k], n.faces[3 * k + 1], n.faces[3 * k + 2]);
    ArMesh_End(m);
    m->color = n.color;
    free(n.verts);
    free(n.faces);
  }
  return parts;
}
