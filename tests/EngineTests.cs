/*
 * Checks the small engine helpers that keep state in Module's globals: fade, fog density,
 * particles, smoke, and the colour, matrix, quaternion and vector maths. It also covers aligned
 * allocation and name copying. Each test traces a few calls and reads the globals or raw struct
 * fields they changed.
 */
using System;
using Xunit;

public unsafe class EngineTests
{
    [Fact]
    public void FadeModes()
    {
        Module.UseFade = 0;
        // While a fade is active a new request is refused: mode 2 leaves mode 5 with colour 1.
        Module.SetFade(5, 1);
        Module.SetFade(2, 0);
        Assert.Equal((5, 1), (Module.UseFade, Module.FColor));
        // Mode 5 stops at the top: from 254 the step reaches 255, returns 1 and keeps the mode.
        // Mode 4 from 1 reaches 0, returns 0 and clears the mode.
        Module.FAlpha = 254;
        Assert.Equal(1, Module.Fade());
        Assert.Equal((255, 5), (Module.FAlpha, Module.UseFade));
        Module.SetFade(4, 0);
        Module.FAlpha = 1;
        Assert.Equal(0, Module.Fade());
        Assert.Equal((0, 0), (Module.FAlpha, Module.UseFade));
        Module.SetFade(3, 0);
        Module.Fade();
        // One step of mode 3 is expected to leave alpha at 155, and mode 6 ends with UseFade 0.
        Assert.Equal(155, Module.FAlpha);
        Module.SetFade(6, 0);
        Assert.Equal(0, Module.UseFade);
    }

    [Fact]
    public void FogFallsBackToItsFloor()
    {
        Assert.Equal(150F, Module.GetSightLen());
        // Density below 0.002 is raised to that floor; at 0.012 the sight length falls from 150 to
        // about 135.015.
        Module.SetDensity(0.001F);
        Assert.Equal(0.002F, Module.Density);
        Module.SetDensity(0.012F);
        Module.UpDateFog();
        Assert.Equal(135.015F, Module.GetSightLen(), 2);
        // Just above the floor, the update snaps density back to 0.002 and sight back to 150.
        Module.Density = 0.002005F;
        Module.UpDateFog();
        Assert.Equal((0.002F, 150F), (Module.Density, Module.SightLen));
    }

    [Fact]
    public void PowParticlesMoveOutAndFade()
    {
        POW p;
        Module.Init(&p);
        float *f = (float *)&p;
        // Position at floats 0-1; the steps at 4-5 times the factors at 6-7 give 0.2, moving x
        // from -1 to -1.2 and y from 2 to 2.2. The counter at byte 8 is 2, so the second update
        // returns false and the short at 10 drops from 128 to 0.
        f[0] = -1;
        f[1] = 2;
        f[4] = f[5] = 0.1F;
        f[6] = f[7] = 2F;
        *(short *)((byte *)&p + 8) = 2;
        Assert.True(Module.Update(&p));
        Assert.Equal((-1.2F, 2.2F, 128), (f[0], f[1], *(short *)((byte *)&p + 10)));
        Assert.False(Module.Update(&p));
        Assert.Equal(0, *(short *)((byte *)&p + 10));
    }

    [Fact]
    public void SmokeMovesAndDies()
    {
        fixed (CSMOKE *s = Module.Smoke, c = Module.CSmoke)
        {
            float *f = (float *)s;
            f[3] = 1; f[4] = 2; f[5] = 3;
            *(short *)((byte *)s + 24) = 7;
            *(short *)((byte *)s + 26) = 1;
            *(short *)((byte *)c + 24) = 5;
            *(short *)((byte *)c + 26) = 1;
            // Each pass adds the velocity at floats 3-5 to the position and lowers the life at 24
            // from 7 to 2 and then 0. On the second pass, when the life reaches 0, the active flag
            // at 26 is cleared; the CSmoke entry's flag is cleared on the first pass.
            Module.Smoking();
            Assert.Equal((1F, 2F, 3F, 2), (f[0], f[1], f[2], *(short *)((byte *)s + 24)));
            Assert.Equal(0, *(short *)((byte *)c + 26));
            Module.Smoking();
            Assert.Equal((0, 0, 2F), (*(short *)((byte *)s + 24), *(short *)((byte *)s + 26), f[0]));
        }
    }

    [Fact]
    public void ColoursAndMaths()
    {
        D3DXCOLOR c, d, m;
        // 0x80 alpha gives 128/255, about 0.502. Packing (0.5, -0.2, 1.3, 1) clamps to 0xFF8000FF,
        // so 0.5 becomes 0x80.
        Module.Color_Construct(&c, 0x80FF0000);
        Assert.Equal((1F, 0F, 0F), (c.r, c.g, c.b));
        Assert.Equal(0.502F, c.a, 3);
        Module.Color_Construct(&d, 0.5F, -0.2F, 1.3F, 1F);
        Assert.Equal(0xFF8000FFu, Module.Color_ToArgb(&d));
        Module.D3DXColorModulate(&m, &c, &d);
        Assert.Equal((0.5F, 0F, 0F), (m.r, m.g, m.b));
        D3DXMATRIX a, b, r;
        Module.MatRotY(&a, 0.5F);
        Module.MatTrans(&b, 1, 2, 3);
        // Rotation times translation keeps the rotation term and puts 1, 2, 3 in the last row; yaw
        // alone matches the Y rotation.
        Module.D3DXMatrixMultiply(&r, &a, &b);
        Assert.Equal((a._11, 1F, 2F, 3F), (r._11, r._41, r._42, r._43));
        Module.MatRotYawPitchRoll(&r, 0.5F, 0, 0);
        Assert.Equal(a._13, r._13, 5);
        Module.MatIdent(&b);
        Module.Matrix_MulAssign(&a, &b);
        Assert.Equal(Math.Cos(0.5), a._11, 5);
        D3DXQUATERNION q, qc;
        Module.Quaternion_Construct(&q, 1, 2, 3, 4);
        Module.D3DXQuaternionConjugate(&qc, &q);
        Assert.Equal((-1F, -2F, -3F, 4F), (qc.x, qc.y, qc.z, qc.w));
        D3DXVECTOR3 u, v, w;
        Module.Vector3_Construct(&u, 1, 2, 3);
        Module.Vector3_Construct(&v, 4, 5, 6);
        // The sum goes into the middle argument: (1,2,3)+(4,5,6)-(1,2,3), doubled, gives
        // (8,10,12).
        Module.Vector3_Add(&u, &w, &v);
        Module.Vector3_SubAssign(&w, &u);
        Module.Vector3_Scale(&w, &w, 2);
        Assert.Equal((8F, 10F, 12F), (w.x, w.y, w.z));
    }

    [Fact]
    public void AlignedBlocksAndNames()
    {
        for (uint n = 1; n < 40; n += 13)
        {
            // Sizes 1, 14 and 27 all return 16-byte-aligned blocks whose preceding byte is 1..16;
            // deleting null is accepted.
            byte *p = (byte *)Module.AlignedNew(n);
            Assert.Equal(0, (int)p & 15);
            Assert.InRange(p[-1], 1, 16);
            Module.AlignedDelete(p);
        }
        Module.AlignedDelete(null);
        sbyte *copy;
        fixed (byte *name = Module.Ansi("Bone"))
        {
            Assert.Equal(0, Module.AllocateName((sbyte *)name, &copy));
        }
        Assert.Equal("Bone", new string(copy));
        Module.delete(copy);
        // A null name still returns 0 and sets the copy to null.
        Assert.Equal(0, Module.AllocateName(null, &copy));
        Assert.True(copy == null);
    }
}
