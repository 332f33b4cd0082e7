/* Stand-in for the render toolkit behind 003_Flamingo (see toolkit.h): materials and their node
 * trees (CArMaterial_*), material images and image maps (CArMaterialImage_*, CArImageMap_*, one
 * object: a material image is an image map), and texture mappings (CArMapping_*).
 * A material is a tree: a node of some NodeType has a first and a second child material (roles 1
 * and 2), a leaf has NodeType -1. The property calls act on the node the tree pointer points at. */
#include "common.h"

enum { ROLE_FIRST = 1, ROLE_SECOND = 2, ROLE_BLEND_IMAGE = 100 };
enum { POS_ROOT, POS_PARENT, POS_FIRST, POS_SECOND };

obj *material_node(void *p)
{
  obj *o = p;
  return o->cur ? o->cur : o;
}

#define NODE material_node

static obj *material_new(void)
{
  obj *m = obj_new(K_MATERIAL);
  float white[4] = { 1, 1, 1, 1 };
  setv(m, "Color", white, 4);
  setd(m, "IndexOfRefraction", 1);
  setd(m, "NodeType", -1);
  return m;
}

OBJ_NEW(CArMaterial, material_new())
OBJ_XML(CArMaterial, K_MATERIAL)
OBJ_TOFILE(CArMaterial)
OBJ_STRINGS(CArMaterial, SELF)

PROP_C(CArMaterial, Color, NODE)
PROP_C(CArMaterial, HighlightColor, NODE)
PROP_C(CArMaterial, TransColor, NODE)
PROP_C(CArMaterial, VaryColor, NODE)
PROP_F(CArMaterial, Attenuation, NODE)
PROP_F(CArMaterial, Blend, NODE)
PROP_F(CArMaterial, Dispersion, NODE)
PROP_F(CArMaterial, DispSaturation, NODE)
PROP_F(CArMaterial, Fresnel, NODE)
PROP_F(CArMaterial, Glow, NODE)
PROP_F(CArMaterial, HighlightIntensity, NODE)
PROP_F(CArMaterial, IndexOfRefraction, NODE)
PROP_F(CArMaterial, MarbledStrength, NODE)
PROP_F(CArMaterial, Offset, NODE)
PROP_F(CArMaterial, PreviewScale, NODE)
PROP_F(CArMaterial, PyramidRotation, NODE)
PROP_F(CArMaterial, PyramidScaleX, NODE)
PROP_F(CArMaterial, PyramidScaleY, NODE)
PROP_F(CArMaterial, PyramidStrength, NODE)
PROP_F(CArMaterial, RubbleStrength, NODE)
PROP_F(CArMaterial, SandpaperStrength, NODE)
PROP_F(CArMaterial, Scattering, NODE)
PROP_F(CArMaterial, Shininess, NODE)
PROP_F(CArMaterial, Translucency, NODE)
PROP_F(CArMaterial, Transparency, NODE)
PROP_F(CArMaterial, Turbulence, NODE)
PROP_F(CArMaterial, Weight, NODE)
PROP_F(CArMaterial, WeightY, NODE)
PROP_F(CArMaterial, WrinkledStrength, NODE)
PROP_I(CArMaterial, BlendMirrorTiles, NODE)
PROP_I(CArMaterial, BlendReverseImage, NODE)
PROP_I(CArMaterial, BlendUseAlpha, NODE)
PROP_I(CArMaterial, BlendUseImage, NODE)
PROP_I(CArMaterial, BlurryTransparency, NODE)
PROP_I(CArMaterial, EditorTemplate, NODE)
PROP_I(CArMaterial, HighlightType, NODE)
PROP_I(CArMaterial, MarbledOn, NODE)
PROP_I(CArMaterial, PyramidOn, NODE)
PROP_I(CArMaterial, ReflectiveShader, NODE)
PROP_I(CArMaterial, RubbleOn, NODE)
PROP_I(CArMaterial, SandpaperOn, NODE)
PROP_I(CArMaterial, SpecifyTransColor, NODE)
PROP_I(CArMaterial, Veneer, NODE)
PROP_I(CArMaterial, WrinkledOn, NODE)
PROP_V(CArMaterial, MarbledScaleXYZ, NODE)
PROP_V(CArMaterial, ScaleXYZ, NODE)
PROP_V(CArMaterial, VaryOrigin, NODE)

static void set_xyz(void *p, const char *name, float x, float y, float z)
{
  float v[3] = { x, y, z };
  setv(NODE(p), name, v, 3);
}

EXPORT void CArMaterial_RubbleScaleXYZ(void *p, v3 *out) { getv(NODE(p), "RubbleScaleXYZ", &out->x, 3); }
EXPORT void CArMaterial_SetRubbleScaleXYZ(void *p, float x, float y, float z) { set_xyz(p, "RubbleScaleXYZ", x, y, z); }
EXPORT void CArMaterial_SandpaperScaleXYZ(void *p, v3 *out) { getv(NODE(p), "SandpaperScaleXYZ", &out->x, 3); }
EXPORT void CArMaterial_SetSandpaperScaleXYZ(void *p, float x, float y, float z) { set_xyz(p, "SandpaperScaleXYZ", x, y, z); }
EXPORT void CArMaterial_WrinkledScaleXYZ(void *p, v3 *out) { getv(NODE(p), "WrinkledScaleXYZ", &out->x, 3); }
EXPORT void CArMaterial_SetWrinkledScaleXYZ(void *p, float x, float y, float z) { set_xyz(p, "WrinkledScaleXYZ", x, y, z); }

/* slot 0 is the start and slot 1 the end of an angular blend */
EXPORT float CArMaterial_Angle(void *p, int i)
{
  float a[2] = { 0, 0 };
  getv(NODE(p), "Angle", a, 2);
  return (i == 0 || i == 1) ? a[i] : 0;
}

EXPORT void CArMaterial_SetAngle(void *p, float v, int i)
{
  float a[2] = { 0, 0 };
  getv(NODE(p), "Angle", a, 2);
  if (i == 0 || i == 1)
    a[i] = v;
  setv(NODE(p), "Angle", a, 2);
}

EXPORT void *CArMaterial_FromFile(const wch *file)
{
  int n;
  char *text = read_file(file, &n);
  obj *m = text ? obj_from_xml(text, n) : NULL;
  free(text);
  if (m && m->kind != K_MATERIAL)
  {
    obj_free(m);
    m = NULL;
  }
  return m;
}

/* ---------------------------------------------------------------- node tree */

static int is_leaf(const obj *n)
{
  return !obj_kid(n, K_MATERIAL, ROLE_FIRST) && !obj_kid(n, K_MATERIAL, ROLE_SECOND);
}

EXPORT int CArMaterial_IsLeaf(void *p) { return is_leaf(NODE(p)); }
EXPORT int CArMaterial_NodeType(void *p) { return (int)getd(NODE(p), "NodeType", -1); }

/* the node becomes one of the given type; a leaf gets two children that start as copies of it */
EXPORT void CArMaterial_CreateNode(void *p, int type)
{
  obj *n = NODE(p);
  if (type < 0)
    return;
  if (is_leaf(n))
  {
    obj *leaf = obj_new(K_MATERIAL);
    for (int i = 0; i < n->nprops; i++)
      prop_put(leaf, n->props[i].name, n->props[i].type, n->props[i].n, n->props[i].data);
    setd(leaf, "NodeType", -1);
    obj_add(n, leaf, ROLE_FIRST);
    obj_add(n, obj_copy(leaf), ROLE_SECOND);
  }
  setd(n, "NodeType", type);
}

EXPORT void CArMaterial_CollapseNode(void *p)
{
  obj *n = NODE(p);
  obj *k;
  while ((k = obj_kid(n, K_MATERIAL, ROLE_FIRST)) || (k = obj_kid(n, K_MATERIAL, ROLE_SECOND)))
    obj_remove(n, k);
  setd(n, "NodeType", -1);
}

EXPORT int CArMaterial_SetMaterialTreePtr(void *p, int pos)
{
  obj *root = p, *n = NODE(p), *to = NULL;
  switch (pos)
  {
  case POS_ROOT: to = root; break;
  case POS_PARENT: to = n != root ? n->parent : NULL; break;
  case POS_FIRST: to = obj_kid(n, K_MATERIAL, ROLE_FIRST); break;
  case POS_SECOND: to = obj_kid(n, K_MATERIAL, ROLE_SECOND); break;
  }
  if (!to)
    return 0;
  root->cur = to == root ? NULL : to;
  return 1;
}

/* level: depth below the root; bit k of path: the second child was taken at depth k + 1 */
EXPORT int CArMaterial_GetMaterialTreePtr(void *p, uint32_t *level, uint32_t *path)
{
  obj *root = p;
  uint32_t depth = 0;
  for (obj *n = NODE(p); n != root; n = n->parent)
    depth++;
  uint32_t bits = 0, d = depth;
  for (obj *n = NODE(p); n != root; n = n->parent, d--)
    if (n->role == ROLE_SECOND)
      bits |= 1u << (d - 1);
  *level = depth;
  *path = bits;
  return 1;
}

EXPORT int CArMaterial_SetMaterialTreePtrLevelAndPath(void *p, uint32_t level, uint32_t path)
{
  obj *root = p, *n = root;
  for (uint32_t d = 0; d < level && n; d++)
    n = obj_kid(n, K_MATERIAL, (path >> d) & 1 ? ROLE_SECOND : ROLE_FIRST);
  if (!n)
    return 0;
  root->cur = n == root ? NULL : n;
  return 1;
}

static void color_sum(const obj *n, double *sum, int *count)
{
  if (is_leaf(n))
  {
    float c[4] = { 0, 0, 0, 1 };
    getv(n, "Color", c, 4);
    for (int i = 0; i < 4; i++)
      sum[i] += c[i];
    (*count)++;
    return;
  }
  for (int i = 0; i < n->nkids; i++)
    if (n->kids[i]->kind == K_MATERIAL)
      color_sum(n->kids[i], sum, count);
}

/* the mean colour of the leaves of the whole tree */
EXPORT void CArMaterial_AverageColor(void *p, c4 *out)
{
  double sum[4] = { 0, 0, 0, 0 };
  int count = 0;
  color_sum(p, sum, &count);
  if (!count)
    return;
  out->r = (float)(sum[0] / count);
  out->g = (float)(sum[1] / count);
  out->b = (float)(sum[2] / count);
  out->a = (float)(sum[3] / count);
}

/* ---------------------------------------------------------------- images of a node */

static void put_image(obj *n, int role, void *image)
{
  obj *old = obj_kid(n, K_MATIMAGE, role);
  if (old)
    obj_remove(n, old);
  if (image)
  {
    obj *copy = obj_copy(image);
    copy->kind = K_MATIMAGE;
    obj_add(n, copy, role);
  }
}

EXPORT int CArMaterial_ImageExists(void *p, int i) { return obj_kid(NODE(p), K_MATIMAGE, i) != NULL; }

EXPORT int CArMaterial_SetImage(void *p, int i, void *image)
{
  if (i < 0 || i > 3)
    return 0;
  put_image(NODE(p), i, image);
  return 1;
}

EXPORT void CArMaterial_Image(void *p, void *out, int i)
{
  obj *image = obj_kid(NODE(p), K_MATIMAGE, i);
  if (image && out)
    obj_assign(out, image);
}

EXPORT void CArMaterial_GetImageName(void *p, int i, void *holder)
{
  obj *image = obj_kid(NODE(p), K_MATIMAGE, i);
  holder_set(holder, image ? gets16(image, "s0") : NULL);
}

EXPORT void CArMaterial_BlendImage(void *p, void *out)
{
  obj *image = obj_kid(NODE(p), K_MATIMAGE, ROLE_BLEND_IMAGE);
  if (image && out)
    obj_assign(out, image);
}

EXPORT void CArMaterial_SetBlendImage(void *p, void *image)
{
  put_image(NODE(p), ROLE_BLEND_IMAGE, image);
}

EXPORT void CArMaterial_SetThumbnail(void *p, const unsigned char *bytes, int n)
{
  if (bytes && n > 0)
    prop_put(p, "Thumbnail", 'b', n, bytes);
  else if (prop_find(p, "Thumbnail"))
    prop_put(p, "Thumbnail", 'b', 0, NULL);
}

EXPORT void *CArMaterial_ThumbnailBytes(void *p, int *len)
{
  prop *t = prop_find(p, "Thumbnail");
  *len = t ? t->n : 0;
  return (t && t->n) ? t->data : NULL;
}

/* ---------------------------------------------------------------- image maps */

static obj *imagemap_new(int kind)
{
  obj *m = obj_new(kind);
  setd(m, "TileX", 1);
  setd(m, "TileY", 1);
  setd(m, "Strength", 1);
  setd(m, "AlphaMax", 1);
  return m;
}

OBJ_NEW(CArImageMap, imagemap_new(K_IMAGEMAP))
OBJ_XML(CArImageMap, K_IMAGEMAP)
OBJ_TOFILE(CArImageMap)
OBJ_NEW(CArMaterialImage, imagemap_new(K_MATIMAGE))
OBJ_XML(CArMaterialImage, K_MATIMAGE)

EXPORT void CArImageMap_GetString(void *p, int i, void *holder)
{
  char name[16];
  snprintf(name, sizeof(name), "s%d", i);
  holder_set(holder, gets16(p, name));
}

PROP_B(CArImageMap, ReverseMaskOn, SELF)
PROP_B(CArImageMap, TransparentMaskOn, SELF)
PROP_C(CArImageMap, MaskColor, SELF)
PROP_F(CArImageMap, AlphaMax, SELF)
PROP_F(CArImageMap, AlphaMin, SELF)
PROP_F(CArImageMap, MaskBlur, SELF)
PROP_F(CArImageMap, MaskSensitivity, SELF)
PROP_I(CArImageMap, Embedded, SELF)
PROP_I(CArImageMap, Linked, SELF)
PROP_I(CArImageMap, MaskType, SELF)

PROP_F(CArMaterialImage, Bump, SELF)
PROP_F(CArMaterialImage, Displacement, SELF)
PROP_F(CArMaterialImage, DispZ, SELF)
PROP_F(CArMaterialImage, EdgeLength, SELF)
PROP_F(CArMaterialImage, NormalMapStrength, SELF)
PROP_F(CArMaterialImage, OffsetX, SELF)
PROP_F(CArMaterialImage, OffsetY, SELF)
PROP_F(CArMaterialImage, Rotation, SELF)
PROP_F(CArMaterialImage, Strength, SELF)
PROP_F(CArMaterialImage, TileX, SELF)
PROP_F(CArMaterialImage, TileY, SELF)
PROP_I(CArMaterialImage, AttenuationChannelOn, SELF)
PROP_I(CArMaterialImage, BaseColorChannelOn, SELF)
PROP_I(CArMaterialImage, HighlightColorChannelOn, SELF)
PROP_I(CArMaterialImage, HighlightIntensityChannelOn, SELF)
PROP_I(CArMaterialImage, HighlightShininessChannelOn, SELF)
PROP_I(CArMaterialImage, HighlightShininessYChannelOn, SELF)
PROP_I(CArMaterialImage, InvertedChannels, SELF)
PROP_I(CArMaterialImage, LockAspectRatio, SELF)
PROP_I(CArMaterialImage, MappingChannel, SELF)
PROP_I(CArMaterialImage, MapType, SELF)
PROP_I(CArMaterialImage, MirrorTilesOn, SELF)
PROP_I(CArMaterialImage, TranslucencyChannelOn, SELF)
PROP_I(CArMaterialImage, TransparencyChannelOn, SELF)
PROP_I(CArMaterialImage, TransparencyColorChannelOn, SELF)

static unsigned int le(const unsigned char *b, int n)
{
  unsigned int v = 0;
  while (n--)
    v = (v << 8) | b[n];
  return v;
}

/* reads an uncompressed 24 or 32 bit BMP file into RGBA rows, top row first */
static int read_bmp(obj *m, const char *data, int len)
{
  const unsigned char *b = (const unsigned char *)data;
  if (len < 54 || b[0] != 'B' || b[1] != 'M')
    return 0;
  int offset = (int)le(b + 10, 4), w = (int)le(b + 18, 4), h = (int)le(b + 22, 4);
  int bpp = (int)le(b + 28, 2), compression = (int)le(b + 30, 4);
  int top_down = h < 0;
  if (top_down)
    h = -h;
  if (w <= 0 || h <= 0 || (bpp != 24 && bpp != 32) || (compression != 0 && compression != 3))
    return 0;
  int stride = ((w * bpp / 8) + 3) & ~3;
  if (offset + (long)stride * h > len)
    return 0;
  unsigned char *px = malloc((size_t)w * h * 4);
  int alpha = 0;
  for (int y = 0; y < h; y++)
  {
    const unsigned char *row = b + offset + (long)stride * (top_down ? y : h - 1 - y);
    for (int x = 0; x < w; x++)
    {
      const unsigned char *s = row + x * (bpp / 8);
      unsigned char *d = px + ((size_t)y * w + x) * 4;
      d[0] = s[2];
      d[1] = s[1];
      d[2] = s[0];
      d[3] = bpp == 32 ? s[3] : 255;
      alpha |= d[3] != 255;
    }
  }
  prop_put(m, "~Pixels", 'b', w * h * 4, px);
  free(px);
  setd(m, "Width", w);
  setd(m, "Height", h);
  setd(m, "HasAlpha", alpha);
  return 1;
}

/* Init reads the file: its path is string 0, its name string 1; BMP pixels are kept */
EXPORT int CArImageMap_Init(void *p, const wch *file)
{
  int n;
  char *data = read_file(file, &n);
  if (!data)
    return 0;
  sets16(p, "s0", file);
  int start = wlen(file);
  while (start > 0 && file[start - 1] != '/' && file[start - 1] != '\\')
    start--;
  sets16(p, "s1", file + start);
  setd(p, "Linked", 1);
  setd(p, "LinkResolved", 1);
  if (!read_bmp(p, data, n))
  {
    setd(p, "Width", 0);
    setd(p, "Height", 0);
  }
  free(data);
  return 1;
}

static const unsigned char *pixel(void *p, int x, int y)
{
  prop *px = prop_find(p, "~Pixels");
  int w = (int)getd(p, "Width", 0), h = (int)getd(p, "Height", 0);
  if (!px || x < 0 || y < 0 || x >= w || y >= h)
    return NULL;
  return (unsigned char *)px->data + ((size_t)y * w + x) * 4;
}

EXPORT int CArImageMap_IsLoaded(void *p) { return prop_find(p, "~Pixels") != NULL; }
EXPORT int CArImageMap_Width(void *p) { return (int)getd(p, "Width", 0); }
EXPORT int CArImageMap_Height(void *p) { return (int)getd(p, "Height", 0); }
EXPORT int CArImageMap_HasAlpha(void *p) { return (int)getd(p, "HasAlpha", 0); }
EXPORT int CArImageMap_LinkResolved(void *p) { return (int)getd(p, "LinkResolved", 0); }
EXPORT int CArImageMap_LinkInUse(void *p) { return getd(p, "Linked", 0) != 0 && getd(p, "Embedded", 0) == 0; }

EXPORT int CArImageMap_Pixel(void *p, int x, int y, unsigned char *r, unsigned char *g, unsigned char *b, unsigned char *a)
{
  const unsigned char *c = pixel(p, x, y);
  if (!c)
    return 0;
  *r = c[0];
  *g = c[1];
  *b = c[2];
  *a = c[3];
  return 1;
}

EXPORT int CArImageMap_PixelColor(void *p, int x, int y, face *rgba)
{
  const unsigned char *c = pixel(p, x, y);
  if (!c)
    return 0;
  rgba->a = c[0];
  rgba->b = c[1];
  rgba->c = c[2];
  rgba->d = c[3];
  return 1;
}

/* the transparency mask of a colour: 1 opaque, 0 transparent */
static float mask_of(void *p, const unsigned char *c)
{
  int type = (int)getd(p, "MaskType", 0);
  float m = 1;
  if (type == 1)
  {
    float key[4] = { 0, 0, 0, 1 };
    getv(p, "MaskColor", key, 4);
    float sensitivity = (float)getd(p, "MaskSensitivity", 0);
    float d = fabsf(c[0] / 255.f - key[0]) + fabsf(c[1] / 255.f - key[1]) + fabsf(c[2] / 255.f - key[2]);
    m = d <= sensitivity * 3 ? 0.f : 1.f;
  }
  else if (type == 2)
  {
    float lo = (float)getd(p, "AlphaMin", 0), hi = (float)getd(p, "AlphaMax", 1);
    m = c[3] / 255.f;
    m = hi > lo ? (m - lo) / (hi - lo) : m;
    m = m < 0 ? 0 : m > 1 ? 1 : m;
  }
  if (getd(p, "ReverseMaskOn", 0) != 0)
    m = 1 - m;
  return m;
}

EXPORT float CArImageMap_PixelMask(void *p, int x, int y)
{
  const unsigned char *c = pixel(p, x, y);
  return c ? mask_of(p, c) : 1.f;
}

EXPORT float CArMaterialImage_ApplyMask(void *p, unsigned char *r, unsigned char *g, unsigned char *b, unsigned char *a)
{
  unsigned char c[4] = { *r, *g, *b, *a };
  float m = mask_of(p, c);
  *a = (unsigned char)(m * *a + 0.5f);
  return m;
}

/* ---------------------------------------------------------------- mappings */

OBJ_NEW(CArMapping, obj_new(K_MAPPING))

EXPORT int CArMapping_Init(void *p, int type, v3 origin, v3 z, v3 x, v3 scale, int ignore_tile)
{
  setd(p, "Type", type);
  setv(p, "Origin", &origin.x, 3);
  setv(p, "ZAxis", &z.x, 3);
  setv(p, "XAxis", &x.x, 3);
  setv(p, "Scale", &scale.x, 3);
  setd(p, "IgnoreTileSize", ignore_tile);
  return 1;
}

EXPORT int CArMapping_Type(void *p) { return (int)getd(p, "Type", 0); }
EXPORT void CArMapping_Origin(void *p, v3 *out) { getv(p, "Origin", &out->x, 3); }
EXPORT void CArMapping_XAxis(void *p, v3 *out) { getv(p, "XAxis", &out->x, 3); }
EXPORT void CArMapping_ZAxis(void *p, v3 *out) { getv(p, "ZAxis", &out->x, 3); }
EXPORT int CArMapping_HasMatrix(void *p) { return prop_find(p, "XAxis") && prop_find(p, "ZAxis"); }

/* the mapping frame: columns X, Z x X and Z scaled by Scale, moved to Origin */
EXPORT void CArMapping_Matrix(void *p, xform *out)
{
  float o[3] = { 0, 0, 0 }, x[3] = { 1, 0, 0 }, z[3] = { 0, 0, 1 }, s[3] = { 1, 1, 1 };
  getv(p, "Origin", o, 3);
  getv(p, "XAxis", x, 3);
  getv(p, "ZAxis", z, 3);
  getv(p, "Scale", s, 3);
  float y[3] = { z[1] * x[2] - z[2] * x[1], z[2] * x[0] - z[0] * x[2], z[0] * x[1] - z[1] * x[0] };
  for (int r = 0; r < 3; r++)
  {
    out->m[r * 4 + 0] = x[r] * s[0];
    out->m[r * 4 + 1] = y[r] * s[1];
    out->m[r * 4 + 2] = z[r] * s[2];
    out->m[r * 4 + 3] = o[r];
  }
  out->m[12] = out->m[13] = out->m[14] = 0;
  out->m[15] = 1;
}
