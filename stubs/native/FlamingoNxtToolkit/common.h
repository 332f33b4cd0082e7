/* Stand-in for the render toolkit behind 003_Flamingo (see toolkit.h): macros that write the
 * exported entry points which only hold a value and hand it back, or copy and serialise an object. */
#ifndef FLAMINGO_COMMON_H
#define FLAMINGO_COMMON_H
#include "toolkit.h"

#define SELF(p) ((obj *)(p))

/* getter K_N and setter K_SetN of one value, read and written on the object ACC(p) */
#define PROP_F(K, N, ACC) \
  EXPORT float K##_##N(void *p) { return (float)getd(ACC(p), #N, 0); } \
  EXPORT void K##_Set##N(void *p, float v) { setd(ACC(p), #N, v); }
#define PROP_I(K, N, ACC) \
  EXPORT int K##_##N(void *p) { return (int)getd(ACC(p), #N, 0); } \
  EXPORT void K##_Set##N(void *p, int v) { setd(ACC(p), #N, v); }
#define PROP_B(K, N, ACC) \
  EXPORT u8bool K##_##N(void *p) { return getd(ACC(p), #N, 0) != 0; } \
  EXPORT void K##_Set##N(void *p, u8bool v) { setd(ACC(p), #N, v ? 1 : 0); }
#define PROP_V(K, N, ACC) \
  EXPORT void K##_##N(void *p, v3 *out) { getv(ACC(p), #N, &out->x, 3); } \
  EXPORT void K##_Set##N(void *p, v3 v) { setv(ACC(p), #N, &v.x, 3); }
#define PROP_C(K, N, ACC) \
  EXPORT void K##_##N(void *p, c4 *out) { getv(ACC(p), #N, &out->r, 4); } \
  EXPORT void K##_Set##N(void *p, c4 v) { setv(ACC(p), #N, &v.r, 4); }

/* K_New copies src, or makes a new object through INIT; K_Delete frees what no other object holds */
#define OBJ_NEW(K, INIT) \
  EXPORT void *K##_New(void *src) { return src ? obj_copy(src) : INIT; } \
  EXPORT void K##_Delete(void *p) { if (p && !SELF(p)->parent) obj_free(p); }

/* text and byte forms of an object of kind KIND */
#define OBJ_XML(K, KIND) \
  EXPORT u8bool K##_FromBytes(void *p, const char *bytes, int n) { return obj_read_into(p, bytes, n, KIND); } \
  EXPORT u8bool K##_FromXmlString(void *p, const wch *s) \
  { \
    char *u = to_utf8(s); \
    int r = obj_read_into(p, u, (int)strlen(u), KIND); \
    free(u); \
    return r; \
  } \
  EXPORT void K##_ToXmlString(void *p, u8bool header, void *holder) { obj_to_holder(p, header, holder); } \
  EXPORT void *K##_ToXmlWriter(void *p, u8bool compress) { return xml_writer(p); }

#define OBJ_TOFILE(K) \
  EXPORT u8bool K##_ToFile(void *p, const wch *file, u8bool compress) \
  { \
    int n; \
    char *x = obj_to_xml(p, 1, &n); \
    int r = write_file(file, x, n); \
    free(x); \
    return r; \
  }

/* string slots i of GetString / SetString, kept as properties "s0", "s1", ... */
#define OBJ_STRINGS(K, ACC) \
  EXPORT void K##_GetString(void *p, int i, void *holder) \
  { \
    char name[16]; \
    snprintf(name, sizeof(name), "s%d", i); \
    holder_set(holder, gets16(ACC(p), name)); \
  } \
  EXPORT void K##_SetString(void *p, int i, const wch *s) \
  { \
    char name[16]; \
    snprintf(name, sizeof(name), "s%d", i); \
    sets16(ACC(p), name, s); \
  }

obj *doc_of(obj *o);
obj *material_node(void *p);
int find_file(const wch *name, void *holder);
EXPORT void CArMaterial_AverageColor(void *p, c4 *out);
EXPORT int CArDoc_WriteModel(void *p, const wch *file, void *view);
#endif
