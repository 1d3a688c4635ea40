/* Posting a window message from a stand-in's own thread to a window of Mono's WinForms X11
 * driver: an X ClientMessage of the driver's _SWF_PostMessageAtom type (window, message, wParam,
 * lParam), which the driver hands to the window's WndProc as that message. libX11 is loaded
 * when first needed and the messages go out on a display connection of their own. */
#include <dlfcn.h>
#include <pthread.h>
#include <string.h>
#include "x11post.h"

typedef struct {
    int type;
    unsigned long serial;
    int send_event;
    void *display;
    unsigned long window;
    unsigned long message_type;
    int format;
    long l[5];
} XClientMessage;

typedef union {
    int type;
    XClientMessage xclient;
    long pad[24];
} XEvent_;

typedef int (*XErrorHandler_)(void *, void *);

static struct {
    void *(*OpenDisplay)(const char *);
    unsigned long (*InternAtom)(void *, const char *, int);
    int (*SendEvent)(void *, unsigned long, int, long, XEvent_ *);
    int (*Flush)(void *);
    XErrorHandler_ (*SetErrorHandler)(XErrorHandler_);
} x;

static pthread_mutex_t x_lock = PTHREAD_MUTEX_INITIALIZER;
static void *x_display;
static unsigned long post_atom;
static XErrorHandler_ previous_error_handler;

/* A window that went away before its form unregistered gives BadWindow on this connection
 * only; errors of other connections go on to the handler that was there before. */
static int on_x_error(void *display, void *error)
{
    if (display == x_display)
        return 0;
    return previous_error_handler ? previous_error_handler(display, error) : 0;
}

int x11post_open(void)
{
    static int tried;
    void *lib;

    pthread_mutex_lock(&x_lock);
    if (!tried && (lib = dlopen("libX11.so.6", RTLD_NOW | RTLD_GLOBAL))) {
        x.OpenDisplay = dlsym(lib, "XOpenDisplay");
        x.InternAtom = dlsym(lib, "XInternAtom");
        x.SendEvent = dlsym(lib, "XSendEvent");
        x.Flush = dlsym(lib, "XFlush");
        x.SetErrorHandler = dlsym(lib, "XSetErrorHandler");
        x_display = x.OpenDisplay(NULL);
        if (x_display) {
            post_atom = x.InternAtom(x_display, "_SWF_PostMessageAtom", 0);
            previous_error_handler = x.SetErrorHandler(on_x_error);
        }
    }
    tried = 1;
    pthread_mutex_unlock(&x_lock);
    return x_display != NULL;
}

int x11post(void *hwnd, unsigned msg, long wparam, long lparam)
{
    XEvent_ e;

    if (!x11post_open())
        return 0;
    memset(&e, 0, sizeof e);
    e.xclient.type = 33; /* ClientMessage */
    e.xclient.window = (unsigned long)hwnd;
    e.xclient.message_type = post_atom;
    e.xclient.format = 32;
    e.xclient.l[0] = (long)hwnd;
    e.xclient.l[1] = msg;
    e.xclient.l[2] = wparam;
    e.xclient.l[3] = lparam;
    pthread_mutex_lock(&x_lock);
    x.SendEvent(x_display, (unsigned long)hwnd, 0, 0, &e);
    x.Flush(x_display);
    pthread_mutex_unlock(&x_lock);
    return 1;
}
