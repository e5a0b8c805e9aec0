/* Stand-in for user32.dll: the Windows window calls that ScreensizeManager and WindowsSetTitle import.
   There is no window here; the library keeps one window's title, position and size so the calls succeed
   and their effect can be read back. */
#include <stdint.h>
#include <string.h>

static char title[512];
static int pos_x, pos_y, width, height;
static intptr_t window = 1;

intptr_t FindWindow(const char *className, const char *windowName)
{
    (void)className;
    if (windowName && title[0] && strcmp(windowName, title) != 0)
        return 0;
    return window;
}

int SetWindowPos(intptr_t hwnd, intptr_t hwndInsertAfter, int x, int y, int cx, int cy, unsigned int flags)
{
    (void)hwndInsertAfter;
    if (hwnd != window)
        return 0;
    pos_x = x; pos_y = y;
    if (!(flags & 1)) /* SWP_NOSIZE */
    {
        width = cx; height = cy;
    }
    return 1;
}

/* Both callers import it with CharSet.Unicode, so the title comes as UTF-16; its low bytes are kept. */
int SetWindowTextW(intptr_t hwnd, const uint16_t *text)
{
    size_t i = 0;
    if (hwnd != window || !text)
        return 0;
    for (; text[i] && i < sizeof title - 1; i++)
        title[i] = (char)text[i];
    title[i] = 0;
    return 1;
}

int SetWindowText(intptr_t hwnd, const uint16_t *text)
{
    return SetWindowTextW(hwnd, text);
}

/* Read back by the player, whose `show` prints the window that the game set up. */
int GetWindowTextW(intptr_t hwnd, uint16_t *buffer, int max)
{
    int i = 0;
    if (hwnd != window || !buffer || max <= 0)
        return 0;
    for (; title[i] && i < max - 1; i++)
        buffer[i] = (unsigned char)title[i];
    buffer[i] = 0;
    return i;
}

int GetWindowRect(intptr_t hwnd, int *rect)
{
    if (hwnd != window || !rect)
        return 0;
    rect[0] = pos_x; rect[1] = pos_y; rect[2] = pos_x + width; rect[3] = pos_y + height;
    return 1;
}
