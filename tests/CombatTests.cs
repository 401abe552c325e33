/*
 * Drives the combat routines through raw pointers into Module's shared static arrays and flags,
 * writing fields at byte offsets and checking what each call leaves. Every test sets the globals
 * it depends on, such as Weapon_No, HoleFlg, MapObjNum and NowPlaying. Afterwards it clears those
 * globals or the records it marked. All tests share one Module state, so a leftover flag would
 * change another test's result.
 */
using Xunit;

public unsafe class CombatTests
{
    static D3DXVECTOR3 V(float x, float y, float z) => new D3DXVECTOR3 { x = x, y = y, z = z };

    [Fact]
    public void WeaponsSpendEnergyAndRefillFromStock()
    {
        short energy = 3, stock = 1;
        Module.Weapon_No = 1;
        Module.wAttack = 0;
        // With Weapon_No 1 and 3 energy, the call with last argument 2 is expected to set wAttack
        // 4 and leave energy 1 and stock 1.
        Module.Weapon_Start(&energy, &stock, 0, 2);
        Assert.Equal((4, 1, 1), (Module.wAttack, energy, stock));
        energy = 1;
        energy = 2;
        Module.wAttack = 0;
        // While stock remains, energy 2 comes back as 250 and stock drops to 0; the next call,
        // with stock 0, leaves energy 0 and no attack.
        Module.Weapon_Start(&energy, &stock, 0, 0);
        Assert.Equal((250, 0), (energy, stock));
        energy = 2;
        Module.wAttack = 0;
        Module.Weapon_Start(&energy, &stock, 0, 0);
        Assert.Equal((0, 0), (energy, Module.wAttack));
        Module.Weapon_No = 2;
        Module.wAttack = 4;
        energy = 3;
        // Weapon 2 while wAttack is already 4: the attack stays 4, and wAttack_Next and energy end
        // at 0.
        Module.Weapon_Start(&energy, &stock, 5, 0);
        Assert.Equal((0, 4, 0), (Module.wAttack_Next, Module.wAttack, energy));
        Module.wAttack = 0;
        Module.wCharge = 0;
        Module.Weapon_Start(&energy, &stock, 10, 0);
        Assert.Equal(1F, Module.wCharge);
    }

    [Fact]
    public void ChargedLaserFiresAndHitsAlongItsAngle()
    {
        short energy = 100;
        Module.Weapon_No = 4;
        Module.wAttack = 2;
        Module.wCharge = 1F;
        Module.PowNum = 5;
        // Full charge at angle 90 fires: wAttack becomes 3 and both wCharge and PowNum clear. The
        // 5 hits below equal the PowNum value the shot cleared.
        Module.Weapon_Start2(V(0, 0, 0), 90F, &energy);
        Assert.Equal((3, 0F, 0), (Module.wAttack, Module.wCharge, Module.PowNum));
        // At angle 90 the hits lie along +x: (50,0,4) counts with radius 1, z 7 does not, nor does
        // x -50. With wAttack 0 nothing counts.
        Assert.Equal(5, Module.GetWeaponHits(V(50, 0, 4), 1F));
        Assert.Equal(0, Module.GetWeaponHits(V(50, 0, 7), 1F));
        Assert.Equal(0, Module.GetWeaponHits(V(-50, 0, 0), 1F));
        Module.wAttack = 0;
        Assert.Equal(0, Module.GetWeaponHits(V(50, 0, 4), 1F));
        Module.wAttack = 2;
        Module.wCharge = 0.4F;
        // A charge of 0.4 is expected to turn wAttack 2 into 4 rather than 3.
        Module.Weapon_Start2(V(0, 0, 0), 0F, &energy);
        Assert.Equal(4, Module.wAttack);
    }

    [Fact]
    public void KunaiThatHitAreSpent()
    {
        // Each NEEDLE starts with its position; the short at offset 24 is the flag the hit check
        // reads and clears.
        fixed (NEEDLE *k = Module.Kunai)
        {
            *(D3DXVECTOR3 *)(k + 0) = V(10, 0, 10);
            *(short *)((byte *)(k + 0) + 24) = 1;
            *(D3DXVECTOR3 *)(k + 1) = V(11, 1, 10);
            *(short *)((byte *)(k + 1) + 24) = 1;
            *(D3DXVECTOR3 *)(k + 2) = V(30, 0, 10);
            *(short *)((byte *)(k + 2) + 24) = 1;
            // Within 2 of (10,0,10), kunai 0 at distance 0 and kunai 1 at about 1.41 hit, while
            // kunai 2 lies 20 away. The repeat returns 0 because both hits cleared their flags.
            Assert.Equal(2, Module.GetWeaponHits(V(10, 0, 10), 2F));
            Assert.Equal(0, Module.GetWeaponHits(V(10, 0, 10), 2F));
            // The miss keeps its flag, and it is reset by hand so no live kunai reaches another
            // test.
            Assert.Equal(1, *(short *)((byte *)(k + 2) + 24));
            *(short *)((byte *)(k + 2) + 24) = 0;
        }
    }

    [Fact]
    public void ArmsAndPartsMoveToTheirLocks()
    {
        // Nine records form three groups of three. Offsets past 76 reach later records of a group:
        // 220 from o+3 is offset 68 of o+5, and 148 from o+6 is offset 72 of o+7.
        _OBJS *o = stackalloc _OBJS[9];
        Module.Kaku_Init(2, o, o + 3, o + 6);
        Assert.Equal((70F, 19F, -47F), (*(float *)((byte *)(o + 3) + 64), *(float *)((byte *)(o + 3) + 220), *(float *)((byte *)(o + 6) + 148)));
        short next = 1;
        // Move_Part steps the float at 68 toward the lock. Step 5 reaches 5, short of 12, and
        // clears next. Step 10 would pass 12, so it stops at 12 and next stays 1. Step -20
        // likewise stops at -3.
        Module.Move_Part(o, 1, 5F, 12F, &next);
        Assert.Equal((5F, 0), (*(float *)((byte *)o + 68), next));
        next = 1;
        Module.Move_Part(o, 1, 10F, 12F, &next);
        Assert.Equal((12F, 1), (*(float *)((byte *)o + 68), next));
        Module.Move_Part(o, 1, -20F, -3F, &next);
        Assert.Equal(-3F, *(float *)((byte *)o + 68));
    }

    [Fact]
    public void EnemiesSpawnFromOpenHoles()
    {
        _Enemy e;
        Module.HoleFlg = 0;
        Module.Enemy_Init(&e);
        Assert.Equal(-2, *(short *)((byte *)&e + 112));
        fixed (HOLE *h = Module.Hole)
        {
            *(D3DXVECTOR3 *)h = V(5, 6, 7);
        }
        // With a hole at (5,6,7) open and eLEVEL 27, the enemy takes x 5 at offset 0 and z 7 at
        // offset 68, flag 1 at 112, and 20..22 at 110.
        Module.HoleFlg = 1;
        Module.eLEVEL = 27;
        Module.Enemy_Init(&e);
        Assert.Equal((5F, 7F, 1), (*(float *)&e, *(float *)((byte *)&e + 68), *(short *)((byte *)&e + 112)));
        Assert.InRange(*(short *)((byte *)&e + 110), 20, 22);
        Module.HoleFlg = 0;
        Module.eLEVEL = 0;
    }

    [Fact]
    public void EnemyPatternMoveAndJump()
    {
        short action = 1, lockT = 0;
        // From action 1 with lockT 0, lockT counts to 1 and one of six moves is picked. Once lockT
        // passes LockTime, it resets to 0 and action 3 becomes 4.
        Module.Enemy_MovePattern(&action, &lockT, 0, 2);
        Assert.Equal(1, lockT);
        Assert.Contains(action, new short[] { 4, 5, 10, 11, 12, 13 });
        lockT = (short)(Module.LockTime + 1);
        action = 3;
        Module.Enemy_MovePattern(&action, &lockT, 0, 1);
        Assert.Equal((0, 4), (lockT, action));
        D3DXVECTOR3 fow = default;
        float rot = 0, wRot = 358;
        short fly = 2, wall = 0;
        // With fly 2 and value 7, fow gets y -0.2 and z 0.4, rot becomes -4, and wRot stays 358.
        // On the ground with wall 4, wall clears and wRot goes from 358 to 3.
        Module.Enemy_Move(&fow, &rot, &fly, 7, &wall, &wRot);
        Assert.Equal((-0.2F, 0.4F, -4F, 358F), (fow.y, fow.z, rot, wRot));
        fly = 0;
        wall = 4;
        Module.Enemy_Move(&fow, &rot, &fly, 9, &wall, &wRot);
        Assert.Equal((0, 3F), (wall, wRot));
        float hw = 90;
        Assert.Equal(0, Module.Enemy_Action(&fow, &hw, -1, 1F, 10F));
        Assert.Equal((0.8F, -1.6F), (fow.y, fow.z));
        Assert.Equal(1, Module.Enemy_Action(&fow, &hw, -1, 1F, 90F));
        float fy = 0, ang = 178, size = 0;
        short type = 0, act = 1, acLock = 0;
        // From act 1 the jump moves to act 2 and turns the angle from 178 to 100; MakeAfuro then
        // brings size from 0 to 1.
        Module.Enemy_Jump(&fy, &ang, &type, &act);
        Assert.Equal((2, 100F), (act, ang));
        Module.MakeAfuro(&fow, &ang, &acLock, &act, &size);
        Assert.Equal(1F, size);
    }

    [Fact]
    public void EnemyWallsInACornerAndAtObstacles()
    {
        D3DXVECTOR3 pos = V(-5, 0, 800);
        float hw = 0;
        short wall = 0, fly = 1, acLock = 3;
        // At x -5, z 800 with size 1, the enemy is pushed in to x 1, z 754. It faces 260, stops
        // flying, and takes wall 2 or 6.
        Module.Enemy_HitWall(&pos, 100F, &wall, &hw, &fly, &acLock, 1F);
        Assert.Equal((1F, 754F, 260F, 0), (pos.x, pos.z, hw, fly));
        Assert.True(wall == 2 || wall == 6);
        wall = 2;
        hw = 300;
        Module.Enemy_HitWall(&pos, 100F, &wall, &hw, &fly, &acLock, 1F);
        Assert.Equal((0, 0), (wall, acLock));
        fixed (MAPOBJ *m = Module.MapObj)
        {
            float *f = (float *)m;
            // One obstacle: floats 0..3 hold x, y, z and a fourth value 10, and the short at byte
            // 16 is its type 2.
            f[0] = 100; f[1] = 20; f[2] = 100; f[3] = 10;
            *(short *)(f + 4) = 2;
        }
        Module.MapObjNum = 1;
        pos = V(105, 0, 100);
        Module.Enemy_HitWall(&pos, 200F, &wall, &hw, &fly, &acLock, 1F);
        Assert.Equal((1, 200F), (wall, hw));
        Module.MapObjNum = 0;
    }

    [Fact]
    public void BossesHitWallsMoveAndTakeMotions()
    {
        D3DXVECTOR3 pos = V(700, 0, 2);
        float hw = 0;
        short wall = 0, fly = 1, moveLock = 1;
        // The boss at x 700, z 2 with heading 90 gets wall 4 and heading 270, and is moved to x
        // 670, z 5. Heading 170 then clears wall and moveLock.
        Module.Boss1_HitWall(&pos, 90F, &wall, &hw, &fly, &moveLock);
        Assert.Equal((4, 270F, 670F, 5F), (wall, hw, pos.x, pos.z));
        Module.Boss1_HitWall(&pos, 170F, &wall, &hw, &fly, &moveLock);
        Assert.Equal((0, 0), (wall, moveLock));
        D3DXVECTOR3 boost = V(0, 3, 0);
        float rot;
        Module.Boss2_Move(&boost, &rot, 7);
        Assert.Equal((0F, 3F, 1.5F, -5F), (boost.x, boost.y, boost.z, rot));
        Module.bMType = 0;
        // While motion 11 is set, 15 is refused; 12 replaces it. bMType is then reset to 0 for
        // later tests.
        Module.SetBossMotionType(11);
        Module.SetBossMotionType(15);
        Assert.Equal(11, Module.bMType);
        Module.SetBossMotionType(12);
        Assert.Equal(12, Module.bMType);
        Module.bMType = 0;
    }

    [Fact]
    public void MapLimitsPerStageAndObstacleRays()
    {
        short[] stage = { 1, 2, 3, 0 };
        float[] top = { 450, 300, 450, 999 };
        for (int i = 0; i < 4; i++)
        {
            D3DXVECTOR3 p = V(-1, 999, 900);
            Module.NowPlaying = stage[i];
            Module.MapCheckXYZ(&p, 2F);
            Assert.Equal((2F, top[i], 753F), (p.x, p.y, p.z));
        }
        fixed (MAPOBJ *m = Module.MapObj)
        {
            float *f = (float *)m;
            f[0] = 100; f[1] = 20; f[2] = 100; f[3] = 10;
            *(short *)(f + 4) = 3;
            f[6] = 100; f[7] = 5; f[8] = 80; f[9] = 10;
            *(short *)(f + 10) = 1;
        }
        Module.MapObjNum = 2;
        float g = -1;
        D3DXVECTOR3 pos = V(100, 10, 80.5F), fow = V(0.5F, 0, 0.5F);
        Module.NowPlaying = 1;
        // On stage 1 the point over the type-1 obstacle gets ground 5 and keeps its position and
        // forward. On stage 2 at z 89.5 it moves to x 99.5, z 89, and its forward x and z become
        // 0.
        Module.Map_Ray_Jiki(&pos, 0F, &g, &fow);
        Assert.Equal((5F, 100F, 80.5F, 0.5F), (g, pos.x, pos.z, fow.x));
        Module.NowPlaying = 2;
        pos.z = 89.5F;
        Module.Map_Ray_Jiki(&pos, 0F, &g, &fow);
        Assert.Equal((99.5F, 89F, 0F, 0F), (pos.x, pos.z, fow.x, fow.z));
        Module.MapObjNum = 0;
        Module.NowPlaying = 0;
        Assert.Equal(5F, Module.GetLenXZ(0, 0, 3, 4));
    }
}
