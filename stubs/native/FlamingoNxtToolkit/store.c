/* Stand-in for the render toolkit behind 003_Flamingo (see toolkit.h): the object store. Every
 * toolkit object is an obj holding named properties and child objects. Copies, the XML text the
 * wrappers ask for (ToXmlString / ToXmlWriter / FromBytes / files) and the string holders of
 * FlamingoStringWrapper are written here. */
#include "toolkit.h"

static const char *g_kind_names[K_COUNT] =
{
  "doc", "view", "material", "materialimage", "imagemap", "mapping", "light", "sun", "decal", "mesh",
  "instance", "plant", "plantdef", "plantgen", "plantmesh", "hdrimage", "nativeimagefile", "farm",
  "dibsection", "progress", "writer"
};

obj *obj_new(int kind)
{
  obj *o = calloc(1, sizeof(obj));
  o->kind = kind;
  return o;
}

static void prop_free(prop *p)
{
  free(p->data);
  p->data = NULL;
}

void obj_clear(obj *o)
{
  for (int i = 0; i < o->nprops; i++)
    prop_free(&o->props[i]);
  o->nprops = 0;
  for (int i = 0; i < o->nkids; i++)
    obj_free(o->kids[i]);
  o->nkids = 0;
  o->cur = NULL;
}

void obj_free(obj *o)
{
  if (!o)
    return;
  obj_clear(o);
  free(o->props);
  free(o->kids);
  free(o);
}

static void *dup_mem(const void *p, size_t n)
{
  void *r = malloc(n ? n : 1);
  if (n)
    memcpy(r, p, n);
  return r;
}

static size_t prop_bytes(char type, int n)
{
  return type == 'd' ? n * sizeof(double) : type == 's' ? (n + 1) * sizeof(wch) : (size_t)n;
}

/* the path from o up to root, as child indexes, so a copy can find its own current node */
static obj *same_node(obj *copy_root, const obj *src_root, const obj *node)
{
  int path[64], depth = 0;
  for (const obj *n = node; n && n != src_root && depth < 64; n = n->parent)
  {
    const obj *p = n->parent;
    int i = 0;
    while (p && p->kids[i] != n)
      i++;
    path[depth++] = i;
  }
  obj *r = copy_root;
  while (depth-- > 0)
    r = r->kids[path[depth]];
  return r;
}

void obj_assign(obj *dst, const obj *src)
{
  if (dst == src)
    return;
  obj_clear(dst);
  for (int i = 0; i < src->nprops; i++)
    prop_put(dst, src->props[i].name, src->props[i].type, src->props[i].n, src->props[i].data);
  for (int i = 0; i < src->nkids; i++)
    obj_add(dst, obj_copy(src->kids[i]), src->kids[i]->role);
  if (src->cur)
    dst->cur = same_node(dst, src, src->cur);
}

obj *obj_copy(const obj *src)
{
  obj *o = obj_new(src->kind);
  o->role = src->role;
  obj_assign(o, src);
  return o;
}

obj *obj_add(obj *parent, obj *kid, int role)
{
  if (parent->nkids == parent->capkids)
  {
    parent->capkids = parent->capkids ? parent->capkids * 2 : 4;
    parent->kids = realloc(parent->kids, parent->capkids * sizeof(obj *));
  }
  parent->kids[parent->nkids++] = kid;
  kid->parent = parent;
  kid->role = role;
  return kid;
}

void obj_remove(obj *parent, obj *kid)
{
  for (int i = 0; i < parent->nkids; i++)
  {
    if (parent->kids[i] != kid)
      continue;
    memmove(parent->kids + i, parent->kids + i + 1, (parent->nkids - i - 1) * sizeof(obj *));
    parent->nkids--;
    obj_free(kid);
    return;
  }
}

obj *obj_kid(const obj *o, int kind, int role)
{
  for (int i = 0; i < o->nkids; i++)
    if (o->kids[i]->kind == kind && o->kids[i]->role == role)
      return o->kids[i];
  return NULL;
}

int obj_count(const obj *o, int kind)
{
  int n = 0;
  for (int i = 0; i < o->nkids; i++)
    n += o->kids[i]->kind == kind;
  return n;
}

obj *obj_nth(const obj *o, int kind, int n)
{
  for (int i = 0; i < o->nkids; i++)
    if (o->kids[i]->kind == kind && n-- == 0)
      return o->kids[i];
  return NULL;
}

prop *prop_find(const obj *o, const char *name)
{
  for (int i = 0; i < o->nprops; i++)
    if (strcmp(o->props[i].name, name) == 0)
      return &o->props[i];
  return NULL;
}

prop *prop_put(obj *o, const char *name, char type, int n, const void *data)
{
  prop *p = prop_find(o, name);
  if (!p)
  {
    if (o->nprops == o->capprops)
    {
      o->capprops = o->capprops ? o->capprops * 2 : 8;
      o->props = realloc(o->props, o->capprops * sizeof(prop));
    }
    p = &o->props[o->nprops++];
    memset(p, 0, sizeof(prop));
    snprintf(p->name, sizeof(p->name), "%s", name);
  }
  else
    prop_free(p);
  p->type = type;
  p->n = n;
  p->data = dup_mem(data, prop_bytes(type, n));
  if (type == 's')
    ((wch *)p->data)[n] = 0;
  return p;
}

double getd(const obj *o, const char *name, double def)
{
  prop *p = prop_find(o, name);
  return (p && p->type == 'd' && p->n > 0) ? ((double *)p->data)[0] : def;
}

void setd(obj *o, const char *name, double v)
{
  prop_put(o, name, 'd', 1, &v);
}

void getv(const obj *o, const char *name, float *out, int n)
{
  prop *p = prop_find(o, name);
  if (!p || p->type != 'd')
    return;
  for (int i = 0; i < n && i < p->n; i++)
    out[i] = (float)((double *)p->data)[i];
}

void setv(obj *o, const char *name, const float *v, int n)
{
  double d[16];
  for (int i = 0; i < n; i++)
    d[i] = v[i];
  prop_put(o, name, 'd', n, d);
}

void append_doubles(obj *o, const char *name, const double *v, int n)
{
  prop *p = prop_find(o, name);
  if (!p || p->type != 'd')
    p = prop_put(o, name, 'd', 0, NULL);
  p->data = realloc(p->data, (p->n + n) * sizeof(double));
  memcpy((double *)p->data + p->n, v, n * sizeof(double));
  p->n += n;
}

const wch *gets16(const obj *o, const char *name)
{
  static const wch empty[1] = { 0 };
  prop *p = prop_find(o, name);
  return (p && p->type == 's') ? (const wch *)p->data : empty;
}

void sets16(obj *o, const char *name, const wch *s)
{
  prop_put(o, name, 's', s ? wlen(s) : 0, s);
}

/* ---------------------------------------------------------------- text */

int wlen(const wch *s)
{
  int n = 0;
  while (s && s[n])
    n++;
  return n;
}

wch *wdup(const wch *s)
{
  int n = wlen(s);
  wch *r = malloc((n + 1) * sizeof(wch));
  if (n)
    memcpy(r, s, n * sizeof(wch));
  r[n] = 0;
  return r;
}

char *to_utf8(const wch *s)
{
  int n = wlen(s);
  char *r = malloc(n * 3 + 1), *q = r;
  for (int i = 0; i < n; i++)
  {
    uint32_t c = s[i];
    if (c >= 0xD800 && c < 0xDC00 && i + 1 < n)
      c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
    if (c < 0x80)
      *q++ = (char)c;
    else if (c < 0x800)
    {
      *q++ = (char)(0xC0 | c >> 6);
      *q++ = (char)(0x80 | (c & 63));
    }
    else if (c < 0x10000)
    {
      *q++ = (char)(0xE0 | c >> 12);
      *q++ = (char)(0x80 | ((c >> 6) & 63));
      *q++ = (char)(0x80 | (c & 63));
    }
    else
    {
      *q++ = (char)(0xF0 | c >> 18);
      *q++ = (char)(0x80 | ((c >> 12) & 63));
      *q++ = (char)(0x80 | ((c >> 6) & 63));
      *q++ = (char)(0x80 | (c & 63));
    }
  }
  *q = 0;
  return r;
}

wch *from_utf8(const char *s)
{
  size_t n = strlen(s);
  wch *r = malloc((n + 1) * sizeof(wch)), *q = r;
  const unsigned char *p = (const unsigned char *)s;
  while (*p)
  {
    uint32_t c = *p++;
    int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
    if (more)
      c &= 0x3F >> more;
    while (more-- && (*p & 0xC0) == 0x80)
      c = (c << 6) | (*p++ & 63);
    if (c >= 0x10000)
    {
      c -= 0x10000;
      *q++ = (wch)(0xD800 + (c >> 10));
      *q++ = (wch)(0xDC00 + (c & 0x3FF));
    }
    else
      *q++ = (wch)c;
  }
  *q = 0;
  return r;
}

/* The holder is the block FlamingoStringWrapper allocates: its first field points at the text,
 * UTF-16 and malloc'ed, which the wrapper frees. */
void holder_set(void *holder, const wch *s)
{
  if (!holder)
    return;
  wch **slot = holder;
  free(*slot);
  *slot = wdup(s);
}

void holder_set8(void *holder, const char *s)
{
  wch *w = from_utf8(s);
  holder_set(holder, w);
  free(w);
}

const wch *holder_get(void *holder)
{
  return holder ? *(wch **)holder : NULL;
}

/* ---------------------------------------------------------------- XML */

typedef struct { char *p; int n, cap; } buf;

static void put(buf *b, const char *s, int n)
{
  if (b->n + n + 1 > b->cap)
  {
    b->cap = (b->n + n + 1) * 2;
    b->p = realloc(b->p, b->cap);
  }
  memcpy(b->p + b->n, s, n);
  b->n += n;
  b->p[b->n] = 0;
}

static void puts_(buf *b, const char *s)
{
  put(b, s, (int)strlen(s));
}

static void put_escaped(buf *b, const char *s)
{
  for (; *s; s++)
  {
    switch (*s)
    {
    case '<': puts_(b, "&lt;"); break;
    case '>': puts_(b, "&gt;"); break;
    case '&': puts_(b, "&amp;"); break;
    case '"': puts_(b, "&quot;"); break;
    default: put(b, s, 1);
    }
  }
}

static void write_obj(buf *b, const obj *o, int indent)
{
  char tmp[64];
  for (int i = 0; i < indent; i++)
    puts_(b, "  ");
  snprintf(tmp, sizeof(tmp), "<%s role=\"%d\"", g_kind_names[o->kind], o->role);
  puts_(b, tmp);
  if (o->cur && o->cur != o)
  {
    /* the current node of a material tree, as the child indexes that lead to it */
    puts_(b, " cur=\"");
    int path[64], depth = 0;
    for (const obj *n = o->cur; n != o && depth < 64; n = n->parent)
    {
      int i = 0;
      while (n->parent->kids[i] != n)
        i++;
      path[depth++] = i;
    }
    while (depth-- > 0)
    {
      snprintf(tmp, sizeof(tmp), "%d%s", path[depth], depth ? " " : "");
      puts_(b, tmp);
    }
    puts_(b, "\"");
  }
  puts_(b, ">\n");
  for (int i = 0; i < o->nprops; i++)
  {
    const prop *p = &o->props[i];
    if (p->name[0] == '~')
      continue;   /* run-time data, such as the pixels read from an image file */
    for (int k = 0; k <= indent; k++)
      puts_(b, "  ");
    puts_(b, "<p n=\"");
    put_escaped(b, p->name);
    snprintf(tmp, sizeof(tmp), "\" t=\"%c\">", p->type);
    puts_(b, tmp);
    if (p->type == 'd')
    {
      for (int k = 0; k < p->n; k++)
      {
        snprintf(tmp, sizeof(tmp), k ? " %.17g" : "%.17g", ((double *)p->data)[k]);
        puts_(b, tmp);
      }
    }
    else if (p->type == 's')
    {
      char *u = to_utf8(p->data);
      put_escaped(b, u);
      free(u);
    }
    else
    {
      for (int k = 0; k < p->n; k++)
      {
        snprintf(tmp, sizeof(tmp), "%02x", ((unsigned char *)p->data)[k]);
        puts_(b, tmp);
      }
    }
    puts_(b, "</p>\n");
  }
  for (int i = 0; i < o->nkids; i++)
    write_obj(b, o->kids[i], indent + 1);
  for (int i = 0; i < indent; i++)
    puts_(b, "  ");
  snprintf(tmp, sizeof(tmp), "</%s>\n", g_kind_names[o->kind]);
  puts_(b, tmp);
}

char *obj_to_xml(const obj *o, int header, int *len)
{
  buf b = { 0 };
  puts_(&b, "");
  if (header)
    puts_(&b, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n");
  write_obj(&b, o, 0);
  if (len)
    *len = b.n;
  return b.p;
}

typedef struct { const char *p, *end; } src;

static void skip_space(src *s)
{
  while (s->p < s->end && (*s->p == ' ' || *s->p == '\n' || *s->p == '\r' || *s->p == '\t'))
    s->p++;
}

/* text up to the next '<', unescaped, malloc'ed */
static char *read_text(src *s)
{
  const char *start = s->p;
  while (s->p < s->end && *s->p != '<')
    s->p++;
  char *r = malloc(s->p - start + 1), *q = r;
  for (const char *c = start; c < s->p; c++)
  {
    if (*c == '&')
    {
      const char *names[] = { "&lt;", "&gt;", "&amp;", "&quot;", "&apos;" };
      const char values[] = { '<', '>', '&', '"', '\'' };
      int k = 0;
      while (k < 5 && strncmp(c, names[k], strlen(names[k])) != 0)
        k++;
      if (k < 5)
      {
        *q++ = values[k];
        c += strlen(names[k]) - 1;
        continue;
      }
    }
    *q++ = *c;
  }
  *q = 0;
  return r;
}

/* reads one attribute value of the tag that starts at tag and ends at end */
static int attr(const char *tag, const char *end, const char *name, char *out, int cap)
{
  size_t n = strlen(name);
  for (const char *c = tag; c + n + 2 < end; c++)
  {
    if (c[-1] == ' ' && strncmp(c, name, n) == 0 && c[n] == '=' && c[n + 1] == '"')
    {
      const char *v = c + n + 2;
      int i = 0;
      while (v < end && *v != '"' && i < cap - 1)
        out[i++] = *v++;
      out[i] = 0;
      return 1;
    }
  }
  return 0;
}

static int kind_of(const char *name, int n)
{
  for (int k = 0; k < K_COUNT; k++)
    if ((int)strlen(g_kind_names[k]) == n && strncmp(g_kind_names[k], name, n) == 0)
      return k;
  return -1;
}

static void read_prop(obj *o, const char *tag, const char *tag_end, src *s)
{
  char name[64] = "", type[4] = "d";
  attr(tag, tag_end, "n", name, sizeof(name));
  attr(tag, tag_end, "t", type, sizeof(type));
  char *text = read_text(s);
  if (type[0] == 'd')
  {
    int n = 0, cap = 4;
    double *v = malloc(cap * sizeof(double));
    char *c = text, *e;
    for (double d = strtod(c, &e); e != c; d = strtod(c, &e))
    {
      if (n == cap)
        v = realloc(v, (cap *= 2) * sizeof(double));
      v[n++] = d;
      c = e;
    }
    prop_put(o, name, 'd', n, v);
    free(v);
  }
  else if (type[0] == 's')
  {
    wch *w = from_utf8(text);
    sets16(o, name, w);
    free(w);
  }
  else
  {
    int n = (int)strlen(text) / 2;
    unsigned char *v = malloc(n + 1);
    for (int i = 0; i < n; i++)
    {
      unsigned int x = 0;
      sscanf(text + 2 * i, "%2x", &x);
      v[i] = (unsigned char)x;
    }
    prop_put(o, name, 'b', n, v);
    free(v);
  }
  free(text);
}

/* parses the element whose '<' s points at; returns the object, or NULL for other elements */
static obj *read_element(src *s)
{
  const char *tag = s->p + 1;
  const char *tag_end = memchr(tag, '>', s->end - tag);
  if (!tag_end)
  {
    s->p = s->end;
    return NULL;
  }
  int name_len = 0;
  while (tag + name_len < tag_end && tag[name_len] != ' ' && tag[name_len] != '/')
    name_len++;
  int self_closing = tag_end[-1] == '/';
  s->p = tag_end + 1;
  int kind = kind_of(tag, name_len);
  obj *o = kind >= 0 ? obj_new(kind) : NULL;
  char value[256];
  if (o && attr(tag, tag_end, "role", value, sizeof(value)))
    o->role = atoi(value);
  int path[64], depth = 0;
  if (o && attr(tag, tag_end, "cur", value, sizeof(value)))
  {
    char *c = value, *e;
    for (long i = strtol(c, &e, 10); e != c && depth < 64; i = strtol(c, &e, 10))
    {
      path[depth++] = (int)i;
      c = e;
    }
  }
  if (self_closing)
    return o;
  for (;;)
  {
    skip_space(s);
    if (s->p >= s->end)
      break;
    if (s->p[0] != '<')
    {
      free(read_text(s));
      continue;
    }
    if (s->p[1] == '/')
    {
      const char *e = memchr(s->p, '>', s->end - s->p);
      s->p = e ? e + 1 : s->end;
      break;
    }
    if (s->p[1] == 'p' && (s->p[2] == ' ' || s->p[2] == '>'))
    {
      const char *t = s->p + 1, *te = memchr(t, '>', s->end - t);
      if (!te)
        break;
      s->p = te + 1;
      if (o)
        read_prop(o, t, te, s);
      else
        free(read_text(s));
      const char *e = memchr(s->p, '>', s->end - s->p);
      s->p = e ? e + 1 : s->end;
      continue;
    }
    obj *kid = read_element(s);
    if (kid && o)
      obj_add(o, kid, kid->role);
    else if (kid)
      obj_free(kid);
  }
  if (o && depth)
  {
    obj *n = o;
    for (int i = 0; i < depth && n && path[i] < n->nkids; i++)
      n = n->kids[path[i]];
    o->cur = n;
  }
  return o;
}

/* The old toolkit's XML (ArNxtToolkit, as TallaVel writes it): an element a field, its text the value
 * (numbers separated by commas, else text), a struct an element of its fields. Its documents,
 * materials (their Child0/Child1 nodes and Image0..3) and lights, and a document's sun, become the
 * stand-in's objects; the elements that only group fields (Document, Settings, Values, Map) give
 * their fields to the object they are in; the fields below take the stand-in's names. */
static const struct { const char *tag; int kind, role; } g_old_objects[] =
{
  { "ArDoc", K_DOC, 0 }, { "ArMaterial", K_MATERIAL, 0 }, { "ArLight", K_LIGHT, 0 }, { "Sun", K_SUN, 0 },
  { "Child0", K_MATERIAL, 1 }, { "Child1", K_MATERIAL, 2 },
  { "Image0", K_MATIMAGE, 0 }, { "Image1", K_MATIMAGE, 1 }, { "Image2", K_MATIMAGE, 2 }, { "Image3", K_MATIMAGE, 3 }
};
static const struct { int kind; const char *old_name, *name; } g_old_names[] =
{
  { K_DOC, "GroundPlaneEnabled", "GroundPlane" }, { K_MATERIAL, "Name", "s0" }, { K_LIGHT, "FileName", "s1" },
  { K_MATIMAGE, "Name", "s0" }, { K_MATIMAGE, "MapName", "s1" }
};

static void put_old_field(obj *o, const char *name, const char *text)
{
  for (size_t i = 0; i < sizeof(g_old_names) / sizeof(g_old_names[0]); i++)
    if (g_old_names[i].kind == o->kind && !strcmp(g_old_names[i].old_name, name))
      name = g_old_names[i].name;
  int n = 0, cap = 4;
  double *v = malloc(cap * sizeof(double));
  const char *c = text;
  char *e;
  for (double d = strtod(c, &e); e != c; d = strtod(c, &e))
  {
    if (n == cap)
      v = realloc(v, (cap *= 2) * sizeof(double));
    v[n++] = d;
    c = *e == ',' ? e + 1 : e;
  }
  if (n && !*c)
    prop_put(o, name, 'd', n, v);
  else
  {
    wch *w = from_utf8(text);
    sets16(o, name, w);
    free(w);
  }
  free(v);
}

/* reads the old element at s into o, or, at the root (o NULL), returns the object it is (NULL when
 * it is none of the old objects) */
static obj *read_old_element(src *s, obj *o)
{
  const char *tag = s->p + 1, *tag_end = memchr(tag, '>', s->end - tag);
  if (!tag_end)
  {
    s->p = s->end;
    return NULL;
  }
  char name[48];
  int n = 0;
  while (tag + n < tag_end && tag[n] != ' ' && tag[n] != '/')
    n++;
  snprintf(name, sizeof(name), "%.*s", n, tag);
  s->p = tag_end + 1;
  obj *into = o;
  for (size_t i = 0; i < sizeof(g_old_objects) / sizeof(g_old_objects[0]); i++)
    if (!strcmp(name, g_old_objects[i].tag) && (o || i < 3))
    {
      into = obj_new(g_old_objects[i].kind);
      into->role = g_old_objects[i].role;
    }
  if (!into)
    return NULL;
  skip_space(s);
  if (tag_end[-1] != '/' && s->p < s->end && (*s->p != '<' || s->p[1] == '/') && into == o)
  {
    char *text = read_text(s);
    put_old_field(o, name, text);
    free(text);
  }
  while (tag_end[-1] != '/' && s->p < s->end)
  {
    if (*s->p != '<')
      free(read_text(s));
    else if (s->p[1] == '/')
    {
      const char *e = memchr(s->p, '>', s->end - s->p);
      s->p = e ? e + 1 : s->end;
      break;
    }
    else
      read_old_element(s, into);
    skip_space(s);
  }
  if (!o)
    return into;
  if (into != o)
    obj_add(o, into, into->role);
  return NULL;
}

/* the object the text holds: the stand-in's own XML, else the old toolkit's */
obj *obj_from_xml(const char *text, int len)
{
  src s = { text, text + len };
  for (int old = 0; old < 2; old++, s.p = text)
  {
    for (;;)
    {
      skip_space(&s);
      if (s.p >= s.end || *s.p != '<')
        break;
      if (s.p[1] == '?' || s.p[1] == '!')
      {
        const char *e = memchr(s.p, '>', s.end - s.p);
        if (!e)
          break;
        s.p = e + 1;
        continue;
      }
      obj *o = old ? read_old_element(&s, NULL) : read_element(&s);
      if (o)
        return o;
      if (old)
        break;
    }
  }
  return NULL;
}

/* replaces dst's content by the object the text holds, when it is of the given kind */
int obj_read_into(obj *dst, const char *text, int len, int kind)
{
  obj *o = text ? obj_from_xml(text, len) : NULL;
  if (!o || o->kind != kind)
  {
    obj_free(o);
    return 0;
  }
  obj_assign(dst, o);
  obj_free(o);
  return 1;
}

void obj_to_holder(const obj *o, int header, void *holder)
{
  char *x = obj_to_xml(o, header, NULL);
  holder_set8(holder, x);
  free(x);
}

/* CArXmlWriter: the written bytes, handed out by CArXmlWriter_CloseToBuffer */
typedef struct { char *bytes; int len; } writer;

void *xml_writer(const obj *o)
{
  writer *w = calloc(1, sizeof(writer));
  w->bytes = obj_to_xml(o, 1, &w->len);
  return w;
}

EXPORT void *CArXmlWriter_CloseToBuffer(void *p, int *len)
{
  writer *w = p;
  *len = w ? w->len : 0;
  return w ? w->bytes : NULL;
}

EXPORT void CArXmlWriter_Delete(void *p)
{
  writer *w = p;
  if (!w)
    return;
  free(w->bytes);
  free(w);
}

/* ---------------------------------------------------------------- files */

int write_file(const wch *path, const void *data, int len)
{
  char *p = to_utf8(path);
  FILE *f = *p ? fopen(p, "wb") : NULL;
  free(p);
  if (!f)
    return 0;
  int ok = fwrite(data, 1, len, f) == (size_t)len;
  return fclose(f) == 0 && ok;
}

char *read_file(const wch *path, int *len)
{
  char *p = to_utf8(path);
  FILE *f = *p ? fopen(p, "rb") : NULL;
  free(p);
  if (!f)
    return NULL;
  fseek(f, 0, SEEK_END);
  long n = ftell(f);
  fseek(f, 0, SEEK_SET);
  char *r = malloc(n + 1);
  *len = (int)fread(r, 1, n, f);
  r[*len] = 0;
  fclose(f);
  return r;
}

int file_exists(const wch *path)
{
  char *p = to_utf8(path);
  FILE *f = *p ? fopen(p, "rb") : NULL;
  free(p);
  if (f)
    fclose(f);
  return f != NULL;
}
