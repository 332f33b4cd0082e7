/* Stand-in for the render toolkit behind 003_Flamingo (Flamingo.Nxt.Toolkit_c.dll), built into
 * libFlamingoNxtToolkit.so. It is not a renderer: it holds what the managed wrappers set (documents,
 * materials and their node trees, lights, sun, decals, meshes, instances, images, plants), hands it
 * back, writes a document to bytes and reads it back, and on a view's render fills the image buffer
 * from the meshes, materials and lights it holds, firing the view callback as the wrappers expect.
 * Every object is a tree of named properties and child objects; see store.c. */
#ifndef FLAMINGO_TOOLKIT_H
#define FLAMINGO_TOOLKIT_H
#include <stdint.h>
#include <stddef.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <math.h>
#include <errno.h>
#include <fenv.h>
#include <pthread.h>
#include <sys/stat.h>
#include <sys/time.h>
#include <dlfcn.h>

#pragma GCC visibility push(hidden)   /* only the EXPORT entry points leave the library */

#define EXPORT __attribute__((visibility("default")))

typedef uint16_t wch;                  /* one UTF-16 unit: managed strings are marshalled as LPWStr */
typedef unsigned char u8bool;          /* [MarshalAs(UnmanagedType.U1)] bool */
typedef struct { float x, y, z; } v3;  /* Point3f, Vector3f */
typedef struct { float x, y; } v2;     /* Point2f */
typedef struct { float r, g, b, a; } c4; /* Color4f */
typedef struct { int a, b, c, d; } face; /* MeshFace */
typedef struct { double m[16]; } xform;  /* Transform, row major */
typedef struct { uint32_t a; uint16_t b, c; uint8_t d[8]; } guid;

enum kind
{
  K_DOC, K_VIEW, K_MATERIAL, K_MATIMAGE, K_IMAGEMAP, K_MAPPING, K_LIGHT, K_SUN, K_DECAL, K_MESH,
  K_INSTANCE, K_PLANT, K_PLANTDEF, K_PLANTGEN, K_PLANTMESH, K_HDR, K_NIF, K_FARM, K_DIB, K_PROGRESS,
  K_WRITER, K_COUNT
};

typedef struct prop
{
  char name[48];
  char type;       /* 'd' numbers, 's' text (UTF-16), 'b' bytes */
  int n;           /* count of numbers, text units or bytes */
  void *data;      /* double[n], wch[n + 1] or unsigned char[n] */
} prop;

typedef struct obj obj;
struct obj
{
  int kind;
  int role;            /* place in the parent: a slot, a child position, ... */
  obj *parent;         /* set for children held by another object */
  prop *props; int nprops, capprops;
  obj **kids; int nkids, capkids;
  obj *cur;            /* materials: the node the property calls act on */
  void *extra;         /* per-kind run-time data that is not written out (views, writers) */
};

/* store.c: objects and properties */
obj *obj_new(int kind);
obj *obj_copy(const obj *src);
void obj_free(obj *o);
void obj_clear(obj *o);                       /* drops properties and children */
void obj_assign(obj *dst, const obj *src);    /* dst becomes a copy of src, keeping kind and parent */
obj *obj_add(obj *parent, obj *kid, int role);
void obj_remove(obj *parent, obj *kid);       /* removes and frees */
obj *obj_kid(const obj *o, int kind, int role);
int obj_count(const obj *o, int kind);
obj *obj_nth(const obj *o, int kind, int n);
prop *prop_find(const obj *o, const char *name);
prop *prop_put(obj *o, const char *name, char type, int n, const void *data);
double getd(const obj *o, const char *name, double def);
void setd(obj *o, const char *name, double v);
void getv(const obj *o, const char *name, float *out, int n);  /* leaves out as is when unset */
void setv(obj *o, const char *name, const float *v, int n);
const wch *gets16(const obj *o, const char *name);
void sets16(obj *o, const char *name, const wch *s);
void append_doubles(obj *o, const char *name, const double *v, int n);

/* store.c: text, files, string holders */
int wlen(const wch *s);
wch *wdup(const wch *s);
char *to_utf8(const wch *s);                  /* malloc'ed */
wch *from_utf8(const char *s);                /* malloc'ed */
void holder_set(void *holder, const wch *s);  /* FlamingoStringWrapper: first field is the text */
void holder_set8(void *holder, const char *s);
const wch *holder_get(void *holder);
char *obj_to_xml(const obj *o, int header, int *len);   /* malloc'ed UTF-8 */
obj *obj_from_xml(const char *text, int len);           /* NULL when the text holds no object */
int obj_read_into(obj *dst, const char *text, int len, int kind);
int write_file(const wch *path, const void *data, int len);
char *read_file(const wch *path, int *len);
void obj_to_holder(const obj *o, int header, void *holder);
void *xml_writer(const obj *o);               /* CArXmlWriter holding the bytes */
int file_exists(const wch *path);

/* render.c */
void view_stop(obj *view);
double now_ms(void);
#endif
