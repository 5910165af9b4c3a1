/* Stand-in for the Windows user32.dll calls GetWindowPlacement and SetWindowPlacement: keeps the
 * last placement set for each window handle; a window never set reports a shown, normal
 * placement with empty rectangles. */
#include <string.h>

typedef struct { int left, top, right, bottom; } RECT;
typedef struct { int x, y; } POINT;
typedef struct { int length, flags, showCmd; POINT minPosition, maxPosition; RECT normalPosition; } WINDOWPLACEMENT;

#define MAX_WINDOWS 64
#define SW_SHOWNORMAL 1

static struct { void *handle; WINDOWPLACEMENT placement; } windows[MAX_WINDOWS];
static int count;

static int find(void *handle)
{
    int i;
    for (i = 0; i < count; i++)
        if (windows[i].handle == handle) return i;
    return -1;
}

int SetWindowPlacement(void *handle, const WINDOWPLACEMENT *placement)
{
    int i = find(handle);
    if (!placement || placement->length != (int)sizeof(WINDOWPLACEMENT)) return 0;
    if (i < 0) {
        if (count == MAX_WINDOWS) return 0;
        i = count++;
        windows[i].handle = handle;
    }
    windows[i].placement = *placement;
    return 1;
}

int GetWindowPlacement(void *handle, WINDOWPLACEMENT *placement)
{
    int i = find(handle);
    if (!placement) return 0;
    if (i >= 0) {
        *placement = windows[i].placement;
    } else {
        memset(placement, 0, sizeof *placement);
        placement->length = sizeof *placement;
        placement->showCmd = SW_SHOWNORMAL;
    }
    return 1;
}
