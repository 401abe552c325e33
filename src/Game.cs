/*
 * Shared helper routines for a Direct3D 9 game. They cover native imports for C runtime, Win32,
 * multimedia, input, sound and D3DX calls, and vector, matrix, quaternion and colour arithmetic
 * written over raw pointers. They also hold the per-frame logic for the player, enemies, bosses,
 * weapons, fog, fades and the screen sequence driven by NowPlaying. Most helpers read and write
 * floats or shorts at fixed byte offsets inside unmanaged structs, so those offsets must match the
 * native layouts exactly. The game-state routines talk through static fields such as UseFade,
 * FAlpha, Density, StatusLock, wAttack, wCharge, bMType, LoopCount and NowPlaying, which many
 * methods here both read and change. Each screen follows the same order: an Init sets NowPlaying
 * and starts a fade, an UpDate polls keys into a flag, and a Check acts on the flag, usually
 * through SetLoadLoop, which shows the load screen until LoadCheck switches NowPlaying to
 * NextGame.
 */
using System;
using System.Runtime.InteropServices;

static internal partial class Module
{
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="new", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe void *@new(uint p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="delete", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe void delete(void *p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXMatrixMultiply", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe D3DXMATRIX *D3DXMatrixMultiply(D3DXMATRIX *p0, D3DXMATRIX *p1, D3DXMATRIX *p2);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="cos", CallingConvention=CallingConvention.Cdecl)] public static extern double cos(double p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="sin", CallingConvention=CallingConvention.Cdecl)] public static extern double sin(double p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXVec3TransformCoord", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe D3DXVECTOR3 *D3DXVec3TransformCoord(D3DXVECTOR3 *p0, D3DXVECTOR3 *p1, D3DXMATRIX *p2);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="rand", CallingConvention=CallingConvention.Cdecl)] public static extern int rand();
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="?tz@CSkinMesh9@@QAEJPAU_D3DXMESHCONTAINER@@NABUD3DXMATRIX@@PAU_D3DXMATRIXA16@@3PAU_D3DXVECTOR4@@@Z", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int tz(CSkinMesh9 *p0, double p1, D3DXMATRIX p2, _D3DXMATRIXA16 *p3, _D3DXMATRIXA16 *p4, D3DXVECTOR4 *p5);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="memset", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe void *memset(void *p0, int p1, uint p2);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="DirectInput8Create", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int DirectInput8Create(HINSTANCE__ *p0, uint p1, _GUID *p2, void **p3, IUnknown *p4);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="GetAsyncKeyState", CallingConvention=CallingConvention.Cdecl)] public static extern short GetAsyncKeyState(int p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXMatrixLookAtLH", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe D3DXMATRIX *D3DXMatrixLookAtLH(D3DXMATRIX *p0, D3DXVECTOR3 *p1, D3DXVECTOR3 *p2, D3DXVECTOR3 *p3);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXMatrixRotationAxis", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe D3DXMATRIX *D3DXMatrixRotationAxis(D3DXMATRIX *p0, D3DXVECTOR3 *p1, float p2);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="DefWindowProcA", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int DefWindowProcA(HWND__ *p0, uint p1, uint p2, int p3);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="MessageBoxA", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int MessageBoxA(HWND__ *p0, sbyte *p1, sbyte *p2, uint p3);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="PostQuitMessage", CallingConvention=CallingConvention.Cdecl)] public static extern void PostQuitMessage(int p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="SetWindowPos", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int SetWindowPos(HWND__ *p0, HWND__ *p1, int p2, int p3, int p4, int p5, uint p6);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="GetWindowRect", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int GetWindowRect(HWND__ *p0, tagRECT *p1);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="GetDesktopWindow", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe HWND__ *GetDesktopWindow();
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="timeEndPeriod", CallingConvention=CallingConvention.Cdecl)] public static extern uint timeEndPeriod(uint p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="DispatchMessageA", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int DispatchMessageA(tagMSG *p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="TranslateMessage", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int TranslateMessage(tagMSG *p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="GetMessageA", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int GetMessageA(tagMSG *p0, HWND__ *p1, uint p2, uint p3);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="PeekMessageA", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int PeekMessageA(tagMSG *p0, HWND__ *p1, uint p2, uint p3, uint p4);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXCreateSprite", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int D3DXCreateSprite(IDirect3DDevice9 *p0, ID3DXSprite **p1);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXCreateFontA", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int D3DXCreateFontA(IDirect3DDevice9 *p0, int p1, uint p2, uint p3, uint p4, int p5, uint p6, uint p7, uint p8, uint p9, sbyte *p10, ID3DXFont **p11);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="timeGetTime", CallingConvention=CallingConvention.Cdecl)] public static extern uint timeGetTime();
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="srand", CallingConvention=CallingConvention.Cdecl)] public static extern void srand(uint p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="timeBeginPeriod", CallingConvention=CallingConvention.Cdecl)] public static extern uint timeBeginPeriod(uint p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="Direct3DCreate9", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe IDirect3D9 *Direct3DCreate9(uint p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="AdjustWindowRect", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int AdjustWindowRect(tagRECT *p0, uint p1, int p2);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="ShowCursor", CallingConvention=CallingConvention.Cdecl)] public static extern int ShowCursor(int p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="SetFocus", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe HWND__ *SetFocus(HWND__ *p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="UpdateWindow", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int UpdateWindow(HWND__ *p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="ShowWindow", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int ShowWindow(HWND__ *p0, int p1);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="CreateWindowExA", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe HWND__ *CreateWindowExA(uint p0, sbyte *p1, sbyte *p2, uint p3, int p4, int p5, int p6, int p7, HWND__ *p8, HMENU__ *p9, HINSTANCE__ *p10, void *p11);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="RegisterClassA", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe ushort RegisterClassA(tagWNDCLASSA *p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="GetStockObject", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe void *GetStockObject(int p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="LoadCursorA", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe HICON__ *LoadCursorA(HINSTANCE__ *p0, sbyte *p1);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="LoadIconA", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe HICON__ *LoadIconA(HINSTANCE__ *p0, sbyte *p1);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="atan", CallingConvention=CallingConvention.Cdecl)] public static extern double atan(double p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="tan", CallingConvention=CallingConvention.Cdecl)] public static extern double tan(double p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="sqrt", CallingConvention=CallingConvention.Cdecl)] public static extern double sqrt(double p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXMatrixRotationQuaternion", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe D3DXMATRIX *D3DXMatrixRotationQuaternion(D3DXMATRIX *p0, D3DXQUATERNION *p1);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXQuaternionMultiply", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe D3DXQUATERNION *D3DXQuaternionMultiply(D3DXQUATERNION *p0, D3DXQUATERNION *p1, D3DXQUATERNION *p2);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXQuaternionRotationAxis", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe D3DXQUATERNION *D3DXQuaternionRotationAxis(D3DXQUATERNION *p0, D3DXVECTOR3 *p1, float p2);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="acos", CallingConvention=CallingConvention.Cdecl)] public static extern double acos(double p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXMatrixScaling", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe D3DXMATRIX *D3DXMatrixScaling(D3DXMATRIX *p0, float p1, float p2, float p3);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXVec2Normalize", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe D3DXVECTOR2 *D3DXVec2Normalize(D3DXVECTOR2 *p0, D3DXVECTOR2 *p1);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXVec2TransformCoord", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe D3DXVECTOR2 *D3DXVec2TransformCoord(D3DXVECTOR2 *p0, D3DXVECTOR2 *p1, D3DXMATRIX *p2);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXMatrixTranslation", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe D3DXMATRIX *D3DXMatrixTranslation(D3DXMATRIX *p0, float p1, float p2, float p3);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="strcmp", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int strcmp(sbyte *p0, sbyte *p1);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="mciSendStringA", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe uint mciSendStringA(sbyte *p0, sbyte *p1, uint p2, HWND__ *p3);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="DirectSoundCreate8", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int DirectSoundCreate8(_GUID *p0, IDirectSound8 **p1, IUnknown *p2);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="mmioAscend", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe uint mmioAscend(HMMIO__ *p0, _MMCKINFO *p1, uint p2);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="memcpy", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe void *memcpy(void *p0, void *p1, uint p2);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="mmioRead", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int mmioRead(HMMIO__ *p0, sbyte *p1, int p2);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="mmioDescend", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe uint mmioDescend(HMMIO__ *p0, _MMCKINFO *p1, _MMCKINFO *p2, uint p3);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="mmioClose", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe uint mmioClose(HMMIO__ *p0, uint p1);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="mmioOpenA", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe HMMIO__ *mmioOpenA(sbyte *p0, _MMIOINFO *p1, uint p2);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="mmioSeek", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int mmioSeek(HMMIO__ *p0, int p1, int p2);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="mmioSetInfo", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe uint mmioSetInfo(HMMIO__ *p0, _MMIOINFO *p1, uint p2);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="mmioAdvance", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe uint mmioAdvance(HMMIO__ *p0, _MMIOINFO *p1, uint p2);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="mmioGetInfo", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe uint mmioGetInfo(HMMIO__ *p0, _MMIOINFO *p1, uint p2);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXLoadMeshFromXA", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int D3DXLoadMeshFromXA(sbyte *p0, uint p1, IDirect3DDevice9 *p2, ID3DXBuffer **p3, ID3DXBuffer **p4, ID3DXBuffer **p5, uint *p6, ID3DXMesh **p7);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="strlen", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe uint strlen(sbyte *p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXComputeNormals", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int D3DXComputeNormals(ID3DXBaseMesh *p0, uint *p1);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXFrameDestroy", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int D3DXFrameDestroy(_D3DXFRAME *p0, ID3DXAllocateHierarchy *p1);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXAssembleShaderFromFileA", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int D3DXAssembleShaderFromFileA(sbyte *p0, _D3DXMACRO *p1, ID3DXInclude *p2, uint p3, ID3DXBuffer **p4, ID3DXBuffer **p5);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXCreateEffectFromFileA", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int D3DXCreateEffectFromFileA(IDirect3DDevice9 *p0, sbyte *p1, _D3DXMACRO *p2, ID3DXInclude *p3, uint p4, ID3DXEffectPool *p5, ID3DXEffect **p6, ID3DXBuffer **p7);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXLoadMeshHierarchyFromXA", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int D3DXLoadMeshHierarchyFromXA(sbyte *p0, uint p1, IDirect3DDevice9 *p2, ID3DXAllocateHierarchy *p3, ID3DXLoadUserData *p4, _D3DXFRAME **p5, ID3DXAnimationController **p6);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXFrameFind", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe _D3DXFRAME *D3DXFrameFind(_D3DXFRAME *p0, sbyte *p1);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="?ua@CSkinMesh9@@QAEJPAU_D3DXMATRIXA16@@PAU_D3DXVECTOR4@@@Z", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int ua(CSkinMesh9 *p0, _D3DXMATRIXA16 *p1, D3DXVECTOR4 *p2);
    /// <summary>
    /// Imported under a decorated name but exposed as SkinMesh_DrawMeshContainer.
    /// SkinMesh_DrawFrame calls it once for each container in a frame's list, passing that frame as
    /// the second argument.
    /// </summary>
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="?ub@CSkinMesh9@@QAEXPAU_D3DXMESHCONTAINER@@PAU_D3DXFRAME@@@Z", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe void SkinMesh_DrawMeshContainer(CSkinMesh9 *p0, _D3DXMESHCONTAINER *p1, _D3DXFRAME *p2);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXCreateTextureFromFileExA", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int D3DXCreateTextureFromFileExA(IDirect3DDevice9 *p0, sbyte *p1, uint p2, uint p3, uint p4, uint p5, int p6, int p7, uint p8, uint p9, uint p10, _D3DXIMAGE_INFO *p11, tagPALETTEENTRY *p12, IDirect3DTexture9 **p13);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXCreateTextureFromFileA", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int D3DXCreateTextureFromFileA(IDirect3DDevice9 *p0, sbyte *p1, IDirect3DTexture9 **p2);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXIntersect", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int D3DXIntersect(ID3DXBaseMesh *p0, D3DXVECTOR3 *p1, D3DXVECTOR3 *p2, int *p3, uint *p4, float *p5, float *p6, float *p7, ID3DXBuffer **p8, uint *p9);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXVec3Normalize", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe D3DXVECTOR3 *D3DXVec3Normalize(D3DXVECTOR3 *p0, D3DXVECTOR3 *p1);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="D3DXMatrixPerspectiveFovLH", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe D3DXMATRIX *D3DXMatrixPerspectiveFovLH(D3DXMATRIX *p0, float p1, float p2, float p3, float p4);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="fclose", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe int fclose(_iobuf *p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="fwrite", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe uint fwrite(void *p0, uint p1, uint p2, _iobuf *p3);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="fopen", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe _iobuf *fopen(sbyte *p0, sbyte *p1);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="fread", CallingConvention=CallingConvention.Cdecl)] public static extern unsafe uint fread(void *p0, uint p1, uint p2, _iobuf *p3);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="isupper", CallingConvention=CallingConvention.Cdecl)] public static extern int isupper(int p0);
    [DllImport("ザ・ねずみ無双.dll", EntryPoint="_WinMainCRTStartup", CallingConvention=CallingConvention.Cdecl)] public static extern uint _WinMainCRTStartup();
    /// <summary>
    /// The explicit (double) cast is what picks the imported double cos. Without it the call would
    /// resolve to the cos(float) overload below, which calls cosf again and recurses without end.
    /// The double result is narrowed back to float.
    /// </summary>
    static public float cosf(float _X)
    {
        return ((float)(cos((double)_X)));
    }
    
    static public float sinf(float _X)
    {
        return ((float)(sin((double)_X)));
    }
    
    /// <summary>
    /// With a float argument, overload resolution prefers this exact match over the double import,
    /// so the matrix builders' cos(r) calls come here and then go through cosf.
    /// </summary>
    static public float cos(float _X)
    {
        return (cosf(_X));
    }
    
    /// <summary>
    /// Same pattern as cos(float): a float argument lands here, and sinf performs the widening call
    /// to the double import.
    /// </summary>
    static public float sin(float _X)
    {
        return (sinf(_X));
    }
    
    /// <summary>
    /// Leaves the memory as it was, so the matrix keeps whatever bytes it held. Callers have to
    /// fill it, for example with MatIdent, MatTrans or D3DXMatrixIdentity, before reading it.
    /// </summary>
    static public unsafe D3DXMATRIX *Matrix_Construct(D3DXMATRIX *a)
    {
    
        return (a);
    }
    
    /// <summary>
    /// Copies the two-byte bit pattern unchanged, with no conversion to or from float.
    /// </summary>
    static public unsafe D3DXFLOAT16 *Float16_Assign(D3DXFLOAT16 *a, D3DXFLOAT16 *v)
    {
        *(ushort *)(a) = *(ushort *)(v);
        return (a);
    }
    
    /// <summary>
    /// Writes the three floats back to back at offsets 0, 4 and 8, the layout that every other
    /// vector helper here assumes.
    /// </summary>
    static public unsafe D3DXVECTOR3 *Vector3_Construct(D3DXVECTOR3 *a, float x, float y, float z)
    {
        *((float *)(a)) = x;
        *((float *)((byte *)(a) + 4)) = y;
        *((float *)((byte *)(a) + 8)) = z;
    
        return (a);
    }
    
    /// <summary>
    /// In-place component sum. Each component is read and written at the same offset, so a and v
    /// may be the same vector, in which case it is doubled.
    /// </summary>
    static public unsafe D3DXVECTOR3 *Vector3_AddAssign(D3DXVECTOR3 *a, D3DXVECTOR3 *v)
    {
        *(float *)(a) = *(float *)(a) + *(float *)(v);
        *(float *)((byte *)(a) + 4) = *(float *)((byte *)(a) + 4) + *(float *)((byte *)(v) + 4);
        *(float *)((byte *)(a) + 8) = *(float *)((byte *)(a) + 8) + *(float *)((byte *)(v) + 8);
    
        return (a);
    }
    
    static public unsafe D3DXVECTOR4 *Vector4_Construct(D3DXVECTOR4 *a, float x, float y, float z, float w)
    {
        *((float *)(a)) = x;
        *((float *)((byte *)(a) + 4)) = y;
        *((float *)((byte *)(a) + 8)) = z;
        *((float *)((byte *)(a) + 12)) = w;
    
        return (a);
    }
    
    /// <summary>
    /// A matrix is 16 floats in row order, at byte offset (row*4 + col)*4. Offset 20 is therefore
    /// row 1, column 1, and the diagonal offsets 0, 20, 40 and 60 receive 1 while all others
    /// receive 0.
    /// </summary>
    static public unsafe void MatIdent(D3DXMATRIX *mOut)
    {
        *((float *)((byte *)(mOut) + 0)) = 1f;
    *((float *)((byte *)(mOut) + 4)) = 0f;
    *((float *)((byte *)(mOut) + 8)) = 0f;
    *((float *)((byte *)(mOut) + 12)) = 0f;
    *((float *)((byte *)(mOut) + 16)) = 0f;
    *((float *)((byte *)(mOut) + 20)) = 1f;
    *((float *)((byte *)(mOut) + 24)) = 0f;
    *((float *)((byte *)(mOut) + 28)) = 0f;
    *((float *)((byte *)(mOut) + 32)) = 0f;
    *((float *)((byte *)(mOut) + 36)) = 0f;
    *((float *)((byte *)(mOut) + 40)) = 1f;
    *((float *)((byte *)(mOut) + 44)) = 0f;
    *((float *)((byte *)(mOut) + 48)) = 0f;
    *((float *)((byte *)(mOut) + 52)) = 0f;
    *((float *)((byte *)(mOut) + 56)) = 0f;
    *((float *)((byte *)(mOut) + 60)) = 1f;

    }
    
    /// <summary>
    /// Places the three scale factors on the diagonal at offsets 0, 20 and 40. For example,
    /// MatScale(m, 2, 1, 0.5) doubles X and halves Z when a row vector is multiplied by m.
    /// </summary>
    static public unsafe void MatScale(D3DXMATRIX *mOut, float x, float y, float z)
    {
        *((float *)((byte *)(mOut) + 0)) = x;
    *((float *)((byte *)(mOut) + 4)) = 0f;
    *((float *)((byte *)(mOut) + 8)) = 0f;
    *((float *)((byte *)(mOut) + 12)) = 0f;
    *((float *)((byte *)(mOut) + 16)) = 0f;
    *((float *)((byte *)(mOut) + 20)) = y;
    *((float *)((byte *)(mOut) + 24)) = 0f;
    *((float *)((byte *)(mOut) + 28)) = 0f;
    *((float *)((byte *)(mOut) + 32)) = 0f;
    *((float *)((byte *)(mOut) + 36)) = 0f;
    *((float *)((byte *)(mOut) + 40)) = z;
    *((float *)((byte *)(mOut) + 44)) = 0f;
    *((float *)((byte *)(mOut) + 48)) = 0f;
    *((float *)((byte *)(mOut) + 52)) = 0f;
    *((float *)((byte *)(mOut) + 56)) = 0f;
    *((float *)((byte *)(mOut) + 60)) = 1f;

    }
    
    /// <summary>
    /// Rotation in the XZ plane by r radians, with -sin at row 0, column 2 (offset 8) and +sin at
    /// row 2, column 0 (offset 32). With r = 0 it reduces to the identity.
    /// </summary>
    static public unsafe void MatRotY(D3DXMATRIX *mOut, float r)
    {
        *((float *)((byte *)(mOut) + 0)) = cos(r);
    *((float *)((byte *)(mOut) + 4)) = 0f;
    *((float *)((byte *)(mOut) + 8)) = -sin(r);
    *((float *)((byte *)(mOut) + 12)) = 0f;
    *((float *)((byte *)(mOut) + 16)) = 0f;
    *((float *)((byte *)(mOut) + 20)) = 1f;
    *((float *)((byte *)(mOut) + 24)) = 0f;
    *((float *)((byte *)(mOut) + 28)) = 0f;
    *((float *)((byte *)(mOut) + 32)) = sin(r);
    *((float *)((byte *)(mOut) + 36)) = 0f;
    *((float *)((byte *)(mOut) + 40)) = cos(r);
    *((float *)((byte *)(mOut) + 44)) = 0f;
    *((float *)((byte *)(mOut) + 48)) = 0f;
    *((float *)((byte *)(mOut) + 52)) = 0f;
    *((float *)((byte *)(mOut) + 56)) = 0f;
    *((float *)((byte *)(mOut) + 60)) = 1f;

    }
    
    /// <summary>
    /// Builds the whole combined rotation in one pass from the three angles rather than multiplying
    /// three matrices. With xr and zr both 0, each product term drops out and the result is exactly
    /// MatRotY(yr): cos yr at 0 and 40, -sin yr at 8, sin yr at 32, and 1 at 20.
    /// </summary>
    static public unsafe void MatRotYawPitchRoll(D3DXMATRIX *mOut, float yr, float xr, float zr)
    {
        *((float *)((byte *)(mOut) + 0)) = cos(yr) * cos(zr) + sin(xr) * sin(yr) * sin(zr);
        *((float *)((byte *)(mOut) + 4)) = cos(xr) * sin(zr);
        *((float *)((byte *)(mOut) + 8)) = -sin(yr) * cos(zr) + sin(xr) * cos(yr) * sin(zr);
        *((float *)((byte *)(mOut) + 12)) = 0f;
        *((float *)((byte *)(mOut) + 16)) = -cos(yr) * sin(zr) + sin(xr) * sin(yr) * cos(zr);
        *((float *)((byte *)(mOut) + 20)) = cos(xr) * cos(zr);
        *((float *)((byte *)(mOut) + 24)) = sin(yr) * sin(zr) + sin(xr) * cos(yr) * cos(zr);
        *((float *)((byte *)(mOut) + 28)) = 0f;
        *((float *)((byte *)(mOut) + 32)) = cos(xr) * sin(yr);
        *((float *)((byte *)(mOut) + 36)) = -sin(xr);
        *((float *)((byte *)(mOut) + 40)) = cos(xr) * cos(yr);
        *((float *)((byte *)(mOut) + 44)) = 0f;
        *((float *)((byte *)(mOut) + 48)) = 0f;
        *((float *)((byte *)(mOut) + 52)) = 0f;
        *((float *)((byte *)(mOut) + 56)) = 0f;
        *((float *)((byte *)(mOut) + 60)) = 1f;

    }
    
    /// <summary>
    /// Identity with the offset placed in the last row (offsets 48, 52, 56). With row vectors,
    /// transforming the point (0,0,0,1) therefore yields (x, y, z).
    /// </summary>
    static public unsafe void MatTrans(D3DXMATRIX *mOut, float x, float y, float z)
    {
        *((float *)((byte *)(mOut) + 0)) = 1f;
    *((float *)((byte *)(mOut) + 4)) = 0f;
    *((float *)((byte *)(mOut) + 8)) = 0f;
    *((float *)((byte *)(mOut) + 12)) = 0f;
    *((float *)((byte *)(mOut) + 16)) = 0f;
    *((float *)((byte *)(mOut) + 20)) = 1f;
    *((float *)((byte *)(mOut) + 24)) = 0f;
    *((float *)((byte *)(mOut) + 28)) = 0f;
    *((float *)((byte *)(mOut) + 32)) = 0f;
    *((float *)((byte *)(mOut) + 36)) = 0f;
    *((float *)((byte *)(mOut) + 40)) = 1f;
    *((float *)((byte *)(mOut) + 44)) = 0f;
    *((float *)((byte *)(mOut) + 48)) = x;
    *((float *)((byte *)(mOut) + 52)) = y;
    *((float *)((byte *)(mOut) + 56)) = z;
    *((float *)((byte *)(mOut) + 60)) = 1f;

    }
    
    /// <summary>
    /// Always runs the destructor, but frees the storage only when bit 0 of b is set. b = 0 tears
    /// down an object whose memory is owned elsewhere, while b = 1 also returns it through delete.
    /// The pointer is returned in both cases, even once freed.
    /// </summary>
    static public unsafe void *SkinMesh_Delete(CSkinMesh9 *a, uint b)
    {
        SkinMesh_Destruct(a);
        if (((int)(b) & 1) != 0)
        {
            delete(a);
        }
        
        return (a);
    }
    
    /// <summary>
    /// Each call adds 0.48 to *fz and sets SkinAnim to 1. While *Boost is non-zero, *fy also drops
    /// by 0.025 per call, clamped at -1, and *Boost is forced to 3. For example, fy -0.99 becomes
    /// -1.015 and is clamped to -1.
    /// </summary>
    static public unsafe void Up(float *fz, float *fy, short *Boost)
        {
            *fz += 0.48F;
            SkinAnim = 1;
            if (*Boost != 0)
            {
                *fy -= 0.025F;
            if (*fy < -1F)
                {
                    *fy = -1F;
                }
                
            *Boost = 3;
            }
            
        }
    
    /// <summary>
    /// Has three cases. With *Quick already set nothing happens. With no boost, *Quick is set only
    /// when Foll is under 0.196 and neither key index 2 nor 3 is held. Otherwise *fy rises 0.025
    /// per call up to 1.5, and *Boost becomes 2 unless it is 3, so a value of 3 set by Up survives.
    /// </summary>
    static public unsafe void Down(float *fy, float Foll, short *Boost, short *Quick)
        {
        if (*Quick != 0)
            {
            }
            else if (*Boost == 0)
            {
            if (Foll < 0.196F && KeyPush(2) == 0 && KeyPush(3) == 0)
                {
                *Quick = 1;
                }
                
            }
            else
            {
            *fy += 0.025F;
            if (*fy > 1.5F)
                {
                    *fy = 1.5F;
                }
                
            if (*Boost != 3)
                {
                *Boost = 2;
                }
                
            }
            
        }
    
    /// <summary>
    /// StatusLock is a countdown kept across calls. A status of 0 or 1000 resets it. The first call
    /// with any other status loads it with sDam*3 + 150, capped at 500: sDam 40 gives 270, and sDam
    /// 150 gives 600, capped to 500. Each later call decrements it, and when it reaches zero
    /// *Status is cleared, so a status lasts that many calls.
    /// </summary>
    static public unsafe void StatusUpDate(short *Status, short sDam)
        {
        if (*Status == 0 || *Status == 1000)
            {
                StatusLock = 0;
            }
            else if (StatusLock == 0)
            {
            StatusLock = (short)(sDam * 3 + 150);
            if (StatusLock > 500)
                {
                    StatusLock = 500;
                }
                
            }
            else
            {
            StatusLock -= 1;
            if (StatusLock <= 0)
                {
                *Status = 0;
                    StatusLock = 0;
                }
                
            }
            
        }
    
    /// <summary>
    /// The matrix at offset 0 is left unset here; the rest of the object is not touched.
    /// </summary>
    static public unsafe _OBJS *Objs_Construct(_OBJS *a)
    {
        Matrix_Construct((D3DXMATRIX *)(a));
    
        return (a);
    }
    
    /// <summary>
    /// Returns 1 while the logical key is held and 0 otherwise. With UsePad set, the answer comes
    /// entirely from Pad. Otherwise indices 0 to 9 and 12 are mapped to a virtual-key code, and 10,
    /// 11 or any other index return 0 without polling anything.
    /// </summary>
    static public short KeyPush(short pKey)
    {
        int vk = 0;
    short ret = 0;

    if (UsePad != 0)
        {
            ret = Pad(pKey);
        }
        else
        {
            switch (pKey)
            {
            case 0:
                vk = 38;
                break;
            case 1:
                vk = 40;
                break;
            case 2:
                vk = 37;
                break;
            case 3:
                vk = 39;
                break;
            case 4:
                vk = 90;
                break;
            case 5:
                vk = 88;
                break;
            case 6:
                vk = 81;
                break;
            case 7:
                vk = 87;
                break;
            case 8:
                vk = 65;
                break;
            case 9:
                vk = 83;
                break;
            case 10:
                return ret;
            case 11:
                return ret;
            case 12:
                vk = 32;
                break;
            default:
                return ret;
            }
        // GetAsyncKeyState sets the high bit of its short result while the key is down, and 32768
        // masks that bit. The low bit is ignored, so a held key reports 1 on every call, not just
        // once.
        if ((GetAsyncKeyState(vk) & 32768) != 0)
            {
                ret = 1;
            }
            
        }
        

    return ret;
    }
    
    /// <summary>
    /// Leaves the three floats as they were; this serves as a placeholder construction step for the
    /// composite constructors below.
    /// </summary>
    static public unsafe D3DXVECTOR3 *Vector3_Construct(D3DXVECTOR3 *a)
    {
    
        return (a);
    }
    
    static public unsafe _D3DXMATRIXA16 *MatrixA16_Construct(_D3DXMATRIXA16 *a)
    {
        Matrix_Construct((D3DXMATRIX *)(a));
    
        return (a);
    }
    
    /// <summary>
    /// The product a*m is written back into a. With row vectors, m's transform is applied after the
    /// one already in a, so swapping the operands changes the result whenever the matrices do not
    /// commute.
    /// </summary>
    static public unsafe D3DXMATRIX *Matrix_MulAssign(D3DXMATRIX *a, D3DXMATRIX *m)
        {
            D3DXMatrixMultiply(a, a, m);
            
            return (a);
        }
    
    /// <summary>
    /// Produces the same identity as MatIdent: off-diagonal zeros are written first, then 1 at
    /// offsets 60, 40, 20 and 0. It returns pOut so the call can be chained.
    /// </summary>
    static public unsafe D3DXMATRIX *D3DXMatrixIdentity(D3DXMATRIX *pOut)
    {
        *((float *)((byte *)(pOut) + 56)) = 0f;
        *((float *)((byte *)(pOut) + 52)) = 0f;
        *((float *)((byte *)(pOut) + 48)) = 0f;
        *((float *)((byte *)(pOut) + 44)) = 0f;
        *((float *)((byte *)(pOut) + 36)) = 0f;
        *((float *)((byte *)(pOut) + 32)) = 0f;
        *((float *)((byte *)(pOut) + 28)) = 0f;
        *((float *)((byte *)(pOut) + 24)) = 0f;
        *((float *)((byte *)(pOut) + 16)) = 0f;
        *((float *)((byte *)(pOut) + 12)) = 0f;
        *((float *)((byte *)(pOut) + 8)) = 0f;
        *((float *)((byte *)(pOut) + 4)) = 0f;
        *((float *)((byte *)(pOut) + 60)) = 1f;
        *((float *)((byte *)(pOut) + 40)) = 1f;
        *((float *)((byte *)(pOut) + 20)) = 1f;
        *((float *)((byte *)(pOut) + 0)) = 1f;

        return (pOut);
    }
    
    /// <summary>
    /// Layout: a vector at offset 0 followed by a matrix at 12. Neither is given a value here.
    /// </summary>
    static public unsafe _OMC *Omc_Construct(_OMC *a)
    {
        Vector3_Construct((D3DXVECTOR3 *)(a));
        Matrix_Construct((D3DXMATRIX *)((byte *)(a) + 12));
    
        return (a);
    }
    
    /// <summary>
    /// Layout: vectors at offsets 0 and 12, then a matrix at 24. Nothing is initialised.
    /// </summary>
    static public unsafe _JIKI *Jiki_Construct(_JIKI *a)
    {
        Vector3_Construct((D3DXVECTOR3 *)(a));
        Vector3_Construct((D3DXVECTOR3 *)((byte *)(a) + 12));
        Matrix_Construct((D3DXMATRIX *)((byte *)(a) + 24));
    
        return (a);
    }
    
    /// <summary>
    /// The position vector sits at offset 0 and the matrix at 12. Enemy_Init relies on this when it
    /// builds the matrix at +12 from the floats at +0, +4 and +8.
    /// </summary>
    static public unsafe _Enemy *Enemy_Construct(_Enemy *a)
    {
        Vector3_Construct((D3DXVECTOR3 *)(a));
        Matrix_Construct((D3DXMATRIX *)((byte *)(a) + 12));
    
        return (a);
    }
    
    /// <summary>
    /// A boss begins with a full enemy block, so the enemy helpers that use offsets such as +12,
    /// +88 or +112 work on it too; its extra vector starts at 124.
    /// </summary>
    static public unsafe _BOSS *Boss_Construct(_BOSS *a)
    {
        Enemy_Construct((_Enemy *)(a));
        Vector3_Construct((D3DXVECTOR3 *)((byte *)(a) + 124));
    
        return (a);
    }
    
    /// <summary>
    /// Shares the enemy prefix as well, but its extra vector sits at 116 rather than the 124 used
    /// by the first boss type.
    /// </summary>
    static public unsafe _BOSS2 *Boss2_Construct(_BOSS2 *a)
    {
        Enemy_Construct((_Enemy *)(a));
        Vector3_Construct((D3DXVECTOR3 *)((byte *)(a) + 116));
    
        return (a);
    }
    
    /// <summary>
    /// Hands back the module-wide pointer exactly as stored, without calling AddRef. The sprite,
    /// font and back-buffer getters below follow the same pattern.
    /// </summary>
    static public unsafe IDirect3DDevice9 *GetDevice()
    {
        return (lpD3DDevice);
    }
    
    static public unsafe ID3DXSprite *GetSprite()
    {
        return (lpSprite);
    }
    
    static public unsafe ID3DXFont *GetFont()
    {
        return (lpFont);
    }
    
    static public unsafe IDirect3DSurface9 *GetBackBuffer()
    {
        return (lpBackbuffer);
    }
    
    /// <summary>
    /// No float overload of atan exists, so _X is widened to double implicitly and the imported
    /// routine is called.
    /// </summary>
    static public float atanf(float _X)
    {
        return ((float)(atan(_X)));
    }
    
    static public float tanf(float _X)
    {
        return ((float)(tan(_X)));
    }
    
    static public unsafe D3DXVECTOR2 *Vector2_Construct(D3DXVECTOR2 *a)
    {
    
        return (a);
    }
    
    /// <summary>
    /// Writes x at offset 0 and y at offset 4, matching how POW and the TL vertex place their
    /// two-float fields.
    /// </summary>
    static public unsafe D3DXVECTOR2 *Vector2_Construct(D3DXVECTOR2 *a, float x, float y)
    {
        *((float *)(a)) = x;
        *((float *)((byte *)(a) + 4)) = y;
    
        return (a);
    }
    
    /// <summary>
    /// Rotation in the YZ plane, with cos at offsets 20 and 40, sin at 24 and -sin at 36. With r =
    /// π/2, row 1 becomes (0, 0, 1, 0), so the Y axis is carried onto Z.
    /// </summary>
    static public unsafe void MatRotX(D3DXMATRIX *mOut, float r)
    {
        *((float *)((byte *)(mOut) + 0)) = 1f;
    *((float *)((byte *)(mOut) + 4)) = 0f;
    *((float *)((byte *)(mOut) + 8)) = 0f;
    *((float *)((byte *)(mOut) + 12)) = 0f;
    *((float *)((byte *)(mOut) + 16)) = 0f;
    *((float *)((byte *)(mOut) + 20)) = cos(r);
    *((float *)((byte *)(mOut) + 24)) = sin(r);
    *((float *)((byte *)(mOut) + 28)) = 0f;
    *((float *)((byte *)(mOut) + 32)) = 0f;
    *((float *)((byte *)(mOut) + 36)) = -sin(r);
    *((float *)((byte *)(mOut) + 40)) = cos(r);
    *((float *)((byte *)(mOut) + 44)) = 0f;
    *((float *)((byte *)(mOut) + 48)) = 0f;
    *((float *)((byte *)(mOut) + 52)) = 0f;
    *((float *)((byte *)(mOut) + 56)) = 0f;
    *((float *)((byte *)(mOut) + 60)) = 1f;

    }
    
    /// <summary>
    /// Rotation in the XY plane, with cos at 0 and 20, sin at 4 and -sin at 16. With r = π/2, row 0
    /// becomes (0, 1, 0, 0), so the X axis turns onto Y.
    /// </summary>
    static public unsafe void MatRotZ(D3DXMATRIX *mOut, float r)
    {
        *((float *)((byte *)(mOut) + 0)) = cos(r);
    *((float *)((byte *)(mOut) + 4)) = sin(r);
    *((float *)((byte *)(mOut) + 8)) = 0f;
    *((float *)((byte *)(mOut) + 12)) = 0f;
    *((float *)((byte *)(mOut) + 16)) = -sin(r);
    *((float *)((byte *)(mOut) + 20)) = cos(r);
    *((float *)((byte *)(mOut) + 24)) = 0f;
    *((float *)((byte *)(mOut) + 28)) = 0f;
    *((float *)((byte *)(mOut) + 32)) = 0f;
    *((float *)((byte *)(mOut) + 36)) = 0f;
    *((float *)((byte *)(mOut) + 40)) = 1f;
    *((float *)((byte *)(mOut) + 44)) = 0f;
    *((float *)((byte *)(mOut) + 48)) = 0f;
    *((float *)((byte *)(mOut) + 52)) = 0f;
    *((float *)((byte *)(mOut) + 56)) = 0f;
    *((float *)((byte *)(mOut) + 60)) = 1f;

    }
    
    /// <summary>
    /// Frees boss mesh set 1 and then the globe resources. The other two boss release methods
    /// differ only in the mesh number they pass.
    /// </summary>
    static public void Boss1_Release()
    {
        ReleaseBossMesh(1);
        ReleaseGlobe();
    }
    
    /// <summary>
    /// A *Wall of 0 means free. An X-edge contact stores 2 when the heading is under 180, else 1,
    /// and records the heading. A Z-edge contact stores 4 or 3 and records 360 minus the heading.
    /// Both checks run, so on a corner the Z result stands, and each check also clamps the position
    /// through MapCheckX and MapCheckZ.
    /// </summary>
    static public unsafe void Boss1_HitWall(D3DXVECTOR3 *vPos, float fRot, short *Wall, float *HW_Rot, short *Fly, short *Move_Lock)
        {
            float hAng;
            float fBsize = 5F;
            if (*Wall == 0)
            {
                if (MapCheckX((float *)(vPos), fBsize) != 0)
                {
                    if (fRot < 180F)
                    {
                    *Wall = 2;
                    }
                    else
                    {
                    *Wall = 1;
                    }
                    
                *HW_Rot = fRot;
                *Fly = 0;
                }
                
            if (MapCheckZ((float *)((byte *)(vPos) + 8), fBsize) != 0)
                {
                    if (fRot < 180F)
                    {
                    *Wall = 4;
                    }
                    else
                    {
                    *Wall = 3;
                    }
                    
                *HW_Rot = 360F - fRot;
                *Fly = 0;
                }
                
            }
            else if (*Wall >= 1 && *Wall <= 4)
            {
                // Wall states 1 to 4 are released, together with *Move_Lock, once the heading has
                // moved more than 90 degrees from the stored one. The gap is a plain absolute
                // difference with no wrap at 360: a stored 100 against 195 gives 95, and 350
                // against 10 counts as 340.
                hAng = *HW_Rot - fRot;
            if (hAng < 0F)
                {
                    hAng *= -1F;
                }
                
            if (hAng > 90F)
                {
                *Wall = 0;
                *Move_Lock = 0;
                }
                
            }
            
        }
    
    /// <summary>
    /// Runs Enemy_Jump on the forward vector's Y component and *wRot, with *AcLock passed as its
    /// type and *Action as its action. If *AcLock is 1 afterwards, *wRot is restored to its value
    /// from before the call. *fASize then tracks *wRot at 0.01 per unit, capped at 1: 45 gives
    /// 0.45, and 180 gives 1.
    /// </summary>
    static public unsafe void MakeAfuro(D3DXVECTOR3 *vFow, float *wRot, short *AcLock, short *Action, float *fASize)
        {
        float buf = *wRot;
            Enemy_Jump((float *)((byte *)(vFow) + 4), wRot, AcLock, Action);
            if (*AcLock == 1)
            {
                *wRot = buf;
            }
            
            *fASize = *wRot * 0.01F;
            if (*fASize > 1F)
            {
                *fASize = 1F;
            }
            
        }
    
    /// <summary>
    /// A vector at offset 0 and a two-float vector at 16; bytes 12 to 15 lie between them and are
    /// not touched here.
    /// </summary>
    static public unsafe _TLVERTEX *TLVertex_Construct(_TLVERTEX *a)
    {
        Vector3_Construct((D3DXVECTOR3 *)(a));
        Vector2_Construct((D3DXVECTOR2 *)((byte *)(a) + 16));
    
        return (a);
    }
    
    /// <summary>
    /// The (double) cast selects the imported routine. Calling sqrt(_X) here with a float would
    /// resolve to the overload below, which calls back into this method.
    /// </summary>
    static public float sqrtf(float _X)
    {
        return ((float)(sqrt((double)_X)));
    }
    
    static public float sqrt(float _X)
    {
        return (sqrtf(_X));
    }
    
    static public void Boss2_Release()
    {
        ReleaseBossMesh(2);
        ReleaseGlobe();
    }
    
    /// <summary>
    /// Maps Action to unit steps: 0-2 give x, 3 and 4 give z of +1 and -1, 5-8 combine x with z, 9
    /// gives nothing, 10 and 11 give y of +1 and -1, 12 gives r, and any other value gives nothing.
    /// </summary>
    static public unsafe void Boss2_Move(D3DXVECTOR3 *vBoost, float *fRot, short Action)
        {
            short z = 0;
        short x = 0;
        short y = 0;
        short r = 0;
            switch (Action)
            {
                case 0:
                case 1:
                case 2:
                    x = 1;
                    break;
                case 3:
                    z = 1;
                    break;
                case 4:
                    z = -1;
                    break;
                case 5:
                case 6:
                    x = 1;
                    z = 1;
                    break;
                case 7:
                case 8:
                    x = 1;
                    z = -1;
                    break;
                case 9:
                    break;
                case 10:
                    y = 1;
                    break;
                case 11:
                    y = -1;
                    break;
                case 12:
                    r = 1;
                    break;
            }
            
        // Each boost component is written only while it is exactly zero, so a boost already in
        // progress is kept. Component 0 receives y*1.5, component 1 receives r*2 and component 2
        // receives x*1.5.
        if (*((float *)(vBoost)) == 0F)
            {
            *((float *)(vBoost)) = y * 1.5F;
            }
            
        if (*((float *)((byte *)(vBoost) + 4)) == 0F)
            {
            *((float *)((byte *)(vBoost) + 4)) = r * 2F;
            }
            
        if (*((float *)((byte *)(vBoost) + 8)) == 0F)
            {
            *((float *)((byte *)(vBoost) + 8)) = x * 1.5F;
            }
            
            *fRot = z * 5F;
        }
    
    /// <summary>
    /// Computes b = a + v. All the sums are evaluated before Vector3_Construct writes anything, so
    /// b may be the same vector as a or v.
    /// </summary>
    static public unsafe D3DXVECTOR3 *Vector3_Add(D3DXVECTOR3 *a, D3DXVECTOR3 *b, D3DXVECTOR3 *v)
        {
            Vector3_Construct(b, *(float *)(a) + *(float *)(v), *(float *)((byte *)(a) + 4) + *(float *)((byte *)(v) + 4), *(float *)((byte *)(a) + 8) + *(float *)((byte *)(v) + 8));
            
            return (b);
        }
    
    static public void Boss3_Release()
    {
        ReleaseBossMesh(3);
        ReleaseGlobe();
    }
    
    /// <summary>
    /// A new motion type is accepted only while bMType is 0, so a running motion is not replaced.
    /// The only exceptions are the chains 11 to 12 and 15 to 16; any other request made while busy
    /// is dropped.
    /// </summary>
    static public void SetBossMotionType(short Type)
        {
            if (bMType == 0)
            {
                bMType = Type;
            }
            else if (bMType == 11 && Type == 12)
            {
            bMType = 12;
            }
            else if (bMType == 15 && Type == 16)
            {
            bMType = 16;
        }
        }
    
    static public unsafe CANON *Canon_Construct(CANON *a)
    {
        Vector3_Construct((D3DXVECTOR3 *)(a));
        Matrix_Construct((D3DXMATRIX *)((byte *)(a) + 12));
    
        return (a);
    }
    
    /// <summary>
    /// Routes through the double import. acos is defined only on [-1, 1], so callers feeding dot
    /// products should keep the value in that range.
    /// </summary>
    static public float acosf(float _X)
    {
        return ((float)(acos((double)_X)));
    }
    
    static public unsafe D3DXQUATERNION *Quaternion_Construct(D3DXQUATERNION *a)
    {
    
        return (a);
    }
    
    static public unsafe D3DXQUATERNION *Quaternion_Construct(D3DXQUATERNION *a, float x, float y, float z, float w)
    {
        *((float *)(a)) = x;
        *((float *)((byte *)(a) + 4)) = y;
        *((float *)((byte *)(a) + 8)) = z;
        *((float *)((byte *)(a) + 12)) = w;
    
        return (a);
    }
    
    /// <summary>
    /// Negates x, y and z and keeps w, which for a unit quaternion is its inverse. Each component
    /// is read and written at the same offset, so pOut may be the same as pQ.
    /// </summary>
    static public unsafe D3DXQUATERNION *D3DXQuaternionConjugate(D3DXQUATERNION *pOut, D3DXQUATERNION *pQ)
    {
        *(float *)(pOut) = -(*(float *)(pQ));
        *(float *)((byte *)(pOut) + 4) = -(*(float *)((byte *)(pQ) + 4));
        *(float *)((byte *)(pOut) + 8) = -(*(float *)((byte *)(pQ) + 8));
        *(float *)((byte *)(pOut) + 12) = *(float *)((byte *)(pQ) + 12);

        return (pOut);
    }
    
    /// <summary>
    /// GetHolePos writes a spawn position into the vector at offset 0. If it returns 0, the enemy
    /// is only marked with -2 at +112 and 0 at +88, and every other field keeps its old value.
    /// </summary>
    static public unsafe void Enemy_Init(_Enemy *En)
        {
            if (GetHolePos((D3DXVECTOR3 *)(En)) == 0)
            {
            *(short *)((byte *)(En) + 112) = -2;
            *(short *)((byte *)(En) + 88) = 0;
            }
            else
            {
                // The matrix at +12 becomes a translation to the new position. Level, counters and
                // flags are then reset, and the float at +76 receives a random whole number from 0
                // to 359.
                MatTrans((D3DXMATRIX *)((byte *)(En) + 12), *((float *)(En)), *(float *)((byte *)(En) + 4), *(float *)((byte *)(En) + 8));
                *(short *)((byte *)(En) + 114) = eLEVEL;
                *(float *)((byte *)(En) + 76) = rand() % 360;
                *(float *)((byte *)(En) + 92) = 0F;
                *(float *)((byte *)(En) + 84) = 0F;
                *(float *)((byte *)(En) + 104) = 0F;
                *(short *)((byte *)(En) + 80) = 1;
                *(short *)((byte *)(En) + 90) = 0;
                *(short *)((byte *)(En) + 88) = 0;
                *(float *)((byte *)(En) + 96) = 0.15F;
                *(short *)((byte *)(En) + 102) = 0;
                *(short *)((byte *)(En) + 100) = 0;
                *(short *)((byte *)(En) + 108) = -1;
                *(short *)((byte *)(En) + 110) = (short)(rand() % MeshType);
                // Above level 10, the random index from 0 to MeshType - 1 is raised by ten for
                // each full decade of level, up to 30. Level 25 gives lBuf 2, so 20 is added,
                // while level 47 gives 4, capped to 3, so 30 is added. MeshType must be non-zero,
                // or the modulo throws DivideByZeroException.
                if (eLEVEL > 10)
                {
                    short lBuf = (short)(eLEVEL / 10);
                    if (lBuf > 3)
                    {
                        lBuf = 3;
                    }
                    
                *(short *)((byte *)(En) + 110) += (short)(lBuf * 10);
                }
                
            *(short *)((byte *)(En) + 112) = 1;
                // Chooses one of two starting states with equal chance: 6, with the float at +84
                // set to 100, or 10, with +104 zeroed. Both draw a random 0 or 1 for +102.
                int r = rand() % 2;
                switch (r)
                {
                    case 0:
                    *(short *)((byte *)(En) + 88) = 6;
                        *(short *)((byte *)(En) + 102) = (short)(rand() % 2);
                    *(short *)((byte *)(En) + 100) = 0;
                    *(float *)((byte *)(En) + 84) = 100F;
                        break;
                    case 1:
                    *(short *)((byte *)(En) + 88) = 10;
                        *(short *)((byte *)(En) + 102) = (short)(rand() % 2);
                    *(short *)((byte *)(En) + 100) = 0;
                    *(float *)((byte *)(En) + 104) = 0F;
                        break;
                }
                
            }
            
        }
    
    /// <summary>
    /// When *AcLock is 0, a random action from 0 to 13 is drawn and the lock starts at 1. After
    /// that the lock counts up each call and drops back to 0 once it exceeds LockTime, or LockTime
    /// + 10 while flying. With LockTime 30 on the ground, an action therefore lasts 31 calls, and
    /// the 32nd call draws a new one.
    /// </summary>
    static public unsafe void Enemy_MovePattern(short *Action, short *AcLock, short Fly, short Wall)
        {
            if (*AcLock == 0)
            {
                *Action = (short)(rand() % 14);
                *AcLock = 1;
            }
            else
            {
            short b = 0;
            if (Fly != 0)
            {
                b = 10;
            }

            *AcLock += 1;
            if (*AcLock > LockTime + b)
                {
                    *AcLock = 0;
                }
                
            }
            
        // Against wall 1 or 2, actions 0-3 and 6-9 are replaced by Wall + 3. Wall 1 forces action
        // 4, which in Enemy_Move only turns by -1, and wall 2 forces action 5, which moves while
        // turning by +1.
        if (Wall == 1 || Wall == 2)
            {
            if ((*Action >= 0 && *Action <= 3) || (*Action >= 6 && *Action <= 9))
            {
                *Action = (short)(Wall + 3);
            }
            
            }
            
        }
    
    /// <summary>
    /// Turns eAction into go, turn and vertical flags and applies them to the local forward step
    /// vFow and to *fRot. Action 9 frees wall states 3-6. Action 10 starts a flight only while
    /// grounded and off walls, resetting *wRot. Action 11 lands. Actions with no case still run the
    /// shared steps below.
    /// </summary>
    static public unsafe void Enemy_Move(D3DXVECTOR3 *vFow, float *fRot, short *Fly, short eAction, short *Wall, float *wRot)
        {
        short go = 0;
            short fly = 0;
            short rot = 0;
            switch (eAction)
            {
                case 0:
                case 1:
                case 2:
                    go = 1;
                    break;
                case 3:
                rot = 1;
                    break;
                case 4:
                rot = -1;
                    break;
                case 5:
                case 6:
                    go = 1;
                rot = 1;
                    break;
                case 7:
                case 8:
                    go = 1;
                rot = -1;
                    break;
                case 9:
                if (*Wall >= 3 && *Wall <= 6)
                    {
                    *Wall = 0;
                    }
                    
                break;
                case 10:
                if (*Fly == 0 && *Wall == 0)
                    {
                    *Fly = 1;
                    *wRot = 0F;
                    }
                    
                break;
                case 11:
                if (*Fly != 0)
                    {
                    *Fly = 0;
                    }

                    break;
            }
            
        // A flyer always moves forward. Vertical motion applies only when *Fly lies outside -1..1:
        // actions 0-6 climb and 7-12 sink.
        if (*Fly != 0)
            {
                go = 1;
            if (*Fly > 1 || *Fly < -1)
                {
                if (eAction >= 0 && eAction <= 6)
                    {
                        fly = 1;
                    }
                    else if (eAction >= 7 && eAction <= 12)
                    {
                        fly = -1;
                    }
                    
                }
                
            }
            
        // On the ground, *wRot advances 5 per call and wraps by 360 once it passes 360, so 358
        // becomes 363 and then 3.
        if (*Fly == 0)
            {
                *wRot += 5F;
                if (*wRot > 360F)
                {
                    *wRot -= 360F;
                }
                
            }
            
        if (go != 0)
            {
                *(float *)((byte *)(vFow) + 8) += 0.5F;
            }
            
        // A climb adds 0.1 to Y and a sink subtracts 0.2, while Z gains fly*0.1 on top of the 0.5
        // above. A climbing flyer therefore steps 0.6 forward per call and a sinking one 0.4.
        if (fly != 0)
            {
            if (fly > 0)
                {
                *(float *)((byte *)(vFow) + 4) += 0.1F;
                }
                else
                {
                *(float *)((byte *)(vFow) + 4) -= 0.2F;
                }
                
            *(float *)((byte *)(vFow) + 8) += 0.1F * fly;
            }
            
        // *fRot is written only when turning: 5 times the direction normally, 6 while climbing and
        // 4 while sinking. Without a turn it keeps its previous value.
        if (rot != 0)
            {
            *fRot = (5F + fly * 1F) * rot;
            }
            
        }
    
    static public unsafe void Enemy_HitWall(D3DXVECTOR3 *vPos, float fRot, short *Wall, float *HW_Rot, short *Fly, short *AcLock, float eSize)
        {
            float hAng;
            short mX;
            short mZ;

        // Grows the collision size by 1% of (eSize - 1); for example, eSize 11 gives 11 + 10*0.01
        // = 11.1. Both edge checks run on every call, so the position is clamped into the area
        // whatever the wall state.
        float fBsize = eSize + (eSize - 1.0F) * 0.01F;
        mX = MapCheckX((float *)(vPos), fBsize);
        mZ = MapCheckZ((float *)((byte *)(vPos) + 8), fBsize);
            if (*Wall == 0)
            {
                // From the free state, a contact stores the raw edge code from 3 to 6 one time in
                // three. Otherwise it stores 2 or 1 by heading, as the boss version does. A Z
                // contact runs after the X one and overrides it.
                if (mX != 0)
                {
                if (rand() % 3 == 0)
                    {
                    *Wall = mX;
                    }
                    else if (fRot < 180F)
                    {
                        *Wall = 2;
                    }
                    else
                    {
                        *Wall = 1;
                    }
                    
                *HW_Rot = fRot;
                *Fly = 0;
                }
                
            if (mZ != 0)
                {
                if (rand() % 3 == 0)
                    {
                    *Wall = mZ;
                    }
                    else if (fRot < 180F)
                    {
                        *Wall = 2;
                    }
                    else
                    {
                        *Wall = 1;
                    }
                    
                *HW_Rot = 360F - fRot;
                *Fly = 0;
                }
                
            }
            else if (*Wall == 1 || *Wall == 2)
            {
                // Leaving wall 1 or 2 also zeroes *AcLock, so on its next call Enemy_MovePattern
                // draws a fresh action.
                hAng = *HW_Rot - fRot;
            if (hAng < 0F)
                {
                    hAng *= -1F;
                }
                
            if (hAng > 90F)
                {
                *Wall = 0;
                *AcLock = 0;
                }
                
            }
            else if (*Wall >= 3 && *Wall <= 6 && *AcLock > 8)
            {
                if (*Wall == 5 || *Wall == 6)
                {
                    if (mX != 0)
                    {
                        *Wall = mX;
                        *AcLock = 0;
                    }
                    
                }
                else if (mZ != 0)
                {
                    *Wall = mZ;
                *AcLock = 0;
                }
                
            }
            
            // The position passed to HitWallPlus is a by-value copy taken after the clamping
            // above.
            HitWallPlus(*vPos, fRot, Wall, HW_Rot, Fly);
        }
    
    /// <summary>
    /// Moves along a sine arc. hpl = sin(*HW_Rot in degrees, via π/180) * plus is added to Y, and
    /// twice hpl times Hou is added to Z; the angle then advances by pAng. For example, HW_Rot 90,
    /// plus 0.4 and Hou -1 add 0.4 to Y and -0.8 to Z. The method returns 1 once the angle has
    /// passed 180.
    /// </summary>
    static public unsafe short Enemy_Action(D3DXVECTOR3 *vFow, float *HW_Rot, short Hou, float plus, float pAng)
        {
            float hpl;
            short back = 0;
            hpl = (float)(sin((double)(*HW_Rot * 0.017453292F))) * plus;
            *(float *)((byte *)(vFow) + 4) += hpl;
            *(float *)((byte *)(vFow) + 8) += hpl * 2F * Hou;
            *HW_Rot += pAng;
            if (*HW_Rot > 180F)
            {
                back = 1;
            }
            
            return (back);
        }
    
    /// <summary>
    /// Sets the height rather than adding to it. Over 0 to 180 degrees it therefore rises to yp at
    /// 90 and comes back to 0, and the angle then advances by rp.
    /// </summary>
    static public unsafe void Jumping(float *fy, float *HW_Rot, float yp, float rp)
        {
            *fy = (float)(sin((double)(*HW_Rot * 0.017453292F))) * yp;
            *HW_Rot += rp;
        }

    /// <summary>
    /// Has three phases. Action 0 is a single arc 0.7 high in 5-degree steps. Action 1 is a 0.6 arc
    /// that, past 180, hands over to action 2 starting at 100 degrees. Action 2 is a 0.45 arc in
    /// 10-degree steps. Ending phase 0 or 2 sets *eType to 1 and restarts at action 0 and angle 0,
    /// while other action values do nothing.
    /// </summary>
    static public unsafe void Enemy_Jump(float *fy, float *HW_Rot, short *eType, short *eAction)
        {
        var action = (int)(*eAction);
        
    switch (action) 
            {
            case 0:
                Jumping(fy, HW_Rot, 0.7F, 5F);
                if (*HW_Rot > 180F)
                {
                    *eType = 1;
                    *eAction = 0;
                    *HW_Rot = 0F;
                }
                
                break;
            case 1:
                // Starting from 0, this phase needs 37 calls to pass 180 (5*37 = 185). Phase 2,
                // starting from 100, then needs 9 more calls (100 + 90 = 190).
                Jumping(fy, HW_Rot, 0.6F, 5F);
                if (*HW_Rot > 180F)
                {
                    *eAction = 2;
                    *HW_Rot = 100F;
                }
    
                break;
            case 2:
                Jumping(fy, HW_Rot, 0.45F, 10F);
                if (*HW_Rot > 180F)
                {
                    *eType = 1;
                    *eAction = 0;
                    *HW_Rot = 0F;
                }
                
                break;
            }
            
        }
    
    static public unsafe EXATHOLD *Exathold_Construct(EXATHOLD *a)
    {
        Vector3_Construct((D3DXVECTOR3 *)(a));
        
        return (a);
    }
    
    /// <summary>
    /// Computes b = a*f. All three products are evaluated before anything is written, so b may be
    /// a.
    /// </summary>
    static public unsafe D3DXVECTOR3 *Vector3_Scale(D3DXVECTOR3 *a, D3DXVECTOR3 *b, float f)
        {
            Vector3_Construct(b, *(float *)(a) * f, *(float *)((byte *)(a) + 4) * f, *(float *)((byte *)(a) + 8) * f);
            
            return (b);
        }
    
    /// <summary>
    /// Selects lpExp for 0 and lpGlobe for any other number, including negative ones.
    /// </summary>
    static public unsafe IDirect3DTexture9 *GetGlobeTex(short Num)
        {
            IDirect3DTexture9 *lpBuf;
            if (Num == 0)
            {
                lpBuf = lpExp;
            }
            else
            {
                lpBuf = lpGlobe;
            }
            
        return (lpBuf);
        }
    
    static public unsafe HOLE *Hole_Construct(HOLE *a)
    {
        Vector3_Construct((D3DXVECTOR3 *)(a));
        
        return (a);
    }
    
    static public short GetHoleFlg()
    {
    return (HoleFlg);
    }
    
    static public unsafe CLASH *Clash_Construct(CLASH *a)
    {
        Vector3_Construct((D3DXVECTOR3 *)(a));
        
        return (a);
    }
    
    static public unsafe D3DXCOLOR *Color_Construct(D3DXCOLOR *a)
    {
    
        return (a);
    }
    
    /// <summary>
    /// Unpacks a packed colour: alpha in bits 24-31, red in 16-23, green in 8-15 and blue in 0-7.
    /// Each byte is scaled by 1/255 and stored as r, g, b, a at offsets 0 to 12. For example,
    /// 0x80FF0000 gives r 1, g 0, b 0 and a 128/255 ≈ 0.502.
    /// </summary>
    static public unsafe D3DXCOLOR *Color_Construct(D3DXCOLOR *a, uint argb)
    {
        float scale = 0.003921569F;
        *(float *)(a) = scale * (byte)(argb >> 16);
    *(float *)((byte *)(a) + 4) = scale * (byte)(argb >> 8);
    *(float *)((byte *)(a) + 8) = scale * (byte)(argb);
    *(float *)((byte *)(a) + 12) = scale * (byte)(argb >> 24);

    return (a);
    }
    
    /// <summary>
    /// The inverse of the packing constructor. Each channel is clamped to 0..1, scaled by 255 and
    /// rounded by adding 0.5 before truncation, then packed with alpha high and blue low. For
    /// example, r 0.5 becomes 128, a 1.2 becomes 255 and g -0.1 becomes 0.
    /// </summary>
    static public unsafe uint Color_ToArgb(D3DXCOLOR *a)
    {
        uint argb = 0;
        uint a4 = 0;
        uint a3 = 0;
        uint a2 = 0;
        uint a1 = 0;

        if (*(float *)(a) >= 1F)
            {
                a1 = 255;
            }
            else
            {
                if (*(float *)(a) <= 0F)
                {
                    a1 = 0;
                }
                else
                {
                    a1 = (uint)(*(float *)(a) * 255F + 0.5F);
                }
                
            }
            
        if (*(float *)((byte *)(a) + 4) >= 1F)
            {
                a2 = 255;
            }
            else
            {
                if (*(float *)((byte *)(a) + 4) <= 0F)
                {
                    a2 = 0;
                }
                else
                {
                    a2 = (uint)(*(float *)((byte *)(a) + 4) * 255F + 0.5F);
                }
                
            }
            
        if (*(float *)((byte *)(a) + 8) >= 1F)
            {
                a3 = 255;
            }
            else
            {
                if (*(float *)((byte *)(a) + 8) <= 0F)
                {
                    a3 = 0;
                }
                else
                {
                    a3 = (uint)(*(float *)((byte *)(a) + 8) * 255F + 0.5F);
                }
                
            }
            
        if (*(float *)((byte *)(a) + 12) >= 1F)
            {
                a4 = 255;
            }
            else
            {
                if (*(float *)((byte *)(a) + 12) <= 0F)
                {
                    a4 = 0;
                }
                else
                {
                    a4 = (uint)(*(float *)((byte *)(a) + 12) * 255F + 0.5F);
                }
                
            }
            
        argb = a4 << 24 | a1 << 16 | a2 << 8 | a3;

        return (argb);
    }
    
    /// <summary>
    /// Values below 0.002 are ignored and the old density is kept. 0.002 is also the floor that
    /// UpDateFog works down to.
    /// </summary>
    static public void SetDensity(float Sight)
    {
        if (Sight < 0.002F)
        {
            return ;
        }
    
        Density = Sight;
    }
    
    /// <summary>
    /// Each call thins the fog by 0.00001 and sets SightLen = 150 - (Density - 0.002)*1500. A
    /// density of 0.012 thus gives about 135, and each further call adds about 0.015 to SightLen.
    /// </summary>
    static public void UpDateFog()
        {
            if (Density == 0.002F)
            {
                return ;
            }
    
            Density -= 1E-05F;
            SightLen = 150F - ((Density - 0.002F) * 7500F * 0.2F);
            // At the floor, the density is pinned to exactly 0.002 and the sight length to 150.
            // That lets the equality check at the top stop any further updates.
            if (Density <= 0.002F)
            {
                Density = 0.002F;
                SightLen = 150F;
            }
            
        }
    
    static public float GetSightLen()
    {
        return (SightLen);
    }
    
    static public unsafe LASER *Laser_Construct(LASER *a)
    {
        Vector3_Construct((D3DXVECTOR3 *)(a));
        
        return (a);
    }
    
    /// <summary>
    /// Copies the four floats in order (r, g, b, a).
    /// </summary>
    static public unsafe D3DXCOLOR *Color_Construct(D3DXCOLOR *a, _D3DCOLORVALUE *c)
    {
        *(float *)(a) = *(float *)(c);
        *(float *)((byte *)(a) + 4) = *(float *)((byte *)(c) + 4);
        *(float *)((byte *)(a) + 8) = *(float *)((byte *)(c) + 8);
        *(float *)((byte *)(a) + 12) = *(float *)((byte *)(c) + 12);
    
        return (a);
    }
    
    /// <summary>
    /// Returns the same address reinterpreted, so writes through the result change this colour.
    /// </summary>
    static public unsafe _D3DCOLORVALUE *Color_ToColorValue(D3DXCOLOR *a)
    {
        return ((_D3DCOLORVALUE *)(a));
    }
    
    static public void SetDammaged(short Dam)
    {
        sDammed = Dam;
    }
    
    static public unsafe D3DXVECTOR2 *Vector2_AddAssign(D3DXVECTOR2 *a, D3DXVECTOR2 *v)
        {
            *(float *)(a) = *(float *)(a) + *(float *)(v);
            *(float *)((byte *)(a) + 4) = *(float *)((byte *)(a) + 4) + *(float *)((byte *)(v) + 4);
            
            return (a);
        }
    
    /// <summary>
    /// Layout: two-float vectors at 0, 16 and 24. Init fills the shorts at 8 and 10 and an int at
    /// 32, and bytes 12 to 15 are not touched.
    /// </summary>
    static public unsafe POW *Pow_Construct(POW *a)
    {
        Vector2_Construct((D3DXVECTOR2 *)(a));
        Vector2_Construct((D3DXVECTOR2 *)((byte *)(a) + 16));
        Vector2_Construct((D3DXVECTOR2 *)((byte *)(a) + 24));
        
        return (a);
    }
    
    /// <summary>
    /// Each of the first two floats takes one of 0, 1, 2, 3 or 4 and is negated half the time. The
    /// pair at 16 gets 0.05 to 0.145 in 0.005 steps, and the pair at 24 gets growth factors of
    /// 1.001 to 1.004. The short at 10 starts at 255, the one at 8 at 100 to 254, and the int at 32
    /// at 0.
    /// </summary>
    static public unsafe void Init(POW *pow)
        {
            *((float *)(pow)) = rand() % 5 * 10 * 0.1F;
            *(float *)((byte *)(pow) + 4) = rand() % 5 * 10 * 0.1F;
            if (rand() % 2 == 0)
            {
            *(float *)(pow) *= -1F;
            }
            
            if (rand() % 2 == 0)
            {
            *(float *)((byte *)(pow) + 4) *= -1F;
            }
            
        *(float *)((byte *)(pow) + 16) = (rand() % 20 + 10) * 0.005F;
            *(float *)((byte *)(pow) + 20) = (rand() % 20 + 10) * 0.005F;
        *(float *)((byte *)(pow) + 24) = (rand() % 4 + 1) * 0.001F + 1F;
            *(float *)((byte *)(pow) + 28) = (rand() % 4 + 1) * 0.001F + 1F;
            *(short *)((byte *)(pow) + 10) = 255;
            *(int *)((byte *)(pow) + 32) = 0;
            *(short *)((byte *)(pow) + 8) = (short)(rand() % 155 + 100);
        }
    
    /// <summary>
    /// Compounds the pair at 16 by the factors at 24 on every call; with a factor of 1.004, 100
    /// calls multiply the value by about 1.49.
    /// </summary>
    static public unsafe void Accel(POW *pow)
        {
            *(float *)((byte *)(pow) + 16) *= *(float *)((byte *)(pow) + 24);
            *(float *)((byte *)(pow) + 20) *= *(float *)((byte *)(pow) + 28);
        }
    
    /// <summary>
    /// Growth is applied before PowMove, so the move already uses this call's larger values. The
    /// bool returned is PowMove's.
    /// </summary>
    static public unsafe bool Update(POW *pow)
        {
            Accel(pow);
            return (PowMove(pow));
        }
    
    static public unsafe RING *Ring_Construct(RING *a)
    {
        Vector3_Construct((D3DXVECTOR3 *)(a));
    
        return (a);
    }
    
    static public unsafe CSMOKE *CSmoke_Construct(CSMOKE *a)
    {
        Vector3_Construct((D3DXVECTOR3 *)(a));
    
        return (a);
    }
    
    /// <summary>
    /// Moves the plain smoke before the second kind of smoke on every call.
    /// </summary>
    static public void Smoking()
    {
        Smoke_Move();
        CSmoke_Move();
    }
    
    static public unsafe MAPOBJ *MapObj_Construct(MAPOBJ *a)
    {
        Vector3_Construct((D3DXVECTOR3 *)(a));
    
        return (a);
    }
    
    static public unsafe MAPCHIP *MapChip_Construct(MAPCHIP *a)
    {
        Vector3_Construct((D3DXVECTOR3 *)(a));
    
        return (a);
    }
    
    /// <summary>
    /// The stage's ray routine, chosen by NowPlaying, receives the position by value, the heading
    /// and the height pointer. When it returns one of the listed types (1 or 2 on stage 1, 1 to 3
    /// on stage 2, 1 on stage 3), the last X and Z step held in vFow is undone and both components
    /// are zeroed. Y is never adjusted here, and other NowPlaying values do nothing.
    /// </summary>
    static public unsafe void Map_Ray_Jiki(D3DXVECTOR3 *vPos, float fRot, float *G_Height, D3DXVECTOR3 *vFow)
        {
        short type = 0;
            if (NowPlaying == 1)
            {
                type = St1_Ray_Jiki(*vPos, fRot, G_Height);
                if (type == 1 || type == 2)
                {
                    *((float *)(vPos)) -= *((float *)(vFow));
                    *(float *)((byte *)(vPos) + 8) -= *(float *)((byte *)(vFow) + 8);
                    *(float *)((byte *)(vFow) + 8) = 0F;
                    *(float *)(vFow) = 0F;
                }
                
            }
            else if (NowPlaying == 2)
            {
                type = St2_Ray_Jiki(*vPos, fRot, G_Height);
                switch (type)
                {
                    case 2:
                    case 1:
                    case 3:
                        *((float *)(vPos)) -= *((float *)(vFow));
                    *(float *)((byte *)(vPos) + 8) -= *(float *)((byte *)(vFow) + 8);
                    *(float *)((byte *)(vFow) + 8) = 0F;
                    *(float *)(vFow) = 0F;
                        break;
                    default:
                        break;
                }
                
            }
            else if (NowPlaying == 3)
            {
                type = St3_Ray_Jiki(*vPos, fRot, G_Height);
                if (type == 1)
                {
                    *((float *)(vPos)) -= *((float *)(vFow));
                    *(float *)((byte *)(vPos) + 8) -= *(float *)((byte *)(vFow) + 8);
                    *(float *)((byte *)(vFow) + 8) = 0F;
                    *(float *)(vFow) = 0F;
                }
                
            }
            
        }
    
    /// <summary>
    /// Mode 6 cancels any fade immediately. Any other mode starts only when no fade is running, or
    /// when mode 4 is requested during mode 5. Every other request made during a fade is dropped,
    /// and so is its colour.
    /// </summary>
    static public void SetFade(short Mode, short Color)
    {
        if (Mode == 6)
            {
                UseFade = 0;
                return ;
            }

    if (UseFade == 0 || (UseFade == 5 && Mode == 4))
            {
                UseFade = Mode;
                FColor = Color;
            }
        }
    
    /// <summary>
    /// Switches on UseFade - 1. Modes 1 to 3 pin FAlpha at 200, 255 or 155 on every call. Mode 4
    /// lowers it by 2 per call and ends the fade below 0; from 255 that takes 128 calls. Mode 5
    /// raises it by 2 and, once it is clamped at 255, returns 1 on every call while UseFade stays
    /// 5.
    /// </summary>
    static public short Fade()
        {
            short ret = 0;
        switch (UseFade - 1)
            {
            case 0:
                    FAlpha = 200;
                    break;
            case 1:
                    FAlpha = 255;
                    break;
            case 2:
                    FAlpha = 155;
                    break;
            case 3:
                    FAlpha -= 2;
                    if (FAlpha < 0)
                    {
                        FAlpha = 0;
                        UseFade = 0;
                    }
                    break;
            case 4:
                    FAlpha += 2;
                    if (FAlpha > 255)
                    {
                        FAlpha = 255;
                        ret = 1;
                    }
                    break;
            }
    return ret;
    }

    /// <summary>
    /// mmioOpenA opens the file, then ReadMMIO fills *ppwfxInfo and *pckInRIFF. A null handle
    /// returns a negative HRESULT at once. If ReadMMIO fails, the handle is closed before its code
    /// is returned, so *phmmioIn is written only on success.
    /// </summary>
    static public unsafe int WaveOpenFile(sbyte *strFileName, HMMIO__ **phmmioIn, tWAVEFORMATEX **ppwfxInfo, _MMCKINFO *pckInRIFF)
        {
            HMMIO__ *hmmioIn = (HMMIO__ *)(0);
            hmmioIn = mmioOpenA(strFileName, (_MMIOINFO *)(0), 65536);
            if (!(0 != (int)(hmmioIn)))
            {
            return (-2147467259);
            }
            

            int hr = ReadMMIO(hmmioIn, pckInRIFF, ppwfxInfo);
            if (hr < 0)
            {
                mmioClose(hmmioIn, 0);
            return (hr);
            }
            
            *phmmioIn = hmmioIn;

        return (0);
        }
    
    /// <summary>
    /// Seeks to the RIFF chunk's data offset (the int at +12) plus 4, then descends within that
    /// RIFF using the chunk id stored into pckIn first. mmioDescend reads that id, so it has to be
    /// set before the call. Both failures return the same negative HRESULT.
    /// </summary>
    static public unsafe int WaveStartDataRead(HMMIO__ **phmmioIn, _MMCKINFO *pckIn, _MMCKINFO *pckInRIFF)
        {
            if (-1 == mmioSeek(*phmmioIn, *(int *)((byte *)(pckInRIFF) + 12) + 4, 0))
            {
                        return (-2147467259);
            }
            
        *(int *)(pckIn) = 1635017060;
            if (0 != mmioDescend(*phmmioIn, pckIn, pckInRIFF, 16))
            {
                return (-2147467259);
            }
            
            return (0);
        }
    
    /// <summary>
    /// The format pointer at 0 and the handle at 4 start at zero, which Open, Close and Destruct
    /// test or overwrite.
    /// </summary>
    static public unsafe CWaveSoundRead *WaveSoundRead_Construct(CWaveSoundRead *a)
        {
            *(int *)(a) = 0;
            *(int *)((byte *)(a) + 4) = 0;
            return (a);
        }
    
    /// <summary>
    /// Closes the file before freeing the format block, and zeroes the pointer afterwards so a
    /// repeated destruct does not delete it twice.
    /// </summary>
    static public unsafe void WaveSoundRead_Destruct(CWaveSoundRead *a)
        {
            WaveSoundRead_Close(a);
            if (*(int *)(a) != 0)
            {
                delete(*(void **)(a));
                *(int *)(a) = 0;
            }
            
        }
    
    /// <summary>
    /// Frees any format block and closes any file from a previous open before reopening, so the
    /// same reader can load several files in turn. The layout used is format pointer at 0, handle
    /// at 4, data chunk at 8 and RIFF chunk at 28.
    /// </summary>
    static public unsafe int WaveSoundRead_Open(CWaveSoundRead *a, sbyte *strFilename)
        {
            if (*(int *)(a) != 0)
            {
                delete(*(void **)(a));
            *(int *)(a) = 0;
            }
            
            WaveSoundRead_Close(a);
        int hr = WaveOpenFile(strFilename, (HMMIO__ **)((byte *)(a) + 4), (tWAVEFORMATEX **)(a), (_MMCKINFO *)((byte *)(a) + 28));
            if (hr < 0)
            {
                        return (hr);
            }
            
            // Leaves the reader positioned at the data chunk, so the first Read returns sample
            // data; a failure here comes back as Open's result.
            hr = WaveSoundRead_Reset(a);
            if (hr < 0)
            {
                return (hr);
            }
            
            return (hr);
        }
    
    /// <summary>
    /// Re-seeks from the stored RIFF chunk, so calling it after reads starts the data chunk over
    /// from its beginning.
    /// </summary>
    static public unsafe int WaveSoundRead_Reset(CWaveSoundRead *a)
    {
    return (WaveStartDataRead((HMMIO__ **)((byte *)(a) + 4), (_MMCKINFO *)((byte *)(a) + 8), (_MMCKINFO *)((byte *)(a) + 28)));
    }
    
    /// <summary>
    /// Reads from the open handle through the data chunk info at +8, which Reset filled; the
    /// caller's buffer and size pointers are passed straight through.
    /// </summary>
    static public unsafe int WaveSoundRead_Read(CWaveSoundRead *a, uint nSizeToRead, byte *pbData, uint *pnSizeRead)
    {
    return (WaveReadFile(*(HMMIO__ **)((byte *)(a) + 4), nSizeToRead, pbData, (_MMCKINFO *)((byte *)(a) + 8), pnSizeRead));
    }
    
    /// <summary>
    /// Zeroes the handle after closing, so a later Open or Destruct does not reuse a stale handle.
    /// </summary>
    static public unsafe int WaveSoundRead_Close(CWaveSoundRead *a)
        {
            mmioClose(*(HMMIO__ **)((byte *)(a) + 4), 0);
            *(int *)((byte *)(a) + 4) = 0;
        return (0);
        }
    
    static public unsafe float *Matrix_ToFloats(D3DXMATRIX *a)
    {
        return ((float *)(a));
    }
    
    /// <summary>
    /// Over-allocates by 16 and advances to the next 16-byte boundary, storing the shift in the
    /// byte just before the returned pointer. A block that is already aligned still shifts a full
    /// 16, which guarantees room for that byte. For example, a block at 0x1008 gives a shift of 8,
    /// returns 0x1010, and stores 8 at 0x100F; a failed allocation is returned as null.
    /// </summary>
    static public unsafe void *AlignedNew(uint size)
        {
        byte *mem = (byte *)(@new(size + 16));
        if (mem != null)
            {
            byte ofs = (byte)(16 - ((int)(mem) & 15));
                mem += ofs;
                *(mem - 1) = ofs;
            }
            
            return (mem);
        }
    
    /// <summary>
    /// Only frees pointers returned by AlignedNew: it reads the shift byte just before the pointer to
    /// find the real block start, so passing any other pointer frees the wrong address. Null is
    /// ignored.
    /// </summary>
    static public unsafe void AlignedDelete(void *p)
    {
        if (p != null)
            {
        // Subtracting the stored shift undoes AlignedNew: 0x1010 minus 8 gives back 0x1008, the
        // address that @new returned.
        var block = (byte *)(p) - *((byte *)(p) - 1);
                delete(block);
            }
            
        }
    
    static public unsafe _D3DXMATRIXA16 *MatrixA16_Assign(_D3DXMATRIXA16 *a, D3DXMATRIX *m)
        {
            // Copies all 64 bytes, that is the 16 floats, so the aligned copy matches the source
            // bit for bit.
            memcpy(a, m, 64);
            
            return (a);
        }
    
    static public unsafe D3DXCOLOR *Color_Construct(D3DXCOLOR *d, float r, float g, float b, float a)
    {
        *(float *)(d) = r;
        *(float *)((byte *)(d) + 4) = g;
        *(float *)((byte *)(d) + 8) = b;
        *(float *)((byte *)(d) + 12) = a;
    
        return (d);
    }
    
    /// <summary>
    /// Sums all four channels with no clamping, so values can go above 1; Color_ToArgb clamps them
    /// when packing.
    /// </summary>
    static public unsafe D3DXCOLOR *Color_AddAssign(D3DXCOLOR *a, D3DXCOLOR *c)
        {
            *(float *)(a) = *(float *)(a) + *(float *)(c);
            *(float *)((byte *)(a) + 4) = *(float *)((byte *)(a) + 4) + *(float *)((byte *)(c) + 4);
            *(float *)((byte *)(a) + 8) = *(float *)((byte *)(a) + 8) + *(float *)((byte *)(c) + 8);
            *(float *)((byte *)(a) + 12) = *(float *)((byte *)(a) + 12) + *(float *)((byte *)(c) + 12);
            
            return (a);
        }
    
    /// <summary>
    /// A per-channel product including alpha: (1, 0.5, 0.2, 1) times (0.5, 0.5, 1, 0.5) gives (0.5,
    /// 0.25, 0.2, 0.5).
    /// </summary>
    static public unsafe D3DXCOLOR *D3DXColorModulate(D3DXCOLOR *pOut, D3DXCOLOR *pC1, D3DXCOLOR *pC2)
    {
        *(float *)(pOut) = *(float *)(pC1) * (*(float *)(pC2));
        *(float *)((byte *)(pOut) + 4) = *(float *)((byte *)(pC1) + 4) * *(float *)((byte *)(pC2) + 4);
        *(float *)((byte *)(pOut) + 8) = *(float *)((byte *)(pC1) + 8) * *(float *)((byte *)(pC2) + 8);
        *(float *)((byte *)(pOut) + 12) = *(float *)((byte *)(pC1) + 12) * *(float *)((byte *)(pC2) + 12);

        return (pOut);
    }
    
    static public unsafe ID3DXAllocateHierarchy *AllocateHierarchy_Construct(ID3DXAllocateHierarchy *a)
    {
    
        return (a);
    }
    
    /// <summary>
    /// Copies a NUL-terminated name into a new block of strlen + 1 bytes, so the terminator comes
    /// along; "Bone" takes 5 bytes. A null name gives a null copy and success. A failed allocation
    /// returns a negative HRESULT with *pNewName null.
    /// </summary>
    static public unsafe int AllocateName(sbyte *Name, sbyte **pNewName)
        {
            if (Name !=  null)
            {
            uint len = strlen(Name) + 1;
                *pNewName = (sbyte *)(@new(len));
                if (*pNewName == null)
                {
            return (-2147024882);
                }
                
                memcpy(*pNewName, Name, len);
            }
            else
            {
                *pNewName = null;
            }
            
            return (0);
        }
    
    static public unsafe D3DXFRAME_DERIVED *FrameDerived_Construct(D3DXFRAME_DERIVED *a)
    {
        // The base frame comes first, so a derived frame can be passed wherever a frame is
        // expected; its combined matrix sits at +80.
        Frame_Construct((_D3DXFRAME *)(a));
        MatrixA16_Construct((_D3DXMATRIXA16 *)((byte *)(a) + 80));
    
        return (a);
    }
    
    static public unsafe _D3DXFRAME *Frame_Construct(_D3DXFRAME *a)
    {
        // The frame's name pointer occupies offset 0 and its local matrix starts at 4.
        Matrix_Construct((D3DXMATRIX *)((byte *)(a) + 4));
    
        return (a);
    }
    
    /// <summary>
    /// Frees the name at offset 0 and then the frame block itself, both through delete. Siblings
    /// and children are not visited here. Setting pFrameToFree to null changes only the local copy,
    /// not the caller's pointer.
    /// </summary>
    static public unsafe int DestroyFrame(CAllocateHierarchy *a, _D3DXFRAME *pFrameToFree)
        {
            if (*(int *)(pFrameToFree) != 0)
            {
            delete(*(void **)(pFrameToFree));
            *(int *)(pFrameToFree) = 0;
            }
            
            if (pFrameToFree != null)
            {
            delete(pFrameToFree);
            pFrameToFree = null;
            }
            
            return (0);
        }
    
    /// <summary>
    /// Clears the root frame pointer and the other handle fields, and sets the skinning method at
    /// +324 to 0. Because SkinMesh_SetSkinningMethod only rebuilds on a change, the first non-zero
    /// method always triggers a rebuild.
    /// </summary>
    static public unsafe CSkinMesh9 *SkinMesh_Construct(CSkinMesh9 *a)
    {
        // The aligned matrix at +368 is left unset. The root frame pointer at 0 and the skinning
        // method at +324 start at 0.
        MatrixA16_Construct((_D3DXMATRIXA16 *)((byte *)(a) + 368));
        *(int *)(a) = 0;
        *(int *)((byte *)(a) + 352) = 0;
        *(int *)((byte *)(a) + 324) = 0;
        *(int *)((byte *)(a) + 328) = 0;
        *(int *)((byte *)(a) + 332) = 0;
        for (int i = 0; i < 4; i += 1)
            {
            *(int *)((byte *)(a) + 336 + i * 4) = 0;
            }
            
        return (a);
    }
    
    static public unsafe void SkinMesh_Destruct(CSkinMesh9 *a)
        {
            SkinMesh_Free(a);
        }
    
    /// <summary>
    /// Walks the frame tree depth first using the frame layout: container at +68, sibling at +72,
    /// first child at +76. Only the first container of each frame is passed on. The first negative
    /// HRESULT stops the walk and is returned.
    /// </summary>
    static public unsafe int SkinMesh_SetupBones(CSkinMesh9 *a, _D3DXFRAME *pFrame)
        {
            int hr = 0;
            
            if (*(int *)((byte *)(pFrame) + 68) != 0)
            {
                hr = SkinMesh_SetupContainerBones(a, *(_D3DXMESHCONTAINER **)((byte *)(pFrame) + 68));
                if (hr < 0)
                {
                    return (hr);
                }
                
            }
            
            if (*(int *)((byte *)(pFrame) + 72) != 0)
            {
                hr = SkinMesh_SetupBones(a, *(_D3DXFRAME **)((byte *)(pFrame) + 72));
                if (hr < 0)
                {
                    return (hr);
                }
                
            }
            
            if (*(int *)((byte *)(pFrame) + 76) != 0)
            {
                hr = SkinMesh_SetupBones(a, *(_D3DXFRAME **)((byte *)(pFrame) + 76));
                if (hr < 0)
                {
                    return (hr);
                }
                
            }
            
            return (0);
        }
    
    /// <summary>
    /// Calls SkinMesh_DrawMeshContainer for each mesh container linked at this frame, then repeats
    /// for siblings and children.
    /// </summary>
    static public unsafe void SkinMesh_DrawFrame(CSkinMesh9 *a, _D3DXFRAME *pFrame)
        {
            // Follows the container list through the next pointer at +32, so every container of
            // the frame is drawn, not just the first one.
            for (_D3DXMESHCONTAINER *Container = *(_D3DXMESHCONTAINER **)((byte *)(pFrame) + 68); Container != null; Container = *(_D3DXMESHCONTAINER **)((byte *)(Container) + 32))
            {
                SkinMesh_DrawMeshContainer(a, Container, pFrame);
            }
            
            if (*(int *)((byte *)(pFrame) + 72) != 0)
            {
                SkinMesh_DrawFrame(a, *(_D3DXFRAME **)((byte *)(pFrame) + 72));
            }
            
            if (*(int *)((byte *)(pFrame) + 76) != 0)
            {
                SkinMesh_DrawFrame(a, *(_D3DXFRAME **)((byte *)(pFrame) + 76));
            }
            
        }
    
    /// <summary>
    /// Sets the combined matrix at +80 to the local matrix at +4 times the parent's combined
    /// matrix, or to a copy of the local matrix at the root. For example, a child translated 2
    /// along X under a parent translated 5 ends up at 7.
    /// </summary>
    static public unsafe void SkinMesh_UpdateFrameMatrices(CSkinMesh9 *a, _D3DXFRAME *pFrameBase, D3DXMATRIX *pParentMatrix)
        {
            D3DXFRAME_DERIVED *pFrame = (D3DXFRAME_DERIVED *)(pFrameBase);
            if (pParentMatrix != null)
            {
                D3DXMatrixMultiply((D3DXMATRIX *)((byte *)(pFrame) + 80), (D3DXMATRIX *)((byte *)(pFrame) + 4), pParentMatrix);
            }
            else
            {
                MatrixA16_Assign((_D3DXMATRIXA16 *)((byte *)(pFrame) + 80), (D3DXMATRIX *)((byte *)(pFrame) + 4));
            }
            
            if (*(int *)((byte *)(pFrame) + 72) != 0)
            {
                // Siblings receive the same parent matrix as this frame, while children receive
                // this frame's combined matrix. That matrix therefore has to be computed before
                // these calls.
                SkinMesh_UpdateFrameMatrices(a, *(_D3DXFRAME **)((byte *)(pFrame) + 72), pParentMatrix);
            }
            
            if (*(int *)((byte *)(pFrame) + 76) != 0)
            {
                SkinMesh_UpdateFrameMatrices(a, *(_D3DXFRAME **)((byte *)(pFrame) + 76), (D3DXMATRIX *)((byte *)(pFrame) + 80));
            }
            
        }

    /// <summary>
    /// Stores the method and, only when it changes and a root frame exists at offset 0, regenerates
    /// every skinned mesh. Setting the same value again does nothing, and hr stays 0 in every case.
    /// </summary>
    static public unsafe int SkinMesh_SetSkinningMethod(CSkinMesh9 *a, int method)
        {
            int hr = 0;
            if (*(int *)((byte *)(a) + 324) != method)
            {
                *(int *)((byte *)(a) + 324) = method;
                if (*(int *)(a) != 0)
                {
                    SkinMesh_UpdateSkinningMethod(a, *(_D3DXFRAME **)(a));
                }
            }

            return (hr);
        }
    
    /// <summary>
    /// Visits every container in each frame's list, following the same next pointer at +32 as
    /// SkinMesh_DrawFrame, and then the sibling and child frames.
    /// </summary>
    static public unsafe void SkinMesh_UpdateSkinningMethod(CSkinMesh9 *a, _D3DXFRAME *pFrameBase)
        {
            D3DXFRAME_DERIVED *pFrame = (D3DXFRAME_DERIVED *)(pFrameBase);
            for (D3DXMESHCONTAINER_DERIVED *pContainer = *(D3DXMESHCONTAINER_DERIVED **)((byte *)(pFrame) + 68); pContainer != null; pContainer = *(D3DXMESHCONTAINER_DERIVED **)((byte *)(pContainer) + 32))
            {
                SkinMesh_GenerateSkinnedMesh(a, pContainer);
            }
            
            if (*(int *)((byte *)(pFrame) + 72) != 0)
            {
                SkinMesh_UpdateSkinningMethod(a, *(_D3DXFRAME **)((byte *)(pFrame) + 72));
            }
            
            if (*(int *)((byte *)(pFrame) + 76) != 0)
            {
                SkinMesh_UpdateSkinningMethod(a, *(_D3DXFRAME **)((byte *)(pFrame) + 76));
            }
            
        }
    
    /// <summary>
    /// A width or height of 0 becomes -1, which the uint cast passes as uint.MaxValue. The texture
    /// has one mip level and lives in the managed pool, and Color is given as the colour key. The
    /// HRESULT is not returned to the caller.
    /// </summary>
    static public unsafe void LoadText(IDirect3DTexture9 **lpTex, sbyte *fname, int W, int H, uint Color)
        {
            if (W == 0)
            {
            W = -1;
            }
            
            if (H == 0)
            {
            H = -1;
            }
            
            D3DXCreateTextureFromFileExA(GetDevice(), fname, (uint)(W), (uint)(H), 1, 0, (int)_D3DFORMAT.D3DFMT_UNKNOWN, (int)_D3DPOOL.D3DPOOL_MANAGED, 1, uint.MaxValue, Color, null, null, lpTex);
        }
    
    /// <summary>
    /// Forces A8R8G8B8 in the managed pool with no colour key, so alpha comes only from the file's
    /// own pixels.
    /// </summary>
    static public unsafe void LoadText2(IDirect3DTexture9 **lpTex, sbyte *fname)
        {
            D3DXCreateTextureFromFileExA(GetDevice(), fname, 0, 0, 0, 0, (int)_D3DFORMAT.D3DFMT_A8R8G8B8, (int)_D3DPOOL.D3DPOOL_MANAGED, 3, 3, 0, null, null, lpTex);
        }
    
    static public void SetAttackRot(float fRot)
    {
        AtRot = fRot;
    }
    
    /// <summary>
    /// Adds the kunai hit count to 5 if the laser also hits; 2 kunai hits plus a laser hit return
    /// 7.
    /// </summary>
    static public short GetWeaponHits(D3DXVECTOR3 vPos, float fSize)
        {
            short hit = 0;
            hit += HitKunai(vPos, fSize);
            if (HitLaser(vPos, fSize) != 0)
            {
            hit += 5;
            }
            
            return (hit);
        }
    
    /// <summary>
    /// Computes b = a - v. The differences are evaluated before anything is written, so b may be
    /// the same as a or v.
    /// </summary>
    static public unsafe D3DXVECTOR3 *Vector3_Sub(D3DXVECTOR3 *a, D3DXVECTOR3 *b, D3DXVECTOR3 *v)
        {
            Vector3_Construct(b, *(float *)(a) - *(float *)(v), *(float *)((byte *)(a) + 4) - *(float *)((byte *)(v) + 4), *(float *)((byte *)(a) + 8) - *(float *)((byte *)(v) + 8));
            
            return (b);
        }
    
    /// <summary>
    /// Layout: vectors at 0 and 12, then an object block at 24.
    /// </summary>
    static public unsafe DENCHI *Denchi_Construct(DENCHI *a)
    {
        Vector3_Construct((D3DXVECTOR3 *)(a));
        Vector3_Construct((D3DXVECTOR3 *)((byte *)(a) + 12));
        Objs_Construct((_OBJS *)((byte *)(a) + 24));
        return (a);
    }
    
    /// <summary>
    /// Steps the float at +64 + R*4 by Move toward Lock. R 0 to 2 address 64 to 72, and R 19
    /// reaches 140. On overshoot the value is clamped to Lock and *Next is left alone. Any step
    /// that ends on or short of Lock, or a Move of 0, clears *Next. For example, 20 plus 5 with
    /// Lock 23 becomes 23 with *Next kept, while 10 plus 5 becomes 15 and clears it.
    /// </summary>
    static public unsafe void Move_Part(_OBJS *mPart, short R, float Move, float Lock, short *Next)
        {
            if (*(float *)((byte *)(mPart) + 64 + R * 4) == Lock)
            {
            return ;
            }

            *(float *)((byte *)(mPart) + 64 + R * 4) += Move;
            if (Move > 0F)
            {
                if (*(float *)((byte *)(mPart) + 64 + R * 4) > Lock)
                {
                *(float *)((byte *)(mPart) + 64 + R * 4) = Lock;
                return ;
                }

            }
            else if (Move < 0F)
            {
                if (*(float *)((byte *)(mPart) + 64 + R * 4) < Lock)
                {
                *(float *)((byte *)(mPart) + 64 + R * 4) = Lock;
                return ;
                }

            }

            *Next = 0;
        }
    
    /// <summary>
    /// Zeroes the body's three triples at 64, 140 and 216. It then loads fixed arm poses for weapon
    /// numbers 1 to 4, and any other number leaves the arms as they were.
    /// </summary>
    static public unsafe void Kaku_Init(short Weapon_No, _OBJS *mBody, _OBJS *mR_arm, _OBJS *mL_arm)
        {
            *(float *)((byte *)(mBody) + 72) = 0F;
            *(float *)((byte *)(mBody) + 68) = 0F;
            *(float *)((byte *)(mBody) + 64) = 0F;
            *(float *)((byte *)(mBody) + 140) = 0F;
            *(float *)((byte *)(mBody) + 144) = 0F;
            *(float *)((byte *)(mBody) + 148) = 0F;
        *(float *)((byte *)(mBody) + 216) = 0;
            *(float *)((byte *)(mBody) + 220) = 0F;
            *(float *)((byte *)(mBody) + 224) = 0F;
            switch (Weapon_No)
            {
                case 1:
                    *(float *)((byte *)(mR_arm) + 64) = 23F;
                    *(float *)((byte *)(mR_arm) + 68) = 0F;
                    *(float *)((byte *)(mR_arm) + 72) = 0F;
                    *(float *)((byte *)(mR_arm) + 140) = 96F;
                    *(float *)((byte *)(mR_arm) + 144) = 0F;
                    *(float *)((byte *)(mR_arm) + 148) = 0F;
                    *(float *)((byte *)(mR_arm) + 216) = 0F;
                    *(float *)((byte *)(mR_arm) + 220) = 0F;
                    *(float *)((byte *)(mR_arm) + 224) = 0F;
                    *(float *)((byte *)(mL_arm) + 64) = 23F;
                    *(float *)((byte *)(mL_arm) + 68) = 0F;
                    *(float *)((byte *)(mL_arm) + 72) = 0F;
                    *(float *)((byte *)(mL_arm) + 140) = 62F;
                    *(float *)((byte *)(mL_arm) + 144) = 0F;
                    *(float *)((byte *)(mL_arm) + 148) = 0F;
                    *(float *)((byte *)(mL_arm) + 216) = 0F;
                    *(float *)((byte *)(mL_arm) + 220) = 0F;
                    *(float *)((byte *)(mL_arm) + 224) = 0F;
                    break;
                case 2:
                    *(float *)((byte *)(mR_arm) + 64) = 70F;
                    *(float *)((byte *)(mR_arm) + 68) = 8F;
                    *(float *)((byte *)(mR_arm) + 72) = 10F;
                    *(float *)((byte *)(mR_arm) + 140) = 9F;
                    *(float *)((byte *)(mR_arm) + 144) = 9F;
                    *(float *)((byte *)(mR_arm) + 148) = 16F;
                    *(float *)((byte *)(mR_arm) + 216) = 0F;
                    *(float *)((byte *)(mR_arm) + 220) = 19F;
                    *(float *)((byte *)(mR_arm) + 224) = 0F;
                    *(float *)((byte *)(mL_arm) + 64) = 76F;
                    *(float *)((byte *)(mL_arm) + 68) = 0F;
                    *(float *)((byte *)(mL_arm) + 72) = 4F;
                    *(float *)((byte *)(mL_arm) + 140) = 30F;
                    *(float *)((byte *)(mL_arm) + 144) = 10F;
                    *(float *)((byte *)(mL_arm) + 148) = -47F;
                    *(float *)((byte *)(mL_arm) + 216) = 0F;
                    *(float *)((byte *)(mL_arm) + 220) = 19F;
                    *(float *)((byte *)(mL_arm) + 224) = 0F;
                    break;
                // This pose is identical to weapon 1's except that the left arm's float at +216
                // becomes 55.
                case 3:
                    *(float *)((byte *)(mR_arm) + 64) = 23F;
                    *(float *)((byte *)(mR_arm) + 68) = 0F;
                    *(float *)((byte *)(mR_arm) + 72) = 0F;
                    *(float *)((byte *)(mR_arm) + 140) = 96F;
                    *(float *)((byte *)(mR_arm) + 144) = 0F;
                    *(float *)((byte *)(mR_arm) + 148) = 0F;
                    *(float *)((byte *)(mR_arm) + 216) = 0F;
                    *(float *)((byte *)(mR_arm) + 220) = 0F;
                    *(float *)((byte *)(mR_arm) + 224) = 0F;
                    *(float *)((byte *)(mL_arm) + 64) = 23F;
                    *(float *)((byte *)(mL_arm) + 68) = 0F;
                    *(float *)((byte *)(mL_arm) + 72) = 0F;
                    *(float *)((byte *)(mL_arm) + 140) = 62F;
                    *(float *)((byte *)(mL_arm) + 144) = 0F;
                    *(float *)((byte *)(mL_arm) + 148) = 0F;
                    *(float *)((byte *)(mL_arm) + 216) = 55F;
                    *(float *)((byte *)(mL_arm) + 220) = 0F;
                    *(float *)((byte *)(mL_arm) + 224) = 0F;
                    break;
                case 4:
                    *(float *)((byte *)(mR_arm) + 64) = 24F;
                    *(float *)((byte *)(mR_arm) + 68) = 23F;
                    *(float *)((byte *)(mR_arm) + 72) = 5F;
                    *(float *)((byte *)(mR_arm) + 140) = 55F;
                    *(float *)((byte *)(mR_arm) + 144) = 32F;
                    *(float *)((byte *)(mR_arm) + 148) = 354F;
                    *(float *)((byte *)(mR_arm) + 216) = 0F;
                    *(float *)((byte *)(mR_arm) + 220) = 0F;
                    *(float *)((byte *)(mR_arm) + 224) = 0F;
                    *(float *)((byte *)(mL_arm) + 64) = 86F;
                    *(float *)((byte *)(mL_arm) + 68) = 348F;
                    *(float *)((byte *)(mL_arm) + 72) = 345F;
                    *(float *)((byte *)(mL_arm) + 140) = 47F;
                    *(float *)((byte *)(mL_arm) + 144) = 17F;
                    *(float *)((byte *)(mL_arm) + 148) = 335F;
                    *(float *)((byte *)(mL_arm) + 216) = 0F;
                    *(float *)((byte *)(mL_arm) + 220) = 0F;
                    *(float *)((byte *)(mL_arm) + 224) = 0F;
                    break;
            }
            
        }

    static public unsafe NEEDLE *Needle_Construct(NEEDLE *a)
        {
            Vector3_Construct((D3DXVECTOR3 *)(a));
            Vector3_Construct((D3DXVECTOR3 *)((byte *)(a) + 12));
            
            return (a);
        }
    
    static public unsafe D3DXVECTOR3 *Vector3_SubAssign(D3DXVECTOR3 *a, D3DXVECTOR3 *v)
        {
            *(float *)(a) = *(float *)(a) - *(float *)(v);
            *(float *)((byte *)(a) + 4) = *(float *)((byte *)(a) + 4) - *(float *)((byte *)(v) + 4);
            *(float *)((byte *)(a) + 8) = *(float *)((byte *)(a) + 8) - *(float *)((byte *)(v) + 8);
            
            return (a);
        }
    
    /// <summary>
    /// The argument order differs from the other Vector3_Scale: here the output comes first, and a
    /// = f*v.
    /// </summary>
    static public unsafe D3DXVECTOR3 *Vector3_Scale(D3DXVECTOR3 *a, float f, D3DXVECTOR3 *v)
        {
            Vector3_Construct(a, f * *(float *)(v), f * *(float *)((byte *)(v) + 4), f * *(float *)((byte *)(v) + 8));
            
            return (a);
        }
    
    static public unsafe float *Vector3_ToFloats(D3DXVECTOR3 *a)
    {
        return ((float *)(a));
    }
    
    /// <summary>
    /// Clamps X into [fSize, 675 - fSize] and returns 3 for the low edge, 4 for the high edge and 0
    /// inside. With fSize 5, x 2 becomes 5 and returns 3, and x 672 becomes 670 and returns 4.
    /// These codes are what Enemy_HitWall stores as raw wall states.
    /// </summary>
    static public unsafe short MapCheckX(float *xPos, float fSize)
        {
            short c;
            if (*xPos < fSize)
            {
                *xPos = fSize;
                c = 3;
            }
            else if (*xPos > 675F - fSize)
            {
                *xPos = 675F - fSize;
                c = 4;
            }
            else
            {
                c = 0;
            }
            
            return (c);
        }
    
    /// <summary>
    /// Same rule as MapCheckX on Z, over [fSize, 755 - fSize], returning 5 for low and 6 for high.
    /// </summary>
    static public unsafe short MapCheckZ(float *zPos, float fSize)
        {
            short c;
            if (*zPos < fSize)
            {
                *zPos = fSize;
                c = 5;
            }
            else if (*zPos > 755F - fSize)
            {
                *zPos = 755F - fSize;
                c = 6;
            }
            else
            {
                c = 0;
            }
            
            return (c);
        }
    
    /// <summary>
    /// Beyond the X and Z clamps, Y is only capped from above per stage (450, 300, 450). It has no
    /// lower limit, and other NowPlaying values leave it alone.
    /// </summary>
    static public unsafe void MapCheckXYZ(D3DXVECTOR3 *vPos, float fSize)
        {
            MapCheckX((float *)(vPos), fSize);
            MapCheckZ((float *)((byte *)(vPos) + 8), fSize);
            if (NowPlaying == 1)
            {
                if (*(float *)((byte *)(vPos) + 4) > 450F)
                {
                    *(float *)((byte *)(vPos) + 4) = 450F;
                }
                
            }
            else if (NowPlaying == 2)
            {
                if (*(float *)((byte *)(vPos) + 4) > 300F)
                {
                    *(float *)((byte *)(vPos) + 4) = 300F;
                }
                
            }
            else if (NowPlaying == 3)
            {
                if (*(float *)((byte *)(vPos) + 4) > 450F)
                {
                    *(float *)((byte *)(vPos) + 4) = 450F;
                }
                
            }
            
        }
    
    /// <summary>
    /// Distance in the XZ plane, ignoring height: (0, 0) to (3, 4) gives 5.
    /// </summary>
    static public float GetLenXZ(float x1, float z1, float x2, float z2)
    {
        return ((float)(sqrt((double)((x1 - x2) * (x1 - x2) + (z1 - z2) * (z1 - z2)))));
    }
    
    /// <summary>
    /// A single wrap keeps the heading in range when |fP| is at most 360. For example, 350 + 20
    /// becomes 10 and 5 - 10 becomes 355, while exactly 360 stays 360.
    /// </summary>
    static public unsafe void UpDateRot(float *fRot, float fP)
        {
            if (fP == 0F)
            {
                return ;
            }
            
            *fRot += fP;
            if (*fRot < 0F)
            {
                *fRot += 360F;
            }
            
            if (*fRot > 360F)
            {
                *fRot -= 360F;
            }
            
        }
    
    /// <summary>
    /// Only the velocity changes here, apart from the clamps: Y velocity gains -0.0098 per call. An
    /// X or Z edge contact clamps the position and reverses that velocity component at 80%
    /// strength.
    /// </summary>
    static public unsafe short Bound(D3DXVECTOR3 *vPos, D3DXVECTOR3 *vPow, float G_Height, float Size)
        {
            short hBound = 0;
        float Gra = -0.0098F;
        *(float *)((byte *)(vPow) + 4) += Gra;
            if (MapCheckX((float *)(vPos), Size) != 0)
            {
            *((float *)(vPow)) *= -0.8F;
            }
            
            if (MapCheckZ((float *)((byte *)(vPos) + 8), Size) != 0)
            {
            *(float *)((byte *)(vPow) + 8) *= -0.8F;
            }
            
            // Below ground level plus half the size, the position snaps up and Y velocity
            // reverses, then all three components are damped by 0.8 and 1 is returned. For
            // example, a fall at -0.5 becomes -0.5098 and leaves the ground at about 0.408.
            if (*(float *)((byte *)(vPos) + 4) < G_Height + Size * 0.5F)
            {
                *(float *)((byte *)(vPos) + 4) = G_Height + Size * 0.5F;
            *(float *)((byte *)(vPow) + 4) *= -1F;
            *((float *)(vPow)) *= 0.8F;
            *(float *)((byte *)(vPow) + 4) *= 0.8F;
            *(float *)((byte *)(vPow) + 8) *= 0.8F;
                hBound = 1;
            }
            
            return (hBound);
        }
    
    /// <summary>
    /// Decays the value toward zero by 0.05 per call and snaps it to 0 once within 0.1 of zero. For
    /// example, 0.12 becomes 0.07 and then 0, and -0.3 becomes -0.25.
    /// </summary>
    static public unsafe void Booster(float *Boost)
    {
        if (*Boost > 0F)
        {
            *Boost -= 0.05F;
            if (*Boost < 0.1F)
            {
                *Boost = 0F;
            }
            
            return ;
        }
        
        if (*Boost < 0F)
        {
            *Boost += 0.05F;
            if (*Boost > -0.1F)
            {
                *Boost = 0F;
            }
            
        }
        
    }
    
    /// <summary>
    /// Starts the current weapon's attack when idle and charges energy accordingly: weapon 1 costs
    /// 2, weapon 3 costs 10, and weapon 4 costs 50 and queues sound 4. Weapon 1 enters attack 4
    /// instead of 1 when Command is 2.
    /// </summary>
    static public unsafe void Weapon_Start(short *Energy, short *EnStock, short Status, short Command)
        {
            short Sound = -1;
            switch (Weapon_No - 1)
            {
                case 0:
                    if (wAttack == 0)
                    {
                        if (Command == 2)
                        {
                            wAttack = 4;
                        }
                        else
                        {
                            wAttack = 1;
                        }
                        
                    *Energy -= 2;
                    }
                    
                break;
                case 1:
                    // Weapon 2 fires only while Status is under 10. Otherwise, while idle, each
                    // call adds 1 to wCharge for Weapon_Start2 to release later.
                    if (Status < 10)
                    {
                        if (wAttack == 0)
                        {
                            wAttack = 1;
                        *Energy -= 4;
                        }
                        
                    // A follow-up is queued in attack states 4 and 7, and 3 energy is charged on
                    // every call made in those states.
                    if (wAttack == 4 || wAttack == 7)
                        {
                            wAttack_Next = 1;
                        *Energy -= 3;
                        }
                        
                    }
                    else if (wAttack == 0)
                    {
                        wCharge += 1F;
                    }
                    
                break;
                case 2:
                    if (wAttack == 0)
                    {
                        wAttack = 1;
                    *Energy -= 10;
                    }
                    
                break;
                case 3:
                    if (wAttack == 0)
                    {
                        wAttack = 1;
                    *Energy -= 50;
                        Sound = 4;
                    }
                    
                break;
            }
            
            // When energy runs out, one stock unit refills it to 250 and the attack continues. For
            // example, energy 1 with weapon 4 drops to -49 and, with stock 2, becomes stock 1 and
            // energy 250. With no stock, energy stays 0 and the attack is cancelled; for weapon 2
            // only the queued follow-up is cancelled.
            if (*Energy <= 0)
            {
                if (*EnStock > 0)
                {
                    *EnStock -= 1;
                    *Energy = 250;
                }
                else
                {
                    *Energy = 0;
                    if (Weapon_No == 2)
                    {
                        wAttack_Next = 0;
                    }
                    else
                    {
                        wAttack = 0;
                    }
                
                }
                
            }
            
            if (Sound != -1)
            {
                PSound(Sound);
            }
            
        }
    
    /// <summary>
    /// The release half of a press. Weapon 1 moves attack 5 to 6. Weapon 2 spends a built-up
    /// charge, starting an attack for 4 energy if idle and clearing the charge either way. Weapon 3
    /// does nothing here.
    /// </summary>
    static public unsafe void Weapon_Start2(D3DXVECTOR3 vPos, float fRot, short *Energy)
        {
            switch (Weapon_No)
            {
                case 1:
                    if (wAttack == 5)
                    {
                        wAttack = 6;
                    }
                    
                break;
                case 2:
                    if (wCharge > 0F)
                    {
                        if (wAttack == 0)
                        {
                            wAttack = 1;
                        *Energy -= 4;
                        }
                        
                    wCharge = 0F;
                    }
                    
                break;
                case 4:
                    // From attack 2, a charge under 0.5 ends in state 4; otherwise the laser fires
                    // with the charge as its strength and sound 5 plays. Pow_End then runs and the
                    // charge is cleared in both cases.
                    if (wAttack == 2)
                    {
                        if (wCharge < 0.5F)
                        {
                        wAttack = 4;
                        }
                        else
                        {
                        wAttack = 3;
                            InitLaser(vPos, fRot, wCharge);
                            PSound(5);
                        }
                        
                    Pow_End();
                    wCharge = 0F;
                    }
                    
                break;
            }
            
        }
    
    static public void GameOverInit()
        {
            // The stage is saved before NowPlaying changes, since it would otherwise be lost.
            // GameOverFlg -1 means no choice has been made yet, and GameOverCheck waits for it to
            // change.
            PlayedStage = NowPlaying;
            NowPlaying = 9;
            InitRenderTex(9);
            SetFade(4, 0);
            GameOverFlg = -1;
            BGM_Pause(1);
            LoadSound2(2);
        }
    
    static public void GameOverRelease()
        {
            ReleaseRenderTex();
            ReleaseSound2();
        }
    
    /// <summary>
    /// Keys are read only while the window is active and no fade is running, so input during the
    /// fade-in is ignored. Key 5 chooses 0 and key 4 chooses 10, and if both are held the later
    /// check wins with 10.
    /// </summary>
    static public void GameOverUpDate()
        {
            if (UseFade != 0)
            {
                Fade();
            }
            
            if (ActiveWindow != 0 && UseFade == 0)
            {
                if (KeyPush(5) != 0)
                {
                    GameOverFlg = 0;
                }
                
            if (KeyPush(4) != 0)
                {
                    GameOverFlg = 10;
                }
                
            }
            
        }
    
    static public void GameOverCheck()
        {
            if (GameOverFlg != -1)
            {
                GameOverEnd(GameOverFlg);
            }
            
        }
    
    /// <summary>
    /// Stage 2 skips ReleaseBg. Enemies, weapons and BGM are released for every NowPlaying value,
    /// including values other than 1 to 3.
    /// </summary>
    static public void ReleaseGames()
        {
            if (NowPlaying == 1)
            {
            Boss1_Release();
                Map_Release();
                MapChip_Release();
                ReleaseBg();
            }
            else if (NowPlaying == 2)
            {
            Boss2_Release();
                Map_Release();
                MapChip_Release();
            }
            else if (NowPlaying == 3)
            {
            Boss3_Release();
                Map_Release();
                MapChip_Release();
                ReleaseBg();
            }
            
        Enemy_Release2();
            Weapon_Release();
            BGM_Release();
        }
    
    /// <summary>
    /// The current stage is released first, while NowPlaying still identifies it, and only then
    /// does NowPlaying become the load screen (8).
    /// </summary>
    static public void SetLoadLoop(short Next)
        {
            ReleaseGames();
            NextGame = Next;
            NowPlaying = 8;
            InitRenderTex(8);
        }
    
    static public void LoadRelease()
    {
        ReleaseRenderTex();
    }
    
    static public void LoadRender()
    {
        RenderingTex();
    }
    
    /// <summary>
    /// With LoopCount starting at 0, LoadGames runs on the 40th call and the switch to NextGame
    /// happens on the 51st. Because the reset to 0 comes before the check for 40, the switching
    /// call does not load again.
    /// </summary>
    static public void LoadCheck()
        {
            LoopCount += 1;
            if (LoopCount > 50)
            {
                NowPlaying = NextGame;
                LoopCount = 0;
                LoadRelease();
            }
            
            if (LoopCount == 40)
            {
            LoadGames();
            }
            
        }
    
    /// <summary>
    /// Sorting first means the saved table is already in order.
    /// </summary>
    static public void Data_Change()
        {
            Data_Sort();
            Data_Save();
        }
    
    /// <summary>
    /// State 0 loads the ranking screen and its data once, falling back to defaults when Data_Load
    /// returns -1, and moves to 1. In state 1, key 5 moves to 2, which RankCheck turns into a
    /// release and a load loop to game 0. A key held during the load is seen in the same call.
    /// </summary>
    static public void RankUpDate()
    {
        if (RankUp == 0)
        {
            RankLoad();
            SafeLoading = Data_Load();
            if (SafeLoading == -1)
            {
                Data_Default();
            }
            
            RankUp = 1;
        }
        
        if (KeyPush(5) != 0)
        {
            if (RankUp == 1)
            {
                RankUp = 2;
            }
            
        }
        
    }
    
    static public void RankCheck()
    {
        if (RankUp == 2)
        {
            RankUp = 0;
            RankRelease();
            SetLoadLoop(0);
        }
        
    }
    
    /// <summary>
    /// Releases the last boss set, fades in, and zeroes the score display and name entry state
    /// through the chained assignments at the end.
    /// </summary>
    static public void ScoreInit()
        {
            NowPlaying = 4;
            ScoreLoad();
            Boss3_Release();
            SetFade(4, 0);
            BGMFlg = 1;
            LoadSound2(1);
            SafeLoading = 0;
            DSLock = 0;
            DScore = DSLock;
            NamePos = 0;
            RankIn = NamePos;
        }
    
    /// <summary>
    /// Cancels any fade with mode 6 before SetLoadLoop, so the load screen starts without a fade in
    /// progress.
    /// </summary>
    static public void ScoreEnd()
        {
            ReleaseSound2();
            ScoreRelease();
            SetFade(6, 0);
            SetLoadLoop(0);
        }
    
    static public void StageClearInit()
        {
            // The stage is recorded before NowPlaying becomes 11, because StageClearUpDate picks
            // the next stage from PlayedStageSc.
            PlayedStageSc = NowPlaying;
            InitRenderTex(11);
            NowPlaying = 11;
            SetFade(4, 0);
            StClearFlg = -1;
            BGM_Pause(1);
            LoadSound2(1);
        }
    
    static public void StageClearRelease()
        {
            ReleaseRenderTex();
            ReleaseSound2();
        }
    
    /// <summary>
    /// StClearFlg becomes the next game: 0 after key 5, or 2 or 3 after key 4 following stage 1 or
    /// 2.
    /// </summary>
    static public void StageClearEnd()
        {
            StageClearRelease();
            SetFade(6, 0);
            SetLoadLoop(StClearFlg);
        }
    
    /// <summary>
    /// Input is gated the same way as on the game-over screen. Key 4 works only on the stage-clear
    /// screen, not on NowPlaying 12, and only after stage 1 or 2; if both keys are held, key 4's
    /// choice wins.
    /// </summary>
    static public void StageClearUpDate()
        {
            if (UseFade != 0)
            {
                Fade();
            }
            
            if (ActiveWindow != 0 && UseFade == 0)
            {
                if (KeyPush(5) != 0)
                {
                    StClearFlg = 0;
                }
                
                if (NowPlaying != 12 && KeyPush(4) != 0)
                {
                    if (PlayedStageSc == 1)
                    {
                        StClearFlg = 2;
                    }
                    else if (PlayedStageSc == 2)
                    {
                        StClearFlg = 3;
                    }
                    
                }
                
            }
            
        }
    
    static public void StageClearCheck()
        {
            if (StClearFlg != -1)
            {
                StageClearEnd();
            }
            
        }
        
    /// <summary>
    /// Shares StClearFlg and StageClearUpDate with the stage-clear screen. NowPlaying 12 makes that
    /// update ignore key 4, leaving key 5 as the only exit.
    /// </summary>
    static public void GameClearInit()
        {
            InitRenderTex(12);
            NowPlaying = 12;
            SetFade(4, 0);
            StClearFlg = -1;
            BGM_Pause(1);
            LoadSound2(1);
        }
        
    /// <summary>
    /// TitleInit runs whenever TInit is 0, whether or not the window is active, while tUpdate runs
    /// only while the window is active.
    /// </summary>
    public static void TitleUpDate()
        {
            if (TInit == 0)
            {
                TitleInit();
            }
            
            if (ActiveWindow != 0)
            {
                tUpdate();
            }
            
        }
    }
