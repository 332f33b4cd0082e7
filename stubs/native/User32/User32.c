/*
 * Stand-in for the user32.dll entry points 006 (FlamingoNXtNet) calls that Mono's own Windows API
 * support (libMonoSupportW) does not answer; FlamingoNXtNet.dll.config maps each one here by name.
 * The host stand-in has no native windows, so no window holds the mouse capture.
 */
#include <stddef.h>

/* The window that holds the mouse capture: none. */
void *GetCapture(void)
{
  return NULL;
}
