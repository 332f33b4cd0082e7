/* Stand-in for the render toolkit behind 003_Flamingo (see toolkit.h): lights, the sun, decals,
 * meshes, instances and plants (CArLight_*, CArSun_*, CArDecal_*, CArMesh_*, CArInstance_*,
 * CArPlant*_*). */
#include "common.h"

#define DEG (3.14159265358979323846 / 180.0)

/* ---------------------------------------------------------------- lights */

static obj *light_new(void)
{
  obj *l = obj_new(K_LIGHT);
  float white[4] = { 1, 1, 1, 1 }, down[3] = { 0, 0, -1 };
  setv(l, "Color", white, 4);
  setv(l, "Direction", down, 3);
  setd(l, "Flags", 1 | 2);   /* on, visible */
  setd(l, "Distribution", 1);
  setd(l, "Flux", 1000);
  return l;
}

OBJ_NEW(CArLight, light_new())
OBJ_XML(CArLight, K_LIGHT)
OBJ_TOFILE(CArLight)
OBJ_STRINGS(CArLight, SELF)
PROP_C(CArLight, Color, SELF)
PROP_F(CArLight, Beam, SELF)
PROP_F(CArLight, Flux, SELF)
PROP_F(CArLight, Length, SELF)
PROP_F(CArLight, Radius, SELF)
PROP_F(CArLight, Width, SELF)
PROP_I(CArLight, Channel, SELF)
PROP_I(CArLight, Distribution, SELF)
PROP_I(CArLight, Flags, SELF)
PROP_I(CArLight, Geometry, SELF)
PROP_I(CArLight, UseObjectColor, SELF)
PROP_V(CArLight, Direction, SELF)
PROP_V(CArLight, Location, SELF)
PROP_V(CArLight, XAxis, SELF)

/* the goniometric file is kept by name; the light then takes its brightness from it */
EXPORT int CArLight_LoadGoniometry(void *p, const wch *file)
{
  if (!file_exists(file))
    return 0;
  sets16(p, "GoniometricFile", file);
  setd(p, "Distribution", 5);
  return 1;
}

/* also read on meshes, which CArMesh_SetLuminaire marks */
EXPORT int CArLight_Luminaire(void *p) { return (int)getd(p, "Luminaire", 0); }

/* ---------------------------------------------------------------- sun */

PROP_F(CArSun, Altitude, SELF)
PROP_F(CArSun, Azimuth, SELF)
PROP_F(CArSun, Cloudiness, SELF)
PROP_F(CArSun, Highlight, SELF)
PROP_F(CArSun, Intensity, SELF)
PROP_F(CArSun, Latitude, SELF)
PROP_F(CArSun, Longitude, SELF)
PROP_F(CArSun, North, SELF)
PROP_F(CArSun, TimeZone, SELF)
PROP_I(CArSun, Channel, SELF)
PROP_I(CArSun, Date, SELF)
PROP_I(CArSun, DaylightTime, SELF)
PROP_I(CArSun, Flags, SELF)
PROP_I(CArSun, Time, SELF)

/* Sun position for a day of the year (1..366), minutes after midnight local time, latitude and
 * longitude in degrees (east positive) and the time zone in hours; the angles in radians, the
 * azimuth clockwise from north in -pi..pi. */
EXPORT void CArToolkit_SolarAngleCalculator(int day, int minutes, int daylight_time, float latitude, float longitude, float time_zone, float *azimuth, float *altitude)
{
  double decl = 23.45 * DEG * sin(2 * M_PI * (284 + day) / 365.0);
  double b = 2 * M_PI * (day - 81) / 365.0;
  double equation_of_time = 9.87 * sin(2 * b) - 7.53 * cos(b) - 1.5 * sin(b);
  double solar_minutes = minutes - (daylight_time ? 60 : 0) + 4 * (longitude - 15 * time_zone) + equation_of_time;
  double hour_angle = (solar_minutes / 60.0 - 12) * 15 * DEG;
  double lat = latitude * DEG;
  double sin_alt = sin(lat) * sin(decl) + cos(lat) * cos(decl) * cos(hour_angle);
  *altitude = (float)asin(sin_alt);
  double az = atan2(sin(hour_angle), cos(hour_angle) * sin(lat) - tan(decl) * cos(lat)) + M_PI;
  *azimuth = (float)(az > M_PI ? az - 2 * M_PI : az);
}

/* the angles follow date, time and place unless the sun's flag 1 says they are given directly; the
 * date counts from 0 (1 January), north turns the azimuth */
EXPORT void CArSun_Init(void *p)
{
  if ((int)getd(p, "Flags", 0) & 1)
    return;
  if (!prop_find(p, "Date") && !prop_find(p, "Time"))
    return;
  float az, alt;
  CArToolkit_SolarAngleCalculator((int)getd(p, "Date", 171) + 1, (int)getd(p, "Time", 720), (int)getd(p, "DaylightTime", 0),
    (float)getd(p, "Latitude", 0), (float)getd(p, "Longitude", 0), (float)getd(p, "TimeZone", 0), &az, &alt);
  setd(p, "Azimuth", fmod(az + getd(p, "North", 0) + 3 * M_PI, 2 * M_PI) - M_PI);
  setd(p, "Altitude", alt);
}

/* ---------------------------------------------------------------- decals */

OBJ_NEW(CArDecal, obj_new(K_DECAL))
OBJ_XML(CArDecal, K_DECAL)
PROP_F(CArDecal, Bump, SELF)
PROP_F(CArDecal, CylHeight, SELF)
PROP_F(CArDecal, Radius, SELF)
PROP_F(CArDecal, Strength, SELF)
PROP_F(CArDecal, XScale, SELF)
PROP_F(CArDecal, YScale, SELF)
PROP_I(CArDecal, Flags, SELF)
PROP_I(CArDecal, Projection, SELF)
PROP_V(CArDecal, Location, SELF)

EXPORT void CArDecal_XAxis(void *p, v3 *out) { getv(p, "XAxis", &out->x, 3); }
EXPORT void CArDecal_YAxis(void *p, v3 *out) { getv(p, "YAxis", &out->x, 3); }
EXPORT void CArDecal_ZAxis(void *p, v3 *out) { getv(p, "ZAxis", &out->x, 3); }

EXPORT void CArDecal_Axes(void *p, v3 *x, v3 *y, v3 *z)
{
  CArDecal_XAxis(p, x);
  CArDecal_YAxis(p, y);
  CArDecal_ZAxis(p, z);
}

EXPORT void CArDecal_SetAxes(void *p, v3 x, v3 y, v3 z)
{
  setv(p, "XAxis", &x.x, 3);
  setv(p, "YAxis", &y.x, 3);
  setv(p, "ZAxis", &z.x, 3);
}

EXPORT void CArDecal_SetFlagsOn(void *p, int flags, int on)
{
  int f = (int)getd(p, "Flags", 0);
  setd(p, "Flags", on ? (f | flags) : (f & ~flags));
}

EXPORT void CArDecal_SetUVConstraints(void *p, float min_u, float min_v, float max_u, float max_v)
{
  float uv[4] = { min_u, min_v, max_u, max_v };
  setv(p, "UVConstraints", uv, 4);
}

/* ---------------------------------------------------------------- meshes */

PROP_I(CArMesh, AlphaChannelOn, SELF)
PROP_I(CArMesh, CastsIndirectSunShadows, SELF)
PROP_I(CArMesh, CastsShadows, SELF)
PROP_I(CArMesh, Caustics, SELF)
PROP_I(CArMesh, DontReflectSunOrSky, SELF)
PROP_I(CArMesh, Thin, SELF)
PROP_I(CArMesh, Visible, SELF)

EXPORT void CArMesh_SetDaylight(void *p, int v) { setd(p, "Daylight", v); }
EXPORT void CArMesh_SetLightSource(void *p, int v) { setd(p, "LightSource", v); }
EXPORT void CArMesh_SetLuminaire(void *p, int v) { setd(p, "Luminaire", v); }
EXPORT void CArMesh_SetLuminaireGlow(void *p, int v) { setd(p, "LuminaireGlow", v); }

static double *zeros(int n)
{
  return calloc(n ? n : 1, sizeof(double));
}

/* vertices V, normals N, texture coordinates UV (all numbered), faces F of four indexes */
EXPORT int CArMesh_Begin(void *p, int verts, int uvs, int transverse, int group)
{
  if (verts < 0)
    return 0;
  double *z = zeros(verts * 3);
  prop_put(p, "V", 'd', verts * 3, z);
  prop_put(p, "N", 'd', verts * 3, z);
  prop_put(p, "UV", 'd', verts * 2, z);
  prop_put(p, "F", 'd', 0, NULL);
  free(z);
  setd(p, "Group", group);
  setd(p, "Transverse", transverse);
  setd(p, "Begun", 1);
  if (!prop_find(p, "Visible"))
    setd(p, "Visible", 1);
  if (!prop_find(p, "CastsShadows"))
    setd(p, "CastsShadows", 1);
  return 1;
}

static int put3(void *p, const char *name, int index, const float *v, int n)
{
  prop *a = prop_find(p, name);
  if (!a || index < 0 || (index + 1) * n > a->n)
    return 0;
  for (int i = 0; i < n; i++)
    ((double *)a->data)[index * n + i] = v[i];
  return 1;
}

EXPORT int CArMesh_AddVertexF(void *p, int index, v3 point, v3 *normal, v2 *uva, v2 *uvb, v3 *tangent)
{
  if (!put3(p, "V", index, &point.x, 3))
    return -1;
  put3(p, "N", index, &normal->x, 3);
  put3(p, "UV", index, &uva->x, 2);
  return index;
}

EXPORT int CArMesh_AddVertexTC(void *p, int index, int channel, float u, float v)
{
  char name[32];
  snprintf(name, sizeof(name), "UV%d", channel);
  prop *a = prop_find(p, name);
  prop *verts = prop_find(p, "V");
  if (!verts)
    return -1;
  if (!a)
  {
    double *z = zeros(verts->n / 3 * 2);
    a = prop_put(p, name, 'd', verts->n / 3 * 2, z);
    free(z);
  }
  float uv[2] = { u, v };
  return put3(p, name, index, uv, 2) ? index : -1;
}

EXPORT int CArMesh_SetMappingChannelId(void *p, int index, int channel)
{
  char name[32];
  snprintf(name, sizeof(name), "MappingChannel%d", index);
  setd(p, name, channel);
  return 1;
}

EXPORT int CArMesh_AddFace(void *p, face f)
{
  prop *v = prop_find(p, "V");
  int nv = v ? v->n / 3 : 0;
  if (f.a < 0 || f.b < 0 || f.c < 0 || f.a >= nv || f.b >= nv || f.c >= nv || f.d >= nv)
    return -1;
  double d[4] = { f.a, f.b, f.c, f.d };
  append_doubles(p, "F", d, 4);
  return prop_find(p, "F")->n / 4 - 1;
}

EXPORT int CArMesh_End(void *p)
{
  setd(p, "Begun", 0);
  prop *f = prop_find(p, "F");
  return f && f->n > 0;
}

EXPORT int CArMesh_FaceCount(void *p)
{
  prop *f = prop_find(p, "F");
  return f ? f->n / 4 : 0;
}

/* a material index of the document; -1 with a colour gives the mesh that colour */
EXPORT void CArMesh_SetMaterial(void *p, int index, c4 color)
{
  setd(p, "Material", index);
  if (color.r >= 0 && color.g >= 0 && color.b >= 0)
    setv(p, "Color", &color.r, 4);
}

static void put_kid(obj *p, void *src, int kind, int role, int replace)
{
  obj *old = replace ? obj_kid(p, kind, role) : NULL;
  if (old)
    obj_remove(p, old);
  if (src)
    obj_add(p, obj_copy(src), role);
}

EXPORT void CArMesh_SetMapping(void *p, void *mapping) { put_kid(p, mapping, K_MAPPING, 0, 1); }
EXPORT void CArMesh_AddDecal(void *p, void *decal) { put_kid(p, decal, K_DECAL, 0, 0); }
EXPORT void CArMesh_SetGroundCover(void *p, void *plant) { put_kid(p, plant, K_PLANT, 0, 1); }

/* ---------------------------------------------------------------- instances */

OBJ_NEW(CArInstance, obj_new(K_INSTANCE))

/* the document keeps a record of each placement; later material and colour calls reach the
 * record of the last placement too */
EXPORT int CArInstance_Init(void *p, void *doc, int ref_group, int proto_group, xform *to_world, xform *from_world)
{
  obj *i = p;
  if (!doc || proto_group < 0)
    return 0;
  setd(i, "RefGroup", ref_group);
  setd(i, "ProtoGroup", proto_group);
  prop_put(i, "ToWorld", 'd', 16, to_world->m);
  prop_put(i, "FromWorld", 'd', 16, from_world->m);
  i->extra = obj_add(doc, obj_copy(i), 0);
  return 1;
}

static void instance_set(obj *i, const char *name, const float *v, int n)
{
  setv(i, name, v, n);
  if (i->extra)
    setv(i->extra, name, v, n);
}

EXPORT void CArInstance_SetColor(void *p, c4 c) { instance_set(p, "Color", &c.r, 4); }
EXPORT void CArInstance_Color(void *p, c4 *out) { getv(p, "Color", &out->r, 4); }

/* the material the instance uses in place of material_id; material_id when none was set */
EXPORT void CArInstance_SetMaterial(void *p, int material_id, int floating_color)
{
  float v[2] = { (float)material_id, (float)floating_color };
  instance_set(p, "Material", v, 2);
}

EXPORT int CArInstance_Material(void *p, int material_id)
{
  float v[2] = { (float)material_id, 0 };
  getv(p, "Material", v, 2);
  return (int)v[0];
}

/* ---------------------------------------------------------------- plants */

static obj *plantdef_new(void)
{
  obj *d = obj_new(K_PLANTDEF);
  setd(d, "Scale", 1);
  setd(d, "Height", 5);
  setd(d, "Width", 3);
  return d;
}

OBJ_NEW(CArPlantDef, plantdef_new())
OBJ_XML(CArPlantDef, K_PLANTDEF)
OBJ_TOFILE(CArPlantDef)
PROP_F(CArPlantDef, Scale, SELF)

/* a new definition has the size of a small tree; the plant's size is that times the scale */
EXPORT void CArPlantDef_Create(void *p)
{
  obj *d = plantdef_new();
  setd(d, "Scale", getd(p, "Scale", 1));
  obj_assign(p, d);
  obj_free(d);
}

static obj *plant_new(void)
{
  obj *p = obj_new(K_PLANT);
  float z[3] = { 0, 0, 1 }, x[3] = { 1, 0, 0 };
  setv(p, "ZAxis", z, 3);
  setv(p, "XAxis", x, 3);
  obj_add(p, plantdef_new(), 0);
  return p;
}

OBJ_NEW(CArPlant, plant_new())
OBJ_XML(CArPlant, K_PLANT)
OBJ_STRINGS(CArPlant, SELF)
PROP_F(CArPlant, Prune, SELF)
PROP_I(CArPlant, Season, SELF)
PROP_I(CArPlant, Topiary, SELF)

EXPORT void *CArPlant_NewWithDoc(void *doc)
{
  return doc ? obj_add(doc, plant_new(), 0) : plant_new();
}

EXPORT void CArPlant_SetBranchDensity(void *p, float v) { setd(p, "BranchDensity", v); }
EXPORT void CArPlant_SetFoliageDensity(void *p, float v) { setd(p, "FoliageDensity", v); }
EXPORT void CArPlant_SetSeed(void *p, int v) { setd(p, "Seed", v); }
EXPORT void CArPlant_SetLocation(void *p, v3 v) { setv(p, "Location", &v.x, 3); }

EXPORT void CArPlant_SetAxes(void *p, v3 z, v3 x)
{
  setv(p, "ZAxis", &z.x, 3);
  setv(p, "XAxis", &x.x, 3);
}

EXPORT void *CArPlant_PlantDef(void *p)
{
  obj *d = obj_kid(p, K_PLANTDEF, 0);
  return d ? d : obj_add(p, plantdef_new(), 0);
}

/* a plant file holds a plant definition; its path is kept as the plant's string 2 */
EXPORT int CArPlant_Init(void *p, const wch *file)
{
  int n;
  char *text = read_file(file, &n);
  if (!text)
    return 0;
  obj *d = CArPlant_PlantDef(p);
  if (!obj_read_into(d, text, n, K_PLANTDEF))
    CArPlantDef_Create(d);
  free(text);
  sets16(p, "s2", file);
  return 1;
}

EXPORT int CArPlant_InitFormPlantDefXmlString(void *p, const wch *xml)
{
  char *u = to_utf8(xml);
  int r = obj_read_into(CArPlant_PlantDef(p), u, (int)strlen(u), K_PLANTDEF);
  free(u);
  return r;
}

/* The plant the stand-in grows: a trunk and a crown, each an eight-sided prism of triangles, sized
 * by the definition and placed at the plant's location along its axes. */
typedef struct { float v[32][3]; float n[32][3]; int f[48][4]; int nv, nf; } plant_mesh;

static void plant_size(obj *plant, float *height, float *width)
{
  obj *d = CArPlant_PlantDef(plant);
  float scale = (float)getd(d, "Scale", 1);
  float prune = (float)getd(plant, "Prune", 0);
  *height = (float)getd(d, "Height", 5) * scale * (1 - prune / 100.f * 0.5f);
  *width = (float)getd(d, "Width", 3) * scale;
}

static void prism(obj *plant, plant_mesh *m, float z0, float z1, float r0, float r1)
{
  float loc[3] = { 0, 0, 0 }, z[3] = { 0, 0, 1 }, x[3] = { 1, 0, 0 };
  getv(plant, "Location", loc, 3);
  getv(plant, "ZAxis", z, 3);
  getv(plant, "XAxis", x, 3);
  float y[3] = { z[1] * x[2] - z[2] * x[1], z[2] * x[0] - z[0] * x[2], z[0] * x[1] - z[1] * x[0] };
  m->nv = 16;
  m->nf = 16;
  for (int i = 0; i < 8; i++)
  {
    float a = (float)(i * M_PI / 4), c = cosf(a), s = sinf(a);
    for (int k = 0; k < 3; k++)
    {
      m->v[i][k] = loc[k] + (x[k] * c + y[k] * s) * r0 + z[k] * z0;
      m->v[i + 8][k] = loc[k] + (x[k] * c + y[k] * s) * r1 + z[k] * z1;
      m->n[i][k] = m->n[i + 8][k] = x[k] * c + y[k] * s;
    }
    int j = (i + 1) % 8, side[2][3] = { { i, j, j + 8 }, { i, j + 8, i + 8 } };
    for (int t = 0; t < 2; t++)   /* triangles: the fourth index repeats the third */
    {
      memcpy(m->f[i * 2 + t], side[t], sizeof(side[t]));
      m->f[i * 2 + t][3] = side[t][2];
    }
  }
}

typedef int (*gen_int)(uint32_t id);
typedef int (*gen_int_int)(uint32_t id, int index);
typedef int (*gen_mesh)(uint32_t id, void *mesh);
static gen_int g_begin_plant, g_end_plant, g_end_block;
static gen_int_int g_begin_block;
static gen_mesh g_mesh;
static uint32_t g_next_id = 1;

EXPORT void CArPlantGen_SetBeginPlantProc(gen_int f) { g_begin_plant = f; }
EXPORT void CArPlantGen_SetEndPlantProc(gen_int f) { g_end_plant = f; }
EXPORT void CArPlantGen_SetBeginBlockProc(gen_int_int f) { g_begin_block = f; }
EXPORT void CArPlantGen_SetEndBlockProc(gen_int f) { g_end_block = f; }
EXPORT void CArPlantGen_SetMeshProc(gen_mesh f) { g_mesh = f; }

EXPORT void *CArPlantGen_New(void *src)
{
  obj *g = src ? obj_copy(src) : obj_new(K_PLANTGEN);
  setd(g, "Id", g_next_id++);   /* the id tells generators apart, so a copy gets its own */
  return g;
}

EXPORT void CArPlantGen_Delete(void *p) { obj_free(p); }
EXPORT uint32_t CArPlantGen_Id(void *p) { return p ? (uint32_t)getd(p, "Id", 0) : 0; }
EXPORT int CArPlantGen_BeginPlant(void *p) { return g_begin_plant ? g_begin_plant(CArPlantGen_Id(p)) : 1; }
EXPORT int CArPlantGen_EndPlant(void *p) { return g_end_plant ? g_end_plant(CArPlantGen_Id(p)) : 1; }
EXPORT int CArPlantGen_BeginBlock(void *p, int index) { return g_begin_block ? g_begin_block(CArPlantGen_Id(p), index) : 1; }
EXPORT int CArPlantGen_EndBlock(void *p) { return g_end_block ? g_end_block(CArPlantGen_Id(p)) : 1; }

EXPORT void CArPlantGen_Dim(void *p, float *height, float *width)
{
  *height = (float)getd(p, "Height", 0);
  *width = (float)getd(p, "Width", 0);
}

/* the mesh handed to the mesh callback (CArPlantMesh_*) */
EXPORT int CArPlantMesh_NumVerts(void *p) { return ((plant_mesh *)p)->nv; }
EXPORT int CArPlantMesh_NumFaces(void *p) { return ((plant_mesh *)p)->nf; }

EXPORT void CArPlantMesh_Vert(void *p, int i, v3 *point, v3 *normal, float *u, float *v)
{
  plant_mesh *m = p;
  if (i < 0 || i >= m->nv)
    return;
  point->x = m->v[i][0], point->y = m->v[i][1], point->z = m->v[i][2];
  normal->x = m->n[i][0], normal->y = m->n[i][1], normal->z = m->n[i][2];
  *u = (float)(i % 8) / 8;
  *v = (float)(i / 8);
}

EXPORT void CArPlantMesh_Face(void *p, int i, face *f)
{
  plant_mesh *m = p;
  if (i < 0 || i >= m->nf)
    return;
  f->a = m->f[i][0], f->b = m->f[i][1], f->c = m->f[i][2], f->d = m->f[i][3];
}

static void add_doc_mesh(obj *doc, plant_mesh *m, int material)
{
  obj *mesh = obj_add(doc, obj_new(K_MESH), 0);
  double *v = malloc(m->nv * 3 * sizeof(double)), *n = malloc(m->nv * 3 * sizeof(double));
  for (int i = 0; i < m->nv * 3; i++)
  {
    v[i] = m->v[i / 3][i % 3];
    n[i] = m->n[i / 3][i % 3];
  }
  prop_put(mesh, "V", 'd', m->nv * 3, v);
  prop_put(mesh, "N", 'd', m->nv * 3, n);
  for (int i = 0; i < m->nf; i++)
  {
    double f[4] = { m->f[i][0], m->f[i][1], m->f[i][2], m->f[i][3] };
    append_doubles(mesh, "F", f, 4);
  }
  setd(mesh, "Visible", 1);
  setd(mesh, "Material", material);
  free(v);
  free(n);
}

/* grows the plant: begin plant, the trunk's and the crown's meshes, then end plant; a callback that
 * returns 0 stops it. The meshes go to doc when one is given. */
static int grow(obj *plant, obj *gen, obj *doc)
{
  float height, width;
  plant_size(plant, &height, &width);
  if (gen)
  {
    setd(gen, "Height", height);
    setd(gen, "Width", width);
  }
  if (!CArPlantGen_BeginPlant(gen))
    return 0;
  plant_mesh m;
  for (int crown = 0; crown < 2; crown++)
  {
    if (crown)
      prism(plant, &m, height * 0.3f, height, width * 0.5f, width * 0.05f);
    else
      prism(plant, &m, 0, height * 0.4f, width * 0.06f, width * 0.05f);
    if (g_mesh && !g_mesh(CArPlantGen_Id(gen), &m))
      return 0;
    if (doc)
      add_doc_mesh(doc, &m, (int)getd(plant, crown ? "CrownMaterial" : "TrunkMaterial", -1));
  }
  setd(plant, "Generated", 1);
  return CArPlantGen_EndPlant(gen);
}

EXPORT int CArPlantGen_Generate(void *p, void *plant, void *plantdef)
{
  if (!plant)
    return 0;
  if (plantdef && plantdef != obj_kid(plant, K_PLANTDEF, 0))
    obj_assign(CArPlant_PlantDef(plant), plantdef);
  return grow(plant, p, NULL);
}

EXPORT int CArPlant_Generate(void *p, void *gen)
{
  return grow(p, gen, NULL);
}

EXPORT int CArDoc_MakePlant(void *doc, void *plant, void *gen)
{
  return plant ? grow(plant, gen, doc) : 0;
}

/* the outline of the plant as lines: the trunk axis and the crown's edges */
typedef int (*wire_cb)(void *user, v3 *from, v3 *to);

EXPORT int CArPlant_GenLegacyWireframe(void *p, wire_cb cb, void *user)
{
  if (!cb)
    return 0;
  float height, width;
  plant_size(p, &height, &width);
  plant_mesh m;
  prism(p, &m, height * 0.3f, height, width * 0.5f, width * 0.05f);
  int lines = 0;
  for (int i = 0; i < 16; i++)
  {
    int j = i < 8 ? i + 8 : (i - 8 + 1) % 8 + 8;
    v3 a = { m.v[i][0], m.v[i][1], m.v[i][2] }, b = { m.v[j][0], m.v[j][1], m.v[j][2] };
    cb(user, &a, &b);
    lines++;
  }
  return lines;
}
