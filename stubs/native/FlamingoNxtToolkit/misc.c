/* Stand-in for the render toolkit behind 003_Flamingo (see toolkit.h): the toolkit's own state
 * (licence flags as set, archiving, temp folder, find-file callback), the render farm's job files
 * (CArFarm_*), model-file progress, window helpers, FPU state and the unset values. */
#include "common.h"

/* ---------------------------------------------------------------- toolkit */

static int g_eval, g_expires, g_expired, g_beta, g_archiving;

EXPORT void CFlamingoToolkit_SetEvalMode(u8bool v) { g_eval = v; }
EXPORT u8bool CFlamingoToolkit_GetEvalMode(void) { return g_eval; }
EXPORT void CFlamingoToolkit_SetExpires(u8bool v) { g_expires = v; }
EXPORT u8bool CFlamingoToolkit_GetExpires(void) { return g_expires; }
EXPORT void CFlamingoToolkit_SetIsExpired(u8bool v) { g_expired = v; }
EXPORT u8bool CFlamingoToolkit_GetIsExpired(void) { return g_expired; }
EXPORT void CFlamingoToolkit_SetIsBeta(u8bool v) { g_beta = v; }
EXPORT u8bool CFlamingoToolkit_GetIsBeta(void) { return g_beta; }

EXPORT u8bool CFlamingoToolkit_Archiving(u8bool set, u8bool value)
{
  if (set)
    g_archiving = value;
  return g_archiving;
}

/* the toolkit keeps no images of its own that could be reloaded */
EXPORT void CFlamingoToolkit_ReloadAllInternalImages(void)
{
}

EXPORT void CFlamingoToolkit_TempFolder(void *holder)
{
  const char *base = getenv("TMPDIR");
  char path[1024];
  snprintf(path, sizeof(path), "%s/Flamingo", base && *base ? base : "/tmp");
  mkdir(path, 0777);
  holder_set8(holder, path);
}

typedef int (*find_proc)(const wch *name, void *holder);
static find_proc g_find;

EXPORT void CArToolkit_SetFindFile(find_proc f) { g_find = f; }

/* a file that exists is found as it is named; else the find-file callback is asked */
int find_file(const wch *name, void *holder)
{
  if (!name || !name[0])
    return 0;
  if (file_exists(name))
  {
    holder_set(holder, name);
    return 1;
  }
  return g_find ? g_find(name, holder) > 0 : 0;
}

EXPORT u8bool CArToolkit_FindFile(const wch *name, void *holder)
{
  return find_file(name, holder);
}

/* ---------------------------------------------------------------- farm */

typedef int (*progress_proc)(guid id, int action, float complete);
static progress_proc g_filer_progress;
enum { FILER_START = 1, FILER_UPDATE, FILER_DONE, FILER_ERROR };

EXPORT void *CArModelFilerProgress_New(guid id)
{
  guid *g = malloc(sizeof(guid));
  *g = id;
  return g;
}

EXPORT void CArModelFilerProgress_Delete(void *p) { free(p); }
EXPORT void CArModelFilerProgress_SetUpdateCallback(progress_proc f) { g_filer_progress = f; }

static void filer_progress(void *progress, int action, float complete)
{
  if (progress && g_filer_progress)
    g_filer_progress(*(guid *)progress, action, complete);
}

EXPORT void *CArFarm_New(void) { return obj_new(K_FARM); }
EXPORT void CArFarm_Delete(void *p) { obj_free(p); }

EXPORT void CArFarm_SetFolder(void *p, const wch *folder, u8bool job)
{
  sets16(p, job ? "JobFolder" : "FarmFolder", folder);
}

EXPORT void CArFarm_Folder(void *p, void *holder, u8bool job)
{
  holder_set(holder, gets16(p, job ? "JobFolder" : "FarmFolder"));
}

static char *job_path(void *p, const wch *file)
{
  char *name = to_utf8(file), *folder = to_utf8(gets16(p, "JobFolder"));
  char *r = malloc(strlen(name) + strlen(folder) + 2);
  if (name[0] == '/' || !folder[0])
    strcpy(r, name);
  else
    sprintf(r, "%s/%s", folder, name);
  free(name);
  free(folder);
  return r;
}

/* each task goes to the job's task list, job.txt in the job folder, one line a task */
static int job_line(void *p, const char *line)
{
  wch *list = from_utf8("job.txt");
  char *path = job_path(p, list);
  free(list);
  FILE *f = gets16(p, "JobFolder")[0] ? fopen(path, "a") : NULL;
  free(path);
  if (!f)
    return 0;
  fprintf(f, "%s\n", line);
  return fclose(f) == 0;
}

EXPORT int CArFarm_CreateJobFolder(void *p, const wch *job, void *holder)
{
  char *farm = to_utf8(gets16(p, "FarmFolder")), *name = to_utf8(job);
  char path[2048];
  snprintf(path, sizeof(path), "%s/%s", farm, name);
  int named = farm[0] && name[0];
  free(farm);
  free(name);
  struct stat st;
  if (!named || (mkdir(path, 0777) != 0 && errno != EEXIST) || stat(path, &st) != 0 || !S_ISDIR(st.st_mode))
    return 0;
  wch *w = from_utf8(path);
  sets16(p, "JobFolder", w);
  holder_set(holder, w);
  free(w);
  return 1;
}

EXPORT int CArFarm_StartJobOn(void *p, int year, int month, int day, int hour, int minute)
{
  char line[128];
  snprintf(line, sizeof(line), "StartJob %04d-%02d-%02d %02d:%02d", year, month, day, hour, minute);
  return job_line(p, line);
}

EXPORT int CArFarm_StartJobInFolder(void *p, const wch *folder, const wch *date)
{
  sets16(p, "JobFolder", folder);
  char *d = to_utf8(date), line[512];
  snprintf(line, sizeof(line), "StartJob %s", d);
  free(d);
  return job_line(p, line);
}

EXPORT int CArFarm_Task(void *p, int task, int arg0, int arg1)
{
  static const char *names[] = { "StartJob", "WriteSliceFile", "WriteNumSlices", "Open", "Close", "Render", "GetSlices", "ClearDocument", "LockToneOp", "WriteNumTasks" };
  if (task < 0 || task > 9)
    return 0;
  char line[128];
  snprintf(line, sizeof(line), "%s %d %d", names[task], arg0, arg1);
  return job_line(p, line);
}

static int file_task(void *p, const char *what, const wch *file, int a, int b)
{
  char *f = to_utf8(file), line[2048];
  snprintf(line, sizeof(line), "%s %d %d %s", what, a, b, f);
  free(f);
  return job_line(p, line);
}

EXPORT int CArFarm_TaskReadDataFile(void *p, const wch *file) { return file_task(p, "ReadDataFile", file, 0, 0); }
EXPORT int CArFarm_TaskSaveFile(void *p, const wch *file, u8bool png, u8bool alpha) { return file_task(p, "SaveFile", file, png, alpha); }

EXPORT int CArFarm_WriteModelFile(void *p, const wch *file, void *doc, void *view, void *progress)
{
  if (!doc)
    return 0;
  char *path = job_path(p, file);
  wch *w = from_utf8(path);
  free(path);
  filer_progress(progress, FILER_START, 0);
  int ok = CArDoc_WriteModel(doc, w, view);
  filer_progress(progress, ok ? FILER_DONE : FILER_ERROR, ok ? 100.f : 0.f);
  ok = ok && file_task(p, "ModelFile", w, 0, 0);
  free(w);
  return ok;
}

EXPORT int CArFarm_WriteViewFile(void *p, const wch *file, void *view)
{
  if (!view)
    return 0;
  char *path = job_path(p, file);
  wch *w = from_utf8(path);
  free(path);
  int n;
  char *x = obj_to_xml(view, 1, &n);
  int ok = write_file(w, x, n) && file_task(p, "ViewFile", w, 0, 0);
  free(x);
  free(w);
  return ok;
}

/* ---------------------------------------------------------------- windows */

/* There is no window system behind the stand-in: a window counts as enabled until it is disabled
 * here, and raising or activating a window succeeds for any window handle. */
static void *g_disabled[64];
static int g_ndisabled;

EXPORT u8bool Interop_IsWindowEnabled(void *hwnd)
{
  for (int i = 0; i < g_ndisabled; i++)
    if (g_disabled[i] == hwnd)
      return 0;
  return hwnd != NULL;
}

/* like EnableWindow: whether the window was disabled before */
EXPORT u8bool Interop_EnableWindow(void *hwnd, u8bool enable)
{
  int was_disabled = !Interop_IsWindowEnabled(hwnd);
  for (int i = 0; i < g_ndisabled; i++)
    if (g_disabled[i] == hwnd)
      g_disabled[i--] = g_disabled[--g_ndisabled];
  if (!enable && hwnd && g_ndisabled < 64)
    g_disabled[g_ndisabled++] = hwnd;
  return was_disabled;
}

EXPORT u8bool Interop_SetForegroundWindow(void *hwnd) { return hwnd != NULL; }
EXPORT u8bool Interop_BringWindowToTop(void *hwnd) { return hwnd != NULL; }
EXPORT u8bool Interop_RestoreAndActivateWindow(void *hwnd) { return hwnd != NULL; }
EXPORT u8bool Interop_RunningIn64BitWindows(void) { return sizeof(void *) == 8; }

/* the file version of a Windows executable, from its VS_FIXEDFILEINFO, as a.b.c.d */
EXPORT void Interop_GetVersionString(const wch *file, void *holder)
{
  int n;
  char *data = read_file(file, &n);
  char version[64] = "";
  for (int i = 0; data && i + 16 <= n; i += 4)
  {
    uint32_t sig;
    memcpy(&sig, data + i, 4);
    if (sig != 0xFEEF04BD)
      continue;
    uint32_t ms, ls;
    memcpy(&ms, data + i + 8, 4);
    memcpy(&ls, data + i + 12, 4);
    snprintf(version, sizeof(version), "%u.%u.%u.%u", ms >> 16, ms & 0xFFFF, ls >> 16, ls & 0xFFFF);
    break;
  }
  free(data);
  holder_set8(holder, version);
}

/* Windows' LoadLibraryEx, with which Runtime.LoadCDll loads the toolkit ahead of its first call:
 * on Mono kernel32.dll maps to this library (Flamingo.nXt.Common.dll.config). */
EXPORT void *LoadLibraryEx(const char *file, void *reserved, unsigned flags)
{
  return dlopen(file, RTLD_NOW | RTLD_GLOBAL);
}

/* ---------------------------------------------------------------- FPU and unset values */

static fenv_t g_fpu[16];
static int g_nfpu;

EXPORT void AR_FPU_BeforeSloppyCall(void)
{
  if (g_nfpu < 16)
    fegetenv(&g_fpu[g_nfpu]);
  g_nfpu++;
}

EXPORT void AR_FPU_AfterSloppyCall(void)
{
  if (g_nfpu > 0 && --g_nfpu < 16)
    fesetenv(&g_fpu[g_nfpu]);
}

EXPORT double Geometry_UnsetDouble(void) { return -1.23432101234321e+308; }
EXPORT float Geometry_UnsetSingle(void) { return -1.234321e+38f; }
EXPORT int Geometry_UnsetInt(void) { return -2147483647; }
