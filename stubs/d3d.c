/* Stand-in for the host's Direct3D 9 and D3DX: a device, sprite, font, surface, textures and
   meshes that draw nothing; D3DXMatrixMultiply, D3DXFrameFind and D3DXFrameDestroy do the real
   work. Loads, sprite draws and presents are printed: that is the screen here. */
#include <stdarg.h>
#include "com.h"

void say(const char *fmt, ...)
{
    va_list ap;
    va_start(ap, fmt);
    vprintf(fmt, ap);
    va_end(ap);
    putchar('\n');
    fflush(stdout);
}

void *new(unsigned n) { return malloc(n); }
void delete(void *p) { free(p); }

Obj *obj_new(void **vtbl, const char *file)
{
    Obj *o = calloc(1, sizeof(Obj));
    o->vtbl = vtbl;
    o->refs = 1;
    if (file)
        snprintf(o->file, sizeof o->file, "%s", file);
    return o;
}

unsigned STDCALL obj_addref(Obj *o) { return ++o->refs; }

unsigned STDCALL obj_release(Obj *o)
{
    int n = --o->refs;
    if (n == 0) {
        free(o->mem);
        free(o);
    }
    return n;
}

static int STDCALL ok0(Obj *o) { (void)o; return 0; }
static int frames;
void keys_next_line(void);

static int STDCALL dev_present(Obj *o, void *a, void *b, void *c, void *d)
{
    say("frame %d", ++frames);
    keys_next_line();
    return 0;
}
static int STDCALL dev_clear(Obj *o, unsigned n, void *r, unsigned f, unsigned c, float z, unsigned s) { return 0; }
static void *plain_vtbl[3] = { 0, obj_addref, obj_release };
static int STDCALL dev_backbuffer(Obj *o, unsigned sw, unsigned i, int t, Obj **out)
{
    *out = obj_new(plain_vtbl, "backbuffer");
    return 0;
}
static void *dev_vtbl[44] = { [1] = obj_addref, [2] = obj_release, [17] = dev_present,
    [18] = dev_backbuffer, [41] = ok0, [42] = ok0, [43] = dev_clear };

static int STDCALL d3d_create_device(Obj *o, unsigned a, int t, void *w, unsigned f, void *pp, Obj **out)
{
    *out = obj_new(dev_vtbl, "device");
    return 0;
}
static void *d3d_vtbl[17] = { [1] = obj_addref, [2] = obj_release, [16] = d3d_create_device };

Obj *Direct3DCreate9(unsigned version) { return obj_new(d3d_vtbl, "d3d"); }

static int STDCALL sprite_begin(Obj *o, unsigned flags) { return 0; }
static int STDCALL sprite_draw(Obj *o, Obj *tex, void *r, void *c, void *p, unsigned color)
{
    say("draw %s", tex->file);
    return 0;
}
static void *sprite_vtbl[12] = { [1] = obj_addref, [2] = obj_release, [8] = sprite_begin,
    [9] = sprite_draw, [11] = ok0 };

int D3DXCreateSprite(Obj *dev, Obj **out)
{
    *out = obj_new(sprite_vtbl, "sprite");
    return 0;
}

/* Returns the height of one line, as Main asks for 16. */
static int STDCALL font_draw_text(Obj *o, Obj *spr, const char *s, int n, void *r, unsigned f, unsigned c)
{
    say("text %.*s", n < 0 ? (int)strlen(s) : n, s);
    return 16;
}
static void *font_vtbl[15] = { [1] = obj_addref, [2] = obj_release, [14] = font_draw_text };

int D3DXCreateFontA(Obj *dev, int h, unsigned w, unsigned wt, unsigned mip, int it, unsigned cs,
    unsigned op, unsigned q, unsigned pf, const char *face, Obj **out)
{
    *out = obj_new(font_vtbl, face);
    return 0;
}

/* A file that opens gives an object named after it; nothing is decoded. */
static int load(void **vtbl, const char *what, const char *file, Obj **out)
{
    FILE *f = fopen(file, "rb");
    if (!f)
        return E_FAIL;
    fclose(f);
    say("%s %s", what, file);
    *out = obj_new(vtbl, file);
    return 0;
}

int D3DXCreateTextureFromFileExA(Obj *dev, const char *file, unsigned w, unsigned h, unsigned mips,
    unsigned usage, int fmt, int pool, unsigned filter, unsigned mipfilter, unsigned key,
    void *info, void *pal, Obj **out)
{
    return load(plain_vtbl, "texture", file, out);
}

static unsigned STDCALL mesh_fvf(Obj *o) { return 0; }
static int STDCALL mesh_clone(Obj *o, unsigned opt, unsigned fvf, Obj *dev, Obj **out);
static void *mesh_vtbl[12] = { [1] = obj_addref, [2] = obj_release, [6] = mesh_fvf, [11] = mesh_clone };
static int STDCALL mesh_clone(Obj *o, unsigned opt, unsigned fvf, Obj *dev, Obj **out)
{
    *out = obj_new(mesh_vtbl, o->file);
    return 0;
}

int D3DXLoadMeshFromXA(const char *file, unsigned opt, Obj *dev, void *adj, void *mat, void *fx,
    unsigned *n, Obj **out)
{
    return load(mesh_vtbl, "mesh", file, out);
}

typedef struct { float m[4][4]; } MATRIX;

MATRIX *D3DXMatrixMultiply(MATRIX *out, const MATRIX *a, const MATRIX *b)
{
    MATRIX r;
    for (int i = 0; i < 4; i++)
        for (int j = 0; j < 4; j++)
            r.m[i][j] = a->m[i][0] * b->m[0][j] + a->m[i][1] * b->m[1][j]
                + a->m[i][2] * b->m[2][j] + a->m[i][3] * b->m[3][j];
    *out = r;
    return out;
}

/* Frames: name at +0, container at +68, sibling at +72, first child at +76. Containers: next
   at +32. The allocator's vtable: DestroyFrame in slot 2, DestroyMeshContainer in slot 3. */
#define AT(p, off) (*(void **)((char *)(p) + (off)))

void *D3DXFrameFind(void *frame, const char *name)
{
    if (!frame)
        return 0;
    if (AT(frame, 0) && name && strcmp(AT(frame, 0), name) == 0)
        return frame;
    void *f = D3DXFrameFind(AT(frame, 76), name);
    return f ? f : D3DXFrameFind(AT(frame, 72), name);
}

int D3DXFrameDestroy(void *frame, void *alloc)
{
    if (!frame)
        return 0;
    void **vt = *(void ***)alloc;
    D3DXFrameDestroy(AT(frame, 72), alloc);
    D3DXFrameDestroy(AT(frame, 76), alloc);
    for (void *c = AT(frame, 68), *next; c; c = next) {
        next = AT(c, 32);
        ((int (STDCALL *)(void *, void *))vt[3])(alloc, c);
    }
    return ((int (STDCALL *)(void *, void *))vt[2])(alloc, frame);
}

/* The drawing member of the skinned mesh: the build maps its decorated name to this one. */
void SkinMesh_DrawMeshContainer(void *a, void *c, void *f) { }
