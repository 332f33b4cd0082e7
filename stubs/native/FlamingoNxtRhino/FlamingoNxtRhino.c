/*
 * Stand-in for Flamingo.Nxt.Rhino_c.dll, the plug-in's native helper inside the host CAD program
 * (004_Flamingo/src/UnsafeNativeMethods.cs, mapped by Flamingo.dll.config). Not the real library:
 * it has no OLE drag and drop, no window system and no plug-in loader to reach. It holds the drop
 * targets, their flags and the callbacks it is given and hands them back; the drag state is kept
 * from the default handlers that are called with it. Strings go to caller-owned UTF-16 buffers of
 * FLAMINGO_RHINO_STRING_CAPACITY units (Flamingo.Windows.Interop allocates them). Only the entry
 * points that the plug-in calls are here.
 */
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define FLAMINGO_RHINO_STRING_CAPACITY 1024
#define MAX_TARGETS 64

/* Win32 MK_* key-state bits and DROPEFFECT values, as DropTarget.cs passes them. */
#define MK_RBUTTON 0x0002
#define MK_SHIFT 0x0004
#define MK_CONTROL 0x0008
#define DROPEFFECT_NONE 0

typedef struct { uint8_t bytes[16]; } guid_t;

typedef int (*support_data_proc)(uint32_t id, void *data);
typedef int (*drop_on_object_proc)(uint32_t id, uint32_t doc, guid_t object, void *view, void *data, int effect, int x, int y);
typedef int (*drop_on_layer_proc)(uint32_t id, void *layer_list, uint32_t doc, int layer, void *data, int effect, int x, int y);
typedef int (*drop_on_view_proc)(uint32_t id, void *view, void *data, int effect, int x, int y);
typedef int (*drag_mode_proc)(uint32_t id, int mode, void *wnd, void *hwnd, void *data, int value1, int value2, int x, int y);
typedef void (*drag_hwnd_mode_proc)(uint32_t id, int mode, void *wnd, void *hwnd);

typedef struct
{
  uint32_t id;
  int enabled, allow_drop_ex, allow_in_command, allow_on_object, allow_on_sub_object, group_select;
  int reference_select, allow_on_view, allow_on_layer, deselect_all_on_drag;
  int default_return_code;
  int drop_called, drop_ex_called;
  int key_state, over_object;
  uint32_t doc_serial_number;
  guid_t object_id;
} drop_target;

static drop_target g_targets[MAX_TARGETS];
static uint32_t g_next_id = 1;

static struct
{
  support_data_proc support_data;
  drop_on_object_proc on_drop_on_object;
  drop_on_layer_proc on_drop_on_layer;
  drop_on_view_proc on_drop_on_view;
  drag_mode_proc on_drag_mode;
  drag_hwnd_mode_proc on_drag_hwnd_mode;
} g_callbacks;

static drop_target *find(uint32_t id)
{
  for (int i = 0; id != 0 && i < MAX_TARGETS; i++)
    if (g_targets[i].id == id)
      return &g_targets[i];
  return NULL;
}

/* Setters return the flag's former value; an unknown id reads and writes nothing. */
static int set_flag(uint32_t id, size_t offset, int value)
{
  drop_target *t = find(id);
  if (!t)
    return 0;
  int *flag = (int *)((char *)t + offset);
  int old = *flag;
  *flag = value != 0;
  return old;
}

static int get_flag(uint32_t id, size_t offset)
{
  drop_target *t = find(id);
  return t ? *(int *)((char *)t + offset) : 0;
}

#define FLAG_PAIR(setter, getter, field) \
  int setter(uint32_t id, int b) { return set_flag(id, offsetof(drop_target, field), b); } \
  int getter(uint32_t id) { return get_flag(id, offsetof(drop_target, field)); }

uint32_t CRhCmnDropTarget_New(void)
{
  for (int i = 0; i < MAX_TARGETS; i++)
  {
    if (g_targets[i].id != 0)
      continue;
    memset(&g_targets[i], 0, sizeof g_targets[i]);
    g_targets[i].id = g_next_id++;
    g_targets[i].enabled = 1;
    return g_targets[i].id;
  }
  return 0;
}

void CRhCmnDropTarget_Delete(uint32_t id)
{
  drop_target *t = find(id);
  if (t)
    memset(t, 0, sizeof *t);
}

void CRhCmnDropTarget_SetCallbacks(support_data_proc supportsData, drop_on_object_proc onDropOnObject,
                                   drop_on_layer_proc onDropOnLayer, drop_on_view_proc onDropOnView,
                                   drag_mode_proc onDragMode, drag_hwnd_mode_proc onDragHwndMode)
{
  g_callbacks.support_data = supportsData;
  g_callbacks.on_drop_on_object = onDropOnObject;
  g_callbacks.on_drop_on_layer = onDropOnLayer;
  g_callbacks.on_drop_on_view = onDropOnView;
  g_callbacks.on_drag_mode = onDragMode;
  g_callbacks.on_drag_hwnd_mode = onDragHwndMode;
}

/* The default handlers, which a managed target's base implementations call: they keep the drag
   state and answer with the target's default return code where a drop effect is asked for. */
static int default_effect(drop_target *t)
{
  return (t && t->enabled) ? t->default_return_code : DROPEFFECT_NONE;
}

int CRhCmnDropTarget_OnDragEnter(uint32_t id, void *wnd, void *data, int keyState, int x, int y)
{
  drop_target *t = find(id);
  if (!t)
    return DROPEFFECT_NONE;
  t->key_state = keyState;
  t->over_object = 0;
  t->drop_called = t->drop_ex_called = 0;
  return default_effect(t);
}

int CRhCmnDropTarget_OnDragOver(uint32_t id, void *wnd, void *data, int keyState, int x, int y)
{
  return default_effect(find(id));
}

int CRhCmnDropTarget_OnDrop(uint32_t id, void *wnd, void *data, int dropEffect, int x, int y)
{
  drop_target *t = find(id);
  if (t)
    t->drop_called = 1;
  return 0;
}

int CRhCmnDropTarget_OnDropEx(uint32_t id, void *wnd, void *data, int dropDefault, int dropList, int x, int y)
{
  drop_target *t = find(id);
  if (!t || !t->allow_drop_ex)
    return DROPEFFECT_NONE;
  t->drop_ex_called = 1;
  return default_effect(t);
}

void CRhCmnDropTarget_OnDropDone(uint32_t id, void *wnd, void *data, int dropEffect, int x, int y)
{
  drop_target *t = find(id);
  if (t)
    t->key_state = 0;
}

void CRhCmnDropTarget_OnDragLeave(uint32_t id, void *wnd)
{
  drop_target *t = find(id);
  if (t)
    t->key_state = t->over_object = 0;
}

void CRhCmnDropTarget_ResetDropFlags(uint32_t id)
{
  drop_target *t = find(id);
  if (t)
    t->drop_called = t->drop_ex_called = 0;
}

int CRhCmnDropTarget_OnDropOnObject(uint32_t id, uint32_t documentSerialNumber, guid_t objectId, void *view, void *data, int dropEffect, int x, int y)
{
  drop_target *t = find(id);
  if (!t || !t->allow_on_object)
    return 0;
  t->over_object = 1;
  t->doc_serial_number = documentSerialNumber;
  t->object_id = objectId;
  return 0;
}

int CRhCmnDropTarget_OnDropOnLayerListCtrl(uint32_t id, void *layerList, int layerIndex, void *data, int dropEffect, int x, int y)
{
  return 0;
}

int CRhCmnDropTarget_OnDropOnRhinoView(uint32_t id, void *view, void *data, int dropEffect, int x, int y)
{
  return 0;
}

void CRhCmnDropTarget_EnableRhinoDropTarget(uint32_t id, int enable)
{
  set_flag(id, offsetof(drop_target, enabled), enable);
}

int CRhCmnDropTarget_IsRhinoDropTargetEnabled(uint32_t id) { return get_flag(id, offsetof(drop_target, enabled)); }
int CRhCmnDropTarget_OnDropWasCalled(uint32_t id) { return get_flag(id, offsetof(drop_target, drop_called)); }
int CRhCmnDropTarget_OnDropExWasCalled(uint32_t id) { return get_flag(id, offsetof(drop_target, drop_ex_called)); }
int CRhCmnDropTarget_OverObject(uint32_t id) { return get_flag(id, offsetof(drop_target, over_object)); }

FLAG_PAIR(CRhCmnDropTarget_EnableAllowOnDropEx, CRhCmnDropTarget_AllowOnDropEx, allow_drop_ex)
FLAG_PAIR(CRhCmnDropTarget_EnableAllowDropWhileInRhinoCommand, CRhCmnDropTarget_AllowDropWhileInRhinoCommand, allow_in_command)
FLAG_PAIR(CRhCmnDropTarget_EnableAllowDropOnObject, CRhCmnDropTarget_AllowDropOnObject, allow_on_object)
FLAG_PAIR(CRhCmnDropTarget_EnableAllowDropOnSubObject, CRhCmnDropTarget_AllowDropOnSubObject, allow_on_sub_object)
FLAG_PAIR(CRhCmnDropTarget_EnableGroupSelect, CRhCmnDropTarget_GroupSelect, group_select)
FLAG_PAIR(CRhCmnDropTarget_EnableReferenceObjectSelect, CRhCmnDropTarget_ReferenceObjectSelect, reference_select)
FLAG_PAIR(CRhCmnDropTarget_EnableAllowDropOnRhinoView, CRhCmnDropTarget_AllowDropOnRhinoView, allow_on_view)
FLAG_PAIR(CRhCmnDropTarget_EnableAllowDropOnRhinoLayerListControl, CRhCmnDropTarget_AllowDropOnRhinoLayerListControl, allow_on_layer)
FLAG_PAIR(CRhCmnDropTarget_EnableDeselectAllOnDrag, CRhCmnDropTarget_DeselectAllOnDrag, deselect_all_on_drag)

void CRhCmnDropTarget_SetDefaultOnEventReturnCode(uint32_t id, int value)
{
  drop_target *t = find(id);
  if (t)
    t->default_return_code = value;
}

int CRhCmnDropTarget_DefaultOnEventReturnCode(uint32_t id)
{
  drop_target *t = find(id);
  return t ? t->default_return_code : 0;
}

/* Key state as it was when the drag entered. */
static int key_down(uint32_t id, int mask)
{
  drop_target *t = find(id);
  return (t && (t->key_state & mask)) ? 1 : 0;
}

int CRhCmnDropTarget_RightMouseDrag(uint32_t id) { return key_down(id, MK_RBUTTON); }
int CRhCmnDropTarget_CtrlKeyDownWhenDragStarted(uint32_t id) { return key_down(id, MK_CONTROL); }
int CRhCmnDropTarget_ShiftKeyDownWhenDragStarted(uint32_t id) { return key_down(id, MK_SHIFT); }

/* No command runs inside this library, so no drag starts in one. */
int CRhCmnDropTarget_DragStartedWhileInCommand(uint32_t id)
{
  return 0;
}

void CRhCmnDropTarget_DeselectAllObjects(uint32_t id)
{
  drop_target *t = find(id);
  if (t)
    t->over_object = 0;
}

int CRhCmnDropTarget_RhinoObject(uint32_t id, uint32_t *documentSerialNumber, guid_t *objectId)
{
  drop_target *t = find(id);
  if (!t || !t->over_object)
    return 0;
  *documentSerialNumber = t->doc_serial_number;
  *objectId = t->object_id;
  return 1;
}

/* There are no OLE data objects here: nothing to unwrap. */
void *COleDataObject_GetDataObject(void *oleDataObjectPointer)
{
  return NULL;
}

/* Writes text as UTF-16 into a caller-owned buffer of FLAMINGO_RHINO_STRING_CAPACITY units. */
static void write_string(uint16_t *buffer, const char *text)
{
  if (!buffer)
    return;
  size_t n = 0;
  for (; text[n] && n < FLAMINGO_RHINO_STRING_CAPACITY - 1; n++)
    buffer[n] = (unsigned char)text[n];
  buffer[n] = 0;
}

/* The host's per-user folder of its current language: $XDG_CONFIG_HOME (or ~/.config)/host/<culture>,
   the culture taken from LANG (en_US.UTF-8 gives en-US; unset, C or POSIX give en-US). */
void CRhinoFileUtilities_GetRhinoRoamingProfileCurrentLanguageFolder(uint16_t *pointerToOnWString)
{
  char culture[32] = "en-US", path[FLAMINGO_RHINO_STRING_CAPACITY];
  const char *lang = getenv("LANG");
  if (lang && strlen(lang) >= 5 && lang[2] == '_')
    snprintf(culture, sizeof culture, "%.2s-%.2s", lang, lang + 3);
  const char *config = getenv("XDG_CONFIG_HOME");
  const char *home = getenv("HOME");
  if (config && *config)
    snprintf(path, sizeof path, "%s/host/%s", config, culture);
  else
    snprintf(path, sizeof path, "%s/.config/host/%s", home ? home : ".", culture);
  write_string(pointerToOnWString, path);
}

/* The host's plug-in key: under HKEY_CURRENT_USER when fullPath is set, else relative to the host's own key. */
int RhinoApp_GetRhinoPlugInsRegistryPath(int fullPath, uint16_t *value)
{
  write_string(value, fullPath ? "Software\\Host\\5.0\\Plug-ins" : "Plug-ins");
  return value ? 1 : 0;
}

/* No window system is asked here: a window that exists counts as visible. */
unsigned char RealTimePreviewControl_IsParentVisible(void *hwnd)
{
  return hwnd != NULL;
}
