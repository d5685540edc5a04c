/* Stand-in for the Windows USER32 functions the component's Preferences page calls; Mono has
 * none. Window longs are kept per window and index, as USER32 keeps them. */
#include <stdint.h>

#define SLOTS 64

static struct { void *window; int index; int value; } longs[SLOTS];
static int used;

static int find(void *window, int index)
{
    for (int i = 0; i < used; i++)
        if (longs[i].window == window && longs[i].index == index)
            return i;
    return -1;
}

int GetWindowLongW(void *window, int index)
{
    int i = find(window, index);
    return i < 0 ? 0 : longs[i].value;
}

int SetWindowLongW(void *window, int index, int value)
{
    int i = find(window, index);
    if (i < 0) {
        if (used == SLOTS)
            return 0;
        i = used++;
        longs[i].window = window;
        longs[i].index = index;
        longs[i].value = 0;
    }
    int previous = longs[i].value;
    longs[i].value = value;
    return previous;
}

int ReleaseCapture(void)
{
    return 1;
}
