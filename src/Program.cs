using System;
using System.Runtime.InteropServices;
using System.Text;

static internal partial class Module
{
    // Screen state and the flags the screens share.
    static public short NowPlaying;
    static public short NextGame;
    static public short PlayedStage;
    static public short PlayedStageSc;
    static public short LoopCount;
    static public short ActiveWindow;
    static public short UseFade;
    static public short FColor;
    static public short FAlpha;
    static public short GameOverFlg;
    static public short StClearFlg;
    static public short TInit;
    static public short RankUp;
    static public short RankIn;
    static public short NamePos;
    static public short SafeLoading;
    static public short DScore;
    static public short DSLock;
    static public short BGMFlg;
    static public short UsePad;

    // Player, weapons, enemies and bosses.
    static public short StatusLock;
    static public short sDammed;
    static public short SkinAnim;
    static public short Weapon_No;
    static public short wAttack;
    static public short wAttack_Next;
    static public float wCharge;
    static public float AtRot;
    static public short eLEVEL;
    static public short MeshType = 3;
    static public short LockTime = 30;
    static public short bMType;
    static public short HoleFlg;
    static public short PowNum;
    static public float Density = 0.002F;
    static public float SightLen = 150F;

    /// <summary>
    /// Records the functions below walk: HOLE is a position; NEEDLE a position, a speed and the
    /// live flag at +24; LASER a position, the angle at +12 and the width at +16; CSMOKE a
    /// position, a speed, the alpha at +24 and the live flag at +26; MAPOBJ a position
    /// whose y is its top, the radius at +12 and the obstacle code at +16; RANKING an 8-byte name
    /// and the score at +8.
    /// </summary>
    static public HOLE[] Hole = new HOLE[4];
    static public NEEDLE[] Kunai = new NEEDLE[16];
    static public LASER Laser;
    static public CSMOKE[] Smoke = new CSMOKE[32];
    static public CSMOKE[] CSmoke = new CSMOKE[32];
    static public MAPOBJ[] MapObj = new MAPOBJ[64];
    static public short MapObjNum;
    static public RANKING[] Rank = new RANKING[10];
    static public DIJOYSTATE Js;

    static public unsafe IDirect3DDevice9 *lpD3DDevice;
    static public unsafe ID3DXSprite *lpSprite;
    static public unsafe ID3DXFont *lpFont;
    static public unsafe IDirect3DSurface9 *lpBackbuffer;
    static public unsafe IDirect3DTexture9 *lpExp;
    static public unsafe IDirect3DTexture9 *lpGlobe;
    static public unsafe IDirect3DTexture9 *lpTitle;
    static public unsafe IDirect3DTexture9 *lpRenderTex;
    static public unsafe IDirect3DTexture9 *lpRank;
    static public unsafe IDirect3DTexture9 *lpScore;
    static public unsafe IDirect3DTexture9 *lpMapChip;
    static public unsafe IDirect3DTexture9 *lpBg;
    static public unsafe ID3DXMesh *lpMap;
    static public unsafe ID3DXMesh *lpEnemy;
    static public unsafe ID3DXMesh *lpWeapon;
    static public unsafe ID3DXMesh*[] lpBoss = new ID3DXMesh*[4];
    static public unsafe IDirectSound8 *lpDS;
    static public unsafe IDirectSoundBuffer*[] lpSE = new IDirectSoundBuffer*[6];
    static public unsafe IDirectSoundBuffer *lpSound2;
    static public unsafe void *lpPad;

    /// <summary>
    /// Calls IUnknown::Release (vtable slot 2) when the pointer is set, and answers null for the
    /// caller to store back.
    /// </summary>
    static public unsafe void *Release(void *p)
    {
        if (p != null)
        {
            ((delegate* unmanaged[Stdcall]<void *, uint>)((*(void ***)(p))[2]))(p);
        }

        return (null);
    }

    static public byte[] Ansi(string s)
    {
        return (Encoding.ASCII.GetBytes(s + "\0"));
    }

    static public unsafe IDirect3DTexture9 *LoadTex(string fname)
    {
        IDirect3DTexture9 *lpTex = null;
        fixed (byte *f = Ansi(fname))
        {
            LoadText2(&lpTex, (sbyte *)(f));
        }

        return (lpTex);
    }

    static public unsafe ID3DXMesh *LoadMesh(string fname)
    {
        ID3DXMesh *lpMesh = null;
        fixed (byte *f = Ansi(fname))
        {
            D3DXLoadMeshFromXA((sbyte *)(f), 0x220, GetDevice(), null, null, null, null, &lpMesh);
        }

        return (lpMesh);
    }

    static public unsafe void Mci(string cmd)
    {
        fixed (byte *c = Ansi(cmd))
        {
            mciSendStringA((sbyte *)(c), null, 0, null);
        }

    }

    static public unsafe _iobuf *OpenFile(string fname, string mode)
    {
        fixed (byte *f = Ansi(fname), m = Ansi(mode))
        {
            return (fopen((sbyte *)(f), (sbyte *)(m)));
        }

    }

    /// <summary>
    /// The choice 10 replays the stage that was lost; any other is the state to load next.
    /// </summary>
    static public void GameOverEnd(short Flg)
    {
        GameOverRelease();
        SetFade(6, 0);
        if (Flg == 10)
        {
            Flg = PlayedStage;
        }

        SetLoadLoop(Flg);
    }

    /// <summary>
    /// Loads the stage that NextGame names: its map, map chips, background (stages 1 and 3), boss
    /// mesh with the globe and explosion textures, the enemy and weapon meshes, the obstacles of
    /// data/mapN.dat, and starts its BGM. Other states load on their first update.
    /// </summary>
    static public unsafe void LoadGames()
    {
        if (NextGame < 1 || NextGame > 3)
        {
            return ;
        }

        lpMap = LoadMesh("data/map" + NextGame + ".x");
        fixed (byte *f = Ansi("data/chip" + NextGame + ".bmp"))
        {
            fixed (IDirect3DTexture9 **lpTex = &lpMapChip)
            {
                LoadText(lpTex, (sbyte *)(f), 0, 0, 0xFF000000);
            }

        }

        if (NextGame != 2)
        {
            lpBg = LoadTex("data/bg" + NextGame + ".bmp");
        }

        lpBoss[NextGame] = LoadMesh("data/boss" + NextGame + ".x");
        lpGlobe = LoadTex("data/globe.bmp");
        lpExp = LoadTex("data/exp.bmp");
        lpEnemy = LoadMesh("data/enemy.x");
        lpWeapon = LoadMesh("data/weapon.x");
        MapObjNum = 0;
        _iobuf *fp = OpenFile("data/map" + NextGame + ".dat", "rb");
        if (fp != null)
        {
            fixed (MAPOBJ *o = MapObj)
            {
                MapObjNum = (short)(fread(o, 24, (uint)(MapObj.Length), fp));
            }

            fclose(fp);
        }

        Mci("open data/bgm" + NextGame + ".wav type waveaudio alias BGM");
        Mci("play BGM");
        BGMFlg = 1;
    }

    static public unsafe void TitleInit()
    {
        lpTitle = LoadTex("data/title.bmp");
        TInit = 1;
    }

    /// <summary>
    /// Z starts stage 1 and X opens the ranking; either way the title texture is freed first.
    /// </summary>
    static public unsafe void tUpdate()
    {
        short Next = -1;
        if (KeyPush(4) != 0)
        {
            Next = 1;
        }
        else if (KeyPush(5) != 0)
        {
            Next = 5;
        }

        if (Next != -1)
        {
            lpTitle = (IDirect3DTexture9 *)(Release(lpTitle));
            TInit = 0;
            SetLoadLoop(Next);
        }

    }

    /// <summary>
    /// 8 is the loading screen, 9 game over, 11 stage clear and 12 game clear.
    /// </summary>
    static public unsafe void InitRenderTex(short Type)
    {
        string name = "data/load.bmp";
        switch (Type)
        {
            case 9:
                name = "data/gameover.bmp";
                break;
            case 11:
                name = "data/clear.bmp";
                break;
            case 12:
                name = "data/allclear.bmp";
                break;
        }

        lpRenderTex = LoadTex(name);
    }

    static public unsafe void ReleaseRenderTex()
    {
        lpRenderTex = (IDirect3DTexture9 *)(Release(lpRenderTex));
    }

    /// <summary>
    /// Draws a texture at the top left through the sprite (ID3DXSprite::Draw, slot 9).
    /// </summary>
    static public unsafe void DrawTex(IDirect3DTexture9 *lpTex)
    {
        ID3DXSprite *s = GetSprite();
        if (lpTex != null && s != null)
        {
            ((delegate* unmanaged[Stdcall]<ID3DXSprite *, IDirect3DTexture9 *, tagRECT *, D3DXVECTOR3 *, D3DXVECTOR3 *, uint, int>)((*(void ***)(s))[9]))(s, lpTex, null, null, null, 0xFFFFFFFF);
        }

    }

    static public unsafe void RenderingTex()
    {
        DrawTex(lpRenderTex);
    }

    /// <summary>
    /// The ranking's texture, then one line per entry with its place, name and score, drawn
    /// through the font (ID3DXFont::DrawTextA, slot 14, unclipped) with the sprite. Nothing until
    /// RankUpDate has loaded them (RankUp 0).
    /// </summary>
    static public unsafe void RankRender()
    {
        ID3DXFont *f = GetFont();
        tagRECT rc;
        if (RankUp == 0 || f == null)
        {
            return;
        }

        DrawTex(lpRank);
        *(int *)(&rc) = 200;
        fixed (RANKING *r = Rank)
        {
            for (int i = 0; i < Rank.Length; i += 1)
            {
                byte *e = (byte *)(r) + i * 12;
                string line = (i + 1) + " " + Encoding.ASCII.GetString(e, 8).Split('\0')[0] + " " + *(int *)(e + 8);
                *(int *)((byte *)(&rc) + 4) = 120 + i * 24;
                fixed (byte *t = Ansi(line))
                {
                    ((delegate* unmanaged[Stdcall]<ID3DXFont *, ID3DXSprite *, sbyte *, int, tagRECT *, uint, uint, int>)((*(void ***)(f))[14]))(f, GetSprite(), (sbyte *)(t), -1, &rc, 0x100, 0xFFFFFFFF);
                }

            }

        }

    }

    static public unsafe void RankLoad()
    {
        lpRank = LoadTex("data/rank.bmp");
    }

    static public unsafe void RankRelease()
    {
        lpRank = (IDirect3DTexture9 *)(Release(lpRank));
    }

    static public unsafe void ScoreLoad()
    {
        lpScore = LoadTex("data/score.bmp");
    }

    static public unsafe void ScoreRelease()
    {
        lpScore = (IDirect3DTexture9 *)(Release(lpScore));
    }

    /// <summary>
    /// Reads the whole table from data/rank.dat; -1 when the file is missing or holds fewer
    /// entries.
    /// </summary>
    static public unsafe short Data_Load()
    {
        short ret = -1;
        _iobuf *fp = OpenFile("data/rank.dat", "rb");
        if (fp == null)
        {
            return (ret);
        }

        fixed (RANKING *r = Rank)
        {
            if (fread(r, 12, (uint)(Rank.Length), fp) == Rank.Length)
            {
                ret = 0;
            }

        }

        fclose(fp);
        return (ret);
    }

    static public unsafe void Data_Save()
    {
        _iobuf *fp = OpenFile("data/rank.dat", "wb");
        if (fp == null)
        {
            return ;
        }

        fixed (RANKING *r = Rank)
        {
            fwrite(r, 12, (uint)(Rank.Length), fp);
        }

        fclose(fp);
    }

    /// <summary>
    /// Orders the table by score, highest first; equal scores keep their order.
    /// </summary>
    static public unsafe void Data_Sort()
    {
        fixed (RANKING *r = Rank)
        {
            for (int i = 1; i < Rank.Length; i += 1)
            {
                RANKING buf = r[i];
                int j = i - 1;
                while (j >= 0 && *(int *)((byte *)(r + j) + 8) < *(int *)((byte *)(&buf) + 8))
                {
                    r[j + 1] = r[j];
                    j -= 1;
                }

                r[j + 1] = buf;
            }

        }

    }

    /// <summary>
    /// The default table: every name "---", scores from 10000 down in steps of 1000.
    /// </summary>
    static public unsafe void Data_Default()
    {
        fixed (RANKING *r = Rank)
        {
            for (int i = 0; i < Rank.Length; i += 1)
            {
                byte *e = (byte *)(r) + i * 12;
                memset(e, 0, 12);
                e[0] = e[1] = e[2] = (byte)('-');
                *(int *)(e + 8) = (Rank.Length - i) * 1000;
            }

        }

    }

    static public unsafe void ReleaseBossMesh(short Num)
    {
        lpBoss[Num] = (ID3DXMesh *)(Release(lpBoss[Num]));
    }

    static public unsafe void ReleaseGlobe()
    {
        lpGlobe = (IDirect3DTexture9 *)(Release(lpGlobe));
        lpExp = (IDirect3DTexture9 *)(Release(lpExp));
    }

    static public unsafe void Map_Release()
    {
        lpMap = (ID3DXMesh *)(Release(lpMap));
        MapObjNum = 0;
    }

    static public unsafe void MapChip_Release()
    {
        lpMapChip = (IDirect3DTexture9 *)(Release(lpMapChip));
    }

    static public unsafe void ReleaseBg()
    {
        lpBg = (IDirect3DTexture9 *)(Release(lpBg));
    }

    static public unsafe void Enemy_Release2()
    {
        lpEnemy = (ID3DXMesh *)(Release(lpEnemy));
    }

    static public unsafe void Weapon_Release()
    {
        lpWeapon = (ID3DXMesh *)(Release(lpWeapon));
    }

    /// <summary>
    /// Descends into the RIFF chunk of form WAVE, reads its 'fmt ' chunk into a new format block
    /// (with the extra bytes of a non-PCM format) and ascends out of it.
    /// </summary>
    static public unsafe int ReadMMIO(HMMIO__ *hmmioIn, _MMCKINFO *pckInRIFF, tWAVEFORMATEX **ppwfxInfo)
    {
        _MMCKINFO ckIn;
        byte *pcm = stackalloc byte[16];
        ushort cbExtraBytes = 0;
        *ppwfxInfo = null;
        if (mmioDescend(hmmioIn, pckInRIFF, null, 0) != 0)
        {
            return (-2147467259);
        }

        if (*(int *)(pckInRIFF) != 1179011410 || *(int *)((byte *)(pckInRIFF) + 8) != 1163280727)
        {
            return (-2147467259);
        }

        *(int *)(&ckIn) = 544501094;
        if (mmioDescend(hmmioIn, &ckIn, pckInRIFF, 16) != 0 || *(uint *)((byte *)(&ckIn) + 4) < 16)
        {
            return (-2147467259);
        }

        if (mmioRead(hmmioIn, (sbyte *)(pcm), 16) != 16)
        {
            return (-2147467259);
        }

        if (*(ushort *)(pcm) != 1 && mmioRead(hmmioIn, (sbyte *)(&cbExtraBytes), 2) != 2)
        {
            return (-2147467259);
        }

        *ppwfxInfo = (tWAVEFORMATEX *)(@new((uint)(18 + cbExtraBytes)));
        memcpy(*ppwfxInfo, pcm, 16);
        *(ushort *)((byte *)(*ppwfxInfo) + 16) = cbExtraBytes;
        if ((cbExtraBytes != 0 && mmioRead(hmmioIn, (sbyte *)((byte *)(*ppwfxInfo) + 18), cbExtraBytes) != cbExtraBytes) || mmioAscend(hmmioIn, &ckIn, 0) != 0)
        {
            delete(*ppwfxInfo);
            *ppwfxInfo = null;
            return (-2147467259);
        }

        return (0);
    }

    /// <summary>
    /// Reads at most what is left of the data chunk and counts its size down by what was asked.
    /// </summary>
    static public unsafe int WaveReadFile(HMMIO__ *hmmioIn, uint cbRead, byte *pbDest, _MMCKINFO *pckIn, uint *cbActualRead)
    {
        *cbActualRead = 0;
        if (cbRead > *(uint *)((byte *)(pckIn) + 4))
        {
            cbRead = *(uint *)((byte *)(pckIn) + 4);
        }

        *(uint *)((byte *)(pckIn) + 4) -= cbRead;
        if (mmioRead(hmmioIn, (sbyte *)(pbDest), (int)(cbRead)) != (int)(cbRead))
        {
            return (-2147467259);
        }

        *cbActualRead = cbRead;
        return (0);
    }

    /// <summary>
    /// Reads a whole WAV file through CWaveSoundRead into a new DirectSound buffer
    /// (CreateSoundBuffer slot 3, Lock 11, Unlock 19); null when the file does not read.
    /// </summary>
    static public unsafe IDirectSoundBuffer *LoadWave(string fname)
    {
        CWaveSoundRead r;
        IDirectSoundBuffer *lpBuf = null;
        byte *desc = stackalloc byte[36];
        WaveSoundRead_Construct(&r);
        fixed (byte *f = Ansi(fname))
        {
            if (lpDS != null && WaveSoundRead_Open(&r, (sbyte *)(f)) >= 0)
            {
                uint size = *(uint *)((byte *)(&r) + 12);
                *(uint *)(desc) = 36;
                *(uint *)(desc + 4) = 0x8002;
                *(uint *)(desc + 8) = size;
                *(void **)(desc + 16) = *(void **)(&r);
                void **vt = *(void ***)(lpDS);
                if (((delegate* unmanaged[Stdcall]<IDirectSound8 *, byte *, IDirectSoundBuffer **, void *, int>)(vt[3]))(lpDS, desc, &lpBuf, null) >= 0)
                {
                    byte *p1;
                    uint n1;
                    uint read;
                    vt = *(void ***)(lpBuf);
                    ((delegate* unmanaged[Stdcall]<IDirectSoundBuffer *, uint, uint, byte **, uint *, void *, void *, uint, int>)(vt[11]))(lpBuf, 0, size, &p1, &n1, null, null, 0);
                    WaveSoundRead_Read(&r, n1, p1, &read);
                    ((delegate* unmanaged[Stdcall]<IDirectSoundBuffer *, byte *, uint, void *, uint, int>)(vt[19]))(lpBuf, p1, n1, null, 0);
                }

            }

        }

        WaveSoundRead_Destruct(&r);
        return (lpBuf);
    }

    /// <summary>
    /// Rewinds the buffer (SetCurrentPosition, slot 13) and plays it once (Play, slot 12).
    /// </summary>
    static public unsafe void PlayBuffer(IDirectSoundBuffer *lpBuf)
    {
        if (lpBuf != null)
        {
            void **vt = *(void ***)(lpBuf);
            ((delegate* unmanaged[Stdcall]<IDirectSoundBuffer *, uint, int>)(vt[13]))(lpBuf, 0);
            ((delegate* unmanaged[Stdcall]<IDirectSoundBuffer *, uint, uint, uint, int>)(vt[12]))(lpBuf, 0, 0, 0);
        }

    }

    static public unsafe void PSound(short Num)
    {
        PlayBuffer(lpSE[Num]);
    }

    /// <summary>
    /// 1 is the clear jingle, 2 the game-over one.
    /// </summary>
    static public unsafe void LoadSound2(short Num)
    {
        ReleaseSound2();
        lpSound2 = LoadWave("data/jingle" + Num + ".wav");
        PlayBuffer(lpSound2);
    }

    static public unsafe void ReleaseSound2()
    {
        if (lpSound2 != null)
        {
            ((delegate* unmanaged[Stdcall]<IDirectSoundBuffer *, int>)((*(void ***)(lpSound2))[18]))(lpSound2);
        }

        lpSound2 = (IDirectSoundBuffer *)(Release(lpSound2));
    }

    /// <summary>
    /// 1 pauses the BGM, 0 resumes it.
    /// </summary>
    static public void BGM_Pause(short Pause)
    {
        if (BGMFlg != 0)
        {
            Mci(Pause != 0 ? "pause BGM" : "resume BGM");
        }

    }

    static public void BGM_Release()
    {
        if (BGMFlg != 0)
        {
            Mci("close BGM");
            BGMFlg = 0;
        }

    }

    /// <summary>
    /// The pad twin of KeyPush over the DIJOYSTATE the loop polls: 0 to 3 from the X and Y axes
    /// (range -1000..1000, half way counts), 4 to 12 from buttons 0 to 8.
    /// </summary>
    static public unsafe short Pad(short pKey)
    {
        short ret = 0;
        fixed (DIJOYSTATE *j = &Js)
        {
            int lX = *(int *)(j);
            int lY = *(int *)((byte *)(j) + 4);
            switch (pKey)
            {
                case 0:
                    ret = (short)(lY < -500 ? 1 : 0);
                    break;
                case 1:
                    ret = (short)(lY > 500 ? 1 : 0);
                    break;
                case 2:
                    ret = (short)(lX < -500 ? 1 : 0);
                    break;
                case 3:
                    ret = (short)(lX > 500 ? 1 : 0);
                    break;
                default:
                    if (pKey >= 4 && pKey <= 12 && (*((byte *)(j) + 48 + pKey - 4) & 128) != 0)
                    {
                        ret = 1;
                    }

                    break;
            }

        }

        return ret;
    }

    /// <summary>
    /// The laser starts at vPos along fRot (degrees); its half width is five times the charge.
    /// </summary>
    static public unsafe void InitLaser(D3DXVECTOR3 vPos, float fRot, float fCharge)
    {
        fixed (LASER *l = &Laser)
        {
            *(D3DXVECTOR3 *)(l) = vPos;
            *(float *)((byte *)(l) + 12) = fRot;
            *(float *)((byte *)(l) + 16) = fCharge * 5F;
        }

    }

    /// <summary>
    /// A hit while the laser fires (Weapon_No 4, wAttack 3) when the target lies ahead of the
    /// laser's start and no further from the beam than fSize plus the beam's half width.
    /// </summary>
    static public unsafe short HitLaser(D3DXVECTOR3 vPos, float fSize)
    {
        D3DXVECTOR3 v;
        if (Weapon_No != 4 || wAttack != 3)
        {
            return (0);
        }

        fixed (LASER *l = &Laser)
        {
            float r = *(float *)((byte *)(l) + 12) * 0.017453292F;
            Vector3_Sub(&vPos, &v, (D3DXVECTOR3 *)(l));
            float t = *(float *)(&v) * sinf(r) + *(float *)((byte *)(&v) + 8) * cosf(r);
            float side = *(float *)(&v) * cosf(r) - *(float *)((byte *)(&v) + 8) * sinf(r);
            float up = *(float *)((byte *)(&v) + 4);
            if (t < 0F || sqrtf(side * side + up * up) > fSize + *(float *)((byte *)(l) + 16))
            {
                return (0);
            }

        }

        return (1);
    }

    /// <summary>
    /// Counts the live kunai within fSize of the target; each one that hits is spent.
    /// </summary>
    static public unsafe short HitKunai(D3DXVECTOR3 vPos, float fSize)
    {
        D3DXVECTOR3 v;
        short hit = 0;
        fixed (NEEDLE *k = Kunai)
        {
            for (int i = 0; i < Kunai.Length; i += 1)
            {
                byte *n = (byte *)(k + i);
                Vector3_Sub(&vPos, &v, (D3DXVECTOR3 *)(n));
                if (*(short *)(n + 24) != 0 && sqrtf(v.x * v.x + v.y * v.y + v.z * v.z) <= fSize)
                {
                    *(short *)(n + 24) = 0;
                    hit += 1;
                }

            }

        }

        return (hit);
    }

    static public void Pow_End()
    {
        PowNum = 0;
    }

    /// <summary>
    /// Moves the particle outward on each axis by its speed and counts its frames (+32) up to its
    /// life (+8), fading the alpha (+10) from 255 to 0 on the way; false once the life is used.
    /// </summary>
    static public unsafe bool PowMove(POW *pow)
    {
        float *p = (float *)(pow);
        p[0] += p[0] < 0F ? -p[4] : p[4];
        p[1] += p[1] < 0F ? -p[5] : p[5];
        *(int *)((byte *)(pow) + 32) += 1;
        int life = *(short *)((byte *)(pow) + 8);
        int count = *(int *)((byte *)(pow) + 32);
        if (count >= life)
        {
            *(short *)((byte *)(pow) + 10) = 0;
            return (false);
        }

        *(short *)((byte *)(pow) + 10) = (short)(255 - 255 * count / life);
        return (true);
    }

    static public void Smoke_Move()
    {
        MoveSmoke(Smoke);
    }

    static public void CSmoke_Move()
    {
        MoveSmoke(CSmoke);
    }

    /// <summary>
    /// Moves each live particle by its speed and fades it by 5; it dies at alpha 0.
    /// </summary>
    static public unsafe void MoveSmoke(CSMOKE[] List)
    {
        fixed (CSMOKE *c = List)
        {
            for (int i = 0; i < List.Length; i += 1)
            {
                byte *p = (byte *)(c + i);
                if (*(short *)(p + 26) != 0)
                {
                    Vector3_AddAssign((D3DXVECTOR3 *)(p), (D3DXVECTOR3 *)(p + 12));
                    *(short *)(p + 24) -= 5;
                    if (*(short *)(p + 24) <= 0)
                    {
                        *(short *)(p + 24) = 0;
                        *(short *)(p + 26) = 0;
                    }

                }

            }

        }

    }

    /// <summary>
    /// HoleFlg holds how many of the holes are open; one of them is picked at random.
    /// </summary>
    static public unsafe short GetHolePos(D3DXVECTOR3 *vPos)
    {
        if (HoleFlg <= 0)
        {
            return (0);
        }

        fixed (HOLE *h = Hole)
        {
            *vPos = *(D3DXVECTOR3 *)(h + rand() % HoleFlg);
        }

        return (1);
    }

    /// <summary>
    /// Inside a stage obstacle, below its top, an enemy takes the sliding code (2 under 180
    /// degrees, else 1) as at a border, stores the angle and stops flying.
    /// </summary>
    static public unsafe void HitWallPlus(D3DXVECTOR3 vPos, float fRot, short *Wall, float *HW_Rot, short *Fly)
    {
        if (*Wall != 0 || MapObjAt(vPos.x, vPos.y, vPos.z, null) == 0)
        {
            return ;
        }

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

    /// <summary>
    /// The code of the obstacle whose radius holds the point below its top, 0 for none; where
    /// G_Height is given, the highest top under the point raises it.
    /// </summary>
    static public unsafe short MapObjAt(float x, float y, float z, float *G_Height)
    {
        short code = 0;
        fixed (MAPOBJ *o = MapObj)
        {
            for (int i = 0; i < MapObjNum; i += 1)
            {
                float *m = (float *)(o + i);
                if (GetLenXZ(x, z, m[0], m[2]) > m[3])
                {
                    continue;
                }

                if (y < m[1])
                {
                    code = *(short *)(m + 4);
                }
                else if (G_Height != null && m[1] > *G_Height)
                {
                    *G_Height = m[1];
                }

            }

        }

        return (code);
    }

    /// <summary>
    /// The ground height under the player (0 or the top of an obstacle it stands on) and the code
    /// of the obstacle one unit ahead along fRot.
    /// </summary>
    static public unsafe short Ray_Jiki(D3DXVECTOR3 vPos, float fRot, float *G_Height)
    {
        *G_Height = 0F;
        MapObjAt(vPos.x, vPos.y, vPos.z, G_Height);
        return (MapObjAt(vPos.x + sinf(fRot * 0.017453292F), vPos.y, vPos.z + cosf(fRot * 0.017453292F), null));
    }

    static public unsafe short St1_Ray_Jiki(D3DXVECTOR3 vPos, float fRot, float *G_Height)
    {
        return (Ray_Jiki(vPos, fRot, G_Height));
    }

    static public unsafe short St2_Ray_Jiki(D3DXVECTOR3 vPos, float fRot, float *G_Height)
    {
        return (Ray_Jiki(vPos, fRot, G_Height));
    }

    static public unsafe short St3_Ray_Jiki(D3DXVECTOR3 vPos, float fRot, float *G_Height)
    {
        return (Ray_Jiki(vPos, fRot, G_Height));
    }

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public unsafe delegate int DestroyFn(CAllocateHierarchy *a, void *p);
    static public unsafe DestroyFn DestroyFrameFn = (a, p) => DestroyFrame(a, (_D3DXFRAME *)(p));
    static public unsafe DestroyFn DestroyMeshContainerFn = (a, p) => DestroyMeshContainer(a, (_D3DXMESHCONTAINER *)(p));
    static public unsafe CAllocateHierarchy *lpAlloc;

    /// <summary>
    /// The allocator that frees the skinned meshes' frame trees: its vtable follows it, with
    /// DestroyFrame in slot 2 and DestroyMeshContainer in slot 3.
    /// </summary>
    static public unsafe CAllocateHierarchy *GetAlloc()
    {
        if (lpAlloc == null)
        {
            void **a = (void **)(Marshal.AllocHGlobal(20));
            a[0] = a + 1;
            a[1] = a[2] = null;
            a[3] = (void *)(Marshal.GetFunctionPointerForDelegate(DestroyFrameFn));
            a[4] = (void *)(Marshal.GetFunctionPointerForDelegate(DestroyMeshContainerFn));
            lpAlloc = (CAllocateHierarchy *)(a);
        }

        return (lpAlloc);
    }

    /// <summary>
    /// Frees the name, the mesh, the skin info, the original mesh (+36), the bone matrix pointers
    /// (+40) and the container.
    /// </summary>
    static public unsafe int DestroyMeshContainer(CAllocateHierarchy *a, _D3DXMESHCONTAINER *pMeshContainerBase)
    {
        byte *c = (byte *)(pMeshContainerBase);
        delete(*(void **)(c));
        Release(*(void **)(c + 8));
        Release(*(void **)(c + 28));
        Release(*(void **)(c + 36));
        delete(*(void **)(c + 40));
        delete(c);
        return (0);
    }

    /// <summary>
    /// Frees the frame tree through the allocator, then clears the fields that SkinMesh_Construct
    /// clears.
    /// </summary>
    static public unsafe void SkinMesh_Free(CSkinMesh9 *a)
    {
        if (*(int *)(a) != 0)
        {
            D3DXFrameDestroy(*(_D3DXFRAME **)(a), (ID3DXAllocateHierarchy *)(GetAlloc()));
        }

        SkinMesh_Construct(a);
    }

    /// <summary>
    /// A skinned container's mesh is rebuilt as a clone of its original mesh (+36) with the same
    /// vertex format (GetFVF slot 6, CloneMeshFVF slot 11); a container without skin info keeps
    /// its mesh.
    /// </summary>
    static public unsafe int SkinMesh_GenerateSkinnedMesh(CSkinMesh9 *a, D3DXMESHCONTAINER_DERIVED *pMeshContainer)
    {
        byte *c = (byte *)(pMeshContainer);
        if (*(int *)(c + 28) == 0)
        {
            return (0);
        }

        *(void **)(c + 8) = Release(*(void **)(c + 8));
        void *orig = *(void **)(c + 36);
        void **vt = *(void ***)(orig);
        uint fvf = ((delegate* unmanaged[Stdcall]<void *, uint>)(vt[6]))(orig);
        return (((delegate* unmanaged[Stdcall]<void *, uint, uint, IDirect3DDevice9 *, void **, int>)(vt[11]))(orig, 0x220, fvf, GetDevice(), (void **)(c + 8)));
    }

    /// <summary>
    /// Points each bone of a skinned container (GetNumBones slot 9, GetBoneName slot 15) at the
    /// combined matrix of the frame of that name; E_FAIL when a bone has no frame.
    /// </summary>
    static public unsafe int SkinMesh_SetupContainerBones(CSkinMesh9 *a, _D3DXMESHCONTAINER *pMeshContainerBase)
    {
        byte *c = (byte *)(pMeshContainerBase);
        void *skin = *(void **)(c + 28);
        if (skin == null)
        {
            return (0);
        }

        void **vt = *(void ***)(skin);
        uint n = ((delegate* unmanaged[Stdcall]<void *, uint>)(vt[9]))(skin);
        delete(*(void **)(c + 40));
        D3DXMATRIX **ptrs = (D3DXMATRIX **)(@new(n * 4));
        *(D3DXMATRIX ***)(c + 40) = ptrs;
        if (ptrs == null)
        {
            return (-2147024882);
        }

        for (uint i = 0; i < n; i += 1)
        {
            sbyte *name = ((delegate* unmanaged[Stdcall]<void *, uint, sbyte *>)(vt[15]))(skin, i);
            _D3DXFRAME *f = D3DXFrameFind(*(_D3DXFRAME **)(a), name);
            if (f == null)
            {
                return (-2147467259);
            }

            ptrs[i] = (D3DXMATRIX *)((byte *)(f) + 80);
        }

        return (0);
    }

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public unsafe delegate int WndProcFn(HWND__ *hWnd, uint msg, uint wParam, int lParam);
    static public unsafe WndProcFn WndProcDelegate = WndProc;
    static public unsafe HWND__ *hWnd;
    static public byte[] IID_IDirectInput8A = { 0x30, 0x80, 0x79, 0xBF, 0x3A, 0x48, 0xA2, 0x4D, 0xAA, 0x99, 0x5D, 0x64, 0xED, 0x36, 0x97, 0x00 };
    static public byte[] GUID_Joystick = { 0x70, 0x2B, 0x1D, 0x6F, 0xA0, 0xD5, 0xCF, 0x11, 0xBF, 0xC7, 0x44, 0x45, 0x53, 0x54, 0x00, 0x00 };

    static public unsafe int WndProc(HWND__ *hWnd, uint msg, uint wParam, int lParam)
    {
        if (msg == 2)
        {
            PostQuitMessage(0);
            return (0);
        }

        return (DefWindowProcA(hWnd, msg, wParam, lParam));
    }

    /// <summary>
    /// Makes the window, the device (windowed, discard swap, 16-bit depth), sprite, font and back
    /// buffer, tries the pad and the sound effects, then runs one GameLoop per pass of the message
    /// loop until WM_QUIT.
    /// </summary>
    static public unsafe int Main()
    {
        tagWNDCLASSA wc;
        tagMSG msg;
        byte *pp = stackalloc byte[56];
        IDirect3D9 *lpD3D;
        IDirect3DDevice9 *lpDev = null;
        ID3DXSprite *lpSpr = null;
        ID3DXFont *lpFnt = null;
        IDirect3DSurface9 *lpBack = null;
        IDirectSound8 *lpSnd = null;
        void *lpDI = null;
        void *lpJoy = null;
        fixed (byte *name = Ansi("GAME"))
        {
            *(IntPtr *)((byte *)(&wc) + 4) = Marshal.GetFunctionPointerForDelegate(WndProcDelegate);
            *(sbyte **)((byte *)(&wc) + 36) = (sbyte *)(name);
            RegisterClassA(&wc);
            hWnd = CreateWindowExA(0, (sbyte *)(name), (sbyte *)(name), 0x10CF0000, 0, 0, 640, 480, null, null, null, null);
            lpD3D = Direct3DCreate9(32);
            *(int *)(pp + 24) = 1;
            *(HWND__ **)(pp + 28) = hWnd;
            *(int *)(pp + 32) = 1;
            *(int *)(pp + 36) = 1;
            *(int *)(pp + 40) = 80;
            ((delegate* unmanaged[Stdcall]<IDirect3D9 *, uint, int, HWND__ *, uint, byte *, IDirect3DDevice9 **, int>)((*(void ***)(lpD3D))[16]))(lpD3D, 0, 1, hWnd, 0x20, pp, &lpDev);
            lpD3DDevice = lpDev;
            D3DXCreateSprite(lpDev, &lpSpr);
            D3DXCreateFontA(lpDev, 16, 0, 400, 1, 0, 1, 0, 0, 0, (sbyte *)(name), &lpFnt);
            ((delegate* unmanaged[Stdcall]<IDirect3DDevice9 *, uint, uint, int, IDirect3DSurface9 **, int>)((*(void ***)(lpDev))[18]))(lpDev, 0, 0, 0, &lpBack);
            lpSprite = lpSpr;
            lpFont = lpFnt;
            lpBackbuffer = lpBack;
        }

        fixed (byte *iid = IID_IDirectInput8A, guid = GUID_Joystick)
        {
            if (DirectInput8Create(null, 0x0800, (_GUID *)(iid), &lpDI, null) >= 0 && ((delegate* unmanaged[Stdcall]<void *, byte *, void **, void *, int>)((*(void ***)(lpDI))[3]))(lpDI, guid, &lpJoy, null) >= 0)
            {
                ((delegate* unmanaged[Stdcall]<void *, int>)((*(void ***)(lpJoy))[7]))(lpJoy);
                lpPad = lpJoy;
                UsePad = 1;
            }

        }

        if (DirectSoundCreate8(null, &lpSnd, null) >= 0)
        {
            ((delegate* unmanaged[Stdcall]<IDirectSound8 *, HWND__ *, uint, int>)((*(void ***)(lpSnd))[6]))(lpSnd, hWnd, 2);
            lpDS = lpSnd;
            for (int i = 0; i < lpSE.Length; i += 1)
            {
                lpSE[i] = LoadWave("data/se" + i + ".wav");
            }

        }

        srand(timeGetTime());
        ActiveWindow = 1;
        while (true)
        {
            if (PeekMessageA(&msg, null, 0, 0, 1) != 0)
            {
                if (*(uint *)((byte *)(&msg) + 4) == 18)
                {
                    break;
                }

                TranslateMessage(&msg);
                DispatchMessageA(&msg);
            }
            else
            {
                GameLoop();
            }

        }

        for (int i = 0; i < lpSE.Length; i += 1)
        {
            lpSE[i] = (IDirectSoundBuffer *)(Release(lpSE[i]));
        }

        ReleaseSound2();
        lpDS = (IDirectSound8 *)(Release(lpDS));
        lpPad = Release(lpPad);
        Release(lpDI);
        lpBackbuffer = (IDirect3DSurface9 *)(Release(lpBackbuffer));
        lpFont = (ID3DXFont *)(Release(lpFont));
        lpSprite = (ID3DXSprite *)(Release(lpSprite));
        lpD3DDevice = (IDirect3DDevice9 *)(Release(lpD3DDevice));
        Release(lpD3D);
        return (*(int *)((byte *)(&msg) + 8));
    }

    /// <summary>
    /// One frame: the state's update, the drawing (device Clear 43, BeginScene 41, sprite Begin 8
    /// and End 11, EndScene 42, Present 17), then the state's check.
    /// </summary>
    static public unsafe void GameLoop()
    {
        IDirect3DDevice9 *d = GetDevice();
        ID3DXSprite *s = GetSprite();
        void **vt = *(void ***)(d);
        if (UsePad != 0)
        {
            fixed (DIJOYSTATE *j = &Js)
            {
                ((delegate* unmanaged[Stdcall]<void *, uint, DIJOYSTATE *, int>)((*(void ***)(lpPad))[9]))(lpPad, 80, j);
            }

        }

        switch (NowPlaying)
        {
            case 0:
                TitleUpDate();
                break;
            case 1:
            case 2:
            case 3:
                if (UseFade != 0)
                {
                    Fade();
                }

                UpDateFog();
                Smoking();
                break;
            case 4:
                if (UseFade != 0)
                {
                    Fade();
                }

                break;
            case 5:
                RankUpDate();
                break;
            case 8:
                LoadCheck();
                break;
            case 9:
                GameOverUpDate();
                break;
            case 11:
            case 12:
                StageClearUpDate();
                break;
        }

        ((delegate* unmanaged[Stdcall]<IDirect3DDevice9 *, uint, void *, uint, uint, float, uint, int>)(vt[43]))(d, 0, null, 3, 0, 1F, 0);
        ((delegate* unmanaged[Stdcall]<IDirect3DDevice9 *, int>)(vt[41]))(d);
        ((delegate* unmanaged[Stdcall]<ID3DXSprite *, uint, int>)((*(void ***)(s))[8]))(s, 16);
        switch (NowPlaying)
        {
            case 0:
                DrawTex(lpTitle);
                break;
            case 4:
                DrawTex(lpScore);
                break;
            case 5:
                RankRender();
                break;
            case 8:
                LoadRender();
                break;
            case 9:
            case 11:
            case 12:
                RenderingTex();
                break;
        }

        ((delegate* unmanaged[Stdcall]<ID3DXSprite *, int>)((*(void ***)(s))[11]))(s);
        ((delegate* unmanaged[Stdcall]<IDirect3DDevice9 *, int>)(vt[42]))(d);
        ((delegate* unmanaged[Stdcall]<IDirect3DDevice9 *, void *, void *, void *, void *, int>)(vt[17]))(d, null, null, null, null);
        switch (NowPlaying)
        {
            case 5:
                RankCheck();
                break;
            case 9:
                GameOverCheck();
                break;
            case 11:
            case 12:
                StageClearCheck();
                break;
        }

    }
}
