/*
 * The structs in this file give the 32-bit memory layout that the code reads through pointers. The
 * D3DX vector, colour and matrix types list their float fields in order, so a pointer cast can
 * read them directly. The game and system records only declare a size. For an empty struct with
 * StructLayout Size, sizeof equals that size, so pointer arithmetic such as o + 3 steps by whole
 * records. Callers then reach each field by adding a byte offset to the record's address. The
 * enums keep just the few Direct3D format and pool values that are passed.
 */
using System.Runtime.InteropServices;

// The structs of the 32-bit layout that src/Game.cs reads by byte offset. The D3DX value types
// that are passed by value have their fields; the game's own structs have their size, and the
// offsets of their fields are given where a function first uses them.

public struct D3DXVECTOR2 { public float x, y; }
public struct D3DXVECTOR3 { public float x, y, z; }
public struct D3DXVECTOR4 { public float x, y, z, w; }
public struct D3DXQUATERNION { public float x, y, z, w; }
public struct D3DXCOLOR { public float r, g, b, a; }
public struct _D3DCOLORVALUE { public float r, g, b, a; }
/// <summary>
/// Holds the raw 16 bits of a half-precision float; nothing converts them here.
/// </summary>
public struct D3DXFLOAT16 { public ushort value; }
public struct D3DXMATRIX { public float _11, _12, _13, _14, _21, _22, _23, _24, _31, _32, _33, _34, _41, _42, _43, _44; }
public struct _D3DXMATRIXA16 { public D3DXMATRIX m; }

/// <summary>
/// _OBJS is 76 bytes, so with _OBJS *o, o + 3 sits 228 bytes past o; callers rely on this stride
/// when they reach records in a group.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 76)] public struct _OBJS { }
[StructLayout(LayoutKind.Sequential, Size = 88)] public struct _JIKI { }
[StructLayout(LayoutKind.Sequential, Size = 76)] public struct _OMC { }
[StructLayout(LayoutKind.Sequential, Size = 116)] public struct _Enemy { }
[StructLayout(LayoutKind.Sequential, Size = 136)] public struct _BOSS { }
[StructLayout(LayoutKind.Sequential, Size = 128)] public struct _BOSS2 { }
[StructLayout(LayoutKind.Sequential, Size = 24)] public struct _TLVERTEX { }
[StructLayout(LayoutKind.Sequential, Size = 76)] public struct CANON { }
[StructLayout(LayoutKind.Sequential, Size = 100)] public struct DENCHI { }
[StructLayout(LayoutKind.Sequential, Size = 36)] public struct POW { }
[StructLayout(LayoutKind.Sequential, Size = 48)] public struct CWaveSoundRead { }
[StructLayout(LayoutKind.Sequential, Size = 432)] public struct CSkinMesh9 { }
/// <summary>
/// Size 144 of the derived frame is the 80-byte base frame plus the 64-byte matrix stored at offset
/// 80, where the frame tests read combined transforms.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 80)] public struct _D3DXFRAME { }
[StructLayout(LayoutKind.Sequential, Size = 144)] public struct D3DXFRAME_DERIVED { }
/// <summary>
/// The 36-byte base container ends with the skin info at 28 and the next container at 32; the
/// 44-byte derived one adds the pointers at 36 and 40.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)] public struct _D3DXMESHCONTAINER { }
[StructLayout(LayoutKind.Sequential, Size = 20)] public struct _MMCKINFO { }
/// <summary>
/// Pack 2 keeps this at 18 bytes with no tail padding, matching the five header fields and the
/// extra-size word at 16.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 2, Size = 18)] public struct tWAVEFORMATEX { }
[StructLayout(LayoutKind.Sequential, Size = 28)] public struct tagMSG { }
[StructLayout(LayoutKind.Sequential, Size = 16)] public struct tagRECT { }
[StructLayout(LayoutKind.Sequential, Size = 40)] public struct tagWNDCLASSA { }
[StructLayout(LayoutKind.Sequential, Size = 16)] public struct _GUID { }
/// <summary>
/// Axis longs start at 0 (x) and 4 (y); the button bytes start at 48, and the movement tests set
/// the high bit of one to press it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 80)] public struct DIJOYSTATE { }

// The game's own records: each starts with its position; the other offsets are those its
// functions use.
[StructLayout(LayoutKind.Sequential, Size = 28)] public struct NEEDLE { }
[StructLayout(LayoutKind.Sequential, Size = 24)] public struct LASER { }
[StructLayout(LayoutKind.Sequential, Size = 12)] public struct HOLE { }
[StructLayout(LayoutKind.Sequential, Size = 12)] public struct CLASH { }
[StructLayout(LayoutKind.Sequential, Size = 12)] public struct RING { }
[StructLayout(LayoutKind.Sequential, Size = 28)] public struct CSMOKE { }
[StructLayout(LayoutKind.Sequential, Size = 24)] public struct MAPOBJ { }
[StructLayout(LayoutKind.Sequential, Size = 12)] public struct MAPCHIP { }
[StructLayout(LayoutKind.Sequential, Size = 12)] public struct EXATHOLD { }
[StructLayout(LayoutKind.Sequential, Size = 44)] public struct D3DXMESHCONTAINER_DERIVED { }
/// <summary>
/// 12 bytes per entry: an 8-byte name and then an int score at offset 8, matching the rank.dat
/// records written in the screen tests.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)] public struct RANKING { }

public enum _D3DFORMAT { D3DFMT_UNKNOWN = 0, D3DFMT_A8R8G8B8 = 21 }
public enum _D3DPOOL { D3DPOOL_MANAGED = 1 }

// Handles and interfaces: only ever used through pointers.
public struct HWND__ { }
public struct HINSTANCE__ { }
public struct HMENU__ { }
public struct HICON__ { }
public struct HMMIO__ { }
public struct _iobuf { }
public struct _MMIOINFO { }
public struct _D3DXIMAGE_INFO { }
public struct _D3DXMACRO { }
public struct tagPALETTEENTRY { }
public struct IUnknown { }
public struct IDirect3D9 { }
public struct IDirect3DDevice9 { }
public struct IDirect3DSurface9 { }
public struct IDirect3DTexture9 { }
public struct IDirectSound8 { }
public struct IDirectSoundBuffer { }
public struct ID3DXSprite { }
public struct ID3DXFont { }
public struct ID3DXBuffer { }
public struct ID3DXMesh { }
public struct ID3DXBaseMesh { }
public struct ID3DXInclude { }
public struct ID3DXEffect { }
public struct ID3DXEffectPool { }
public struct ID3DXLoadUserData { }
public struct ID3DXAnimationController { }
public struct ID3DXAllocateHierarchy { }
public struct CAllocateHierarchy { }
