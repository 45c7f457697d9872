/* Stand-in for the two user32.dll calls ClientPreviewWin makes, for Mono on X11 (mapped by
 * src/App.config). GetLastInputInfo gives the last input time from the X server's idle time on
 * Environment.TickCount's clock; ShowCursor keeps Windows' display counter and hides or shows the
 * pointer as it crosses 0. */
#include <time.h>
#include <X11/Xlib.h>
#include <X11/extensions/scrnsaver.h>
#include <X11/extensions/Xfixes.h>

typedef struct { unsigned int cbSize; unsigned int dwTime; } LASTINPUTINFO;

static Display *dpy;
static int counter;

static Display *display(void)
{
    if (!dpy)
        dpy = XOpenDisplay(NULL);
    return dpy;
}

/* Milliseconds of the monotonic clock, which Mono's Environment.TickCount reads. */
static unsigned int tick_count(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (unsigned int)(ts.tv_sec * 1000ULL + ts.tv_nsec / 1000000);
}

int GetLastInputInfo(LASTINPUTINFO *plii)
{
    XScreenSaverInfo *info;
    if (!plii || plii->cbSize != sizeof(LASTINPUTINFO) || !display())
        return 0;
    info = XScreenSaverAllocInfo();
    if (!info)
        return 0;
    if (!XScreenSaverQueryInfo(dpy, DefaultRootWindow(dpy), info)) {
        XFree(info);
        return 0;
    }
    plii->dwTime = tick_count() - (unsigned int)info->idle;
    XFree(info);
    return 1;
}

int ShowCursor(int bShow)
{
    int before = counter;
    counter += bShow ? 1 : -1;
    if (display()) {
        if (before >= 0 && counter < 0)
            XFixesHideCursor(dpy, DefaultRootWindow(dpy));
        else if (before < 0 && counter >= 0)
            XFixesShowCursor(dpy, DefaultRootWindow(dpy));
        XFlush(dpy);
    }
    return counter;
}
