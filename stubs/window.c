/* Stand-in for the host's window, messages, keyboard, timer and DirectInput. Each line of
   standard input is one frame and names the keys held in it (z x q w a s, up down left right,
   space); the device's Present takes the next line. At the end of input the window closes:
   PeekMessageA answers WM_QUIT. DirectInput finds no device. */
#include <time.h>
#include "com.h"

static unsigned char held[256];
static int ended;

/* Sets the held keys from one line of the input format. */
void KeyLine(const char *line)
{
    static const struct { const char *name; int vk; } names[] = {
        { "z", 90 }, { "x", 88 }, { "q", 81 }, { "w", 87 }, { "a", 65 }, { "s", 83 },
        { "up", 38 }, { "down", 40 }, { "left", 37 }, { "right", 39 }, { "space", 32 } };
    char buf[256], *w;
    memset(held, 0, sizeof held);
    snprintf(buf, sizeof buf, "%s", line);
    for (w = strtok(buf, " \t\r\n"); w; w = strtok(0, " \t\r\n"))
        for (unsigned i = 0; i < sizeof names / sizeof names[0]; i++)
            if (strcmp(w, names[i].name) == 0)
                held[names[i].vk] = 1;
}

void keys_next_line(void)
{
    char line[256];
    if (!ended && fgets(line, sizeof line, stdin))
        KeyLine(line);
    else {
        ended = 1;
        KeyLine("");
    }
}

short GetAsyncKeyState(int vk) { return vk >= 0 && vk < 256 && held[vk] ? (short)0x8000 : 0; }

typedef struct { void *hwnd; unsigned message, wParam; int lParam; unsigned time; int x, y; } MSG;

int PeekMessageA(MSG *m, void *w, unsigned lo, unsigned hi, unsigned remove)
{
    if (!ended)
        return 0;
    memset(m, 0, sizeof *m);
    m->message = 0x12;
    return 1;
}

void PostQuitMessage(int code) { ended = 1; }
int TranslateMessage(MSG *m) { return 0; }
int DispatchMessageA(MSG *m) { return 0; }
int DefWindowProcA(void *w, unsigned msg, unsigned wp, int lp) { return 0; }
unsigned short RegisterClassA(void *wc) { return 1; }

static Obj window;
void *CreateWindowExA(unsigned ex, const char *cls, const char *title, unsigned style, int x,
    int y, int w, int h, void *parent, void *menu, void *inst, void *param)
{
    return &window;
}

unsigned timeGetTime(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return (unsigned)(t.tv_sec * 1000 + t.tv_nsec / 1000000);
}

int DirectInput8Create(void *inst, unsigned version, void *iid, void **out, void *outer)
{
    *out = 0;
    return (int)0x80040154;
}
