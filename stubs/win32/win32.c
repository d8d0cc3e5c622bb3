/*
 * Stand-in for the user32 and shell32 calls that the program makes, for Mono on Linux, where
 * those Windows libraries do not exist. There is no Windows window manager to ask: the
 * foreground window is the one last given the foreground here. ExtractAssociatedIcon returns a
 * blank 32x32 placeholder icon (a libgdiplus bitmap, which is what an HICON is under Mono).
 */
#include <stddef.h>
#include <stdint.h>

extern int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, void *scan0, void **bitmap);

static void *foreground = NULL;

void *GetForegroundWindow(void)
{
    return foreground;
}

int SetForegroundWindow(void *window)
{
    foreground = window;
    return 1;
}

void *ExtractAssociatedIcon(void *instance, const uint16_t *path, uint16_t *index)
{
    void *bitmap = NULL;
    if (index)
        *index = 0;
    /* 0x26200A is PixelFormat32bppARGB. */
    return GdipCreateBitmapFromScan0(32, 32, 0, 0x26200A, NULL, &bitmap) == 0 ? bitmap : NULL;
}
