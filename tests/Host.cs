using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Reaches the stand-in library's own line reader (KeyLine) and captures what it prints.
/// </summary>
static unsafe class Host
{
    [DllImport("libc.so.6")] static extern IntPtr dlopen(string file, int mode);
    [DllImport("libc.so.6")] static extern IntPtr dlsym(IntPtr h, string name);
    [DllImport("libc.so.6")] static extern int dup(int fd);
    [DllImport("libc.so.6")] static extern int dup2(int fd, int to);
    [DllImport("libc.so.6")] static extern int creat(string file, int mode);
    [DllImport("libc.so.6")] static extern int close(int fd);

    static readonly IntPtr Lib = dlopen(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
        typeof(Module).GetMethod("rand").GetCustomAttribute<DllImportAttribute>().Value), 2);

    /// <summary>Holds the keys that one input line names, as the stand-in's Present does.</summary>
    public static void Keys(string line)
    {
        fixed (byte *l = Module.Ansi(line))
        {
            ((delegate* unmanaged[Cdecl]<byte *, void>)dlsym(Lib, "KeyLine"))(l);
        }
    }

    /// <summary>What the stand-ins print while the action runs.</summary>
    public static string Printed(Action action)
    {
        string file = Path.GetTempFileName();
        int saved = dup(1), fd = creat(file, 420);
        dup2(fd, 1);
        close(fd);
        try { action(); }
        finally { dup2(saved, 1); close(saved); }
        return File.ReadAllText(file);
    }

    /// <summary>A sprite, font and sound from the stand-ins, and no fade, keys or state left over.</summary>
    public static void Screen(short state)
    {
        if (Module.lpSprite == null)
        {
            ID3DXSprite *s;
            ID3DXFont *f;
            IDirectSound8 *ds;
            Module.D3DXCreateSprite(null, &s);
            Module.D3DXCreateFontA(null, 16, 0, 400, 1, 0, 1, 0, 0, 0, null, &f);
            Module.DirectSoundCreate8(null, &ds, null);
            Module.lpSprite = s;
            Module.lpFont = f;
            Module.lpDS = ds;
        }
        Keys("");
        Module.NowPlaying = state;
        Module.UseFade = 0;
        Module.ActiveWindow = 1;
    }
}

static unsafe class Ranks
{
    public static int Score(int i)
    {
        fixed (RANKING *r = Module.Rank)
        {
            return *(int *)((byte *)(r + i) + 8);
        }
    }
}
