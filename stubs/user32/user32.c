/*
 * Stand-in for user32.dll's GetLastInputInfo, which the client calls through
 * Win32.User32.Methods (P/Invoke of "user32.dll") to learn when the user last used keyboard or
 * mouse. Off Windows there is no user32: Mono finds this library as libuser32.so beside Win32.dll
 * (Win32.csproj builds it there). It answers from the X server's idle time (MIT-SCREEN-SAVER
 * extension): the tick of the last input is the tick count now, in milliseconds of the monotonic
 * clock as Mono's Environment.TickCount counts them, minus the idle time. Without an X display
 * it fails (returns 0) as the real call does, leaving dwTime as it was.
 */
#include <stdint.h>
#include <time.h>
#include <X11/Xlib.h>
#include <X11/extensions/scrnsaver.h>

typedef struct {
	uint32_t cbSize;
	uint32_t dwTime;
} LASTINPUTINFO;

int GetLastInputInfo(LASTINPUTINFO *plii)
{
	Display *display = XOpenDisplay(NULL);
	XScreenSaverInfo *info;
	struct timespec now;
	int result = 0;

	if (display == NULL)
		return 0;
	info = XScreenSaverAllocInfo();
	if (info != NULL && XScreenSaverQueryInfo(display, DefaultRootWindow(display), info)) {
		clock_gettime(CLOCK_MONOTONIC, &now);
		plii->dwTime = (uint32_t)(now.tv_sec * 1000 + now.tv_nsec / 1000000) - (uint32_t)info->idle;
		result = 1;
	}
	XFree(info);
	XCloseDisplay(display);
	return result;
}
