/* Stand-in for the render toolkit behind 003_Flamingo (see toolkit.h): views and their render
 * (CArView_*), native image files (CArNativeImageFile_*), HDR images (CArHdrImage_*) and DIB
 * sections (CArDibSection_*).
 * The render is a plain ray cast of the document's meshes (and their instances) lit by its lights,
 * its sun, or else a head light; each pass adds one more sample per pixel, and the view callback
 * hears start (or resume), updates, each pass completed and done, and may stop it. */
#include "common.h"

enum { ACTION_START = 1, ACTION_DONE = 2, ACTION_RESUME = 3, ACTION_ABNORMAL = 4, ACTION_UPDATE = 5, ACTION_PASS = 6 };
enum { CAM_PERSPECTIVE = 1, CAM_TWO_POINT = 2, CAM_ORTHO = 3, CAM_EQUIRECT = 4 };
enum { MAX_PASSES = 16 };

typedef int (*notify_proc)(uint32_t id, int action, uint32_t elapsed, int pass, int scan_line);
static notify_proc g_notify;
static uint32_t g_next_view_id = 1;

EXPORT int CArRaytraceNotify_ActionStart(void) { return ACTION_START; }
EXPORT int CArRaytraceNotify_ActionDone(void) { return ACTION_DONE; }
EXPORT int CArRaytraceNotify_ActionResume(void) { return ACTION_RESUME; }
EXPORT int CArRaytraceNotify_ActionAbnormalTerm(void) { return ACTION_ABNORMAL; }
EXPORT int CArRaytraceNotify_ActionUpdate(void) { return ACTION_UPDATE; }
EXPORT int CArRaytraceNotify_ActionPassComplete(void) { return ACTION_PASS; }

double now_ms(void)
{
  struct timeval t;
  gettimeofday(&t, NULL);
  return t.tv_sec * 1000.0 + t.tv_usec / 1000.0;
}

/* an image: linear RGBA, distance and material index per pixel, the top row first */
typedef struct
{
  int w, h, passes;
  float *rgba, *sum, *depth;
  int *material;
} image;

static void image_free(image *im)
{
  free(im->rgba);
  free(im->sum);
  free(im->depth);
  free(im->material);
  memset(im, 0, sizeof(*im));
}

static void image_size(image *im, int w, int h)
{
  image_free(im);
  im->w = w;
  im->h = h;
  im->passes = 0;
  size_t n = (size_t)(w > 0 ? w : 0) * (h > 0 ? h : 0);
  im->rgba = calloc(n * 4 + 1, sizeof(float));
  im->sum = calloc(n * 4 + 1, sizeof(float));
  im->depth = calloc(n + 1, sizeof(float));
  im->material = calloc(n + 1, sizeof(int));
}

typedef struct
{
  obj *doc;
  uint32_t id;
  image im;
  pthread_t thread;
  int joinable, running, stop, resume;
  double started, elapsed;
} view_data;

static view_data *VD(void *p) { return SELF(p)->extra; }

/* ---------------------------------------------------------------- scene */

typedef struct { float p0[3], e1[3], e2[3], n[3]; float color[3]; int material, emits; } tri;
typedef struct { int first, count; float lo[3], hi[3]; } part;   /* the triangles of one mesh */
typedef struct { tri *t; int n, cap; part *parts; int nparts; float lo[3], hi[3]; } scene;

static void sub(const float *a, const float *b, float *r) { r[0] = a[0] - b[0]; r[1] = a[1] - b[1]; r[2] = a[2] - b[2]; }
static float dot(const float *a, const float *b) { return a[0] * b[0] + a[1] * b[1] + a[2] * b[2]; }

static void cross(const float *a, const float *b, float *r)
{
  r[0] = a[1] * b[2] - a[2] * b[1];
  r[1] = a[2] * b[0] - a[0] * b[2];
  r[2] = a[0] * b[1] - a[1] * b[0];
}

static void unit(float *a)
{
  float l = sqrtf(dot(a, a));
  if (l > 0)
    a[0] /= l, a[1] /= l, a[2] /= l;
}

static void xform_point(const double *m, const float *p, float *r)
{
  for (int i = 0; i < 3; i++)
    r[i] = (float)(m[i * 4] * p[0] + m[i * 4 + 1] * p[1] + m[i * 4 + 2] * p[2] + m[i * 4 + 3]);
}

/* the colour of a mesh: its own colour, or the colour of the document material it names */
static void mesh_color(obj *doc, obj *mesh, int material, float *c)
{
  float rgba[4] = { 0.8f, 0.8f, 0.8f, 1 };
  obj *m = material >= 0 ? obj_nth(doc, K_MATERIAL, material) : NULL;
  if (m)
  {
    c4 avg = { rgba[0], rgba[1], rgba[2], 1 };
    CArMaterial_AverageColor(m, &avg);
    rgba[0] = avg.r, rgba[1] = avg.g, rgba[2] = avg.b;
  }
  else
    getv(mesh, "Color", rgba, 4);
  memcpy(c, rgba, 3 * sizeof(float));
}

static void add_mesh(scene *s, obj *doc, obj *mesh, const double *xf, int material)
{
  prop *v = prop_find(mesh, "V"), *f = prop_find(mesh, "F");
  if (!v || !f || getd(mesh, "Visible", 1) == 0)
    return;
  float color[3];
  mesh_color(doc, mesh, material, color);
  /* the mesh of a light shows in the light's colour, lit by nothing */
  int light = (int)getd(mesh, "LightSource", -1);
  obj *lamp = light >= 0 ? obj_nth(doc, K_LIGHT, light) : NULL;
  if (lamp)
  {
    float c[4] = { 1, 1, 1, 1 };
    getv(lamp, "Color", c, 4);
    memcpy(color, c, sizeof(color));
  }
  s->parts = realloc(s->parts, (s->nparts + 1) * sizeof(part));
  part *pt = &s->parts[s->nparts++];
  pt->first = s->n;
  for (int d = 0; d < 3; d++)
    pt->lo[d] = 1e30f, pt->hi[d] = -1e30f;
  const double *vd = v->data, *fd = f->data;
  int nv = v->n / 3;
  for (int i = 0; i + 3 < f->n + 1; i += 4)
  {
    int idx[4] = { (int)fd[i], (int)fd[i + 1], (int)fd[i + 2], (int)fd[i + 3] };
    int quad = idx[3] != idx[2] && idx[3] >= 0;
    for (int k = 0; k < (quad ? 2 : 1); k++)
    {
      int a = idx[0], b = idx[k + 1], c = idx[k + 2];
      if (a >= nv || b >= nv || c >= nv || a < 0 || b < 0 || c < 0)
        continue;
      float p[3][3];
      int ids[3] = { a, b, c };
      for (int j = 0; j < 3; j++)
      {
        float q[3] = { (float)vd[ids[j] * 3], (float)vd[ids[j] * 3 + 1], (float)vd[ids[j] * 3 + 2] };
        if (xf)
          xform_point(xf, q, p[j]);
        else
          memcpy(p[j], q, sizeof(q));
        for (int d = 0; d < 3; d++)
        {
          s->lo[d] = fminf(s->lo[d], p[j][d]);
          s->hi[d] = fmaxf(s->hi[d], p[j][d]);
          pt->lo[d] = fminf(pt->lo[d], p[j][d]);
          pt->hi[d] = fmaxf(pt->hi[d], p[j][d]);
        }
      }
      if (s->n == s->cap)
        s->t = realloc(s->t, (s->cap = s->cap ? s->cap * 2 : 256) * sizeof(tri));
      tri *t = &s->t[s->n++];
      memcpy(t->p0, p[0], sizeof(t->p0));
      sub(p[1], p[0], t->e1);
      sub(p[2], p[0], t->e2);
      cross(t->e1, t->e2, t->n);
      unit(t->n);
      memcpy(t->color, color, sizeof(color));
      t->material = material;
      t->emits = lamp != NULL;
    }
  }
  pt->count = s->n - pt->first;
}

static int is_proto_group(obj *doc, int group)
{
  if (group == 0)
    return 0;
  for (int i = 0; i < doc->nkids; i++)
    if (doc->kids[i]->kind == K_INSTANCE && (int)getd(doc->kids[i], "ProtoGroup", -1) == group)
      return 1;
  return 0;
}

static void build_scene(scene *s, obj *doc)
{
  memset(s, 0, sizeof(*s));
  for (int d = 0; d < 3; d++)
    s->lo[d] = 1e30f, s->hi[d] = -1e30f;
  for (int i = 0; i < doc->nkids; i++)
  {
    obj *m = doc->kids[i];
    if (m->kind == K_MESH && !is_proto_group(doc, (int)getd(m, "Group", 0)))
      add_mesh(s, doc, m, NULL, (int)getd(m, "Material", -1));
  }
  for (int i = 0; i < doc->nkids; i++)
  {
    obj *inst = doc->kids[i];
    prop *xf = prop_find(inst, "ToWorld");
    if (inst->kind != K_INSTANCE || !xf || xf->n != 16)
      continue;
    int proto = (int)getd(inst, "ProtoGroup", -1);
    for (int k = 0; k < doc->nkids; k++)
    {
      obj *m = doc->kids[k];
      if (m->kind != K_MESH || (int)getd(m, "Group", 0) != proto)
        continue;
      int material = (int)getd(m, "Material", -1);
      float over[2] = { -1, 0 };
      getv(inst, "Material", over, 2);
      add_mesh(s, doc, m, xf->data, over[0] >= 0 ? (int)over[0] : material);
    }
  }
}

typedef struct { float dir[3], color[3]; float pos[3]; int point; } lamp;

/* a light given by its geometry sits at the middle of the meshes that emit it */
static void light_mesh_center(obj *doc, int light, float *pos)
{
  double sum[3] = { 0, 0, 0 };
  long count = 0;
  for (int i = 0; i < doc->nkids; i++)
  {
    obj *m = doc->kids[i];
    prop *v = m->kind == K_MESH && (int)getd(m, "LightSource", -1) == light ? prop_find(m, "V") : NULL;
    for (int k = 0; v && k + 2 < v->n; k += 3, count++)
      for (int d = 0; d < 3; d++)
        sum[d] += ((double *)v->data)[k + d];
  }
  for (int d = 0; d < 3 && count; d++)
    pos[d] = (float)(sum[d] / count);
}

/* the lights that are on, the sun when it is on; a head light when there are none */
static int collect_lamps(obj *doc, lamp *out, int cap)
{
  int n = 0, index = -1;
  for (int i = 0; i < doc->nkids && n < cap - 1; i++)
  {
    obj *l = doc->kids[i];
    if (l->kind != K_LIGHT)
      continue;
    index++;
    if (!((int)getd(l, "Flags", 1) & 1))
      continue;
    float c[4] = { 1, 1, 1, 1 }, dir[3] = { 0, 0, -1 }, pos[3] = { 0, 0, 0 };
    getv(l, "Color", c, 4);
    getv(l, "Direction", dir, 3);
    getv(l, "Location", pos, 3);
    if (!prop_find(l, "Location"))
      light_mesh_center(doc, index, pos);
    lamp *m = &out[n++];
    memcpy(m->color, c, sizeof(m->color));
    m->point = (int)getd(l, "Distribution", 1) != 4;
    m->dir[0] = -dir[0], m->dir[1] = -dir[1], m->dir[2] = -dir[2];
    unit(m->dir);
    memcpy(m->pos, pos, sizeof(pos));
  }
  obj *sun = obj_kid(doc, K_SUN, 0);
  if (sun && getd(doc, "SunOn", 0) != 0 && n < cap)
  {
    double az = getd(sun, "Azimuth", 0), alt = getd(sun, "Altitude", M_PI / 4);
    float k = (float)getd(sun, "Intensity", 1);
    lamp *m = &out[n++];
    m->point = 0;
    m->dir[0] = (float)(sin(az) * cos(alt));
    m->dir[1] = (float)(cos(az) * cos(alt));
    m->dir[2] = (float)sin(alt);
    m->color[0] = m->color[1] = m->color[2] = k;
  }
  return n;
}

static int hit(const scene *s, const float *o, const float *d, float *t_out, const tri **which)
{
  float best = 1e30f;
  *which = NULL;
  for (int k = 0; k < s->nparts; k++)
  {
    /* a mesh whose box the ray misses is skipped */
    const part *pt = &s->parts[k];
    float near = 0, far = best;
    for (int a = 0; a < 3 && near <= far; a++)
    {
      float inv = 1.f / (fabsf(d[a]) > 1e-20f ? d[a] : 1e-20f);
      float t0 = (pt->lo[a] - o[a]) * inv, t1 = (pt->hi[a] - o[a]) * inv;
      near = fmaxf(near, fminf(t0, t1));
      far = fminf(far, fmaxf(t0, t1));
    }
    if (near > far)
      continue;
    for (int i = pt->first; i < pt->first + pt->count; i++)
    {
      const tri *t = &s->t[i];
      float p[3], q[3], tv[3];
      cross(d, t->e2, p);
      float det = dot(t->e1, p);
      if (fabsf(det) < 1e-30f)
        continue;
      float inv = 1 / det;
      sub(o, t->p0, tv);
      float u = dot(tv, p) * inv;
      if (u < 0 || u > 1)
        continue;
      cross(tv, t->e1, q);
      float v = dot(d, q) * inv;
      if (v < 0 || u + v > 1)
        continue;
      float dist = dot(t->e2, q) * inv;
      if (dist > 1e-7f && dist < best)
      {
        best = dist;
        *which = t;
      }
    }
  }
  *t_out = best;
  return *which != NULL;
}

/* ---------------------------------------------------------------- camera */

typedef struct { int type; float eye[3], dir[3], up[3], right[3]; float d, l, r, b, t, width, height; } camera;

static void camera_of(obj *view, const scene *s, int w, int h, camera *c)
{
  memset(c, 0, sizeof(*c));
  c->type = (int)getd(view, "Camera", 0);
  float frame[9] = { 0, 0, 0, 0, 1, 0, 0, 0, 1 };
  getv(view, "CameraFrame", frame, 9);
  memcpy(c->eye, frame, 3 * sizeof(float));
  memcpy(c->dir, frame + 3, 3 * sizeof(float));
  memcpy(c->up, frame + 6, 3 * sizeof(float));
  float params[5] = { 1, -0.5f, 0.5f, -0.5f, 0.5f };
  getv(view, "CameraParams", params, 5);
  if (c->type == 0 && s->n)
  {
    /* no camera set: look at the middle of the scene from above its front left corner */
    float mid[3], size = 0;
    for (int i = 0; i < 3; i++)
    {
      mid[i] = (s->lo[i] + s->hi[i]) / 2;
      size = fmaxf(size, s->hi[i] - s->lo[i]);
    }
    size = size > 0 ? size : 1;
    float from[3] = { mid[0] - 1.5f * size, mid[1] - 1.5f * size, mid[2] + 1.5f * size };
    sub(mid, from, c->dir);
    memcpy(c->eye, from, sizeof(from));
    c->up[0] = 0, c->up[1] = 0, c->up[2] = 1;
    c->type = CAM_PERSPECTIVE;
    float half = 0.4f, aspect = h > 0 ? (float)w / h : 1;
    params[0] = 1, params[1] = -half * aspect, params[2] = half * aspect, params[3] = -half, params[4] = half;
  }
  unit(c->dir);
  cross(c->dir, c->up, c->right);
  unit(c->right);
  cross(c->right, c->dir, c->up);
  float aspect = h > 0 ? (float)w / h : 1;
  switch (c->type)
  {
  case CAM_TWO_POINT:
  {
    float half = tanf(params[0] / 2);
    c->d = 1, c->l = -half, c->r = half, c->b = -half / aspect, c->t = half / aspect;
    break;
  }
  case CAM_ORTHO:
    c->width = params[0];
    c->height = params[1] > 0 ? params[1] : params[0] / aspect;
    break;
  default:
    c->d = params[0], c->l = params[1], c->r = params[2], c->b = params[3], c->t = params[4];
  }
}

static void camera_ray(const camera *c, float sx, float sy, float *o, float *d)
{
  memcpy(o, c->eye, 3 * sizeof(float));
  if (c->type == CAM_ORTHO)
  {
    for (int i = 0; i < 3; i++)
    {
      o[i] += c->right[i] * (sx - 0.5f) * c->width + c->up[i] * (0.5f - sy) * c->height;
      d[i] = c->dir[i];
    }
    return;
  }
  if (c->type == CAM_EQUIRECT)
  {
    float lon = (sx - 0.5f) * 2 * (float)M_PI, lat = (0.5f - sy) * (float)M_PI;
    for (int i = 0; i < 3; i++)
      d[i] = cosf(lat) * (sinf(lon) * c->right[i] + cosf(lon) * c->dir[i]) + sinf(lat) * c->up[i];
    return;
  }
  float x = c->l + sx * (c->r - c->l), y = c->t - sy * (c->t - c->b);
  for (int i = 0; i < 3; i++)
    d[i] = c->dir[i] * c->d + c->right[i] * x + c->up[i] * y;
  unit(d);
}

static int clipped(obj *view, const float *p)
{
  prop *planes = prop_find(view, "ClippingPlanes");
  for (int i = 0; planes && i + 5 < planes->n; i += 6)
  {
    const double *c = (double *)planes->data + i;
    if ((p[0] - c[3]) * c[0] + (p[1] - c[4]) * c[1] + (p[2] - c[5]) * c[2] > 0)
      return 1;
  }
  return 0;
}

/* ---------------------------------------------------------------- render thread */

static void shade(const scene *s, obj *view, const lamp *lamps, int nlamps, const float *o, const float *d,
  float *rgba, float *depth, int *material)
{
  float t;
  const tri *tr;
  rgba[0] = rgba[1] = rgba[2] = rgba[3] = 0;
  *depth = 0;
  *material = -1;
  if (!hit(s, o, d, &t, &tr))
    return;
  float p[3] = { o[0] + d[0] * t, o[1] + d[1] * t, o[2] + d[2] * t };
  if (clipped(view, p))
    return;
  if (tr->emits)
  {
    memcpy(rgba, tr->color, 3 * sizeof(float));
    rgba[3] = 1;
    *depth = t;
    *material = tr->material;
    return;
  }
  float n[3] = { tr->n[0], tr->n[1], tr->n[2] };
  if (dot(n, d) > 0)
    n[0] = -n[0], n[1] = -n[1], n[2] = -n[2];
  float light[3] = { 0.1f, 0.1f, 0.1f };
  for (int i = 0; i < nlamps; i++)
  {
    float l[3];
    if (lamps[i].point)
    {
      sub(lamps[i].pos, p, l);
      unit(l);
    }
    else
      memcpy(l, lamps[i].dir, sizeof(l));
    float k = fmaxf(0, dot(n, l));
    for (int c = 0; c < 3; c++)
      light[c] += k * lamps[i].color[c];
  }
  if (!nlamps)
  {
    float k = fmaxf(0, -dot(n, d));
    for (int c = 0; c < 3; c++)
      light[c] += k;
  }
  for (int c = 0; c < 3; c++)
    rgba[c] = tr->color[c] * light[c];
  rgba[3] = 1;
  *depth = t;
  *material = tr->material;
}

static int notify(view_data *v, int action, int pass, int line)
{
  v->elapsed = now_ms() - v->started;
  return g_notify ? g_notify(v->id, action, (uint32_t)v->elapsed, pass, line) : 1;
}

static void *render_thread(void *arg)
{
  obj *view = arg;
  view_data *v = view->extra;
  image *im = &v->im;
  scene s;
  build_scene(&s, v->doc);
  lamp lamps[64];
  int nlamps = collect_lamps(v->doc, lamps, 64);
  camera cam;
  camera_of(view, &s, im->w, im->h, &cam);
  int go = notify(v, v->resume ? ACTION_RESUME : ACTION_START, im->passes, 0);
  long long rays = 0;
  while (go && !v->stop && im->passes < MAX_PASSES)
  {
    int pass = im->passes + 1;
    /* each pass samples each pixel at another point, from a fixed sequence */
    float jx = (float)((pass * 0.618034) - floor(pass * 0.618034)), jy = (float)((pass * 0.754878) - floor(pass * 0.754878));
    if (pass == 1)
      jx = jy = 0.5f;
    for (int y = 0; y < im->h && go && !v->stop; y++)
    {
      for (int x = 0; x < im->w; x++)
      {
        float o[3], d[3], c[4], depth;
        int material;
        camera_ray(&cam, (x + jx) / im->w, (y + jy) / im->h, o, d);
        shade(&s, view, lamps, nlamps, o, d, c, &depth, &material);
        size_t i = (size_t)y * im->w + x;
        for (int k = 0; k < 4; k++)
        {
          im->sum[i * 4 + k] += c[k];
          im->rgba[i * 4 + k] = im->sum[i * 4 + k] / pass;
        }
        if (pass == 1)
        {
          im->depth[i] = depth;
          im->material[i] = material;
        }
        rays++;
      }
      if ((y + 1) % 32 == 0 && y + 1 < im->h)
        go = notify(v, ACTION_UPDATE, pass, y);
    }
    if (!go || v->stop)
      break;
    im->passes = pass;
    go = notify(v, ACTION_PASS, pass, im->h);
  }
  setd(v->doc, "RaysCast", getd(v->doc, "RaysCast", 0) + rays);
  free(s.t);
  free(s.parts);
  notify(v, ACTION_DONE, im->passes, im->h);
  v->running = 0;
  return NULL;
}

static void join(view_data *v)
{
  if (v->joinable && !pthread_equal(v->thread, pthread_self()))
  {
    pthread_join(v->thread, NULL);
    v->joinable = 0;
  }
}

void view_stop(obj *view)
{
  view_data *v = VD(view);
  v->stop = 1;
  join(v);
}

static int start(void *p, int resume)
{
  view_data *v = VD(p);
  if (v->running || !v->doc)
    return 0;
  join(v);
  float res[2] = { 0, 0 };
  getv(p, "Resolution", res, 2);
  if (!resume || v->im.w != (int)res[0] || v->im.h != (int)res[1])
    image_size(&v->im, (int)res[0], (int)res[1]);
  if (v->im.w <= 0 || v->im.h <= 0)
    return 0;
  v->stop = 0;
  v->resume = resume;
  v->running = 1;
  v->started = now_ms() - (resume ? v->elapsed : 0);
  if (pthread_create(&v->thread, NULL, render_thread, p) != 0)
  {
    v->running = 0;
    return 0;
  }
  v->joinable = 1;
  return 1;
}

/* ---------------------------------------------------------------- views */

EXPORT void *CArView_New(void *doc)
{
  obj *view = obj_new(K_VIEW);
  view_data *v = calloc(1, sizeof(view_data));
  v->doc = doc;
  v->id = g_next_view_id++;
  view->extra = v;
  setd(view, "Brightness", 0.5);
  setd(view, "Saturation", 1);
  return view;
}

EXPORT void CArView_Delete(void *p)
{
  if (!p)
    return;
  view_data *v = VD(p);
  view_stop(p);
  image_free(&v->im);
  free(v);
  obj_free(p);
}

OBJ_XML(CArView, K_VIEW)
OBJ_TOFILE(CArView)
PROP_F(CArView, Brightness, SELF)
PROP_F(CArView, Burn, SELF)
PROP_F(CArView, DepthOfField, SELF)
PROP_F(CArView, FocalDistance, SELF)
PROP_F(CArView, Saturation, SELF)
PROP_F(CArView, WorldAvgLum, SELF)
PROP_I(CArView, AutoAdjust, SELF)
PROP_I(CArView, AutoDarken, SELF)

EXPORT u8bool CArView_ReadFile(void *p, const wch *file)
{
  int n;
  char *text = read_file(file, &n);
  int r = obj_read_into(p, text, n, K_VIEW);
  free(text);
  return r;
}

EXPORT void CArView_SetNotifyProc(notify_proc f) { g_notify = f; }
EXPORT uint32_t CArView_Id(void *p) { return p ? VD(p)->id : 0; }   /* 0 once the view is deleted */
EXPORT void *CArView_Doc(void *p) { return VD(p)->doc; }
EXPORT int CArView_StartRaytracing(void *p) { return start(p, 0); }
EXPORT int CArView_ResumeRaytracing(void *p) { return start(p, VD(p)->im.passes > 0); }
EXPORT void CArView_StopRaytracing(void *p) { view_stop(p); }
EXPORT int CArView_IsRaytracing(void *p) { return VD(p)->running; }
EXPORT int CArView_RaytraceImageExists(void *p) { return VD(p)->im.passes > 0; }
EXPORT int CArView_Pass(void *p) { return VD(p)->im.passes; }
EXPORT uint32_t CArView_Elapsed(void *p) { return (uint32_t)VD(p)->elapsed; }

EXPORT void CArView_SetResolution(void *p, int w, int h)
{
  float res[2] = { (float)w, (float)h };
  setv(p, "Resolution", res, 2);
}

EXPORT void CArView_Resolution(void *p, int *w, int *h)
{
  float res[2] = { 0, 0 };
  getv(p, "Resolution", res, 2);
  *w = (int)res[0];
  *h = (int)res[1];
}

static void set_camera(void *p, int type, v3 eye, v3 dir, v3 up, const float *params, int n)
{
  float frame[9] = { eye.x, eye.y, eye.z, dir.x, dir.y, dir.z, up.x, up.y, up.z };
  setd(p, "Camera", type);
  setv(p, "CameraFrame", frame, 9);
  setv(p, "CameraParams", params, n);
}

EXPORT void CArView_SetGeneralPurposePerspectiveCamera(void *p, v3 eye, v3 dir, v3 up, float d, float l, float r, float b, float t)
{
  float params[5] = { d, l, r, b, t };
  set_camera(p, CAM_PERSPECTIVE, eye, dir, up, params, 5);
}

EXPORT void CArView_Set2PointPerspectiveCamera(void *p, v3 eye, v3 dir, v3 up, float fov)
{
  set_camera(p, CAM_TWO_POINT, eye, dir, up, &fov, 1);
}

EXPORT void CArView_SetOrthographicCameraWidth(void *p, v3 eye, v3 dir, v3 up, float width)
{
  float params[2] = { width, 0 };
  set_camera(p, CAM_ORTHO, eye, dir, up, params, 2);
}

EXPORT void CArView_SetOrthographicCameraWidthHeight(void *p, v3 eye, v3 dir, v3 up, float width, float height)
{
  float params[2] = { width, height };
  set_camera(p, CAM_ORTHO, eye, dir, up, params, 2);
}

EXPORT void CArView_SetEquirectangularCamera(void *p, v3 eye, v3 dir)
{
  v3 up = { 0, 0, 1 };
  set_camera(p, CAM_EQUIRECT, eye, dir, up, NULL, 0);
}

EXPORT void CArView_SetClippingPlane(void *p, v3 normal, v3 origin)
{
  double plane[6] = { normal.x, normal.y, normal.z, origin.x, origin.y, origin.z };
  append_doubles(p, "ClippingPlanes", plane, 6);
}

EXPORT void CArView_RemoveAllClippingPlanes(void *p)
{
  prop_put(p, "ClippingPlanes", 'd', 0, NULL);
}

EXPORT float CArView_ChannelMultiplier(void *p, int channel)
{
  char name[32];
  snprintf(name, sizeof(name), "ChannelMultiplier%d", channel);
  return (float)getd(p, name, 1);
}

EXPORT void CArView_SetChannelMultiplier(void *p, int channel, float v)
{
  char name[32];
  snprintf(name, sizeof(name), "ChannelMultiplier%d", channel);
  setd(p, name, v);
}

EXPORT void CArView_LockToneOp(void *p, int lock) { setd(p, "ToneOpLocked", lock); }
EXPORT int CArView_IsToneOpLocked(void *p) { return (int)getd(p, "ToneOpLocked", 0); }
EXPORT float CArView_MaxLum(void *p) { return (float)getd(p, "MaxLum", 0); }

EXPORT void CArView_SetWorldAvgMaxLum(void *p, float average, float max)
{
  setd(p, "WorldAvgLum", average);
  setd(p, "MaxLum", max);
}

static float luminance(const float *c)
{
  return 0.2126f * c[0] + 0.7152f * c[1] + 0.0722f * c[2];
}

/* average and highest luminance of the image, unless the tone operator is locked */
static void meter(obj *o, const image *im)
{
  if (getd(o, "ToneOpLocked", 0) != 0 || !im->w || !im->h)
    return;
  double sum = 0, max = 0;
  size_t n = (size_t)im->w * im->h;
  for (size_t i = 0; i < n; i++)
  {
    float l = luminance(im->rgba + i * 4);
    sum += l;
    max = l > max ? l : max;
  }
  setd(o, "WorldAvgLum", sum / n);
  setd(o, "MaxLum", max);
}

EXPORT void CArView_Meter(void *p) { meter(p, &VD(p)->im); }

static float clamp01(float v) { return v < 0 ? 0 : v > 1 ? 1 : v; }

/* the displayed colour: the pixel scaled by the view's brightness (0.5 leaves it as it is) */
static void tone(obj *o, const float *in, float *out, int apply)
{
  float k = apply ? (float)getd(o, "Brightness", 0.5) * 2 : 1;
  for (int c = 0; c < 3; c++)
    out[c] = apply ? clamp01(in[c] * k) : in[c];
  out[3] = in[3];
}

static const float *px(const image *im, int x, int y)
{
  if (!im->rgba || x < 0 || y < 0 || x >= im->w || y >= im->h || !im->passes)
    return NULL;
  return im->rgba + ((size_t)y * im->w + x) * 4;
}

EXPORT int CArView_PixelColor(void *p, int x, int y, c4 *color, int no_premix)
{
  const float *c = px(&VD(p)->im, x, y);
  if (!c)
    return 0;
  tone(p, c, &color->r, 1);
  return 1;
}

EXPORT int CArView_Pixel(void *p, int x, int y, c4 *color, c4 *lum, int no_premix, int no_tone)
{
  const float *c = px(&VD(p)->im, x, y);
  if (!c)
    return 0;
  tone(p, c, &color->r, !no_tone);
  tone(p, c, &lum->r, 0);
  return 1;
}

EXPORT int CArView_PixelDistanceAndMaterial(void *p, int x, int y, float *distance, int *material)
{
  image *im = &VD(p)->im;
  if (!px(im, x, y))
    return 0;
  *distance = im->depth[(size_t)y * im->w + x];
  *material = im->material[(size_t)y * im->w + x];
  return 1;
}

/* copies the image into 24 or 32 bit rows (blue, green, red, alpha), the top row at bits */
static int to_dib(obj *o, const image *im, unsigned char *bits, int w, int h, int stride, int bpp, int mask)
{
  if (!bits || w != im->w || h != im->h || !im->passes || (bpp != 24 && bpp != 32))
    return 0;
  for (int y = 0; y < h; y++)
  {
    unsigned char *row = bits + (long)stride * y;
    for (int x = 0; x < w; x++)
    {
      float c[4];
      tone(o, px(im, x, y), c, 1);
      float a = mask ? c[3] : 1;
      unsigned char *d = row + x * (bpp / 8);
      d[0] = (unsigned char)(clamp01(c[2] * a) * 255 + 0.5f);
      d[1] = (unsigned char)(clamp01(c[1] * a) * 255 + 0.5f);
      d[2] = (unsigned char)(clamp01(c[0] * a) * 255 + 0.5f);
      if (bpp == 32)
        d[3] = (unsigned char)(clamp01(c[3]) * 255 + 0.5f);
    }
  }
  return 1;
}

EXPORT int CArView_DisplayRaytracingInDibBits(void *p, void *hdc, void *bits, int w, int h, int stride, int bpp, int flag)
{
  return to_dib(p, &VD(p)->im, bits, w, h, stride, bpp, 0);
}

/* there is no window system behind the stand-in to draw into */
EXPORT void CArView_DisplayRaytracingInWindow(void *p, void *hwnd)
{
}

/* ---------------------------------------------------------------- image files */

static void put32(FILE *f, int v) { fwrite(&v, 4, 1, f); }

static int write_hdr(const image *im, FILE *f)
{
  fprintf(f, "#?RADIANCE\nFORMAT=32-bit_rle_rgbe\n\n-Y %d +X %d\n", im->h, im->w);
  for (size_t i = 0; i < (size_t)im->w * im->h; i++)
  {
    const float *c = im->rgba + i * 4;
    float m = fmaxf(c[0], fmaxf(c[1], c[2]));
    unsigned char rgbe[4] = { 0, 0, 0, 0 };
    if (m > 1e-32f)
    {
      int e;
      float k = frexpf(m, &e) * 256.f / m;
      rgbe[0] = (unsigned char)(c[0] * k), rgbe[1] = (unsigned char)(c[1] * k), rgbe[2] = (unsigned char)(c[2] * k);
      rgbe[3] = (unsigned char)(e + 128);
    }
    fwrite(rgbe, 1, 4, f);
  }
  return 1;
}

static void exr_attr(FILE *f, const char *name, const char *type, int size)
{
  fwrite(name, 1, strlen(name) + 1, f);
  fwrite(type, 1, strlen(type) + 1, f);
  put32(f, size);
}

/* an uncompressed scan-line OpenEXR file of 32-bit float channels */
static int write_exr(const image *im, FILE *f, int alpha)
{
  const char *names = alpha ? "ABGR" : "BGR";
  int nch = (int)strlen(names);
  unsigned char magic[8] = { 0x76, 0x2f, 0x31, 0x01, 2, 0, 0, 0 };
  fwrite(magic, 1, 8, f);
  exr_attr(f, "channels", "chlist", nch * 18 + 1);
  for (int c = 0; c < nch; c++)
  {
    char ch[2] = { names[c], 0 };
    fwrite(ch, 1, 2, f);
    put32(f, 2);
    put32(f, 0);
    put32(f, 1);
    put32(f, 1);
  }
  fputc(0, f);
  exr_attr(f, "compression", "compression", 1);
  fputc(0, f);
  int box[4] = { 0, 0, im->w - 1, im->h - 1 };
  exr_attr(f, "dataWindow", "box2i", 16);
  fwrite(box, 4, 4, f);
  exr_attr(f, "displayWindow", "box2i", 16);
  fwrite(box, 4, 4, f);
  exr_attr(f, "lineOrder", "lineOrder", 1);
  fputc(0, f);
  float one = 1, center[2] = { 0, 0 };
  exr_attr(f, "pixelAspectRatio", "float", 4);
  fwrite(&one, 4, 1, f);
  exr_attr(f, "screenWindowCenter", "v2f", 8);
  fwrite(center, 4, 2, f);
  exr_attr(f, "screenWindowWidth", "float", 4);
  fwrite(&one, 4, 1, f);
  fputc(0, f);
  long table = ftell(f);
  int64_t line_bytes = (int64_t)im->w * nch * 4 + 8;
  for (int y = 0; y < im->h; y++)
  {
    int64_t offset = table + (int64_t)im->h * 8 + y * line_bytes;
    fwrite(&offset, 8, 1, f);
  }
  for (int y = 0; y < im->h; y++)
  {
    put32(f, y);
    put32(f, im->w * nch * 4);
    for (int c = 0; c < nch; c++)
    {
      int k = names[c] == 'R' ? 0 : names[c] == 'G' ? 1 : names[c] == 'B' ? 2 : 3;
      for (int x = 0; x < im->w; x++)
        fwrite(im->rgba + ((size_t)y * im->w + x) * 4 + k, 4, 1, f);
    }
  }
  return 1;
}

/* the native file: the properties of the image as text, a zero byte, then per pixel four colour
 * floats, the distance and the material index */
static int write_native(obj *o, const image *im, FILE *f)
{
  obj *head = obj_new(K_NIF);
  for (int i = 0; i < o->nprops; i++)
    if (o->props[i].name[0] != '~')
      prop_put(head, o->props[i].name, o->props[i].type, o->props[i].n, o->props[i].data);
  setd(head, "Width", im->w);
  setd(head, "Height", im->h);
  setd(head, "Passes", im->passes);
  char *x = obj_to_xml(head, 1, NULL);
  obj_free(head);
  fwrite(x, 1, strlen(x) + 1, f);
  free(x);
  size_t n = (size_t)im->w * im->h;
  fwrite(im->rgba, sizeof(float), n * 4, f);
  fwrite(im->depth, sizeof(float), n, f);
  fwrite(im->material, sizeof(int), n, f);
  return 1;
}

static int write_image(obj *o, const image *im, int type, const wch *file, int alpha)
{
  if (!im->passes || !im->w || !im->h)
    return 0;
  char *path = to_utf8(file);
  FILE *f = *path ? fopen(path, "wb") : NULL;
  free(path);
  if (!f)
    return 0;
  int ok = type == 1 ? write_hdr(im, f) : type == 2 ? write_exr(im, f, alpha) : write_native(o, im, f);
  return (fclose(f) == 0) && ok;
}

/* CArViewExportTo: 0 native, 1 hdr, 2 exr */
EXPORT int CArView_WriteTo(void *p, int type, const wch *file, u8bool alpha)
{
  return write_image(p, &VD(p)->im, type, file, alpha);
}

/* ---------------------------------------------------------------- native image files */

typedef int (*progress_proc)(int action, float complete);
enum { PROGRESS_START = 1, PROGRESS_UPDATE, PROGRESS_DONE, PROGRESS_ERROR };

static image *nif_image(void *p)
{
  obj *o = p;
  if (!o->extra)
    o->extra = calloc(1, sizeof(image));
  return o->extra;
}

EXPORT void *CArNativeImageFile_New(void *src)
{
  obj *o = obj_new(K_NIF);
  if (src)
  {
    obj_assign(o, src);
    image *from = nif_image(src), *to = nif_image(o);
    image_size(to, from->w, from->h);
    size_t n = (size_t)from->w * from->h;
    memcpy(to->rgba, from->rgba, n * 4 * sizeof(float));
    memcpy(to->depth, from->depth, n * sizeof(float));
    memcpy(to->material, from->material, n * sizeof(int));
    to->passes = from->passes;
  }
  else
    setd(o, "Brightness", 0.5);
  return o;
}

EXPORT void CArNativeImageFile_Delete(void *p)
{
  if (!p)
    return;
  image *im = nif_image(p);
  image_free(im);
  free(im);
  SELF(p)->extra = NULL;
  obj_free(p);
}

EXPORT int CArNativeImageFile_Write(void *p, const wch *file, progress_proc cb)
{
  if (cb)
    cb(PROGRESS_START, 0);
  int ok = write_image(p, nif_image(p), 0, file, 1);
  if (cb)
    cb(ok ? PROGRESS_DONE : PROGRESS_ERROR, ok ? 100.f : 0.f);
  return ok;
}

EXPORT int CArNativeImageFile_Read(void *p, const wch *file, progress_proc cb)
{
  if (cb)
    cb(PROGRESS_START, 0);
  int n;
  char *data = read_file(file, &n);
  int head_len = data ? (int)strnlen(data, n) : 0;
  obj *head = data && head_len < n ? obj_from_xml(data, head_len) : NULL;
  int ok = head && head->kind == K_NIF;
  if (ok)
  {
    int w = (int)getd(head, "Width", 0), h = (int)getd(head, "Height", 0);
    size_t count = (size_t)w * h, need = count * 6 * 4;
    ok = w > 0 && h > 0 && (size_t)(n - head_len - 1) >= need;
    if (ok)
    {
      image *im = nif_image(p);
      image_size(im, w, h);
      const char *b = data + head_len + 1;
      memcpy(im->rgba, b, count * 16);
      memcpy(im->depth, b + count * 16, count * 4);
      memcpy(im->material, b + count * 20, count * 4);
      im->passes = (int)getd(head, "Passes", 1);
      obj_assign(p, head);
      if (cb)
        cb(PROGRESS_UPDATE, 50.f);
    }
  }
  obj_free(head);
  free(data);
  if (cb)
    cb(ok ? PROGRESS_DONE : PROGRESS_ERROR, ok ? 100.f : 0.f);
  return ok;
}

/* CArNativeImageFileWriteFileType: 0 exr, 1 hdr, 2 the native form */
EXPORT int CArNativeImageFile_WriteFile(void *p, const wch *file, u8bool alpha, int type)
{
  return write_image(p, nif_image(p), type == 0 ? 2 : type == 1 ? 1 : 0, file, alpha);
}

EXPORT int CArNativeImageProgressAction_FromInt(int action)
{
  return action >= PROGRESS_START && action <= PROGRESS_ERROR ? action : PROGRESS_ERROR;
}

EXPORT void CArNativeImageFile_GetRes(void *p, int *w, int *h)
{
  *w = nif_image(p)->w;
  *h = nif_image(p)->h;
}

EXPORT int CArNativeImageFile_Passes(void *p) { return nif_image(p)->passes; }
EXPORT int CArNativeImageFile_Faces(void *p) { return (int)getd(p, "Faces", 0); }
EXPORT long long CArNativeImageFile_ApparentFaces(void *p) { return (long long)getd(p, "ApparentFaces", 0); }
EXPORT int CArNativeImageFile_Channels(void *p) { return (int)getd(p, "Channels", 1); }
EXPORT void CArNativeImageFile_GetBrightness(void *p, float *v) { *v = (float)getd(p, "Brightness", 0.5); }
EXPORT void CArNativeImageFile_SetBrightness(void *p, float v) { setd(p, "Brightness", v); }
EXPORT void CArNativeImageFile_GetBurn(void *p, float *v) { *v = (float)getd(p, "Burn", 0); }
EXPORT void CArNativeImageFile_SetBurn(void *p, float v) { setd(p, "Burn", v); }
EXPORT void CArNativeImageFile_GetSaturation(void *p, float *v) { *v = (float)getd(p, "Saturation", 1); }
EXPORT void CArNativeImageFile_SetSaturation(void *p, float v) { setd(p, "Saturation", v); }
EXPORT int CArNativeImageFile_DisplayMode(void *p) { return (int)getd(p, "DisplayMode", 0); }
EXPORT void CArNativeImageFile_SetDisplayMode(void *p, int mode) { setd(p, "DisplayMode", mode); }
PROP_F(CArNativeImageFile, Magnification, SELF)
EXPORT void CArNativeImageFile_Meter(void *p) { meter(p, nif_image(p)); }

EXPORT int CArNativeImageFile_OffsetXY(void *p, u8bool y) { return (int)getd(p, y ? "OffsetY" : "OffsetX", 0); }
EXPORT void CArNativeImageFile_SetOffsetXY(void *p, u8bool y, int v) { setd(p, y ? "OffsetY" : "OffsetX", v); }

static const char *channel_name(char *buf, const char *what, int channel)
{
  snprintf(buf, 32, "%s%d", what, channel);
  return buf;
}

EXPORT float CArNativeImageFile_ChannelMultiplier(void *p, int c) { char b[32]; return (float)getd(p, channel_name(b, "ChannelMultiplier", c), 1); }
EXPORT void CArNativeImageFile_SetChannelMultiplier(void *p, int c, float v) { char b[32]; setd(p, channel_name(b, "ChannelMultiplier", c), v); }
EXPORT int CArNativeImageFile_ChannelOn(void *p, int c) { char b[32]; return (int)getd(p, channel_name(b, "ChannelOn", c), 1); }
EXPORT void CArNativeImageFile_SetChannelOn(void *p, int c, int on) { char b[32]; setd(p, channel_name(b, "ChannelOn", c), on); }

EXPORT u8bool CArNativeImageFile_Color(void *p, int x, int y, c4 *color)
{
  const float *c = px(nif_image(p), x, y);
  if (!c)
    return 0;
  tone(p, c, &color->r, 1);
  return 1;
}

EXPORT u8bool CArNativeImageFile_Lum(void *p, int x, int y, c4 *color)
{
  const float *c = px(nif_image(p), x, y);
  if (!c)
    return 0;
  tone(p, c, &color->r, 0);
  return 1;
}

EXPORT u8bool CArNativeImageFile_RawPixelColor(void *p, int x, int y, u8bool premix, c4 *color)
{
  return CArNativeImageFile_Lum(p, x, y, color);
}

EXPORT u8bool CArNativeImageFile_zBufferDistance(void *p, int x, int y, float *d)
{
  image *im = nif_image(p);
  if (!px(im, x, y))
    return 0;
  *d = im->depth[(size_t)y * im->w + x];
  return 1;
}

/* Display draws into the image's own display buffer, kept with the image */
EXPORT int CArNativeImageFile_Display(void *p, int mask)
{
  image *im = nif_image(p);
  int stride = im->w * 3;
  unsigned char *bits = malloc((size_t)stride * (im->h > 0 ? im->h : 1));
  int ok = to_dib(p, im, bits, im->w, im->h, stride, 24, mask);
  if (ok)
    prop_put(p, "~Display", 'b', stride * im->h, bits);
  free(bits);
  return ok;
}

typedef struct { int w, h, stride; unsigned char *bits; } dib;

EXPORT int CArNativeImageFile_DisplayInDibSection(void *p, void *d, int mask)
{
  dib *b = d;
  return b ? to_dib(p, nif_image(p), b->bits, b->w, b->h, b->stride, 24, mask) : 0;
}

EXPORT int CArNativeImageFile_DisplayInDibWindow(void *p, void *hwnd, int mask)
{
  return 0;   /* no window system behind the stand-in */
}

/* ---------------------------------------------------------------- DIB sections */

EXPORT void *CArDibSection_New(int w, int h, void *hdc)
{
  if (w <= 0 || h <= 0)
    return NULL;
  dib *b = calloc(1, sizeof(dib));
  b->w = w;
  b->h = h;
  b->stride = (w * 3 + 3) & ~3;
  b->bits = calloc((size_t)b->stride * h, 1);
  return b;
}

EXPORT void CArDibSection_Delete(void *p)
{
  dib *b = p;
  if (b)
    free(b->bits);
  free(b);
}

EXPORT void CArDibSection_Size(void *p, int *w, int *h)
{
  dib *b = p;
  *w = b ? b->w : 0;
  *h = b ? b->h : 0;
}

EXPORT int CArDibSection_Linelen(void *p) { return p ? ((dib *)p)->stride : 0; }

/* there are no GDI bitmap handles here */
EXPORT void *CArDibSection_HBitmap(void *p) { return NULL; }

EXPORT uint16_t CArDibSection_GetBit(void *p, uint32_t i)
{
  dib *b = p;
  return (b && i < (uint32_t)(b->stride * b->h)) ? b->bits[i] : 0;
}

EXPORT void CArDibSection_SetBit(void *p, uint32_t i, uint16_t v)
{
  dib *b = p;
  if (b && i < (uint32_t)(b->stride * b->h))
    b->bits[i] = (unsigned char)v;
}

/* ---------------------------------------------------------------- HDR images */

OBJ_NEW(CArHdrImage, obj_new(K_HDR))

/* reads a Radiance RGBE file, flat or run-length encoded */
EXPORT int CArHdrImage_Init(void *p, const wch *file)
{
  int n;
  char *data = read_file(file, &n);
  if (!data)
    return 0;
  int w = 0, h = 0, ok = 0;
  char *res = strstr(data, "\n\n");
  if (strncmp(data, "#?", 2) == 0 && res && sscanf(res + 2, "-Y %d +X %d", &h, &w) == 2 && w > 0 && h > 0)
  {
    const unsigned char *b = (unsigned char *)strchr(res + 2, '\n') + 1, *end = (unsigned char *)data + n;
    double *rgb = calloc((size_t)w * h * 3, sizeof(double));
    unsigned char *line = malloc((size_t)w * 4);
    ok = 1;
    for (int y = 0; y < h && ok; y++)
    {
      if (end - b >= 4 && b[0] == 2 && b[1] == 2 && ((b[2] << 8) | b[3]) == w && w >= 8)
      {
        b += 4;
        for (int c = 0; c < 4 && ok; c++)
        {
          for (int x = 0; x < w && ok;)
          {
            if (b >= end)
            {
              ok = 0;
              break;
            }
            int count = *b++;
            if (count > 128)
            {
              count -= 128;
              for (int k = 0; k < count && x < w; k++)
                line[(x++) * 4 + c] = *b;
              b++;
            }
            else
              for (int k = 0; k < count && x < w && b < end; k++)
                line[(x++) * 4 + c] = *b++;
          }
        }
      }
      else if (end - b >= (long)w * 4)
      {
        memcpy(line, b, (size_t)w * 4);
        b += (size_t)w * 4;
      }
      else
        ok = 0;
      for (int x = 0; x < w && ok; x++)
      {
        unsigned char *e = line + x * 4;
        float k = e[3] ? ldexpf(1.f, e[3] - 136) : 0;
        for (int c = 0; c < 3; c++)
          rgb[((size_t)y * w + x) * 3 + c] = e[c] * k;
      }
    }
    if (ok)
    {
      prop_put(p, "~Pixels", 'd', w * h * 3, rgb);
      setd(p, "Width", w);
      setd(p, "Height", h);
      sets16(p, "FileName", file);
      setd(p, "Projection", w == 2 * h ? 2 : w == h ? 1 : 0);
    }
    free(rgb);
    free(line);
  }
  free(data);
  return ok;
}

EXPORT int CArHdrImage_GetRes(void *p, u8bool width) { return (int)getd(p, width ? "Width" : "Height", 0); }
EXPORT int CArHdrImage_GetProjection(void *p) { return (int)getd(p, "Projection", 0); }

EXPORT void CArHdrImage_GetColor(void *p, int x, int y, c4 *c)
{
  prop *px_ = prop_find(p, "~Pixels");
  int w = (int)getd(p, "Width", 0), h = (int)getd(p, "Height", 0);
  if (!px_ || x < 0 || y < 0 || x >= w || y >= h)
    return;
  const double *v = (double *)px_->data + ((size_t)y * w + x) * 3;
  c->r = (float)v[0], c->g = (float)v[1], c->b = (float)v[2], c->a = 1;
}
