/* Posts a window message to a window of Mono's WinForms X11 driver (see x11post.c); shared by
 * the stand-ins stubs/drawing (WM_INPUT) and stubs/hid (WM_DEVICECHANGE). */
#ifndef X11POST_H
#define X11POST_H

/* Opens the X display on first use; 0 when there is none. */
__attribute__((visibility("hidden"))) int x11post_open(void);

/* Posts msg with wparam and lparam to the window hwnd; 0 when there is no X display. */
__attribute__((visibility("hidden"))) int x11post(void *hwnd, unsigned msg, long wparam, long lparam);

#endif
