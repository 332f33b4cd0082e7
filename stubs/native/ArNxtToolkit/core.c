/* ArNxtToolkit stand-in: memory, UTF-16 strings, the callback table, licence validation, the sun, the toolkit's
 * temporary folder and file search, legacy libraries and material library conversion. */
#include "ArNxtToolkit.h"
#include <dirent.h>
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

void* g_callbacks[cbCount];

/* Blocks the assembly builds objects in, and strings handed to it, zero-filled; freed with ArNxt_Free. */
EXPORT void* ArNxt_Alloc(size_t size) { return calloc(1, size ? size : 1); }
EXPORT void ArNxt_Free(void* p) { free(p); }

EXPORT void ArNxt_SetCallbacks(void** callbacks, int count)
{
  for (int i = 0; i < count && i < cbCount; i++)
    g_callbacks[i] = callbacks[i];
}

size_t u16len(const wchar16* s)
{
  size_t n = 0;
  while (s && s[n]) n++;
  return n;
}

void u16cpy(wchar16* dest, const wchar16* src, size_t max)
{
  size_t n = 0;
  for (; src && src[n] && n + 1 < max; n++) dest[n] = src[n];
  dest[n] = 0;
}

wchar16* u16dup(const wchar16* s)
{
  size_t n = u16len(s);
  wchar16* d = malloc((n + 1) * sizeof(wchar16));
  memcpy(d, s ? s : (const wchar16*)L"", n * sizeof(wchar16));
  d[n] = 0;
  return d;
}

/* UTF-8 to UTF-16 and back (surrogate pairs for characters past the basic plane). */
wchar16* u16from(const char* s)
{
  size_t n = strlen(s);
  wchar16* d = malloc((n + 1) * sizeof(wchar16));
  size_t j = 0;
  for (size_t i = 0; i < n;) {
    unsigned c = (unsigned char)s[i];
    unsigned cp;
    int len = c < 0x80 ? 1 : c < 0xE0 ? 2 : c < 0xF0 ? 3 : 4;
    cp = len == 1 ? c : len == 2 ? c & 0x1F : len == 3 ? c & 0x0F : c & 0x07;
    for (int k = 1; k < len && i + k < n; k++) cp = (cp << 6) | ((unsigned char)s[i + k] & 0x3F);
    i += len;
    if (cp >= 0x10000) {
      cp -= 0x10000;
      d[j++] = (wchar16)(0xD800 + (cp >> 10));
      d[j++] = (wchar16)(0xDC00 + (cp & 0x3FF));
    } else {
      d[j++] = (wchar16)cp;
    }
  }
  d[j] = 0;
  return d;
}

static size_t encodeUtf8(const wchar16* s, char* d)
{
  size_t n = u16len(s), j = 0;
  for (size_t i = 0; i < n; i++) {
    unsigned cp = s[i];
    if (cp >= 0xD800 && cp < 0xDC00 && i + 1 < n) cp = 0x10000 + ((cp - 0xD800) << 10) + (s[++i] - 0xDC00);
    if (cp < 0x80) d[j++] = (char)cp;
    else if (cp < 0x800) { d[j++] = (char)(0xC0 | cp >> 6); d[j++] = (char)(0x80 | (cp & 0x3F)); }
    else if (cp < 0x10000) { d[j++] = (char)(0xE0 | cp >> 12); d[j++] = (char)(0x80 | ((cp >> 6) & 0x3F)); d[j++] = (char)(0x80 | (cp & 0x3F)); }
    else { d[j++] = (char)(0xF0 | cp >> 18); d[j++] = (char)(0x80 | ((cp >> 12) & 0x3F)); d[j++] = (char)(0x80 | ((cp >> 6) & 0x3F)); d[j++] = (char)(0x80 | (cp & 0x3F)); }
  }
  d[j] = 0;
  return j;
}

void writeUtf8(FILE* f, const wchar16* s)
{
  char* d = malloc(u16len(s) * 4 + 1);
  fwrite(d, 1, encodeUtf8(s, d), f);
  free(d);
}

/* A file name: UTF-8, with the backslashes of Windows paths as separators. */
char* utf8from(const wchar16* s)
{
  char* d = malloc(u16len(s) * 4 + 1);
  size_t j = encodeUtf8(s, d);
  /* Windows paths from the host: backslashes are separators here. */
  for (size_t i = 0; i < j; i++) if (d[i] == '\\') d[i] = '/';
  return d;
}

void* growArray(void* array, int32_t* cap, int32_t need, size_t itemSize)
{
  if (need <= *cap) return array;
  int32_t c = *cap ? *cap : 8;
  while (c < need) c *= 2;
  array = realloc(array, (size_t)c * itemSize);
  memset((char*)array + (size_t)*cap * itemSize, 0, (size_t)(c - *cap) * itemSize);
  *cap = c;
  return array;
}

/* Licence validation: there is no licence server or key here, so every check refuses. For an activation code
 * (9) that is ValidationReturnCodes.Invalid (1); for every other query, 0 (false, not done). */
EXPORT int ArLicense_Validate(int what, void* record)
{
  return what == 9 ? 1 : 0;
}

/* ---- The sun: its altitude and azimuth from place and time, unless they are given (flag 1) ---- */
typedef struct {
  void* vtbl;
  int32_t on, flags;
  float latitude, longitude;
  int32_t date, time;
  float timeZone;
  int32_t daylightTime;
  float azimuth, altitude, cloudiness, north, intensity, highlight;
  int32_t channel;
} CArSun;
CHECK(CArSun, intensity, 56);

/* date: day of the year counted from 0, time: minutes after local midnight; altitude, azimuth (from north,
 * clockwise, in -pi..pi) and north in radians, as the toolkit's callers keep them. */
EXPORT void ArSun_Init(CArSun* sun)
{
  if (!sun || (sun->flags & 1)) return;
  const double rad = M_PI / 180.0;
  double day = sun->date + 1;
  double hours = sun->time / 60.0 - sun->timeZone - (sun->daylightTime > 0 ? 1.0 : 0.0);
  double decl = 23.44 * sin(rad * 360.0 / 365.0 * (day - 81));
  double solarTime = hours + sun->longitude / 15.0;
  double hourAngle = 15.0 * (solarTime - 12.0);
  double lat = sun->latitude;
  double sinAlt = sin(lat * rad) * sin(decl * rad) + cos(lat * rad) * cos(decl * rad) * cos(hourAngle * rad);
  double alt = asin(sinAlt);
  double cosAz = (sin(decl * rad) - sinAlt * sin(lat * rad)) / (cos(alt) * cos(lat * rad) + 1e-12);
  if (cosAz > 1) cosAz = 1;
  if (cosAz < -1) cosAz = -1;
  double az = acos(cosAz);
  if (hourAngle > 0) az = 2.0 * M_PI - az;
  sun->altitude = (float)alt;
  sun->azimuth = (float)(fmod(az + sun->north + M_PI, 2.0 * M_PI) - M_PI);
}

/* ---- The toolkit, its temporary folder and file search ---- */
EXPORT CArTempFolder* ArTempFolder_Construct(CArTempFolder* folder)
{
  char path[] = "/tmp/ArNxtToolkitXXXXXX";
  const char* tmp = getenv("TMPDIR");
  char buf[512];
  snprintf(buf, sizeof buf, "%s/ArNxtToolkitXXXXXX", tmp && *tmp ? tmp : "/tmp");
  char* made = mkdtemp(buf);
  if (!made) made = mkdtemp(path);
  wchar16* w = u16from(made ? made : "");
  u16cpy(folder->path, w, 260);
  free(w);
  return folder;
}

/* Removes the folder's files and the folder itself. */
EXPORT void ArToolkit_CArTempFolder_Clear_api(CArTempFolder* folder)
{
  if (!folder || !folder->path[0]) return;
  char* dir = utf8from(folder->path);
  DIR* d = opendir(dir);
  if (d) {
    struct dirent* e;
    while ((e = readdir(d))) {
      if (!strcmp(e->d_name, ".") || !strcmp(e->d_name, "..")) continue;
      char file[1024];
      snprintf(file, sizeof file, "%s/%s", dir, e->d_name);
      remove(file);
    }
    closedir(d);
  }
  rmdir(dir);
  free(dir);
}

EXPORT CNativeArToolkit* ArToolkit_Construct(CNativeArToolkit* toolkit, void* owner)
{
  ArTempFolder_Construct(&toolkit->base.tempFolder);
  toolkit->owner = owner;
  return toolkit;
}

EXPORT void ArToolkit_Destruct(CArToolkit* toolkit)
{
  ArToolkit_CArTempFolder_Clear_api(&toolkit->tempFolder);
}

EXPORT void ArToolkit_Delete(CArToolkit* toolkit)
{
  if (!toolkit) return;
  ArToolkit_Destruct(toolkit);
  free(toolkit);
}

static int fileExists(const char* path)
{
  struct stat st;
  return stat(path, &st) == 0 && S_ISREG(st.st_mode);
}

/* The file name as given when it exists, else in one of the texture path's folders (separated by ';'). */
EXPORT int ArToolkit_FindFile(CArToolkit* toolkit, const wchar16* name, wchar16* result, int resultLength)
{
  if (!name || !name[0] || !result) return 0;
  char* file = utf8from(name);
  int found = 0;
  if (fileExists(file)) {
    u16cpy(result, name, resultLength);
    found = 1;
  } else if (toolkit) {
    char* paths = utf8from(toolkit->texturePath);
    const char* base = strrchr(file, '/') ? strrchr(file, '/') + 1 : file;
    for (char* dir = strtok(paths, ";"); dir && !found; dir = strtok(NULL, ";")) {
      char full[2048];
      snprintf(full, sizeof full, "%s/%s", dir, base);
      if (fileExists(full)) {
        wchar16* w = u16from(full);
        u16cpy(result, w, resultLength);
        free(w);
        found = 1;
      }
    }
    free(paths);
  }
  free(file);
  return found;
}

EXPORT void* ArToolkit_CreateLoader(CArToolkit* toolkit, const wchar16* fullPath) { return NULL; }
EXPORT void ArToolkit_UnregisterLoader(CArToolkit* toolkit, void* loader) {}

typedef int (*ConvertNotify)(void* notify, int action, int completed, int total);

/* Converts a legacy material library: its materials are copied into result, a block at a time, and the notifier
 * hears begin (0), each update (1) and end (2). 1 when done, 0 when stopped, -1 when a file cannot be read or
 * written. */
EXPORT int ArToolkit_ConvertMaterialLibrary(CArToolkit* toolkit, const wchar16* library, const wchar16* tempFile, const wchar16* result, void* notify)
{
  char* in = utf8from(library);
  char* out = utf8from(result);
  FILE* f = fopen(in, "rb");
  FILE* g = f ? fopen(out, "wb") : NULL;
  free(in);
  free(out);
  if (!f || !g) {
    if (f) fclose(f);
    return -1;
  }
  fseek(f, 0, SEEK_END);
  long total = ftell(f);
  fseek(f, 0, SEEK_SET);
  ConvertNotify cb = (ConvertNotify)g_callbacks[cbConvertNotify];
  int rc = 1;
  if (cb && notify && !cb(notify, 0, 0, (int)total)) rc = 0;
  char buf[4096];
  long done = 0;
  size_t n;
  while (rc && (n = fread(buf, 1, sizeof buf, f)) > 0) {
    fwrite(buf, 1, n, g);
    done += (long)n;
    if (cb && notify && !cb(notify, 1, (int)done, (int)total)) rc = 0;
  }
  if (cb && notify) cb(notify, 2, (int)done, (int)total);
  fclose(f);
  fclose(g);
  return rc;
}

/* ---- Legacy libraries: a library file is an XML tree; each element is a node, its name the key: the root the
 * library, an element holding elements a folder, an empty one a plant ---- */
typedef struct { CArXmlReader reader; CArXmlNode* node; CArXmlNode** order; int32_t count, cap; } LegacyState;

static void collect(LegacyState* s, CArXmlNode* n)
{
  for (; n; n = n->next) {
    s->order = growArray(s->order, &s->cap, s->count + 1, sizeof(CArXmlNode*));
    s->order[s->count++] = n;
    collect(s, n->child);
  }
}

static void setNode(CArLegacyLib* lib, CArXmlNode* n)
{
  LegacyState* s = lib->state;
  if (!n) return;
  s->node = n;
  lib->thisNode = -1;
  for (int i = 0; i < s->count; i++)
    if (s->order[i] == n) lib->thisNode = i;
  u16cpy(lib->key, n->name, 260);
}

EXPORT int ArLegacyLib_Open(CArLegacyLib* lib, const wchar16* fileName)
{
  extern int ArXmlReader_InitFile(CArXmlReader*, const wchar16*);
  extern void ArLegacyLib_Close(CArLegacyLib*);
  ArLegacyLib_Close(lib);
  LegacyState* s = calloc(1, sizeof(LegacyState));
  ArXmlReader_Construct(&s->reader);
  if (ArXmlReader_InitFile(&s->reader, fileName) < 1 || !s->reader.root) {
    ArXmlReader_Destruct(&s->reader);
    free(s);
    return 0;
  }
  lib->state = s;
  collect(s, s->reader.root);
  setNode(lib, s->reader.root);
  return 1;
}

EXPORT void ArLegacyLib_Close(CArLegacyLib* lib)
{
  LegacyState* s = lib->state;
  if (s) {
    ArXmlReader_Destruct(&s->reader);
    free(s->order);
    free(s);
  }
  lib->state = NULL;
  lib->thisNode = -1;
  lib->key[0] = 0;
}

/* The first of n and its next siblings that is a folder (an element holding elements) when folder, a plant when not. */
static CArXmlNode* firstOf(CArXmlNode* n, int folder)
{
  while (n && (n->child != NULL) != folder) n = n->next;
  return n;
}

/* direction: 0 next sibling of its kind, 1 first folder in it, 2 parent, 3 first plant in it, 4 + n node n.
 * 1 when moved, 0 not. */
EXPORT int ArLegacyLib_Move(CArLegacyLib* lib, int direction)
{
  LegacyState* s = lib->state;
  if (!s || !s->node) return 0;
  CArXmlNode* n = direction == 0 ? firstOf(s->node->next, s->node->child != NULL) : direction == 1 || direction == 3 ? firstOf(s->node->child, direction == 1) : direction == 2 ? s->node->parent : NULL;
  if (direction >= 4) n = direction - 4 < s->count ? s->order[direction - 4] : NULL;
  if (!n) return 0;
  setNode(lib, n);
  return 1;
}
