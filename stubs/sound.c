/* Stand-in for the host's multimedia I/O and sound: mmio over real files (RIFF chunks), a
   DirectSound whose buffers live in memory and print when played, and an MCI that prints its
   commands. */
#include "com.h"

#define MMIO_FINDCHUNK 0x10
#define MMIO_FINDRIFF 0x20
#define MMIOERR_CHUNKNOTFOUND 265
#define MMSYSERR_INVALHANDLE 5
#define RIFF 0x46464952
#define LIST 0x5453494C

typedef struct { unsigned ckid, cksize, fccType, dwDataOffset, dwFlags; } MMCKINFO;

/* Handles are 1-based indexes into this table, so a stale or unset handle is refused. */
static FILE *files[64];

static FILE *file_of(void *h)
{
    unsigned long i = (unsigned long)h;
    return i >= 1 && i <= 64 ? files[i - 1] : 0;
}

void *mmioOpenA(const char *name, void *info, unsigned flags)
{
    for (unsigned long i = 0; i < 64; i++)
        if (!files[i]) {
            files[i] = fopen(name, "rb");
            return files[i] ? (void *)(i + 1) : 0;
        }
    return 0;
}

unsigned mmioClose(void *h, unsigned flags)
{
    FILE *f = file_of(h);
    if (!f)
        return MMSYSERR_INVALHANDLE;
    fclose(f);
    files[(unsigned long)h - 1] = 0;
    return 0;
}

int mmioSeek(void *h, int offset, int origin)
{
    FILE *f = file_of(h);
    if (!f || fseek(f, offset, origin) != 0)
        return -1;
    return (int)ftell(f);
}

int mmioRead(void *h, char *buf, int n)
{
    FILE *f = file_of(h);
    return f ? (int)fread(buf, 1, n, f) : -1;
}

/* Reads chunk headers from the current position, skipping those that do not match, until the
   end of the parent chunk or of the file. */
unsigned mmioDescend(void *h, MMCKINFO *ck, const MMCKINFO *parent, unsigned flags)
{
    FILE *f = file_of(h);
    if (!f)
        return MMSYSERR_INVALHANDLE;
    unsigned want = ck->ckid, form = ck->fccType;
    long end = parent ? (long)(parent->dwDataOffset + parent->cksize) : -1;
    for (;;) {
        long at = ftell(f);
        unsigned hdr[2];
        if ((end >= 0 && at + 8 > end) || fread(hdr, 4, 2, f) != 2)
            return MMIOERR_CHUNKNOTFOUND;
        ck->ckid = hdr[0];
        ck->cksize = hdr[1];
        ck->dwDataOffset = at + 8;
        ck->fccType = 0;
        if ((hdr[0] == RIFF || hdr[0] == LIST) && fread(&ck->fccType, 4, 1, f) != 1)
            return MMIOERR_CHUNKNOTFOUND;
        if (flags == MMIO_FINDRIFF ? hdr[0] == RIFF && ck->fccType == form
            : flags == MMIO_FINDCHUNK ? hdr[0] == want : 1)
            return 0;
        fseek(f, ck->dwDataOffset + ck->cksize + (ck->cksize & 1), SEEK_SET);
    }
}

unsigned mmioAscend(void *h, MMCKINFO *ck, unsigned flags)
{
    FILE *f = file_of(h);
    if (!f || fseek(f, ck->dwDataOffset + ck->cksize + (ck->cksize & 1), SEEK_SET) != 0)
        return MMSYSERR_INVALHANDLE;
    return 0;
}

static int STDCALL buf_lock(Obj *o, unsigned off, unsigned n, void **p1, unsigned *n1, void **p2,
    unsigned *n2, unsigned flags)
{
    if (off > o->size)
        return E_FAIL;
    *p1 = o->mem + off;
    *n1 = n < o->size - off ? n : o->size - off;
    if (p2) {
        *p2 = 0;
        *n2 = 0;
    }
    return 0;
}
static int STDCALL buf_unlock(Obj *o, void *p1, unsigned n1, void *p2, unsigned n2) { return 0; }
static int STDCALL buf_play(Obj *o, unsigned r, unsigned prio, unsigned flags)
{
    say("play %u bytes", o->size);
    return 0;
}
static int STDCALL buf_position(Obj *o, unsigned pos) { return pos <= o->size ? 0 : E_FAIL; }
static int STDCALL buf_stop(Obj *o) { return 0; }
static void *buf_vtbl[20] = { [1] = obj_addref, [2] = obj_release, [11] = buf_lock,
    [12] = buf_play, [13] = buf_position, [18] = buf_stop, [19] = buf_unlock };

/* DSBUFFERDESC: the size of the buffer at +8. */
static int STDCALL ds_create_buffer(Obj *o, const unsigned *desc, Obj **out, void *outer)
{
    Obj *b = obj_new(buf_vtbl, 0);
    b->size = desc[2];
    b->mem = calloc(1, b->size ? b->size : 1);
    *out = b;
    return 0;
}
static int STDCALL ds_level(Obj *o, void *w, unsigned level) { return 0; }
static void *ds_vtbl[7] = { [1] = obj_addref, [2] = obj_release, [3] = ds_create_buffer, [6] = ds_level };

int DirectSoundCreate8(void *guid, Obj **out, void *outer)
{
    *out = obj_new(ds_vtbl, "sound");
    return 0;
}

unsigned mciSendStringA(const char *cmd, char *ret, unsigned n, void *w)
{
    say("mci %s", cmd);
    return 0;
}
