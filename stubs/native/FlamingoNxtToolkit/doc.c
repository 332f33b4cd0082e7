/* Stand-in for the render toolkit behind 003_Flamingo (see toolkit.h): documents (CArDoc_*). A
 * document holds its sun, materials, lights, meshes, instances and plants as child objects, and
 * counts the groups and rays the scene uses. */
#include "common.h"

enum { ROLE_GROUND_MAPPING = 100 };

obj *doc_of(obj *o)
{
  while (o && o->kind != K_DOC)
    o = o->parent;
  return o;
}

static obj *doc_new(void)
{
  obj *d = obj_new(K_DOC);
  obj *sun = obj_add(d, obj_new(K_SUN), 0);
  setd(sun, "Intensity", 1);
  setd(sun, "Altitude", M_PI / 4);
  setd(sun, "Azimuth", M_PI * 3 / 4);
  setd(d, "NumLightingChannels", 1);
  return d;
}

OBJ_NEW(CArDoc, doc_new())
OBJ_TOFILE(CArDoc)
PROP_I(CArDoc, Engine, SELF)
PROP_I(CArDoc, NumLightingChannels, SELF)

/* Reading a document keeps its sun object, which the managed Sun wrappers point at. */
static int doc_read(obj *d, const char *text, int len)
{
  obj *o = text ? obj_from_xml(text, len) : NULL;
  if (!o || o->kind != K_DOC)
  {
    obj_free(o);
    return 0;
  }
  obj *sun = obj_kid(d, K_SUN, 0);
  for (int i = 0; sun && i < d->nkids; i++)
    if (d->kids[i] == sun)
      d->kids[i] = obj_new(K_SUN);      /* detached, so the assignment below keeps it */
  obj_assign(d, o);
  obj_free(o);
  if (!sun)
    return 1;
  obj *read_sun = obj_kid(d, K_SUN, 0);
  if (!read_sun)
  {
    obj_add(d, sun, 0);
    return 1;
  }
  obj_assign(sun, read_sun);
  for (int i = 0; i < d->nkids; i++)
    if (d->kids[i] == read_sun)
      d->kids[i] = sun;
  sun->parent = d;
  obj_free(read_sun);
  return 1;
}

EXPORT u8bool CArDoc_FromBytes(void *p, const char *bytes, int n)
{
  return doc_read(p, bytes, n);
}

EXPORT u8bool CArDoc_FromXmlString(void *p, const wch *s)
{
  char *u = to_utf8(s);
  int r = doc_read(p, u, (int)strlen(u));
  free(u);
  return r;
}

EXPORT void CArDoc_ToXmlString(void *p, u8bool header, void *holder)
{
  obj_to_holder(p, header, holder);
}

EXPORT void *CArDoc_ToXmlWriter(void *p, u8bool compress)
{
  return xml_writer(p);
}

EXPORT u8bool CArDoc_ReadFile(void *p, const wch *file)
{
  int n;
  char *text = read_file(file, &n);
  int r = doc_read(p, text, n);
  free(text);
  return r;
}

EXPORT void *CArDoc_Sun(void *p)
{
  return obj_kid(p, K_SUN, 0);
}

EXPORT int CArDoc_GetSunOn(void *p) { return (int)getd(p, "SunOn", 0); }
EXPORT void CArDoc_SetSunOn(void *p, int on) { setd(p, "SunOn", on); }
EXPORT void CArDoc_EnableGroundPlane(void *p, u8bool on) { setd(p, "GroundPlane", on); }
EXPORT u8bool CArDoc_IsGroundPlaneEnabled(void *p) { return getd(p, "GroundPlane", 0) != 0; }
EXPORT void CArDoc_SetGroundPlaneAlpha(void *p, u8bool on) { setd(p, "GroundPlaneAlpha", on); }
EXPORT u8bool CArDoc_GetGroundPlaneAlpha(void *p) { return getd(p, "GroundPlaneAlpha", 0) != 0; }
EXPORT void CArDoc_SetGroundPlaneElevation(void *p, float z) { setd(p, "GroundPlaneElevation", z); }
EXPORT float CArDoc_GetGroundPlaneElevation(void *p) { return (float)getd(p, "GroundPlaneElevation", 0); }
EXPORT void CArDoc_SetGroundPlaneMaterial(void *p, int i) { setd(p, "GroundPlaneMaterial", i); }

EXPORT void CArDoc_SetGroundPlaneMapping(void *p, void *mapping)
{
  obj *old = obj_kid(p, K_MAPPING, ROLE_GROUND_MAPPING);
  if (old)
    obj_remove(p, old);
  if (mapping)
    obj_add(p, obj_copy(mapping), ROLE_GROUND_MAPPING);
}

/* materials are numbered in the order they were added */
EXPORT int CArDoc_NewMaterial(void *p, void *source)
{
  obj *m = source ? obj_copy(source) : obj_new(K_MATERIAL);
  obj_add(p, m, 0);
  return obj_count(p, K_MATERIAL) - 1;
}

EXPORT void CArDoc_SetMaterial(void *p, int index, void *source)
{
  obj *m = obj_nth(p, K_MATERIAL, index);
  if (!m)
    return;
  if (source)
    obj_assign(m, source);
  else
    obj_clear(m);
}

EXPORT int CArDoc_NumMaterials(void *p) { return obj_count(p, K_MATERIAL); }
EXPORT int CArDoc_NumLights(void *p) { return obj_count(p, K_LIGHT); }

static int add_light(obj *d, obj *light, int daylight)
{
  obj *l = obj_add(d, obj_copy(light), 0);
  setd(l, "Daylight", daylight);
  return obj_count(d, K_LIGHT) - 1;
}

EXPORT int CArDoc_AddLight(void *p, void *light) { return light ? add_light(p, light, 0) : -1; }
EXPORT int CArDoc_AddDaylight(void *p, void *light) { return light ? add_light(p, light, 1) : -1; }

EXPORT int CArDoc_NewGroup(void *p)
{
  int g = (int)getd(p, "Groups", 0) + 1;
  setd(p, "Groups", g);
  return g;
}

EXPORT void *CArDoc_NewMesh(void *p)
{
  return obj_add(p, obj_new(K_MESH), 0);
}

EXPORT long long CArDoc_NumMeshes(void *p) { return obj_count(p, K_MESH); }

static long long mesh_faces(obj *mesh)
{
  prop *f = prop_find(mesh, "F");
  return f ? f->n / 4 : 0;
}

EXPORT long long CArDoc_NumFaces(void *p)
{
  long long n = 0;
  for (int i = 0; i < SELF(p)->nkids; i++)
    if (SELF(p)->kids[i]->kind == K_MESH)
      n += mesh_faces(SELF(p)->kids[i]);
  return n;
}

/* faces as they appear in the scene: meshes of a group count once for each instance of it */
EXPORT long long CArDoc_NumApparentFaces(void *p)
{
  obj *d = p;
  long long n = 0;
  for (int i = 0; i < d->nkids; i++)
  {
    obj *m = d->kids[i];
    if (m->kind != K_MESH)
      continue;
    int group = (int)getd(m, "Group", 0), uses = 0, proto = 0;
    for (int k = 0; k < d->nkids; k++)
    {
      if (d->kids[k]->kind == K_INSTANCE && (int)getd(d->kids[k], "ProtoGroup", -1) == group)
      {
        uses++;
        proto = 1;
      }
    }
    n += mesh_faces(m) * (proto ? uses : 1);
  }
  return n;
}

EXPORT long long CArDoc_NumPrims(void *p)
{
  return obj_count(p, K_MESH) + obj_count(p, K_LIGHT) + obj_count(p, K_INSTANCE);
}

EXPORT long long CArDoc_RaysCast(void *p)
{
  return (long long)getd(p, "RaysCast", 0);
}

/* ready to render when every mesh has been ended */
EXPORT int CArDoc_Prep(void *p)
{
  obj *d = p;
  for (int i = 0; i < d->nkids; i++)
    if (d->kids[i]->kind == K_MESH && getd(d->kids[i], "Begun", 0) != 0)
      return 0;
  setd(d, "RaysCast", 0);
  return 1;
}

/* resolves the image files the materials name through the find-file callback */
static void load_images(obj *o)
{
  if (o->kind == K_IMAGEMAP || o->kind == K_MATIMAGE)
  {
    const wch *name = gets16(o, "s0");
    if (name[0])
    {
      wch *found = NULL;
      int ok = file_exists(name) || find_file(name, &found);
      free(found);
      setd(o, "LinkResolved", ok);
    }
  }
  for (int i = 0; i < o->nkids; i++)
    load_images(o->kids[i]);
}

EXPORT void CArDoc_LoadAllMaterials(void *p)
{
  obj *d = p;
  for (int i = 0; i < d->nkids; i++)
    if (d->kids[i]->kind == K_MATERIAL)
      load_images(d->kids[i]);
}

EXPORT void CArDoc_RemoveAllGeometry(void *p)
{
  obj *d = p;
  for (int i = d->nkids - 1; i >= 0; i--)
  {
    int k = d->kids[i]->kind;
    if (k == K_MESH || k == K_INSTANCE || k == K_MATERIAL || k == K_PLANT || k == K_LIGHT)
      obj_remove(d, d->kids[i]);
  }
  setd(d, "Groups", 0);
}

/* a lighting scheme file is a document that holds the lights and the sun */
EXPORT int CArDoc_WriteLightingScheme(void *p, const wch *file)
{
  obj *d = p, *scheme = obj_new(K_DOC);
  setd(scheme, "SunOn", getd(d, "SunOn", 0));
  setd(scheme, "NumLightingChannels", getd(d, "NumLightingChannels", 1));
  for (int i = 0; i < d->nkids; i++)
    if (d->kids[i]->kind == K_LIGHT || d->kids[i]->kind == K_SUN)
      obj_add(scheme, obj_copy(d->kids[i]), d->kids[i]->role);
  int n;
  char *x = obj_to_xml(scheme, 1, &n);
  int r = write_file(file, x, n);
  free(x);
  obj_free(scheme);
  return r;
}

EXPORT int CArDoc_ReadLightingScheme(void *p, const wch *file)
{
  int n;
  char *text = read_file(file, &n);
  obj *scheme = text ? obj_from_xml(text, n) : NULL;
  free(text);
  if (!scheme || scheme->kind != K_DOC)
  {
    obj_free(scheme);
    return 0;
  }
  obj *d = p;
  for (int i = d->nkids - 1; i >= 0; i--)
    if (d->kids[i]->kind == K_LIGHT)
      obj_remove(d, d->kids[i]);
  for (int i = 0; i < scheme->nkids; i++)
  {
    obj *k = scheme->kids[i];
    if (k->kind == K_LIGHT)
      obj_add(d, obj_copy(k), k->role);
    else if (k->kind == K_SUN && obj_kid(d, K_SUN, 0))
      obj_assign(obj_kid(d, K_SUN, 0), k);
  }
  setd(d, "SunOn", getd(scheme, "SunOn", 0));
  setd(d, "NumLightingChannels", getd(scheme, "NumLightingChannels", 1));
  obj_free(scheme);
  return 1;
}

/* a model file is the document with, when one is given, a copy of the view inside it */
EXPORT int CArDoc_WriteModel(void *p, const wch *file, void *view)
{
  obj *d = p, *v = view ? obj_add(d, obj_copy(view), 0) : NULL;
  int n;
  char *x = obj_to_xml(d, 1, &n);
  if (v)
    obj_remove(d, v);
  int r = write_file(file, x, n);
  free(x);
  return r;
}

EXPORT int CArDoc_ReadModel(void *p, const wch *file, void *view)
{
  int n;
  char *text = read_file(file, &n);
  int r = doc_read(p, text, n);
  free(text);
  if (!r)
    return 0;
  obj *d = p, *v = obj_nth(d, K_VIEW, 0);
  if (v && view)
    obj_assign(view, v);
  while ((v = obj_nth(d, K_VIEW, 0)))
    obj_remove(d, v);
  return 1;
}
