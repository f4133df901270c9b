/*
 * Win32 stand-in: a small library for Mono on Linux that serves the few user32, kernel32, gdi32
 * and winmm functions that DICOMViewer calls. The dllmap lines of DICOMViewer.exe.config (the
 * program's App.config) point those DLLs here; build.sh builds it with gcc and libX11.
 */
#include <stdint.h>
#include <time.h>
#include <X11/Xlib.h>
#include <X11/keysym.h>

/* GetKeyState: the high bit is set while the key of the virtual key code is down on the X
   server. Space, letters, digits, Shift, Ctrl and Alt are known; other keys read as up. */
short GetKeyState(int vk)
{
    static Display *display;
    KeySym sym;
    KeyCode code;
    char keys[32];

    if (vk >= 'A' && vk <= 'Z') {
        sym = XK_a + (vk - 'A');
    } else if (vk >= '0' && vk <= '9') {
        sym = XK_0 + (vk - '0');
    } else {
        switch (vk) {
        case 0x20: sym = XK_space; break;
        case 0x10: sym = XK_Shift_L; break;
        case 0x11: sym = XK_Control_L; break;
        case 0x12: sym = XK_Alt_L; break;
        default: return 0;
        }
    }
    if (display == NULL && (display = XOpenDisplay(NULL)) == NULL) {
        return 0;
    }
    code = XKeysymToKeycode(display, sym);
    XQueryKeymap(display, keys);
    return code != 0 && (keys[code / 8] & (1 << (code % 8))) ? (short) 0x8000 : 0;
}

/* timeGetTime: monotonic milliseconds, wrapping as a 32-bit value. */
uint32_t timeGetTime(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return (uint32_t) (t.tv_sec * 1000 + t.tv_nsec / 1000000);
}

/* AllocConsole: the process already has its terminal. */
int AllocConsole(void)
{
    return 1;
}

/* GetDesktopWindow and BitBlt: there is no screen copy, so a capture stays blank. */
void *GetDesktopWindow(void)
{
    return NULL;
}

int BitBlt(void *dst, int x, int y, int width, int height, void *src, int x_src, int y_src, int rop)
{
    return 1;
}

/* SendMessage: Mono's ListView has no native group messages, so every message answers 0. */
intptr_t SendMessage(void *hwnd, int msg, intptr_t wparam, void *lparam)
{
    return 0;
}
