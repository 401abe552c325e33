/* Stand-in: the COM object shape shared by the host stand-ins in this folder (a vtable pointer,
   a reference count, the file it was made from, and a memory block for sound buffers). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define STDCALL __attribute__((stdcall))
#define E_FAIL ((int)0x80004005)

typedef struct Obj {
    void **vtbl;
    int refs;
    char file[260];
    unsigned char *mem;
    unsigned size;
} Obj;

Obj *obj_new(void **vtbl, const char *file);
unsigned STDCALL obj_addref(Obj *o);
unsigned STDCALL obj_release(Obj *o);
void say(const char *fmt, ...);
